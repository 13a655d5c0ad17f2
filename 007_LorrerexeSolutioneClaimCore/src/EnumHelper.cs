/*
 * Turns enum members into display text and into lists and tables for binding.
 * EnumDescriptionAttribute attaches a text to an enum member. GetDescription reads that text, or
 * falls back to the member name. ToList and ToTable both run every value of an enum type through
 * GetDescription. ConvertEnum spaces out a camel-case string and works on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// AllowMultiple = false allows at most one description per member, which is why GetDescription
    /// reads only attributes[0].
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class EnumDescriptionAttribute : Attribute
    {
        private readonly string _description;

        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// The text is fixed when the attribute is built and has no setter.
        /// </summary>
        public EnumDescriptionAttribute(string description)
        {
            _description = description;
        }
    }

    /// <summary>
    /// Enum expand
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Get Enum description
        /// </summary>
        /// <param name="value">enum</param>
        /// <returns>enum description</returns>
        public static string GetDescription(this Enum value)
        {
            // GetDescription is an extension method, so it can still be called statically with
            // null. That case is rejected here.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // ToString yields the member name for a single defined value, and that name is what
            // GetField looks up. A value with no matching member name makes GetField return null,
            // and the next line then throws.
            string description = value.ToString();
            var fieldInfo = value.GetType().GetField(description);
            EnumDescriptionAttribute[] attributes = (EnumDescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(EnumDescriptionAttribute), false);

            // Without the attribute the member name is returned: for example, a member Pending
            // that has no description gives "Pending".
            if (attributes.Length > 0)
            {
                description = attributes[0].Description;
            }
            return description;
        }

        /// <summary>
        /// Convert to enum List
        /// </summary>
        /// <typeparam name="T">Enum</typeparam>
        /// <param name="type">{typeof(T)}</param>
        /// <returns>List</returns>
        public static IList ToList(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // ArrayList is untyped, so callers must cast each item back to KeyValuePair<Enum,
            // string>.
            ArrayList list = new ArrayList();
            Array enumValues = Enum.GetValues(type);

            foreach (Enum value in enumValues)
            {
                list.Add(new KeyValuePair<Enum, string>(value, GetDescription(value)));
            }
            return list;
        }

        /// <summary>
        ///  Convert to enum DataTable
        /// </summary>
        /// <param name="type">Enum Type</param>
        /// <returns></returns>
        public static DataTable ToTable(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Builds a two-column string table: ID holds the enum value and Name holds its
            // description.
            DataTable table = new DataTable();
            DataColumn colID = new DataColumn("ID", typeof(string));
            DataColumn colName = new DataColumn("Name", typeof(string));
            table.Columns.Add(colID);
            table.Columns.Add(colName);

            Array enumValues = Enum.GetValues(type);

            // Array.Sort orders the values with the enum's own comparison, so rows are added in
            // ascending value order.
            Array.Sort(enumValues);

            foreach (Enum value in enumValues)
            {
                DataRow row = table.NewRow();
                row["ID"] = value;
                row["Name"] = GetDescription(value);
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// 把字符串加上空格
        /// </summary>
        public static string ConvertEnum(string str)
        {
            string newStr = string.Empty;
            foreach (char c in str.ToCharArray())
            {
                if (c.ToString() != c.ToString().ToLower())
                {
                    newStr = newStr + " " + c.ToString();
                }
                else
                {
                    newStr = newStr + c.ToString();
                }
            }
            return newStr;
        }
    }
}

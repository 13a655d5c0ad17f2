/*
 * Fills objects from DataTable rows by reflection. FindProperty pairs each column with the
 * property whose FieldAttribute Name equals the column name. ToList and ToClass then convert each
 * cell by the property's type: Int32, Double and DateTime go through ConvertUtil, and booleans,
 * strings, nullables and other types go through the helpers below. Unmatched columns are skipped,
 * and properties with no column keep their constructor values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using System.ComponentModel;
using Lorrerex.DataUtil;

namespace Lorrerex.Engine.Leave.Data
{
    public static class TableConverter
    {
        /// <summary>
        /// Returns the first property, in GetProperties order, whose FieldAttribute Name equals the
        /// column name exactly, case included; null when none does.
        /// </summary>
        private static PropertyInfo FindProperty(Type type, string propertyName)
        {
            PropertyInfo[] properties = type.GetProperties();

            foreach (PropertyInfo prop in properties)
            {
                object[] attrs = prop.GetCustomAttributes(typeof(FieldAttribute), false);
                foreach (FieldAttribute attr in attrs)
                {
                    if (attr.Name == propertyName)
                        return prop;
                }
            }
            return null;
        }

        #region Convert Class
        /// <summary>
        /// The table is never read: the result holds exactly one new default instance of T.
        /// </summary>
        public static IEnumerable<T> ToClone<T>(this DataTable table)
        {
            List<T> result = new List<T>();

            Type t = typeof(T);
            ConstructorInfo ct = t.GetConstructor(Type.EmptyTypes);

            var data = (T)ct.Invoke(null);

            result.Add(data);
            return result.AsEnumerable<T>();
        }
        public static List<T> ToList<T>(DataTable table)
        {
            List<T> result = new List<T>();

            Type t = typeof(T);
            // T needs a public parameterless constructor; otherwise ct is null and the Invoke
            // below throws.
            ConstructorInfo ct = t.GetConstructor(Type.EmptyTypes);

            foreach (DataRow row in table.Rows)
            {
                var data = (T)ct.Invoke(null);

                foreach (DataColumn column in table.Columns)
                {
                    PropertyInfo prop = FindProperty(t, column.ColumnName);
                    // bool and bool? are tested before the Nullable`1 name, so bool? goes to
                    // ToDBBoolean and other nullables go to ToDBValue. A DBNull cell leaves a
                    // plain bool false, as reflection passes zero for a null argument to a value
                    // type.
                    if (prop != null)
                    {
                        // Nullable booleans are filled as booleans, and a null value
                        // becomes null.
                        if (prop.PropertyType.Name == "Boolean"
                            || prop.PropertyType == typeof(bool?))
                            prop.SetValue(data, ToDBBoolean(row[column]), null);
                        else if (prop.PropertyType.Name == "Nullable`1")
                            prop.SetValue(data, ToDBValue(row[column], prop.PropertyType), null);
                        else if (prop.PropertyType.Name == "Int32")
                            prop.SetValue(data, ConvertUtil.ConvertObjToInt(row[column].ToString().Trim()), null);
                        else if (prop.PropertyType.Name == "Double")
                            prop.SetValue(data, ConvertUtil.ConvertObjToDouble(row[column].ToString().Trim()), null);
                        else if (prop.PropertyType.Name == "DateTime")
                            prop.SetValue(data, ConvertUtil.ConvertObjToDateTime(row[column].ToString().Trim()), null);
						else if (prop.PropertyType.IsAssignableFrom(typeof(string)))
							prop.SetValue(data, ToDBString(row[column].ToString().Trim()), null);
						else
							prop.SetValue(data, ToDBValue(row[column], prop.PropertyType), null);
                    }
                }
                result.Add(data);
            }

            // An empty table still yields one default instance, so the returned list is never
            // empty.
            if (table.Rows.Count == 0)
            {
                var data = (T)ct.Invoke(null);
                result.Add(data);
            }

            return result;
        }
        /// <summary>
        /// Only the first row is read; a null or empty table returns a default instance, not null.
        /// </summary>
        public static T ToClass<T>(DataTable table)
        {
            Type t = typeof(T);
            ConstructorInfo ct = t.GetConstructor(Type.EmptyTypes);

            var data = (T)ct.Invoke(null);

            if (table == null || table.Rows.Count == 0)
                return data;

            DataRow row = table.Rows[0];

            foreach (DataColumn column in table.Columns)
            {
                PropertyInfo prop = FindProperty(t, column.ColumnName);
                if (prop != null)
                {
                    // Unlike ToList, booleans here go through ConvertUtil.ConvertObjToBool instead
                    // of ToDBBoolean.
                    if (prop.PropertyType.Name == "Boolean"
                        || prop.PropertyType == typeof(bool?))
                        prop.SetValue(data, ConvertUtil.ConvertObjToBool(row[column]), null);
                    else if (prop.PropertyType.Name == "Nullable`1")
                        prop.SetValue(data, ToDBValue(row[column], prop.PropertyType), null);
                    else if (prop.PropertyType.Name == "Int32")
                        prop.SetValue(data, ConvertUtil.ConvertObjToInt(row[column].ToString().Trim()), null);
                    else if (prop.PropertyType.Name == "Double")
                        prop.SetValue(data, ConvertUtil.ConvertObjToDouble(row[column].ToString().Trim()), null);
                    else if (prop.PropertyType.Name == "DateTime")
                        prop.SetValue(data, ConvertUtil.ConvertObjToDateTime(row[column].ToString().Trim()), null);
					else if (prop.PropertyType.IsAssignableFrom(typeof(string)))
						prop.SetValue(data, ToDBString(row[column].ToString().Trim()), null);
					else
						prop.SetValue(data, ToDBValue(row[column], prop.PropertyType), null);
                }
            }
            return data;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Null gives the four-letter text null; other strings come back unchanged.
        /// </summary>
        public static string ToDBString(string value)
        {
            if (value == null)
                return "null";
            return Convert.ToString(value);
        }
        /// <summary>
        /// DBNull gives null; other values go through Convert.ToBoolean, so 1 gives true and the
        /// text False gives false.
        /// </summary>
        public static bool? ToDBBoolean(object value)
        {
            if (value == DBNull.Value)
                return null;
            return Convert.ToBoolean(value);
        }
        /// <summary>
        /// Unwraps Nullable first. Null or DBNull gives null for nullable and reference types and
        /// the default for other value types. A value already of the target type is returned as is.
        /// IConvertible values use Convert.ChangeType, so decimal 5 for a long? gives 5L. Enums and
        /// other types use TypeDescriptor on the trimmed text, so " Monday " for a DayOfWeek
        /// becomes Monday.
        /// </summary>
        private static object ToDBValue(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value == DBNull.Value)
                return (target != type || !type.IsValueType) ? null : Activator.CreateInstance(type);
            if (target.IsInstanceOfType(value))
                return value;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && !target.IsEnum)
                return Convert.ChangeType(value, target);
            return TypeDescriptor.GetConverter(target).ConvertFrom(value.ToString().Trim());
        }
        #endregion
    }
}

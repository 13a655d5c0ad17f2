/*
 * Extension methods for turning enums and dictionaries into lists or two-column CODE/DESC tables,
 * tidying DataSet and DataTable contents, preparing strings, and converting or swapping values
 * leniently. The enum helpers take display text from EnumUtil.GetEnumDesc when hasDesc is true and
 * from the member name otherwise. Trim on a DataSet hands each table to the DataTable overload.
 * Format runs every value of a parameter dictionary through ToTrim and then ToReplace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Misc;
using FlexCel.Core;

namespace Lorrerex.Solution.Claim.Core
{
    public static class Extensions
    {
        public static T ToEnum<T>(this string value)
        {
            // Parsing ignores case, so "active" matches a member named Active; an unknown name
            // makes Enum.Parse throw.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static IList ToList(this Type type, bool hasDesc = false, bool sort = false)
        {
            ArrayList list = new ArrayList();

            Array array = Enum.GetValues(type);
            // Array.Sort compares enum members by their underlying numeric values.
            if (sort) Array.Sort(array);

            foreach (Enum value in array)
                list.Add(new KeyValuePair<Enum, string>(value, hasDesc ? EnumUtil.GetEnumDesc(value) : value.ToString()));

            return list;
        }

        public static DataSet Trim(this DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataTable dt in ds.Tables)
                {
                    dt.Trim();
                }
            }

            return ds;
        }

        public static DataTable Trim(this DataTable dt)
        {
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Only string columns are touched, and only trailing whitespace is
                        // removed. A DBNull cell becomes an empty string, because DBNull.ToString
                        // returns "".
                        if (dt.Columns[j].DataType == Type.GetType("System.String"))
                            dt.Rows[i][j] = dt.Rows[i][j].ToString().TrimEnd();
                    }
                }
            }

            return dt;
        }

        public static DataTable Reverse(this DataTable dt)
        {
            // Clone copies the schema without rows. Importing from the last row to the first
            // builds a new table in reverse order and leaves the source unchanged.
            DataTable order = dt.Clone();
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                order.ImportRow(dt.Rows[i]);
            }

            return order;
        }

        public static DataTable ToTable(this Type type, bool hasDesc = false, bool sort = false)
        {
            DataTable table = new DataTable();
            DataColumn colCode = new DataColumn("CODE", typeof(string));
            DataColumn colDesc = new DataColumn("DESC", typeof(string));
            table.Columns.Add(colCode);
            table.Columns.Add(colDesc);

            Array array = Enum.GetNames(type);
            foreach (var item in array)
            {
                DataRow row = table.NewRow();
                row["CODE"] = item;
                // The name is parsed back to its enum value, because GetEnumDesc takes an Enum
                // rather than a name.
                row["DESC"] = hasDesc ? EnumUtil.GetEnumDesc((Enum)Enum.Parse(type, item.ToString(), true)) : item.ToString();

                table.Rows.Add(row);
            }

            if (sort)
            {
                DataView dv = table.DefaultView;
                // Rows are ordered by DESC. When hasDesc is false, that is the member name.
                dv.Sort = "DESC asc";
                // DataView.ToTable returns a new table in the view's sorted order.
                table = dv.ToTable();
            }

            return table;
        }

        public static DataTable ToTable(this Dictionary<string, string> items)
        {
            DataTable table = new DataTable();
            DataColumn colCode = new DataColumn("CODE", typeof(string));
            DataColumn colDesc = new DataColumn("DESC", typeof(string));
            table.Columns.Add(colCode);
            table.Columns.Add(colDesc);

            // Rows follow the dictionary's enumeration order.
            foreach (KeyValuePair<string, string> item in items)
            {
                DataRow row = table.NewRow();
                row["CODE"] = item.Key;
                row["DESC"] = item.Value;

                table.Rows.Add(row);
            }

            return table;
        }

        public static string ToReplace(this Object obj)
        {
            string result = string.Empty;
            if (obj != null)
            {
                result = obj.ToString();
                // A whitespace-only string is returned untrimmed, so "  " stays "  ". Other text
                // is trimmed with its single quotes doubled: " O'Brien " becomes "O''Brien".
                if (!string.IsNullOrEmpty(result.Trim()))
                    result = result.Trim().Replace("'", "''");
            }

            return result;
        }

        public static string ToTrimUp(this Object obj)
        {
            return obj != null ? obj.ToString().Trim().ToUpper() : string.Empty;
        }

        public static string ToTrimLow(this Object obj)
        {
            return obj != null ? obj.ToString().Trim().ToLower() : string.Empty;
        }

        public static string ToOrdinal(this int index)
        {
            // The 11 to 13 endings are checked before the last digit, so 112 gives "112th" and 22
            // gives "22nd". Negative numbers reach the default case, because C# remainders keep
            // the sign.
            switch (index % 100)
            {
                case 11:
                case 12:
                case 13:
                    return index.ToString() + "th";
            }

            switch (index % 10)
            {
                case 1:
                    return index.ToString() + "st";
                case 2:
                    return index.ToString() + "nd";
                case 3:
                    return index.ToString() + "rd";
                default:
                    return index.ToString() + "th";
            }
        }

        public static string RemoveAllSpecialCharacters(this string value)
        {
            StringBuilder sb = new StringBuilder();

            // Only ASCII digits and letters are kept. For example, "Ab-1 é" becomes "Ab1".
            var result = from c in value
                         where ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                         select c;

            foreach (var item in result)
            {
                sb.Append(item);
            }

            string ritem = sb.ToString();

            return ritem;
        }

        public static int ToInt16(this Object obj)
        {
            int result = 0;
            // Any conversion failure, whether unparsable text or an overflow such as 40000, yields
            // 0. The Int16 result is widened to int.
            try { result = Convert.ToInt16(obj); }
            catch { }

            return result;
        }

        public static Int32 ToInt32(this Object obj)
        {
            Int32 result = 0;
            // As with ToInt16, any failure such as "abc" or a value beyond Int32 returns 0.
            try { result = Convert.ToInt32(obj); }
            catch { }

            return result;
        }

        public static long ToInt64(this Object obj)
        {
            long result = 0;
            // Failures return 0 here too.
            try { result = Convert.ToInt64(obj); }
            catch { }

            return result;
        }

        public static void Swap(this object[] array, Int32 index1, Int32 index2)
        {
            // An out-of-range index throws before anything is changed, and equal indices leave the
            // array as it was.
            object temp = array[index1];
            array[index1] = array[index2];
            array[index2] = temp;
        }

        public static void Swap<T>(this List<T> list, Int32 index1, Int32 index2)
        {
            // Indices must lie within the list's Count, or the indexer throws.
            T temp = list[index1];
            list[index1] = list[index2];
            list[index2] = temp;
        }

        public static Dictionary<string, object> Format(this Dictionary<string, object> items)
        {
            // Keys are copied unchanged, and each value is replaced by its ToTrim and then
            // ToReplace text, stored as object.
            var sqlParameters = items.ToDictionary(item => item.Key, item => (object)item.Value.ToTrim().ToReplace());

            return sqlParameters;
        }
    }
}

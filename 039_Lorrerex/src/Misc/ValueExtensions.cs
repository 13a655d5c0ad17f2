using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Lorrerex.Misc
{
    public static partial class Extensions
    {
        /// <summary>
        /// Cut down to the given decimal places: 82.69 with 1 gives 82.6.
        /// </summary>
        public static double RoundDown(this double value, int digits)
        {
            var factor = Math.Pow(10, digits);
            return Math.Floor(Math.Round(value * factor, 8)) / factor;
        }

        /// <summary>
        /// Raised to the given decimal places: 82.61 with 1 gives 82.7.
        /// </summary>
        public static double RoundUp(this double value, int digits)
        {
            var factor = Math.Pow(10, digits);
            return Math.Ceiling(Math.Round(value * factor, 8)) / factor;
        }

        /// <summary>
        /// The date in the short date form of the current culture; "" when null.
        /// </summary>
        public static string ToShortDateString(this DateTime? value)
        {
            return value.HasValue ? value.Value.ToShortDateString() : string.Empty;
        }

        /// <summary>
        /// A copy of table with the other columns of right added, each row taking the values of the
        /// first right row whose key columns (table column → right column) are equal; rows without
        /// a match keep nulls when keepUnmatched, else they are dropped.
        /// </summary>
        public static DataTable MergeTable(this DataTable table, DataTable right, Dictionary<string, string> keys, bool keepUnmatched)
        {
            var result = table.Copy();
            var added = right.Columns.Cast<DataColumn>().Where(c => !keys.ContainsValue(c.ColumnName) && !result.Columns.Contains(c.ColumnName)).ToList();
            foreach (var c in added) result.Columns.Add(c.ColumnName, c.DataType);
            foreach (var row in result.Rows.Cast<DataRow>().ToList())
            {
                var match = right.Rows.Cast<DataRow>().FirstOrDefault(r => keys.All(k => row[k.Key].ToTrim() == r[k.Value].ToTrim()));
                if (match != null)
                    foreach (var c in added) row[c.ColumnName] = match[c.ColumnName];
                else if (!keepUnmatched)
                    result.Rows.Remove(row);
            }
            return result;
        }
    }
}

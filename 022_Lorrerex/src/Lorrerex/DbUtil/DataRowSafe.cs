using System;
using System.Data;

namespace Lorrerex.DbUtil
{
    /// <summary>
    /// Typed reads of a row's column: a missing column, DBNull or an unconvertible value gives null.
    /// </summary>
    public static class DataRowSafe
    {
        static object Value(DataRow row, string column) =>
            row != null && row.Table.Columns.Contains(column) && !(row[column] is DBNull) ? row[column] : null;

        public static string S(this DataRow row, string column) => Value(row, column)?.ToString();

        public static int? I(this DataRow row, string column) => int.TryParse(Value(row, column)?.ToString(), out var v) ? v : (int?)(Dbl(row, column));

        public static double? Dbl(this DataRow row, string column) => double.TryParse(Value(row, column)?.ToString(), out var v) ? v : (double?)null;

        public static DateTime? Dt(this DataRow row, string column) => Value(row, column) is DateTime d ? d : DateTime.TryParse(Value(row, column)?.ToString(), out var v) ? v : (DateTime?)null;

        /// <summary>
        /// A logical column as is; text "T", "Y", "1" or "TRUE" is true, other text false.
        /// </summary>
        public static bool? Bool(this DataRow row, string column)
        {
            object value = Value(row, column);
            if (value == null || value is bool) return (bool?)value;
            string text = value.ToString().Trim().ToUpperInvariant();
            return text == "T" || text == "Y" || text == "1" || text == "TRUE";
        }
    }
}

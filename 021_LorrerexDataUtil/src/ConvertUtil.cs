/*
 * Converts loosely typed values with TryParse and plain comparisons, so bad input gives 0, false,
 * DateTime.MinValue or "" instead of an exception.
 */
using System;

namespace Lorrerex.DataUtil
{
    /// <summary>Conversions of cell and request values; a value that does not convert gives the type's default.</summary>
    public static class ConvertUtil
    {
        public static int ConvertObjToInt(this object value)
        {
            int i;
            // The text is trimmed first: " 42 " gives 42, while "4.2", DBNull (which prints as
            // empty) or null give 0.
            return value != null && int.TryParse(value.ToString().Trim(), out i) ? i : 0;
        }

        public static double ConvertObjToDouble(this object value)
        {
            double d;
            return value != null && double.TryParse(value.ToString().Trim(), out d) ? d : 0;
        }

        public static double ConvertStrToDouble(string value)
        {
            return ConvertObjToDouble(value);
        }

        public static DateTime ConvertObjToDateTime(this object value)
        {
            DateTime d;
            if (value is DateTime) return (DateTime)value;
            // A boxed DateTime passes through unparsed. Text is parsed with the current culture.
            return value != null && DateTime.TryParse(value.ToString().Trim(), out d) ? d : DateTime.MinValue;
        }

        public static bool ConvertObjToBool(this object value)
        {
            string s = value == null ? "" : value.ToString().Trim().ToUpper();
            // Upper-casing makes the match case-insensitive: "yes", "y", "1" and "true" are true,
            // and anything else, null included, is false.
            return s == "TRUE" || s == "1" || s == "Y" || s == "YES";
        }

        public static string ConvertObjToStr(this object value)
        {
            // Null and DBNull both become "", so empty cells read as empty strings.
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }
    }
}

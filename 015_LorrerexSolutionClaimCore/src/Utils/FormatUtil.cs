using System;
using System.Linq;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    public static class FormatUtil
    {
        /// <summary>
        /// Get double value based on the current culture
        /// </summary>
        /// <param name="input"></param>
        /// <param name="field"></param>
        /// <param name="decimalPoint"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public static string GetDoubleFormat(this string input, string field = "", int decimalPoint = 0, IFormatProvider formatProvider = null)
        {
            //Disable formatter when there is a match
            string strVal;
            // Only the exact, case-sensitive name EXCHANGE_RATE skips the money format.
            if (!string.IsNullOrEmpty(field))
            {
                if (field.Equals("EXCHANGE_RATE"))
                {
                    // With no decimal count given, rates show seven decimals with no thousands
                    // separator.
                    strVal = decimalPoint > 0 ? AppUtil.ReturnDecimal(input.ToDouble(), decimalPoint) : input.ToDouble().ToString("#0.0000000");
                    return strVal;
                }
            }

            // Amounts round half away from zero before formatting, so 2.345 gives 2.35, not
            // banker's 2.34.
            strVal = formatProvider != null 
                ? string.Format(formatProvider, "{0:#,##0.00}", Math.Round(input.ToDouble(), 2, MidpointRounding.AwayFromZero)) 
                : string.Format("{0:#,##0.00}", Math.Round(input.ToDouble(), 2, MidpointRounding.AwayFromZero));

            return strVal;
        }


        /// <summary>
        /// Get datetime value based on the current culture
        /// </summary>
        /// <param name="input"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string GetDateTimeFormat(this DateTime input, string format = "dd/MM/yyyy")
        {
            // Both format helpers use the current culture for separators.
            return input.ToString(format);
        }


        /// <summary>
        /// Get database datetime format
        /// </summary>
        /// <param name="input"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string GetDbDateTimeFormat(DateTime input, string format = "yyyy-MM-dd")
        {
            // Returns a quoted literal ready to drop into SQL text, or null for MinValue so the
            // caller can write NULL.
            if (input != DateTime.MinValue) return "'" + input.ToString(format) + "'";
            return null;
        }

        /// <summary>
        /// Get time format
        /// </summary>
        /// <param name="input"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string GetTimeFormat(this DateTime input, string format = "HH:mm")
        {
            return input.ToString(format);
        }


        /// <summary>
        /// Return the without value with max length and optional separator
        /// </summary>
        /// <param name="length"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetNullOrZeroText(int length, params object[] obj)
        {
            string separator = string.Empty;
            if (length > 0)
            {
                char sp = (obj != null && obj.Length > 0) ? Convert.ToChar(obj[0].ToString()) : ' ';
                for (int i = 1; i <= length; i++) separator += sp.ToString();
            }

            return separator;
        }


        /// <summary>
        /// Return the comma delimeter with quote based on the array length
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string FormatInCondString(string[] input)
        {
            //Form the string list
            string str = input.Aggregate(string.Empty, (current, id) => current + "'" + id + "',");
            // An empty array leaves an empty string here and Substring(0, -1) throws.
            str = str.Substring(0, str.Length - 1);

            return str;
        }


        /// <summary>
        /// Just in case, sometime the table name will be presented with both min and max tag
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static string FormatTableName(string tableName)
        {
            // Keeps only the text before the first space, then wraps it in brackets unless it
            // already has both.
            string table = tableName.Split(' ').ElementAt(0);
            return table.Contains("[") && table.Contains("]") ? table : "[" + table.Trim() + "]";
        }


        /// <summary>
        /// Remove reserved chars for string. Please DB table names will contains these chars
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RemoveReservedChars(string str) //$ & + , / : ; = ? @
        {
            return string.IsNullOrEmpty(str) ? "" : 
                str.Replace("$", "").Replace("&", "").Replace("+", "").Replace(",", "")
                    .Replace("/", "").Replace(":", "").Replace(";", "").Replace("=", "")
                    .Replace("?", "").Replace("@", "");
        }


        /// <summary>
        /// Remove unsafe chars for string. Please DB table names will contains these chars
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RemoveUnsafeChars(string str) //"< > # % { } | \ ^ ~ [ ] `
        {
            return string.IsNullOrEmpty(str) ? "" :
                str.Replace("\"", "").Replace("<", "").Replace(">", "").Replace("#", "").Replace("%", "").Replace("{", "")
                    .Replace("}", "").Replace("|", "").Replace("\\", "").Replace("^", "").Replace("~", "").Replace("[", "")
                    .Replace("]", "").Replace("`", "");
        }
    }
}

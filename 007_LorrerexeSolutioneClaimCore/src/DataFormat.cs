using System;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.eClaim.Core
{
    public static class DataFormat
    {
        /// <summary>
        /// Return input value with N2 formatter        
        /// </summary>
        /// <param name="sInput"></param>
        /// <returns></returns>
        public static string GetDoubleFormat(this string sInput, string sColumnName = "", int iDecimalPoint = 0, IFormatProvider iFormatProvider = null)
        {
            // Every branch assigns this, so no default value is needed; the result is null only if
            // a formatter call returns null.
            string sFormattedString;

            // The exchange rate column keeps more decimals and skips the thousands separator, so
            // rates are never cut to two places like money amounts.
            if (!string.IsNullOrEmpty(sColumnName) && sColumnName.EqualsIgnoreCase("EXG_RATE"))
            {
                // A positive precision takes the pattern from Helper.GenerateNullText; zero or a
                // negative value falls back to seven fixed decimals.
                if (iDecimalPoint > 0)
                    sFormattedString = sInput.ToDouble().ToString("#" + Helper.GenerateNullText(iDecimalPoint));
                else
                    sFormattedString = sInput.ToDouble().ToString("#0.0000000");
            }
            else
            {
                // The value is rounded half away from zero before formatting, so 2.345 shows as
                // "2.35". Without a provider the current thread culture picks the separators, e.g.
                // 1234.5 shows as "1,234.50".
                if (iFormatProvider != null)
                    sFormattedString = string.Format(iFormatProvider, "{0:#,##0.00}", Math.Round(sInput.ToDouble(), 2, MidpointRounding.AwayFromZero));
                else
                    sFormattedString = string.Format("{0:#,##0.00}", Math.Round(sInput.ToDouble(), 2, MidpointRounding.AwayFromZero));
            }

            return sFormattedString;
        }

        /// <summary>
        /// convert given DateTime to string
        /// </summary>
        /// <param name="dtInput"></param>
        /// <param name="sFormat">"dd/MM/yyyy" by default</param>
        /// <returns></returns>
        public static string GetDateTimeFormat(this DateTime dtInput, string sFormat = "dd/MM/yyyy")
        {
            // This uses the current culture unless the format string forces the separators.
            return dtInput.ToString(sFormat);
        }

        /// <summary>
        /// convert given DateTime to a quoted string for database use
        /// when DateTime is DateTime.MinValue, return null
        /// </summary>
        /// <param name="dtInput"></param>
        /// <param name="sFormat">"yyyy-MM-dd" by default</param>
        /// <returns></returns>
        public static string GetDbDateTimeFormat(DateTime dtInput, string sFormat = "yyyy-MM-dd")
        {
            // DateTime.MinValue marks an unset date. Returning null lets the caller write NULL
            // instead of a quoted date. A set date comes back wrapped in single quotes, ready to
            // drop into SQL text.
            if (dtInput != DateTime.MinValue)
                return "'" + dtInput.ToString(sFormat) + "'";
            else
                return null;
        }
    }
}

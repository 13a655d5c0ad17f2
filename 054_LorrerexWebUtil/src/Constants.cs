/*
 * Holds shared format strings for dates, money, weights and plain numbers. Each Eval variant wraps
 * its pattern in a composite placeholder for String.Format or data binding, so
 * String.Format(EvalMoneyFormat, 1234.5) gives "$ 1,234.50".
 */
namespace Lorrerex.WebUtil
{
    public static class Constants
    {
        public static string DateFormat { get { return "dd MMM yyyy"; } }
        /// <summary>
        /// Puts the abbreviated month name before the day.
        /// </summary>
        public static string SQLDateFormat { get { return "MMM dd yyyy"; } }
        /// <summary>
        /// Single-letter h, m and s are not zero-padded, so five minutes and nine seconds past
        /// three in the afternoon shows as "3:5:9 PM".
        /// </summary>
        public static string DateTimeFormat { get { return "dd MMM yyyy h:m:s tt"; } }
        public static string EvalDateFormat { get { return "{0:" + DateFormat + "}"; } }
        public static string EvalDateTimeFormat { get { return "{0:" + DateTimeFormat + "}"; } }
        public static string MoneyFormat { get { return "$ #,##0.00"; } }
        public static string EvalMoneyFormat { get { return "{0:" + MoneyFormat + "}"; } }
        public static string WeightFormat { get { return "#,##0.00"; } }
        public static string EvalWeightFormat { get { return "{0:" + WeightFormat + "}"; } }
        public static string DecimalFormat { get { return "#,##0.00"; } }
        public static string EvalDecimalFormat { get { return "{0:" + DecimalFormat + "}"; } }
        /// <summary>
        /// These are the literal prefix and suffix that go with money and weight values.
        /// </summary>
        public static string SubStringForMoneyFormat { get { return "$ "; } }
        public static string SubStringForWeightFormat { get { return " g"; } }
        public static string NumberFormat { get { return "#,##0"; } }
        public static string EvalNumberFormat { get { return "{0:" + NumberFormat + "}"; } }



    }
}

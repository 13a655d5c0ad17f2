using System.Linq;

namespace Lorrerex.DataUtil
{
    /// <summary>String helpers for separated lists, two-digit date parts and text values.</summary>
    public static class Str
    {
        /// <summary>Whether value is one of the items of the separated list (items trimmed).</summary>
        public static bool Contains(this string list, string value, char separator)
        {
            return (list ?? "").Split(separator).Any(s => s.Trim() == value);
        }

        /// <summary>A one-digit month or day with its leading zero ("3" gives "03").</summary>
        public static string PendZero(this string value)
        {
            return value.PadLeft(2, '0');
        }

        public static bool IsInteger(this object value)
        {
            return Misc.IsInteger(value);
        }

        public static string GetAdsDate(this string value)
        {
            return DateUtil.GetAdsDate(value);
        }

        public static bool IsDouble(this string value)
        {
            return Misc.IsDouble(value);
        }

        public static bool IsDateTime(this string value)
        {
            return Misc.IsDateTime(value);
        }

        public static System.DateTime GetDate(this string value)
        {
            return DateUtil.GetDate(value);
        }

        public static string GetDateStr(this string value)
        {
            return DateUtil.GetDateStr(value);
        }

        public static string GetDayMonthYear(this string value, string format)
        {
            return DateUtil.GetDayMonthYear(value, format);
        }

        /// <summary>The index-th item of the separated list, trimmed; "" past its end.</summary>
        public static string GetItemBySplit(string list, char separator, int index)
        {
            string[] items = (list ?? "").Split(separator);
            return index < items.Length ? items[index].Trim() : "";
        }

        public static string GetHTMLEncoded(string value)
        {
            return System.Web.HttpUtility.HtmlEncode(value);
        }

        /// <summary>The value for a page (bHtml) or for a link.</summary>
        public static string GetHTMLSubmitEncoded(string value, bool bHtml)
        {
            return bHtml ? System.Web.HttpUtility.HtmlEncode(value) : System.Web.HttpUtility.UrlPathEncode(value);
        }

        /// <summary>Entered text as it is stored: trimmed, "" for none.</summary>
        public static string CheckStr(string value)
        {
            return (value ?? "").Trim();
        }
    }
}

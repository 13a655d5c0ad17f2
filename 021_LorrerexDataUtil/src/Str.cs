using System.Linq;

namespace Lorrerex.DataUtil
{
    /// <summary>String helpers for separated lists, two-digit date parts and text values.</summary>
    public static class Str
    {
        /// <summary>Whether value is one of the items of the separated list (items trimmed).</summary>
        public static bool Contains(string list, string value, char separator)
        {
            return (list ?? "").Split(separator).Any(s => s.Trim() == value);
        }

        /// <summary>A one-digit month or day with its leading zero ("3" gives "03").</summary>
        public static string PendZero(this string value)
        {
            return value.PadLeft(2, '0');
        }

        public static bool IsInteger(this string value)
        {
            return Misc.IsInteger(value);
        }

        public static string GetAdsDate(this string value)
        {
            return DateUtil.GetAdsDate(value);
        }
    }
}

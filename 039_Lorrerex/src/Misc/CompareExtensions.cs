using System;

namespace Lorrerex.Misc
{
    public static partial class Extensions
    {
        /// <summary>
        /// Equal in any case, both sides trimmed; null on either side is not equal.
        /// </summary>
        public static bool EqualsIngoreCase(this string sourceValue, string compareValue)
        {
            if (sourceValue == null || compareValue == null) return false;
            return sourceValue.Trim().Equals(compareValue.Trim(), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The text of a value; null and DBNull give "".
        /// </summary>
        public static string ToStr(this object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }

        /// <summary>
        /// The format text filled with args (string.Format).
        /// </summary>
        public static string With(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}

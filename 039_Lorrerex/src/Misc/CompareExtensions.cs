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
    }
}

using System.Globalization;

namespace Lorrerex.Misc
{
    public static partial class Extensions
    {
        /// <summary>Formats the string with the arguments, culture-invariant (m/ClaimDetail: RequireInput.Fi("RejectReason")).</summary>
        public static string Fi(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}

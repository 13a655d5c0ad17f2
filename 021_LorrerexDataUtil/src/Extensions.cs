namespace Lorrerex.DataUtil
{
    public static class Extensions
    {
        /// <summary>
        /// The value as trimmed text; null (or DBNull) gives "".
        /// </summary>
        public static string ToStringTrim(this object value) => value?.ToString().Trim() ?? string.Empty;

        /// <summary>
        /// Trims both ends; null gives "".
        /// </summary>
        public static string Alltrim(this string value) => value?.Trim() ?? string.Empty;
    }
}

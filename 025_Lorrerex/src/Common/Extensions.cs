namespace Enterprise.PayrollApp.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Trims both ends; a null string gives an empty one.
        /// </summary>
        public static string Alltrim(this string value) => value?.Trim() ?? string.Empty;
    }
}

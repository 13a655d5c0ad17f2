using System;
using System.IO;

namespace Lorrerex.Misc.Utils
{
    public static class StrUtil
    {
        /// <summary>Whether the text is base64 (as encrypted query strings are).</summary>
        public static bool IsBase64String(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length % 4 != 0) return false;
            try { Convert.FromBase64String(value); return true; }
            catch (FormatException) { return false; }
        }

        /// <summary>The text without the characters a file name cannot hold.</summary>
        public static string RemoveIllegalChars(string value)
        {
            return string.Concat(value.Split(Path.GetInvalidFileNameChars()));
        }
    }
}

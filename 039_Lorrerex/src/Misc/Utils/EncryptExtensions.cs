/*
 * Extension-method forms of EncryptUtil's AES encrypt, AES decrypt and base64 check, so that any
 * string can call them directly.
 */
namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// EncryptUtil's AES calls on a string.
    /// </summary>
    public static class EncryptExtensions
    {
        public static string AesEncrypt(this string plain) { return EncryptUtil.AesEncrypt(plain); }
        public static string AesDecrypt(this string cipher) { return EncryptUtil.AesDecrypt(cipher); }
        public static bool IsBase64String(this string text) { return EncryptUtil.IsBase64String(text); }
    }
}

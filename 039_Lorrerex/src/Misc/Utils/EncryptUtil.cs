using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// AES text encryption for values carried in query strings and stored fields. The key and IV are derived from the
    /// "EncryptKey" setting (PBKDF2), so every server sharing the setting reads what another wrote. The result is the
    /// URL-encoded base64 of the cipher text.
    /// </summary>
    public class EncryptUtil
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Lorrerex.Misc.EncryptUtil");

        private static Aes CreateAes(string setting = "EncryptKey")
        {
            string pass = ConfigUtil.Key(setting);
            var derive = new Rfc2898DeriveBytes(pass.Length == 0 ? "Lorrerex" : pass, Salt, 1000);
            var aes = Aes.Create();
            aes.Key = derive.GetBytes(32);
            aes.IV = derive.GetBytes(16);
            return aes;
        }

        public static string AesEncrypt(string plain)
        {
            return AesEncrypt(plain, "EncryptKey");
        }

        /// <summary>
        /// The outer layer of the two-factor links, under the "EncryptKey2" setting; AesDecrypt2 reads it.
        /// </summary>
        public static string AesEncrypt2(string plain)
        {
            return AesEncrypt(plain, "EncryptKey2");
        }

        public static string AesDecrypt2(string cipher)
        {
            string plain;
            return TryDecrypt(cipher, out plain, "EncryptKey2") ? plain : cipher;
        }

        private static string AesEncrypt(string plain, string setting)
        {
            using (var aes = CreateAes(setting))
            using (var enc = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(plain ?? "");
                return HttpUtility.UrlEncode(Convert.ToBase64String(enc.TransformFinalBlock(data, 0, data.Length)));
            }
        }

        /// <summary>
        /// The plain text of AesEncrypt's result. Text that is not cipher text of this key comes back as it is.
        /// </summary>
        public static string AesDecrypt(string cipher)
        {
            string plain;
            return TryDecrypt(cipher, out plain) ? plain : cipher;
        }

        private static bool TryDecrypt(string cipher, out string plain, string setting = "EncryptKey")
        {
            plain = "";
            if (string.IsNullOrEmpty(cipher)) return true;
            string text = cipher.Contains("%") ? HttpUtility.UrlDecode(cipher) : cipher;
            try
            {
                using (var aes = CreateAes(setting))
                using (var dec = aes.CreateDecryptor())
                {
                    byte[] data = Convert.FromBase64String(text.Replace(' ', '+'));
                    plain = Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 0, data.Length));
                    return true;
                }
            }
            catch (FormatException) { return false; }
            catch (CryptographicException) { return false; }
        }

        /// <summary>
        /// AesEncrypt of the text with an expiry activeMinutes from now ("&amp;expire=" ticks
        /// appended); no expiry for 0.
        /// </summary>
        public static string AesUrlEncrypt(string plain, int activeMinutes)
        {
            if (activeMinutes <= 0) return AesEncrypt(plain);
            return AesEncrypt(plain + "&expire=" + DateTime.Now.AddMinutes(activeMinutes).Ticks);
        }

        /// <summary>
        /// The text of AesUrlEncrypt; throws once its expiry has passed.
        /// </summary>
        public static string AesUrlDecrypt(string cipher)
        {
            var plain = AesDecrypt(cipher);
            int at = plain.LastIndexOf("&expire=", StringComparison.Ordinal);
            if (at < 0) return plain;
            if (new DateTime(long.Parse(plain.Substring(at + 8))) < DateTime.Now) throw new Exception("The page has expired.");
            return plain.Substring(0, at);
        }

        /// <summary>
        /// The text's UTF-8 bytes as hexadecimal digits.
        /// </summary>
        public static string HexEncrypt(string plain)
        {
            return BitConverter.ToString(Encoding.UTF8.GetBytes(plain ?? "")).Replace("-", "");
        }

        public static bool IsBase64String(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            if (text.Contains("%")) text = HttpUtility.UrlDecode(text);
            try { Convert.FromBase64String(text.Replace(' ', '+')); return true; }
            catch (FormatException) { return false; }
        }

        /// <summary>
        /// Whether the text is cipher text of this key (AesDecrypt takes it).
        /// </summary>
        public static bool Verify(string cipher)
        {
            string plain;
            return TryDecrypt(cipher, out plain);
        }
    }
}

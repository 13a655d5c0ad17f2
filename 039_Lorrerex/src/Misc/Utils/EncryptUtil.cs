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

        private static Aes CreateAes()
        {
            string pass = ConfigUtil.Key("EncryptKey");
            var derive = new Rfc2898DeriveBytes(pass.Length == 0 ? "Lorrerex" : pass, Salt, 1000);
            var aes = Aes.Create();
            aes.Key = derive.GetBytes(32);
            aes.IV = derive.GetBytes(16);
            return aes;
        }

        public static string AesEncrypt(string plain)
        {
            using (var aes = CreateAes())
            using (var enc = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(plain ?? "");
                return HttpUtility.UrlEncode(Convert.ToBase64String(enc.TransformFinalBlock(data, 0, data.Length)));
            }
        }

        public static string AesDecrypt(string cipher)
        {
            if (string.IsNullOrEmpty(cipher)) return "";
            if (cipher.Contains("%")) cipher = HttpUtility.UrlDecode(cipher);
            using (var aes = CreateAes())
            using (var dec = aes.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(cipher.Replace(' ', '+'));
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}

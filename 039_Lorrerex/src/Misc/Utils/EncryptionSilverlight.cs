using System;
using System.Security.Cryptography;
using System.Text;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// Reads a password the sign-in page's client encrypted with a shared key: the base64 of its UTF-8
    /// bytes under AES, the key and IV derived from the shared key (PBKDF2).
    /// </summary>
    public static class EncryptionSilverlight
    {
        public static string Decrypt(string cipher, string key)
        {
            var derive = new Rfc2898DeriveBytes(key, Encoding.UTF8.GetBytes(key.PadRight(8)), 1000);
            using (var aes = Aes.Create())
            using (var dec = aes.CreateDecryptor(derive.GetBytes(32), derive.GetBytes(16)))
            {
                byte[] data = Convert.FromBase64String(cipher);
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}

/*
 * Decrypts base64 text that was Triple-DES encrypted under the key read from the SecurityKey app
 * setting, and returns the plaintext decoded as UTF-8.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Misc.Encryption
{
    /// <summary>
    /// Triple-DES (ECB, PKCS7) under the SecurityKey setting, MD5-hashed into the key when
    /// useHashing is set.
    /// </summary>
    public class CryptorEngine
    {
        public static string Decrypt(string cipherString, bool useHashing)
        {
            var key = Encoding.UTF8.GetBytes(ConfigUtil.Key("SecurityKey"));
            if (useHashing)
                using (var md5 = new MD5CryptoServiceProvider()) key = md5.ComputeHash(key);
            using (var tdes = new TripleDESCryptoServiceProvider { Key = key, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 })
            {
                // Text that is not valid base64 throws FormatException before any decryption is
                // tried.
                var data = Convert.FromBase64String(cipherString);
                return Encoding.UTF8.GetString(tdes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}

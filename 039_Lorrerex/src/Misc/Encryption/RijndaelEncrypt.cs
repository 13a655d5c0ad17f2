using System;
using System.Security.Cryptography;
using System.Text;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Misc.Encryption
{
    /// <summary>
    /// Rijndael (128-bit block, CBC) encryption of passwords and identity numbers, keyed by the "RijndaelKey" setting;
    /// the result is base64.
    /// </summary>
    public class RijndaelEncrypt
    {
        private RijndaelManaged Create()
        {
            string pass = ConfigUtil.Key("RijndaelKey");
            var derive = new Rfc2898DeriveBytes(pass.Length == 0 ? "Lorrerex" : pass, Encoding.ASCII.GetBytes("Lorrerex.Rijndael"), 1000);
            return new RijndaelManaged { Mode = CipherMode.CBC, Key = derive.GetBytes(32), IV = derive.GetBytes(16) };
        }

        public string Encrypting(string plain)
        {
            using (var r = Create())
            using (var enc = r.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(plain ?? "");
                return Convert.ToBase64String(enc.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// The plain text; empty when cipher is not Rijndael cipher text of this key (the callers then use the
        /// value as it stands).
        /// </summary>
        public string Decrypting(string cipher)
        {
            using (var r = Create())
            using (var dec = r.CreateDecryptor())
            {
                try
                {
                    byte[] data = Convert.FromBase64String(cipher);
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 0, data.Length));
                }
                catch (FormatException) { return string.Empty; }
                catch (CryptographicException) { return string.Empty; }
            }
        }
    }
}

/*
 * Hashes a string with SHA-512 over its UTF-16 little-endian bytes and returns the 128-character
 * lowercase hex digest. Null or empty input returns an empty string.
 */
using System.Linq;

namespace Lorrerex.Misc.Encryption
{
    public class ShaEncrypt
    {
        public string EncryptBySha512(string val)
        {
            if (string.IsNullOrEmpty(val))
                return "";

            System.Text.UnicodeEncoding ByteConverter = new System.Text.UnicodeEncoding();
            byte[] encrypted_bytes = new System.Security.Cryptography.SHA512Managed().ComputeHash(ByteConverter.GetBytes(val));

            // Each of the 64 hash bytes becomes two lowercase hex digits, so the byte 10 becomes
            // "0a".
            return encrypted_bytes.Aggregate("", (current, b) => current + string.Format("{0:x2}", b));
        }
    }
}

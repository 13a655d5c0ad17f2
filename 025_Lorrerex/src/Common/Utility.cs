using Lorrerex.Misc.Encryption;
using Lorrerex.WebUtil;

namespace Enterprise.Security
{
    /// <summary>
    /// Decryption of stored settings, by the suite's own ciphers (linked from parts 020 and 054).
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Settings encrypted by the web payroll with a password key.
        /// </summary>
        public static string WebPayrollDecrypt(string cipherText, string key) => new AESEncrypt256().DecryptString(cipherText, key);

        /// <summary>
        /// Settings encrypted with the suite's fixed key (MD5-hashed when useHashing).
        /// </summary>
        public static string Decrypt(string cipherText, bool useHashing) => CryptorEngine.Decrypt(cipherText, useHashing);
    }
}

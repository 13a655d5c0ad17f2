/*
 * Encrypts and decrypts strings to and from Base64 with the Rijndael cipher, in two styles.
 * Encrypt and Decrypt take every input from the caller: a key derived by PasswordDeriveBytes from
 * password, salt, hash name and iteration count, plus an ASCII IV and UTF-8 text. EncryptString
 * and DecryptString instead derive both key and IV from a password through GetAlgorithm, using a
 * fixed built-in salt and a built-in default password, and encode text as UTF-16. Text encrypted
 * by one pair can be read back only by the same pair with the same inputs.
 */
#region Using directives

using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

#endregion

namespace Lorrerex.Misc.Encryption
{
    /// <summary>
    ///     AES 256 Encryption using passwords and IV
    /// </summary>
    
    public class AESEncrypt256
    {
        /// <summary>
        /// Used whenever EncryptString or DecryptString gets no password or an empty one.
        /// </summary>
        private const string Defaultpassword = "<DEFAULT_PASSWORD>";

        public string Encrypt(string plainText, string pssword, string salt, string hashAlgorithm,
            int passwordIterations, string initialVector, int keySize)
        {
            try
            {
                // Null or empty input returns an empty string, so Decrypt maps "" back to "".
                if (String.IsNullOrEmpty(plainText))
                    return "";

                // The IV must match the cipher's block size, 16 bytes for the default 128-bit
                // block, so initialVector should be 16 ASCII characters.
                var initialVectorBytes = Encoding.ASCII.GetBytes(initialVector);
                var saltValueBytes = Encoding.ASCII.GetBytes(salt);
                var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

                var password = new PasswordDeriveBytes(pssword, saltValueBytes, hashAlgorithm,
                    passwordIterations);
                // keySize is in bits, so 256 gives a 32-byte key; Rijndael accepts 128, 192 or
                // 256.
                var keyBytes = password.GetBytes(keySize / 8);

                var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };

                byte[] cipherTextBytes;

                using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initialVectorBytes))
                {
                    using (var memStream = new MemoryStream())
                    {
                        using (
                            var cryptoStream = new CryptoStream(memStream, encryptor,
                                CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

                            // FlushFinalBlock writes the padded last block before memStream is
                            // read; without it the final block would be missing from the output.
                            cryptoStream.FlushFinalBlock();
                            cipherTextBytes = memStream.ToArray();
                        }
                    }
                }
                symmetricKey.Clear();
                return Convert.ToBase64String(cipherTextBytes);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///     Decrypt Text
        /// </summary>
        /// <param name="cipherText">Encrypted Text to decrypt</param>
        /// <param name="salt"></param>
        /// <param name="hashAlgorithm">Hash Algorithm</param>
        /// <param name="passwordIterations"></param>
        /// <param name="initialVector"></param>
        /// <param name="keySize"></param>
        /// <param name="password"></param>
        /// <returns>Plain Text</returns>
        public string Decrypt(string cipherText, string password, string salt, string hashAlgorithm,
            int passwordIterations, string initialVector, int keySize)
        {
            try
            {
                if (String.IsNullOrEmpty(cipherText))
                    return "";

                var initialVectorBytes = Encoding.ASCII.GetBytes(initialVector);

                var saltValueBytes = Encoding.ASCII.GetBytes(salt);

                var cipherTextBytes = Convert.FromBase64String(cipherText);

                var pass = new PasswordDeriveBytes(password, saltValueBytes, hashAlgorithm,
                    passwordIterations);
                var keyBytes = pass.GetBytes(keySize / 8);

                var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };
                int byteCount;

                // Padding only adds bytes, so the ciphertext length is an upper bound on the
                // plaintext length and one buffer that size suffices; byteCount records how much
                // of it is filled.
                var plainTextBytes = new byte[cipherTextBytes.Length];

                using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initialVectorBytes))
                {
                    using (var memStream = new MemoryStream(cipherTextBytes))
                    {
                        using (var cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                        {
                            byteCount = 0;
                            int read;
                            // Read may return fewer bytes than asked for, so the loop keeps
                            // reading until it returns 0.
                            while ((read = cryptoStream.Read(plainTextBytes, byteCount, plainTextBytes.Length - byteCount)) > 0)
                                byteCount += read;
                        }
                    }
                }
                symmetricKey.Clear();
                return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Takes 32 bytes from one Rfc2898DeriveBytes stream: the first 16 become the key and the
        /// next 16 the IV. A given password therefore always yields the same key and IV.
        /// </summary>
        private SymmetricAlgorithm GetAlgorithm(string password)
        {
            Rijndael algorithm = Rijndael.Create();
            var rdb = new Rfc2898DeriveBytes(password,
                Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>"));
            algorithm.Padding = PaddingMode.PKCS7;
            algorithm.KeySize = 256;
            algorithm.Key = rdb.GetBytes(16);
            algorithm.IV = rdb.GetBytes(16);
            return algorithm;
        }

        public string EncryptString(string clearText)
        {
            return EncryptString(clearText, Defaultpassword);
        }

        public string EncryptString(string clearText, string password)
        {
            var pass = string.IsNullOrEmpty(password) ? Defaultpassword : password;
            SymmetricAlgorithm algorithm = GetAlgorithm(pass);

            var clearBytes = Encoding.Unicode.GetBytes(clearText);
            byte[] encryptedData;
            using (var ms = new MemoryStream())
            {
                using (
                    var cs = new CryptoStream(ms, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(clearBytes, 0, clearBytes.Length);
                }
                encryptedData = ms.ToArray();
            }
            return Convert.ToBase64String(encryptedData);
        }

        public string DecryptString(string clearText)
        {
            return DecryptString(clearText, Defaultpassword);
        }

        public string DecryptString(string cipherText, string password)
        {
            var pass = string.IsNullOrEmpty(password) ? Defaultpassword : password;
            SymmetricAlgorithm algorithm = GetAlgorithm(pass);

            var cipherBytes = Convert.FromBase64String(cipherText);
            byte[] decryptedData;
            using (var ms = new MemoryStream())
            {
                using (
                    var cs = new CryptoStream(ms, algorithm.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(cipherBytes, 0, cipherBytes.Length);
                }
                decryptedData = ms.ToArray();
            }
            // Decodes as UTF-16 to match the Encoding.Unicode used by EncryptString.
            return Encoding.Unicode.GetString(decryptedData);
        }
    }
}

/*
 * Encrypts and decrypts strings with Rijndael in CBC mode and returns the ciphertext as Base64.
 * There are two independent pairs. Encrypt/Decrypt derive the key with PasswordDeriveBytes from
 * caller-supplied password, salt, hash name and iteration count, and use UTF-8 text and an ASCII
 * IV. EncryptString/DecryptString derive both key and IV from the built-in password through
 * GetAlgorithm, and use UTF-16 text. Output from one pair cannot be read by the other, because the
 * key, IV and text encoding all differ.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Lorrerex.WebUtil
{
    public class AESEncryption
    {
        #region -- private const string _DEFAULTPASSWORD --
        /// <summary>
        /// Only GetAlgorithm uses this, through EncryptString and DecryptString, so changing it
        /// makes every string already produced by EncryptString unreadable.
        /// </summary>
        private const string _DEFAULTPASSWORD = "DEFAULT_PASSWORD_PLACEHOLDER";
        #endregion

        #region -- private const string _DEFAULTSALT --
        private const string _DEFAULTSALT = "DEFAULT_SALT_PLACEHOLDER";
        #endregion

        #region -- private const string _DEFAULTHASHALGORITHM = "SHA1"; --
        private const string _DEFAULTHASHALGORITHM = "SHA1";
        #endregion

        #region -- private const int _DEFAULTPASSWORDITERATIONS = 2; --
        private const int _DEFAULTPASSWORDITERATIONS = 2;
        #endregion

        #region -- private const string _DEFAULTINITIALVECTOR = "1234567812345678"; --
        private const string _DEFAULTINITIALVECTOR = "1234567812345678";
        #endregion

        #region -- private const int _DEFAULTKEYSIZE = 128; --
        /// <summary>
        /// Used by GetAlgorithm, where it matches the 16 bytes it takes from Rfc2898DeriveBytes for
        /// the key (128 / 8 = 16).
        /// </summary>
        private const int _DEFAULTKEYSIZE = 128;
        #endregion


        #region -- public string Encrypt(string PlainText, string Password, string Salt, string HashAlgorithm, int PasswordIterations, string InitialVector, int KeySize) --
        /// <summary>
        /// Encrypts the specified PlainText.
        /// </summary>
        /// <param name="PlainText">The plain text.</param>
        /// <param name="Password">The password to be used as an approval key.</param>
        /// <param name="Salt">The salt to be used for odd matches.</param>
        /// <param name="HashAlgorithm">The hash algorithm.</param>
        /// <param name="PasswordIterations">The password iterations.</param>
        /// <param name="InitialVector">The initial vector.</param>
        /// <param name="KeySize">Size of the key.</param>
        public string Encrypt(string PlainText, string Password, string Salt, string HashAlgorithm, int PasswordIterations, string InitialVector, int KeySize)
        {
            // The catch only rethrows, so exceptions from Base64, key derivation or the cipher
            // reach the caller unchanged, with their original stack trace.
            try
            {
                // Null or empty input gives "" without touching the cipher, so the IV, salt and
                // password are not checked in that case.
                if (string.IsNullOrEmpty(PlainText))
                    return "";
                // Rijndael's default block is 128 bits, so the IV must come out as exactly 16
                // ASCII bytes or CreateEncryptor throws.
                byte[] initialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
                byte[] saltValueBytes = Encoding.ASCII.GetBytes(Salt);
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(PlainText);
                PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(Password, saltValueBytes, HashAlgorithm, PasswordIterations);
                // KeySize is in bits and the key is in bytes: 128 gives 16 bytes, 256 gives 32.
                // Rijndael accepts only 16, 24 or 32 bytes.
                byte[] keyBytes = passwordDeriveBytes.GetBytes(KeySize / 8);

                // Padding keeps its PKCS7 default, so the output is always a whole number of
                // 16-byte blocks. For example, 5 UTF-8 bytes become 16 cipher bytes and 24 Base64
                // characters, and 16 bytes become 32.
                RijndaelManaged rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.Mode = CipherMode.CBC;
                byte[] cipherTextBytes = null;
                using (ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(keyBytes, initialVectorBytes))
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            // FlushFinalBlock writes the padded last block into the MemoryStream.
                            // Without it, ToArray on the next line would miss the tail of the
                            // ciphertext.
                            cryptoStream.FlushFinalBlock();
                            cipherTextBytes = memoryStream.ToArray();
                            memoryStream.Close();
                            cryptoStream.Close();
                        }
                    }
                }

                rijndaelManaged.Clear();
                return Convert.ToBase64String(cipherTextBytes);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region -- public string Decrypt(string CipherText, string Password, string Salt, string HashAlgorithm, int PasswordIterations, string InitialVector, int KeySize) --
        /// <summary>
        /// Decrypts the specified Cipher text.
        /// </summary>
        /// <param name="CipherText">The cipher text.</param>                
        /// <param name="Password">The password to be used as an approval key.</param>
        /// <param name="Salt">The salt to be used for odd matches.</param>
        /// <param name="HashAlgorithm">The hash algorithm.</param>
        /// <param name="PasswordIterations">The password iterations.</param>
        /// <param name="InitialVector">The initial vector.</param>
        /// <param name="KeySize">Size of the key.</param>
        public string Decrypt(string CipherText, string Password, string Salt, string HashAlgorithm, int PasswordIterations, string InitialVector, int KeySize)
        {
            // Every argument except CipherText must equal what Encrypt was given, or a different
            // key or IV is derived.
            try
            {
                if (string.IsNullOrEmpty(CipherText))
                    return "";
                byte[] initialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
                byte[] saltValueBytes = Encoding.ASCII.GetBytes(Salt);
                // Input that is not valid Base64 throws FormatException here, before any key work
                // is done.
                byte[] cipherTextBytes = Convert.FromBase64String(CipherText);
                PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(Password, saltValueBytes, HashAlgorithm, PasswordIterations);
                byte[] keyBytes = passwordDeriveBytes.GetBytes(KeySize / 8);

                RijndaelManaged rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.Mode = CipherMode.CBC;
                // PKCS7 always adds at least one pad byte, so the plaintext is shorter than the
                // ciphertext and this buffer is large enough.
                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                int byteCount = 0;
                using (ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(keyBytes, initialVectorBytes))
                {
                    using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            int read;
                            // Reads until the stream returns 0, adding up the count. byteCount
                            // ends as the unpadded length, for example 20 bytes out of a 32-byte
                            // ciphertext.
                            while ((read = cryptoStream.Read(plainTextBytes, byteCount, plainTextBytes.Length - byteCount)) > 0)
                                byteCount += read;
                            memoryStream.Close();
                            cryptoStream.Close();
                        }
                    }
                }

                rijndaelManaged.Clear();
                // Only the first byteCount bytes are decoded, so the unused zero tail of the
                // buffer never appears in the result.
                return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region -- private SymmetricAlgorithm GetAlgorithm(string password) --
        /// <summary>
        /// Key and IV both come from one Rfc2898DeriveBytes stream over a fixed salt, so a given
        /// password always yields the same pair. The first 16 bytes become the key and the next 16
        /// the IV, and swapping the two calls would change both.
        /// </summary>
        private SymmetricAlgorithm GetAlgorithm(string password)
        {
            SymmetricAlgorithm algorithm = Rijndael.Create();
            Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            algorithm.Padding = PaddingMode.PKCS7;
            // KeySize is set before Key, so the 16-byte key assigned on the next line matches the
            // declared size.
            algorithm.KeySize = _DEFAULTKEYSIZE;
            algorithm.Key = rdb.GetBytes(16);
            algorithm.IV = rdb.GetBytes(16);
            return algorithm;
        }
        #endregion

        #region -- public string EncryptString(string clearText) --
        /// <summary>
        /// No empty-input shortcut: "" still becomes one 16-byte padding block, 24 Base64
        /// characters, and a null argument throws from GetBytes.
        /// </summary>
        public string EncryptString(string clearText)
        {
            SymmetricAlgorithm algorithm = GetAlgorithm(_DEFAULTPASSWORD);
            // Encoding.Unicode is UTF-16LE at two bytes per character, so "ab" is 4 bytes and
            // encrypts to one 16-byte block.
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            byte[] cipherBytes = null;
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(clearBytes, 0, clearBytes.Length);
                }

                // ToArray is called after the CryptoStream is disposed, because disposing it
                // writes the final padded block.
                cipherBytes = ms.ToArray();
            }

            return Convert.ToBase64String(cipherBytes);
        }
        #endregion

        #region -- public string DecryptString(string cipherText) --
        public string DecryptString(string cipherText)
        {
            // Mirrors EncryptString for real ciphertext, but returns "" for empty input instead of
            // decrypting.
            if (string.IsNullOrEmpty(cipherText))
                return "";
            SymmetricAlgorithm algorithm = GetAlgorithm(_DEFAULTPASSWORD);
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            byte[] clearBytes = null;
            using (MemoryStream ms = new MemoryStream())
            {
                // Decrypts in write mode: the ciphertext is pushed through, and disposing the
                // CryptoStream strips the PKCS7 padding before ms.ToArray reads the clear bytes.
                using (CryptoStream cs = new CryptoStream(ms, algorithm.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(cipherBytes, 0, cipherBytes.Length);
                }
                clearBytes = ms.ToArray();
            }
            return Encoding.Unicode.GetString(clearBytes);
        }
        #endregion
    }
}

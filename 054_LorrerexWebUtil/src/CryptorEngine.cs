/*
 * Turns strings into Base64 TripleDES ciphertext and back, using a key written into both methods.
 * Encrypt takes the text's UTF-8 bytes, derives the key, encrypts in ECB mode with PKCS7 padding
 * and Base64-encodes the result; Decrypt undoes each step in reverse. A string decrypts only if
 * useHashing has the same value as when it was encrypted, because that flag changes the key.
 */
using System;
using System.Data;
using System.Text;
using System.Security.Cryptography;

namespace Lorrerex.WebUtil
{
    public class CryptorEngine
    {
        public static string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            // A null input makes GetBytes throw ArgumentNullException.
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

            String key = "YOUR_SECRET_KEY";

            //If hashing use get hashcode regards to your key
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                // MD5 produces 16 bytes, a length TripleDES accepts as a two-part key.
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                //Always release the resources and flush data
                //of the Cryptographic service provide. Best Practice

                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);



            //construct Tripledes cryptoservice provider
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            // When hashing is off, the key string's UTF-8 bytes are used directly, and the Key
            // setter throws unless they come to 16 or 24 bytes.
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            // PKCS7 pads to the 8-byte block size, so a 5-byte input gives 8 bytes of ciphertext
            // and an 8-byte input gives 16.
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] resultArray =
              cTransform.TransformFinalBlock(toEncryptArray, 0,
              toEncryptArray.Length);

            tdes.Clear();
            //return the Encrypted data
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }



        /// <summary>
        /// The input must be valid Base64 or FromBase64String throws FormatException; a different
        /// key or altered ciphertext usually fails the padding check with CryptographicException.
        /// </summary>
        public static string Decrypt(string cipherString, bool useHashing)
        {
            byte[] keyArray;

            //get the byte code of the string   

            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            String key = "YOUR_SECRET_KEY";

            // Must repeat the key derivation Encrypt used for the same useHashing value, or the
            // bytes will not decrypt.
            if (useHashing)
            {
                //if hashing was used get the hash code with regards to your key
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                //release any resource held by the MD5CryptoServiceProvider

                hashmd5.Clear();
            }
            else
            {
                //if hashing was not implemented get the byte code of the key
                keyArray = UTF8Encoding.UTF8.GetBytes(key);
            }

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray,
                                 0, toEncryptArray.Length);

            tdes.Clear();
            //return the Clear decrypted TEXT
            return UTF8Encoding.UTF8.GetString(resultArray);
        }
    }
}

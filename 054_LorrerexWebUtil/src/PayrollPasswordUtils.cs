/*
 * Generates random passwords from four character classes and wraps a reversible password cipher.
 * GenerateRandomPassword takes one character from each required class. It pads to the configured
 * length from the union of those classes and shuffles the result. Every random index comes from
 * getSecureRandomInt, which draws from the system cryptographic generator with rejection sampling.
 * EncryptPassword and DecryptPassword pass straight through to CryptorEngine.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Lorrerex.WebUtil
{
    public class PayrollPasswordUtils
    {
        private static readonly char[] Uppercase =
            "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
        private static readonly char[] Lowercase =
            "abcdefghijklmnopqrstuvwxyz".ToCharArray();
        private static readonly char[] Digits =
            "0123456789".ToCharArray();
        private static readonly char[] Symbols =
            "!@#$%&?-_+=`{[}];:,<\\/|?".ToCharArray();


        private static readonly Random _rand = new Random();

        private int _length = 12;
        private bool _isUppercaseRequired = true;
        private bool _isLowercaseRequired = true;
        private bool _isDigitRequired = true;
        private bool _isSymbolRequire = true;


        /// <summary>
        /// True only when the five-argument constructor supplied the settings; the parameterless
        /// constructor leaves it false.
        /// </summary>
        public bool _settingInitialize=false;

        public PayrollPasswordUtils()
        {
        }

        public PayrollPasswordUtils(int length, bool isUppercaseRequired, bool isLowercaseRequired, bool isDigitRequired, bool isSymbolRequire)
        {
            _length = length;
            _isUppercaseRequired = isUppercaseRequired;
            _isLowercaseRequired = isLowercaseRequired;
            _isDigitRequired = isDigitRequired;
            _isSymbolRequire = isSymbolRequire;
            _settingInitialize = true;
        }


        /// <summary>
        /// With the defaults (length 12, all four classes), four characters come one per class and
        /// eight come from the 26+26+10+symbol pool. If more classes are required than the length
        /// allows, the result is longer than _length. If no class is required and the length is
        /// positive, the pool is empty and getSecureRandomInt(0, 0) throws ArgumentException.
        /// </summary>
        public string GenerateRandomPassword()
        {
            string strResult = "";
            char[] mixedChars = { };
            if (_isUppercaseRequired)
            {
                mixedChars = mixedChars.Concat(Uppercase).ToArray();
                strResult += getUpperCaseCharacter();
            }

            if (_isLowercaseRequired)
            {
                mixedChars = mixedChars =   mixedChars.Concat(Lowercase).ToArray();
                strResult += getLowerCaseCharacter();
            }

            if (_isDigitRequired)
            {
                mixedChars = mixedChars = mixedChars.Concat(Digits).ToArray();
                strResult += getDigitsCharacter();
            }

            if (_isSymbolRequire)
            {
                mixedChars = mixedChars = mixedChars.Concat(Symbols).ToArray();
                strResult += getSymbolsCharacter();
            }

            if (strResult.Length < _length)
            {
                int missingCount = _length - strResult.Length;
                for (int i = 0; i < missingCount; i++) 
                {
                    strResult += getAllCharCharacter(mixedChars);
                }
            }

            return ShuffleString(strResult);
        }

        private string getUpperCaseCharacter()
        {
            return Uppercase[getSecureRandomInt(0, Uppercase.Length)].ToString();
        }

        private string getLowerCaseCharacter()
        {
            return Lowercase[getSecureRandomInt(0, Lowercase.Length)].ToString();
        }
        private string getDigitsCharacter()
        {
            return Digits[getSecureRandomInt(0, Digits.Length)].ToString();
        }
        private string getSymbolsCharacter()
        {
            return Symbols[getSecureRandomInt(0, Symbols.Length)].ToString();
        }

        private string getAllCharCharacter(char[] allChars) 
        {
            return allChars[getSecureRandomInt(0, allChars.Length)].ToString();
        }

        /// <summary>
        /// Runs the in-place shuffle totalShuffleCount times over the same array. Each pass swaps
        /// position i with a random index from 0 to i.
        /// </summary>
        public string ShuffleString(string input, int totalShuffleCount = 5)
        {
            char[] arr = input.ToCharArray();

            // Using Durstenfeld Shuffle
            for (int j = 0; j < totalShuffleCount; j++)
            {
                for (int i = arr.Length - 1; i > 0; i--)
                {
                    int rand = getSecureRandomInt(0, i + 1);

                    (arr[i], arr[rand]) = (arr[rand], arr[i]);
                }
            }

            return new string(arr);
        }
        /// <summary>
        /// Returns a value in [minValue, maxValue). 32 random bits are drawn and any value in the
        /// top 2^32 mod diff range is rejected, so the final modulo is not biased. For example,
        /// with diff 26, 2^32 mod 26 is 22, so draws of 4294967274 or more are redrawn. The counter
        /// rises twice per pass, so six rejected draws in a row throw.
        /// </summary>
        public int getSecureRandomInt(int minValue, int maxValue)
        {
            if (minValue >= maxValue) throw new ArgumentException("minValue must be less than maxValue");

            using (var rng = RandomNumberGenerator.Create())
            {
                long diff = (long)maxValue - minValue;
                var bytes = new byte[4];
                int count = 0;

                while (true)
                {
                    count++;
                    rng.GetBytes(bytes);
                    uint rand = BitConverter.ToUInt32(bytes, 0);
                    long boundRandom = 4294967296 % diff;
                    if (rand < (4294967296 - boundRandom))
                    {
                        return (int)(minValue + (rand % diff));
                    }

                    if (++count > 10) throw new Exception("RNG failed too many times.");
                }
            }
        }

        /// <summary>
        /// Hands plainPassword and the usingHash flag to CryptorEngine.Encrypt; DecryptPassword
        /// mirrors it with Decrypt.
        /// </summary>
        public string EncryptPassword(string plainPassword, bool usingHash = true)
        {
            return CryptorEngine.Encrypt(plainPassword, usingHash);
        }
        public string DecryptPassword(string encryptedPassword, bool usingHash = true)
        {
            return CryptorEngine.Decrypt(encryptedPassword, usingHash);
        }
    }
}

/*
 * Encrypts and decrypts sensitive column values, either as named query parameters before a query
 * runs or as columns of a DataTable after it returns. Derived classes supply the column names
 * through GetEncryptedField. The constructor chain reads the encryption type, the country and the
 * sequential flag from configuration when they are not passed in. EncryptParamBeforeQuery needs
 * ParamSyntax set first. DecryptNRICField treats the ciphertext of the empty string as an empty
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.Data.Helpers;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Data.Helpers
{
    public abstract class AESEncryptBase
    {
        #region "Abstract Method"
        /// <summary>
        /// Using only when derived class has more than 1 field to encrypt
        /// (at least 2 field to encrypt else you wont need one derived class from this, just use this class directly)
        /// </summary>
        public abstract List<string> GetEncryptedField();

        /// <summary>
        /// Calls GetEncryptedField again on every read, so each loop over this property builds a
        /// fresh list.
        /// </summary>
        protected List<string> EncryptedFields
        {
            get
            {
                return GetEncryptedField();
            }
        }
        /// <summary>
        /// Returns the enum member's first Description text, or the member name if it has none.
        /// </summary>
        private static string GetEncryptedFieldTable(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
            if (attributes != null && attributes.Any())
            {
                return attributes.First().Description;
            }
            else
                return value.ToString();
        }

        #endregion

        public enum EncryptType
        {
            NoEncrypt = 0,
            Rijndael = 1,
            Aes = 2
        }

        public AESEncryptBase(EncryptType encryption, CountryList country)
        {
            this.Encryption = encryption;
            this.Country = country;
            // Sequential decryption is used only when this key is exactly "1"; any other value
            // selects the parallel path in DecryptNRICField.
            this.UseSequential = ConfigUtil.Key("NRICEncryptSequential") == "1";
        }

        public AESEncryptBase(string encryption, CountryList country) : this(ConvertEncryptionType(encryption), country) { }
        public AESEncryptBase(string encryption, string country) : this(ConvertEncryptionType(encryption), ConvertCountry(country)) { }
        /// <summary>
        /// With no encryption type given, it comes from the "NRICEncrypt" key, and the
        /// parameterless constructor also takes the country from "DefaultCountry".
        /// </summary>
        public AESEncryptBase(CountryList country) : this(ConvertEncryptionType(ConfigUtil.Key("NRICEncrypt")), country) { }
        public AESEncryptBase(string country) : this(ConvertCountry(country)) { }
        public AESEncryptBase() : this(ConfigUtil.Key("DefaultCountry")) { }

        /// <summary>
        /// Case-insensitive: "a" or "A" gives Aes and "r" or "R" gives Rijndael. Null, empty or any
        /// other text gives NoEncrypt.
        /// </summary>
        public static EncryptType ConvertEncryptionType(string encryptionType)
        {
            switch ((encryptionType ?? "").ToUpper())
            {
                case "A": return EncryptType.Aes;
                case "R": return EncryptType.Rijndael;
                default: return EncryptType.NoEncrypt;
            }
        }

        /// <summary>
        /// Null or unrecognised names fall back to Singapore.
        /// </summary>
        public static CountryList ConvertCountry(string country)
        {
            switch ((country ?? "").ToUpper())
            {
                case "INDONESIA": return CountryList.Indonesia;
                case "MALAYSIA": return CountryList.Malaysia;
                default: return CountryList.Singapore;
            }
        }

        public CountryList Country { get; set; }

        public EncryptType Encryption { get; set; }

        public bool UseSequential { get; set; }

        public enum CountryList
        {
            Singapore = 0,
            Malaysia = 1,
            Indonesia = 2
        }

        /// <summary>
        /// Prefix that parameter names carry, such as "@". It is prepended to a field name that
        /// lacks it.
        /// </summary>
        public string ParamSyntax { get; set; }
        

        public void EncryptParamBeforeQuery(ref Dictionary<string, object> Param)
        {
            if (Encryption == EncryptType.NoEncrypt) return;

            // Encrypts each configured field in turn; fields not present in Param are skipped by
            // the overload.
            foreach (string FieldName in EncryptedFields)
                EncryptParamBeforeQuery(ref Param, FieldName);
        }

        public void EncryptParamBeforeQuery(ref Dictionary<string, object> Param, string FieldName)
        {
            if (Encryption == EncryptType.NoEncrypt || Param.Count == 0) return;

            if (String.IsNullOrEmpty(ParamSyntax))
                throw new Exception("Empty Param Syntax");

            // Example: with ParamSyntax "@", "NEW_IC" becomes "@NEW_IC", while "@NEW_IC" stays
            // unchanged.
            FieldName = FieldName.StartsWith(ParamSyntax) ? FieldName : ParamSyntax + FieldName;

            if (!Param.ContainsKey(FieldName)) return;

            string ParamStr = Param[FieldName].ToString();

            // Throws "Data already encrypted." when the value is 15 or more characters long and
            // not all digits.
            string encryptedStr = f_EncryptField(ParamStr);

            Param[FieldName] = encryptedStr;
        }

        public void DecryptNRICField(DataTable dt, List<string> fieldNames)
        {
            if (Encryption == EncryptType.NoEncrypt) return;

            // Ciphertext of the empty string. Cells holding exactly this value are set to ""
            // instead of being decrypted.
            string encrypt = f_EncryptField("");

            if (UseSequential)
            {
                foreach (var dr in dt.AsEnumerable())
                {
                    foreach (var fieldName in fieldNames)
                    {
                        if (dt.Columns.Contains(fieldName))
                        {
                            if (dr.IsNull(fieldName)) continue;
                            var decrypt = dr.Field<string>(fieldName).Trim();
                            var result = decrypt == encrypt ? "" : f_DecryptField(decrypt).Trim();

                            dr.SetField<string>(fieldName, result);
                        }
                    }
                }
            }
            else
            {
                // Cache from trimmed ciphertext to plaintext, so each distinct value is decrypted
                // once however many rows repeat it. It is seeded with the empty-string ciphertext.
                ConcurrentDictionary<string, string> dict = new ConcurrentDictionary<string, string>();
                dict.GetOrAdd(encrypt, "");

                // Rows are only read here. All writes happen in the single-threaded loop below,
                // because DataTable does not support concurrent writes.
                Parallel.ForEach(dt.AsEnumerable(), dr =>
                {
                    foreach (var fieldName in fieldNames)
                    {
                        if (dt.Columns.Contains(fieldName))
                        {
                            if (dr.IsNull(fieldName)) continue;
                            var decrypt = dr.Field<string>(fieldName).Trim();

                            if (!dict.ContainsKey(decrypt))
                                dict.GetOrAdd(decrypt, f_DecryptField(decrypt).Trim());
                        }
                    }
                });

                foreach (var dr in dt.AsEnumerable())
                {
                    foreach (var fieldName in fieldNames)
                    {
                        if (dt.Columns.Contains(fieldName))
                        {
                            if (dr.IsNull(fieldName)) continue;
                            var decrypt = dr.Field<string>(fieldName).Trim();
                            // Every non-null trimmed value was added to the cache in the parallel
                            // pass, so this lookup finds it.
                            dr.SetField<string>(fieldName, dict[decrypt]);
                        }
                    }
                }
            }
        }

        public string f_DecryptField(string data)
        {
            try
            {
                if (data != null)
                {
                    // Values of 15 characters or fewer are returned unchanged, on the assumption
                    // that they are plaintext.
                    if (data.Length > 15)
                    {
                        switch (Encryption)
                        {
                            case EncryptType.NoEncrypt:
                                return data;
                            case EncryptType.Rijndael:
                                return new RijndaelEncrypt().Decrypting(data);
                            case EncryptType.Aes:
                                return EncryptUtil.AesDecrypt(data);
                        }
                    }
                }
                return data;
            }
            catch (Exception ex)
            {
                // Decryption errors whose message contains "valid", in any case, return the input
                // unchanged. All other errors propagate.
                if (ex.Message.ToLower().Contains("valid"))
                {
                    return data;
                }
                throw ex;
            }
        }

        public string f_EncryptField(string data)
        {
            data = (data ?? "").Trim();

            // Encrypts short values and all-digit values of any length. A value such as
            // "S1234567A" (9 characters) is encrypted, while a 20-character mixed value throws
            // below.
            if (data != null && (data.Length < 15 || IsAllNumber(data)))
            {
                switch (Encryption)
                {
                    case EncryptType.Rijndael:
                        return new RijndaelEncrypt().Encrypting(data);
                    case EncryptType.Aes:
                        // Replaces only the lowercase escapes "%2f" and "%3d" with "/" and "=" in
                        // the AES output.
                        return EncryptUtil.AesEncrypt(data).Replace("%2f", "/").Replace("%3d", "=");
                    default:
                        return data;
                }
            }
            throw new Exception("Data already encrypted.");
        }

        /// <summary>
        /// Checks for ASCII digits '0' to '9' only. An empty string returns true.
        /// </summary>
        public static bool IsAllNumber(String data)
        {
            foreach (Char c in data)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }
    }
}

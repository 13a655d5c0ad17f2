/*
 * Static helpers that format dates, identifiers and amounts, check identity numbers, characters
 * and codes, and rewrite JSON to replace nulls. The StripNulls_JsonDocument overloads parse JSON
 * and recursively rewrite it through a private WriteElement, and the three-argument form also
 * forces the validateOnly and bypassWarning values. CpfICCheckDigit and FINchkDigit share one
 * weighted-sum scheme over seven digits and map the remainder through lookup switches. The
 * remaining methods are independent functions that map optional inputs to fixed fallbacks such as
 * "", "NULL" or year-boundary dates.
 */
using System;
using System.IO;
using System.Xml;
using System.Text.Json;
using System.Text.Encodings;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using System.Linq;
using System.Text;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Utils
{
    public static class IrasUtils
    {
        /// <summary>
        /// Returns the date only when it falls in IrasYear. A null date, or one from another year,
        /// yields DateTime.MinValue, not null.
        /// </summary>
        public static DateTime? GetValidationDate(DateTime? CurrentDt, int IrasYear)
        {
            if (CurrentDt.HasValue && CurrentDt.Value.Year == IrasYear)
            {
                return CurrentDt;
            }
            else
            {
                return DateTime.MinValue;
            }
        }


        /// <summary>
        /// Writes the value as text inside an Item element on the given XmlWriter.
        /// </summary>
        private static void WriteElement(string value, XmlWriter w)
        {
            w.WriteStartElement("Item");
            w.WriteString(value);
            w.WriteEndElement();
        }

        /// <summary>
        /// Null or empty input gives an empty string, so callers can trim nullable text without a
        /// null check.
        /// </summary>
        public static string Trim(string? Value)
        {
            if (string.IsNullOrEmpty(Value))
            {
                return string.Empty;
            }
            else
            {
                return Value.Trim();
            }
        }

       

        /// <summary>
        /// Parses the JSON, rewrites it indented into a memory stream via WriteElement and returns
        /// the result as UTF-8 text. Malformed input makes JsonDocument.Parse throw.
        /// </summary>
        public static string StripNulls_JsonDocument(string json)
        {
            var doc = JsonDocument.Parse(json, new JsonDocumentOptions()
            {
                
            });

            var stream = new MemoryStream();
            
            var writer = new Utf8JsonWriter(stream, options: new JsonWriterOptions { Indented = true });

            WriteElement(doc.RootElement, writer);
            // Flush must come before reading the stream, or buffered output would be missing from
            // the returned text.
            writer.Flush();
            return Encoding.UTF8.GetString(stream.ToArray());
        }
        /// <summary>
        /// Same rewrite, except that any non-null property named bypassWarning or validateOnly is
        /// replaced by the given flag, at any depth.
        /// </summary>
        public static string StripNulls_JsonDocument(string json,bool validateOnly, bool bypassWarning)
        {
            var doc = JsonDocument.Parse(json, new JsonDocumentOptions()
            {

            });

            var stream = new MemoryStream();

            var writer = new Utf8JsonWriter(stream, options: new JsonWriterOptions { Indented = true });

            WriteElement(doc.RootElement, writer,validateOnly,bypassWarning);
            writer.Flush();
            return Encoding.UTF8.GetString(stream.ToArray());
        }
        /// <summary>
        /// Recursively copies a JSON element while replacing nulls. A null appendix8A or appendix8B
        /// property becomes an empty object, any other null property becomes an empty string, and a
        /// null array item becomes an empty object, so nested structures keep their shape. Non-null
        /// values are copied unchanged.
        /// </summary>
        private static void WriteElement(JsonElement e, Utf8JsonWriter w)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    w.WriteStartObject();
                    foreach (var property in e.EnumerateObject())
                    {
                        if (property.Value.ValueKind == JsonValueKind.Null || property.Value.ValueKind == JsonValueKind.Undefined)
                        {
                            w.WritePropertyName(property.Name);
                            if (property.Name == "appendix8A")
                            {
                                w.WriteStartObject();
                                w.WriteEndObject();
                            }
                            else
                            { 
                                   if(property.Name == "appendix8B")
                                  {
                                    w.WriteStartObject();
                                    w.WriteEndObject();
                                  }
                                else
                                {
                                    w.WriteStringValue(string.Empty);
                                }
                            }
                          
                        }
                        else
                        {
                            w.WritePropertyName(property.Name);
                            WriteElement(property.Value, w);
                        }
                    }
                    w.WriteEndObject();
                    break;
                case JsonValueKind.Array:
                    
                    w.WriteStartArray();
                    foreach (var value in e.EnumerateArray())
                    {
                        if (value.ValueKind == JsonValueKind.Null || value.ValueKind == JsonValueKind.Undefined)
                        {
                            w.WriteStartObject(); // writes empty "{}"
                            w.WriteEndObject();
                        }
                        else
                        {
                            WriteElement(value, w);
                        }
                       
                    }
                    w.WriteEndArray();
                    break;
                default:
                    // Reached for scalars and for a null root, which becomes an empty string.
                    // Nested nulls are handled by the object and array branches before any
                    // recursion.
                    if (e.ValueKind == JsonValueKind.Null)
                    {
                        w.WriteStringValue(string.Empty);
                    }
                    else
                    {
                        e.WriteTo(w);
                    }
                    break;
            }

        }

        /// <summary>
        /// Mirrors the two-argument WriteElement and passes both flags down through every recursive
        /// call.
        /// </summary>
        private static void WriteElement(JsonElement e, Utf8JsonWriter w,bool validateOnly, bool bypassWarning )
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    w.WriteStartObject();
                    foreach (var property in e.EnumerateObject())
                    {
                        if (property.Value.ValueKind == JsonValueKind.Null || property.Value.ValueKind == JsonValueKind.Undefined)
                        {
                            w.WritePropertyName(property.Name);
                            if (property.Name == "appendix8A")
                            {
                                w.WriteStartObject();
                                w.WriteEndObject();
                            }
                            else
                            {
                                if (property.Name == "appendix8B")
                                {
                                    w.WriteStartObject();
                                    w.WriteEndObject();
                                }
                                else
                                {
                                    w.WriteStringValue(string.Empty);
                                }
                            }

                        }
                        else
                        {
                            w.WritePropertyName(property.Name);
                            // The flag replaces the original value whatever its type. A null
                            // bypassWarning or validateOnly property is caught by the null branch
                            // above and written as an empty string instead.
                            if (property.Name == "bypassWarning")
                                w.WriteBooleanValue(bypassWarning);
                            else
                                if (property.Name == "validateOnly")
                                w.WriteBooleanValue(validateOnly);
                            else WriteElement(property.Value, w, validateOnly, bypassWarning);
                        }
                    }
                    w.WriteEndObject();
                    break;
                case JsonValueKind.Array:

                    w.WriteStartArray();
                    foreach (var value in e.EnumerateArray())
                    {
                        if (value.ValueKind == JsonValueKind.Null || value.ValueKind == JsonValueKind.Undefined)
                        {
                            w.WriteStartObject(); // writes empty "{}"
                            w.WriteEndObject();
                        }
                        else
                        {
                            WriteElement(value, w, validateOnly, bypassWarning);
                        }

                    }
                    w.WriteEndArray();
                    break;
                default:
                    if (e.ValueKind == JsonValueKind.Null)
                    {
                        w.WriteStringValue(string.Empty);
                    }
                    else
                    {
                        e.WriteTo(w);
                    }
                    break;
            }

        }
        
        /// <summary>
        /// Checks an S- or T-prefixed identity number and derives its check letter. For "S1234567",
        /// digits 1..7 are weighted 2,7,6,5,4,3,2 for a sum of 106. 106 mod 11 is 7, 11 − 7 is 4,
        /// and CheckICCode maps 4 to "D". So icCheckDigit is ".D", cpfCheckDigit is ".4" and
        /// icDigit is "S1234567". Returns false for empty input, another prefix, a non-digit inside
        /// the number or fewer than seven digits.
        /// </summary>
        public static bool CpfICCheckDigit(string icno, out string cpfCheckDigit,out string icCheckDigit , out string icDigit)
        {
           
            cpfCheckDigit = string.Empty;
            icCheckDigit =string.Empty;
            icDigit = string.Empty;
            int num1 = 0;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            int num6 = 0;
            int num7 = 0;
            int num8, num9;
            int index = 0;      
            if (string.IsNullOrEmpty(icno))
                return false;
            // The prefix is compared case-insensitively, but icDigit keeps the letter in its
            // original case.
            char upper = char.ToUpper(icno[0]);
            if (upper != 'S' && upper != 'T')
                return false;
            // After the prefix check, num10 is always 1, so scanning starts after the letter.
            int num10 = char.IsLetter(upper) ? 1 : 0;
            icDigit = char.IsLetter(upper) ? icno[0].ToString() : string.Empty;
            string? checkIcCode;
            // Stops after seven digits, so a trailing check letter or any extra characters are
            // never examined. A '/' before the seventh digit ends the scan, and the count check
            // then fails.
            for (int i = num10; i < icno.Length && index < 7; ++i)
            {
                if (icno[i] == '/')
                    break;
                if (char.IsDigit(icno[i]))
                {
                    int num11 = (int)icno[i] - 48;
                    icDigit += icno[i].ToString();
                    ++index;
                    switch (index)
                    {
                        case 1:
                            num1 = num11;
                            continue;
                        case 2:
                            num2 = num11;
                            continue;
                        case 3:
                            num3 = num11;
                            continue;
                        case 4:
                            num4 = num11;
                            continue;
                        case 5:
                            num5 = num11;
                            continue;
                        case 6:
                            num6 = num11;
                            continue;
                        case 7:
                            num7 = num11;
                            continue;
                        default:
                            continue;
                    }
                }
                else if (i > 0)
                    return false;
            }
            if (index != 7)
                return false;
            num8 = num1 * 2 + num2 * 7 + num3 * 6 + num4 * 5 + num5 * 4 + num6 * 3 + num7 * 2;
            // T adds 4 to the sum. "T1234567" gives 110, remainder 0, and 11 − 0 = 11, which maps
            // to "J" and CPF digit "0".
            if (upper == 'T')
                num8 += 4;
            // num9 always falls in 1 to 11, and every value in that range is covered by
            // CheckICCode.
            num9 = 11 - num8 % 11;
            checkIcCode = CheckICCode(num9);
            icCheckDigit = "." + checkIcCode;
            cpfCheckDigit = "." + CheckCPFCode(checkIcCode);
            return true;
        }


        /// <summary>
        /// Maps 1 to 11 to a check letter. Anything outside that range gives an empty string.
        /// </summary>
        private static string CheckICCode(int num)
        {
            switch (num)
            {
                case 1:
                    return "A";
                case 2:
                    return "B";
                case 3:
                    return "C";
                case 4:
                    return "D";
                case 5:
                    return "E";
                case 6:
                    return "F";
                case 7:
                    return "G";
                case 8:
                    return "H";
                case 9:
                    return "I";
                case 10:
                    return "Z";
                case 11:
                    return "J";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Turns a check letter from CheckICCode into its digit form, with "Z" becoming "-".
        /// Unknown or null letters give an empty string.
        /// </summary>
        private static string CheckCPFCode(string? code)
        {
            switch (code)
            {
                case "A":
                    return "1";
                case "B":
                    return "2";
                case "C":
                    return "3";
                case "D":
                    return "4";
                case "E":
                    return "5";
                case "F":
                    return "6";
                case "G":
                    return "7";
                case "H":
                    return "8";
                case "I":
                    return "9";
                case "J":
                    return "0";
                case "Z":
                    return "-";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only an exact uppercase "M" or "F" passes. Anything else, including lowercase or null,
        /// becomes the literal text "NULL".
        /// </summary>
        public static string ReturnGendar(string Gender)
        {
            if (Gender == "M" || Gender == "F")
            {
                return Gender;
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Accepted values for ReturnBankID, matched as exact strings.
        /// </summary>
        private static string[] codes = {
            "8262","7454","9742","7931","8253","8217","7038","7436","8332","7825",
            "7047","7065","7083","8642","7108","7612","8129","7117","7126","8952",
            "7560","8068","8156","8581","8059","8244","7533","7445","8369","7418",
            "8767","7773","7597","8235","9353","8457","8615","7162","7986","7214",
            "9201","8606","8208","8299","9999","9980","9981","7135","7861","7481",
            "7755","5034","7171","8138","7463","7737","7393","7199","7764","7843",
            "9998","7223","5006","7409","8758","8633","7287","5027","9548","7232",
            "9186","7241","7250","7269","8712","8730","7676","8509","8350","7153",
            "8448","7029","7490","8660","8703","8785","8873","7296","8022","9636",
            "7302","8697","8475","7621","9803","9997","8411","8536","7694","7427",
            "8679","8077","8280","7551","7700","8518","8651","7339","9901","9904",
            "7348","7870","9900","9907","9903","9812","8721","8749","7056","9326",
            "8439","7010","8563","7366","7320","5033","5029","8527","7852","7144",
            "9496","7791","7472","8101","8493","7588","8776","8305","7092","7728",
            "7658","8484","7995","7922","8323","7816","7278","7506","8095","8378",
            "8688","7667","8271","7834","8396","9801","7685","7357","7807","5031",
            "8554","8855","7904","8110","5032","7375","9902","9905","9906","8624",
            "7889","8387"
        };

        /// <summary>
        /// Checks an F-, G- or M-prefixed number, or one starting with the literal "8/0 ", and
        /// builds its expected full form in fin. "F1234567" sums to 106, giving 11 − 7 = 4 and
        /// letter "N", so fin is "F1234567N". DocumentValidator compares this to the input to check
        /// the final letter.
        /// </summary>
        public static bool FINchkDigit(string icno, out string fin)
        {
            fin = string.Empty;
            int num1 = 0;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            int num6 = 0;
            int num7 = 0;
            int num8, num9;
            string? text = "";
            string? stripIcNO = "";
            int index = 0;
            if (string.IsNullOrEmpty(icno))
                return false;

            // With the "8/0 " prefix, the letter check is skipped and the prefix is kept for fin.
            // Otherwise the first character must be F, G or M, in either case.
            if(icno.StartsWith("8/0 "))
            {
                icno = icno.Substring(4);
                stripIcNO = "8/0 ";
            }
            else
                if (!"FGM".Contains(char.ToUpper(icno[0])))
                return false;
           
            // A leading letter is copied into fin and skipped. A leading non-letter is scanned
            // from index 0, where a non-digit is ignored rather than rejected.
            int num10 = char.IsLetter(icno[0]) ? 1 : 0;
            if (num10 == 1)
                text += icno[0].ToString();
            for (int i = num10; i < icno.Length && index < 7; ++i)
            {
                if (icno[i] == '/')
                    break;
                if (char.IsDigit(icno[i]))
                {
                    int num11 = (int)icno[i] - 48;
                    text += icno[i].ToString();
                    ++index;
                    switch (index)
                    {
                        case 1:
                            num1 = num11;
                            continue;
                        case 2:
                            num2 = num11;
                            continue;
                        case 3:
                            num3 = num11;
                            continue;
                        case 4:
                            num4 = num11;
                            continue;
                        case 5:
                            num5 = num11;
                            continue;
                        case 6:
                            num6 = num11;
                            continue;
                        case 7:
                            num7 = num11;
                            continue;
                        default:
                            continue;
                    }
                }
                else if (i > 0)
                    return false;
            }
            if (index != 7)
                return false;
            num8 = num1 * 2 + num2 * 7 + num3 * 6 + num4 * 5 + num5 * 4 + num6 * 3 + num7 * 2;
            // G adds 4 and M adds 3 to the sum. "G1234567" gives 110, remainder 0, result 11 and
            // letter "X". "M1234567" gives 109, remainder 10, result 1 and letter "K".
            if (char.ToUpper(icno[0]) == 'G')
                num8 += 4;
            if (char.ToUpper(icno[0]) == 'M')
                num8 += 3;
            num9 = 11 - num8 % 11;
            string finCode = CheckFINCode(num9, char.ToUpper(icno[0]));
            // For the "8/0 " form, the number num9 is appended instead of a letter, so "8/0
            // 1234567" gives "8/0 12345674". Otherwise the letter from CheckFINCode is appended.
            fin = stripIcNO != "" ? stripIcNO + text + num9.ToString() : text + finCode;
            return true;
        }

        private static string CheckFINCode(int num, char firstChar)
        {
            switch (num)
            {
                case 1:
                    return "K";
                case 2:
                    return "L";
                case 3:
                    // Only here does the prefix matter: an M number with result 3 gets "J", and
                    // all others get "M".
                    return firstChar == 'M' ? "J" : "M";
                case 4:
                    return "N";
                case 5:
                    return "P";
                case 6:
                    return "Q";
                case 7:
                    return "R";
                case 8:
                    return "T";
                case 9:
                    return "U";
                case 10:
                    return "W";
                case 11:
                    return "X";
                default:
                    return string.Empty;
            }
        }

        public class Validator
        {
            /// <summary>
            /// Lists each character outside the allowed set (ASCII letters, digits, space and the
            /// listed punctuation), each followed by a space. Accented or other non-ASCII letters
            /// are flagged too. "Tan;Lee" yields a message ending "contains illegal characters: ;".
            /// An empty result means the value is acceptable.
            /// </summary>
            public static string CheckValidChars(string empCode,string cField, string inputString)
            {
                var invalidChars = new StringBuilder();
                int length = inputString.Length;
                int index = 0;

                while (index < length)
                {
                    char ch = inputString[index];
                    // A double quote would also fail the allowed-set test, so it is reported
                    // either way.
                    if (ch == '"')
                    {
                        invalidChars.Append(ch).Append(" ");
                    }
                    else if (ch == ' ' || (ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') ||
                             "&()_-+=,./?:{}[]\\~!@#$%*'".Contains(ch))
                    {
                        // Valid character, do nothing.
                    }
                    else
                    {
                        invalidChars.Append(ch).Append(" ");
                    }

                    index++;
                }
                // Trim drops the space left after the last flagged character.
                if (invalidChars.Length > 0)
                {
                    return "Employee: " + empCode +" Fieldname: " +cField + " Value: "+inputString+ " contains illegal characters: " + invalidChars.ToString().Trim();
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// A foreign flag of exactly "F" wins even with an empty address. Otherwise a non-empty
        /// address gives "L", and no address gives an empty string.
        /// </summary>
        public static string ResolveAddressType(string isForeignAddress, string Address)
        {
            string Output = string.Empty;
            if (isForeignAddress == "F")
            {
                Output = "F";
            }
            else if (!string.IsNullOrEmpty(Address))
            {
                Output = "L";
            }
            else
            {
                Output = "";
            }
            return Output;
        }

        /// <summary>
        /// Picks the first identifier present, in fixed priority: NRIC only when it starts with
        /// uppercase S or T, then tax account, work pass and passport. Slashes are removed, so
        /// "S123/4567" becomes "S1234567". With none present, the literal "NULL" is returned.
        /// GetIdType follows the same order, so the two must change together.
        /// </summary>
        public static string GetIdNumber(string NRIC, string INCOME_TAX_AC_NO, string emp_pass_ac_no, string PassportNo)
        {
            string Output = "";
            if (!string.IsNullOrEmpty(NRIC) && NRIC.Substring(0, 1) == "S")
            {
                Output = NRIC.Replace("/", "");
            }
            else if (!string.IsNullOrEmpty(NRIC) && NRIC.Substring(0, 1) == "T")
            {
                Output = NRIC.Replace("/", "");
            }
            else if (!string.IsNullOrEmpty(INCOME_TAX_AC_NO))
            {
                Output = INCOME_TAX_AC_NO.Replace("/", "");
            }
            else if (!string.IsNullOrEmpty(emp_pass_ac_no))
            {
                Output = emp_pass_ac_no.Replace("/", "");
            }
            else if (!string.IsNullOrEmpty(PassportNo))
            {
                Output = PassportNo.Replace("/", "");
            }
            else
            {
                Output = "NULL";
            }
            return Output;
        }

        /// <summary>
        /// Matches country names anywhere in the uppercased address. MALAYSIA is tested before
        /// MSIA, though both give the same code, and no match gives an empty string.
        /// </summary>
        public static string ReturnCountryCode(string Address)
        {
            Address = Address.ToUpper();
            if (Address.Contains("MALAYSIA"))
            {
                return "304"; //"MYS";
            }
            else if (Address.Contains("INDONESIA"))
            {
                return "303";//"IDN";
            }
            else if (Address.Contains("PHILIPPINES"))
            {
                return "305";//"PHL"
            }
            else if (Address.Contains("MSIA"))
            {
                return "304";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the code unchanged only when it exactly matches an entry in codes, with no
        /// trimming or case folding. Otherwise returns an empty string.
        /// </summary>
        public static string ReturnBankID(string sBankID)
        {
            bool existingBankID = Array.Exists(codes, c => c == sBankID);
            if (existingBankID == true)
            {
                return sBankID;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the type code for the identifier GetIdNumber would pick: "1" for an S or T NRIC,
        /// "2" for a tax account, "4" for a work pass, "12" for a passport, or "NULL".
        /// </summary>
        public static string GetIdType(string NRIC, string INCOME_TAX_AC_NO, string emp_pass_ac_no, string PassportNo)
        {
            string Output = "";
            if (!string.IsNullOrEmpty(NRIC) && NRIC.Substring(0, 1) == "S")
            {
                Output = "1";
            }
            else if (!string.IsNullOrEmpty(NRIC) && NRIC.Substring(0, 1) == "T")
            {
                Output = "1";
            }
            else if (!string.IsNullOrEmpty(INCOME_TAX_AC_NO))
            {
                Output = "2";
            }
            else if (!string.IsNullOrEmpty(emp_pass_ac_no))
            {
                Output = "4";
            }
            else if (!string.IsNullOrEmpty(PassportNo))
            {
                Output = "12";
            }
            else
            {
                Output = "NULL";
            }
            return Output;
        }

        /// <summary>
        /// Formats the date as yyyy-MM-dd only when it falls in IRASYear. Null or any other year
        /// gives an empty string.
        /// </summary>
        public static string DateDateString(DateTime? dateTime, int IRASYear)
        {
            var Output = string.Empty;

            if (dateTime.HasValue && dateTime.Value.Year == IRASYear)
            {
                Output = dateTime.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                Output = "";
            }
            return Output;
        }

        /// <summary>
        /// A null hire date, or one outside IRASYear, becomes IRASYear-01-01, so a hire before the
        /// year reports the first day of the year.
        /// </summary>
        public static string GetHiredDateDateString(DateTime? dateTime, int IRASYear)
        {
            var Output = string.Empty;

            if (dateTime.HasValue && dateTime.Value.Year == IRASYear)
            {
                Output = dateTime.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                Output = IRASYear + "-01-01";
            }
            return Output;
        }

        /// <summary>
        /// A null resignation date, or one outside IRASYear, becomes the last day of IRASYear in
        /// the same format.
        /// </summary>
        public static string GetResignationDateString(DateTime? dateTime, int IRASYear)
        {
            var Output = string.Empty;

            if (dateTime.HasValue && dateTime.Value.Year == IRASYear)
            {
                Output = dateTime.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                Output = IRASYear + "-12-31";
            }
            return Output;
        }

        /// <summary>
        /// Null gives zero. With Flag false the value converts exactly. Otherwise it is rounded
        /// down to a whole number: 12.7 becomes 12 and -12.3 becomes -13.
        /// </summary>
        public static decimal IncomeValue(double? value, bool Flag=true)
        {
            if (!value.HasValue)
                return decimal.Zero;

            if (!Flag) return (decimal)value.Value;

            // Truncate and Floor agree for non-negative values, so both branches round toward
            // negative infinity.
            return value.Value >= 0
                ? (decimal)Math.Truncate(value.Value)
                : (decimal)Math.Floor(value.Value);
        }

    }
}

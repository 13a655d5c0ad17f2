/*
 * Collects static helpers that turn payroll fields into submission-ready strings.
 * StripNulls_JsonDocument reparses a JSON string and rewrites it through the recursive
 * WriteElement overloads, which replace nulls with empty strings or empty objects; one overload
 * also overrides the validateOnly and bypassWarning flags. CpfICCheckDigit and FINchkDigit derive
 * check characters from a weighted sum of seven digits, and DocumentValidator relies on their
 * results. The remaining methods map raw fields to codes, identifiers, dates and amounts. When
 * input is missing, they fall back to an empty string, the literal text NULL or a boundary of the
 * given year.
 */
using System.Text;
using System.Text.Json;
using Enterprise.PayrollApp.Common.Extensions;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Utils;

public static class IrasUtils
{
    /// <summary>
    /// Emits one Item element whose text is value; WriteString escapes any markup characters in it.
    /// </summary>
    private static void WriteElement(string value, System.Xml.XmlWriter w)
    {
        w.WriteStartElement("Item");
        w.WriteString(value);
        w.WriteEndElement();
    }

    /// <summary>
    /// Parses json, then rewrites the whole tree with indentation through WriteElement. For
    /// example, {"a":null,"appendix8A":null,"b":[null,1]} comes back with a as "", appendix8A as {}
    /// and b as [{},1]. Invalid JSON throws JsonException from Parse.
    /// </summary>
    public static string StripNulls_JsonDocument(string json)
    {
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    WriteElement(document.RootElement, writer);
                    // Flush must come before ToArray, otherwise bytes still buffered in the writer
                    // would be missing from the returned string.
                    writer.Flush();
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
            }
        }
    }

    /// <summary>
    /// Performs the same rewrite as the single-argument overload, but any non-null property named
    /// validateOnly or bypassWarning, at any depth, is replaced by the matching argument. Such a
    /// property that is null becomes an empty string, and one that is absent is not added.
    /// </summary>
    public static string StripNulls_JsonDocument(string json, bool validateOnly, bool bypassWarning)
    {

        using (JsonDocument document = JsonDocument.Parse(json))
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    WriteElement(document.RootElement, writer, validateOnly, bypassWarning);
                    writer.Flush();
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
            }
        }
    }
    /// <summary>
    /// Copies e to w recursively, keeping property order and array length while replacing nulls
    /// according to where they appear.
    /// </summary>
    private static void WriteElement(JsonElement e, Utf8JsonWriter w)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                w.WriteStartObject();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    // A null property keeps its name. appendix8A and appendix8B receive an empty
                    // object, and every other name receives an empty string.
                    if (p.Value.ValueKind == JsonValueKind.Undefined || p.Value.ValueKind == JsonValueKind.Null)
                    {
                        w.WritePropertyName(p.Name);
                        if (p.Name == "appendix8A" || p.Name == "appendix8B")
                        {
                            w.WriteStartObject();
                            w.WriteEndObject();
                        }
                        else
                        {
                            w.WriteStringValue(string.Empty);
                        }
                    }
                    else
                    {
                        w.WritePropertyName(p.Name);
                        WriteElement(p.Value, w);
                    }
                }
                w.WriteEndObject();
                break;

            case JsonValueKind.Array:
                w.WriteStartArray();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    // A null array item becomes an empty object rather than an empty string, so
                    // the array keeps its length.
                    if (item.ValueKind == JsonValueKind.Undefined || item.ValueKind == JsonValueKind.Null)
                    {
                        w.WriteStartObject();
                        w.WriteEndObject();
                    }
                    else
                    {
                        WriteElement(item, w);
                    }

                }
                w.WriteEndArray();
                break;

            default:
                // Only a null root reaches this branch, because nested nulls are already handled
                // by the object and array cases; it is written as an empty string.
                if (e.ValueKind == JsonValueKind.Null)
                {
                    w.WriteStringValue(string.Empty);
                }
                else
                {
                    e.WriteTo(w); // scalar: write as-is
                }

                break;
        }
    }

    /// <summary>
    /// Mirrors the other recursive overload and passes both flags down, so the override also
    /// applies inside nested objects and arrays.
    /// </summary>
    private static void WriteElement(JsonElement e, Utf8JsonWriter w, bool validateOnly, bool bypassWarning)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                w.WriteStartObject();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    // Null handling matches the first overload, so a flag property holding null
                    // gets an empty string and is not overridden.
                    if (p.Value.ValueKind == JsonValueKind.Undefined || p.Value.ValueKind == JsonValueKind.Null)
                    {
                        w.WritePropertyName(p.Name);
                        if (p.Name == "appendix8A" || p.Name == "appendix8B")
                        {
                            w.WriteStartObject();
                            w.WriteEndObject();
                        }
                        else
                        {
                            w.WriteStringValue(string.Empty);
                        }

                    }
                    else
                    {
                        w.WritePropertyName(p.Name);
                        // The override replaces any non-null stored value, whatever its JSON type,
                        // with a boolean.
                        if (p.Name == "bypassWarning")
                        {
                            w.WriteBooleanValue(bypassWarning);
                        }
                        else if (p.Name == "validateOnly")
                        {
                            w.WriteBooleanValue(validateOnly);
                        }
                        else
                        {
                            WriteElement(p.Value, w, validateOnly, bypassWarning);
                        }

                    }

                }
                w.WriteEndObject();
                break;

            case JsonValueKind.Array:
                w.WriteStartArray();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    // Null items become empty objects here as well.
                    if (item.ValueKind == JsonValueKind.Undefined || item.ValueKind == JsonValueKind.Null)
                    {
                        w.WriteStartObject();
                        w.WriteEndObject();
                    }
                    else
                    {
                        WriteElement(item, w, validateOnly, bypassWarning);
                    }
                }
                w.WriteEndArray();
                break;

            default:
                // As in the first overload, only a null root lands here.
                if (e.ValueKind == JsonValueKind.Null)
                {
                    w.WriteStringValue(string.Empty);
                }
                else
                {
                    e.WriteTo(w); // scalar: write as-is
                }
                break;
        }
    }
    /// <summary>
    /// Reads the first seven digits after a leading S or T in either case, stopping early at a
    /// slash. From their weighted sum it computes a check letter and a matching CPF character. It
    /// returns false for null or empty input, another first letter, a non-digit before the seventh
    /// digit, or fewer than seven digits. Characters after the seventh digit are never read, so a
    /// trailing check letter in the input is ignored.
    /// </summary>
    public static bool CpfICCheckDigit(string icno, out string cpfCheckDigit, out string icCheckDigit, out string icDigit)
    {
        cpfCheckDigit = string.Empty;
        icCheckDigit = string.Empty;
        icDigit = string.Empty;
        int i1; int i2; int i3; int i4; int i5;
        int i6; int i7; int iDigit; int chkcode;
        i1 = i2 = i3 = i4 = i5 = i6 = i7 = 0;
        string code = string.Empty;
        int i = 0;
        // Null or empty input is rejected before icno[0] is read.
        if (string.IsNullOrEmpty(icno))
        {
            return false;
        }

        char firstChar = char.ToUpper(icno[0]);

        // The comparison uses the uppercased letter, so s1234567 is handled like S1234567.
        if (firstChar != 'S' && firstChar != 'T')
        {
            return false;
        }

        // firstChar is already known to be S or T, so hasPrefixLetter is always true and scanning
        // starts at index 1. icDigit keeps the prefix in its original case.
        bool hasPrefixLetter = char.IsLetter(firstChar);
        icDigit = char.IsLetter(firstChar) ? icno[0].ToString() : string.Empty;

        for (int j = hasPrefixLetter ? 1 : 0; j < icno.Length && i < 7; j++)
        {
            if (icno[j] == '/')
            {
                break; // stop at '/'
            }

            if (char.IsDigit(icno[j]))
            {
                int digit = icno[j] - '0';
                icDigit += icno[j];
                i++;

                switch (i)
                {
                    case 1: i1 = digit; break;
                    case 2: i2 = digit; break;
                    case 3: i3 = digit; break;
                    case 4: i4 = digit; break;
                    case 5: i5 = digit; break;
                    case 6: i6 = digit; break;
                    case 7: i7 = digit; break;
                }
            }
            else
            {
                // Only allow prefix letter at index 0
                if (j > 0)
                {
                    // Because scanning starts at index 1, any non-digit other than a slash before
                    // the seventh digit rejects the number.
                    return false;
                }
            }
        }

        // Fewer than seven digits is rejected, for example S123/456, whose scan stops at the slash
        // after three digits.
        if (i != 7)
        {
            return false;
        }

        // weighted sum of the seven digits
        iDigit = (i1 * 2) + (i2 * 7) + (i3 * 6) + (i4 * 5) +
                        (i5 * 4) + (i6 * 3) + (i7 * 2);

        // T numbers add 4 to the sum before the modulus. For S1234567 the sum is
        // 1*2+2*7+3*6+4*5+5*4+6*3+7*2 = 106.
        if (firstChar == 'T')
        {
            iDigit += 4;
        }

        // iDigit % 11 lies between 0 and 10, so chkcode is always between 1 and 11. S1234567 gives
        // 106 % 11 = 7, chkcode 4, letter D and CPF character 4. T1234567 gives 110, chkcode 11,
        // letter J and CPF character 0.
        chkcode = 11 - (iDigit % 11);
        //CHECK DIGIT FOR IC NO.
        code = CheckICCode(chkcode);
        // Both out values carry a leading dot, for example .D and .4.
        icCheckDigit = "." + code;

        //CHECK DIGIT FOR CPF
        cpfCheckDigit = "." + CheckCPFCode(code);

        return true;
    }

    /// <summary>
    /// Maps chkcode 1 to 9 to A through I, 10 to Z and 11 to J. Any other number gives an empty
    /// string, which CpfICCheckDigit cannot produce because its chkcode stays between 1 and 11.
    /// </summary>
    private static string CheckICCode(int num)
    {
        string code;

        switch (num)
        {
            case 1:
                code = "A";
                break;
            case 2:
                code = "B";
                break;
            case 3:
                code = "C";
                break;
            case 4:
                code = "D";
                break;
            case 5:
                code = "E";
                break;
            case 6:
                code = "F";
                break;
            case 7:
                code = "G";
                break;
            case 8:
                code = "H";
                break;
            case 9:
                code = "I";
                break;
            case 10:
                code = "Z";
                break;
            case 11:
                code = "J";
                break;
            default:
                code = string.Empty;
                break;
        }

        return code;

    }

    private static string CheckCPFCode(string code)
    {
        string cpfCode;

        switch (code)
        {
            case "A":
                cpfCode = "1";
                break;
            case "B":
                cpfCode = "2";
                break;
            case "C":
                cpfCode = "3";
                break;
            case "D":
                cpfCode = "4";
                break;
            case "E":
                cpfCode = "5";
                break;
            case "F":
                cpfCode = "6";
                break;
            case "G":
                cpfCode = "7";
                break;
            case "H":
                cpfCode = "8";
                break;
            case "I":
                cpfCode = "9";
                break;
            case "J":
                cpfCode = "0";
                break;
            case "Z":
                cpfCode = "-";
                break;
            default:
                cpfCode = string.Empty;
                break;
        }
        return cpfCode;
    }

    /// <summary>
    /// Passes through exactly M or F, case-sensitive. Anything else, including null or lowercase,
    /// becomes the four-letter text NULL rather than a null reference.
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
    /// Rebuilds a number with its check character from a leading F, G or M in either case followed
    /// by seven digits, or from the digits after a literal 8/0 prefix with a trailing space. It
    /// returns false for null or empty input, another first character, a non-digit before the
    /// seventh digit, or fewer than seven digits. On success fin holds the rebuilt string, which
    /// DocumentValidator compares with the original value.
    /// </summary>
    public static bool FINchkDigit(string icno, out string fin)
    {
        fin = string.Empty;

        int i1 = 0, i2 = 0, i3 = 0, i4 = 0, i5 = 0, i6 = 0, i7 = 0;
        int iDigit, chkCode;
        string code, icDigit = "";
        string icToCheck = ""; int i = 0;
        if (string.IsNullOrEmpty(icno))
        {
            return false;
        }
        // The 8/0 prefix is stripped before scanning and kept in icToCheck so it can be put back
        // on the result. The remaining text does not need to start with F, G or M.
        if (icno.StartsWith("8/0 "))
        {
            icno = icno.Substring(4);
            icToCheck = "8/0 ";

        }
        else if (!"FGM".Contains(char.ToUpper(icno[0])))
        {
            // Without the 8/0 prefix, the first character must be F, G or M in either case.
            return false;
        }

        // If the first remaining character is a letter, it is copied as typed and skipped;
        // otherwise scanning starts at index 0.
        bool hasPrefixLetter = char.IsLetter(icno[0]);

        if (hasPrefixLetter)
        {
            icDigit += icno[0];
        }

        for (int j = hasPrefixLetter ? 1 : 0; j < icno.Length && i < 7; j++)
        {
            if (icno[j] == '/')
            {
                break; // stop at '/'
            }

            if (char.IsDigit(icno[j]))
            {
                int digit = icno[j] - '0';
                icDigit += icno[j];
                i++;

                switch (i)
                {
                    case 1: i1 = digit; break;
                    case 2: i2 = digit; break;
                    case 3: i3 = digit; break;
                    case 4: i4 = digit; break;
                    case 5: i5 = digit; break;
                    case 6: i6 = digit; break;
                    case 7: i7 = digit; break;
                }
            }
            else
            {
                // Only allow prefix letter at index 0
                if (j > 0)
                {
                    // Any non-digit other than a slash after index 0 rejects the number before
                    // seven digits are read.
                    return false;
                }
            }
        }

        if (i != 7)
        {
            return false;
        }

        // weighted sum of the seven digits
        iDigit = (i1 * 2) + (i2 * 7) + (i3 * 6) + (i4 * 5) +
                        (i5 * 4) + (i6 * 3) + (i7 * 2);

        // The offsets compare the uppercased letter, so lowercase 'g' or 'm' is treated the same
        // as uppercase, here and in CheckFINCode.
        if (char.ToUpper(icno[0]) == 'G')
        {
            iDigit += 4;
        }

        if (char.ToUpper(icno[0]) == 'M')
        {
            iDigit += 3;
        }

        // chkCode lies between 1 and 11. F1234567 gives 106 % 11 = 7 and chkCode 4 (N); G1234567
        // gives 110 and chkCode 11 (X); M1234567 gives 109 and chkCode 1 (K). With the 8/0 prefix,
        // the number itself is appended instead of a letter, so 8/0 1234567 yields 8/0 12345674,
        // and chkCode 10 or 11 appends two digits.
        chkCode = 11 - (iDigit % 11);

        //CHECK DIGIT FOR FIN NO.
        code = CheckFINCode(chkCode, char.ToUpper(icno[0]));

        // return FIN NO WITH CHECK DIGIT
        fin = icToCheck != "" ? icToCheck + icDigit + chkCode.ToString() : icDigit + code;
        return true;
    }

    /// <summary>
    /// Letter table for chkCode 1 to 11. Only value 3 depends on the prefix, giving J for M and M
    /// for F and G.
    /// </summary>
    private static string CheckFINCode(int num, char firstChar)
    {
        string code;

        switch (num)
        {
            case 1:
                code = "K";
                break;
            case 2:
                code = "L";
                break;
            case 3:
                code = firstChar == 'M' ? "J" : "M";
                break;
            case 4:
                code = "N";
                break;
            case 5:
                code = "P";
                break;
            case 6:
                code = "Q";
                break;
            case 7:
                code = "R";
                break;
            case 8:
                code = "T";
                break;
            case 9:
                code = "U";
                break;
            case 10:
                code = "W";
                break;
            case 11:
                code = "X";
                break;
            default:
                code = string.Empty;
                break;
        }
        return code;
    }

    /// <summary>
    /// Lookup list for ReturnBankID. A value is accepted only if it equals one of these strings
    /// exactly, so entries must keep their exact text.
    /// </summary>
    private static string[] codes = new string[]
    {
            "8262", "7454", "9742", "7931", "8253", "8217", "7038", "7436", "8332", "7825",
            "7047", "7065", "7083", "8642", "7108", "7612", "8129", "7117", "7126", "8952",
            "7560", "8068", "8156", "8581", "8059", "8244", "7533", "7445", "8369", "7418",
            "8767", "7773", "7597", "8235", "9353", "8457", "8615", "7162", "7986", "7214",
            "9201", "8606", "8208", "8299", "9980", "9981", "7135", "7861", "7481", "9733",
            "7755", "5034", "7171", "8138", "7463", "7737", "7393", "7199", "7764", "7843",
            "9998", "7223", "5006", "7409", "8758", "8633", "7287", "5027", "9548", "7232",
            "9186", "7241", "7250", "7269", "8712", "8730", "7676", "8509", "8350", "7153", "8448",
            "7029", "7490", "8660", "8703", "8785", "8873", "7296", "8022", "9636", "7302",
            "8697", "8475", "7621", "9803", "9997", "8411", "8536", "7694", "7427", "8679",
            "8077", "8280", "7551", "7700", "8518", "8651", "7339", "9901", "9904", "7348",
            "7870", "9900", "9907", "9903", "9812", "8721", "8749", "7056", "9326", "8439",
            "7010", "8563", "7366", "7320", "5033", "5029", "8527", "7852", "7144", "9496",
            "7791", "7472", "8101", "8493", "7588", "8776", "8305", "7092", "7728", "7658",
            "8484", "7995", "7922", "8323", "7816", "7278", "7506", "8095", "8378", "8688",
            "7667", "8271", "7834", "8396", "9801", "7685", "7357", "7807", "5031", "8554",
            "8855", "7904", "8110", "5032", "7375", "9902", "9905", "9906", "8624", "7889",
            "8387"
    };

    /// <summary>
    /// A foreign flag of exactly F wins regardless of Address. Otherwise an Address that is
    /// non-empty after Alltrim gives L, and a blank one gives an empty string.
    /// </summary>
    public static string ResolveAddressType(string isForeignAddress, string Address)
    {
        string AddressType = string.Empty;
        if (isForeignAddress == "F")
        {
            AddressType = "F";
        }
        else if (!String.IsNullOrEmpty(Address.Alltrim()))
        {
            AddressType = "L";
        }
        else
        {

            AddressType = "";
        }

        return AddressType;
    }

    /// <summary>
    /// Picks the first usable identifier in a fixed priority and removes every slash from it. NRIC
    /// is used only when it starts with uppercase S or T, then come the tax account number, the
    /// pass number and the passport number. An NRIC with any other first letter is skipped, and
    /// when nothing applies the result is the text NULL.
    /// </summary>
    public static string GetIdNumber(string NRIC, string INCOME_TAX_AC_NO, string emp_pass_ac_no, string PassportNo)
    {
        string GetIdNumber = "";
        if (!String.IsNullOrEmpty(NRIC) && NRIC.Substring(0, 1) == "S")
        {
            GetIdNumber = NRIC.Replace("/", "");
        }
        else if (!String.IsNullOrEmpty(NRIC) && NRIC.Substring(0, 1) == "T")
        {
            GetIdNumber = NRIC.Replace("/", "");
        }

        else if (!String.IsNullOrEmpty(INCOME_TAX_AC_NO))
        {
            GetIdNumber = INCOME_TAX_AC_NO.Replace("/", "");
        }
        else if (!String.IsNullOrEmpty(emp_pass_ac_no))
        {
            GetIdNumber = emp_pass_ac_no.Replace("/", "");
        }
        else if (!String.IsNullOrEmpty(PassportNo))
        {
            GetIdNumber = PassportNo.Replace("/", "");
        }
        else
        {
            GetIdNumber = "NULL";
        }


        return GetIdNumber;
    }

    /// <summary>
    /// Searches the uppercased address for country names in the order shown, so the first match
    /// wins. An address naming none of them gives an empty string, and a null address throws on
    /// ToUpper.
    /// </summary>
    public static string ReturnCountryCode(string Address)
    {
        Address = Address.ToUpper();
        if (Address.Contains("MALAYSIA"))
        {
            return "304";
        }
        else if (Address.Contains("INDONESIA"))
        {
            return "303";
        }
        else if (Address.Contains("PHILIPPINES"))
        {
            return "305";
        }
        else if (Address.Contains("MSIA"))
        {
            return "303";
        }
        else
        {
            return "";
        }
    }



    /// <summary>
    /// Returns sBankID unchanged only when it equals an entry in codes under ordinal,
    /// case-sensitive comparison. Any other value, including null or one with surrounding spaces,
    /// gives an empty string.
    /// </summary>
    public static string ReturnBankID(string sBankID)
    {

        bool exists = Array.Exists(codes, c => c == sBankID);
        if (!exists)
        {
            return "";
        }
        return sBankID;
    }


    /// <summary>
    /// Returns the type code for the identifier that GetIdNumber picks from the same four
    /// arguments, because both methods test the same conditions in the same order. A change to one
    /// priority order must be made in both.
    /// </summary>
    public static string GetIdType(string NRIC, string INCOME_TAX_AC_NO, string emp_pass_ac_no, string PassportNo)
    {
        string idtype = "";
        if (!String.IsNullOrEmpty(NRIC) && NRIC.Substring(0, 1) == "S")
        {
            idtype = "1";
        }
        else if (!String.IsNullOrEmpty(NRIC) && NRIC.Substring(0, 1) == "T")
        {
            idtype = "1";
        }
        else if (!String.IsNullOrEmpty(INCOME_TAX_AC_NO))
        {
            idtype = "2";
        }
        else if (!String.IsNullOrEmpty(emp_pass_ac_no))
        {
            idtype = "4";
        }
        else if (!String.IsNullOrEmpty(PassportNo))
        {
            idtype = "12";
        }
        else
        {
            idtype = "NULL";
        }


        return idtype;
    }

    /// <summary>
    /// Formats the date as yyyy-MM-dd only when it falls in IRASYear; a missing date or one from
    /// another year gives an empty string.
    /// </summary>
    public static string DateDateString(DateTime? dateTime, int IRASYear)
    {
        string dateString = string.Empty;

        if (dateTime.HasValue)
        {
            if (dateTime.Value.Year == IRASYear)
            {
                dateString = dateTime.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                dateString = "";
            }

        }
        else
        {
            dateString = "";
        }

        return dateString;
    }

    /// <summary>
    /// A hire date in IRASYear is kept. A missing date, or one from any other year earlier or
    /// later, becomes January 1 of IRASYear, so the result always lies within that year.
    /// </summary>
    public static string GetHiredDateDateString(DateTime? dateTime, int IRASYear)
    {
        string dateString = string.Empty;

        if (dateTime.HasValue)
        {
            if (dateTime.Value.Year == IRASYear)
            {
                dateString = dateTime.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                dateString = $"{IRASYear}-01-01";
            }

        }
        else
        {
            dateString = $"{IRASYear}-01-01";
        }

        return dateString;
    }


    /// <summary>
    /// Mirrors the hire-date helper: a resignation date that is missing or outside IRASYear becomes
    /// December 31 of IRASYear.
    /// </summary>
    public static string GetResignationDateString(DateTime? dateTime, int IRASYear)
    {
        string dateString = string.Empty;

        if (dateTime.HasValue)
        {
            if (dateTime.Value.Year == IRASYear)
            {
                dateString = dateTime.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                dateString = $"{IRASYear}-12-31";
            }

        }
        else
        {
            dateString = $"{IRASYear}-12-31";
        }


        return dateString;
    }
    /// <summary>
    /// Null gives 0, and with Flag false the value is converted unchanged. Otherwise it is rounded
    /// toward negative infinity, since Truncate and Floor agree for non-negative values: 12.7
    /// becomes 12 and -12.3 becomes -13. NaN, infinity or magnitudes beyond decimal range throw
    /// OverflowException on the cast.
    /// </summary>
    public static decimal IncomeValue(double? value, bool Flag = true)
    {
        if (!value.HasValue) return 0m;

        // If no rounding is needed, return the raw value
        if (!Flag)
            return (decimal)value.Value;

        // Truncate values >= 0, floor all others
        return value.Value >= 0
            ? (decimal)System.Math.Truncate(value.Value)
            : (decimal)System.Math.Floor(value.Value);
    }



    public class Validator
    {


        /// <summary>
        /// Allows spaces, ASCII digits and letters and the listed punctuation; a double quote and
        /// every other character, including non-ASCII letters, are reported. It returns an empty
        /// string when nothing is reported. Otherwise it returns one message naming the employee,
        /// field and value and listing each offending character, repeats included, separated by
        /// spaces; A|B|C lists | |. A null inputString throws.
        /// </summary>
        public static string CheckValidChars
            (string empCode, string cField, string inputString)
        {
            StringBuilder sb = new StringBuilder();

            int strLen = inputString.Length;
            for (int i = 0; i < strLen; i++)
            {
                char c = inputString[i];

                // Check if the character is a double quote
                if (c == '"')
                {
                    sb.Append(c);
                    sb.Append(' ');
                }
                // Check if the character is a space
                else if (c == ' ')
                {
                    
                }
                // Check if the character is a numeric character
                else if (c >= '0' && c <= '9')
                {
                   
                }
                // Check if the character is an uppercase or lowercase alphabet
                else if (c >= 'A' && c <= 'Z')
                {
                    
                }
                else if (c >= 'a' && c <= 'z')
                {
                   
                }
                // Check if the character is a valid special character
                else if ("&()_-+=,./?:{}[]\\~!@#$%*'".IndexOf(c) >= 0)
                {
                    
                }
                // If the character is not valid, append it to the string
                else
                {
                    sb.Append(c);
                    sb.Append(' ');
                }
            }

            if (sb.Length > 0)
            {
                // Trim removes the separator space left after the last reported character.
                string invalidChars = sb.ToString().Trim();
                return $"Employee: {empCode} Fieldname: {cField} Value: {inputString} contains illegal characters: {invalidChars}";
            }

            return string.Empty;                  
        }
    }

}

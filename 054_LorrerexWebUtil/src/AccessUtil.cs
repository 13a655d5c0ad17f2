/*
 * Looks up a user's password and returns it as { userName, password }, or null when the user is
 * not found. One route uses the ACE native library: it checks whether the server is loaded, sets
 * the server type, opens the ACCESS table, enables encryption, locates the row by company code and
 * user id, reads UserPwd and closes the table. The other route reads a file, decrypts it with
 * AESEncryption.DecryptString and parses one "user:password" pair per line. The single-path and
 * web-root overloads both feed the file route.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.IO;

namespace Lorrerex.WebUtil
{
    public class AccessUtil
    {
        #region - Acess   External Ref -
        public const ushort ADS_LOCAL_SERVER = 2;
        public const ushort ADS_DEFAULT = 0;
        public const uint ADS_EXCLUSIVE = 1;
        /// <summary>
        /// Retrieve or accept strings using RTRIM semantics which will ignore trailing blanks on comparisons
        /// </summary>
        public const ushort ADS_RTRIM = 2;
        /// <summary>
        /// A table that can also hold memo or binary data files (.ADT files)
        /// </summary>
        public const ushort ADS_ADT = 3;
        /// <summary>
        /// ANSI character set
        /// </summary>
        public const ushort ADS_ANSI = 1;
        public const ushort ADS_COMPATIBLE_LOCKING = 0;
        public const ushort ADS_PROPRIETARY_LOCKING = 1;
        /// <summary>
        /// Check access rights set at the operating system level
        /// </summary>
        public const ushort ADS_CHECKRIGHTS = 2;
        /// <summary>
        /// Sets the type of server ACE is communicating with. This function should be called prior to calling AdsOpenTable().
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ace32.dll", EntryPoint = "AdsSetServerType", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern uint AdsSetServerType(ushort usServerOptions);
        /// <summary>
        /// Opens a data table
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ace32.dll", EntryPoint = "AdsOpenTable", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern uint AdsOpenTable(uint hConnect, string pucName, string pucAlias, ushort usTableType, ushort usCharType, ushort usLockType, ushort usCheckRights, uint ulOptions, out uint phTable);
        /// <summary>
        /// Enables encryption
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ace32.dll", EntryPoint = "AdsEnableEncryption", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern uint AdsEnableEncryption(uint hTable, string pucPassword);
        /// <summary>
        /// Move to the first record matching the specified criteria. This function works with any index
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ace32.dll", EntryPoint = "AdsLocate", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern uint AdsLocate(uint hTable, string pucExpr, ushort bForward, out ushort pbFound);
        /// <summary>
        /// Retrieve the value of a fixed string field from a table
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ace32.dll", EntryPoint = "AdsGetString", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern uint AdsGetString(uint hTable, string pucFldName, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out]char[] pucBuf, ref uint pulLen, ushort usOption);
        /// <summary>
        /// Close the specified table
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ace32.dll", EntryPoint = "AdsCloseTable", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern uint AdsCloseTable(uint hTable);
        /// <summary>
        /// Check if server is loaded
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ace32.dll", EntryPoint = "AdsIsServerLoaded", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern uint AdsIsServerLoaded(string pucServer, out ushort pbLoaded);
        #endregion

        /// <summary>
        /// Get Access Information
        /// </summary>
        public string[] GetAccessInfo(string serverPath, string accessPath, string companyCode, string userName)
        {
            // Both values are placed inside single-quoted literals in the AdsLocate expression, so
            // a quote in either would end the literal early and change the filter. Such input
            // returns null before any native call is made.
            if ((companyCode ?? "").IndexOf('\'') >= 0 || (userName ?? "").IndexOf('\'') >= 0)
                return null;

            string[] aInfo = new string[2];

            //connection handler
            uint hConnect;
            ushort usServerLoaded;

            //Check if server is already running or not
            uint aRetVal = AdsIsServerLoaded(serverPath, out usServerLoaded);
            // A zero loaded flag becomes 1, so AdsSetServerType never receives 0; a nonzero flag
            // is passed through as is.
            if (usServerLoaded == 0) usServerLoaded = 1;

            //Set the Type of server ACE is communicating with
            aRetVal = AdsSetServerType(usServerLoaded);

            //Open a access table
            aRetVal = AdsOpenTable(0, accessPath, "ACCESS", ADS_ADT, ADS_ANSI, 0, ADS_CHECKRIGHTS, ADS_DEFAULT, out hConnect);

            //Enable Encryption a DataTable 
            aRetVal = AdsEnableEncryption(hConnect, accessPass);
            ushort result;

            //Filter the table by Compnay code and User ID.
            aRetVal = AdsLocate(hConnect, "COMPANYCODE = '" + companyCode + "' AND USERID = '" + userName + "'", 1, out result);

            // AdsLocate searches forward (bForward 1) and sets result to nonzero only when a row
            // matches both company code and user id.
            if (result > 0)
            {
                //Read the data that has been filterd by Filed Name
                char[] password = new char[255];
                uint len = 255;
                // len is in and out: it goes in as the 255-character buffer size. ADS_RTRIM drops
                // trailing blanks, and the untouched rest of the buffer stays '\0'.
                aRetVal = AdsGetString(hConnect, "UserPwd", password, ref len, ADS_RTRIM);

                //Close the pointer of table
                AdsCloseTable(hConnect);

                //Decrypt the password
                RijndaelEncrypt encrypt = new RijndaelEncrypt();

                //With the access information, insert user id , decrypt password to  string array
                aInfo[0] = userName;
                // ConvertToString removes the '\0' padding, and the result is passed to
                // RijndaelEncrypt.Decrypting.
                aInfo[1] = encrypt.Decrypting(ConvertToString(password));

                return aInfo;
            }
            else
            {
                //Close the pointer of table
                AdsCloseTable(hConnect);
                return null;
            }
        }

        /// <summary>
        /// Get Access Information
        /// </summary>
        public string[] GetAccessInfo(string userName)
        {
            // HttpContext.Current must be set, as inside a web request. The file read is the
            // "access" file in the application root.
            return GetAccessInfo(HttpContext.Current.Server.MapPath("~") + "\\access", userName);
        }

        /// <summary>
        /// Get Access Information
        /// </summary>
        public string[] GetAccessPathInfo(string accessPath, string userName)
        {
            return GetAccessInfo(accessPath + "\\access", userName);
        }


        /// <summary>
        /// Get Access Information
        /// </summary>
        public string[] GetAccessInfo(string file, string userName)
        {
            AESEncryption aes = new AESEncryption();
            string plainText = aes.DecryptString(ReadFile(file));
            // Lines are split on "\r\n" only. Each line is cut at its first ':', so "user1:pa:ss"
            // maps user1 to "pa:ss". Lines with no colon are dropped, and a repeated user name
            // makes ToDictionary throw ArgumentException.
            var splited = plainText.Split(new String[] { "\r\n" }, StringSplitOptions.None)
                .Select(s => s.Split(new char[] { ':' }, 2))
                .Where(s => s.Length > 1)
                .ToDictionary(x => x[0], x => x[1]);

            string password;
            // A missing or unreadable file gives null from ReadFile and "" from DecryptString.
            // That yields an empty dictionary, so this returns null rather than throwing.
            if (!splited.TryGetValue(userName, out password))
                return null;

            return new string[] { userName, password };
        }

        /// <summary>
        /// Get Read File
        /// </summary>
        string ReadFile(string fileName)
        {
            string fileContent = null;
            try
            {
                // Any failure to open or read is swallowed, and the method then returns null.
                StreamReader sr = File.OpenText(fileName);

                // ReadToEnd consumes everything, so the loop runs at most once. An empty file
                // leaves fileContent null.
                while (sr.Peek() != -1)
                    fileContent = sr.ReadToEnd();

                sr.Close();

            }
            catch { }

            return fileContent;
        }


        /// <summary>
        /// Return Converted value to string from char array
        /// </summary>
        /// <returns>String</returns>
        public string ConvertToString(char[] charArray)
        {
            // Every '\0' in the array is skipped wherever it falls, not only at the end. An empty
            // array gives string.Empty.
            string s = string.Empty;
            if (charArray.Length > 0)
            {
                foreach (char c in charArray)
                {
                    if (c.ToString() != "\0" && c.ToString() != "")
                        s += c.ToString();
                }
            }
            return s;
        }

        /// <summary>
        /// Passed to AdsEnableEncryption for the ACCESS table opened in the four-argument
        /// GetAccessInfo.
        /// </summary>
        private string accessPass = "ACCESS_TABLE_PASSWORD";
    }
}

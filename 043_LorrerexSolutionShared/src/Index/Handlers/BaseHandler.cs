/*
 * Declares the Advantage Client Engine (ace32.dll) calls this program uses, and the numeric codes
 * those calls take and return, on a handler built from a CredentialToken. Each extern returns a
 * uint status that callers compare with AE_SUCCESS and the other AE_ codes. Handle-based calls
 * must run in order: a connection handle from ConnectDB or AdsConnect60 opens tables, indexes and
 * statements, and those handles feed the later record, field and index calls. GetFieldTypeName
 * turns a 1-based type code into a name, and ConnectDB opens the default company's data dictionary
 * and reports failure only through ErrMsg.
 */
using System;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Index.Handlers
{
    public class BaseHandler : Lorrerex.Solution.Shared.Handlers.BaseHandler
    {
        /// <summary>
        /// Several option constants share a value: ADS_IGNOREFILTERS, ADS_RTRIM, ADS_HARDSEEK and
        /// ADS_STRINGKEY are all 2. Choose a constant by the parameter it is passed to, not by its
        /// number.
        /// </summary>
        public const ushort ADS_REMOTE_SERVER = 2;
        public const ushort ADS_LOCAL_SERVER = 1;
        public const ushort ADS_DEFAULT = 0;
        public const uint ADS_EXCLUSIVE = 0x1;
        public const ushort ADS_IGNOREFILTERS = 0x2;
        public const ushort ADS_RTRIM = 0x2;
        /// <summary>
        /// AE_NO_CURRENT_RECORD, AE_NO_FILE_FOUND and AE_SUCCESS are status codes to compare with
        /// the uint the externs return. They are not option values.
        /// </summary>
        public const ushort AE_NO_CURRENT_RECORD = 5068;
        public const ushort ADS_ADT = 3;
        public const ushort ADS_ANSI = 0x1;
        public const ushort ADS_COMPATIBLE_LOCKING = 0;
        public const ushort ADS_CHECKRIGHTS = 0x1;
        public const ushort ADS_IGNORERIGHTS = 0x2;
        public const ushort ADS_DD_USER_PASSWORD = 1101;
        public const ushort ADS_PROPRIETARY_LOCKING = 1;
        public const ushort ADS_HARDSEEK = 0x2;
        public const ushort ADS_STRINGKEY = 0x2;
        public const ushort ADS_RESPECTFILTERS = 0x1;
        public const ushort ADS_RESPECTSCOPES = 3;
        public const ushort ADS_DD_COMMENT = 0x1;
        public const ushort ADS_DD_TABLE_OBJECT = 0x1;
        /// <summary>
        /// The permission values are separate bits, so they are ORed together for
        /// AdsDDGrantPermission. For example, READ|UPDATE gives 0x3, and READ|UPDATE|INSERT|DELETE
        /// gives 0x33.
        /// </summary>
        public const uint ADS_PERMISSION_READ = 0x1;
        public const uint ADS_PERMISSION_UPDATE = 0x2;
        public const uint ADS_PERMISSION_DELETE = 0x20;
        public const uint ADS_PERMISSION_INSERT = 0x10;
        public const ushort AE_NO_FILE_FOUND = 5059;
        public const ushort AE_SUCCESS = 0x0;
        public const ushort ADS_MAX_TABLE_NAME = 255;
        public const ushort ADS_NTX = 0x0001;
        public const uint ADS_COMPOUND = 2;
        /// <summary>
        /// The two page-size constants span 0x0200 to 0x2000, which is 512 to 8192.
        /// </summary>
        public const ushort ADS_MIN_ADI_PAGESIZE = 0x0200;
        public const ushort ADS_MAX_ADI_PAGESIZE = 0x2000;
        public const uint ADS_IGNORE_COLLATION_MISMATCH = 512;
        /// <summary>
        /// Adds no state of its own. The credential token goes straight to the shared base handler.
        /// </summary>
        public BaseHandler(CredentialToken credentialToken) : base(credentialToken) { }

        #region 資料庫連線設定

        /// <summary>
        /// With CharSet.Ansi, every string argument in these declarations is marshalled as a
        /// single-byte ANSI string. phConnect receives the connection handle that the other calls
        /// take.
        /// </summary>
        [DllImport("ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsConnect60")]
        public static extern uint AdsConnect60(string pucServerPath, ushort usServerTypes, string pucUserName,
            string pucPassword, uint ulOptions, out uint phConnect);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDisconnect")]
        public static extern uint AdsDisconnect(uint hConnect);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsSetServerType")]
        public static extern uint AdsSetServerType(ushort usServerOptions);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsFindConnection25")]
        public static extern uint AdsFindConnection25(string pucFullPath, out uint phConnect);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsIsServerLoaded")]
        public static extern uint AdsIsServerLoaded(string pucServer, out ushort pbLoaded);

        /// <summary>
        /// This call starts a table search. plHandle must then be passed to AdsFindNextTable and
        /// finally released with AdsFindClose. The caller sizes pucFirstFile and passes that size
        /// in pusFileLen; the call writes the name into the buffer and returns the length through
        /// the same ref.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsFindFirstTable")]
        public static extern uint AdsFindFirstTable(uint hConnect, string pucFileMask, [In, Out] char[] pucFirstFile, ref ushort pusFileLen, out int plHandle);

        /// <summary>
        /// Call this repeatedly with the lHandle from AdsFindFirstTable. Reset pusFileLen to the
        /// buffer size before each call, because the previous call overwrote it with a name length.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsFindNextTable")]
        public static extern uint AdsFindNextTable(uint hConnect, int lHandle,
            [In, Out] char[] pucFileName, ref ushort pusFileLen);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsFindClose")]
        public static extern uint AdsFindClose(uint hConnect, int lHandle);

        #endregion

        #region 使用者設定

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDDCreateUser")]
        public static extern uint AdsDDCreateUser(uint hDictionary, string pucGroupName, string pucUserName,
            string pucPassword, string pucDescription);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDDDeleteUser")]
        public static extern uint AdsDDDeleteUser(uint hDictionary, string pucUserName);

        /// <summary>
        /// The property value is passed as a char buffer plus an explicit length rather than a
        /// string. A property ID such as ADS_DD_USER_PASSWORD selects which property is written.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDDSetUserProperty")]
        public static extern uint AdsDDSetUserProperty(uint hDictionary, string pucUserName, ushort usPropertyID,
            [In, Out] char[] pucProperty, ushort usPropertyLen);

        /// <summary>
        /// pusPropertyLen works both ways: it is the buffer size going in and the written length
        /// coming back.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDDGetUserProperty")]
        public static extern uint AdsDDGetUserProperty(uint hObject, string pucUserName, ushort usPropertyID,
            [In, Out] char[] pucProperty, ref ushort pusPropertyLen);

        /// <summary>
        /// usObjectType takes a value such as ADS_DD_TABLE_OBJECT. ulPermissions takes the ORed
        /// ADS_PERMISSION_ bits.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDDGrantPermission")]

        public static extern uint AdsDDGrantPermission(uint hAdminConn, ushort usObjectType, string pucObjectName,
            string pucParentName, string pucGrantee, uint ulPermissions);

        #endregion

        #region 資料表作業

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDDFreeTable")]
        public static extern uint AdsDDFreeTable(string pucTableName, string pucPassword);

        /// <summary>
        /// pucComments has a C# default of "", so callers may leave it out.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDDAddTable")]
        public static extern uint AdsDDAddTable(uint hConnect, string pucName, string pucTablePath,
            ushort usTableType, ushort usCharType, string pucIndexFiles, string pucComments = "");

        /// <summary>
        /// usCheckRights takes ADS_CHECKRIGHTS or ADS_IGNORERIGHTS, and usLockType takes
        /// ADS_COMPATIBLE_LOCKING or ADS_PROPRIETARY_LOCKING. phTable must later be released with
        /// AdsCloseTable.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsOpenTable")]
        public static extern uint AdsOpenTable(uint hConnect, string pucName, string pucAlias,
            ushort usTableType, ushort usCharType, ushort usLockType, ushort usCheckRights, uint ulOptions,
            out uint phTable);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsCreateTable")]
        public static extern uint AdsCreateTable(uint hConnection, string pucName, string pucAlias,
            ushort usTableType, ushort usCharType, ushort usLockType, ushort usCheckRights, ushort usMemoSize,
            string pucFields, out uint phTable);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsEncryptTable")]
        public static extern uint AdsEncryptTable(uint hTable);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDecryptTable")]
        public static extern uint AdsDecryptTable(uint hTable);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsCloseTable")]
        public static extern uint AdsCloseTable(uint hTable);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsDisableEncryption")]
        public static extern uint AdsDisableEncryption(uint hTable);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsEnableEncryption")]
        public static extern uint AdsEnableEncryption(uint hTable, string pucPassword);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsStmtSetTablePassword")]
        public static extern uint AdsStmtSetTablePassword(uint hStatement, string pucTableName, string pucPassword);

        /// <summary>
        /// usDataType and usSeekType take separate codes, such as ADS_STRINGKEY and ADS_HARDSEEK.
        /// pbFound comes back nonzero when a key matched.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsSeek")]
        public static extern uint AdsSeek(uint hIndex, string pucKey, ushort usKeyLen,
            ushort usDataType, ushort usSeekType, out ushort pbFound);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsSetFilter")]
        public static extern uint AdsSetFilter(uint hTable, string pucFilter);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsSetString")]
        public static extern uint AdsSetString(uint hObj, string pucFldName, string pucBuf, uint ulLen);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsAppendRecord")]
        public static extern uint AdsAppendRecord(uint hTable);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsWriteRecord")]
        public static extern uint AdsWriteRecord(uint hTable);

        /// <summary>
        /// usFilterOption takes ADS_RESPECTFILTERS, ADS_IGNOREFILTERS or ADS_RESPECTSCOPES. The
        /// same choice applies to AdsGetRecordCount.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetRecordNum")]
        public static extern uint AdsGetRecordNum(uint hTable, ushort usFilterOption, out uint pulRec);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsLocate")]
        public static extern uint AdsLocate(uint hTable, string pucExpr, ushort bForward, out ushort pbFound);

        #endregion

        #region 索引表作業

        /// <summary>
        /// The caller passes an array and its length in pusArrayLen. The call fills index handles
        /// and returns the count through the same ref. AdsOpenIndex and AdsGetAllTables use the
        /// same in/out array pattern.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetAllIndexes")]
        public static extern uint AdsGetAllIndexes(uint hTable, [In, Out] uint[] ahIndex, ref ushort pusArrayLen);

        /// <summary>
        /// ulOptions takes flags such as ADS_COMPOUND, and ulPageSize relates to the page-size
        /// constants above. phIndex is the handle that AdsSeek, AdsGetIndexName and AdsGetIndexExpr
        /// take.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsCreateIndex61")]
        public static extern uint AdsCreateIndex61(uint hObj, string pucFileName, string pucTag, string pucExpr,
            string pucCondition, string pucWhile, uint ulOptions, uint ulPageSize, out uint phIndex);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsOpenIndex")]
        public static extern uint AdsOpenIndex(uint hTable, string pucName, [In, Out] uint[] ahIndex,
            ref ushort pusArrayLen);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetIndexName")]
        public static extern uint AdsGetIndexName(uint hIndex, [In, Out] char[] pucName, ref ushort pusLen);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetIndexHandleByOrder")]
        public static extern uint AdsGetIndexHandleByOrder(uint hTable, ushort usOrderNum, out uint phIndex);

        #endregion

        #region 資料欄位作業

        /// <summary>
        /// Unlike most calls here, this one takes no connection or table handle.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetAllTables")]
        public static extern uint AdsGetAllTables([In, Out] uint[] ahTable, ref ushort pusArrayLen);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetFieldName")]
        public static extern uint AdsGetFieldName(uint hTable, ushort usFld, [In, Out] char[] pucName,
            ref ushort pusBufLen);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetFieldNum")]
        public static extern uint AdsGetFieldNum(uint hTable, string pucFldName, out ushort pusNum);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetNumFields")]
        public static extern uint AdsGetNumFields(uint hTable, out ushort pusCount);

        /// <summary>
        /// pusType receives a numeric field type code.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetFieldType")]
        public static extern uint AdsGetFieldType(uint hTable, uint lFieldOrdinal, out ushort pusType);

        #endregion

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsReindex")]
        public static extern uint AdsReindex(uint hTable);

        /// <summary>
        /// Same as AdsReindex, but with an explicit page size.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsReindex61")]
        public static extern uint AdsReindex61(uint hTable, uint ulPageSize);

        /// <summary>
        /// This form looks the table up by name within a given connection. AdsGetTableHandle below
        /// takes only the name.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetTableHandle25")]
        public static extern uint AdsGetTableHandle25(uint hConnect, string pucName, out uint phTable);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetTableHandle")]
        public static extern uint AdsGetTableHandle(string pucName, out uint phTable);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetIndexExpr")]
        public static extern uint AdsGetIndexExpr(uint hIndex, [In, Out] char[] pucExpr, ref ushort pusLen);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetIndexCondition")]
        public static extern uint AdsGetIndexCondition(uint hIndex, [In, Out] char[] pucExpr, ref ushort pusLen);

        /// <summary>
        /// hStatement must come from AdsCreateSQLStatement first. phCursor then behaves as a table
        /// handle for navigation and reading.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsExecuteSQLDirect")]
        public static extern uint AdsExecuteSQLDirect(uint hStatement, string pucSQL, out uint phCursor);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsCreateSQLStatement")]
        public static extern uint AdsCreateSQLStatement(uint hConnect, out uint phStatement);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGotoTop")]
        public static extern uint AdsGotoTop(uint hObj);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGotoRecord")]
        public static extern uint AdsGotoRecord(uint hTable, uint ulRec);

        /// <summary>
        /// lRecs is signed, so a negative value moves backward. A scan usually runs AdsGotoTop,
        /// then AdsSkip by 1 until AdsAtEOF reports a nonzero pbEof.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsSkip")]
        public static extern uint AdsSkip(uint hObj, int lRecs);

        /// <summary>
        /// pulLen is the buffer size going in and the written length coming back. usOption can
        /// carry ADS_RTRIM. AdsGetField below has the same shape.
        /// </summary>
        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetString")]
        public static extern uint AdsGetString(uint hTable, string pucFldName, [In, Out] char[] pucBuf,
            ref uint pulLen, ushort usOption);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetRecordCount")]
        public static extern uint AdsGetRecordCount(uint hTable, ushort usFilterOption, out uint pulCount);

        [DllImport(@"ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsAtEOF")]
        public static extern uint AdsAtEOF(uint hTable, out ushort pbEof);

        [DllImport("ace32.dll", CharSet = CharSet.Ansi, EntryPoint = "AdsGetField")]
        public static extern uint AdsGetField(uint hTable, string pucFldName, [In, Out] char[] pucBuf,
            ref uint pulLen, ushort usOption);

        /// <summary>
        /// The type code is 1-based. Index 1 returns "ADS_LOGICAL", index 9 returns "ADS_DOUBLE"
        /// and index 21 returns "ADS_MODTIME". Index 0, a negative index or anything above 21
        /// throws IndexOutOfRangeException. The array is rebuilt on every call.
        /// </summary>
        protected string GetFieldTypeName(int index)
        {
            // Each entry holds one name, and its position sets which index returns it.
            string[] names = new string[] { "ADS_LOGICAL", "ADS_NUMERIC", "ADS_DATE", "ADS_STRING", "ADS_CISTRING", "ADS_MEMO", "ADS_VARCHAR", "ADS_COMPACTDATE", "ADS_DOUBLE", "ADS_INTEGER", "ADS_IMAGE", "ADS_BINARY", "ADS_SHORTINT", "ADS_TIME", "ADS_TIMESTAMP", "ADS_AUTOINC", "ADS_RAW", "ADS_CURDOUBLE", "ADS_MONEY", "ADS_ROWVERSION", "ADS_MODTIME" };
            return names[index - 1];
        }

        /// <summary>
        /// Opens the dictionary at
        /// AdsDBPath\Company\&lt;DefaultCompany&gt;\&lt;DefaultCompany&gt;.ADD on the local server
        /// and logs in as ADSSYS. hDD receives whatever handle AdsConnect60 writes. Codes 7077
        /// and 7078 set a specific ErrMsg, and any other nonzero code sets a general one.
        /// </summary>
        protected void ConnectDB(out uint hDD)
        {
            uint uirc;
            // The local server type is selected before connecting. The status it returns is
            // overwritten on the next assignment to uirc.
            uirc = AdsSetServerType(ADS_LOCAL_SERVER);
            String AdsDBPath = ConfigurationManager.AppSettings["AdsDBPath"].ToTrim();
            String defcompany = ConfigurationManager.AppSettings["DefaultCompany"].ToTrim();
            // For example, with AdsDBPath "D:\Data" and DefaultCompany "C01", the path is
            // "D:\Data\Company\C01\C01.ADD". The company name is used both as the folder and as
            // the dictionary file name.
            String dictionaryPath = Path.Combine(AdsDBPath, string.Format(@"Company\{0}\{1}.ADD", defcompany, defcompany));
            // The ADSSYS password comes from GetCorrectPassword for the default company.
            string correctPassword = GetCorrectPassword(defcompany);
            // ulOptions is 0, so no connect options are requested.
            uirc = AdsConnect60(dictionaryPath, ADS_LOCAL_SERVER, "ADSSYS", correctPassword, 0, out hDD);
            // No exception is thrown and nothing is returned, so callers must check ErrMsg. On
            // success ErrMsg is not assigned, so a message set by an earlier call remains.
            if (uirc == 7077)
            {
                ErrMsg = "The Advantage Database Server cannot open the specified data dictionary";
            }
            else if (uirc == 7078)
            {
                ErrMsg = "Authentication error";
            }
            else if (uirc != AE_SUCCESS)
            {
                // The raw status code is included so that codes not matched above can still be
                // identified.
                ErrMsg = string.Format("Cannot connect to the data dictionary, error code {0}", uirc);
            }
        }
    }
}

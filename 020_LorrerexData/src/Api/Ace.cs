/*
 * Declares managed P/Invoke bindings to the native ace32.dll library, together with the numeric
 * option, permission and status constants passed to or compared against those calls. Handles flow
 * between the imports: AdsConnect60 yields a connection handle, AdsOpenTable or AdsCreateTable
 * turn it into a table handle, index and SQL calls derive further handles from those, and the
 * close and disconnect calls release them. Every import returns a uint status code that callers
 * inspect. Nothing here holds state; all lifetime and ordering is left to the callers.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorrerex.Data.Api {
	/// <summary> ACE </summary>
	public class Ace {
		/// <summary>
		/// Server-type values are distinct single bits, so ADS_LOCAL_SERVER | ADS_REMOTE_SERVER
		/// gives 0x0003, which fits the ushort server-type parameters of AdsSetServerType and
		/// AdsConnect60.
		/// </summary>
		public const ushort ADS_LOCAL_SERVER = 0x0001;
		public const ushort ADS_REMOTE_SERVER = 0x0002;
		/// <summary>
		/// Zero, like ADS_COMPATIBLE_LOCKING below, so OR-ing it into a mask changes nothing and it
		/// only counts when passed alone.
		/// </summary>
		public const ushort ADS_DEFAULT = 0x0000;
		/// <summary>
		/// Typed uint rather than ushort because it goes into a uint options parameter, such as
		/// ulOptions of AdsOpenTable.
		/// </summary>
		public const uint ADS_EXCLUSIVE = 0x00000001;
		/// <summary>
		/// Several constants share the value 0x0002 (ADS_REMOTE_SERVER, ADS_IGNOREFILTERS,
		/// ADS_RTRIM, ADS_HARDSEEK, ADS_STRINGKEY, ADS_IGNORERIGHTS), so each one only has meaning
		/// in the parameter it belongs to and must never be tested against a value from another
		/// group.
		/// </summary>
		public const ushort ADS_IGNOREFILTERS = 0x0002;
		public const ushort ADS_RTRIM = 0x0002;
		/// <summary>
		/// A status value in the same range as the uint results returned by the imports, so a
		/// caller compares a call's return against it rather than OR-ing it into any option.
		/// </summary>
		public const ushort AE_NO_CURRENT_RECORD = 5068;
		public const ushort ADS_ADT = 0x0003;
		public const ushort ADS_ANSI = 0x0001;
		public const ushort ADS_COMPATIBLE_LOCKING = 0x0000;
		public const ushort ADS_CHECKRIGHTS = 0x0001;
		public const ushort ADS_IGNORERIGHTS = 0x0002;
		public const ushort ADS_DD_USER_PASSWORD = 1101;
		public const ushort ADS_PROPRIETARY_LOCKING = 0X0001;
		public const ushort ADS_HARDSEEK = 0x0002;
		public const ushort ADS_STRINGKEY = 0x0002;
		public const ushort ADS_RESPECTFILTERS = 0x0001;
		public const ushort ADS_RESPECTSCOPES = 0x0003;
		/// <summary>
		/// ADS_DD_COMMENT and ADS_DD_TABLE_OBJECT are both 1 and belong to different parameters;
		/// ADS_DD_TABLE_OBJECT matches the ushort usObjectType of AdsDDGetPermissions and
		/// AdsDDGrantPermission.
		/// </summary>
		public const ushort ADS_DD_COMMENT = 1;
		public const ushort ADS_DD_TABLE_OBJECT = 1;
		/// <summary>
		/// Permission values are separate bits, so they combine into the uint ulPermissions mask;
		/// for example READ | UPDATE | INSERT gives 0x00000013, and testing (mask &amp;
		/// ADS_PERMISSION_DELETE) != 0 then yields false.
		/// </summary>
		public const uint ADS_PERMISSION_READ = 0x00000001;
		public const uint ADS_PERMISSION_UPDATE = 0x00000002;
		public const uint ADS_PERMISSION_DELETE = 0x00000020;
		public const uint ADS_PERMISSION_INSERT = 0x00000010;
		public const uint ADS_PERMISSION_INHERIT = 0x00000008;
		/// <summary>
		/// A ushort that widens without loss into the uint ulPageSize parameter of AdsCreateIndex61
		/// and AdsReindex61.
		/// </summary>
		public const ushort ADS_MAX_ADI_PAGESIZE = 8192;
		/// <summary>
		/// Both are uint to match index ulOptions; because ADS_ASCENDING is zero, ADS_COMPOUND |
		/// ADS_ASCENDING is still 0x00000002.
		/// </summary>
		public const uint ADS_COMPOUND = 0x00000002;
		public const uint ADS_ASCENDING = 0x00000000;
		#region [ACE imports]
		/// <summary>
		/// Every import shares these attributes: stdcall, and string or char[] arguments marshalled
		/// as ANSI, where ExactSpelling = false lets the runtime also try an entry point name
		/// ending in "A".
		/// </summary>
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsSetServerType(ushort usServerOptions);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDisconnect(IntPtr phConnection);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDecryptTable(IntPtr phTable);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsEncryptTable(IntPtr phTable);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsCopyTableStructure(IntPtr phTable, string pucFile);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDDFreeTable(string pucTableName, string pucPassword);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsOpenTable(IntPtr phConnection, string pucName, string pucAlias, ushort usTableType, ushort usCharType, ushort usLockType, ushort usCheckRights, uint ulOptions, out IntPtr phTable);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsCreateTable(IntPtr phConnection, string pucName, string pucAlias, ushort usTableType, ushort usCharType, ushort usLockType, ushort usCheckRights, ushort usMemoSize, string pucFields, out IntPtr phTable);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsCloseTable(IntPtr phTable);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDisableEncryption(IntPtr phTable);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsEnableEncryption(IntPtr phTable, string pucPassword);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsStmtSetTablePassword(uint hStatement, string pucTableName, string pucPassword);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsSeek(uint hIndex, string pucKey, ushort usKeyLen, ushort usDataType, ushort usSeekType, out ushort pbFound);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsSetFilter(IntPtr phTable, string pucFilter);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsSetString(uint hObj, string pucFldName, string pucBuf, uint ulLen);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsAppendRecord(IntPtr phTable);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsWriteRecord(IntPtr phTable);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetRecordNum(IntPtr phTable, ushort usFilterOption, out uint pulRec);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsLocate(IntPtr phTable, string pucExpr, ushort bForward, out ushort pbFound);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetAllIndexes(IntPtr phTable, IntPtr[] pahIndex, ref ushort pusArrayLen);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetAllTables([In, Out] uint[] ahTable, ref ushort pusArrayLen);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetFieldName(IntPtr phTable, ushort usFld, [In, Out] char[] pucName, ref ushort pusBufLen);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetFieldNum(IntPtr phTable, string pucFldName, out ushort pusNum);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetNumFields(IntPtr phTable, out ushort pusCount);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetFieldType(IntPtr phTable, uint lFieldOrdinal, out ushort pusType);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetFieldLength(IntPtr phTable, string pucFldName, out uint pulLength);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetFieldDecimals(IntPtr phTable, string pucFldName, out ushort pusDecimals);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetIndexHandleByExpr(IntPtr phTable, string pucExpr, uint ulDescending, out IntPtr phIndex);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetIndexExpr(IntPtr phIndex, [In, Out] char[] pucExpr, ref ushort pusLen);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDeleteIndex(IntPtr hIndex);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsCreateIndex(uint hObj, string pucFileName, string pucTag, string pucExpr, string pucCondition, string pucWhile, uint ulOptions, out uint phIndex);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsCreateIndex61(IntPtr hObj, string pucFileName, string pucTag, string pucExpr, string pucCondition, string pucWhile, uint ulOptions, uint ulPageSize, out IntPtr phIndex);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsOpenIndex(IntPtr phTable, string pucName, [In, Out] uint[] ahIndex, ref ushort pusArrayLen);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetIndexCondition(IntPtr phIndex, [In, Out] char[] pucExpr, ref ushort pusLen);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsCloseAllIndexes(IntPtr phTable);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsCloseAllTables();
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsConnect60(string pucServerPath, ushort usServerTypes, string pucUserName, string pucPassword, uint ulOptions, out IntPtr phConnect);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsGetIndexName(IntPtr phIndex, [In, Out] char[] pucName, ref ushort pusLen);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsReindex61(IntPtr phTable, uint ulPageSize);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDDCreateUser(IntPtr hDictionary, string pucGroupName, string pucUserName, string pucPassword, string pucDescription);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDDAddTable(IntPtr hDictionary, string pucTableName, string pucTablePath, ushort usTableType, ushort usCharType, string pucIndexFiles, string pucComments);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDDRemoveTable(IntPtr hObject, string pucTableName, ushort usDeleteFiles);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDDGetPermissions(IntPtr hDBConn, string pucGrantee, ushort usObjectType, string pucObjectName, string pucParentName, ushort usGetInherited, out uint pulPermissions);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDDGrantPermission(IntPtr hAdminConn, ushort usObjectType, string pucObjectName, string pucParentName, string pucGrantee, uint ulPermissions);
		/// <summary>
		/// EntryPoint binds this second managed name to the same native AdsDDFreeTable export, so
		/// both declarations call one function.
		/// </summary>
		[DllImport("ace32.dll", EntryPoint = "AdsDDFreeTable", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsDDFreeTableTable(string pucTableName, string pucPwd);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsExecuteSQL(IntPtr hStatement, out IntPtr phCursor);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsPrepareSQL(IntPtr hStatement, string pucSQL);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsExecuteSQLDirect(IntPtr hStatement, string pucSQL, out IntPtr phCursor);
		[DllImport("ace32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
		public static extern uint AdsCreateSQLStatement(IntPtr phConnection, out IntPtr phStatement);
		#endregion [ACE imports]
  }
}

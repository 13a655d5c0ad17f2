using System;
using System.Data;
using System.Linq;
using System.Text;

using Advantage.Data.Provider;


namespace Lorrerex.Data.Api {
	/// <summary>
	/// Builds Advantage and SQL Server DDL text from schema rows, which are read by column name
	/// such as NAME, PARENT and FIELD_TYPE. Values are concatenated into the SQL unescaped, so a
	/// quote in a name or property breaks the statement.
	/// </summary>
	public class AdvantageDbSchemaUtil:DbSchema {
		#region Constants
		public const ushort ADS_LOCAL_SERVER = 1;
		public const ushort ADS_DEFAULT = 0;
		public const uint ADS_EXCLUSIVE = 1;
		public const ushort ADS_IGNOREFILTERS = 2;

		/// <summary>
		/// Default table option value
		/// </summary>
		public const ushort ADS_RTRIM = 2;

		public const ushort AE_NO_CURRENT_RECORD = 5068;

		public const ushort ADS_ADT = 3;                // assume ADT regardless

		/// <summary>
		/// Run in ANSI mode
		/// </summary>
		public const ushort ADS_ANSI = 1;

		/// <summary>
		/// Value to request compatible locking
		/// </summary>
		public const ushort ADS_COMPATIBLE_LOCKING = 0;

		/// <summary>
		/// Return error if rights do not exist
		/// </summary>
		public const ushort ADS_CHECKRIGHTS = 1;

		/// <summary>
		/// Ignore rights checking
		/// </summary>
		public const ushort ADS_IGNORERIGHTS = 2;

		/// <summary>
		/// Invalid User name or password
		/// </summary>
		public const ushort ADS_DD_USER_PASSWORD = 1101;

		/// <summary>
		/// Enable proprietary locking
		/// </summary>
		public const ushort ADS_PROPRIETARY_LOCKING = 1;

		/// <summary>
		/// Seek method that will fail (AE_NO_CURRENT_RECORD) when match is not found
		/// </summary>
		public const ushort ADS_HARDSEEK = 2;

		/// <summary>
		/// Table is STRING key index table
		/// </summary>
		public const ushort ADS_STRINGKEY = 2;

		/// <summary>
		/// Indicates that solely filters should narrow results
		/// </summary>
		public const ushort ADS_RESPECTFILTERS = 1;

		/// <summary>
		/// Indicates that scopes and filters should narrow results
		/// </summary>
		public const ushort ADS_RESPECTSCOPES = 3;

		/// <summary>
		/// Specifies a comment property
		/// </summary>
		public const ushort ADS_DD_COMMENT = 1;

		/// <summary>
		/// Request table object data
		/// </summary>
		public const ushort ADS_DD_TABLE_OBJECT = 1;

		/// <summary>
		/// Read rights on an object
		/// </summary>
		public const uint ADS_PERMISSION_READ = 1;

		/// <summary>
		/// Update rights on an object
		/// </summary>
		public const uint ADS_PERMISSION_UPDATE = 2;

		/// <summary>
		/// Delete rights on an object
		/// </summary>
		public const uint ADS_PERMISSION_DELETE = 32;

		/// <summary>
		/// Insert rights on an object
		/// </summary>
		public const uint ADS_PERMISSION_INSERT = 16;

		/// <summary>
		/// Name of the articles schema
		/// </summary>
		public const string SCHEMA_ARTICLES = "SYSTEM.ARTICLES";

		/// <summary>
		/// Columns
		/// </summary>
		public const string SCHEMA_COLUMNS = "SYSTEM.COLUMNS";

		/// <summary>
		/// Name of the dictionary schema
		/// </summary>
		public const string SCHEMA_DICTIONARY = "SYSTEM.DICTIONARY";

		/// <summary>
		/// Name of the effective permissions schema
		/// </summary>
		public const string SCHEMA_EFFECTIVE_PERMISSIONS = "SYSTEM.EFFECTIVEPERMISSIONS";

		/// <summary>
		/// FUNctions
		/// </summary>
		public const string SCHEMA_FUNCTIONS = "SYSTEM.FUNCTIONS";

		/// <summary>
		/// Name of the full text search schema
		/// </summary>
		public const string SCHEMA_FTS = "SYSTEM.FTS";

		/// <summary>
		/// Name of the indexes schema
		/// </summary>
		public const string SCHEMA_INDEXES = "SYSTEM.INDEXES";

		/// <summary>
		/// Name of the Index Files schema
		/// </summary>
		public const string SCHEMA_INDEX_FILES = "SYSTEM.INDEX_FILES";

		/// <summary>
		/// IOTAs
		/// </summary>
		public const string SCHEMA_IOTA = "SYSTEM.IOTA";

		/// <summary>
		/// Name of the links schema
		/// </summary>
		public const string SCHEMA_LINKS = "SYSTEM.LINKS";

		/// <summary>
		/// Objects
		/// </summary>
		public const string SCHEMA_OBJECTS = "SYSTEM.OBJECTS";

		/// <summary>
		/// Packages
		/// </summary>
		public const string SCHEMA_PACKAGES = "SYSTEM.PACKAGES";

		/// <summary>
		/// Name of the permissions schema
		/// </summary>
		public const string SCHEMA_PERMISSIONS = "SYSTEM.PERMISSIONS";

		/// <summary>
		/// Name of the publication articles schema
		/// </summary>
		public const string SCHEMA_PUBLICATION_ARTICLES = "SYSTEM.PUBLICATIONARTICLES";

		/// <summary>
		/// Name of the publications schema.
		/// </summary>
		public const string SCHEMA_PUBLICATIONS = "SYSTEM.PUBLICATIONS";

		/// <summary>
		/// Name of the relations schema
		/// </summary>
		public const string SCHEMA_RELATIONS = "SYSTEM.RELATIONS";

		/// <summary>
		/// Stored Procedure
		/// </summary>
		public const string SCHEMA_STOREDPROCEDURES = "SYSTEM.STOREDPROCEDURES";

		/// <summary>
		/// Name of the subscriptions schema.
		/// </summary>
		public const string SCHEMA_SUBSCRIPTIONS = "SYSTEM.SUBSCRIPTIONS";

		/// <summary>
		/// System Procedure
		/// </summary>
		public const string SCHEMA_SYSTEMPROCEDURES = "SYSTEM.SYSTEMPROCEDURES";

		/// <summary>
		/// TABLEs
		/// </summary>        
		public const string SCHEMA_TABLES = "SYSTEM.TABLES";

		/// <summary>
		/// TRIGGERS
		/// </summary>
		public const string SCHEMA_TRIGGERS = "SYSTEM.TRIGGERS";

		/// <summary>
		/// Name of the usergroupmembers schema
		/// </summary>
		public const string SCHEMA_USERGROUPMEMBERS = "SYSTEM.USERGROUPMEMBERS";

		/// <summary>
		/// Name of the usergroups schema
		/// </summary>
		public const string SCHEMA_USERGROUPS = "SYSTEM.USERGROUPS";

		/// <summary>
		/// Name of the users schema
		/// </summary>
		public const string SCHEMA_USERS = "SYSTEM.USERS";

		/// <summary>
		/// VIEWS
		/// </summary>        
		public const string SCHEMA_VIEWS = "SYSTEM.VIEWS";

		/// <summary>
		/// SP_MODIFYTABLEPROPERTY
		/// </summary>
		public const string SPModifyTableProperties = "SP_MODIFYTABLEPROPERTY";

		/// <summary>
		/// SP_MODIFYFIELDPROPERTY
		/// </summary>
		public const string SPModifyFieldProperty = "SP_MODIFYFIELDPROPERTY";

		/// <summary>
		/// SP_MODIFYINDEXPROPERTY
		/// </summary>
		public const string SPModifyIndexProperty = "SP_MODIFYINDEXPROPERTY";

		/// <summary>
		/// SP_MODIFYLINK
		/// </summary>
		public const string SPModifyLink = "SP_MODIFYLINK";

		/// <summary>
		/// SP_MODIFYUSERPROPERTY
		/// </summary>
		public const string SPModifyUserProperty = "SP_MODIFYUSERPROPERTY";


		/// <summary>
		///  Required to enable table auto create.
		///  Valid Values: TRUE, FALSE, INHERIT
		/// </summary>
		public const string tblPropAutoCreate = "TABLE_AUTO_CREATE";

		/// <summary>
		/// Module property required to store a primary index tag. 
		/// This property powers the Advantage
		/// Sequential Record Manager (SRM) functionality used to
		/// implement clustered indexes in tables.
		/// </summary>
		public const String tblPropPrimaryKey = "TABLE_PRIMARY_KEY";

		/// <summary>
		/// pecifies the index, if any, that controls record order. 
		/// If you don't want to specify an index at connection or switch time
		/// use this property to designate which index to use by default.
		/// </summary>
		public const String tblPropDefaultIndex = "TABLE_DEFAULT_INDEX";

		/// <summary>
		/// Set this property to specify whether the rows of Advantage Table
		/// should be automatically encrypted when inserted into the table.
		/// Valid Values : TRUE, FALSE, INHERIT
		/// </summary>
		public const String tblPropEncrypted = "TABLE_ENCRYPTION";

		/// <summary>
		/// Determines the table's permission level. The table permission level 
		/// in effect overrides the general users' rights to this table.
		/// Valid Values : DBADMIN, ALLUSERS, ALLUSERSCREATE, INHERIT
		/// </summary>
		public const String tblPropPermissionLevel = "TABLE_PERMISSION_LEVEL";

		/// <summary>
		/// An integer number of bytes allocated to each memo field block
		/// for each row in the table. 
		/// </summary>
		public const String tblPropMemoBlockSize = "TABLE_MEMO_BLOCK_SIZE";

		/// <summary>
		/// Determines a table-level validation expression.
		/// If you enter a value for this property, 
		/// then every time you insert or update a record the result of this expression must evaluate to true.
		/// If not, then Advantage generates an error and the insert or update will fail.
		/// </summary>
		public const String tblPropValidationExpression = "TABLE_VALIDATION_EXPR";

		/// <summary>
		/// Determines the message displayed if the table validation expression fails.
		/// </summary>
		public const String tblPropValidationMessage = "TABLE_VALIDATION_MSG";

		/// <summary>
		/// Use this property to add some ancillary information about a table.
		/// This information is merely a character string designed to provide 
		/// some additional information about a table – it is not validated by Advantage.
		/// </summary>
		public const String tblPropDescription = "COMMENT";

		/// <summary>
		/// Determine whether triggers for a table are disabled. 
		/// There are times when you may temporarily want to disable table or field triggers. 
		/// This property provides that functionality.
		/// Valid Values : TRUE, FALSE
		/// </summary>
		public const string tblPropTriggersDisabled = "TRIGGERS_DISABLED";
		/*Module-Level Property Names for Fields*/

		/// <summary>
		/// Determine the minimum value of the field.
		/// If the value entered during an insert or update operation is less 
		/// than that specified by the property, then the insert or update will fail.
		/// </summary>
		public const string fldPropMinimumValue = "FIELD_MIN_VALUE";

		/// <summary>
		/// Determine the maximum value of the field.
		/// If a value greater than this property value is entered during 
		/// an insert or update operation the insert or update will fail.
		/// </summary>
		public const string fldPropMaximumValue = "FIELD_MAX_VALUE";

		/// <summary>
		///  Determine the default (initial) value of the field. 
		///  Any record long value is parsed and evaluated.
		/// </summary>
		public const string fldPropDefaultValue = "FIELD_DEFAULT_VALUE";

		/// <summary>
		/// Determine whether the field can have a null value.
		/// If the value entered is null and this property is false, the insert will fail.
		/// </summary>
		public const string fldPropNullValid = "FIELD_CAN_BE_NULL";

		/// <summary>
		/// Determine the message displayed if the field validation expression fails.
		/// </summary>
		public const string fldPropFailedValidationMessage = "FIELD_VALIDATION_MSG";

		/// <summary>
		/// Use this property to add some ancillary information about a field. 
		/// This information is merely a character string – not validated by Advantage.
		/// </summary>
		public const string fldPropDescription = "COMMENT"; 
		#endregion

		#region AdvantageAPI
		[System.Runtime.InteropServices.DllImport("ace32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		public static extern uint AdsConnect60(string pucServerPath,
	ushort usServerTypes,
	string pucUserName,
	string pucPassword,
	uint ulOptions,
	out uint phConnect);

		[System.Runtime.InteropServices.DllImport("ace32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		public static extern uint AdsDDGetPermissions(uint hAdminConn,
	string pucGrantee,
	ushort usObjectType,
	string pucObjectName,
	string pucParentName,
	ushort usGetInherited,
	uint ulPermissions);

		[System.Runtime.InteropServices.DllImport("ace32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		public static extern uint AdsDDCreateUser(uint hDictionary,
			string pucGroupName,
			string pucUserName,
			string pucPassword,
			string pucDescription);

		[System.Runtime.InteropServices.DllImport("ace32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		public static extern uint AdsSetServerType(
			UInt16 usServerOptions);
		#endregion




		#region Data type
		public string GetDataTypeString(string sDataTypeCode) {
			return AdDataType.DataTypeCollections[sDataTypeCode].ToString();
		}

		#endregion


		/// <summary>
		/// Opens its own connection for each call and returns the filled table. The connection is
		/// disposed when the method exits, whether or not an exception is thrown.
		/// </summary>
		public DataTable OpenTable(string commandText, string connectionstring, string tableName = null) {
			using (AdsConnection oConn = new AdsConnection(connectionstring)) {
				try {
					oConn.Open();

					using (AdsCommand oCmd = new AdsCommand(commandText, oConn)) {
						using (AdsDataAdapter adapter = new AdsDataAdapter(oCmd)) {
							DataSet ds = new DataSet();
							// Without a name supplied by the caller, a GUID is used as the table
							// name so the DataSet can still be indexed by name after Fill.
							tableName = !string.IsNullOrEmpty(tableName) ? tableName : Guid.NewGuid().ToString();
							adapter.Fill(ds, tableName);

							oConn.Close();

							return ds.Tables[tableName];
						}
					}
				} catch (Exception) {
					throw;
				} finally {

				}
			}
		}

		#region GetCreateTableStatement
		public string GetCreateTableStatement(DataTable dtColInfo, string sTableName) {
			if (dtColInfo == null) throw new Exception("Agurement Exception");
			StringBuilder toReturn = new StringBuilder();

			toReturn.Append("CREATE TABLE [" + sTableName + "]");
			toReturn.Append(" (");
			int iCount = 0;

			foreach (DataRow dr in dtColInfo.Rows) {
				if (iCount > 0) toReturn.Append(" ,");

				toReturn.Append(" [" + dr["NAME"].ToString().Trim() + "]");
				// The ?. guards only against a null value stored in the map. The indexer lookup of
				// an unknown FIELD_TYPE itself is not guarded.
				toReturn.Append(" " + AdDataType.DataTypeCollections[dr["FIELD_TYPE"].ToString().Trim()]?.ToString());

				// DataTypeFormat "1" means the type takes a length, as in (n). "2" means it takes
				// both length and decimals, as in (n, d). Any other value adds no suffix.
				if (AdDataType.DataTypeFormat[dr["FIELD_TYPE"].ToString().Trim()].ToString() == "1") {
					toReturn.Append("(");
					toReturn.Append(dr["FIELD_LENGTH"].ToString().Trim());
					toReturn.Append(")");
				} else if (AdDataType.DataTypeFormat[dr["FIELD_TYPE"].ToString().Trim()].ToString() == "2") {
					toReturn.Append("(");
					toReturn.Append(dr["FIELD_LENGTH"].ToString().Trim());
					toReturn.Append(",");
					toReturn.Append(" " + dr["FIELD_DECIMAL"].ToString().Trim());
					toReturn.Append(")");
				}

				iCount++;
			}

			toReturn.Append(")");
			// This check is always true, because the builder already holds the CREATE TABLE text.
			if (!string.IsNullOrEmpty(toReturn.ToString())) {
				toReturn.Append(";");
			}

			return toReturn.ToString();
		}

		public string GetDeleteTableStatement(string sTableName) {
			StringBuilder toReturn = new StringBuilder();

			toReturn.Append("DROP TABLE [" + sTableName + "]");
			toReturn.Append("; ");

			return toReturn.ToString();
		}

		public string GetCreateIndexStoreprocedureStatement(DataTable dtblIndexInfo) {
			StringBuilder toReturn = new StringBuilder();

			foreach (DataRow dr in dtblIndexInfo.Rows) {
				toReturn.Append("EXECUTE PROCEDURE sp_CreateIndex");
				toReturn.Append("(");
				toReturn.Append("'" + dr["PARENT"].ToString().Trim().ToUpper() + "'");
				toReturn.Append(",");
				toReturn.Append("'" + dr["INDEX_FILE_NAME"].ToString().Trim().ToUpper() + "'");
				toReturn.Append(",");
				toReturn.Append("'" + dr["NAME"].ToString().Trim().ToUpper() + "'");
				toReturn.Append(",");
				// The index name is passed as the tag name, and INDEX_EXPRESSION as the key
				// expression.
				toReturn.Append("'" + dr["INDEX_EXPRESSION"].ToString().Trim().ToUpper() + "'");
				toReturn.Append(",");
				toReturn.Append("'" + dr["INDEX_CONDITION"].ToString().Trim().ToUpper() + "'");
				toReturn.Append(",");
				// INDEX_OPTIONS is written without quotes because it is a numeric argument. The
				// other arguments are quoted and upper-cased.
				toReturn.Append(dr["INDEX_OPTIONS"].ToString().Trim().ToUpper());
				toReturn.Append(",");
				toReturn.Append("512");
				toReturn.Append("); ");
			}
			return toReturn.ToString();
		}

		public string GetCreateSqlIndexStatement(DataRow drIndex) {

			// INDEX_EXPRESSION is a ';'-separated column list. Split always returns at least one
			// element, so Any() is always true and the list is always rebuilt. For example, "A;B"
			// becomes "A ASC, B ASC".
			string[] columnExpressions = drIndex["INDEX_EXPRESSION"].ToString().Trim().Split(';');
			//gen indexExpression
			string indexExpression = drIndex["INDEX_EXPRESSION"].ToString().Trim();
			if (columnExpressions.Any())
			{
				indexExpression = "";
				foreach (string column in columnExpressions)
				{
					if (string.IsNullOrEmpty(indexExpression))
						indexExpression = column + " ASC";
					else
						indexExpression += ", " + column + " ASC";
				}
			}


			//-- Run below sql command to create each index
			StringBuilder toReturn = new StringBuilder();

			// The existence test matches on the index name within the parent table only.
			toReturn.Append("IF NOT EXISTS (SELECT name FROM sysindexes WHERE name = '" + drIndex["NAME"].ToString().Trim() + "' AND id = OBJECT_ID(N'[dbo].[" + drIndex["PARENT"].ToString().Trim() + "]')) BEGIN ");
			toReturn.Append(" CREATE NONCLUSTERED INDEX [" + drIndex["NAME"].ToString().Trim() + "] ON [dbo].[" + drIndex["PARENT"].ToString().Trim() + "] ( ");
			toReturn.Append(indexExpression);
			toReturn.Append(" )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]; ");
			toReturn.Append("END;");

			return toReturn.ToString();
		}

		public string GetCreateIndexStatement(DataRow drIndex) {
			StringBuilder toReturn = new StringBuilder();

			toReturn.Append("IF NOT EXISTS ");
			// PARENT is compared without regard to case, but NAME is compared exactly as stored.
			toReturn.Append("(SELECT * FROM SYSTEM.INDEXES WHERE UPPER(PARENT) = UPPER('");
			toReturn.Append(drIndex["PARENT"].ToString().Trim());
			toReturn.Append("') and NAME = '");
			toReturn.Append(drIndex["NAME"].ToString().Trim());
			toReturn.Append("') ");

			toReturn.Append("THEN CREATE INDEX [");
			toReturn.Append(drIndex["NAME"].ToString().Trim());
			toReturn.Append("] ON [");
			toReturn.Append(drIndex["PARENT"].ToString().Trim());
			toReturn.Append("] ([");
			// Each column in the ';'-separated list gets its own brackets. For example, "A;B"
			// becomes "[A],[B]".
			toReturn.Append(drIndex["INDEX_EXPRESSION"].ToString().Trim().Replace(";", "],["));
			toReturn.Append("]); END IF;");

			return toReturn.ToString();
		}
		#endregion

		#region GetCreateColumn

		/// <summary>
		/// Generate SQL script to test whether if specific field exists.
		/// if not exists, run create table script
		/// </summary>
		/// <param name="dtTableInfo"></param>
		/// <param name="bIsMsSql"></param>
		/// <param name="isAutoIncColOnly"></param>
		/// <returns></returns>
		public string GetCheckCreateTableStatement(DataTable dtTableInfo, bool bIsMsSql, bool isAutoIncColOnly) {
			// A null or empty table returns an empty script. The table name is taken from the
			// PARENT column of the first row, so every row is expected to belong to that same
			// table.
			if (dtTableInfo == null || dtTableInfo.Rows.Count < 1) return string.Empty;
			string sTableName = dtTableInfo.Rows[0]["PARENT"].ToString().Trim().ToUpper();

			// This check can never fire, because the same condition already returned at the top of
			// the method.
			if (dtTableInfo == null || !(dtTableInfo.Rows.Count > 0)) throw new Exception("Argument exception for GetCreateColumn");
			StringBuilder toReturn = new StringBuilder();

			toReturn.Append("CREATE TABLE");
			toReturn.Append(" ");
			toReturn.Append("[" + sTableName + "](");
			toReturn.Append(" ");

			// FIELD_TYPE '15' is the type code that marks a sequence field. When one exists,
			// isAutoIncColOnly keeps only those columns.
			DataRow[] seqFields = dtTableInfo.Select("FIELD_TYPE = '15'");

			bool containsSequence = false;
			if (seqFields.Any()) {
				//table contains sequence field
				containsSequence = true;
			}

			int iCount = 0;
			// When isAutoIncColOnly is set and there is no type-15 field, only the first row is
			// emitted. If there are type-15 fields, every other column is skipped. iCount counts
			// only the columns actually written, so the comma separator stays correct after a
			// skip.
			foreach (DataRow dr in dtTableInfo.Rows) {
				if (isAutoIncColOnly) {
					if (containsSequence) {
						if (!dr["FIELD_TYPE"].ToString().Trim().Equals("15")) {
							continue;
						}
					} else {
						//only the first colum will be accepted
						if (iCount > 0) {
							break;
						}
					}
				}

				if (iCount > 0) {
					toReturn.Append(",\r");
				}

				// For SQL Server an AUTOINC column is written directly as an INT identity primary
				// key. Length formatting and the later replacements still run on that text.
				if (bIsMsSql && AdDataType.DataTypeCollections[dr["FIELD_TYPE"].ToString().Trim()].ToString() == "AUTOINC") {
					toReturn.Append("[" + dr["NAME"].ToString().Trim() + "] INT PRIMARY KEY IDENTITY");
				} else {
					toReturn.Append("[" + dr["NAME"].ToString().Trim() + "]");
					toReturn.Append(" " + AdDataType.DataTypeCollections[dr["FIELD_TYPE"].ToString().Trim()]?.ToString());
				}

                iCount++;

				#region field_len & field_dec
				//Field Length
				if (AdDataType.DataTypeFormat[dr["FIELD_TYPE"].ToString().Trim()].ToString() == "1") {
					toReturn.Append("(");
					toReturn.Append(dr["FIELD_LENGTH"].ToString().Trim());
					toReturn.Append(")");
				} else if (AdDataType.DataTypeFormat[dr["FIELD_TYPE"].ToString().Trim()].ToString() == "2") {
					toReturn.Append("(");
					toReturn.Append(dr["FIELD_LENGTH"].ToString().Trim());
					toReturn.Append(",");
					toReturn.Append(" " + dr["FIELD_DECIMAL"].ToString().Trim());
					toReturn.Append(")");
				}
				#endregion

				#region FIELD_DEFAULT_VALUE
				if (!string.IsNullOrEmpty(dr[fldPropDefaultValue].ToString().Trim())) {
					toReturn.Append(" DEFAULT");
					toReturn.Append(" ");
					toReturn.Append("'" + dr[fldPropDefaultValue].ToString().Trim().Replace("'", "''") + "'");
					toReturn.Append(" ");
				}

				//Field_Min_Value:parameter Is Not optional And must Not be NULL
				if (!string.IsNullOrEmpty(dr[fldPropMinimumValue].ToString().Trim())) {


					toReturn.Append("CONSTRAINT MINIMUM");
					toReturn.Append(" ");
					toReturn.Append("'" + dr[fldPropMinimumValue].ToString().Trim() + "'");
					toReturn.Append(" ");
				}
				if (!string.IsNullOrEmpty(dr[fldPropMaximumValue].ToString().Trim())) {

					toReturn.Append("CONSTRAINT MAXIMUM");
					toReturn.Append(" ");
					toReturn.Append("'" + dr[fldPropMaximumValue].ToString().Trim() + "'");
					toReturn.Append(" ");
				}

				//Field_Can_Be_Null :Parameter Is Not optional And must Not be NULL
				if (!string.IsNullOrEmpty(dr[fldPropNullValid].ToString().Trim())) {
					// Convert.ToBoolean accepts only "True" or "False", in any case. Any other
					// non-empty value, such as "1", throws a FormatException.
					if (!Convert.ToBoolean(dr[fldPropNullValid].ToString().Trim()))
						toReturn.Append("CONSTRAINT NOT NULL ");
				}
				//Field_Validation_Msg:Parameter Is Not optional And must Not be NULL
				if (!string.IsNullOrEmpty(dr[fldPropFailedValidationMessage].ToString().Trim())) {

					toReturn.Append("CONSTRAINT error message");
					toReturn.Append(" ");
					toReturn.Append("'" + dr[fldPropFailedValidationMessage].ToString().Trim().Replace("'", "''") + "'");
					toReturn.Append(" ");
				}
                #endregion
            }

			toReturn.Append(");");

			if (bIsMsSql) {
			} else {
				// For Advantage targets, all four DML rights on the new table are always granted
				// to the TIMESPAY8 user, whatever permissions the source table had.
				toReturn.Append("GRANT SELECT ON " + sTableName + " TO TIMESPAY8;");
				toReturn.Append("GRANT INSERT ON " + sTableName + " TO TIMESPAY8;");
				toReturn.Append("GRANT UPDATE ON " + sTableName + " TO TIMESPAY8;");
				toReturn.Append("GRANT DELETE ON " + sTableName + " TO TIMESPAY8;");
			}

			string sReturn = toReturn.ToString();

			if (bIsMsSql) {
				// Each replacement upper-cases the whole script, names and default values
				// included. After the first match the T-SQL text is entirely upper case.
				if (sReturn.ToUpper().IndexOf(" CHARACTER") > 0) sReturn = sReturn.ToUpper().Replace(" CHARACTER", " NCHAR");
				// These replacements run in sequence on the whole upper-cased script. " DATE"
				// becomes " DATETIME", and the next step then turns its " TIME" part into "
				// DATETIME" again, giving " DATEDATETIME".
				if (sReturn.ToUpper().IndexOf(" DATE") > 0) sReturn = sReturn.ToUpper().Replace(" DATE", " DATETIME");
				if (sReturn.ToUpper().IndexOf(" TIME") > 0) sReturn = sReturn.ToUpper().Replace(" TIMESTAMP", " DATETIME").Replace(" TIME", " DATETIME");
				if (sReturn.ToUpper().IndexOf(" INTEGER") > 0) sReturn = sReturn.ToUpper().Replace(" INTEGER", " INT");
				if (sReturn.ToUpper().IndexOf(" SHORT") > 0) sReturn = sReturn.ToUpper().Replace(" SHORT", " INT");
				if (sReturn.ToUpper().IndexOf(" CURDOUBLE") > 0) sReturn = sReturn.ToUpper().Replace(" CURDOUBLE", " FLOAT");
				if (sReturn.ToUpper().IndexOf(" DOUBLE") > 0) sReturn = sReturn.ToUpper().Replace(" DOUBLE", " FLOAT");

				// " AUTOINC" can only be left here when isAutoIncColOnly or the type lookup did
				// not produce the inline IDENTITY form. The replacement adds NOT NULL, but it does
				// not add PRIMARY KEY.
				if (sReturn.ToUpper().IndexOf(" AUTOINC") > 0) sReturn = sReturn.ToUpper().Replace(" AUTOINC", " [int] IDENTITY(1,1) NOT NULL");
				if (sReturn.ToUpper().IndexOf(" LOGICAL") > 0) sReturn = sReturn.ToUpper().Replace(" LOGICAL", " BIT");
				if (sReturn.ToUpper().IndexOf(" MEMO") > 0) sReturn = sReturn.ToUpper().Replace(" MEMO", " [NVARCHAR](MAX)");
				// Removes " COLUMN" preceded by a space from the upper-cased script. Bracketed
				// table and column names are left intact.
				if (sReturn.ToUpper().IndexOf(" COLUMN") > 0) sReturn = sReturn.ToUpper().Replace(" COLUMN", "");
				// Runs after the " MEMO" replacement, so an NMEMO column arrives here already
				// rewritten; this step only matches when "NMEMO" appears without a leading space.
				if (sReturn.ToUpper().IndexOf("NMEMO") > 0) sReturn = sReturn.ToUpper().Replace("NMEMO", " [NVARCHAR](MAX)");	// this could be a problem as saving in database
				if (sReturn.ToUpper().IndexOf(" NVARCHAR") > 0) sReturn = sReturn.ToUpper().Replace(" NVARCHAR", " NVARCHAR");
				if (sReturn.ToUpper().IndexOf(" BLOB") > 0) sReturn = sReturn.ToUpper().Replace(" BLOB", " IMAGE");

				// Line breaks are stripped so that the IF NOT EXISTS guard and the CREATE TABLE
				// that follows form one statement. The ",\r" separators between columns then
				// become plain commas.
				sReturn = "IF NOT EXISTS (SELECT * FROM SYS.TABLES WHERE NAME = N'" + sTableName + "') " + sReturn.Replace("\r", "").Replace("\n", "");
			} else {
				// Advantage SQL needs THEN … END IF around the guarded CREATE and GRANT
				// statements. Without it the CREATE would run even when the table already exists.
				sReturn = "IF NOT EXISTS (SELECT * FROM SYSTEM.TABLES WHERE NAME = '" + sTableName + "') THEN " + sReturn.Replace("\r", "").Replace("\n", "") + " END IF;";
			}

			return sReturn;
		}

		public string GetCheckCreateColumnStatement(DataRow drColInfo, bool bIsMSSql) {
			string sTableName = drColInfo["PARENT"].ToString().Trim().ToUpper();
			string sColumnName = drColInfo["NAME"].ToString().Trim().ToUpper();

			// The ALTER statement is built here but not used in the returned script.
			string createColScript = GetCreateColumStatement(drColInfo, bIsMSSql);
			string alterColScript = GetAlterColumStatement(drColInfo);

			string r_checkScript;
			if (bIsMSSql) {
				// The check and the ADD statement are joined into one line, so the IF applies to
				// the whole ALTER TABLE.
				r_checkScript = "IF NOT EXISTS (SELECT * FROM SYS.COLUMNS WHERE OBJECT_ID = OBJECT_ID(N'" + sTableName + "') AND NAME = N'" + sColumnName + "') " + createColScript.Replace("\r", "").Replace("\n", "");
			} else {
				r_checkScript = "IF NOT EXISTS (SELECT * FROM SYSTEM.COLUMNS WHERE PARENT = '" + sTableName + "' and Name = '" + sColumnName + "') THEN " + createColScript.Replace("\r", "").Replace("\n", "") + " END IF;";
			}

			return r_checkScript;
		}


		public string GetCreateColumStatement(DataRow drColInfo, bool bIsMsSQL) {
			if (drColInfo == null) throw new Exception("Argument exception for GetCreateColumn");
			StringBuilder toReturn = new StringBuilder();

			toReturn.Append("ALTER TABLE");
			toReturn.Append(" ");
			toReturn.Append("[" + drColInfo["PARENT"].ToString().Trim() + "]");
			toReturn.Append(" \r\n\t");
			toReturn.Append("ADD COLUMN");
			toReturn.Append(" ");

			if (bIsMsSQL && AdDataType.DataTypeCollections[drColInfo["FIELD_TYPE"].ToString().Trim()].ToString() == "AUTOINC") {
				toReturn.Append("[" + drColInfo["NAME"].ToString().Trim() + "] INT PRIMARY KEY IDENTITY");
			} else {
				toReturn.Append("[" + drColInfo["NAME"].ToString().Trim() + "]");
				string sDataTypeName = AdDataType.DataTypeCollections[drColInfo["FIELD_TYPE"].ToString().Trim()].ToString();
				if (bIsMsSQL) {
					if (sDataTypeName.Trim().Equals("BLOB"))
						sDataTypeName = "varbinary(MAX)";
				}
				toReturn.Append(" " + sDataTypeName);
			}
			//Field Length
			if (AdDataType.DataTypeFormat[drColInfo["FIELD_TYPE"].ToString().Trim()].ToString() == "1") {
				toReturn.Append("(");
				toReturn.Append(drColInfo["FIELD_LENGTH"].ToString().Trim());
				toReturn.Append(")");
			} else if (AdDataType.DataTypeFormat[drColInfo["FIELD_TYPE"].ToString().Trim()].ToString() == "2") {
				toReturn.Append("(");
				toReturn.Append(drColInfo["FIELD_LENGTH"].ToString().Trim());
				toReturn.Append(",");
				toReturn.Append(" " + drColInfo["FIELD_DECIMAL"].ToString().Trim());
				toReturn.Append(")");
			}

			#region FIELD_DEFAULT_VALUE
			if (!string.IsNullOrEmpty(drColInfo[fldPropDefaultValue].ToString().Trim())) {
				toReturn.Append(" DEFAULT");
				toReturn.Append(" ");
				toReturn.Append("'" + drColInfo[fldPropDefaultValue].ToString().Trim().Replace("'", "''") + "'");
				toReturn.Append(" ");
			}

			//Field_Min_Value:parameter Is Not optional And must Not be NULL
			if (!string.IsNullOrEmpty(drColInfo[fldPropMinimumValue].ToString().Trim())) {


				toReturn.Append("CONSTRAINT MINIMUM");
				toReturn.Append(" ");
				toReturn.Append("'" + drColInfo[fldPropMinimumValue].ToString().Trim() + "'");
				toReturn.Append(" ");
			}
			if (!string.IsNullOrEmpty(drColInfo[fldPropMaximumValue].ToString().Trim())) {

				toReturn.Append("CONSTRAINT MAXIMUM");
				toReturn.Append(" ");
				toReturn.Append("'" + drColInfo[fldPropMaximumValue].ToString().Trim() + "'");
				toReturn.Append(" ");
			}

			//Field_Can_Be_Null :Parameter Is Not optional And must Not be NULL
			if (!string.IsNullOrEmpty(drColInfo[fldPropNullValid].ToString().Trim())) {
				if (!Convert.ToBoolean(drColInfo[fldPropNullValid].ToString().Trim()))
					toReturn.Append("CONSTRAINT NOT NULL ");
			}
			//Field_Validation_Msg:Parameter Is Not optional And must Not be NULL
			if (!string.IsNullOrEmpty(drColInfo[fldPropFailedValidationMessage].ToString().Trim())) {

				toReturn.Append("CONSTRAINT error message");
				toReturn.Append(" ");
				toReturn.Append("'" + drColInfo[fldPropFailedValidationMessage].ToString().Trim().Replace("'", "''") + "'");
				toReturn.Append(" ");
			}
            #endregion

            toReturn.Append("; \r\n\n");
			string sReturn = toReturn.ToString();

			if (bIsMsSQL) {
				// Only the first matching type in this else-if chain is rewritten, because the
				// statement holds a single column type. Order matters: " TIMESTAMP" and "
				// DATETIME" must be tested before " DATE" and " TIME", or they would be matched by
				// the shorter type names.
				if (sReturn.ToUpper().IndexOf(" CHARACTER") > 0) sReturn = sReturn.ToUpper().Replace(" CHARACTER", " NCHAR");
				else if (sReturn.ToUpper().IndexOf(" CICHAR") > 0) sReturn = sReturn.ToUpper().Replace(" CICHAR", " CHAR");
				else if (sReturn.ToUpper().IndexOf(" TIMESTAMP") > 0) sReturn = sReturn.ToUpper().Replace(" TIMESTAMP", " DATETIME");
				else if (sReturn.ToUpper().IndexOf(" DATETIME") > 0) sReturn = sReturn.ToUpper();
				else if (sReturn.ToUpper().IndexOf(" DATE") > 0) sReturn = sReturn.ToUpper();
				else if (sReturn.ToUpper().IndexOf(" TIME") > 0) sReturn = sReturn.ToUpper().Replace(" TIME", " [TIME](7)");
				else if (sReturn.ToUpper().IndexOf(" INTEGER") > 0) sReturn = sReturn.ToUpper().Replace(" INTEGER", " INT");
				else if (sReturn.ToUpper().IndexOf(" SHORT") > 0) sReturn = sReturn.ToUpper().Replace(" SHORT", " INT");
				else if (sReturn.ToUpper().IndexOf(" CURDOUBLE") > 0) sReturn = sReturn.ToUpper().Replace(" CURDOUBLE", " FLOAT");
				else if (sReturn.ToUpper().IndexOf(" REAL") > 0) sReturn = sReturn.ToUpper().Replace(" REAL", " FLOAT");
				else if (sReturn.ToUpper().IndexOf(" DOUBLE") > 0) sReturn = sReturn.ToUpper().Replace(" DOUBLE", " FLOAT");

				// Reached only when the type lookup did not already yield the INT PRIMARY KEY
				// IDENTITY form at the top of the method.
				if (sReturn.ToUpper().IndexOf(" AUTOINC") > 0) sReturn = sReturn.ToUpper().Replace(" AUTOINC", " INT");
				if (sReturn.ToUpper().IndexOf(" LOGICAL") > 0) sReturn = sReturn.ToUpper().Replace(" LOGICAL", " BIT");
				if (sReturn.ToUpper().IndexOf(" MEMO") > 0) sReturn = sReturn.ToUpper().Replace(" MEMO", " [NVARCHAR](MAX)");
				// The leading space keeps this from removing "COLUMN" inside bracketed names. It
				// drops the Advantage "ADD COLUMN" keyword, which T-SQL ALTER TABLE ADD does not
				// accept.
				if (sReturn.ToUpper().IndexOf(" COLUMN") > 0) sReturn = sReturn.ToUpper().Replace(" COLUMN", "");
				if (sReturn.ToUpper().IndexOf(" NMEMO") > 0) sReturn = sReturn.ToUpper().Replace(" NMEMO", " [NVARCHAR](MAX)");    // this could be a problem as saving in database
				if (sReturn.ToUpper().IndexOf(" NVARCHAR") > 0) sReturn = sReturn.ToUpper().Replace(" NVARCHAR", " NVARCHAR");
			}

			return sReturn;
		}

		public string GetAlterColumStatement(DataRow drColInfo) {
			if (drColInfo == null) throw new Exception("Argument exception for GetCreateColumn");

			string sReturn = string.Empty;
			StringBuilder toReturn = new StringBuilder();

			toReturn.Append("ALTER TABLE");
			toReturn.Append(" ");
			toReturn.Append("[" + drColInfo["PARENT"].ToString().Trim() + "]");
			toReturn.Append(" \r\n\t");
			toReturn.Append("ALTER COLUMN");
			toReturn.Append(" ");
			toReturn.Append("[" + drColInfo["NAME"].ToString().Trim() + "]");
			toReturn.Append(" ");
			// The column name is appended twice. The result has the form ALTER COLUMN [X] [X]
			// type.
			toReturn.Append("[" + drColInfo["NAME"].ToString().Trim() + "]");

			toReturn.Append(" " + AdDataType.DataTypeCollections[drColInfo["FIELD_TYPE"].ToString().Trim()]?.ToString());
			//Field Length
			if (AdDataType.DataTypeFormat[drColInfo["FIELD_TYPE"].ToString().Trim()].ToString() == "1") {
				toReturn.Append("(");
				toReturn.Append(drColInfo["FIELD_LENGTH"].ToString().Trim());
				toReturn.Append(") ");
			} else if (AdDataType.DataTypeFormat[drColInfo["FIELD_TYPE"].ToString().Trim()].ToString() == "2") {
				toReturn.Append("(");
				toReturn.Append(drColInfo["FIELD_LENGTH"].ToString().Trim());
				toReturn.Append(",");
				toReturn.Append(" " + drColInfo["FIELD_DECIMAL"].ToString().Trim());
				toReturn.Append(") ");
			}

			#region FIELD_DEFAULT_VALUE
			if (!string.IsNullOrEmpty(drColInfo[fldPropDefaultValue].ToString().Trim())) {
				toReturn.Append(" DEFAULT");
				toReturn.Append(" ");
				toReturn.Append("'" + drColInfo[fldPropDefaultValue].ToString().Trim().Replace("'", "''") + "'");
				toReturn.Append(" ");
			}

			//Field_Min_Value:parameter Is Not optional And must Not be NULL
			if (!string.IsNullOrEmpty(drColInfo[fldPropMinimumValue].ToString().Trim())) {


				toReturn.Append("CONSTRAINT MINIMUM");
				toReturn.Append(" ");
				toReturn.Append("'" + drColInfo[fldPropMinimumValue].ToString().Trim() + "'");
				toReturn.Append(" ");
			}
			if (!string.IsNullOrEmpty(drColInfo[fldPropMaximumValue].ToString().Trim())) {

				toReturn.Append("CONSTRAINT MAXIMUM");
				toReturn.Append(" ");
				toReturn.Append("'" + drColInfo[fldPropMaximumValue].ToString().Trim() + "'");
				toReturn.Append(" ");
			}

			//Field_Can_Be_Null :Parameter Is Not optional And must Not be NULL
			if (!string.IsNullOrEmpty(drColInfo[fldPropNullValid].ToString().Trim())) {
				if (!Convert.ToBoolean(drColInfo[fldPropNullValid].ToString().Trim()))
					toReturn.Append("CONSTRAINT NOT NULL \r\n");
			}
			//Field_Validation_Msg:Parameter Is Not optional And must Not be NULL
			if (!string.IsNullOrEmpty(drColInfo[fldPropFailedValidationMessage].ToString().Trim())) {

				toReturn.Append("CONSTRAINT error message");
				toReturn.Append(" ");
				toReturn.Append("'" + drColInfo[fldPropFailedValidationMessage].ToString().Trim().Replace("'", "''") + "'");
				toReturn.Append(" ");
			}
            #endregion

            toReturn.Append(";\r\n");
			return toReturn.ToString();

		}



		#endregion

		#region SP & Function & View

		public string GetManageSPStatement(DataRow drSPInfo, string sMode) {
			if (drSPInfo == null) throw new Exception("Argument exception for GetCreateColumn");
			StringBuilder toReturn = new StringBuilder();

			/* Mode
				 * 0 : Create
				 * 1 : Drop and create
				 */

			if (sMode == "1") {
				toReturn.Append("DROP PROCEDURE");
				toReturn.Append(" ");
				toReturn.Append(drSPInfo["NAME"].ToString().Trim());
				toReturn.Append("; ");
			}

			toReturn.Append("CREATE PROCEDURE");
			toReturn.Append(" ");
			toReturn.Append(drSPInfo["NAME"].ToString().Trim());
			toReturn.Append(" ");

			#region PROC_INPUT
			toReturn.Append("(");
			if (!string.IsNullOrEmpty(drSPInfo["PROC_INPUT"].ToString().Trim())) {
				string[] sTmp = drSPInfo["PROC_INPUT"].ToString().Trim().Split(';');
				for (int i = 0; i < sTmp.Length; i++) {
					// A comma is written only before a non-empty parameter after the first one. A
					// trailing ';' in PROC_INPUT therefore adds no extra comma.
					if (i > 0 && !string.IsNullOrEmpty(sTmp[i])) toReturn.Append(", ");
					if (!string.IsNullOrEmpty(sTmp[i])) {
						// Each parameter is "name,type[,length]". Parts beyond the third are
						// ignored. For example, "P1,Character,10" becomes "P1 CHAR(10)".
						string[] inParm = sTmp[i].ToString().Split(',');
						for (int j = 0; j < inParm.Length; j++) {
							if (j == 0) {
								toReturn.Append(inParm[j]);
								toReturn.Append(" ");
							} else if (j == 1) {
								toReturn.Append(inParm[j].ToUpper().Replace("CHARACTER", "CHAR"));
							} else if (j == 2) {
								toReturn.Append("(");
								toReturn.Append(inParm[j]);
								toReturn.Append(")");
							}
						}
					}
				}
			}
			#endregion

			#region PROC_OUTPUT
			// A comma separates the outputs from any earlier parameter and from each other.
			if (!string.IsNullOrEmpty(drSPInfo["PROC_OUTPUT"].ToString().Trim())) {
				string[] sTmp = drSPInfo["PROC_OUTPUT"].ToString().Trim().Split(';');
				for (int i = 0; i < sTmp.Length; i++) {
					if (!string.IsNullOrEmpty(sTmp[i]) && toReturn[toReturn.Length - 1] != '(') toReturn.Append(", ");
					string[] inParm = sTmp[i].Split(',');
					for (int j = 0; j < inParm.Length; j++) {
						// Each part is appended by position: name, type, then an optional length.
						if (j == 0) {
							toReturn.Append(inParm[j]);
							toReturn.Append(" ");
						} else if (j == 1) {
							toReturn.Append(inParm[j].ToUpper().Replace("CHARACTER", "CHAR"));
							// OUTPUT is added after the type only when there is no length part.
							// When there is a length, it is added after the length.
							if (inParm.Length == 2) toReturn.Append(" OUTPUT ");
						} else if (j == 2) {
							toReturn.Append("(");
							toReturn.Append(inParm[j]);
							toReturn.Append(") ");
							toReturn.Append("OUTPUT ");
						}
					}
				}
			}

			toReturn.Append(")");
			toReturn.Append(" ");
			#endregion

			#region ADVANTAGE_SP_DLL
			if (!string.IsNullOrEmpty(drSPInfo["PROC_DLL_FUNCTION_NAME"].ToString().Trim())) {
				toReturn.Append("FUNCTION");
				toReturn.Append(" ");

				toReturn.Append(drSPInfo["PROC_DLL_FUNCTION_NAME"].ToString().Trim());
				toReturn.Append(" ");
				toReturn.Append("IN");
				toReturn.Append(" ");
				toReturn.Append("COMLIBRARY");
				toReturn.Append(" ");
				toReturn.Append("\"");
				toReturn.Append(drSPInfo["PROC_DLL_NAME"].ToString().Trim());
				toReturn.Append("\";");
			}
			#endregion

			#region SQL_SCRIPT
			if (!string.IsNullOrEmpty(drSPInfo["SQL_SCRIPT"].ToString().Trim())) {
				toReturn.Append("BEGIN");
				toReturn.Append(" ");
				toReturn.Append(drSPInfo["SQL_SCRIPT"].ToString().Trim());
				// The ';' terminator is added only when the script contains no ';' anywhere. A
				// script with an inner ';' but none at the end is left without one.
				toReturn.Append(drSPInfo["SQL_SCRIPT"].ToString().Trim().Contains(";") ? "" : ";");  // add ';' to end of script
				toReturn.Append(" ");
				toReturn.Append("END");
			}
			#endregion

			return toReturn.ToString();
		}

		public string GetManageFunctionStatement(DataRow drSPInfo, string sMode) {
			if (drSPInfo == null) throw new Exception("Argument exception for GetCreateColumn");
			StringBuilder toReturn = new StringBuilder();

			// Always returns an empty string for any non-null row.
			return toReturn.ToString();
		}

		public string GetManageViewStatement(DataRow drFunInfo, string sMode) {
			if (drFunInfo == null) throw new Exception("Argument exception for GetCreateColumn");
			StringBuilder toReturn = new StringBuilder();

			/* Mode
				 * 0 : Create
				 * 1 : Drop and create
				 */

			if (sMode == "1") {
				toReturn.Append("DROP VIEW");
				toReturn.Append(" ");
				toReturn.Append(drFunInfo["NAME"].ToString().Trim());
				toReturn.Append("; ");
			}

			toReturn.Append("CREATE VIEW");
			toReturn.Append(" ");
			toReturn.Append(drFunInfo["NAME"].ToString().Trim());

			if (!string.IsNullOrEmpty(drFunInfo["VIEW_STMT"].ToString().Trim())) {
				toReturn.Append(" ");
				toReturn.Append("AS");
				toReturn.Append(" ");
				toReturn.Append(drFunInfo["VIEW_STMT"].ToString().Trim());
				// The same rule applies as for procedure scripts: the ';' is added only if the
				// view text contains none at all.
				toReturn.Append(drFunInfo["VIEW_STMT"].ToString().Trim().Contains(";") ? "" : ";");  // add ';' to end of script
			}

			return toReturn.ToString();
		}

		#endregion

		#region SP_MODIFYTABLEPROPERTY

		//-------------------------------------------------------------------------------
		//[1]- GetSPModifyTblPropertiesStatement
		//[2]- GetSPModifyTblPropertiesStatement
		//[3]- GetSPModifyFldPropertiesStatement
		//[4]- GetSPModifyFldPropertiesStatement

		/// <summary>
		/// Summary : ModifyTableProperty [1]
		/// </summary>
		public string GetSPModifyTblPropertiesStatement(DataRow drTblInfo, string sDefaultValue) {
			if (drTblInfo == null) throw new Exception("Argument exception for GetSPModifyTblPropertiesStatement");
			StringBuilder toReturn = new StringBuilder();

			if (!string.IsNullOrEmpty(drTblInfo[tblPropAutoCreate].ToString().Trim())) {

				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, tblPropAutoCreate, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drTblInfo[tblPropPrimaryKey].ToString().Trim())) {
				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, tblPropPrimaryKey, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drTblInfo[tblPropDefaultIndex].ToString().Trim())) {
				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, tblPropDefaultIndex, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drTblInfo[tblPropPermissionLevel].ToString().Trim())) {
				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, tblPropPermissionLevel, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drTblInfo[tblPropTriggersDisabled].ToString().Trim())) {
				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, tblPropTriggersDisabled, sDefaultValue));
			}
			// Encryption is emitted only when the value is TRUE, so FALSE and INHERIT values are
			// never copied.
			if (!string.IsNullOrEmpty(drTblInfo[tblPropEncrypted].ToString().Trim()) && drTblInfo[tblPropEncrypted].ToString().Trim().ToUpper() == "TRUE") {
				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, tblPropEncrypted, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drTblInfo[tblPropMemoBlockSize].ToString().Trim())) {
				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, tblPropMemoBlockSize, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drTblInfo[tblPropValidationExpression].ToString().Trim())) {
				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, tblPropValidationExpression, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drTblInfo[tblPropValidationMessage].ToString().Trim())) {
				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, tblPropValidationMessage, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drTblInfo["COMMENT"].ToString().Trim())) {
				toReturn.Append(GetSPModifyTblPropertiesStatement(drTblInfo, "COMMENT", sDefaultValue));
			}
			return toReturn.ToString();
		}


		/// <summary>
		/// Summary : ModifyTableProperty [2]
		/// </summary>
		public string GetSPModifyTblPropertiesStatement(DataRow drTblInfo, string sTblProperties, string sDefaultValue) {
			if (drTblInfo == null) throw new Exception("Agurement Exception");
			StringBuilder toReturn = new StringBuilder("EXECUTE PROCEDURE ");

			//sDefaultValue = if it accepts an empty value as a default value
			string sActuralValue = string.IsNullOrEmpty(sDefaultValue) ? drTblInfo[sTblProperties].ToString().Trim() : "";

			toReturn.Append(SPModifyTableProperties);
			toReturn.Append("(");
			toReturn.Append("'" + drTblInfo["NAME"].ToString().Trim() + "'");
			toReturn.Append(", ");
			toReturn.Append("'" + sTblProperties + "'");
			toReturn.Append(", ");
			toReturn.Append("'" + sActuralValue.Replace("'", "''") + "'");
			toReturn.Append(", ");
			// APPEND_FAIL and the "<name>fail" table are passed as the last two arguments of the
			// procedure. Both are built from the table NAME column.
			toReturn.Append("'APPEND_FAIL'");
			toReturn.Append(", ");
			toReturn.Append("'" + drTblInfo["NAME"].ToString().Trim() + "fail'");
			toReturn.Append(")");
			toReturn.Append(";");

			return toReturn.ToString();
		}


		/// <summary>
		/// Summary : SP_MODIFYFIELDPROPERTY [3]
		/// </summary>
		public string GetSPModifyFldPropertiesStatement(DataRow drFldInfo, string sDefaultValue) {
			if (drFldInfo == null) throw new Exception("Argument exception for GetSPModifyFldPropertiesStatement");

			StringBuilder toReturn = new StringBuilder("");
			if (!string.IsNullOrEmpty(drFldInfo[fldPropDefaultValue].ToString().Trim())) {
				toReturn.Append(GetSPModifyFldPropertiesStatement(drFldInfo, fldPropDefaultValue, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drFldInfo["COMMENT"].ToString().Trim())) {
				toReturn.Append(GetSPModifyFldPropertiesStatement(drFldInfo, "COMMENT", sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drFldInfo[fldPropFailedValidationMessage].ToString().Trim())) {
				toReturn.Append(GetSPModifyFldPropertiesStatement(drFldInfo, fldPropFailedValidationMessage, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drFldInfo[fldPropMaximumValue].ToString().Trim())) {
				toReturn.Append(GetSPModifyFldPropertiesStatement(drFldInfo, fldPropMaximumValue, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drFldInfo[fldPropMinimumValue].ToString().Trim())) {
				toReturn.Append(GetSPModifyFldPropertiesStatement(drFldInfo, fldPropMinimumValue, sDefaultValue));
			}
			if (!string.IsNullOrEmpty(drFldInfo[fldPropNullValid].ToString().Trim())) {
				toReturn.Append(GetSPModifyFldPropertiesStatement(drFldInfo, fldPropNullValid, sDefaultValue));
			}
			return toReturn.ToString();
		}


		/// <summary>
		/// Summary : SP_MODIFYFIELDPROPERTY [4]
		/// </summary>
		public string GetSPModifyFldPropertiesStatement(DataRow drFldInfo, string sFldProperties, string sDefaultValue) {
			if (drFldInfo == null) throw new Exception("Agurement Exception");
			StringBuilder toReturn = new StringBuilder("EXECUTE PROCEDURE ");

			//sDefaultValue = if it accepts an empty value as a default value
			string sActuralValue = string.IsNullOrEmpty(sDefaultValue) ? drFldInfo[sFldProperties].ToString().Trim() : "";

			toReturn.Append(SPModifyFieldProperty);
			toReturn.Append("(");
			toReturn.Append("'" + drFldInfo["PARENT"].ToString().Trim() + "'");
			toReturn.Append(", ");
			toReturn.Append("'" + drFldInfo["NAME"].ToString().Trim() + "'");
			toReturn.Append(", ");
			toReturn.Append("'" + sFldProperties + "'");
			toReturn.Append(", ");
			toReturn.Append("'" + sActuralValue.Replace("'", "''") + "'");
			toReturn.Append(", ");
			toReturn.Append("'APPEND_FAIL'");
			toReturn.Append(", ");
			toReturn.Append("'" + drFldInfo["NAME"].ToString().Trim() + "fail'");

			toReturn.Append(")");
			toReturn.Append(";");

			return toReturn.ToString();
		}

		#endregion

        #region GetPermissionStatement
        /// <summary>
        /// Sample
        /// GRANT SELECT ON AdData1DataClass TO ADMIN;
        /// GRANT UPDATE ON AdData1DataClass TO ADMIN;
        /// GRANT INSERT ON AdData1DataClass TO ADMIN;
        /// GRANT DELETE ON AdData1DataClass TO ADMIN;
        /// GRANT EXECUTE ON AdData1DataClass TO ADMIN;
        /// GRANT ACCESS ON AdData1DataClass TO ADMIN;
        /// GRANT INHERIT ON AdData1DataClass TO ADMIN;
        /// </summary>
        public string GetPermissionStatement(DataRow drGrantInfo) {
            if (drGrantInfo == null) throw new Exception("Agurement Exception");
            StringBuilder toReturn = new StringBuilder();

            string GRANT = "GRANT";
            string REVOKE = "REVOKE";
            string SYN_GRANT = string.Empty;
            string SYN_REVOKE = string.Empty;

            SYN_GRANT += " ON";
            SYN_GRANT += " " + drGrantInfo["NAME"].ToString().Trim();
            SYN_GRANT += " TO";
            SYN_GRANT += " " + drGrantInfo["GRANTEE"].ToString().Trim();
            SYN_GRANT += ";\r\n";

            SYN_REVOKE += " ON";
            SYN_REVOKE += " " + drGrantInfo["NAME"].ToString().Trim();
            SYN_REVOKE += " FROM";
            SYN_REVOKE += " " + drGrantInfo["GRANTEE"].ToString().Trim();
            SYN_REVOKE += ";\r\n";

            // A right code of "1" or "2" produces a GRANT, and "0" produces a REVOKE. Any other
            // value, including an empty one, emits nothing for that right.
            if (drGrantInfo["SELECT"].ToString().Trim() == "1" || drGrantInfo["SELECT"].ToString().Trim() == "2")
                toReturn.Append(GRANT + " SELECT " + SYN_GRANT);
            else if (drGrantInfo["SELECT"].ToString().Trim() == "0")
                toReturn.Append(REVOKE + " SELECT " + SYN_REVOKE);

            if (drGrantInfo["UPDATE"].ToString().Trim() == "1" || drGrantInfo["UPDATE"].ToString().Trim() == "2")
                toReturn.Append(GRANT + " UPDATE " + SYN_GRANT);
            else if (drGrantInfo["UPDATE"].ToString().Trim() == "0")
                toReturn.Append(REVOKE + " UPDATE " + SYN_REVOKE);

            if (drGrantInfo["INSERT"].ToString().Trim() == "1" || drGrantInfo["INSERT"].ToString().Trim() == "2")
                toReturn.Append(GRANT + " INSERT " + SYN_GRANT);
            else if (drGrantInfo["INSERT"].ToString().Trim() == "0")
                toReturn.Append(REVOKE + " INSERT " + SYN_REVOKE);

            if (drGrantInfo["DELETE"].ToString().Trim() == "1" || drGrantInfo["DELETE"].ToString().Trim() == "2")
                toReturn.Append(GRANT + " DELETE " + SYN_GRANT);
            else if (drGrantInfo["DELETE"].ToString().Trim() == "0")
                toReturn.Append(REVOKE + " DELETE " + SYN_REVOKE);

            if (drGrantInfo["EXECUTE"].ToString().Trim() == "1" || drGrantInfo["EXECUTE"].ToString().Trim() == "2")
                toReturn.Append(GRANT + " EXECUTE " + SYN_GRANT);
            else if (drGrantInfo["EXECUTE"].ToString().Trim() == "0")
                toReturn.Append(REVOKE + " EXECUTE " + SYN_REVOKE);

            if (drGrantInfo["ACCESS"].ToString().Trim() == "1" || drGrantInfo["ACCESS"].ToString().Trim() == "2")
                toReturn.Append(GRANT + " ACCESS " + SYN_GRANT);
            else if (drGrantInfo["ACCESS"].ToString().Trim() == "0")
                toReturn.Append(REVOKE + " ACCESS " + SYN_REVOKE);

            if (drGrantInfo["INHERIT"].ToString().Trim() == "1" || drGrantInfo["INHERIT"].ToString().Trim() == "2")
                toReturn.Append(GRANT + " INHERIT " + SYN_GRANT);
            else if (drGrantInfo["INHERIT"].ToString().Trim() == "0")
                toReturn.Append(REVOKE + " INHERIT " + SYN_REVOKE);

            return toReturn.ToString();
        }
        #endregion

        #region GetCreateUserStatement
        /// <summary>
        /// Always returns an empty string for any non-null row.
        /// </summary>
        public string GetCreateUserStatement(DataRow drGrantInfo) {
            if (drGrantInfo == null) throw new Exception("Agurement Exception");
            StringBuilder toReturn = new StringBuilder();

            return toReturn.ToString();
        }

        private string sErrMsg = string.Empty;
        AdvantageType AdDataType = new AdvantageType();
        #endregion

    }
}

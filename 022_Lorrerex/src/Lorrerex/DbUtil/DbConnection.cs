/*
 * Opens and shares one Advantage connection, and fills and writes back one table's DataSet through
 * Advantage or SQL Server adapters. Each adapter's SetAdapter reads column names, types and sizes
 * from the server catalog, builds parameterized insert, update and delete commands, maps the
 * table's columns onto themselves and fills the adapter's dataset. After that, Update writes
 * dataset changes back through those commands. TableInfo says which table, columns and key columns
 * to use, ColumnInfo carries what the catalog returned, and DbConnToken turns AppSettings and a
 * company name into connection settings with a provider code and parameter prefix.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Advantage.Data.Provider;
using System.Configuration;

using System.Collections;

namespace Lorrerex.DbUtil
{
    /// <summary>
    /// The connection lives in a static field, so every instance of this class opens, returns and
    /// closes the same DbConnect.
    /// </summary>
    public class dbConnection
    {
        private static Lorrerex.DbUtil.DbConnect _connction;
        // ----------------------------------------------------------------------------
        public static Lorrerex.DbUtil.DbConnect Connection
        {
            get { return _connction; }
            set { _connction = value; }
        }
        // ----------------------------------------------------------------------------
        public void OpenConnection()
        {
            // Created lazily on first use, and created again after CloseConnection has cleared it.
            if (Connection == null)
                Connection = new Lorrerex.DbUtil.DbConnect();

            Lorrerex.DbUtil.DbToken dbToken = new Lorrerex.DbUtil.DbToken();
            // Code 3 is the same Advantage code that DbConnToken.ParamSyntax maps to ":".
            dbToken.DbSource = 3;

            // A missing DefaultCompany, AdvDBRoot or AdvServerMode key gives null, and the
            // ToString call throws.
            string sCom = System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"].ToString().Trim();
            // Example: AdvDBRoot "D:\Data" and DefaultCompany "C1" give
            // "D:\Data\Company\C1\C1.ADD".
            string sDatabase = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim() + @"\Company\" + sCom + "\\" + sCom + ".ADD";

            dbToken.Database = sDatabase;

            // User and Id are fixed here rather than read from configuration, unlike the server
            // mode below.
            dbToken.User = "ADSSYS";
            dbToken.Id = "ADS_PASSWORD_PLACEHOLDER";
            dbToken.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

            // The token is built on every call, but a connection is only opened when none exists
            // or it is closed, so repeated calls reuse an open connection.
            if (Connection.dbConn == null || Connection.dbConn.State == System.Data.ConnectionState.Closed)
                Connection.OpenConnection(dbToken);
        }
        // ----------------------------------------------------------------------------
        public Lorrerex.DbUtil.DbConnect GetConnection()
        {
            // Opens first if needed, so callers always get the shared connection object back.
            OpenConnection();
            return Connection;
        }
        // ----------------------------------------------------------------------------
        public void CloseConnection()
        {
            if (Connection != null)
                Connection.CloseConnection();
                
            // Cleared even when it was already null, so the next OpenConnection starts with a new
            // DbConnect.
            Connection = null;
        }
    }
    // ========================================================================
    // ===        ADVANTAGE DATA ACCESS CLASS                               ===
    // ========================================================================
    public class AdsAdapter : IAdapter
    {
        /// <summary>
        /// GetColumns casts this to AdsConnection, so the connection passed in must be of that type
        /// and open before SetAdapter runs.
        /// </summary>
        private IDbConnection dbConnection;
        private IDbDataAdapter adAdapter;

        // ----------------------------------------------------------------------------
        ~AdsAdapter()
        {
            // Runs whenever the garbage collector finalizes the object, so the pool flush happens
            // at an unpredictable time.
            AdsConnection.FlushConnectionPool();
        }
        // ----------------------------------------------------------------------------
        private DataSet _ds = new DataSet();
        /// <summary>
        /// The dataset SetAdapter fills; after any call to Fill it is the dataset last passed in.
        /// </summary>
        public DataSet DS { get { return this._ds; } }

        public AdsAdapter(IDbConnection connection)
        {
            this.adAdapter = new AdsDataAdapter();
            this.dbConnection = connection;
        }
        // ----------------------------------------------------------------------------
        public bool SetAdapter(string selectCommandText, TableInfo iTable)
        {
            string tableName = iTable.TableName;
            // An empty Columns array selects every column of the table; the order the catalog
            // returns them in sets the :pN numbering below.
            ColumnInfo[] columns = (ColumnInfo[])GetColumns(iTable.TableName, iTable.Columns).ToArray(typeof(ColumnInfo));
            // An empty PrimaryColumns array also returns every column, and then the update and
            // delete WHERE clauses compare all of them.
            ColumnInfo[] primaryColumns = (ColumnInfo[])GetColumns(iTable.TableName, iTable.PrimaryColumns).ToArray(typeof(ColumnInfo));

            IDbCommand cmdInsert = new AdsCommand();
            IDbCommand cmdDelete = new AdsCommand();
            IDbCommand cmdUpdate = new AdsCommand();
            IDbCommand cmdSelect = new AdsCommand();

            // All four commands are attached before any text is set; the adapter's Fill and Update
            // later use the text and parameters built below.
            adAdapter.InsertCommand = cmdInsert;
            adAdapter.UpdateCommand = cmdUpdate;
            adAdapter.DeleteCommand = cmdDelete;
            adAdapter.SelectCommand = cmdSelect;

            cmdSelect.Connection = this.dbConnection;
            cmdSelect.CommandText = selectCommandText;

            // Each column maps to a dataset column of the same name, under a table mapping named
            // after the table itself.
            System.Data.Common.DataColumnMapping[] mapping = new System.Data.Common.DataColumnMapping[columns.Length];

            for (int i = 0; i < columns.Length; i++)
            {
                System.Data.Common.DataColumnMapping itemMapping = new System.Data.Common.DataColumnMapping(columns[i].Name, columns[i].Name);
                mapping.SetValue(itemMapping, i);
            }

            ((AdsDataAdapter)adAdapter).TableMappings.AddRange(new System.Data.Common.DataTableMapping[] { new System.Data.Common.DataTableMapping(tableName, tableName, mapping) });

            // inserting
            cmdInsert.CommandText = "insert into [" + tableName + "] (";

            // Example: table T with columns A and B gives "insert into [T] ( [A], [B]) values
            // (:p1,:p2)".
            for (int i = 0; i < columns.Length; i++)
            {
                cmdInsert.CommandText += " [" + columns[i].Name + "]";
                if (i != (columns.Length - 1))
                    cmdInsert.CommandText += ",";
            }
            cmdInsert.CommandText += ") values (";

            for (int i = 0; i < columns.Length; i++)
            {
                cmdInsert.CommandText += ":p" + (i + 1).ToString();
                if (i != (columns.Length - 1))
                    cmdInsert.CommandText += ",";
            }

            cmdInsert.CommandText += ")";
            cmdInsert.Connection = this.dbConnection;

            for (int i = 0; i < columns.Length; i++)
            {
                // Placeholder :p(i+1) matches the column at index i, and the source column name
                // lets the adapter copy that column's current row value in.
                AdsParameter p = new AdsParameter(":p" + (i + 1).ToString(), MapType(columns[i].Type), columns[i].Size, columns[i].Name);
                cmdInsert.Parameters.Add(p);
            }

            // updating
            cmdUpdate.Connection = this.dbConnection;
            // Example: columns A, B and C give "UPDATE [T] SET  [A] = :p1, [B] = :p2, [C] = :p3".
            cmdUpdate.CommandText = "UPDATE [" + tableName + "] SET ";

            for (int i = 0; i < columns.Length; i++)
            {
                cmdUpdate.CommandText += " [" + columns[i].Name + "] = :p" + (i + 1).ToString();

                AdsParameter p = new AdsParameter(":p" + (i + 1).ToString(), MapType(columns[i].Type), columns[i].Size, columns[i].Name);
                cmdUpdate.Parameters.Add(p);

                if (i != (columns.Length - 1))
                    cmdUpdate.CommandText += ",";
            }

            // Key placeholders continue after the SET ones: with 3 columns and key Id the clause
            // becomes " WHERE  ([Id] = :p4)", and a second key column would use :p5 joined by "
            // AND".
            int nextIndexParam = columns.Length;

            cmdUpdate.CommandText += " WHERE ";

            for (int i = 0; i < primaryColumns.Length; i++)
            {
                cmdUpdate.CommandText += " ([" + primaryColumns[i].Name + "] = :p" + (nextIndexParam + 1).ToString() + ")";
                // DataRowVersion.Original binds the key value from before the row was edited, so a
                // row whose key changed is still found by its old key.
                AdsParameter p = new AdsParameter(":p" + (nextIndexParam + 1).ToString(), MapType(primaryColumns[i].Type), primaryColumns[i].Size, System.Data.ParameterDirection.Input, true, 0, 0, primaryColumns[i].Name, System.Data.DataRowVersion.Original, null);
                cmdUpdate.Parameters.Add(p);

                if (i != (primaryColumns.Length - 1))
                    cmdUpdate.CommandText += " AND";

                nextIndexParam++;
            }

            // delete
            cmdDelete.Connection = this.dbConnection;
            // A separate command, so numbering restarts at :p1: key Id gives "DELETE FROM [T]
            // WHERE ([Id] = :p1) ".
            cmdDelete.CommandText = "DELETE FROM [" + tableName + "] WHERE";

            for (int i = 0; i < primaryColumns.Length; i++)
            {
                cmdDelete.CommandText += " ([" + primaryColumns[i].Name + "] = :p" + (i + 1).ToString() + ") ";
                AdsParameter p = new AdsParameter(":p" + (i + 1).ToString(), MapType(primaryColumns[i].Type), primaryColumns[i].Size, System.Data.ParameterDirection.Input, true, 0, 0, primaryColumns[i].Name, System.Data.DataRowVersion.Original, null);
                cmdDelete.Parameters.Add(p);

                if (i != (primaryColumns.Length - 1))
                    cmdDelete.CommandText += " AND";
            }


            //
            // start to fill.
            //
            Fill(ref _ds);

            // Returns true whenever it gets this far; errors from the catalog query or from Fill
            // propagate as exceptions rather than as false.
            return true;
        }
        // ----------------------------------------------------------------------------
        public int Fill(ref DataSet dataSet)
        {
            // Keeps the passed dataset as DS and returns the row count reported by the adapter's
            // Fill.
            _ds = dataSet;
            return adAdapter.Fill(dataSet);
        }
        // ----------------------------------------------------------------------------
        public int Update(DataSet dataSet)
        {
            // Needs SetAdapter to have built the commands; the adapter picks insert, update or
            // delete for each changed row by its state.
            return adAdapter.Update(dataSet);
        }
        // ----------------------------------------------------------------------------
        private ArrayList GetColumns(string tablename,string[] columns)
        {
            int i=0;
            int paramIndex = 0;
            string sCommand="";
            // The type code is converted to text here and parsed back to a number in this method
            // and in MapType.
            sCommand="SELECT TRIM(NAME),CONVERT(FIELD_TYPE,SQL_VARCHAR),FIELD_LENGTH FROM SYSTEM.COLUMNS WHERE PARENT = :tableName";

            if (columns.Length != 0)
            {
                sCommand += " AND (";

                foreach(string colName in columns)
                {
                   // Example with columns Id and Name: after the loop the text ends in " :col1  OR
                   // )", and the Replace below turns that into " :col1 )", removing the trailing
                   // OR.
                   sCommand += " LOWER(TRIM(NAME)) = :col" + paramIndex.ToString() + " ";
                   sCommand += " OR ";
                   paramIndex++;
                }

                sCommand += ")";
                sCommand = sCommand.Replace(" OR )", ")");
                
            }
            
            ArrayList arrColumns = new ArrayList();

            AdsCommand adCommand = new AdsCommand(sCommand, (AdsConnection)this.dbConnection);
            AdsParameter tableParam = new AdsParameter();
            tableParam.ParameterName = ":tableName";
            // A null table name is sent as an empty string, which matches no catalog rows.
            tableParam.Value = tablename ?? string.Empty;
            adCommand.Parameters.Add(tableParam);

            for (int k = 0; k < columns.Length; k++)
            {
                AdsParameter colParam = new AdsParameter();
                colParam.ParameterName = ":col" + k.ToString();
                // Requested names are lowercased to match LOWER(TRIM(NAME)), so case differences
                // in TableInfo do not matter.
                colParam.Value = columns[k].ToLower();
                adCommand.Parameters.Add(colParam);
            }

            AdsDataReader adReader = null;

            adReader = adCommand.ExecuteReader();
            while (adReader.Read())
            {
                ColumnInfo colInfo=new ColumnInfo();
                colInfo.Name = adReader.GetString(0).Trim();
                colInfo.Type = adReader.GetString(1).Trim();
                colInfo.Size = adReader.GetInt32(2);

                // The reported length is replaced for type code 5 with 2147483640 and for type
                // code 11 with 0 before it becomes a parameter size; a type text that is not a
                // number throws here.
                if (Convert.ToInt32(colInfo.Type) == 5)
                    colInfo.Size = 2147483640;

                if (Convert.ToInt32(colInfo.Type) == 11)
                    colInfo.Size = 0;

                arrColumns.Add(colInfo);
                i++;
            }
            adReader.Close();

            return arrColumns;
        }
        // ----------------------------------------------------------------------------
        private DbType MapType(string type)
        {
            // Any code without a case below stays String.
            DbType dbt = DbType.String;

            // Example: "10" gives Double and "14" gives DateTime, while an unlisted code such as
            // "7" falls back to String; non-numeric text throws FormatException.
            switch (Convert.ToInt32(type))
            {
                case 1:
                    dbt = DbType.Boolean;
                    break;
                case 2:
                    dbt = DbType.VarNumeric;
                    break;
                case 3:
                    dbt = DbType.Date;
                    break;
                case 4:
                    dbt = DbType.String;
                    break;
                case 5:
                    dbt = DbType.String;
                    break;
                case 10:
                    dbt = DbType.Double;
                    break;
                case 11:
                    dbt = DbType.Int32;
                    break;
                case 13:
                    dbt = DbType.Time;
                    break;
                case 14:
                    dbt = DbType.DateTime;
                    break;
                case 15:
                    dbt = DbType.Int32;
                    break;
                case 17:
                    dbt = DbType.Double;
                    break;
            }

            return dbt;
        }
        // ----------------------------------------------------------------------------
        #region IAdapter Members
        public void Dispose()
        {
            // Only flushes the provider's connection pool; the connection passed to the
            // constructor is neither closed nor disposed here.
            AdsConnection.FlushConnectionPool();
        }
        #endregion
    }
    // ========================================================================
    // ===        SQL SERVER DATA ACCESS CLASS                              ===
    // ========================================================================
    public class SqlAdapter : IAdapter
    {
        /// <summary>
        /// GetColumns casts this to SqlConnection, so it must be a SqlClient connection that is
        /// open before SetAdapter runs.
        /// </summary>
        private IDbConnection dbConnection;
        private IDbDataAdapter adAdapter;
        // ----------------------------------------------------------------------------
        ~SqlAdapter()
        {
            // ClearAllPools empties every SqlClient pool in the process, not just the pool behind
            // this adapter's connection.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
        }
        // ----------------------------------------------------------------------------
        private DataSet _ds = new DataSet();
        public DataSet DS { get { return this._ds; } }

        public SqlAdapter(IDbConnection connection)
        {
            this.adAdapter = new System.Data.SqlClient.SqlDataAdapter();
            this.dbConnection = connection;
        }
        // ----------------------------------------------------------------------------
        public bool SetAdapter(string selectCommandText, TableInfo iTable)
        {
            string tableName = iTable.TableName; ;
            // Column lists come from INFORMATION_SCHEMA, so Type holds a SQL type name here
            // instead of a numeric code.
            ColumnInfo[] columns = (ColumnInfo[])GetColumns(iTable.TableName, iTable.Columns).ToArray(typeof(ColumnInfo));
            ColumnInfo[] primaryColumns = (ColumnInfo[])GetColumns(iTable.TableName, iTable.PrimaryColumns).ToArray(typeof(ColumnInfo));

            IDbCommand cmdInsert = new System.Data.SqlClient.SqlCommand();
            IDbCommand cmdDelete = new System.Data.SqlClient.SqlCommand();
            IDbCommand cmdUpdate = new System.Data.SqlClient.SqlCommand();
            IDbCommand cmdSelect = new System.Data.SqlClient.SqlCommand();

            adAdapter.InsertCommand = cmdInsert;
            adAdapter.UpdateCommand = cmdUpdate;
            adAdapter.DeleteCommand = cmdDelete;
            adAdapter.SelectCommand = cmdSelect;

            cmdSelect.Connection = this.dbConnection;
            cmdSelect.CommandText = selectCommandText;

            System.Data.Common.DataColumnMapping[] mapping = new System.Data.Common.DataColumnMapping[columns.Length];

            for (int i = 0; i < columns.Length; i++)
            {
                System.Data.Common.DataColumnMapping itemMapping = new System.Data.Common.DataColumnMapping(columns[i].Name, columns[i].Name);
                mapping.SetValue(itemMapping, i);
            }

            ((System.Data.SqlClient.SqlDataAdapter)adAdapter).TableMappings.AddRange(new System.Data.Common.DataTableMapping[] { new System.Data.Common.DataTableMapping(tableName, tableName, mapping) });

            // inserting
            cmdInsert.CommandText = "insert into [" + tableName + "] (";

            for (int i = 0; i < columns.Length; i++)
            {
                cmdInsert.CommandText += " [" + columns[i].Name + "]";
                if (i != (columns.Length - 1))
                    cmdInsert.CommandText += ",";
            }
            cmdInsert.CommandText += ") values (";

            for (int i = 0; i < columns.Length; i++)
            {
                // SQL Server placeholders are "@1", "@2" and so on, giving "insert into [T] ( [A],
                // [B]) values (@1,@2)".
                cmdInsert.CommandText += "@" + (i + 1).ToString();
                if (i != (columns.Length - 1))
                    cmdInsert.CommandText += ",";
            }

            cmdInsert.CommandText += ")";
            cmdInsert.Connection = this.dbConnection;

            for (int i = 0; i < columns.Length; i++)
            {
                // The type name is parsed by GetDBType, and Size is the character length or 0 for
                // types without one.
                SqlParameter p = new SqlParameter("@" + (i + 1).ToString(), GetDBType(columns[i].Type), columns[i].Size, columns[i].Name);
                cmdInsert.Parameters.Add(p);
            }

            // updating
            cmdUpdate.Connection = this.dbConnection;
            cmdUpdate.CommandText = "UPDATE [" + tableName + "] SET ";

            for (int i = 0; i < columns.Length; i++)
            {
                cmdUpdate.CommandText += " [" + columns[i].Name + "] = @" + (i + 1).ToString();

                SqlParameter p = new SqlParameter("@" + (i + 1).ToString(), GetDBType(columns[i].Type), columns[i].Size, columns[i].Name);
                cmdUpdate.Parameters.Add(p);

                if (i != (columns.Length - 1))
                    cmdUpdate.CommandText += ",";
            }

            // Same numbering as the Advantage version: with 3 columns the first key placeholder is
            // @4.
            int nextIndexParam = columns.Length;

            cmdUpdate.CommandText += " WHERE ";

            for (int i = 0; i < primaryColumns.Length; i++)
            {
                cmdUpdate.CommandText += " ([" + primaryColumns[i].Name + "] = @" + (nextIndexParam + 1).ToString() + ")";

                // Original row version, so the WHERE clause uses the key value from before the
                // edit.
                SqlParameter p = new SqlParameter("@" + (nextIndexParam + 1).ToString(), GetDBType(primaryColumns[i].Type), primaryColumns[i].Size, System.Data.ParameterDirection.Input, true, 0, 0, primaryColumns[i].Name, System.Data.DataRowVersion.Original, null);
                cmdUpdate.Parameters.Add(p);

                if (i != (primaryColumns.Length - 1))
                    cmdUpdate.CommandText += " AND";

                nextIndexParam++;
            }

            // delete
            cmdDelete.Connection = this.dbConnection;
            cmdDelete.CommandText = "DELETE FROM [" + tableName + "] WHERE";

            for (int i = 0; i < primaryColumns.Length; i++)
            {
                // Delete numbering restarts at @1 because this is a separate command.
                cmdDelete.CommandText += " ([" + primaryColumns[i].Name + "] = @" + (i + 1).ToString() + ") ";

                SqlParameter p = new SqlParameter("@" + (i + 1).ToString(), GetDBType(primaryColumns[i].Type), primaryColumns[i].Size, System.Data.ParameterDirection.Input, true, 0, 0, primaryColumns[i].Name, System.Data.DataRowVersion.Original, null);
                cmdDelete.Parameters.Add(p);

                if (i != (primaryColumns.Length - 1))
                    cmdDelete.CommandText += " AND";
            }


            //
            // start to fill.
            //
            Fill(ref _ds);

            // Returns true whenever it finishes; failures surface as exceptions.
            return true;
        }
        // ----------------------------------------------------------------------------
        public int Fill(ref DataSet dataSet)
        {
            _ds = dataSet;
            return adAdapter.Fill(dataSet);
        }
        // ----------------------------------------------------------------------------
        public int Update(DataSet dataSet)
        {
            return adAdapter.Update(dataSet);
        }
        // ----------------------------------------------------------------------------
        private ArrayList GetColumns(string tablename,string[] columns)
        {
            int i=0;
            int paramIndex = 0;
            string sCommand="";
            
            // The filter is on TABLE_NAME alone, so columns of same-named tables in any schema are
            // all returned.
            sCommand = "SELECT COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @tableName";


            if (columns.Length != 0)
            {
                sCommand += " AND (";

                foreach(string colName in columns)
                {
                   // Trimming and lowercasing the column name matches the lowercased parameter
                   // values added below.
                   sCommand += " LOWER(LTRIM(RTRIM(COLUMN_NAME))) = @col" + paramIndex.ToString() + " ";
                   sCommand += " OR ";
                   paramIndex++;
                }

                sCommand += ")";
                sCommand = sCommand.Replace(" OR )", ")");
                
            }

            ArrayList arrColumns = new ArrayList();

            System.Data.SqlClient.SqlCommand adCommand = new System.Data.SqlClient.SqlCommand(sCommand, (System.Data.SqlClient.SqlConnection)this.dbConnection);
            // A null table name is sent as an empty string, which matches no rows.
            adCommand.Parameters.AddWithValue("@tableName", tablename ?? string.Empty);
            for (int k = 0; k < columns.Length; k++)
                adCommand.Parameters.AddWithValue("@col" + k.ToString(), columns[k].ToLower());

            System.Data.SqlClient.SqlDataReader adReader=null;

            adReader = adCommand.ExecuteReader();
            while (adReader.Read())
            {
                ColumnInfo colInfo=new ColumnInfo();
                colInfo.Name = adReader.GetString(0).Trim();
                colInfo.Type = adReader.GetString(1).Trim();
                // CHARACTER_MAXIMUM_LENGTH is DBNull for types without a length; its ToString is
                // empty, so Size becomes 0 instead of calling GetInt32 on null.
                colInfo.Size = (!string.IsNullOrEmpty(adReader[2].ToString().Trim())) ? adReader.GetInt32(2) : 0;
               
                arrColumns.Add(colInfo);
                i++;
            }
            adReader.Close();

            return arrColumns;
        }
        // ----------------------------------------------------------------------------
        public static SqlDbType GetDBType(string sType)
        {
            // SqlDbType has a Decimal member but no Numeric member, so "numeric" is parsed as
            // "decimal".
            if (sType.ToLower() == "numeric")
                sType = "decimal";
            // Case-insensitive, so "nvarchar" gives SqlDbType.NVarChar; a name with no matching
            // member throws ArgumentException.
            object type = Enum.Parse(typeof(SqlDbType), sType, true);

            return (SqlDbType)type;
        }

        #region IAdapter Members

        public void Dispose()
        {
            // Clears every SqlClient pool in the process; the connection passed to the constructor
            // is left to its owner.
            System.Data.SqlClient.SqlConnection.ClearAllPools();   
        }

        #endregion
    }
    // ========================================================================
    // ===          USED BY BOTH -> SQL SERVER and ADS                      ===
    // ========================================================================
    public class TableInfo
    {
        /// <summary>
        /// Used both in the generated SQL, inside brackets, and as the catalog filter value.
        /// </summary>
        public string TableName;
        /// <summary>
        /// Key columns for the update and delete WHERE clauses; an empty array makes every column a
        /// key.
        /// </summary>
        public string[] PrimaryColumns;
        /// <summary>
        /// Columns to read, insert and update; an empty array means every column in the table.
        /// </summary>
        public string[] Columns;
        public TableInfo()
        {

        }
    }
    // ========================================================================
    public class ColumnInfo
    {
        private string _columnName;
        /// <summary>
        /// A numeric type code as text for Advantage, or a SQL type name such as "nvarchar" for SQL
        /// Server.
        /// </summary>
        private string _columnType;
        private int _columnSize;
        // --------------------------------------------------------------------
        public string Name
        {
            get { return this._columnName; }
            set { this._columnName = value; }
        }
        // --------------------------------------------------------------------
        public string Type
        {
            get { return this._columnType; }
            set { this._columnType = value; }
        }
        // --------------------------------------------------------------------
        public int Size
        {
            get { return this._columnSize; }
            set { this._columnSize = value; }
        }
    }
    // ========================================================================
    public class DbConnToken
    {
        /// <summary>
        /// Placeholder prefixes: Advantage uses ":" and both OLE DB and SQL Server use "@".
        /// </summary>
        public const string AdsParamSyntax = ":";
        public const string OledbParamSyntax = "@";
        public const string SqlParamSyntax = "@";

        public string Database { get; set; }
        // --------------------------------------------------------------------
        public int DbSource { get; set; }
        // --------------------------------------------------------------------
        public string DebugFilePath { get; set; }
        // --------------------------------------------------------------------
        public string Id { get; set; }
        // --------------------------------------------------------------------
        public string ParamSyntax
        {
            get
            {
                // Example: DbSource 3 gives ":", and 0 (left by an unknown ConnectionType) gives
                // an empty string.
                switch (this.DbSource)
                {
                    case 1: return SqlParamSyntax;
                    case 2: return OledbParamSyntax;
                    case 3: return AdsParamSyntax;
                    default: return string.Empty;
                }
            }
        }
        // --------------------------------------------------------------------
        public string PromptDebugInfo { get; set; }
        // --------------------------------------------------------------------
        public string Server { get; set; }
        // --------------------------------------------------------------------
        private int _timeOut = 180;
        /// <summary>
        /// Defaults to 180 unless set.
        /// </summary>
        public int TimeOut
        {
            get { return _timeOut; }
            set { _timeOut = value; }
        }
        // --------------------------------------------------------------------
        public string User { get; set; }
        // --------------------------------------------------------------------
        public DbConnToken(string companyName)
        {
            // Default credentials for every connection type; only the SQL branch can replace them
            // from configuration.
            string[] user = { "DB_USER_PLACEHOLDER", "DB_PASSWORD_PLACEHOLDER" };

            // AdvDBRoot must exist even for SQL connections, because Trim on a missing key throws.
            string sAdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].Trim();
            // A per-company key such as "C1-AdvDBRoot" overrides the shared root when present.
            if (ConfigurationManager.AppSettings[companyName + "-AdvDBRoot"]  != null)
            {
                sAdvDBRoot = ConfigurationManager.AppSettings[companyName + "-AdvDBRoot"];
            }

            // ConnectionType must be exactly "ADS", "ADSOLEDB" or "SQL" (case-sensitive); any
            // other value leaves Server, Database, User and Id unset and DbSource at 0.
            string sConnType = ConfigurationManager.AppSettings["ConnectionType"].Trim();
            if (sConnType == "ADS") 
            {
                Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                // Example: root "D:\Data" and company "C1" give "D:\Data\Company\C1\C1.ADD".
                Database = string.Format(@"{0}\Company\{1}\{1}.ADD", sAdvDBRoot, companyName);
                User = user[0];
                Id = user[1];
                DbSource = 3;
            }
            else if (sConnType == "ADSOLEDB")
            {
                Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                Database = string.Format(@"{0}\Company\{1}\{1}.ADD", sAdvDBRoot, companyName);
                User = user[0];
                Id = user[1];
                // Same file and server mode as ADS, but code 2 selects the OLE DB provider and its
                // "@" prefix.
                DbSource = 2;
            }
            else if (sConnType == "SQL")
            {
                Server = ConfigurationManager.AppSettings["SqlServer"].Trim();
                // For SQL Server the company name is used directly as the database name.
                Database =  companyName;
                User = user[0];
                Id = user[1];
                DbSource = 1;

                // Optional SqlUser and SqlPassword keys replace the default credentials set above.
                if (ConfigurationManager.AppSettings["SqlUser"] != null)
                {
                    User = ConfigurationManager.AppSettings["SqlUser"].Trim();
                }
                if (ConfigurationManager.AppSettings["SqlPassword"] != null)
                {
                    Id = ConfigurationManager.AppSettings["SqlPassword"].Trim();
                }
            }

            // Debug settings are copied as they are, without trimming, and stay null when the keys
            // are absent.
            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
            {
                PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"];
            }
            if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
            {
                DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"];
            }
        }
    }
}

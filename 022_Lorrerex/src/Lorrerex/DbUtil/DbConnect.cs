/*
 * Wraps one ADO.NET connection for SQL Server or Advantage sources behind calls that return bool.
 * Every public call routes its work through Run, which clears ErrMsg, catches any exception and
 * turns it into false. A missing OpenConnection or a provider error therefore surfaces as false
 * plus a message. Command builds each statement on dbConn from the caller's parameter dictionary
 * and attaches dbTrans, and Adapter wraps a select command for filling. The Prepare*Statement
 * texts use the same prefixed names GetParamDictionary produces, so the two go together, and
 * OpenConnection must come first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using Advantage.Data.Provider;

namespace Lorrerex.DbUtil
{
    /// <summary>
    /// The eSolution data class: opens the connection its DbToken names and runs statements on it
    /// with the source's parameter syntax. Results land in dbDataSet (by table name) or in the
    /// caller's table, reader or value; each call returns false on failure and leaves the reason in
    /// ErrMsg. A call made with bWithTrans joins dbTrans, started on first use; CloseConnection
    /// commits what is still open.
    /// </summary>
    public class DbConnect : IDisposable
    {
        /// <summary>
        /// The members take their numbers from DBSource, so DB_SQLSERVER and IVSOFT both equal
        /// DBSource.MSSQL and cast straight to the DbSource values the switch tests. Source only
        /// republishes DBSource's members under DbConnect.
        /// </summary>
        public enum DataBaseSyntax { DB_SQLSERVER = DBSource.MSSQL, DB_ADS = DBSource.Advantage }
        public enum eDBSource { IVSOFT = DBSource.MSSQL }
        public class Source : DBSource { }

        /// <summary>
        /// These are shared by every call: OpenConnection replaces dbConn, Command starts dbTrans
        /// on the first bWithTrans call, and CloseConnection commits and clears it.
        /// </summary>
        public IDbConnection dbConn;
        public IDbTransaction dbTrans;
        /// <summary>
        /// One data set lives as long as the object. OpenTable with a table name swaps that one
        /// named table and leaves the others.
        /// </summary>
        public DataSet dbDataSet = new DataSet();
        /// <summary>
        /// Run resets this at the start of each wrapped call; CloseConnection writes it only on
        /// failure.
        /// </summary>
        public string ErrMsg = "";
        /// <summary>Prefix that tells condition parameters from value parameters of the same column.</summary>
        public string ConditionText = "CON_";

        /// <summary>
        /// Written only by OpenConnection, it picks the parameter prefix and the identity query for
        /// the whole object.
        /// </summary>
        public int DbSource { get; private set; }
        public string ParamSyntax { get { return DbSource == DBSource.Advantage ? ":" : "@"; } }
        public string GetParamSyntax() { return ParamSyntax; }

        public bool OpenConnection(DbToken dbToken)
        {
            // DbSource is stored before the switch, so it keeps the requested value even when the
            // open fails. An unknown source throws NotSupportedException, which Run turns into
            // false with ErrMsg "DbSource 9" for a source of 9.
            return Run(() =>
            {
                DbSource = dbToken.DbSource;
                switch (DbSource)
                {
                    case DBSource.MSSQL:
                        // The token supplies server, user and catalog, and its Id fills the pwd
                        // slot.
                        dbConn = new SqlConnection(string.Format("data source={0};user id={1};pwd={2};initial catalog={3}", dbToken.Server, dbToken.User, dbToken.Id, dbToken.Database));
                        break;
                    // Source value 2 opens through OLE DB with the Advantage OLE DB provider. Here
                    // Database is the data source and Server fills ServerType, as in the native
                    // case below.
                    case 2:
                        dbConn = new OleDbConnection(string.Format("Provider=Advantage.OLEDB.1;Data Source={0};User ID={1};Password={2};ServerType={3}", dbToken.Database, dbToken.User, dbToken.Id, dbToken.Server));
                        break;
                    case DBSource.Advantage:
                        // Native Advantage client with ADT tables; this source alone gets ':' as
                        // its parameter prefix.
                        dbConn = new AdsConnection(string.Format("Data Source={0};User ID={1};Password={2};TableType=ADT;ServerType={3}", dbToken.Database, dbToken.User, dbToken.Id, dbToken.Server));
                        break;
                    default:
                        throw new NotSupportedException("DbSource " + DbSource);
                }
                // If the open throws, Run catches it, and dbConn is left created but not open.
                dbConn.Open();
            });
        }

        /// <summary>Commits what dbTrans still holds and closes; a failure is kept in ErrMsg.</summary>
        public bool CloseConnection()
        {
            try
            {
                // Commit comes before Close so open work under dbTrans is kept. The finally block
                // clears dbTrans whether or not Commit succeeds, so the next bWithTrans call
                // begins a new transaction.
                if (dbTrans != null) dbTrans.Commit();
                if (dbConn != null) dbConn.Close();
                return true;
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return false;
            }
            finally
            {
                dbTrans = null;
            }
        }

        public void Dispose()
        {
            // CloseConnection's result is ignored here, though a failure still lands in ErrMsg.
            // With dbConn set to null, any later call fails inside Run and returns false.
            CloseConnection();
            dbConn = null;
        }

        /// <summary>Fills dbDataSet.Tables[sTableName] afresh.</summary>
        public bool OpenTable(string sSql, string sTableName, Dictionary<string, object> dnParam = null)
        {
            return OpenTable(sSql, false, sTableName, dnParam);
        }

        public bool OpenTable(string sSql, bool bWithTrans, string sTableName, Dictionary<string, object> dnParam = null)
        {
            return Run(() =>
            {
                // DataAdapter.Fill adds rows to a table that already exists, so the old table is
                // dropped first and the named table holds only this query's rows.
                if (dbDataSet.Tables.Contains(sTableName)) dbDataSet.Tables.Remove(sTableName);
                Adapter(Command(sSql, bWithTrans, dnParam)).Fill(dbDataSet, sTableName);
            });
        }

        public bool OpenTable(string sSql, ref DataTable dt, Dictionary<string, object> dnParam = null)
        {
            return FillTable(sSql, false, ref dt, dnParam);
        }

        public bool OpenTable(string sSql, string sTableName, ref DataSet ds)
        {
            // A ref parameter cannot be captured by a lambda, so the set is copied to a local.
            // Rows are added to whatever table of that name ds already holds, and the caller's
            // reference is never replaced.
            DataSet target = ds;
            return Run(() => Adapter(Command(sSql, false, null)).Fill(target, sTableName));
        }

        /// <summary>Fills the caller's table in place (a typed table of a bound data set keeps its binding), or a new one.</summary>
        public bool FillTable(string sSql, bool bWithTrans, ref DataTable dt, Dictionary<string, object> dnParam = null)
        {
            // Fill adds to the rows a passed-in table already has. With a null dt, a new table is
            // made and handed back only on success; on failure dt keeps its old reference.
            DataTable table = dt ?? new DataTable();
            bool ok = Run(() => Adapter(Command(sSql, bWithTrans, dnParam)).Fill(table));
            if (ok) dt = table;
            return ok;
        }

        /// <summary>The reader stays open on dbConn until the caller closes it.</summary>
        public bool FillReader(string sSql, bool bWithTrans, ref IDataReader dr, Dictionary<string, object> dnParam = null)
        {
            IDataReader reader = null;
            // On failure, reader stays null and dr is overwritten with null. On success the reader
            // holds dbConn, and SqlClient allows one open reader per connection unless MARS is
            // enabled, which the connection string here does not do.
            bool ok = Run(() => reader = Command(sSql, bWithTrans, dnParam).ExecuteReader());
            dr = reader;
            return ok;
        }

        public bool FillReader(string sSql, bool bWithTrans, out IDataReader dr, IDictionary<string, object> dnParam = null)
        {
            dr = null;
            // dnParam must be null or a Dictionary<string, object>. Any other IDictionary makes
            // this cast throw here, outside Run.
            return FillReader(sSql, bWithTrans, ref dr, (Dictionary<string, object>)dnParam);
        }

        /// <summary>The audit arguments (to audit, item, action text) are taken but no trail is written here.</summary>
        public bool ExecuteNonQuery(string sSql, bool bWithTrans = false, Dictionary<string, object> dnParam = null, params object[] audit)
        {
            object rows = null;
            // The row count is dropped; only success or failure reaches the caller.
            return ExecuteNonQuery(sSql, bWithTrans, ref rows, dnParam);
        }

        /// <summary>oResult gets the number of rows the statement touched.</summary>
        public bool ExecuteNonQuery(string sSql, bool bWithTrans, ref object oResult, Dictionary<string, object> dnParam = null)
        {
            object rows = null;
            // The count is boxed into rows, for example 3 for an UPDATE that matched three rows.
            // oResult changes only on success.
            bool ok = Run(() => rows = Command(sSql, bWithTrans, dnParam).ExecuteNonQuery());
            if (ok) oResult = rows;
            return ok;
        }

        public bool ExecuteNonQuery(string sSql, IDbTransaction trans, Dictionary<string, object> dnParam = null)
        {
            // A null trans falls back to dbTrans inside Command but never starts one.
            return Run(() => Command(sSql, trans, dnParam).ExecuteNonQuery());
        }

        /// <summary>Converts the first column of the first row into value; no row or NULL leaves value as it was.</summary>
        public bool ExecuteScalar<T>(string sSql, bool bWithTrans, ref T value, Dictionary<string, object> dnParam = null)
        {
            return Scalar(() => Command(sSql, bWithTrans, dnParam), ref value);
        }

        public bool ExecuteScalar<T>(string sSql, IDbTransaction trans, ref T value, Dictionary<string, object> dnParam = null)
        {
            return Scalar(() => Command(sSql, trans, dnParam), ref value);
        }

        public bool ExecuteScalar<T>(string sSql, bool bWithTrans, out T value, IDictionary<string, object> dnParam = null)
        {
            // A string T starts as "" and other types as default, so no row or a NULL result gives
            // "" rather than null for strings.
            value = typeof(T) == typeof(string) ? (T)(object)"" : default(T);
            return Scalar(() => Command(sSql, bWithTrans, dnParam), ref value);
        }

        /// <summary>Runs a stored procedure; dnParam keys are the procedure's parameter names without the syntax prefix.</summary>
        public bool ExecuteStoredProcedure(string sProcedure, ref DataTable dt, Dictionary<string, object> dnParam)
        {
            DataTable table = new DataTable();
            bool ok = Run(() =>
            {
                // GetParamDictionary adds ParamSyntax to each key, so EmpNo is sent as @EmpNo, or
                // :EmpNo on Advantage. A null dnParam makes ToDictionary throw inside Run, so the
                // call returns false.
                IDbCommand cmd = Command(sProcedure, false, GetParamDictionary(dnParam));
                cmd.CommandType = CommandType.StoredProcedure;
                Adapter(cmd).Fill(table);
            });
            // dt is replaced by a fresh table only on success; its earlier rows are not merged in.
            if (ok) dt = table;
            return ok;
        }

        /// <summary>With bGetIdentity the statement also selects the identity it made (for ExecuteScalar).</summary>
        public string PrepareInsertStatement(string sTable, Dictionary<string, object> values, bool bGetIdentity = true)
        {
            // Keys are bracketed as columns and reused as parameter names. Table T with keys A and
            // B on SQL Server gives "INSERT INTO T ([A], [B]) VALUES (@A, @B); SELECT
            // SCOPE_IDENTITY()", and every other source gets the LASTAUTOINC query instead.
            // Parameters from GetParamDictionary(values) match these names.
            return "INSERT INTO " + sTable + " (" + string.Join(", ", values.Keys.Select(k => "[" + k + "]")) + ") VALUES (" + string.Join(", ", values.Keys.Select(k => ParamSyntax + k)) + ")"
                + (!bGetIdentity ? "" : DbSource == DBSource.MSSQL ? "; SELECT SCOPE_IDENTITY()" : "; SELECT LASTAUTOINC(STATEMENT) FROM system.iota");
        }

        public string PrepareUpdateStatement(string sTable, Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            // Values A and conditions ID give "UPDATE T SET [A] = @A WHERE [ID] = @CON_ID". Null
            // or empty conditions add no WHERE, so every row is updated.
            return "UPDATE " + sTable + " SET " + string.Join(", ", values.Keys.Select(k => "[" + k + "] = " + ParamSyntax + k)) + Where(conditions);
        }

        public string PrepareDeleteStatement(string sTable, Dictionary<string, object> conditions)
        {
            // The WHERE rule is the same as for updates: with no conditions the DELETE has no
            // WHERE and removes every row.
            return "DELETE FROM " + sTable + Where(conditions);
        }

        /// <summary>The parameters for the Prepare*Statement texts: values by column, conditions by ConditionText and column.</summary>
        public Dictionary<string, object> GetParamDictionary(Dictionary<string, object> values, Dictionary<string, object> conditions = null, string sConditionText = null)
        {
            // Values keep their column name after the prefix, and conditions get the condition
            // prefix as well, so values A and conditions ID give @A and @CON_ID. A different
            // sConditionText only matches hand-written texts, since Where always uses
            // ConditionText. An empty prefix lets a condition overwrite the value entry of the
            // same column.
            Dictionary<string, object> param = values.ToDictionary(kv => ParamSyntax + kv.Key, kv => kv.Value);
            if (conditions != null)
                foreach (KeyValuePair<string, object> kv in conditions) param[ParamSyntax + (sConditionText ?? ConditionText) + kv.Key] = kv.Value;
            return param;
        }

        public Dictionary<string, object> GetParamDictionary(Dictionary<string, object> conditions, string sConditionText)
        {
            return GetParamDictionary(new Dictionary<string, object>(), conditions, sConditionText);
        }

        public Dictionary<string, object> GetParamConDictionary(Dictionary<string, object> conditions)
        {
            return GetParamDictionary(conditions, ConditionText);
        }

        string Where(Dictionary<string, object> conditions)
        {
            // Conditions are joined with AND, each as [column] = prefix + ConditionText + column,
            // matching the names GetParamDictionary builds.
            return conditions == null || conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions.Keys.Select(k => "[" + k + "] = " + ParamSyntax + ConditionText + k));
        }

        bool Run(Action work)
        {
            // Reset first so ErrMsg describes only this call. Every exception type is caught and
            // reduced to its message.
            ErrMsg = "";
            try
            {
                work();
                return true;
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return false;
            }
        }

        bool Scalar<T>(Func<IDbCommand> command, ref T value)
        {
            // Starting from the caller's value means that no row (ExecuteScalar then returns
            // null), a NULL cell or a failed conversion leaves value unchanged.
            T result = value;
            bool ok = Run(() =>
            {
                object o = command().ExecuteScalar();
                // A result already of type T is cast. Otherwise it goes through Convert.ChangeType
                // to T, or to T's underlying type when T is nullable, so a decimal 42 from
                // SCOPE_IDENTITY read into int or int? becomes 42.
                if (o != null && !(o is DBNull)) result = o is T ? (T)o : (T)Convert.ChangeType(o, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
            });
            value = result;
            return ok;
        }

        IDbCommand Command(string sSql, bool bWithTrans, IDictionary<string, object> dnParam)
        {
            // The first bWithTrans call starts dbTrans. From then on every command, with or
            // without bWithTrans, joins it through the fallback below, because SqlClient rejects a
            // command that lacks the connection's pending transaction.
            if (bWithTrans && dbTrans == null) dbTrans = dbConn.BeginTransaction();
            return Command(sSql, dbTrans, dnParam);
        }

        IDbCommand Command(string sSql, IDbTransaction trans, IDictionary<string, object> dnParam)
        {
            IDbCommand cmd = dbConn.CreateCommand();
            cmd.CommandText = sSql;
            cmd.Transaction = trans ?? dbTrans;
            if (dnParam != null)
                foreach (KeyValuePair<string, object> kv in dnParam)
                {
                    IDbDataParameter p = cmd.CreateParameter();
                    p.ParameterName = kv.Key;
                    // Null values are sent as DBNull.Value, the ADO.NET form of SQL NULL.
                    p.Value = kv.Value ?? DBNull.Value;
                    cmd.Parameters.Add(p);
                }
            return cmd;
        }

        DbDataAdapter Adapter(IDbCommand select)
        {
            IDbDataAdapter ad = null;
            IDbCommand cmdInsert = null, cmdUpdate = null, cmdDelete = null;
            // Only the select command is used; the insert, update and delete commands DbAdapter
            // builds are discarded. A failed setup throws with DbAdapter.errMsg, which the
            // caller's Run turns into false.
            if (!DbAdapter.SetAdapter(ref ad, ref dbConn, DbSource, ref cmdInsert, ref cmdUpdate, ref cmdDelete)) throw new Exception(DbAdapter.errMsg);
            ad.SelectCommand = select;
            return (DbDataAdapter)ad;
        }
    }
}

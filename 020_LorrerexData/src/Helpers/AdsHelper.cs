/*
 * Runs SQL against an Advantage database through the Advantage ADO.NET provider, building the
 * connection string from a DbConnToken. AdsHelper keeps one long-lived connection and at most one
 * transaction for callers that use OpenConnection, BeginTransaction and the commit or rollback
 * calls. OpenTable, ExecuteScalar and the CommandType-based ExecuteNonQuery instead open and
 * dispose a private connection on each call. Named parameters from a dictionary are attached by
 * AddCommandAndParameter, either directly or through PrepareCommand. AdsLite offers the same
 * connection handling and table fill from a connection string the caller sets, without a token.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Advantage.Data.Provider;
using Lorrerex.Data.Utils;
using Lorrerex.Misc;

namespace Lorrerex.Data.Helpers
{
    internal sealed class AdsHelper : IDbHelper, IDisposable
    {
        private DbConnToken _dbConnToken;
        /// <summary>
        /// Only BeginTransaction sets this. Commit, rollback, CloseConnection and Dispose clear it,
        /// and the overloads that open their own connection pass no transaction, so they never run
        /// inside it.
        /// </summary>
        private IDbTransaction _dbTrans;
        /// <summary>
        /// Created lazily by OpenConnection and reused until CloseConnection sets it back to null;
        /// ExecuteReader also runs on it.
        /// </summary>
        private IDbConnection _dbConn;

        public AdsHelper(DbConnToken dbConntoken)
        {
            _dbConnToken = dbConntoken;
        }

        public string ConnectionString
        {
            get
            {
                if (_dbConnToken == null)
                    return null;

                // Token fields map Database to Data Source and Server to ServerType, so for an ADS
                // token Server holds the AdvServerMode setting rather than a host name. A null
                // token field formats as an empty value.
                var cs = string.Format(
                    "Data Source={0};User ID={1};Password={2};TableType=ADT;ServerType={3}",
                    _dbConnToken.Database, _dbConnToken.User, _dbConnToken.Password, _dbConnToken.Server);
                return cs;
            }
            // The connection string can only change through the token, so setting it is refused.
            set { throw new NotSupportedException(); }
        }

        public IDbConnection OpenConnection()
        {
            // Without a CloseConnection in between, repeated calls reuse the same connection
            // object and call Open on it again.
            if (_dbConn == null)
            {
                _dbConn = new AdsConnection(ConnectionString);
            }
            _dbConn.Open();
            return _dbConn;
        }

        public void CloseConnection()
        {
            if (_dbConn == null)
                return;
            _dbConn.Close();
            // Dropping both references means the next OpenConnection builds a fresh connection; a
            // pending transaction is abandoned here without commit or rollback.
            _dbConn = null;
            _dbTrans = null;
        }

        public IDbTransaction BeginTransaction()
        {
            // Returns null instead of throwing when OpenConnection has not been called or the
            // connection is closed. While a transaction is pending, a second call returns that
            // same transaction rather than nesting a new one.
            if (_dbConn == null || _dbConn.State == ConnectionState.Closed)
                return null;
            return _dbTrans ?? (_dbTrans = _dbConn.BeginTransaction());
        }

        public void CommitTransaction()
        {
            // With no pending transaction this does nothing; clearing the field afterwards lets
            // the next BeginTransaction start a new one.
            if (_dbTrans == null)
                return;
            _dbTrans.Commit();
            _dbTrans = null;
        }

        public void RollbackTransaction()
        {
            // Same rule as CommitTransaction: a no-op without a pending transaction, and the field
            // is cleared after the rollback.
            if (_dbTrans == null)
                return;
            _dbTrans.Rollback();
            _dbTrans = null;
        }


        public DataTable OpenTable(string commandText, string tableName = null,
            Dictionary<string, object> conditions = null)
        {
            return OpenTable(CommandType.Text, commandText, tableName, conditions);
        }

        public DataTable OpenTable(CommandType commandType, string commandText, string tableName = null,
            Dictionary<string, object> conditions = null)
        {
            // Each call uses its own connection, independent of _dbConn and of any pending
            // transaction on it.
            using (var connection = new AdsConnection(ConnectionString))
            {
                try
                {
                    connection.Open();
                    using (var command = new AdsCommand(commandText, connection))
                    {
                        command.CommandTimeout = _dbConnToken.TimeOut;
                        command.CommandType = commandType;
                        // Each key of conditions becomes a parameter name and each value its
                        // value.
                        if (conditions != null)
                            AddCommandAndParameter(command, conditions);
                        using (var a = new AdsDataAdapter(command))
                        {
                            var ds = new DataSet();
                            // Without a name the table gets a random GUID string, and the same
                            // variable is used for the lookup in ds.Tables, so the filled table is
                            // always found.
                            tableName = !string.IsNullOrEmpty(tableName) ? tableName : Guid.NewGuid().ToString();
                            a.Fill(ds, tableName);
                            connection.Close();
                            return ds.Tables[tableName];
                        }
                    }
                }
                catch (Exception)
                {
                    // The catch only rethrows, which keeps the original stack trace; the using
                    // block still disposes the connection.
                    throw;
                }
                finally
                {
                }
            }
        }

        public int ExecuteNonQuery(string commandText, Dictionary<string, object> commandParameters = null)
        {
            return ExecuteNonQuery(CommandType.Text, commandText, commandParameters);
        }

        /// <summary>
        /// Returns the affected-row count boxed as object and never passes parameters.
        /// </summary>
        public object ExecuteDirectSqlNonQuery(string commandText)
        {
            return ExecuteNonQuery(CommandType.Text, commandText);
        }

        public int ExecuteNonQuery(CommandType commandType, string commandText,
            Dictionary<string, object> commandParameters = null)
        {
            using (var connection = new AdsConnection(ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The connection is already open, so PrepareCommand skips its Open call.
                    var count = ExecuteNonQuery(connection, commandType, commandText, commandParameters);
                    return count;
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Runs on a caller-supplied connection, opening it if it is not open but never closing it,
        /// so the caller owns its lifetime.
        /// </summary>
        public int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText,
            Dictionary<string, object> commandParameters = null)
        {
            var command = new AdsCommand();
            command.CommandTimeout = _dbConnToken.TimeOut;
            PrepareCommand(command, connection, null, commandType, commandText, commandParameters);
            var returnValue = command.ExecuteNonQuery();
            command.Parameters.Clear();
            return returnValue;
        }

        /// <summary>
        /// The connection comes from transaction.Connection, so the command runs inside that
        /// transaction; a null transaction throws here before anything runs.
        /// </summary>
        public int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText,
            Dictionary<string, object> commandParameters = null)
        {
            var command = new AdsCommand();
            command.CommandTimeout = _dbConnToken.TimeOut;
            PrepareCommand(command, transaction.Connection, transaction, commandType, commandText, commandParameters);
            var returnValue = command.ExecuteNonQuery();
            command.Parameters.Clear();
            return returnValue;
        }

        /// <summary>
        /// Runs on the shared _dbConn, so OpenConnection must be called first; the caller owns the
        /// returned reader and must close it.
        /// </summary>
        public IDataReader ExecuteReader(CommandType commandType, string commandText,
            Dictionary<string, object> commandParameters = null)
        {
            try
            {
                var command = new AdsCommand();
                command.CommandTimeout = _dbConnToken.TimeOut;
                command.CommandText = commandText;
                command.CommandType = System.Data.CommandType.Text;
                command.Connection = (AdsConnection)_dbConn;
                var rdr = command.ExecuteReader();
                command.Parameters.Clear();
                return rdr;
            }
            catch
            {
                throw;
            }
            finally
            {
            }
        }

        public object ExecuteScalar(string commandText, Dictionary<string, object> commandParameters = null)
        {
            return ExecuteScalar(CommandType.Text, commandText, commandParameters);
        }

        public object ExecuteScalar(CommandType commandType, string commandText,
            Dictionary<string, object> commandParameters = null)
        {
            // Opens a private connection per call and returns the first column of the first row;
            // PrepareCommand sets the timeout from the token.
            using (var connection = new AdsConnection(ConnectionString))
            {
                try
                {
                    connection.Open();
                    var command = new AdsCommand();
                    PrepareCommand(command, connection, null, commandType, commandText, commandParameters);
                    var retval = command.ExecuteScalar();
                    command.Parameters.Clear();
                    return retval;
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Shared setup for the non-query and scalar paths. The connection is opened whenever its
        /// State is anything other than Open, and a transaction is attached only when one is given.
        /// </summary>
        private void PrepareCommand(IDbCommand command, IDbConnection connection, IDbTransaction transaction,
            CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            if (!(connection.State == ConnectionState.Open))
            {
                connection.Open();
            }
            command.Connection = connection;
            command.CommandTimeout = _dbConnToken.TimeOut;
            command.CommandText = commandText;
            if (transaction != null)
            {
                command.Transaction = transaction;
            }
            command.CommandType = commandType;
            if (commandParameters != null)
            {
                AddCommandAndParameter(command, commandParameters);
            }
        }

        /// <summary>
        /// Each dictionary entry becomes one AdsParameter named exactly by its key, with no prefix
        /// added here.
        /// </summary>
        private void AddCommandAndParameter(IDbCommand cmd, Dictionary<string, object> commandParameters = null)
        {
            if (commandParameters != null)
            {
                foreach (var item in commandParameters)
                {
                    if (cmd != null)
                    {
                        var p = (AdsParameter)cmd.CreateParameter();
                        p.ParameterName = item.Key;
                        p.Value = item.Value;
                        // Exact type check: only a byte[] value gets DbType.Binary. A null value
                        // skips the GetType call and, like every other type, leaves DbType to the
                        // provider.
                        if (item.Value != null && item.Value.GetType() == typeof(byte[]))
                        {
                            p.DbType = DbType.Binary;
                        }
                        cmd.Parameters.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the shared connection but leaves the field set. Dropping the token makes
        /// ConnectionString return null afterwards, and any later call that reads
        /// _dbConnToken.TimeOut throws.
        /// </summary>
        public void Dispose()
        {
            _dbTrans = null;
            _dbConnToken = null;
            if (_dbConn != null)
                _dbConn.Dispose();
        }
    }


    /// <summary>
    /// The caller must set ConnectionString before any call. There is no token, so commands use the
    /// provider's default timeout and take no parameters.
    /// </summary>
    public class AdsLite : IDisposable
    {
        private IDbConnection DbConn { get; set; }
        public string ConnectionString { get; set; }

        public IDbConnection OpenConnection()
        {
            if (DbConn == null)
            {
                DbConn = new AdsConnection(ConnectionString);
            }
            DbConn.Open();
            return DbConn;
        }

        public void CloseConnection()
        {
            if (DbConn == null)
                return;
            DbConn.Close();
            DbConn = null;
        }


        /// <summary>
        /// Opens its own connection on each call, separate from DbConn. The finally closes it only
        /// when Fill threw before the explicit Close ran.
        /// </summary>
        public DataTable OpenTable(string commandText)
        {
            using (var connection = new AdsConnection(ConnectionString))
            {
                try
                {
                    connection.Open();
                    using (var command = new AdsCommand(commandText, connection))
                    {
                        using (var a = new AdsDataAdapter(command))
                        {
                            var ds = new DataSet();
                            var tableName = Guid.NewGuid().ToString();
                            a.Fill(ds, tableName);
                            connection.Close();
                            return ds.Tables[tableName];
                        }
                    }
                }
                finally
                {
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
                }
            }
        }


        /// <summary>
        /// Only drops the reference; CloseConnection is the call that closes DbConn.
        /// </summary>
        public void Dispose()
        {
            DbConn = null;
        }
    }
}

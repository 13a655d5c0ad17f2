/*
 * Runs SQL Server commands for one DbConnToken in two styles of connection use. OpenTable, the
 * ExecuteNonQuery overload taking a CommandType, ExecuteScalar and ExecuteReader each build a
 * fresh connection from ConnectionString. OpenConnection, BeginTransaction, CommitTransaction,
 * RollbackTransaction and CloseConnection instead share one long-lived connection and at most one
 * transaction, both held in fields. Work inside that transaction goes through the ExecuteNonQuery
 * overload that takes an IDbTransaction. PrepareCommand and AddCommandAndParameter form the common
 * path that binds the connection, timeout, transaction and dictionary parameters onto each
 * command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Data.Helpers
{
    internal sealed class SqlHelper : IDbHelper
    {
        /// <summary>
        /// Supplies the connection settings and every command timeout; Dispose sets it to null,
        /// after which ConnectionString returns null.
        /// </summary>
        private DbConnToken _dbConnToken;
        /// <summary>
        /// The single transaction opened by BeginTransaction on _dbConn; CommitTransaction,
        /// RollbackTransaction and CloseConnection reset it to null, so the next BeginTransaction
        /// starts a new one.
        /// </summary>
        private IDbTransaction _dbTrans;
        /// <summary>
        /// The long-lived connection used only by OpenConnection, BeginTransaction, CloseConnection
        /// and Dispose; the query methods never touch it.
        /// </summary>
        private IDbConnection _dbConn;


        public SqlHelper(DbConnToken dbConntoken)
        {
            _dbConnToken = dbConntoken;
        }

        public string ConnectionString
        {
            get
            {
                // A disposed helper has no token, so it yields null here instead of throwing.
                if (_dbConnToken == null) return null;
                // An Azure token gets a string with no user or password that signs in through
                // Active Directory Default on port 1433; every other source uses SQL login fields.
                if (_dbConnToken.DbSource == (int)DbSourceType.Azure)
                {
                    var connectionString = $"Server=tcp:{_dbConnToken.Server},1433; Database={_dbConnToken.Database}; Authentication=Active Directory Default; Encrypt=True; TrustServerCertificate=False;";
                    return connectionString;
                }
                else
                {
                    // The placeholders are numbered out of order: {0} Database, {1} User, {2}
                    // Password, {3} Server, {4} DataPacket. For example, Server db01, Database
                    // Sales and DataPacket 4096 give "data source=db01;packet
                    // size=4096;...;initial catalog=Sales".
                    var connectionString = string.Format("data source={3};packet size={4};user id={1};pwd={2};persist security info=False;initial catalog={0}",
                        _dbConnToken.Database, _dbConnToken.User, _dbConnToken.Password, _dbConnToken.Server, _dbConnToken.DataPacket);
                    return connectionString;
                }
            }
            // The string is always derived from the token, so assigning it is refused.
            set => throw new NotSupportedException();
        }

        public System.Data.Common.DbConnection DbConnection
        {
            get
            {
                // Each read returns a new, unopened connection that the caller must open and
                // dispose; it is not stored in _dbConn.
                var instance = new SqlConnection(ConnectionString);
                return instance;
            }
        }

        public IDbConnection OpenConnection()
        {
            // The connection object is created once and reused until CloseConnection clears it.
            if (_dbConn == null)
            {
                #region connect to SQL Server

                _dbConn = new SqlConnection(ConnectionString);

                #endregion connect to SQL Server
            }

            // Open runs on every call, so a second OpenConnection without CloseConnection in
            // between throws, because an already open SqlConnection cannot be opened again.
            _dbConn.Open();
            return _dbConn;
        }

        // close data connection
        public void CloseConnection()
        {
            if (_dbConn == null) return;

            // Nothing is committed here: SqlConnection.Close rolls back any pending transaction,
            // and the transaction reference is then dropped with the connection.
            _dbConn.Close();
            _dbConn = null;
            _dbTrans = null;
        }

        // begin transaction
        public IDbTransaction BeginTransaction()
        {
            // Returns null unless OpenConnection has left _dbConn open, so callers must check the
            // result.
            if (_dbConn == null || _dbConn.State == ConnectionState.Closed) return null;
            // A second call before commit or rollback returns the same transaction rather than
            // starting a nested one.
            return _dbTrans ?? (_dbTrans = _dbConn.BeginTransaction());
        }

        // commit transaction
        public void CommitTransaction()
        {
            // With no transaction this does nothing; clearing the field after Commit lets the next
            // BeginTransaction open a fresh transaction.
            if (_dbTrans == null) return;
            _dbTrans.Commit();
            _dbTrans = null;
        }

        // undo transaction
        public void RollbackTransaction()
        {
            // With no transaction this does nothing; clearing the field afterwards lets
            // BeginTransaction start a new one.
            if (_dbTrans == null) return;
            _dbTrans.Rollback();
            _dbTrans = null;
        }

        public DataTable OpenTable(string commandText, string tableName = null, Dictionary<string, object> dnParam = null)
        {
            return OpenTable(CommandType.Text, commandText, tableName, dnParam);
        }

        public DataTable OpenTable(CommandType commandType, string commandText, string tableName = null, Dictionary<string, object> dnParam = null)
        {
            // Uses its own connection, so the query runs outside any transaction from
            // BeginTransaction; the using block closes it on return or on an exception.
            using (var conn = new SqlConnection(ConnectionString))
            {
                try
                {
                    conn.Open();
                    using (var cmd = new SqlCommand(commandText, conn))
                    {
                        cmd.CommandTimeout = _dbConnToken.TimeOut;
                        cmd.CommandType = commandType;
                        if (dnParam != null) AddCommandAndParameter(cmd, dnParam);
                        using (var adap = new SqlDataAdapter(cmd))
                        {
                            var ds = new DataSet();
                            // A null or empty tableName is replaced by a new GUID string, so Fill
                            // and the lookup below agree on one name.
                            tableName = (!string.IsNullOrEmpty(tableName)) ? tableName : Guid.NewGuid().ToString();
                            adap.Fill(ds, tableName);
                            // The table stays attached to the local DataSet; if the query returns
                            // several result sets, Fill adds further tables that are not returned.
                            return ds.Tables[tableName];
                        }
                    }
                }
                catch
                {
                    // Rethrows the original exception unchanged while the using block still
                    // disposes the connection.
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

        public int ExecuteNonQuery(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            // Opens a new connection and hands it to the connection overload, where PrepareCommand
            // finds it already open and only binds the command.
            using (var connection = new SqlConnection(ConnectionString))
            {
                try
                {
                    connection.Open();

                    return ExecuteNonQuery(connection, commandType, commandText, commandParameters);
                }
                catch
                {
                    throw;
                }
                finally
                {
                }
            }
        }

        public int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            var cmd = new SqlCommand();
            cmd.CommandTimeout = _dbConnToken.TimeOut;
            // The caller owns the connection, which stays open afterwards; it is assigned to a
            // SqlCommand, so it must be a SqlConnection, and a closed one is opened by
            // PrepareCommand.
            PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
            var val = cmd.ExecuteNonQuery();
            // Clearing detaches the SqlParameter objects from this command after execution; val
            // still holds the affected-row count.
            cmd.Parameters.Clear();
            return val;
        }

        public int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            var cmd = new SqlCommand();
            cmd.CommandTimeout = _dbConnToken.TimeOut;
            // The transaction must still be active, because after Commit or Rollback its
            // Connection is null and PrepareCommand would dereference it.
            PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
            var val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        public object ExecuteDirectSqlNonQuery(string query)
        {
            // Sends the whole query through an SMO ServerConnection over a
            // Microsoft.Data.SqlClient connection, which can run scripts split by GO separators;
            // no parameters or token timeout are applied.
            var connection = new Microsoft.Data.SqlClient.SqlConnection(ConnectionString);
            var serverConnection = new ServerConnection(connection);
            var server = new Server(serverConnection);

            // Returns the affected-row count from SMO, boxed as object.
            var val = server.ConnectionContext.ExecuteNonQuery(query);
            return val;
        }

        public IDataReader ExecuteReader(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            // Not wrapped in using, because ownership passes to the returned reader.
            var connection = new SqlConnection(ConnectionString);
            try
            {
                connection.Open();
                var cmd = new SqlCommand();
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                // With CloseConnection, disposing the reader closes this connection, so callers
                // must dispose the reader.
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return reader;
            }
            catch
            {
                // If anything fails before the reader is handed out, nothing else holds the
                // connection, so it is disposed here.
                connection.Dispose();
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

        public object ExecuteScalar(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                try
                {
                    connection.Open();
                    var cmd = new SqlCommand();
                    PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                    // Returns the first column of the first row, null when no rows come back and
                    // DBNull.Value when that cell is NULL.
                    var val = cmd.ExecuteScalar();
                    cmd.Parameters.Clear();
                    return val;
                }
                catch
                {
                    throw;
                }
                finally
                {
                }
            }
        }

        private void PrepareCommand(IDbCommand command, IDbConnection connection, IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            // Only a connection that is not Open gets opened, so callers may pass either an open
            // or a closed one.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            command.Connection = connection;
            command.CommandTimeout = _dbConnToken.TimeOut;
            command.CommandText = commandText;
            // The transaction is attached only when one is given; a SqlCommand on a connection
            // with a pending local transaction must have it set in order to execute.
            if (transaction != null)
            {
                command.Transaction = transaction;
            }
            command.CommandType = commandType;
            // add parameters
            if (commandParameters != null)
            {
                AddCommandAndParameter(command, commandParameters);
            }
        }

        private void AddCommandAndParameter(IDbCommand cmd, Dictionary<string, object> commandParameters = null)
        {
            if (commandParameters != null)
            {
                foreach (var parm in commandParameters)
                {
                    if (cmd != null)
                    {
                        // The cast works only because every caller here passes a SqlCommand.
                        var p = (SqlParameter)cmd.CreateParameter();
                        p.ParameterName = parm.Key;
                        // Keys become parameter names exactly as given, so they must match the
                        // names in the SQL text, and a null value becomes DBNull.Value; for
                        // example, {"@id": 5, "@note": null} binds @id=5 and @note=NULL.
                        p.Value = parm.Value ?? DBNull.Value;
                        // Only a value whose exact type is byte[] is marked Binary; every other
                        // value keeps the type SqlParameter infers from it.
                        if (parm.Value != null && parm.Value.GetType() == typeof(byte[]))
                        {
                            p.DbType = DbType.Binary;
                        }
                        cmd.Parameters.Add(p);
                    }
                }
            }
        }

        public void Dispose()
        {
            // Drops the token and the transaction reference, then disposes the shared connection,
            // which rolls back any transaction still pending on it.
            _dbTrans = null;
            _dbConnToken = null;
            _dbConn?.Dispose();
        }
    }
}

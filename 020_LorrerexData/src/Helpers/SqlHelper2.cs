/*
 * Runs SQL Server commands for an Azure DbConnToken with the same connection, transaction and
 * parameter-binding flow as SqlHelper. ConnectionString carries only server and database and
 * writes itself to LogUtil on every read. OpenTable, the ExecuteNonQuery overload taking a
 * CommandType, ExecuteReader and ExecuteScalar each get an access token from
 * DefaultAzureCredential for the Azure SQL Database scope and attach it to their fresh connection
 * before opening it. ExecuteDirectSqlNonQuery runs raw text through a plain SqlCommand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc.Utils;
using Azure.Identity;
using Microsoft.Data.SqlClient;
using Azure.Core;

namespace Lorrerex.Data.Helpers
{
    internal sealed class SqlHelper2 : IDbHelper
    {
        /// <summary>
        /// Supplies server, database and command timeout; Dispose sets it to null, after which
        /// ConnectionString returns null.
        /// </summary>
        private DbConnToken _dbConnToken;
        /// <summary>
        /// The single transaction from BeginTransaction on _dbConn, reset to null by
        /// CommitTransaction, RollbackTransaction and CloseConnection.
        /// </summary>
        private IDbTransaction _dbTrans;
        /// <summary>
        /// The long-lived connection for OpenConnection and the transaction methods; the query
        /// methods create their own connections instead.
        /// </summary>
        private IDbConnection _dbConn;

        public SqlHelper2(DbConnToken dbConntoken)
        {
            _dbConnToken = dbConntoken;
        }

        public string ConnectionString
        {
            get
            {
                if (_dbConnToken == null) return null;
                // Has no user, password or Authentication keyword, because SqlConnection rejects
                // an AccessToken combined with those; the token supplies the identity.
                var connectionString = $"Server=tcp:{_dbConnToken.Server},1433; Database={_dbConnToken.Database}; Encrypt=True; TrustServerCertificate=False;";
                // Logging runs on every access, including each DbConnection read, each
                // OpenConnection call and each query method.
                LogUtil.WriteLog(connectionString);
                return connectionString;
            }
            // The string is always built from the token, so assigning it is refused.
            set => throw new NotSupportedException();
        }

        public System.Data.Common.DbConnection DbConnection
        {
            get
            {
                // Each read returns a new, unopened connection that the caller must open and
                // dispose.
                var instance = new SqlConnection(ConnectionString);
                return instance;
            }
        }

        public IDbConnection OpenConnection()
        {
            // The connection object is created once and reused until CloseConnection clears it.
            if (_dbConn == null)
            {
                _dbConn = new SqlConnection(ConnectionString);
            }
            // Open runs on every call, so a second call without CloseConnection in between throws
            // on the already open connection.
            _dbConn.Open();
            return _dbConn;
        }

        // close data connection
        public void CloseConnection()
        {
            if (_dbConn == null) return;

            // SqlConnection.Close rolls back any pending transaction, and the transaction
            // reference is then dropped.
            _dbConn.Close();
            _dbConn = null;
            _dbTrans = null;
        }

        // begin transaction
        public IDbTransaction BeginTransaction()
        {
            // Returns null unless OpenConnection has left _dbConn open.
            if (_dbConn == null || _dbConn.State == ConnectionState.Closed) return null;
            // Repeated calls before commit or rollback return the same transaction rather than
            // starting a nested one.
            return _dbTrans ?? (_dbTrans = _dbConn.BeginTransaction());
        }

        // commit transaction
        public void CommitTransaction()
        {
            if (_dbTrans == null) return;
            // Clearing the field lets the next BeginTransaction start fresh; with no transaction
            // this method does nothing.
            _dbTrans.Commit();
            _dbTrans = null;
        }

        // undo transaction
        public void RollbackTransaction()
        {
            if (_dbTrans == null) return;
            // Clearing the field lets the next BeginTransaction start fresh; with no transaction
            // this method does nothing.
            _dbTrans.Rollback();
            _dbTrans = null;
        }

        public System.Data.DataTable OpenTable(string commandText, string tableName = null, Dictionary<string, object> dnParam = null)
        {
            return OpenTable(System.Data.CommandType.Text, commandText, tableName, dnParam);
        }

        public System.Data.DataTable OpenTable(System.Data.CommandType commandType, string commandText, string tableName = null, Dictionary<string, object> dnParam = null)
        {            
            // Uses its own connection, outside any transaction from BeginTransaction; the using
            // block disposes it on every exit.
            using (var conn = new SqlConnection(ConnectionString))
            {
                // Passing false leaves interactive browser sign-in out of the credential chain; a
                // new credential and token request are made on every call.
                var credential = new DefaultAzureCredential(false);
                // The token is set before Open because SqlConnection accepts AccessToken only
                // while closed; GetToken blocks and throws before the try block if no credential
                // in the chain succeeds.
                conn.AccessToken = credential.GetToken(new TokenRequestContext(new[] { "https://database.windows.net/.default" })).Token;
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
                            // A null or empty tableName becomes a new GUID string, so Fill and the
                            // lookup below use the same name.
                            tableName = (!string.IsNullOrEmpty(tableName)) ? tableName : Guid.NewGuid().ToString();
                            adap.Fill(ds, tableName);
                            // Only the table with that name is returned; further result sets are
                            // added to the DataSet under other names.
                            return ds.Tables[tableName];
                        }
                    }
                }
                catch
                {
                    // Rethrows unchanged while the using block still disposes the connection.
                    throw;
                }
                finally
                {
                }
            }
        }

        public int ExecuteNonQuery(string commandText, Dictionary<string, object> commandParameters = null)
        {
            return ExecuteNonQuery(System.Data.CommandType.Text, commandText, commandParameters);
        }

        public int ExecuteNonQuery(System.Data.CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                var credential = new DefaultAzureCredential(false);
                // This is the same token step as in OpenTable; the connection overload then finds
                // the connection open and only binds the command.
                connection.AccessToken = credential.GetToken(new TokenRequestContext(new[] { "https://database.windows.net/.default" })).Token;
                try
                {
                    connection.Open();
                    return ExecuteNonQuery(connection, commandType, commandText, commandParameters);
                }
                catch
                {
                    throw;
                }
            }
        }

        public int ExecuteNonQuery(IDbConnection connection, System.Data.CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            var cmd = new SqlCommand();
            cmd.CommandTimeout = _dbConnToken.TimeOut;
            // A caller-supplied connection is used as it is, must be a SqlConnection and stays
            // open afterwards; a closed one is opened by PrepareCommand.
            PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
            var val = cmd.ExecuteNonQuery();
            // Clearing detaches the parameters after execution; val still holds the affected-row
            // count.
            cmd.Parameters.Clear();
            return val;
        }

        public int ExecuteNonQuery(IDbTransaction transaction, System.Data.CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            var cmd = new SqlCommand();
            cmd.CommandTimeout = _dbConnToken.TimeOut;
            // The transaction must still be active, because after Commit or Rollback its
            // Connection is null.
            PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
            var val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        public object ExecuteDirectSqlNonQuery(string query)
        {
            // Runs the query as a single SqlCommand batch with the token timeout and no
            // parameters, unlike the SMO path in SqlHelper, and returns the affected-row count
            // boxed as object.
            using (var conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                using (var cmd = new SqlCommand(query, conn))
                {
                    cmd.CommandTimeout = _dbConnToken.TimeOut;
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        public IDataReader ExecuteReader(System.Data.CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            // Not wrapped in using, because ownership passes to the returned reader.
            var connection = new SqlConnection(ConnectionString);
            try
            {
                var credential = new DefaultAzureCredential(false);
                // The token is attached before Open, while the connection is still closed.
                connection.AccessToken = credential.GetToken(new TokenRequestContext(new[] { "https://database.windows.net/.default" })).Token;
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
                // A failure before the reader is handed out leaves no other owner, so the
                // connection is disposed here.
                connection.Dispose();
                throw;
            }
        }

        public object ExecuteScalar(string commandText, Dictionary<string, object> commandParameters = null)
        {
            return ExecuteScalar(System.Data.CommandType.Text, commandText, commandParameters);
        }

        public object ExecuteScalar(System.Data.CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                var credential = new DefaultAzureCredential(false);
                connection.AccessToken = credential.GetToken(new TokenRequestContext(new[] { "https://database.windows.net/.default" })).Token;
                try
                {
                    connection.Open();
                    var cmd = new SqlCommand();
                    PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                    // Returns the first column of the first row, null when there are no rows and
                    // DBNull.Value when that cell is NULL.
                    var val = cmd.ExecuteScalar();
                    cmd.Parameters.Clear();
                    return val;
                }
                catch
                {
                    throw;
                }
            }
        }
        
        private void PrepareCommand(IDbCommand command, IDbConnection connection, IDbTransaction transaction, System.Data.CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            // Only a connection that is not Open gets opened, so both open and closed connections
            // are accepted.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            command.Connection = connection;
            command.CommandTimeout = _dbConnToken.TimeOut;
            command.CommandText = commandText;
            // A pending local transaction on the connection must be set on the command for it to
            // execute, so one is attached whenever it is given.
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
                        // The cast relies on every caller here passing a SqlCommand.
                        var p = (SqlParameter)cmd.CreateParameter();
                        p.ParameterName = parm.Key;
                        // Keys become parameter names exactly as given and null values become
                        // DBNull.Value; for example, {"@id": 5, "@note": null} binds @id=5 and
                        // @note=NULL.
                        p.Value = parm.Value ?? DBNull.Value;
                        // Only an exact byte[] is marked Binary; every other value keeps the type
                        // SqlParameter infers from it.
                        if (parm.Value != null && parm.Value.GetType() == typeof(byte[]))
                        {
                            p.DbType = System.Data.DbType.Binary;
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

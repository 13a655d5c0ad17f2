/*
 * Runs SQL Server commands through System.Data.SqlClient, using a connection string built from a
 * DbConnToken. Overloads that take no connection or transaction open a new SqlConnection for each
 * call, and ExecuteReader leaves closing that connection to the reader it returns. Every Execute
 * path passes through PrepareCommand, which opens the connection if needed and sets the text,
 * type, transaction and parameters. OpenConnection and BeginTransaction keep one shared connection
 * and transaction, and the commit, rollback, close and dispose methods act on those.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Lorrerex.DbUtil.DbHelpers {
	sealed class SqlHelper : IDbHelper, IDisposable {
		/// <summary>
		/// Supplies the database, server, user and password fields; it is null after Dispose, which
		/// makes ConnectionString null.
		/// </summary>
		DbConnToken dbConnToken;
		/// <summary>
		/// Only OpenConnection, BeginTransaction, the commit and rollback methods, CloseConnection
		/// and Dispose use the shared transaction and connection; the per-call Execute methods
		/// never touch them.
		/// </summary>
		IDbTransaction dbTrans;
		IDbConnection dbConn;

		public string ConnectionString {
			get {
				// Placeholders are filled by argument position, not field order: Server becomes
				// data source, User becomes user id, Id becomes pwd and Database becomes initial
				// catalog.
				return dbConnToken != null ? string.Format (@"data source={3};packet size=4096;user id={1};pwd={2};persist security info=False;initial catalog={0}", dbConnToken.Database, dbConnToken.User, dbConnToken.Id, dbConnToken.Server) : null;
			}
			set {
				throw new NotSupportedException ();
			}
		}

		public SqlHelper (DbConnToken dbConntoken) {
			this.dbConnToken = dbConntoken;
		}

		void AddCommandAndParameter (IDbCommand cmd, Dictionary<string, object> commandParameters = null) {
			foreach (KeyValuePair<string, object> kvp in commandParameters) {
				SqlParameter p = (SqlParameter)cmd.CreateParameter ();
				p.ParameterName = kvp.Key;
				p.Value = kvp.Value;
				// Byte arrays are set to DbType.Binary explicitly, while other values keep the
				// type that SqlParameter infers from the value.
				if (kvp.Value != null && kvp.Value.GetType () == typeof (byte [])) {
					p.DbType = DbType.Binary;
				}
				cmd.Parameters.Add (p);
			}
		}

		public IDbTransaction BeginTransaction () {
			if (dbConn != null && dbConn.State != ConnectionState.Closed) {
				// Reuses the held transaction while it still belongs to the current connection and
				// starts a new one otherwise; returns null when OpenConnection has not opened
				// dbConn.
				if (dbTrans == null || dbTrans.Connection != dbConn) {
					dbTrans = dbConn.BeginTransaction ();
				}
				return dbTrans;
			}
			return null;
		}

		public void CloseConnection () {
			if (dbConn != null) {
				dbConn.Close ();
				// Clearing the field makes the next OpenConnection build a new connection.
				dbConn = null;
			}
		}

		public void CommitTransaction () {
			if (dbTrans != null)
				dbTrans.Commit ();
		}

		public void Dispose () {
			// Disposes the shared transaction before its connection, then clears every field, so
			// the instance no longer produces a connection string.
			if (dbTrans != null)
				dbTrans.Dispose ();
			if (dbConn != null)
				dbConn.Dispose ();
			dbTrans = null;
			dbConnToken = null;
			dbConn = null;
		}

		public int ExecuteNonQuery (string commandText, Dictionary<string, object> commandParameters = null) {
			return ExecuteNonQuery (CommandType.Text, commandText, commandParameters);
		}

		public int ExecuteNonQuery (CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null) {
			using (SqlConnection conn = new SqlConnection (ConnectionString)) {
				try {
					conn.Open ();
					return ExecuteNonQuery (conn, commandType, commandText, commandParameters);
				}
				catch {
					throw;
				}
				finally {
					if (conn.State != ConnectionState.Closed) {
						conn.Close ();
					}
				}
			}
		}

		/// <summary>
		/// Runs on the caller's connection, opening it if it is closed and leaving it open
		/// afterwards.
		/// </summary>
		public int ExecuteNonQuery (IDbConnection connection, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null) {
			SqlCommand sqlCmd = new SqlCommand ();
			PrepareCommand (sqlCmd, connection, null, commandType, commandText, commandParameters);
			int retVal = sqlCmd.ExecuteNonQuery ();
			sqlCmd.Parameters.Clear ();
			return retVal;
		}

		public int ExecuteNonQuery (IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null) {
			IDbCommand cmd = new SqlCommand ();
			// The command runs on the transaction's own connection and joins that transaction.
			PrepareCommand (cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
			int retVal = cmd.ExecuteNonQuery ();
			cmd.Parameters.Clear ();
			return retVal;
		}

		public IDataReader ExecuteReader (CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null) {
			SqlConnection conn = new SqlConnection (ConnectionString);
			try {
				conn.Open ();
				IDbCommand cmd = new SqlCommand ();
				PrepareCommand (cmd, conn, null, commandType, commandText, commandParameters);
				// With CloseConnection, the connection stays open until the caller closes or
				// disposes the reader, which then closes the connection as well.
				IDataReader retVal = cmd.ExecuteReader (CommandBehavior.CloseConnection);
				cmd.Parameters.Clear ();
				return retVal;
			}
			catch {
				// If opening or executing fails, no reader owns the connection, so it is closed
				// here before the exception is rethrown.
				conn.Close ();
				throw;
			}
		}

		public object ExecuteScalar (string commandText, Dictionary<string, object> commandParameters = null) {
			return this.ExecuteScalar (CommandType.Text, commandText, commandParameters);
		}

		public object ExecuteScalar (CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null) {
			using (SqlConnection conn = new SqlConnection (ConnectionString)) {
				try {
					conn.Open ();
					IDbCommand cmd = new SqlCommand ();
					PrepareCommand (cmd, conn, null, commandType, commandText, commandParameters);
					object retValue = cmd.ExecuteScalar ();
					cmd.Parameters.Clear ();
					return retValue;
				}
				catch {
					throw;
				}
				finally {
					if (conn.State != ConnectionState.Closed) {
						conn.Close ();
					}
				}
			}
		}

		public IDbConnection OpenConnection () {
			// Creates the shared connection on first use and then opens it; the returned object is
			// the same one that BeginTransaction and CloseConnection use.
			if (dbConn == null) {
				dbConn = new SqlConnection (ConnectionString);
			}
			dbConn.Open ();
			return dbConn;
		}

		public DataTable OpenTable (string sCommandText, string sTableName = null, Dictionary<string, object> dnParam = null) {
			return OpenTable (CommandType.Text, sCommandText, sTableName, dnParam);
		}

		public DataTable OpenTable (CommandType commandType, string sCommandText, string sTableName = null, Dictionary<string, object> dnParam = null) {
			using (SqlConnection conn = new SqlConnection (ConnectionString)) {
				try {
					conn.Open ();
					using (SqlCommand sqlCmd = new SqlCommand (sCommandText, conn)) {
						sqlCmd.CommandType = commandType;
						if (dnParam != null) {
							this.AddCommandAndParameter (sqlCmd, dnParam);
						}
						using (SqlDataAdapter adapter = new SqlDataAdapter (sqlCmd)) {
							DataSet dataSet = new DataSet ();
							// When no name is given, a new GUID string names the table so it can
							// be found in the DataSet after Fill.
							sTableName = !string.IsNullOrEmpty (sTableName) ? sTableName : Guid.NewGuid ().ToString ();
							adapter.Fill (dataSet, sTableName);
							conn.Close ();
							return dataSet != null ? dataSet.Tables [sTableName] : null;
						}
					}
				}
				catch {
					throw;
				}
				finally {
					if (conn.State != ConnectionState.Closed) {
						conn.Close ();
					}
				}
			}
		}

		void PrepareCommand (IDbCommand command, IDbConnection connection, IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null) {
			// Opens the connection only when it is not already open, so callers may pass it in
			// either state.
			if (connection.State != ConnectionState.Open) {
				connection.Open ();
			}

			command.Connection = connection;
			command.CommandText = commandText;

			if (transaction != null) {
				command.Transaction = transaction;
			}

			command.CommandType = commandType;
			if (commandParameters != null) {
				this.AddCommandAndParameter (command, commandParameters);
			}
		}

		public void RollbackTransaction () {
			if (dbTrans != null)
				dbTrans.Rollback ();
		}
	}
}

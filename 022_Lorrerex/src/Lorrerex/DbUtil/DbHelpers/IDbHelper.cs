/*
 * Declares the database helper contract. Statements can run on a connection the helper opens for
 * one call, on a caller's connection or inside a transaction. Results come back as affected-row
 * counts, a single scalar, a reader or a filled DataTable. OpenConnection, BeginTransaction,
 * CommitTransaction, RollbackTransaction and CloseConnection manage a single connection and
 * transaction that the helper holds.
 */
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.DbUtil.DbHelpers {
	public interface IDbHelper {
		string ConnectionString { get; set; }
		IDbTransaction BeginTransaction ();
		void CloseConnection ();
		void CommitTransaction ();
		/// <summary>
		/// Parameter dictionaries map parameter names to values, and null means the command has no
		/// parameters.
		/// </summary>
		int ExecuteNonQuery (string commandText, Dictionary<string, object> commandParameters = null);
		int ExecuteNonQuery (CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
		int ExecuteNonQuery (IDbConnection connection, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
		int ExecuteNonQuery (IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
		IDataReader ExecuteReader (CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
		object ExecuteScalar (string commandText, Dictionary<string, object> commandParameters = null);
		object ExecuteScalar (CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
		IDbConnection OpenConnection ();
		DataTable OpenTable (string sCommandText, string sTableName = null, Dictionary<string, object> dnParam = null);
		DataTable OpenTable (CommandType commandType, string sCommandText, string sTableName = null, Dictionary<string, object> dnParam = null);
		void RollbackTransaction ();
	}
}

/*
 * Declares the database kinds a helper can target and the contract every helper exposes. The
 * contract covers opening and closing a connection, beginning, committing and rolling back a
 * transaction, and running commands that return a table, a row count, a reader or a single value.
 * Named parameters go in as a dictionary of names to values.
 */
using Advantage.Data.Provider;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;
using Lorrerex.Data.Api;

namespace Lorrerex.Data.Helpers
{
    public enum DbSourceType
    {
        /// <summary>
        /// Numbering starts at 1, so Oledb is 2, Advantage 3 and Azure 4, and the default value
        /// zero matches no member.
        /// </summary>
        Mssql = 1,
        Oledb,
        Advantage,
        Azure
    }

    public interface IDbHelper
    {
        string ConnectionString { get; set; }

        IDbConnection OpenConnection();
        void CloseConnection();

        IDbTransaction BeginTransaction();
        void CommitTransaction();
        void RollbackTransaction();

        DataTable OpenTable(string commandText, string tableName = null, Dictionary<string, object> dnParam = null);
        DataTable OpenTable(CommandType commandType, string commandText, string tableName = null, Dictionary<string, object> dnParam = null);
        int ExecuteNonQuery(string commandText, Dictionary<string, object> commandParameters = null);
        int ExecuteNonQuery(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
        /// <summary>
        /// These overloads take a caller-supplied connection or transaction, so the command runs on
        /// it.
        /// </summary>
        int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
        int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
        IDataReader ExecuteReader(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);

        object ExecuteScalar(string commandText, Dictionary<string, object> commandParameters = null);
        object ExecuteScalar(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);

        object ExecuteDirectSqlNonQuery(string query);
    }
}

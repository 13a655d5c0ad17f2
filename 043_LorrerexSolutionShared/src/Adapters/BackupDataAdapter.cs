/*
 * Runs ad hoc reads and statements against the connection named by DbConnToken. Open builds a
 * SELECT over a named table with a condition tail supplied by the caller. ExecuteNonQuery sends a
 * raw statement, choosing the call by database source type.
 */
using System;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class BackupDataAdapter
        : BaseAdapter
    {
        public BackupDataAdapter(DbPointer dbPointer)
            : base(dbPointer, true) { }

        public override string TableName
        { 
            get; 
            set; 
        }

        #region Public Methods
        public DataTable Open(string tableName, string querycondition)
        {
            // Null or empty names throw before any query is built, but names made only of
            // whitespace pass this check.
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("table not found");
            }

            // Names without a dot are trimmed and bracketed, so "Emp " becomes "[Emp]"; dotted
            // names such as "dbo.Emp" are left without brackets.
            if (!tableName.Contains("."))
            {
                tableName = "[" + tableName.Trim() + "]";
            }
            
            // The fixed WHERE 1 = 1 lets querycondition be empty or start with AND, e.g. "AND ID =
            // 5".
            var query = "SELECT * FROM " + tableName.Trim() + " WHERE 1 = 1 " + querycondition;
            
            // The whole upper-cased text is checked, table name included, so a condition or name
            // containing these words is rejected.
            if ((query.ToUpper().Contains("DELETE FROM")) || (query.ToUpper().Contains("DROP ")) || (query.ToUpper().Contains("UPDATE ")))
            {
                throw new Exception("Illegal characters in query.");
            }

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            // A new GUID string is passed as the name for the returned table on every call.
            var dt = dbHelper.OpenTable(query, Guid.NewGuid().ToString(), null);

            return dt;
        }

        public object ExecuteNonQuery(string query)
        {
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            object nresult = null;

            // Advantage returns the ExecuteScalar result; Mssql returns null, and any other source
            // runs nothing and returns null.
            switch ((DbSourceType)DbConnToken.DbSource)
            {
                case DbSourceType.Advantage:
                    nresult = dbHelper.ExecuteScalar(query, null);
                    break;

                case DbSourceType.Mssql:
                    dbHelper.ExecuteDirectSqlNonQuery(query);
                    break;
            }

            return nresult;
        }
        #endregion
    }
}

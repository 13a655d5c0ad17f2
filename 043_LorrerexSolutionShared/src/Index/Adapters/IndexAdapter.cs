using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;

namespace Lorrerex.Solution.Shared.Index.Adapters
{
    /// <inheritdoc />
    /// <summary>
    /// Displays the index Adapter.
    /// </summary>
    public class IndexAdapter : BaseAdapter
    {
        /// <summary>
        /// Gets or Sets the DbPointer value.
        /// </summary>
        /// <param name="dbPointer"></param>
        public IndexAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
            
        }

        /// <inheritdoc />
        /// <summary>
        /// Gets the company SQL list data table.
        /// SELECT TOP 100 * FROM LOG_SQL.
        /// </summary>
        /// <returns>Return the data table of all the running query in the system.</returns>
        public DataTable GetSqlList(string company)
        {
            // Setting a company changes the shared connection token, so later queries through
            // DbConnToken target that company too.
            if(!string.IsNullOrEmpty(company))
                DbConnToken.Company =  company;
            string sql = "SELECT TOP 100 * FROM [LOG_SQL]";
            IDbHelper helper = DbHelperFactory.Instance(DbConnToken);
            var hasSql = helper.OpenTable(sql, "IndexDt");
            var dv = hasSql.AsDataView();
            // The filter is case-sensitive on the prefix, so only "select" and "Select" pass.
            // "SELECT" is excluded.
            dv.RowFilter = "QUERY LIKE 'select%' OR QUERY LIKE 'Select%'";
            // distinct = true keeps one row for each different query text.
            return dv.ToTable(true, "QUERY");
        }

        /// <summary>
        /// Gets the index list of a table.
        /// SELECT * FROM SYSTEM.INDEXES.
        /// </summary>
        /// <returns>Return the data table of the indexes of the table.</returns>
        /// <param name="tableName"></param>
        public DataTable GetIndexList(string tableName)
        {
            string condition = string.Empty;
            // An empty table name lists every index in the dictionary.
            if (!string.IsNullOrEmpty(tableName))
                condition = string.Format("WHERE INDEX_FILE_NAME='{0}.adi'", tableName.Replace("'", "''"));
            string sql = string.Format("SELECT * FROM SYSTEM.INDEXES {0}", condition);
            IDbHelper helper = DbHelperFactory.Instance(DbConnToken);
            return helper.OpenTable(sql, "IndexListDt");
        }
    }
}

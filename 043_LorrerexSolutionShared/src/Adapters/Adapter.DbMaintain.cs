/*
 * Runs SQL against the database behind DbConnToken. RunDbScripts executes any given script text,
 * and GetAllMssqlDbs reads the database names from the SQL Server catalog.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class DbMaintainAdapter : BaseAdapter
    {

        public DbMaintainAdapter(Lorrerex.Shared.Items.DbPointer dbPointer)
            : base(dbPointer)
        {
          
        }

        /// <summary>
        /// Not bound to a single table, so it returns a fixed name.
        /// </summary>
        public override string TableName
        {
            get { return "NOTABLE"; }
        }


        public void RunDbScripts(string script)
        {
            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);

            try
            {               
                 var result = dbHelper.ExecuteScalar(script, null);

            }
            catch 
            {
                // The bare throw rethrows the original exception with its stack trace.
                throw;

            }



        }



        public DataTable GetAllMssqlDbs()
        {
            // Names are upper-cased and sorted by their stored spelling.
            string sql = "SELECT UPPER([NAME]) AS DBNAME FROM MASTER.SYS.DATABASES ORDER BY [NAME]";

            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);


            var ds = dbHelper.OpenTable(sql, Guid.NewGuid().ToString(), null);
            return ds;




        }

    }
}

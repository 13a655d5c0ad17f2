using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Web;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// this class contain all the control method of data
    /// for example, remove data, add new data, check the status of data whether it is new or modified
    /// and it will call database, if there is a need to ask database for data
    /// </summary>
    public class GridHelper
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GridHelper()
        {
            
        }

        /// <summary>
        /// Get Table Name From Sql
        /// </summary>
        public string GetTableNameFromSQL(string sql)
        {
            // The query is lowercased first, so the table name returned is also lowercase.
            sql = sql.ToLower();
            string sTableName;
            int nWherePos = sql.IndexOf(" where");
            // The +5 skips the word " from". With no " from", IndexOf gives -1 and the start
            // becomes 4. Example: "select a from emp where x=1" gives "emp".
            int nFrom = sql.IndexOf(" from") + 5;

            // Only the first " where" counts, so a where inside a sub-query before the outer one
            // cuts the name there.
            if (nWherePos > 0)
                sTableName = sql.Substring(nFrom, nWherePos - nFrom);
            else
                sTableName = sql.Substring(nFrom, sql.Length - nFrom);

            return sTableName.Trim();
        }

        /// <summary>
        /// Get Primary Columns
        /// </summary>
        public List<string> GetPrimaryColumns(DbConnect dbConn, string table)
        {
            // If no connection is passed, a new one is opened from the session and closed
            // before return.
            bool bOwnConn = dbConn == null;
            if (dbConn == null)
            {
                dbConn = new DbConnect();
                dbConn.OpenConnection((DbToken)HttpContext.Current.Session["DbToken"]);
            }

            List<string> PriColumns = new List<string>();

            // The table name is uppercased and single quotes are doubled for the literal.
            string sCommand = "select Name from PRIMARYCOLUMNS where PARENT = '" + table.ToUpper().Replace("'", "''") + "'";
            dbConn.OpenTable(sCommand, "PRIMARY");

            // When the lookup returns no table, this reads the fixed 'Medical' columns on a
            // separate connection, which is released before return.
            DbConnect dbPrimary = dbConn;
            if (dbConn.dbDataSet.Tables["PRIMARY"] == null)
            {
                dbPrimary = new DbConnect();
                GetPrimaryColumnsTable(ref dbPrimary);
            }

            if (dbPrimary.dbDataSet.Tables["PRIMARY"] != null)
            {
                foreach (DataRow dr in dbPrimary.dbDataSet.Tables["PRIMARY"].Rows)
                    PriColumns.Add(dr["NAME"].ToString().Trim());
            }

            if (dbPrimary != dbConn)
                dbPrimary.Dispose();
            if (bOwnConn)
                dbConn.Dispose();

            return PriColumns;
        }

        /// <summary>
        /// Get Primary Cols
        /// </summary>
        public void GetPrimaryColumnsTable(ref DbConnect dbConn)
        {
            // This disposes the connection that was passed in, so the caller must not reuse it.
            dbConn.Dispose();
            dbConn = new DbConnect();
            dbConn.OpenConnection((DbToken)HttpContext.Current.Session["DbToken"]);

            string sCommand = "select Name from PRIMARYCOLUMNS where PARENT = 'Medical'";
            dbConn.OpenTable(sCommand, "PRIMARY");
        }


        /// <summary>
        ///  Assemble SelectCommand
        /// </summary>
        public string AssembleSelectCommand(string[] columns, string table, string condition, bool bForApprover, string sSupCode)
        {
            if (String.IsNullOrEmpty(table) || (columns.Length == 0))
                throw new Exception("grid columns and table can not be empty.");

            // Columns and table are joined in as they are, so they must come from code and not
            // from users.
            string SQL = "select " + string.Join(",", columns);
            SQL += " from " + table;

            if (!String.IsNullOrEmpty(condition))
                SQL += " where " + condition;

            // The approver filter starts with AND after a condition, or with WHERE when there is
            // no condition.
            if (bForApprover)
            {
                SQL += (String.IsNullOrEmpty(condition) ? " WHERE" : " AND") + " (CURR_SUPERVISOR_CODE ='" + sSupCode.Trim().Replace("'", "''") + "' OR CURR_STANDIN = '" + sSupCode.Trim().Replace("'", "''") + "') ";  //AS One of the criteria for approving claims and medicals
                SQL += " AND CLAIM_APPROVED IS NULL ";
            }

            // REC_ID must be a column of the table, because every query is ordered by it.
            SQL += " ORDER BY REC_ID ";
            
            return SQL;
        }

        /// <summary>
        ///  Swich IAdapter to SQL or ADS(Default)
        /// </summary>
        public void SwitchDbType(ref IDbConnection dbconn, ref IAdapter adp)
        {
            DbToken objDbConn = HttpContext.Current.Session["DbToken"] as DbToken;

            // A source of 3 is Advantage (DbConnect opens an AdsConnection for it). Any other source
            // leaves adp unchanged.
            switch (objDbConn.DbSource)
            {
                case DbConstant.DB_SQL:
                    adp = new SqlAdapter((System.Data.SqlClient.SqlConnection)dbconn);
                    break;

                case 3:
                    adp = new AdsAdapter(dbconn);
                    break;
            }

        }
    }

}

/*
 * Reads and updates rows of the INTPASS table. Open selects all columns, optionally for a single
 * ID, into a dataset table whose name the caller supplies. Update sets PASSWORD on the row whose
 * ID is the item's employee number. Both methods copy the connection's error text into ErrMsg when
 * the database call fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;


namespace Lorrerex.eSolution.eClaim.Data
{
    public class PasswordAdapter : BaseAdapter
    {
        #region Data Structure

        public class Query
        {
            public string Id;
            public string Password; 
        }

        public enum Field
        {
            Default
        }

        public class Parameter
        {
            public Field Field;           // A comma separated list of fields you wish returned, defaults to all fields in table 
            public GroupBy GroupBy;       // A comma separated list of fields on which to group the results, defaults to the primary key 
            public OrderBy OrderBy;       // A comma separated tlist of fields you wish to sort on 
            new public Query Query = new Query();
        }
        #endregion

        #region Members
        private readonly string TableName = "INTPASS";
        #endregion
        #region Methods

        /// <summary>
        /// sTableName only names the result table in the dataset; the SQL always reads from
        /// TableName. With an Id the statement becomes "select * from INTPASS where ID =
        /// &lt;ParamSyntax&gt;ID" followed by an empty order-by; without one, every row is
        /// returned. The choice between " and " and " where " lets further conditions follow the
        /// first.
        /// </summary>
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmPassword)
        {
            Dictionary<String, Object> parameters = new Dictionary<String, Object>(); 

            string SqlWhereStmt = string.Empty;

            if (!string.IsNullOrEmpty(prmPassword.Query.Id))
            {
                SqlWhereStmt += ((SqlWhereStmt.Length > 0) ? " and " : " where ");
                SqlWhereStmt = SqlWhereStmt + "ID = " + dbConn.ParamSyntax + "ID";
                parameters.Add("ID", prmPassword.Query.Id);
            }

            string fields = "*";
            string orderBy = "";
            string sql = @"select {0} from {1} {2} {3}";
            sql = String.Format(sql, fields, TableName, SqlWhereStmt, orderBy);
            bool blnSucceed = dbConn.OpenTable(sql, sTableName,parameters);
            if (!blnSucceed)
            {
                base.ErrMsg = dbConn.ErrMsg;
            }

            return blnSucceed;
        }

        /// <summary>
        /// Sets PASSWORD to itmPassword.sPassword on the row whose ID equals sEmpNo. It returns
        /// false with ErrMsg set when the update fails, and true otherwise.
        /// </summary>
        public bool Update(ref DbConnect dbConn, PasswordItem itmPassword)
        {

            //Member Vars
            Dictionary<String, Object> parameters = new Dictionary<String, Object>{ 
                { "PASSWORD", itmPassword.sPassword }, 
                { "ID", itmPassword.sEmpNo }};

            string strSql = @"update INTPASS set PASSWORD = " + dbConn.ParamSyntax + "PASSWORD" +
                           @"
                           where ID = " + dbConn.ParamSyntax + "ID";

            if (!dbConn.ExecuteNonQuery(strSql, false,parameters))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;

            }
            return true;
        }
        #endregion
    }
}

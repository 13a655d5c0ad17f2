/*
 * Reads and maintains CLM_EMP_CAP rows, which hold an employee number and an amount, through a
 * DbConnect the caller supplies. Get aliases the table as C so that the Basic column list can
 * fetch EMP_NAME from EMPLOYEE with a correlated subquery. It collects optional conditions in
 * lQuery for AdapterHelper.JoinQuery and reads the result from dbDataSet under "dtEmpCap".
 * InsertEmployee adds one row for each employee still active on a given date who is not yet
 * listed. Insert, Update and Delete change single rows and copy dbConn.ErrMsg into ErrMsg on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;

// Additional using files
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Core.DataObject;

namespace Lorrerex.eSolution.eClaim.Data.Adapter
{
    public class ClmEmpCapAdapter : BaseAdapter
    {
        private string _tableName = "CLM_EMP_CAP";
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>
        /// An empty EmpNo and a false EmpNoFilter add no condition; when both are set, both
        /// conditions go to JoinQuery.
        /// </summary>
        public class Query
        {
            public string EmpNo = string.Empty;
            public bool EmpNoFilter = false;
        }

        public enum Field
        {
            Basic,
            All
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        public enum OrderBy
        {
            EmpNo = 1,
            // CLM_EMP_CAP keeps no amended time: rows come in ID (insert) order.
            ByAmendedDateTime
        }

        public DataTable Get(ref DbConnect dbConn, Parameter prm)
        {
            string selectFields = "*", whereClause = string.Empty;
            Dictionary<string, object> htPrm = new Dictionary<string, object>();
            List<string> lQuery = new List<string>();

            switch (prm.Field)
            {
                case Field.Basic:
                    // The subquery refers to C.EMP_NO, so it relies on the alias added to the
                    // table name below; an employee number with no EMPLOYEE row gives a null
                    // EMP_NAME.
                    selectFields = "ID,EMP_NO,(SELECT EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=C.EMP_NO) AS EMP_NAME,AMOUNT \n";
                    break;
            }

            if (string.IsNullOrEmpty(prm.Query.EmpNo) == false)
            {
                htPrm.Add("EMP_NO", prm.Query.EmpNo);
                // This condition carries a {0} placeholder instead of dbConn.ParamSyntax and is
                // handed to JoinQuery exactly as written.
                lQuery.Add("EMP_NO={0}EMP_NO");
            }

            if (prm.Query.EmpNoFilter)
            {
                // Adds a fixed condition matching employee numbers that contain either of two
                // literal substrings; it binds no parameter.
                lQuery.Add("(EMP_NO like '%RHO%' or EMP_NO like '%SCH%')");
            }

            string sSQL, orderBy = "order by ID \n";

            // Only EmpNo (1) changes the sort; an unset OrderBy is 0 and keeps order by ID.
            switch (prm.OrderBy)
            {
                case OrderBy.EmpNo:
                    orderBy = "order by EMP_NO \n";
                    break;
            }

            // The trailing space keeps the alias C apart from the join text that follows in the
            // format string.
            string tableAlias = TableName + " C ";
            sSQL = string.Format("select {0} from {1} {2} {3} {4}", selectFields, tableAlias, AdapterHelper.JoinQuery(ref dbConn, lQuery, ""), whereClause, orderBy);

            // Returns null on failure without setting ErrMsg.
            if (dbConn.OpenTable(sSQL, false, "dtEmpCap", htPrm) == false)
                return null;
            else
                return dbConn.dbDataSet.Tables["dtEmpCap"];
        }

        public bool Insert(ref DbConnect dbConn, ClmEmpCapItem item)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() { 
                { "EMP_NO",item.EmpNo},
                { "AMOUNT",item.Amount}
            };

            string sSQL = "insert into " + "CLM_EMP_CAP" + " " +
                         "(EMP_NO,AMOUNT) values (" + dbConn.ParamSyntax + "EMP_NO," + dbConn.ParamSyntax + "AMOUNT)";

            if (dbConn.ExecuteNonQuery(sSQL, false, htPrm) == false)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Copies EMP_NO from EMPLOYEE for each employee whose TERMINATION_DATE is null or on or
        /// after dtLogin. Numbers already in CLM_EMP_CAP are skipped, so a repeated call adds only
        /// employees who newly qualify, and AMOUNT is not given.
        /// </summary>
        public bool InsertEmployee(ref DbConnect dbConn, DateTime dtLogin)
        {
            // dtLogin is sent as a yyyy-MM-dd string, so its time of day is dropped; an employee
            // terminating on that same day is still included because the test is >=.
            Dictionary<string, object> htPrm = new Dictionary<string, object>() { 
                { "CURRENT_DATE",dtLogin.ToString("yyyy-MM-dd")}
            };

            string sSQL = "INSERT INTO CLM_EMP_CAP (EMP_NO) SELECT EMP_NO FROM EMPLOYEE WHERE (TERMINATION_DATE IS NULL OR TERMINATION_DATE>=" + dbConn.ParamSyntax + "CURRENT_DATE) AND EMP_NO NOT IN (SELECT EMP_NO FROM CLM_EMP_CAP);";

            if (dbConn.ExecuteNonQuery(sSQL, false, htPrm) == false)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        public bool Update(ref DbConnect dbConn, ClmEmpCapItem item)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() {   
                {"ID",item.Id},
                {"EMP_NO",item.EmpNo},
                {"AMOUNT",item.Amount}
            };

            // Rewrites both EMP_NO and AMOUNT of the row matched by ID.
            string sSQL = "update " + "CLM_EMP_CAP" + " set " +
                        "EMP_NO" + " = " + dbConn.ParamSyntax + "EMP_NO" + "," +
                "AMOUNT" + " = " + dbConn.ParamSyntax + "AMOUNT" + " " +
                            "where " + "ID" + " = " + dbConn.ParamSyntax + "ID ";

            object[] aAudit = new object[] { true, item, "Update Employee Capping" };

            if (dbConn.ExecuteNonQuery(sSQL, false, htPrm, aAudit) == false)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        public bool Delete(ref DbConnect dbConn, int id)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() { {
                "ID",id
            }};

            string sSQL = "delete from " + "CLM_EMP_CAP" + " where " + "ID" + " = " + dbConn.ParamSyntax + "ID";

            // The audit array gets a new ClmEmpCapItem, not the row being removed.
            ClmEmpCapItem item = new ClmEmpCapItem();
            object[] aAudit = new object[] { true, item, "Delete Employee Capping" };
            if (dbConn.ExecuteNonQuery(sSQL, false, htPrm, aAudit) == false)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }
    }
}

/*
 * Reads and writes rows of the CLM_APP_FLOW_AUDIT table through a DbConnect that the caller
 * supplies. Open turns each filled field of a Query into a parameterized equality test and joins
 * them into one where clause. It then loads the matching rows into a named result table on the
 * connection. Insert writes one audit entry built from a ClmAppFlowAuditItem. Both methods return
 * the connection's success flag and, on failure, copy its ErrMsg into the inherited ErrMsg.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmAppFlowAudit : BaseAdapter
    {
        #region Query Criteria
        /// <summary>
        /// Filter values for Open. Each field is skipped while it holds its default: Id not above
        /// zero, a null or empty string, or LogDate equal to DateTime.MinValue. A fresh Query
        /// therefore adds no conditions and selects every row.
        /// </summary>
        public class Query
        {
            public int Id = 0;
            public string Type;
            public DateTime LogDate = DateTime.MinValue;
            public string User;
            public string Ip;
        }
        #endregion

        #region Parameter
        public class Parameter
        {
            public Field Field = Field.Default;
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }
        #endregion

        #region Public Enumeration
        public enum Field
        {
            Default
        }
        #endregion

        private const string TableName = "CLM_APP_FLOW_AUDIT";

        #region Open
        /// <summary>
        /// sTableName names the result table that OpenTable fills, not the database table, which is
        /// always TableName. prmAppPath and its Query are dereferenced directly, so neither may be
        /// null.
        /// </summary>
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmAppPath)
        {
            Dictionary<string, object> dctParam = new Dictionary<string, object>();

            string sWhereClause = string.Empty;

            if (prmAppPath.Query.Id > 0)
            {
                // The first active filter opens the clause with " where " and each later one adds
                // " and ". For example, Id 7 and Type "A" give " where ID=<p>ID and
                // [TYPE]=<p>TYPE", where <p> is dbConn.ParamSyntax, and dctParam then holds ID=7
                // and TYPE="A".
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                sWhereClause += "ID=" + dbConn.ParamSyntax + "ID";
                dctParam.Add("ID", prmAppPath.Query.Id);
            }

            if (!string.IsNullOrEmpty(prmAppPath.Query.Type))
            {
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                // TYPE is bracketed in the SQL because it can clash with a reserved
                // word; the parameter names stay unbracketed.
                sWhereClause += "[TYPE]=" + dbConn.ParamSyntax + "TYPE";
                dctParam.Add("TYPE", prmAppPath.Query.Type);
            }

            if (!string.IsNullOrEmpty(prmAppPath.Query.User))
            {
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                // The search filters on LOG_USER, the column Insert writes the user to.
                sWhereClause += "LOG_USER=" + dbConn.ParamSyntax + "LOG_USER";
                dctParam.Add("LOG_USER", prmAppPath.Query.User);
            }

            if (prmAppPath.Query.LogDate != DateTime.MinValue)
            {
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                // The date is compared with =, so it matches only rows whose LOG_DATE equals the
                // given DateTime exactly, time part included.
                sWhereClause += "LOG_DATE=" + dbConn.ParamSyntax + "LOG_DATE";
                dctParam.Add("LOG_DATE", prmAppPath.Query.LogDate);
            }

            if (!string.IsNullOrEmpty(prmAppPath.Query.Ip))
            {
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                sWhereClause += "IP=" + dbConn.ParamSyntax + "IP";
                dctParam.Add("IP", prmAppPath.Query.Ip);
            }

            string sSql = "select * from {0} {1} {2}";
            // The third slot is filled with an empty string, so the statement has no ORDER BY and
            // row order is left to the database.
            sSql = string.Format(sSql, TableName, sWhereClause, "");

            bool bResult = dbConn.OpenTable(sSql, sTableName, dctParam);

            if (!bResult)
            {
                // Only the failure path touches ErrMsg, so a message from an earlier failed call
                // stays in place after a later success.
                ErrMsg = dbConn.ErrMsg;
            }
            return bResult;
        }
        #endregion
        
        #region Insert
        public bool Insert(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowAuditItem itmAppFlowAudit)
        {
            #region Parameterized values
            // ID is not in this list, so the insert supplies only these four columns. The same
            // dictionary feeds the column list, the placeholder list and the parameter values
            // passed to ExecuteNonQuery.
            Dictionary<string, object> dctValues = new Dictionary<string, object>
            {
                { "TYPE", itmAppFlowAudit.Type },
                { "LOG_DATE", itmAppFlowAudit.Log_Date },
                { "LOG_USER", itmAppFlowAudit.User },
                { "IP", itmAppFlowAudit.Ip }
            };
            #endregion

            // constructing both Column Names and Column Values
            string sColumns = GetCombinedSqlString(dbConn, Operation.Insert, dctValues);
            string sParamSyntax = GetCombinedSqlString(dbConn, Operation.InsertParams, dctValues);

            string sSql = "insert into {0}({1}) values({2})";
            sSql = string.Format(sSql, TableName, sColumns, sParamSyntax);

            bool bResult = dbConn.ExecuteNonQuery(sSql, bWithTrans, dctValues);

            if (!bResult)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bResult;
        }
        #endregion
    }
}

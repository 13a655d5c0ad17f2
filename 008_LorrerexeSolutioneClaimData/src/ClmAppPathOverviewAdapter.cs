/*
 * Reads, inserts and deletes rows of CLM_APP_FLOW_OVERVIEW, which are written with CLAIM_TYPE,
 * CATEGORY, CLAIM_LIMIT_ID, LIMIT_FROM, LIMIT_TO, APP_PATH_CODE and QUERY columns. Open builds a
 * parameterized where clause from whichever Query fields are set. It loads the matching rows, in a
 * fixed sort order, into a named result table on the caller's DbConnect. Insert writes one row
 * and, in the same batch, reads back a value that it returns as an int. Delete removes rows
 * matching whichever keys the item carries. Failures copy the connection's ErrMsg into the
 * inherited ErrMsg.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;


namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmAppPathOverviewAdapter : BaseAdapter
    {
        #region Query Criteria
        /// <summary>
        /// Open filters on Id when it is above zero, and on ClaimType, Category, AppPathCode and
        /// QuerySql when they are non-empty. All tests are equality tests joined with and.
        /// </summary>
        public class Query
        {
            public int Id = 0;
            public string ClaimType;
            public string Category;
            public int ClaimId;
            public double LimitFrom;
            public double LimitTo;
            public string AppPathCode;
            public string QuerySql;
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
        private readonly string TableName = "CLM_APP_FLOW_OVERVIEW";
        #region Open
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmAppPath)
        {
            Dictionary<string, object> dctParam = new Dictionary<string, object>();

            string sWhereClause = string.Empty;

            if (prmAppPath.Query.Id > 0)
            {
                // The first active filter starts the clause with " where " and later ones add "
                // and ". For example, ClaimType "A" and Category "B" give " where
                // CLAIM_TYPE=<p>CLAIM_TYPE and CATEGORY=<p>CATEGORY".
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                sWhereClause += "ID=" + dbConn.ParamSyntax + "ID";
                dctParam.Add("ID", prmAppPath.Query.Id);
            }

            if (!string.IsNullOrEmpty(prmAppPath.Query.ClaimType))
            {
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                sWhereClause += "CLAIM_TYPE=" + dbConn.ParamSyntax + "CLAIM_TYPE";
                dctParam.Add("CLAIM_TYPE", prmAppPath.Query.ClaimType);
            }

            if (!string.IsNullOrEmpty(prmAppPath.Query.Category))
            {
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                sWhereClause += "CATEGORY=" + dbConn.ParamSyntax + "CATEGORY";
                dctParam.Add("CATEGORY", prmAppPath.Query.Category);
            }

            if (!string.IsNullOrEmpty(prmAppPath.Query.AppPathCode))
            {
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                sWhereClause += "APP_PATH_CODE=" + dbConn.ParamSyntax + "APP_PATH_CODE";
                dctParam.Add("APP_PATH_CODE", prmAppPath.Query.AppPathCode);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.QuerySql))
            {
                sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
                // QuerySql is compared with the QUERY column through a parameter, so the text is
                // matched as a value by exact equality.
                sWhereClause += "QUERY=" + dbConn.ParamSyntax + "QUERY";
                dctParam.Add("QUERY", prmAppPath.Query.QuerySql);
            }


            string sQueryFields = "*";
            // The fixed ordering groups rows by claim type, category and path code, then ascends
            // through LIMIT_FROM, so within one group the lowest limit band comes first.
            string sOrderBy = " ORDER BY CLAIM_TYPE,CATEGORY,APP_PATH_CODE,LIMIT_FROM";

            string sSql = "select " + sQueryFields + " from {0} {1} {2}";
            sSql = string.Format(sSql, TableName, sWhereClause, sOrderBy);

            bool bResult = dbConn.OpenTable(sSql, sTableName, dctParam);

            if (!bResult)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bResult;
        }
        #endregion

        #region Insert
        /// <summary>
        /// Returns an int produced from the scalar result rather than a success flag. The ID column
        /// is not among the written values.
        /// </summary>
        public int Insert(ref DbConnect dbConn, bool bWithTrans, ClmAppPathOverviewItem itmAppPath)
        {
            #region Parameterized values
            Dictionary<string, object> dctValues = new Dictionary<string, object>
            {
                { "CLAIM_TYPE", itmAppPath.ClaimType },
                { "CATEGORY", itmAppPath.Category },
                { "CLAIM_LIMIT_ID", itmAppPath.Claim_Limit_Id },
                { "LIMIT_FROM", itmAppPath.Limit_From },
                { "LIMIT_TO", itmAppPath.Limit_To },
                { "APP_PATH_CODE", itmAppPath.AppPathCode },
                { "QUERY", itmAppPath.Query }
            };
            #endregion

            // constructing both Column Names and Column Values
            string sColumns = GetCombinedSqlString(dbConn, Operation.Insert, dctValues);
            string sParamSyntax = GetCombinedSqlString(dbConn, Operation.InsertParams, dctValues);

            // After the insert, the same batch selects LASTAUTOINC(STATEMENT) from system.iota,
            // and ExecuteScalar places that single value in sResult.
            string sSql = "insert into {0}({1}) values({2});SELECT LASTAUTOINC(STATEMENT) FROM system.iota;";
            sSql = string.Format(sSql, TableName, sColumns, sParamSyntax);

            // sResult starts as null and is filled only by ExecuteScalar.
            object sResult = null;
            bool bResult = dbConn.ExecuteScalar(sSql, bWithTrans, ref sResult, dctValues);
            if (!bResult)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            // The conversion runs whether or not the call succeeded. On failure ErrMsg is set, yet
            // the method still returns Extensionz.ToInt32 applied to sResult.
            return Extensionz.ToInt32(sResult);
        }
        #endregion

        #region Delete
        public bool Delete(ref DbConnect dbConn, bool bWithTrans, ClmAppPathOverviewItem itmAppPath)
        {
            #region Parameterized values and reference keys
            // Criteria if delete is to be done for a particular row or rows
            Dictionary<string, object> dctRefKeys = new Dictionary<string, object>();
            // Each key is added only when set: Id above zero, and Category and ClaimType
            // non-empty. For example, Id 0 with Category "A" and ClaimType "B" gives a where
            // clause over CATEGORY and CLAIM_TYPE that covers every row sharing that pair.
            if (itmAppPath.Id > 0) dctRefKeys.Add("ID", itmAppPath.Id);
            if (!string.IsNullOrEmpty(itmAppPath.Category)) dctRefKeys.Add("CATEGORY", itmAppPath.Category);
            if (!string.IsNullOrEmpty(itmAppPath.ClaimType)) dctRefKeys.Add("CLAIM_TYPE", itmAppPath.ClaimType);
            #endregion

            // constructing the where clause
            string sWhereClause = GetCombinedSqlString(dbConn, Operation.WhereUpdateDelete, dctRefKeys);

            string sSql = "delete from {0} ";
            // The where text is appended only when at least one key was added; with none, the
            // statement carries no where clause.
            sSql += dctRefKeys.Count > 0 ? " where {1} " : "";
            sSql = string.Format(sSql, TableName, sWhereClause);

            bool bResult = dbConn.ExecuteNonQuery(sSql, bWithTrans, dctRefKeys);

            if (!bResult)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bResult;
        }
        #endregion
    }
}

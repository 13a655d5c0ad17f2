/*
 * Maintains the FLOW_QUERY lookup of query codes and descriptions. Open lists them as
 * FlowQueryItem objects, and Insert, Update and Delete change them through the shared DbConnect
 * using dbConn.ParamSyntax placeholders. Update and Delete send a history array to ExecuteNonQuery
 * and copy dbConn.ErrMsg to base.ErrMsg on failure. Insert only returns the ExecuteNonQuery
 * result.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class FlowQueryAdapter : BaseAdapter
    {
        private const string TableName = "FLOW_QUERY";

        #region SELECT

        /// <summary>
        /// Lists all query codes ordered by description, or only the one matching sCode when sCode
        /// is not blank after trimming. sCode must not be null because it is trimmed unchecked.
        /// Returns null on failure or when no rows are found.
        /// </summary>
        public IEnumerable<FlowQueryItem> Open(ref DbConnect dbConn, string sCode)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>();
            string sSql = @"SELECT QUERY_CODE,QUERY_DESC FROM FLOW_QUERY WHERE QUERY_CODE IS NOT NULL";

            if (!string.IsNullOrEmpty(sCode.Trim()))
            {
                odbParams.Add("QUERY_CODE", sCode.Trim());
                sSql += " AND QUERY_CODE =" + dbConn.ParamSyntax + "QUERY_CODE ";
            }
            sSql += " ORDER BY QUERY_DESC";

            if (!dbConn.OpenTable(sSql, false, "dtFlowQueryItem", odbParams))
            {
                return null;
            }

            DataTable tableFlowQueryItem = dbConn.dbDataSet.Tables["dtFlowQueryItem"];
            if (tableFlowQueryItem != null && tableFlowQueryItem.Rows.Count > 0)
            {
                return tableFlowQueryItem.ToCollection<FlowQueryItem>();
            }
            return null;
        }

        #endregion

        #region INSERT

        /// <summary>
        /// Adds a code with its description as given, without trimming; no history array is passed
        /// and ErrMsg is not set on failure.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, string sQueryCode, string sQueryDesc)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>()
                {
                    {"QUERY_CODE", sQueryCode},
                    {"QUERY_DESC", sQueryDesc}
                };

            string sSql = "insert into FLOW_QUERY (QUERY_CODE,QUERY_DESC) values ("
                + dbConn.ParamSyntax + "QUERY_CODE,"
                + dbConn.ParamSyntax + "QUERY_DESC)";

            return dbConn.ExecuteNonQuery(sSql, false, odbParams);
        }

        #endregion

        #region UPDATE

        /// <summary>
        /// Only QUERY_DESC changes, and the code selects the row. Both fields are trimmed first, so
        /// neither may be null.
        /// </summary>
        public bool Update(ref DbConnect dbConn, FlowQueryItem itmQuery)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>()
                {
                    {"QUERY_CODE", itmQuery.sQueryCode.Trim() },
                    {"QUERY_DESC", itmQuery.sQueryDesc.Trim()}
                };

            string sSql = "update FLOW_QUERY set " +
                "QUERY_DESC = " + dbConn.ParamSyntax + "QUERY_DESC " +
                "where QUERY_CODE = " + dbConn.ParamSyntax + "QUERY_CODE";

            #region UPDATE HISTORY FIELD
            object[] sHistoryField = new object[] { true, itmQuery, "Update Flow Query" };
            #endregion

            if (!dbConn.ExecuteNonQuery(sSql, false, odbParams, sHistoryField))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion

        #region DELETE

        /// <summary>
        /// Deletes by exact code, and the history entry receives a new, empty FlowQueryItem rather
        /// than the deleted row. Flow rows that use the code are not touched here;
        /// EmpApprovalFlowAdapter.IsApprovalFlowUsing reports whether any exist.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, string sQuery)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>()
            {
                {"QUERY_CODE", sQuery}
            };

            string sSql = "DELETE FROM FLOW_QUERY WHERE QUERY_CODE = " + dbConn.ParamSyntax + "QUERY_CODE";

            #region UPDATE HISTORY FIELD
            FlowQueryItem temps = new FlowQueryItem();
            object[] sHistoryField = new object[] { true, temps, "Delete Flow Query" };
            #endregion

            if (!dbConn.ExecuteNonQuery(sSql, false, odbParams, sHistoryField))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        #endregion

        #region Parameter Class

        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        /// <summary>
        /// This class has no fields, because every method takes its inputs as arguments.
        /// </summary>
        public class Query
        {
        }
        #endregion
    }
}

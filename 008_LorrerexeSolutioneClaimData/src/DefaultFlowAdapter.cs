/*
 * Reads and maintains default approval-flow rows in DEFAULT_FLOW and answers existence checks
 * against the approval-flow tables, all through a DbConnect passed in by reference. Each query
 * loads into a named table of dbConn.dbDataSet and is read back from there, so a later call that
 * reuses the same table name replaces what an earlier one loaded. Select methods return null both
 * when the query fails and when it finds no rows. Write methods return false on failure, and most
 * of them copy dbConn.ErrMsg into ErrMsg when they do. The nested Query and Parameter classes
 * carry the inputs for the approval-flow checks.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class DefaultFlowAdapter : BaseAdapter
    {
        #region "Select"
        #region Open

        /// <summary>
        /// Filter clause built by Open. It is reassigned with = on each call before being appended
        /// to, so conditions never carry over from a previous call.
        /// </summary>
        private string sWhere;
        /// <summary>
        /// Returns the rows of one flow group and query, lowest level first. Both strings must be
        /// non-null, because Trim runs before the emptiness test.
        /// </summary>
        public IEnumerable<DefaultFlowItem> Open(ref DbConnect dbConn, string sFlowGroup, string sQuery)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>();

            string sSQLStatement = @"SELECT AUTOID,FLOW_GROUP,QUERY,LEVEL,SUPERVISOR,STANDIN,EDITABLE 
                            FROM DEFAULT_FLOW WHERE AUTOID IS NOT NULL ";

            // A blank or whitespace group becomes the literal text '$', quotes included. It then
            // matches only rows whose FLOW_GROUP holds exactly that text, rather than widening the
            // filter.
            sFlowGroup = !string.IsNullOrEmpty(sFlowGroup.Trim()) ? sFlowGroup.Trim() : "'$'";
            dnParam.Add("FLOW_GROUP", sFlowGroup);
            sWhere = " and FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP ";

            sQuery = !string.IsNullOrEmpty(sQuery.Trim()) ? sQuery.Trim() : "'$'";
            dnParam.Add("QUERY", sQuery.Trim());
            sWhere += " and QUERY = " + dbConn.ParamSyntax + "QUERY ";


            sSQLStatement += sWhere;
            sSQLStatement += " ORDER BY [LEVEL]";

            // A failed query and an empty result both end in null, so callers cannot tell them
            // apart and must null-check before enumerating.
            if (!dbConn.OpenTable(sSQLStatement, false, "dtDefaultFlow", dnParam))
                return null;

            DataTable dt = dbConn.dbDataSet.Tables["dtDefaultFlow"];
            if (dt != null && dt.Rows.Count > 0)
                return dt.ToCollection<DefaultFlowItem>();

            return null; 
        }

        /// <summary>
        /// Same columns as Open but with no filter and no ORDER BY, so row order is whatever the
        /// database returns.
        /// </summary>
        public IEnumerable<DefaultFlowItem> GetDefaultFlowItem(ref DbConnect dbConn)
        {
            string sSQLStatement = @"SELECT AUTOID,FLOW_GROUP,QUERY,LEVEL,SUPERVISOR,STANDIN,EDITABLE 
                            FROM DEFAULT_FLOW WHERE AUTOID IS NOT NULL ";

            if (!dbConn.OpenTable(sSQLStatement, false, "dtDefaultFlow"))
                return null;

            DataTable dt = dbConn.dbDataSet.Tables["dtDefaultFlow"];
            if (dt != null && dt.Rows.Count > 0)
                return dt.ToCollection<DefaultFlowItem>();

            return null;
        }
        #endregion OpenDetail
        #endregion "Select"

        #region "CRUD"
        /// <summary>
        /// Adds a row holding only the group and query, with EDITABLE forced to false. LEVEL,
        /// SUPERVISOR and STANDIN are omitted from the insert, and this method does not copy ErrMsg
        /// on failure.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, string sFlowGroup, string sQuery)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>()
            { 
                { "FLOW_GROUP", sFlowGroup }, 
                { "QUERY", sQuery },
                { "EDITABLE", false }
            };

            string sSQLStatement = "insert into DEFAULT_FLOW (FLOW_GROUP,QUERY,EDITABLE) values ("
                + dbConn.ParamSyntax + "FLOW_GROUP,"
                + dbConn.ParamSyntax + "QUERY,"
                + dbConn.ParamSyntax + "EDITABLE)";

            return dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam);
        }

        /// <summary>
        /// Inserts one CODE row per dictionary entry, using the key as CODE and the value as DESC,
        /// all sharing sOperatorCategory. An empty dictionary inserts nothing and returns true. It
        /// stops at the first failed insert and returns false with ErrMsg set; rows inserted by
        /// earlier iterations are not removed here.
        /// </summary>
        public bool InsertOperator(ref DbConnect dbConn, Dictionary<string, string> dnInput, string sOperatorCategory)
        {
             foreach (KeyValuePair<string, string> item in dnInput)
             {
                 Dictionary<string, object> dnParam = new Dictionary<string, object>();
                 dnParam.Add("CODE", item.Key);
                 dnParam.Add("DESC", item.Value);
                 dnParam.Add("CATEGORY", sOperatorCategory);

                 string sSQLStatement = "insert into CODE (CODE,[DESC],CATEGORY) values ("
                     + dbConn.ParamSyntax + "CODE,"
                     + dbConn.ParamSyntax + "DESC,"
                     + dbConn.ParamSyntax + "CATEGORY);";

                 if (!dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam))
                 {
                     ErrMsg = dbConn.ErrMsg;
                     return false;
                 }
             }
             return true;
        }

        public bool Update(ref DbConnect dbConn, DefaultFlowItem itmDefaultFlow)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>()
            {                  
                { "LEVEL", itmDefaultFlow.dLevel },
                { "SUPERVISOR", itmDefaultFlow.sSupervisor },
                { "STANDIN", itmDefaultFlow.sStandIn },
                { "AUTOID", itmDefaultFlow.Id}
            };
            string sSQLStatement = "update DEFAULT_FLOW set [LEVEL] = "
                + dbConn.ParamSyntax + "LEVEL,"
                + "SUPERVISOR = " + dbConn.ParamSyntax + "SUPERVISOR "
                + ",STANDIN = " + dbConn.ParamSyntax + "STANDIN "
                + "where AUTOID = " + dbConn.ParamSyntax + "AUTOID";

            // The extra array carries true, the item being saved and a label. Delete passes the
            // same shape with a fresh, empty DefaultFlowItem.
            if (!dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam, new object[3] { true, itmDefaultFlow, "Update Default Flow" }))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the row whose AUTOID equals sAutoId and returns only the success flag, copying
        /// ErrMsg on failure.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, string sAutoId)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "AUTOID", sAutoId } };

            string sSQLStatement = "DELETE FROM DEFAULT_FLOW WHERE AUTOID = " + dbConn.ParamSyntax + "AUTOID";
            if (!dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam, new object[3] { true, new DefaultFlowItem(), "Delete Default Flow" }))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns SQL text for all default-flow rows without running it. Rows are sorted by group,
        /// query and level, so the steps of one flow sit together.
        /// </summary>
        public string GetDefaultFlowQueryString()
        {
            return "SELECT FLOW_GROUP,QUERY,[LEVEL],SUPERVISOR,STANDIN,AUTOID,EDITABLE FROM DEFAULT_FLOW WHERE AUTOID IS NOT NULL ORDER BY FLOW_GROUP,QUERY,[LEVEL]";
        }

        /// <summary>
        /// Turns a query definition into the list of employees it selects. If either table is null,
        /// it returns null without touching the database.
        /// </summary>
        public DataTable OpenDefaultApprovalFlowData(ref DbConnect dbConn, DataTable dtQuery, DataTable dtRtable)
        {
            if (dtQuery != null && dtRtable != null)
            {
                ClmMiscHelperAdapter prmClmMisc = new ClmMiscHelperAdapter();
                // GetQueryString builds a condition from views over the two tables, and that
                // condition is placed directly after WHERE.
                string sConstructedSQLQuery = prmClmMisc.GetQueryString(new DataView(dtQuery), new DataView(dtRtable)); 

                /**
                 * System treat whole "Query" as a method for selecting a group of user (Employee No here.)
                */
                sConstructedSQLQuery = "SELECT EMP_NO, EMP_NAME FROM EMPLOYEE WHERE " + sConstructedSQLQuery;
                // Keeps only employees with no termination date, or one on or after today, written
                // as a yyyy-MM-dd literal taken from the local clock.
                sConstructedSQLQuery += " AND ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>='" + DateTime.Now.ToString("yyyy-MM-dd") + "'))";

                if (!dbConn.OpenTable(sConstructedSQLQuery, "dtQueryEmployee"))
                    return null;

                return dbConn.dbDataSet.Tables["dtQueryEmployee"];
            }
            return null;
        }

        /// <summary>
        /// A trimmed sType equal to FLOW, in any case, checks APPROVAL_FLOW_GROUP by group code.
        /// Every other value checks FLOW_QUERY by query code.
        /// </summary>
        public bool IsCodeExist(ref DbConnect dbConn, string sType, string sCode)
        {
            string sSQLStatement = string.Empty;
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            if (sType.Trim().Equals("FLOW", StringComparison.CurrentCultureIgnoreCase))
            {
                dnParam.Add("FLOW_GROUP", sCode.Trim());
                sSQLStatement = @"SELECT COUNT(*) FROM APPROVAL_FLOW_GROUP WHERE FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP";
            }
            else
            {
                dnParam.Add("QUERY_CODE", sCode.Trim());
                sSQLStatement = @"SELECT COUNT(*) FROM FLOW_QUERY WHERE QUERY_CODE = " + dbConn.ParamSyntax + "QUERY_CODE";
            }
            // dCount starts at 0 and the success flag of ExecuteScalar is not checked, so the
            // answer is false unless the scalar call writes a positive count.
            double dCount = 0;
            dbConn.ExecuteScalar(sSQLStatement, false, ref dCount, dnParam);
            return dCount > 0;
        }

        /// <summary>
        /// Checks whether the employee has an approval flow. In the limited approach it looks in
        /// CLM_APP_FLOW_MASTER by employee only; otherwise it looks in EMP_APPROVAL_FLOW, narrowed
        /// to FlowGroup when one is given.
        /// </summary>
        public bool IsApprovalFlowExist(ref DbConnect dbConn, Parameter prmAppFlow)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { 
                { "EMP_NO", prmAppFlow.Query.EmpNo }
             };
            string sSQLStatement = "SELECT * FROM {0} WHERE EMP_NO=" + dbConn.ParamSyntax + "EMP_NO";

            if (!prmAppFlow.Query.IsLimitApprovalFlowApproach && !string.IsNullOrEmpty(prmAppFlow.Query.FlowGroup))
            {
                sSQLStatement += " and FLOW_GROUP=" + dbConn.ParamSyntax + "FLOW_GROUP";
                dnParam.Add("FLOW_GROUP", prmAppFlow.Query.FlowGroup);
            }
            // The table name fills the {0} placeholder only after any group condition has been
            // appended, so both branches share one template.
            sSQLStatement = string.Format(sSQLStatement, prmAppFlow.Query.IsLimitApprovalFlowApproach ? "CLM_APP_FLOW_MASTER" : "EMP_APPROVAL_FLOW");

            if (!dbConn.OpenTable(sSQLStatement, "dtApprovalFlow", dnParam))
                return false;

            DataTable dt = dbConn.dbDataSet.Tables["dtApprovalFlow"];
            if (dt == null || dt.Rows.Count == 0)
                return false;

            // In the EMP_APPROVAL_FLOW case, a level 1 row without a supervisor makes the flow
            // count as missing. For example, rows at levels 1 and 2 where level 1 has
            // SUPERVISOR_CODE '' give false.
            if (!prmAppFlow.Query.IsLimitApprovalFlowApproach)
            {
                DataView dv = new DataView(dt) { RowFilter = "LEVEL=1 and (SUPERVISOR_CODE='' or SUPERVISOR_CODE is null)" };
                if (dv.Count > 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Counts this employee's rows whose group, employee and level combination occurs more than
        /// once. Two level 2 rows in one group give a count of 2, so the result is true.
        /// </summary>
        public bool IsApprovalFlowDuplicated(ref DbConnect dbConn, Parameter prmAppFlow)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { 
                { "EMP_NO", prmAppFlow.Query.EmpNo }
             };

            double dValue = 0;
            string sSQLStatement = "select count(*) as IntCount from EMP_APPROVAL_FLOW T1 inner join (select FLOW_GROUP,EMP_NO,[LEVEL] from EMP_APPROVAL_FLOW group by FLOW_GROUP,EMP_NO,[LEVEL] having count(*)>1) T2 on T1.FLOW_GROUP=T2.FLOW_GROUP and T1.EMP_NO=T2.EMP_NO and T1.[LEVEL]=T2.[LEVEL] and T1.EMP_NO=" + dbConn.ParamSyntax + "EMP_NO ";

            dbConn.ExecuteScalar(sSQLStatement, false, ref dValue, dnParam);
            return dValue > 0;
        }
        #endregion "CRUD"

        #region "Parameter Class"
        /// <summary>
        /// Inputs for the approval-flow checks, which read EmpNo, FlowGroup and
        /// IsLimitApprovalFlowApproach.
        /// </summary>
        public class Query
        {
            public System.DateTime dtLogin;
            public bool IsLimitApprovalFlowApproach;

            public string EmpNo;
            public string FlowGroup;
            public string FlowQuery;
        }

        public class Parameter
        {
            /// <summary>
            /// Created eagerly so callers can set query fields without allocating Query first.
            /// </summary>
            public Query Query = new Query();
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }
        #endregion "Parameter Class"
    }
}

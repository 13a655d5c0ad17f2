using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Failure text from the write methods is left in base.ErrMsg, inherited from BaseAdapter, for
    /// the caller to read after a false return.
    /// </summary>
    public class EmpApprovalFlowAdapter : BaseAdapter
    {
        private const string TableName = "EMP_APPROVAL_FLOW";

        #region SELECT

        public DataTable GetEmpApprovalFlow(ref DbConnect dbConn, Parameter prmSetup)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>();
            // The whole string goes through string.Format below, so {0} must stay just before the
            // where clause and any literal brace added here would have to be doubled. The login
            // date is written into the SQL as a yyyy-MM-dd literal.
            string sSql = @"select A.ID,A.FLOW_GROUP,A.EMP_NO,A.[LEVEL],A.SUPERVISOR_CODE,A.STANDIN,A.QUERY, 
(select ltrim(rtrim(EMPNAME)) + ' [' + ltrim(rtrim(EMPID)) +'] ' from SETUP where EMPID=A.SUPERVISOR_CODE) as SUPERVISOR_NAME, 
(select ltrim(rtrim(EMPNAME)) + ' [' + ltrim(rtrim(EMPID)) +'] ' from SETUP where EMPID=A.STANDIN) as STANDIN_NAME, 
E.EMP_NAME AS EMP_NAME 
from EMP_APPROVAL_FLOW A 
inner join EMPLOYEE E ON A.EMP_NO=E.EMP_NO 
{0}where A.ID is not null 
and (E.TERMINATION_DATE is null or E.TERMINATION_DATE>='" + prmSetup.Query.dtLogin.ToString("yyyy-MM-dd") + @"') 
";
            string sMultiQueryJOIN = string.Empty;
            // The join keeps only flow group and employee pairs that either have two or more rows
            // at the same level or have more than one distinct query. For example, EMP_NO 100 in
            // group G with two rows at LEVEL 1 is kept, while a pair with one query and distinct
            // levels is dropped.
            if (prmSetup.Query.CheckDuplicate)
            {
                sMultiQueryJOIN = @"inner join ( 
select FLOW_GROUP,EMP_NO from EMP_APPROVAL_FLOW 
group by FLOW_GROUP,EMP_NO,[LEVEL] having count(*)>1 
union 
select FLOW_GROUP,EMP_NO from EMP_APPROVAL_FLOW 
group by FLOW_GROUP,EMP_NO having count(distinct QUERY)>1) T 
on A.FLOW_GROUP=T.FLOW_GROUP and A.EMP_NO=T.EMP_NO 
";
            }

            // Without CheckDuplicate, {0} becomes an empty string and the from clause runs
            // straight into where.
            sSql = string.Format(sSql, sMultiQueryJOIN);

            // Each filter is appended after the where clause on its own line, so the clauses can
            // be added in any combination.
            if (prmSetup.Query.FlowGroup != null && !string.IsNullOrEmpty(prmSetup.Query.FlowGroup))
            {
                odbParams.Add("FLOW_GROUP", prmSetup.Query.FlowGroup);
                sSql += "and A.FLOW_GROUP=" + dbConn.ParamSyntax + "FLOW_GROUP " + @"
";
            }

            if (prmSetup.Query.FlowQuery != null && !string.IsNullOrEmpty(prmSetup.Query.FlowQuery))
            {
                odbParams.Add("QUERY", prmSetup.Query.FlowQuery);
                sSql += "and A.QUERY=" + dbConn.ParamSyntax + "QUERY " + @"
";
            }

            // When neither a flow group nor a query is given, the filter A.ID = '0' is added. This
            // narrows the result to a row with ID 0 rather than listing every flow.
            if (string.IsNullOrEmpty(prmSetup.Query.FlowQuery) && string.IsNullOrEmpty(prmSetup.Query.FlowGroup))
            {
                odbParams.Add("ID", "0");
                sSql += "and A.ID=" + dbConn.ParamSyntax + "ID " + @"
";
            }

            // Rows are sorted by flow group, then employee, query and level, so the duplicates
            // that CheckDuplicate finds appear next to each other.
            sSql += @"order by A.FLOW_GROUP,A.EMP_NO,A.QUERY,A.[LEVEL] 
";

            if (!dbConn.OpenTable(sSql, false, "dtEmpApprovalFlowData", odbParams))
                return null;

            DataTable tableData = dbConn.dbDataSet.Tables["dtEmpApprovalFlowData"];

            return (tableData != null && tableData.Rows.Count > 0) ? tableData : null;
        }

        /// <summary>
        /// Loads one employee's flow rows as EmpApprovalFlowItem objects ordered by level,
        /// optionally narrowed to a flow group and a query. sEmpNo must not be null because it is
        /// trimmed unchecked. A null or blank flow group or query simply drops that filter. Returns
        /// null on failure or when no rows are found.
        /// </summary>
        public IEnumerable<EmpApprovalFlowItem> GetEmpApprovalFlow(ref DbConnect dbConn, string sFlowGroup, string sQuery, string sEmpNo)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>();
            string sSql = @"SELECT ID,FLOW_GROUP,QUERY,EMP_NO,[LEVEL],SUPERVISOR_CODE,STANDIN 
                            FROM EMP_APPROVAL_FLOW ";

            // The employee filter is always applied; the other filters are appended after it with
            // and.
            odbParams.Add("EMP_NO", sEmpNo.Trim());
            sSql += " WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";

            if ((sFlowGroup != null && !string.IsNullOrEmpty(sFlowGroup.Trim())))
            {
                odbParams.Add("FLOW_GROUP", sFlowGroup.Trim());
                sSql += " and FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP";
            }

            if ((sQuery != null && !string.IsNullOrEmpty(sQuery.Trim())))
            {
                odbParams.Add("QUERY", sQuery.Trim());
                sSql += " and QUERY = " + dbConn.ParamSyntax + "QUERY";
            }

            sSql += " ORDER BY [LEVEL] ";

            if (!dbConn.OpenTable(sSql, false, "dtEmpApprovalFlow", odbParams))
            {
                return null;
            }

            DataTable tableEmpApprovalFlow = dbConn.dbDataSet.Tables["dtEmpApprovalFlow"];
            if (tableEmpApprovalFlow != null && tableEmpApprovalFlow.Rows.Count > 0)
            {
                return tableEmpApprovalFlow.ToCollection<EmpApprovalFlowItem>();
            }
            return null;
        }

        /// <summary>
        /// Loads every row with no filter and no order; the dictionary stays empty. The result goes
        /// into the same dtEmpApprovalFlow table name as the overload above. Returns null on
        /// failure or when no rows are found.
        /// </summary>
        public IEnumerable<EmpApprovalFlowItem> GetEmpApprovalFlow(ref DbConnect dbConn)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>();
            string sSql = @"SELECT ID,FLOW_GROUP,QUERY,EMP_NO,[LEVEL],SUPERVISOR_CODE,STANDIN FROM EMP_APPROVAL_FLOW ";

            if (!dbConn.OpenTable(sSql, false, "dtEmpApprovalFlow", odbParams))
            {
                return null;
            }

            DataTable tableEmpApprovalFlow = dbConn.dbDataSet.Tables["dtEmpApprovalFlow"];
            if (tableEmpApprovalFlow != null && tableEmpApprovalFlow.Rows.Count > 0)
            {
                return tableEmpApprovalFlow.ToCollection<EmpApprovalFlowItem>();
            }
            return null;
        }

        /// <summary>
        /// Reads the flow group and query from one row for the employee. With TOP 1 and no ORDER
        /// BY, the database decides which row comes back when the employee has several. Returns
        /// null for a null or empty sEmpNo, but returns the table as it is, even with no rows, when
        /// the query succeeds.
        /// </summary>
        public DataTable GetEmpLightFlow(ref DbConnect dbConn, string sEmpNo)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                Dictionary<string, object> odbParams = new Dictionary<string, object>()
                {
                    {"EMP_NO", sEmpNo}
                };
                string sSql = @"SELECT TOP 1 FLOW_GROUP,QUERY FROM EMP_APPROVAL_FLOW 
                                WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";

                if (!dbConn.OpenTable(sSql, false, "dtEmpLightFlow", odbParams))
                {
                    return null;
                }

                return dbConn.dbDataSet.Tables["dtEmpLightFlow"];
            }
            return null;
        }

        #endregion

        #region GET

        /// <summary>
        /// Lists employees that have no row at all in EMP_APPROVAL_FLOW, with a display name 'NAME
        /// [EMP_NO] '. No termination filter is applied, and an empty result comes back as an empty
        /// table rather than null.
        /// </summary>
        public DataTable GetEmpWithoutFlow(ref DbConnect dbConn)
        {
            string sSql = @"SELECT EMP.EMP_NO, EMP.HIRED_DATE,LTRIM(RTRIM(EMP_NAME)) + ' [' + LTRIM(RTRIM(EMP.EMP_NO)) +'] ' AS EMPNAME
                            FROM EMPLOYEE EMP 
                            WHERE NOT EXISTS (SELECT EMP_NO FROM EMP_APPROVAL_FLOW WHERE EMP.EMP_NO = EMP_NO)";

            if (!dbConn.OpenTable(sSql, false, "dtEmpWithoutFlow"))
            {
                return null;
            }

            return dbConn.dbDataSet.Tables["dtEmpWithoutFlow"];
        }

        #endregion

        #region INSERT

        /// <summary>
        /// Adds one flow row from itmEmpFlow; ID is left out of the column list. A null item is
        /// treated as nothing to do and returns true.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, EmpApprovalFlowItem itmEmpFlow)
        {
            if (itmEmpFlow != null)
            {
                Dictionary<string, object> odbParams = new Dictionary<string, object>()
                {
                    {"FLOW_GROUP", itmEmpFlow.sFlowGroup},
                    {"QUERY", itmEmpFlow.sQuery},
                    {"EMP_NO", itmEmpFlow.sEmpNo},
                    {"LEVEL", itmEmpFlow.dLevel},
                    {"SUPERVISOR_CODE", itmEmpFlow.sSupervisorCode},
                    {"STANDIN", itmEmpFlow.sStandIn}
                };

                string sSql = "insert into EMP_APPROVAL_FLOW (FLOW_GROUP,QUERY,EMP_NO,[LEVEL],SUPERVISOR_CODE,STANDIN) values ("
                    + dbConn.ParamSyntax + "FLOW_GROUP,"
                    + dbConn.ParamSyntax + "QUERY,"
                    + dbConn.ParamSyntax + "EMP_NO,"
                    + dbConn.ParamSyntax + "LEVEL,"
                    + dbConn.ParamSyntax + "SUPERVISOR_CODE,"
                    + dbConn.ParamSyntax + "STANDIN)";

                #region UPDATE HISTORY FIELD
                // The array holds true, the item being written and an action label, in the order
                // ExecuteNonQuery receives them.
                object[] sHistoryField = new object[] { true, itmEmpFlow, "Insert Emp Approval Flow" };
                #endregion

                if (!dbConn.ExecuteNonQuery(sSql, false, odbParams, sHistoryField))
                {
                    base.ErrMsg = dbConn.ErrMsg;
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region UPDATE

        public bool Update(ref DbConnect dbConn, EmpApprovalFlowItem itmEmpFlow)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>()
            {
                {"SUPERVISOR_CODE", itmEmpFlow.sSupervisorCode},
                {"STANDIN", itmEmpFlow.sStandIn},
                {"ID", itmEmpFlow.Id}
            };

            string sSql = "update EMP_APPROVAL_FLOW set " +
                "SUPERVISOR_CODE = " + dbConn.ParamSyntax + "SUPERVISOR_CODE," +
                "STANDIN = " + dbConn.ParamSyntax + "STANDIN " +
                "where ID = " + dbConn.ParamSyntax + "ID";

            #region UPDATE HISTORY FIELD
            object[] sHistoryField = new object[] { true, itmEmpFlow, "Update Emp Approval Flow" };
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
        /// Deletes rows that match every criterion set on itmEmpFlow: Id when above zero, and flow
        /// group, query and employee number when non-empty. The criteria are combined with AND, so
        /// flow group G with employee 100 removes all of that employee's rows in G across every
        /// query and level. With no criterion set, only ID IS NOT NULL remains, and every row with
        /// an ID is deleted.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, EmpApprovalFlowItem itmEmpFlow)
        {
            string sSql = "DELETE FROM EMP_APPROVAL_FLOW WHERE ID IS NOT NULL ";
            Dictionary<string, object> odbParams = new Dictionary<string, object>();
            string sParam = string.Empty;

            if (itmEmpFlow.Id > 0)
            {
                odbParams.Add("ID", itmEmpFlow.Id);
                sParam += " AND ID = " + dbConn.ParamSyntax + "ID";
            }
            if (!string.IsNullOrEmpty(itmEmpFlow.sFlowGroup))
            {
                odbParams.Add("FLOW_GROUP", itmEmpFlow.sFlowGroup);
                sParam += " AND FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP";
            }
            if (!string.IsNullOrEmpty(itmEmpFlow.sQuery))
            {
                odbParams.Add("QUERY", itmEmpFlow.sQuery);
                sParam += " AND QUERY = " + dbConn.ParamSyntax + "QUERY";
            }
            if (!string.IsNullOrEmpty(itmEmpFlow.sEmpNo))
            {
                odbParams.Add("EMP_NO", itmEmpFlow.sEmpNo);
                sParam += " AND EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
            }
            sSql += sParam;

            #region UPDATE HISTORY FIELD
            // The history entry receives a new, empty item rather than itmEmpFlow.
            EmpApprovalFlowItem temps = new EmpApprovalFlowItem();
            
            object[] sHistoryField = new object[] { true, temps, "Delete Emp Approval Flow" };
            #endregion

            if (!dbConn.ExecuteNonQuery(sSql, false, odbParams, sHistoryField))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        #endregion

        #region OTHERS

        /// <summary>
        /// Reports whether any flow row uses sValue. When sType is exactly 'FLOW' the FLOW_GROUP
        /// column is checked; any other sType checks QUERY. The column name also serves as the
        /// parameter name. Neither sType nor sValue may be null. The return flag of ExecuteScalar
        /// is ignored, so only dTotal decides the result.
        /// </summary>
        public bool IsApprovalFlowUsing(ref DbConnect dbConn, string sType, string sValue)
        {
            string sFlowQuery = string.Empty;
            if (sType.Equals("FLOW"))
                sFlowQuery = "FLOW_GROUP";
            else
                sFlowQuery = "QUERY";

            string sSql = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END AS RESULT
                            FROM EMP_APPROVAL_FLOW";

            Dictionary<string, object> odbParams = new Dictionary<string, object>()
            {
                {sFlowQuery, sValue.Trim()}
            };

            sSql += " WHERE " + sFlowQuery + " = " + dbConn.ParamSyntax + sFlowQuery;

            double dTotal = 0;
            dbConn.ExecuteScalar(sSql, false, ref dTotal, odbParams);

            return dTotal > 0;
        }

        /// <summary>
        /// Removes the flow group's rows for employees picked by a criteria string that
        /// ClmMiscHelperAdapter.GetQueryString builds from the two tables' default views. That
        /// string becomes the WHERE clause of a SELECT on EMPLOYEE, which is used as an IN
        /// subquery. Returns false without deleting when either table is null.
        /// </summary>
        public bool ClearEmpApprovalFlow(ref DbConnect dbConn, string sFlowGroup, DataTable dtQuery, DataTable dtRtable)
        {
            if (dtQuery != null && dtRtable != null)
            {
                ClmMiscHelperAdapter adpt = new ClmMiscHelperAdapter();
                string sSqlQuery = adpt.GetQueryString(dtQuery.DefaultView, dtRtable.DefaultView);

                sSqlQuery = "SELECT EMP_NO FROM EMPLOYEE WHERE " + sSqlQuery;

                Dictionary<string, object> odbParam = new Dictionary<string, object>()
                {
                    {"FLOW_GROUP", sFlowGroup}
                };

                string sSql = @"DELETE FROM EMP_APPROVAL_FLOW WHERE FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP " +
                    "AND EMP_NO IN ( " + sSqlQuery + " )";

                return dbConn.ExecuteNonQuery(sSql, false, odbParam);
            }
            return false;
        }

        /// <summary>
        /// Returns true when the employee also has a row in the same flow group under a different
        /// query. For example, with rows for Q1 and Q2 in group G, a call with Q1 returns true,
        /// while a call where only Q1 exists returns false. The return flag of ExecuteScalar is
        /// ignored.
        /// </summary>
        public bool MultipleQueryInvolved(ref DbConnect dbConn, string sEmpNo, string sFlowGroup, string sQuery)
        {
            Dictionary<string, object> odbParam = new Dictionary<string, object>() {
                {"EMP_NO", sEmpNo},
                {"FLOW_GROUP", sFlowGroup},
                {"QUERY", sQuery}
            };

            string sSql = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END 
                            FROM EMP_APPROVAL_FLOW 
                            WHERE EMP_NO =" + dbConn.ParamSyntax + "EMP_NO ";
            sSql += " AND FLOW_GROUP=" + dbConn.ParamSyntax + "FLOW_GROUP ";
            sSql += " AND QUERY <> " + dbConn.ParamSyntax + "QUERY ";

            double dTotal = 0;
            dbConn.ExecuteScalar(sSql, false, ref dTotal, odbParam);

            return dTotal > 0;
        }

        #endregion

        #region Parameter Class

        /// <summary>
        /// Query starts as a new instance, so callers can set its fields directly. Field, GroupBy
        /// and OrderBy are not read anywhere in this adapter.
        /// </summary>
        public class Parameter
        {
            public Query    Query = new Query();
            public Field    Field;
            public GroupBy  GroupBy;
            public OrderBy  OrderBy;
        }

        /// <summary>
        /// These are the filters for the DataTable overload of GetEmpApprovalFlow: dtLogin cuts off
        /// terminated employees, FlowGroup and FlowQuery narrow the rows, and CheckDuplicate turns
        /// on the duplicate join.
        /// </summary>
        public class Query
        {
            public DateTime dtLogin;
            public string FlowGroup;
            public string FlowQuery;
            public bool CheckDuplicate;
        }
        #endregion
    }
}

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using System;
using System.Collections.Generic;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class GlobalUpdateFlowAdapter : BaseAdapter
    {
        /// <summary>
        /// Replaces SupervisorCode with NewSupervisorCode in SUPERVISOR_CODE. Only rows that hold
        /// the old code change.
        /// </summary>
        public bool GlobalUpdateEmpApprovalFlow(ref DbConnect dbConn, Parameter prmGlobalUpdate)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "NEW_SUPERVISOR_CODE", prmGlobalUpdate.Query.NewSupervisorCode }, { "SUPERVISOR_CODE", prmGlobalUpdate.Query.SupervisorCode } };

            string sSQLStatement = " update EMP_APPROVAL_FLOW set SUPERVISOR_CODE = " + dbConn.ParamSyntax + "NEW_SUPERVISOR_CODE where SUPERVISOR_CODE = " + dbConn.ParamSyntax + "SUPERVISOR_CODE ";
            // When IsGlobal is true, FlowGroup and FlowQuery are ignored and every employee's flow
            // rows holding the old code are affected.
            if (!prmGlobalUpdate.Query.IsGlobal)
            {
                dnParam.Add("FLOW_GROUP", prmGlobalUpdate.Query.FlowGroup);
                dnParam.Add("QUERY", prmGlobalUpdate.Query.FlowQuery);

                sSQLStatement += " AND FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP "
                                + " AND QUERY = " + dbConn.ParamSyntax + "QUERY ";
            }

            return dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam);
        }

        /// <summary>
        /// Same as GlobalUpdateEmpApprovalFlow but on the STANDIN column, with the old code matched
        /// in STANDIN itself.
        /// </summary>
        public bool GlobalUpdateEmpApprovalFlowStandIn(ref DbConnect dbConn, Parameter prmGlobalUpdate)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "NEW_SUPERVISOR_CODE", prmGlobalUpdate.Query.NewSupervisorCode }, { "SUPERVISOR_CODE", prmGlobalUpdate.Query.SupervisorCode } };

            string sSQLStatement = " update EMP_APPROVAL_FLOW set STANDIN = " + dbConn.ParamSyntax + "NEW_SUPERVISOR_CODE where STANDIN = " + dbConn.ParamSyntax + "SUPERVISOR_CODE ";
            if (!prmGlobalUpdate.Query.IsGlobal)
            {
                dnParam.Add("FLOW_GROUP", prmGlobalUpdate.Query.FlowGroup);
                dnParam.Add("QUERY", prmGlobalUpdate.Query.FlowQuery);

                sSQLStatement += " AND FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP AND QUERY = " + dbConn.ParamSyntax + "QUERY";
            }

            return dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam);
        }

        /// <summary>
        /// Re-points the approval steps of pending medical claims. A claim counts as pending here
        /// when CLAIM_APPROVED is not 1 or is null, and its status, cast to integer, is above 0.
        /// </summary>
        public bool GlobalUpdatePendingClaim(ref DbConnect dbConn, Parameter prmGlobalUpdate, DateTime dtLogin, bool isStandIn = false)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "NEW_SUPERVISOR_CODE", prmGlobalUpdate.Query.NewSupervisorCode }, { "SUPERVISOR_CODE", prmGlobalUpdate.Query.SupervisorCode } };

            string medRecIDs = "SELECT REC_ID FROM MEDICAL ";
            medRecIDs += " WHERE (CLAIM_APPROVED <> 1 OR CLAIM_APPROVED IS NULL) ";
            // Helper.SqlCast supplies the integer type name for dbConn.DbSource. COALESCE turns a
            // null status into 0, so claims without a status are excluded.
            medRecIDs += " AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0 ) > 0 ";
          
            if (!prmGlobalUpdate.Query.IsGlobal)
            {
                dnParam.Add("FLOW_GROUP", prmGlobalUpdate.Query.FlowGroup);
                // Limits claims to those whose MEDICAL_CODE belongs to a CODE row of the chosen
                // flow group.
                medRecIDs += " AND MEDICAL_CODE IN (SELECT CODE FROM CODE WHERE FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP ) ";

                // GetQuery returns an empty string for a code with no rows or a failed read. In
                // that case the employee filter is skipped and the update covers every employee
                // within the flow group.
                string sQuery = GetQuery(ref dbConn, ref dnParam, prmGlobalUpdate.Query.FlowQuery);
                // Matched employees are further limited to those not terminated before dtLogin,
                // compared as a yyyy-MM-dd literal.
                if (!string.IsNullOrEmpty(sQuery))
                    medRecIDs += " AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE " + sQuery + " AND ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>='" + dtLogin.ToString("yyyy-MM-dd") + "'))) ";
            }

            // The same switch picks both the column that is written and the column that must hold
            // the old code.
            string supCol = "SUPERVISOR_CODE";
            if (isStandIn)
                supCol = "STANDIN";

            string sSQLStatement = "UPDATE EMP_TRANS_FLOW ";
            sSQLStatement += " SET " + supCol + " = " + dbConn.ParamSyntax + "NEW_SUPERVISOR_CODE";
            sSQLStatement += " WHERE REC_ID IN (" + medRecIDs + ") ";
            sSQLStatement += " AND " + supCol + " = " + dbConn.ParamSyntax + "SUPERVISOR_CODE";
            // Only steps with no APPROVER yet are moved, so steps already acted on are left
            // unchanged.
            sSQLStatement += " AND APPROVER IS NULL ";

            return dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam);
        }

        /// <summary>
        /// Same as GlobalUpdatePendingClaim, but pending records come from CLM_TRAVEL_TRX. Its
        /// flow-group filter also reads a MEDICAL_CODE column, here on the travel table.
        /// </summary>
        public bool GlobalUpdatePendingTravel(ref DbConnect dbConn, Parameter prmGlobalUpdate, DateTime dtLogin, bool isStandIn = false)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "NEW_SUPERVISOR_CODE", prmGlobalUpdate.Query.NewSupervisorCode }, { "SUPERVISOR_CODE", prmGlobalUpdate.Query.SupervisorCode } };

            string medRecIDs = "SELECT REC_ID FROM CLM_TRAVEL_TRX ";
            medRecIDs += " WHERE (CLAIM_APPROVED <> 1 OR CLAIM_APPROVED IS NULL) ";
            medRecIDs += " AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0 ) > 0 ";

            if (!prmGlobalUpdate.Query.IsGlobal)
            {
                dnParam.Add("FLOW_GROUP", prmGlobalUpdate.Query.FlowGroup);
                medRecIDs += " AND MEDICAL_CODE IN (SELECT CODE FROM CODE WHERE FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP ) ";

                string sQuery = GetQuery(ref dbConn, ref dnParam, prmGlobalUpdate.Query.FlowQuery);
                if (!string.IsNullOrEmpty(sQuery))
                    medRecIDs += " AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE " + sQuery + " AND ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>='" + dtLogin.ToString("yyyy-MM-dd") + "'))) ";
            }

            string supCol = "SUPERVISOR_CODE";
            if (isStandIn)
                supCol = "STANDIN";

            string sSQLStatement = "UPDATE EMP_TRANS_FLOW ";
            sSQLStatement += " SET " + supCol + " = " + dbConn.ParamSyntax + "NEW_SUPERVISOR_CODE";
            sSQLStatement += " WHERE REC_ID IN (" + medRecIDs + ") ";
            sSQLStatement += " AND " + supCol + " = " + dbConn.ParamSyntax + "SUPERVISOR_CODE";
            sSQLStatement += " AND APPROVER IS NULL ";

            return dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam);
        }

        /// <summary>
        /// Changes the current approver held on pending MEDICAL rows themselves, in
        /// CURR_SUPERVISOR_CODE or, with isStandIn, CURR_STANDIN, rather than the per-step rows of
        /// EMP_TRANS_FLOW.
        /// </summary>
        public bool GlobalUpdateMedical(ref DbConnect dbConn, Parameter prmGlobalUpdate, DateTime dtLogin, bool isStandIn = false)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "NEW_SUPERVISOR_CODE", prmGlobalUpdate.Query.NewSupervisorCode }, { "SUPERVISOR_CODE", prmGlobalUpdate.Query.SupervisorCode } };

            string sSQLStatement = string.Empty;

            string supCol = "CURR_SUPERVISOR_CODE";
            if (isStandIn)
                supCol = "CURR_STANDIN";

            // The old-code match sits inside the claim filter, because the claim row itself is the
            // one updated.
            string where = " WHERE (CLAIM_APPROVED <> 1 OR CLAIM_APPROVED IS NULL)";
            where += " AND " + supCol + " = " + dbConn.ParamSyntax + "SUPERVISOR_CODE"; 
            where += " AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0 ) > 0 ";
            if (!prmGlobalUpdate.Query.IsGlobal)
            {
                dnParam.Add("FLOW_GROUP", prmGlobalUpdate.Query.FlowGroup);
                where += " AND MEDICAL_CODE IN (SELECT CODE FROM CODE WHERE FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP) ";

                string sQuery = GetQuery(ref dbConn, ref dnParam, prmGlobalUpdate.Query.FlowQuery);
                if (!string.IsNullOrEmpty(sQuery))
                    where += " AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE " + sQuery + " AND ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>='" + dtLogin.ToString("yyyy-MM-dd") + "'))) ";
            }

            sSQLStatement += "UPDATE MEDICAL SET " + supCol + " = " + dbConn.ParamSyntax + "NEW_SUPERVISOR_CODE " + where;

            return dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam);
        }

        /// <summary>
        /// Travel counterpart of GlobalUpdateMedical, acting on CLM_TRAVEL_TRX with the same
        /// pending rule, columns and narrowing.
        /// </summary>
        public bool GlobalUpdateTravel(ref DbConnect dbConn, Parameter prmGlobalUpdate, DateTime dtLogin, bool isStandIn = false)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "NEW_SUPERVISOR_CODE", prmGlobalUpdate.Query.NewSupervisorCode }, { "SUPERVISOR_CODE", prmGlobalUpdate.Query.SupervisorCode } };

            string sSQLStatement = string.Empty;

            string supCol = "CURR_SUPERVISOR_CODE";
            if (isStandIn)
                supCol = "CURR_STANDIN";

            string where = " WHERE (CLAIM_APPROVED <> 1 OR CLAIM_APPROVED IS NULL)";
            where += " AND " + supCol + " = " + dbConn.ParamSyntax + "SUPERVISOR_CODE"; 
            where += " AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0 ) > 0 ";
            if (!prmGlobalUpdate.Query.IsGlobal)
            {
                dnParam.Add("FLOW_GROUP", prmGlobalUpdate.Query.FlowGroup);
                where += " AND MEDICAL_CODE IN (SELECT CODE FROM CODE WHERE FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP) ";

                string sQuery = GetQuery(ref dbConn, ref dnParam, prmGlobalUpdate.Query.FlowQuery);
                if (!string.IsNullOrEmpty(sQuery))
                    where += " AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE " + sQuery + " AND ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>='" + dtLogin.ToString("yyyy-MM-dd") + "'))) ";
            }

            sSQLStatement += "UPDATE CLM_TRAVEL_TRX SET " + supCol + " = " + dbConn.ParamSyntax + "NEW_SUPERVISOR_CODE " + where;

            return dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam);
        }

        /// <summary>
        /// Replaces the old code in DEFAULT_FLOW.SUPERVISOR, narrowed by FLOW_GROUP and QUERY
        /// unless IsGlobal is true.
        /// </summary>
        public bool GlobalUpdateDefaultFlow(ref DbConnect dbConn, Parameter prmGlobalUpdate)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "NEW_SUPERVISOR_CODE", prmGlobalUpdate.Query.NewSupervisorCode }, { "SUPERVISOR_CODE", prmGlobalUpdate.Query.SupervisorCode } };

            string sSQLStatement = " update DEFAULT_FLOW set SUPERVISOR = " + dbConn.ParamSyntax + "NEW_SUPERVISOR_CODE where SUPERVISOR = " + dbConn.ParamSyntax + "SUPERVISOR_CODE ";
            if (!prmGlobalUpdate.Query.IsGlobal)
            {
                dnParam.Add("FLOW_GROUP", prmGlobalUpdate.Query.FlowGroup);
                dnParam.Add("QUERY", prmGlobalUpdate.Query.FlowQuery);

                sSQLStatement += " AND FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP "
                                + " AND QUERY = " + dbConn.ParamSyntax + "QUERY ";
            }

            return dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam);
        }

        
        public bool GlobalUpdateDefaultFlowStandIn(ref DbConnect dbConn, Parameter prmGlobalUpdate)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "NEW_SUPERVISOR_CODE", prmGlobalUpdate.Query.NewSupervisorCode }, { "SUPERVISOR_CODE", prmGlobalUpdate.Query.SupervisorCode } };

            string sSQLStatement = " update DEFAULT_FLOW set STANDIN = " + dbConn.ParamSyntax + "NEW_SUPERVISOR_CODE where STANDIN = " + dbConn.ParamSyntax + "SUPERVISOR_CODE ";
            if (!prmGlobalUpdate.Query.IsGlobal)
            {
                dnParam.Add("FLOW_GROUP", prmGlobalUpdate.Query.FlowGroup);
                dnParam.Add("QUERY", prmGlobalUpdate.Query.FlowQuery);

                sSQLStatement += " AND FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP AND QUERY = " + dbConn.ParamSyntax + "QUERY";
            }

            return dbConn.ExecuteNonQuery(sSQLStatement, false, dnParam);
        }

        /// <summary>
        /// Turns the QUERY rows stored under sCode into a condition on EMPLOYEE columns and adds
        /// their values to dnParam as bound parameters. Rows are read in ID order, and a failed
        /// read or no rows gives an empty string.
        /// </summary>
        private static string GetQuery(ref DbConnect dbConn, ref Dictionary<string, object> dnParam, string sCode)
        { 
            string sQuery = string.Empty;
            Dictionary<string, object> dnCodeParam = new Dictionary<string, object>() { { "CODE", sCode } };
            string sSQLStatement = @"SELECT STATUS,OP,VALUE,FIELD,STATUS2,RELATION 
                                FROM QUERY
                                WHERE CODE = " + dbConn.ParamSyntax + @"CODE
                                ORDER BY ID";

            if (dbConn.OpenTable(sSQLStatement, false, "dtBuilder", dnCodeParam))
            {
                System.Data.DataTable dt = dbConn.dbDataSet.Tables["dtBuilder"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int n = 0; n < dt.Rows.Count; n++)
                    {
                        // Each value is bound under the field name plus the row index. For
                        // example, a FIELD of DEPT in row 0 becomes key DEPT0 and is referenced as
                        // ParamSyntax followed by DEPT0, so the same field used twice gets
                        // distinct keys. Dictionary.Add throws if dnParam already holds a key of
                        // that name.
                        dnParam.Add(dt.Rows[n]["FIELD"].ToString().Trim() + n, dt.Rows[n]["VALUE"].ToString().Trim());
                        // Each row contributes STATUS, FIELD, OP, the parameter reference, STATUS2
                        // and RELATION in that order, joined by single spaces. Rows are appended
                        // one after another in ID order.
                        sQuery += dt.Rows[n]["STATUS"].ToString().Trim() + " "
                                + dt.Rows[n]["FIELD"].ToString().Trim() + " "
                                + dt.Rows[n]["OP"].ToString().Trim() + " "
                                + dbConn.ParamSyntax + dt.Rows[n]["FIELD"].ToString().Trim() + n + " "
                                + dt.Rows[n]["STATUS2"].ToString().Trim() + " "
                                + dt.Rows[n]["RELATION"].ToString().Trim();
                    }
                }
            }
            return sQuery;
        }


        #region "Parameter Class"

        /// <summary>
        /// Sort choice carried in Parameter; its only value is CategoryCode.
        /// </summary>
        public enum OrderBy
        {
            CategoryCode,
        }

        /// <summary>
        /// Inputs for the update methods. SupervisorCode is the code being replaced and
        /// NewSupervisorCode is its replacement.
        /// </summary>
        public class Query
        {
            public string FlowGroup;
            public string FlowQuery;
            
            public string SupervisorCode;
            public string NewSupervisorCode;

            /// <summary>
            /// True applies an update to all rows holding the old code; false narrows it by
            /// FlowGroup and FlowQuery.
            /// </summary>
            public bool IsGlobal;
        }

        public class Parameter
        {
            /// <summary>
            /// Created eagerly so callers can fill Query fields directly.
            /// </summary>
            public Query Query = new Query();
            public GlobalUpdateFlowAdapter.Field Field;
            public GlobalUpdateFlowAdapter.GroupBy GroupBy;
            public OrderBy OrderBy;
        }
        #endregion "Parameter Class"
    }
}

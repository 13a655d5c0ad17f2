/*
 * Decides whether a supervisor may edit claims, under one of two setups chosen by
 * Query.IsLimitApprovalFlowApproach. When it is false, the rules come from DEFAULT_FLOW together
 * with the employee's approval flow. When it is true, they come from per-employee rows in
 * CLM_APP_APPROVER. Each check reads a single scalar through the caller's DbConnect.
 * UpdateSupEditType sets EDITABLE = 1 on every DEFAULT_FLOW row.
 */
using System;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class SupervisorAccessAdapter : BaseAdapter
    {
        public new class Query
        {
            public String ClaimCode;
            public string EmpNo;
            public string SupervisorCode;
            public bool IsLimitApprovalFlowApproach;
        }

        public new class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
        }

        /// <summary>
        /// 0:Cannot edit
        /// 1:Can edit
        /// 2:Error
        /// 3:No service offer
        /// </summary>
        public int GetSupEditSetupType(ref DbConnect dbConn, Parameter prmSupAccess)
        {
            string sql;

            // COUNT(DISTINCT) ignores NULLs. For EDITABLE values {1,1} the count is 1, so the TOP
            // 1 row gives 1, and {0,0} gives 0. For {0,1} the count is 2, and a non-null top row
            // gives 2. If all values are NULL the count is 0, giving 3.
            if (prmSupAccess.Query.IsLimitApprovalFlowApproach == false)
            {
                sql = @"SELECT CASE WHEN COUNT(DISTINCT(EDITABLE)) = 1 
                    THEN (SELECT TOP 1 CASE WHEN EDITABLE = 0 THEN 0 ELSE 1 END FROM DEFAULT_FLOW)
                    ELSE (SELECT TOP 1 CASE WHEN EDITABLE IS NULL THEN 3 ELSE 2 END FROM DEFAULT_FLOW) END AS STATUSTYPE
                    FROM DEFAULT_FLOW";

                double dResult = 0;
                dbConn.ExecuteScalar(sql, false, ref dResult);
                // The scalar comes back as a double and is turned into one of the status codes
                // listed above.
                return dResult.ToInt();
            }
            else
            {
                Dictionary<string, object> dictParam = new Dictionary<string, object>
                {
                    {"EMP_NO",prmSupAccess.Query.EmpNo}
                };

                // Looks only at the employee's row and ignores which approver is asking. Any
                // EDITABLE other than 1 counts as 0.
                sql = @"SELECT CASE WHEN EDITABLE = 1 THEN 1 ELSE 0 END
                         FROM CLM_APP_APPROVER
                         WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";

                double dResult = 0;
                dbConn.ExecuteScalar(sql, false, ref dResult, dictParam);
                return dResult.ToInt();
            }
        }

        public bool UpdateSupEditType(ref DbConnect dbConn)
        {
            return dbConn.ExecuteNonQuery("UPDATE DEFAULT_FLOW SET EDITABLE = 1 ", false);
        }

        /// <summary>
        /// Returns true when the matched flow or approver row has EDITABLE = 1.
        /// </summary>
        public bool IsEditable(ref DbConnect dbConn, Parameter prmSupAccess)
        {
            var prmCol = new Dictionary<string, object>();

            string strPara = string.Empty;
            if (EClaimSession.EnableLvAppr)
            {
                strPara += "OR SUPERVISOR_CODE='LVAPPR' OR SUPERVISOR_CODE='LVAPPR2' ";
            }

            if (EClaimSession.EnabledStandIn)
            {
                strPara += "OR STANDIN=" + dbConn.ParamSyntax + "SUPERVISOR_CODE ";
            }

            string sql;
            if (prmSupAccess.Query.IsLimitApprovalFlowApproach == false)
            {
                prmCol.Add("CODE", prmSupAccess.Query.ClaimCode);
                prmCol.Add("EMP_NO", prmSupAccess.Query.EmpNo);
                prmCol.Add("SUPERVISOR_CODE", prmSupAccess.Query.SupervisorCode);

                // The flow group is looked up from the MED category of CODE. A DEFAULT_FLOW row
                // must match both a QUERY and a LEVEL from the employee's flow rows whose
                // supervisor condition holds.
                sql = @"SELECT CASE WHEN EDITABLE=1 THEN 1 ELSE 0 END AS RESULT 
FROM DEFAULT_FLOW 
WHERE FLOW_GROUP=(SELECT FLOW_GROUP FROM CODE WHERE CATEGORY='MED' AND CODE=" + dbConn.ParamSyntax + @"CODE) 
AND QUERY IN (SELECT QUERY FROM EMP_APPROVAL_FLOW WHERE EMP_NO=" + dbConn.ParamSyntax + @"EMP_NO AND FLOW_GROUP=(SELECT FLOW_GROUP FROM CODE WHERE CATEGORY='MED' AND CODE=" + dbConn.ParamSyntax + @"CODE) AND {0}) 
AND [LEVEL] IN (SELECT [LEVEL] FROM EMP_APPROVAL_FLOW WHERE EMP_NO=" + dbConn.ParamSyntax + @"EMP_NO AND FLOW_GROUP=(SELECT FLOW_GROUP FROM CODE WHERE CATEGORY='MED' AND CODE=" + dbConn.ParamSyntax + @"CODE) AND {0}) 
";

                // The same condition fills both {0} slots. With OR alternatives present it is
                // wrapped in parentheses so the ORs stay inside the subquery's AND. For example,
                // with LvAppr on it becomes "(SUPERVISOR_CODE=… OR SUPERVISOR_CODE='LVAPPR' OR
                // SUPERVISOR_CODE='LVAPPR2' )".
                sql = String.Format(sql, string.IsNullOrEmpty(strPara) ? "SUPERVISOR_CODE=" + dbConn.ParamSyntax + "SUPERVISOR_CODE " : "(SUPERVISOR_CODE=" + dbConn.ParamSyntax + "SUPERVISOR_CODE " + strPara + ")");
            }
            else
            {
                // This branch does not use the OR alternatives built above. It matches the exact
                // approver code and employee only.
                prmCol.Add("APPROVER", prmSupAccess.Query.SupervisorCode);
                prmCol.Add("EMP_NO", prmSupAccess.Query.EmpNo);

                sql = @"SELECT CASE WHEN EDITABLE = 1 THEN 1 ELSE 0 END 
                                FROM CLM_APP_APPROVER
                                WHERE APPROVER_CODE = " + dbConn.ParamSyntax + @"APPROVER
                                AND EMP_NO = " + dbConn.ParamSyntax + @"EMP_NO";
            }

            // dResult stays 0 when the scalar is not read, so the supervisor is treated as unable
            // to edit.
            double dResult = 0;
            dbConn.ExecuteScalar(sql, false, ref dResult, prmCol);
            return dResult > 0;

        }
    }
}

/*
 * Loads leave applications from EMPLEAVE into a table named EMPLEAVE, naming the employee, the
 * applier and the SEND_WHO employee, who is returned as APPR_NAME.
 */
using System;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("RecommendReport")]
    public class LeaveRecommendReport : IReport
    {
        public LeaveRecommendReport()
        {
        }

        #region IReport Members

        public void Report(ref DataSet dataSet, ref Lorrerex.DbUtil.DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // Three EMPLOYEE aliases resolve the three names separately. The token's conditions
            // follow WHERE 1=1, each carrying its own AND.
            String SQLCmd = "SELECT EMPCODE,E4.EMP_NAME,LEAVE_CODE,START_DATE,END_DATE,DAY,HOUR,SEND_DATE,APPROVED_DATE,E2.EMP_NAME AS APPLIER_NAME,E3.EMP_NAME AS APPR_NAME " +
                            "FROM EMPLEAVE AS LEVCODE LEFT JOIN EMPLOYEE AS E2 ON LEVCODE.APPLIER = E2.EMP_NO LEFT JOIN EMPLOYEE AS E3 ON LEVCODE.SEND_WHO = E3.EMP_NO LEFT JOIN EMPLOYEE AS E4 ON LEVCODE.EMPCODE = E4.EMP_NO " +
                            "WHERE 1=1 " + eLeaveToken.QueryParameter.ConditionApprovedState + eLeaveToken.QueryParameter.ConditionByLeaveCode + eLeaveToken.QueryParameter.ConditionByDate + eLeaveToken.QueryParameter.ConditionEmpFilter + " ORDER BY LEVCODE.EMPCODE ";

            dbConnect.OpenTable(SQLCmd, "EMPLEAVE", ref dataSet);
        }

        #endregion
    }
}

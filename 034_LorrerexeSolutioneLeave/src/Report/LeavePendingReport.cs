/*
 * Loads leave applications from EMPLEAVE into a table named EMPLEAVE, with the employee and
 * applier names plus the APRROVED and HR_RECOMMEND columns, ordered by employee code.
 */
using System;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("PendingReport")]
    public class LeavePendingReport : IReport
    {
        public LeavePendingReport()
        {
        }

        #region IReport Members

        public void Report(ref DataSet dataSet, ref Lorrerex.DbUtil.DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // WHERE 1=1 lets each condition string bring its own leading AND; an empty string adds
            // nothing. The OpenTable result is ignored.
            String SQLCmd = "SELECT LEVCODE.EMPCODE,E3.EMP_NAME,LEVCODE.LEAVE_CODE,LEVCODE.START_DATE,LEVCODE.END_DATE,LEVCODE.DAY,LEVCODE.HOUR,LEVCODE.SEND_DATE,LEVCODE.APPROVED_DATE,LEVCODE.APRROVED,LEVCODE.HR_RECOMMEND,E2.EMP_NAME AS APPLIER_NAME " +
                            "FROM EMPLEAVE AS LEVCODE LEFT JOIN EMPLOYEE AS E2 ON LEVCODE.APPLIER = E2.EMP_NO LEFT JOIN EMPLOYEE AS E3 ON LEVCODE.EMPCODE = E3.EMP_NO " +
                            "WHERE 1=1 " + eLeaveToken.QueryParameter.ConditionApprovedState + eLeaveToken.QueryParameter.ConditionByLeaveCode + eLeaveToken.QueryParameter.ConditionByDate + eLeaveToken.QueryParameter.ConditionEmpFilter + " ORDER BY LEVCODE.EMPCODE ";

            dbConnect.OpenTable(SQLCmd, "EMPLEAVE", ref dataSet);
        }

        #endregion
    }
}

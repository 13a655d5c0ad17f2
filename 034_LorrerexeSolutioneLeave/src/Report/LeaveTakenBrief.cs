/*
 * Loads leave applications from EMPLEAVE into the caller's dataSet as table EMPLEAVE. Three joins
 * to EMPLOYEE add the employee's name and department, the applier's name and a third person's
 * name. The filters arrive as ready-made SQL fragments on eLeaveToken, while the sort order and
 * the third person's column come from ELeaveSession.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveTakenBrief")]
    public class LeaveTakenBrief : IReport
    {
        public LeaveTakenBrief()
        {

        }
        public void Report(ref DataSet dataSet, ref DbConnect dbConnect,
            ELeaveToken eLeaveToken)
        {
            // The default sort is employee name, then start date. Only the four recognised
            // ReportSortBy values replace it, each prefixed with its alias so the column name is
            // unambiguous across the joins. Any other value keeps the default.
            string SortExp = "E4.EMP_NAME,LEVCODE.START_DATE";
            if (ELeaveSession.QueryParameter.ReportSortBy == "EMP_NAME")
                SortExp = ELeaveSession.QueryParameter.ReportSortBy.Replace("EMP_NAME", "E4.EMP_NAME");
            if (ELeaveSession.QueryParameter.ReportSortBy == "EMPCODE")
                SortExp = ELeaveSession.QueryParameter.ReportSortBy.Replace("EMPCODE", "LEVCODE.EMPCODE");
            if (ELeaveSession.QueryParameter.ReportSortBy == "LEAVE_CODE")
                SortExp = ELeaveSession.QueryParameter.ReportSortBy.Replace("LEAVE_CODE", "LEVCODE.LEAVE_CODE");
            if (ELeaveSession.QueryParameter.ReportSortBy == "START_DATE")
                SortExp = ELeaveSession.QueryParameter.ReportSortBy.Replace("START_DATE", "LEVCODE.START_DATE");

            string strQueryWho = "SEND_WHO";

            // When AprRptNextSup is "1", report type "pend" takes SEND_WHO_NAME from
            // SUPERVISOR_CODE and "recommend" takes it from SUPERVISOR_CODE2. Every other case
            // uses SEND_WHO.
            if (ELeaveSession.AprRptNextSup == "1")
            {
                switch (ELeaveSession.QueryParameter.ReportType)
                {
                    case "pend":
                        strQueryWho = "SUPERVISOR_CODE";
                        break;
                    case "recommend":
                        strQueryWho = "SUPERVISOR_CODE2";
                        break;
                    default:
                        strQueryWho = "SEND_WHO";
                        break;
                }
            }

            // WHERE 1=1 lets each appended condition fragment begin with AND. The LEFT JOINs keep
            // leave rows whose people are missing from EMPLOYEE, with null names. The APRROVED
            // column is exposed as APPROVED.
            string strSql = @"SELECT EMPCODE,E4.EMP_NAME,E4.DEPARTMENT_CODE,LEAVE_CODE,START_DATE,END_DATE,DAY,AMPM,HOUR,APRROVED AS APPROVED,HR_RECOMMEND,CANCEL_FLAG,REMARKS AS REASON,SEND_DATE,APPROVED_DATE,E2.EMP_NAME AS APPLIER_NAME,E3.EMP_NAME AS SEND_WHO_NAME FROM EMPLEAVE AS LEVCODE LEFT JOIN EMPLOYEE AS E2 ON LEVCODE.APPLIER = E2.EMP_NO LEFT JOIN EMPLOYEE AS E3 ON LEVCODE." + strQueryWho + " = E3.EMP_NO LEFT JOIN EMPLOYEE AS E4 ON LEVCODE.EMPCODE = E4.EMP_NO WHERE 1=1 " + eLeaveToken.QueryParameter.ConditionApprovedState + eLeaveToken.QueryParameter.ConditionByLeaveCode + eLeaveToken.QueryParameter.ConditionByDate + eLeaveToken.QueryParameter.ConditionEmpFilter + " ORDER BY " + SortExp;
            dbConnect.OpenTable(strSql, "EMPLEAVE", ref dataSet);

        }
    }
}

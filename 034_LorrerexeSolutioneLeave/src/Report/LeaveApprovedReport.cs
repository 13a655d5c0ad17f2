/*
 * Loads leave applications from EMPLEAVE into the "EMPLEAVE" table, with the names of the
 * employee, the applier and a recipient chosen by report type. Rows are filtered by approval
 * state, leave code, date and employee, and sorted by the user's choice.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("ApprovedReport")]
    public class LeaveApprovedReport : IReport
    {
        #region IReport Members

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // Only four sort values are recognised; anything else keeps LEVCODE.EMPCODE. Each
            // Replace qualifies the bare name, for example "EMP_NAME" becomes "E4.EMP_NAME",
            // because EMP_NAME exists in three employee aliases.
            string SortBy = "LEVCODE.EMPCODE";
            if (ELeaveSession.QueryParameter.ReportSortBy == "EMP_NAME") SortBy = ELeaveSession.QueryParameter.ReportSortBy.Replace("EMP_NAME","E4.EMP_NAME");
            if (ELeaveSession.QueryParameter.ReportSortBy == "EMPCODE") SortBy = ELeaveSession.QueryParameter.ReportSortBy.Replace("EMPCODE", "LEVCODE.EMPCODE");
            if (ELeaveSession.QueryParameter.ReportSortBy == "LEAVE_CODE") SortBy = ELeaveSession.QueryParameter.ReportSortBy.Replace("LEAVE_CODE", "LEVCODE.LEAVE_CODE");
            if (ELeaveSession.QueryParameter.ReportSortBy == "START_DATE") SortBy = ELeaveSession.QueryParameter.ReportSortBy.Replace("START_DATE", "LEVCODE.START_DATE");
            string ColName = "SEND_WHO";
            // When AprRptNextSup is "1", the joined person depends on report type: "pend" uses
            // SUPERVISOR_CODE, "recommend" uses SUPERVISOR_CODE2, and anything else uses SEND_WHO.
            // ColName is always one of these three.
            if (ELeaveSession.AprRptNextSup == "1")
            {
                switch (ELeaveSession.QueryParameter.ReportType)
                {
                    case "pend": ColName = "SUPERVISOR_CODE";
                        break;
                    case "recommend": ColName = "SUPERVISOR_CODE2";
                        break;
                    default: ColName = "SEND_WHO";
                        break;
                }
            }
            // EMPLOYEE is joined three times: E2 for the applier, E3 for the ColName person and E4
            // for the employee. Left joins keep leave rows whose people are missing, with null
            // names. The filters start with AND, hence WHERE 1=1. The employee filter is not
            // renamed because LEVCODE here has EMPCODE.
            string SQL = "SELECT EMPCODE,E4.EMP_NAME,E4.DEPARTMENT_CODE,LEAVE_CODE,START_DATE,END_DATE,DAY,AMPM,HOUR,REMARKS AS REASON,SEND_DATE,APPROVED_DATE,E2.EMP_NAME AS APPLIER_NAME,E3.EMP_NAME AS SEND_WHO_NAME " +
                         "FROM EMPLEAVE AS LEVCODE LEFT JOIN EMPLOYEE AS E2 ON LEVCODE.APPLIER = E2.EMP_NO " +
                         "LEFT JOIN EMPLOYEE AS E3 ON LEVCODE." + ColName + " = E3.EMP_NO LEFT JOIN EMPLOYEE AS E4 ON LEVCODE.EMPCODE = E4.EMP_NO WHERE 1=1 " +
                         eLeaveToken.QueryParameter.ConditionApprovedState + eLeaveToken.QueryParameter.ConditionByLeaveCode +
                         eLeaveToken.QueryParameter.ConditionByDate + eLeaveToken.QueryParameter.ConditionEmpFilter +
                         " ORDER BY " + SortBy;
            dbConnect.OpenTable(SQL, "EMPLEAVE", ref dataSet);
        }

        #endregion
    }
}

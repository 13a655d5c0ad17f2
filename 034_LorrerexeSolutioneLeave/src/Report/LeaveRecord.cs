/*
 * Lists leave transactions from LEAV_TRX into a table named EMPLEAVE. Each transaction is joined
 * to its EMPLEAVE application by ID and employee code, and from there to employee names and
 * details. The filters come from the token, while the sort order comes from the session's
 * ReportSortBy.
 */
using System;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveRecord")]
    public class LeaveRecord : IReport
    {
        #region IReport Members

        public void Report(ref DataSet dataSet, ref Lorrerex.DbUtil.DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // Qualify the sort column with its table alias to avoid ambiguous column errors
            string sortBy = "LEVCODE.EMPCODE,LEAV_TRX.[DATE] desc";
            // Only these four exact values are rewritten to alias-qualified columns; any other
            // ReportSortBy, including empty, keeps the default.
            if (ELeaveSession.QueryParameter.ReportSortBy == "EMP_NAME") sortBy = ELeaveSession.QueryParameter.ReportSortBy.Replace("EMP_NAME", "E4.EMP_NAME");
            if (ELeaveSession.QueryParameter.ReportSortBy == "EMPCODE") sortBy = ELeaveSession.QueryParameter.ReportSortBy.Replace("EMPCODE", "LEVCODE.EMPCODE");
            if (ELeaveSession.QueryParameter.ReportSortBy == "LEAVE_CODE") sortBy = ELeaveSession.QueryParameter.ReportSortBy.Replace("LEAVE_CODE", "LEVCODE.LEAVE_CODE");
            if (ELeaveSession.QueryParameter.ReportSortBy == "START_DATE") sortBy = ELeaveSession.QueryParameter.ReportSortBy.Replace("START_DATE", "LEVCODE.START_DATE");

            // START_DATE and END_DATE are both the transaction's own date, so each row covers one
            // day. The CASE is checked top to bottom: 'Z' gives 'C'; 'Y' with CANCEL_FLAG '0'
            // gives 'W'; blank with HR_RECOMMEND '1' or '2' gives 'R' or 'V'; null or any other
            // blank gives 'P' (e.g. blank with HR_RECOMMEND '3'); other values pass through
            // unchanged. Employee details come through LEVCODE, so a transaction with no matching
            // application has null names and details.
            String SQLCmd = "SELECT LEAV_TRX.EMPCODE,E4.COMPANY_CODE AS COMPANY, E4.DEPARTMENT_CODE AS DEPARTMENT, E4.SECTION_CODE AS SECTION, E4.HIRED_DATE, E4.TERMINATION_DATE, E4.EMP_NAME,LEAV_TRX.LEAVE_CODE,LEAV_TRX.DATE AS START_DATE,LEAV_TRX.DATE AS END_DATE,LEAV_TRX.DAY,LEAV_TRX.HOUR,LEAV_TRX.AM_PM AS AMPM,REMARKS AS REASON, " +
                          "CASE WHEN LEVCODE.APRROVED = 'Z' THEN 'C' WHEN LEVCODE.APRROVED = 'Y' and LEVCODE.CANCEL_FLAG = '0' THEN 'W' WHEN LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '1' THEN 'R' WHEN LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '2' THEN 'V' WHEN LEVCODE.APRROVED is NULL THEN 'P' WHEN LEVCODE.APRROVED = '' THEN 'P' ELSE LEVCODE.APRROVED end as APRROVED, " +
                          "REFERENCE,SEND_DATE,APPROVED_DATE,E2.EMP_NAME AS APPLIER_NAME,E3.EMP_NAME AS SEND_WHO_NAME " +
                          "FROM LEAV_TRX LEFT JOIN EMPLEAVE AS LEVCODE ON LEAV_TRX.ID = LEVCODE.ID AND LEAV_TRX.EMPCODE=LEVCODE.EMPCODE " +
                          "LEFT JOIN EMPLOYEE AS E2 ON LEVCODE.APPLIER = E2.EMP_NO LEFT JOIN EMPLOYEE AS E3 ON LEVCODE.SEND_WHO = E3.EMP_NO LEFT JOIN EMPLOYEE AS E4 ON LEVCODE.EMPCODE = E4.EMP_NO " +
                          "WHERE 1=1 " + eLeaveToken.QueryParameter.ConditionApprovedState + eLeaveToken.QueryParameter.ConditionByLeaveCode + eLeaveToken.QueryParameter.ConditionByDate + eLeaveToken.QueryParameter.ConditionEmpFilter + " ORDER BY " + sortBy;

            dbConnect.OpenTable(SQLCmd, "EMPLEAVE", ref dataSet);
        }

        #endregion
    }
}

/*
 * Loads leave adjustment records from EMPLIEU, with employee name and leave-code description and
 * method, into the "EMPLIEU" table of dataSet. Rows are filtered by leave code, date and employee,
 * and sorted by name, description and leave date.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveAdjustment")]
    public class LeaveAdjustment : IReport
    {
        #region IReport Members

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // OILStartYear is used only when it parses as an integer; otherwise the login year is
            // used. By default only adjustments from 1 January of that year are included.
            string year = eLeaveToken.OILStartYear.IsInt() ? eLeaveToken.OILStartYear : LoginSession.Year;
            string ConditionByDate = " AND  LEVCODE.LEAVE_DATE >= '" + year +"-01-01' ";
            // When RptAdjuDate is "1", the query's own date range replaces that default, with its
            // START_DATE and END_DATE renamed to LEAVE_DATE.
            if (ELeaveSession.RptAdjuDate == "1") ConditionByDate = eLeaveToken.QueryParameter.ConditionByDate.Replace("START_DATE", "LEAVE_DATE").Replace("END_DATE", "LEAVE_DATE");
            // Only leave codes with a blank or null company and scheme are joined, so each
            // adjustment matches the general leave-code definition.
            string SQL = "SELECT LEVCODE.* , EMPLOYEE.EMP_NAME, CODE.[DESC], CODE.METHOD " +
                         " FROM EMPLIEU as LEVCODE, EMPLOYEE, CODE   WHERE LEVCODE.EMP_NO = EMPLOYEE.EMP_NO AND LEVCODE.LEAVE_CODE = CODE.CODE AND CODE.CATEGORY = 'LEA' " +
                         " AND (CODE.COMPANY_CODE='' OR CODE.COMPANY_CODE IS NULL) AND (CODE.LEAVE_SCHEME='' OR CODE.LEAVE_SCHEME IS NULL) " +
                         eLeaveToken.QueryParameter.ConditionByLeaveCode + ConditionByDate +
                         eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("EMPCODE", "EMP_NO") +
                         " ORDER BY EMPLOYEE.EMP_NAME,CODE.[DESC],LEVCODE.LEAVE_DATE ";
            dbConnect.OpenTable(SQL, "EMPLIEU", ref dataSet);
        }
        #endregion
    }
}

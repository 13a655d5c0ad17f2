/*
 * Produces the annual leave summary for the filtered employees. It loads two tables into the
 * caller's DataSet: EMPLOYEE holds the distinct departments with their DEP code descriptions, and
 * ENTITLEMENT holds one row per employee. Each employee row pulls ANNU figures from that month's
 * EMP_LVTX row, the previous month's EMP_LVTX row and the year's EMPENT row.
 */
namespace Lorrerex.eSolution.eLeave.Report
{
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Class;

    [CReport("LeaveEntitlementSummary")]
    public class LeaveEntitlementSummary : IReport
    {
        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // The employee filter's EMPCODE is renamed to EMP_NO because alias LEVCODE here is the
            // EMPLOYEE table.
            string strSQL = "SELECT distinct LEVCODE.DEPARTMENT_CODE, " +
                             "   C1.[DESC] AS DEPARTMENT_NAME " +
                             "  FROM EMPLOYEE LEVCODE " +
                             "  INNER JOIN CODE C1 ON C1.CATEGORY='DEP' AND C1.CODE=LEVCODE.DEPARTMENT_CODE " +
                             "  WHERE 1=1 " + eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("EMPCODE", "EMP_NO") + " ORDER BY LEVCODE.DEPARTMENT_CODE ";
            dbConnect.OpenTable(strSQL, "EMPLOYEE", ref dataSet);

            // The previous month is padded to two digits, while strMonth is used exactly as given.
            // For example, "3" looks up month "3" and the prior month "02". January gives "00".
            int intMonth = Convert.ToInt32(ELeaveSession.QueryParameter.Period_Month) - 1;
            string strPrevMonth = intMonth < 10 ? "0" + intMonth : intMonth.ToString();
            string strYear = Convert.ToString(ELeaveSession.QueryParameter.Period_Year).Replace("'", "''");
            string strMonth = Convert.ToString(ELeaveSession.QueryParameter.Period_Month).Replace("'", "''");

            // The left joins keep employees with no leave rows, who get NULLs in the E1 columns.
            // TAKENMONTH is the previous month's TXTAKE. FORFEIT and ADJUST are EMPENT's CURRENT
            // and AVAIL, defaulting to 0.
            strSQL = "SELECT LEVCODE.EMP_NO, LEVCODE.EMP_NAME, LEVCODE.DEPARTMENT_CODE, " +
                     " E1.TXBF AS BF, COALESCE(E3.[CURRENT],0) AS FORFEIT,COALESCE(E3.AVAIL,0) AS ADJUST, E1.TXTOTAL AS FULLENTITLEMENT, " +
                     " COALESCE(E2.TXTAKE,0) AS TAKENMONTH, E1.TXTAKE AS YTDTAKEN " +
                      " from EMPLOYEE LEVCODE LEFT JOIN EMP_LVTX E1 ON E1.EMPCODE=LEVCODE.EMP_NO AND E1.LEAVE_CODE='ANNU' AND " +
                                                     " E1.YEAR='" + strYear + "' AND E1.MONTH='" + strMonth + "' " +
                                            " LEFT JOIN EMP_LVTX E2 ON E2.EMPCODE=LEVCODE.EMP_NO AND E2.LEAVE_CODE='ANNU' AND " +
                                                     " E2.YEAR='" + strYear + "' AND E2.MONTH='" + strPrevMonth + "' " +
                                            " LEFT JOIN EMPENT E3 ON E3.EMPCODE=LEVCODE.EMP_NO AND E3.LEAVE_CODE='ANNU' AND " +
                                                     " E3.FIN_PERIOD='" + strYear + "' " +
                      " WHERE 1=1 " + eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("EMPCODE", "EMP_NO") +
                      " ORDER BY LEVCODE.EMP_NAME";

            dbConnect.OpenTable(strSQL, "ENTITLEMENT", ref dataSet);


        }

        public LeaveEntitlementSummary()
        {
        }
    }
}

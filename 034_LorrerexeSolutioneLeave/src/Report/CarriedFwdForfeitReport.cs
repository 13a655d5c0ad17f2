/*
 * Builds the annual-leave carried-forward and forfeit report for one year. It reads each
 * employee's December ANNU transaction row, then left-joins the forfeit and carry-forward
 * adjustments that the new-year initialization posts in the following year. The result lands in
 * the dataset as table "ENTEMP".
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("CarriedFwdForfeit")]
    public class CarriedFwdForfeitReport : IReport
    {
        public CarriedFwdForfeitReport()
        {
            
        }

        #region IReport Members

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, eLeave.ELeaveToken eLeaveToken)
        {
            DateTime dtDate;
            String stFirsDayOfYear, stLastDayOfYear;

            // Both year bounds move forward one year because the "System Initialize New Year"
            // adjustments are dated in the next year. A 1 January to 31 December range for year Y
            // becomes the same days of Y+1.
            dtDate = eLeaveToken.QueryParameter.FirsDayOfYear.ToDateTime();
            dtDate = dtDate.AddYears(1);
            stFirsDayOfYear = dtDate.ToString("yyyy-MM-dd");
            dtDate = eLeaveToken.QueryParameter.LastDayOfYear.ToDateTime();
            dtDate = dtDate.AddYears(1);
            stLastDayOfYear = dtDate.ToString("yyyy-MM-dd");

            // Left joins keep employees without an adjustment, and COALESCE turns the missing
            // values into 0. AVAIL is 0 whenever TXADJU or TXFORFEIT is null, since the sum is
            // then null. The employee filter's LEVCODE alias is rewritten to EMP_LVTX. A non-empty
            // filter must end in whitespace because "AND" follows it directly.
            string sqlStr = "select EMP_LVTX.EMPCODE, " +
                "EMPLOYEE.EMP_NAME," + 
                "COALESCE(EMP_LVTX.TXBF2,0) AS BF," + 
                "COALESCE(EMP_LVTX.TXTOTAL,0) AS [FULL]," + 
                "COALESCE(EMP_LVTX.TXADJU + EMP_LVTX.TXFORFEIT,0) AS AVAIL," + 
                "COALESCE(EMP_LVTX.TXTAKE,0) AS TAKEN," + 
                "COALESCE(FORFEIT.LVDAY,0) AS [CURRENT]," + 
                "COALESCE(CF.LVDAY,0) AS CF " +
                "from EMP_LVTX " +
                "LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = EMP_LVTX.EMPCODE " +
                "LEFT JOIN EMPLIEU AS FORFEIT ON FORFEIT.EMP_NO = EMP_LVTX.EMPCODE AND FORFEIT.ADJU_TYPE = '4' AND FORFEIT.LEAVE_CODE=EMP_LVTX.LEAVE_CODE AND FORFEIT.REMARKS = 'System Initialize New Year' AND FORFEIT.LEAVE_DATE >= '" + stFirsDayOfYear + "' AND FORFEIT.LEAVE_DATE <= '" + stLastDayOfYear + "' " +
                "LEFT JOIN EMPLIEU AS CF ON CF.EMP_NO = EMP_LVTX.EMPCODE AND CF.ADJU_TYPE = '2' AND CF.LEAVE_CODE=EMP_LVTX.LEAVE_CODE AND CF.REMARKS = 'System Initialize New Year' AND CF.LEAVE_DATE >= '" + stFirsDayOfYear + "' AND CF.LEAVE_DATE <= '" + stLastDayOfYear + "' " + 
                "WHERE EMP_LVTX.YEAR = " + eLeaveToken.QueryParameter.Year + " AND EMP_LVTX.MONTH = 12 " + eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("LEVCODE", "EMP_LVTX") + "AND EMP_LVTX.LEAVE_CODE = 'ANNU' ";

            // Only a single identifier is accepted as the sort column. "EMP_NO" passes, while
            // "EMP_NAME DESC" fails on the space and falls back to EMP_NAME.
            if(eLeaveToken.QueryParameter.ReportSortBy != "" && System.Text.RegularExpressions.Regex.IsMatch(eLeaveToken.QueryParameter.ReportSortBy, "^[A-Za-z_][A-Za-z0-9_]*$"))
                sqlStr = sqlStr + " ORDER BY EMPLOYEE." + eLeaveToken.QueryParameter.ReportSortBy;
            else
                sqlStr += " ORDER BY EMPLOYEE.EMP_NAME";

            dbConnect.OpenTable(sqlStr , "ENTEMP", ref dataSet);
        }

        #endregion
    }
}

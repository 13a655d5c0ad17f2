/*
 * Builds a yearly summary for leave code 'ANNU' in a table named LEAVESUMMARY. It returns one row
 * per employee who has an EMPENT record for the token's year, with the balance figures plus twelve
 * columns, MONTH1 to MONTH12, holding TXTAKE from EMP_LVTX.
 */
using System;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveSummary")]
    public class LeaveSummary : IReport
    {
        public LeaveSummary()
        {
        }

        /// <summary>
        /// Doubles single quotes so the year fits inside a quoted SQL literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        #region IReport Members

        public void Report(ref DataSet dataSet, ref Lorrerex.DbUtil.DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            string SQLDoMap = "";

            //make sql statement
            for (int iMonth = 1; iMonth <= 12; iMonth++)
            {
                // Months are zero-padded to two characters to match the MONTH text: 3 gives '03'
                // and 11 gives '11'. A month with no EMP_LVTX row yields NULL.
                if(iMonth < 10)
                    SQLDoMap += ", (SELECT TXTAKE FROM EMP_LVTX WHERE EMPCODE = EMPLOYEE.EMP_NO AND LEAVE_CODE = 'ANNU' AND YEAR = '" + SqlText(eLeaveToken.QueryParameter.Year) + "' AND MONTH = '0" + iMonth.ToString() + "') AS MONTH" + iMonth.ToString() + " ";
                else
                    SQLDoMap += ", (SELECT TXTAKE FROM EMP_LVTX WHERE EMPCODE = EMPLOYEE.EMP_NO AND LEAVE_CODE = 'ANNU' AND YEAR = '" + SqlText(eLeaveToken.QueryParameter.Year) + "' AND MONTH = '" + iMonth.ToString() + "') AS MONTH" + iMonth.ToString() + " ";
            }

            //Do sql select
            String SQLCmd = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, " +
                            " COALESCE(EMPENT.BF,0) AS BF,COALESCE(EMPENT.AVAIL,0) AS ADJUST,COALESCE(EMPENT.[CURRENT],0) AS FORFEIT, " +
                            " COALESCE(EMPENT.AENTITLE,0) AS ENTITLE,COALESCE(EMPENT.[FULL],0) AS TOTAL " + SQLDoMap +
                            " FROM EMPLOYEE, EMPENT WHERE " +
                            " EMPLOYEE.EMP_NO = EMPENT.EMPCODE AND EMPENT.FIN_PERIOD = '" + SqlText(eLeaveToken.QueryParameter.Year) + "' AND " +
                            " EMPENT.LEAVE_CODE = 'ANNU' AND " +
                            " EMPLOYEE.EMP_NO IN (" + eLeaveToken.QueryParameter.Emp_Filter + ") " +
                            " ORDER BY EMPLOYEE.EMP_NO";

            dbConnect.OpenTable(SQLCmd, "LEAVESUMMARY", ref dataSet);
        }

        #endregion
    }
}

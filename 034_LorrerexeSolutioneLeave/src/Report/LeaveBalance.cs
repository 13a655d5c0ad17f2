/*
 * Builds one leave balance query per report run and loads its rows into the LEAVETAKEN table of
 * the caller's data set. Each employee row carries brought-forward, entitled, taken and balance
 * figures from EMP_LVTX. Through a second EMP_LVTX alias it also carries the sick leave taken for
 * month 12 of the queried year.
 */
using Misc = Lorrerex.Misc;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveBalance")]
    public class LeaveBalance : IReport
    {
        public LeaveBalance()
        { }
        #region  IReport Members

        public void Report(ref System.Data.DataSet dataSet, ref Lorrerex.DbUtil.DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            string SqlStmt;

            SqlStmt = "SELECT EMPLOYEE.DIVISION_CODE " +
                         ",EMPLOYEE.EMP_NO as EMPCODE " +
                         ",EMPLOYEE.EMP_NAME ";

            SqlStmt = SqlStmt + ",EMP_LVTX.TXBF " +
                                ",EMP_LVTX.TXENTITLE " +
                                ",EMP_LVTX.TXTAKE " +
                                ",EMP_LVTX.TXBALANCE" ;

            SqlStmt = SqlStmt + ", EMP_LVTX_2.TXTAKE as SICKLEAVE";

            // The filter strings from the query parameters are appended verbatim after the join
            // condition, so each one must be empty or start with its own connector.
            SqlStmt = SqlStmt + " FROM EMP_LVTX, EMPLOYEE" +
            " inner join EMP_LVTX EMP_LVTX_2 on EMP_LVTX_2.Month='12' and EMP_LVTX_2.LEAVE_CODE='SICK' " +
            "AND EMP_LVTX_2.Year = '" + SqlText(eLeaveToken.QueryParameter.Year_) + "' " +
            "and EMPLOYEE.EMP_NO=EMP_LVTX_2.EMPCODE " +
            "WHERE " +
            "EMPLOYEE.EMP_NO=EMP_LVTX.EMPCODE " +
            eLeaveToken.QueryParameter.ConditionApprovedState +
            eLeaveToken.QueryParameter.ConditionByYear +
            eLeaveToken.QueryParameter.ConditionEmpFilter +
            " order by EMPLOYEE.Division_Code,EMPLOYEE.EMP_No ";

            dbConnect.OpenTable(SqlStmt, "LEAVETAKEN", ref dataSet);
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; null becomes an
        /// empty literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}

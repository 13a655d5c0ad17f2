/*
 * Lists annual leave ('ANNU') transaction figures per employee for the session's year and month
 * into the "LEAVETAKEN" table. Each row also carries brought-forward leave from EMPENT and
 * current-year brought-forward from the employee's ALLOCATE scheme. Parameters come from
 * ELeaveSession.QueryParameter, not from the token passed in.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveAnnuBalance")]
    public class LeaveAnnuBalance : IReport
    {
        #region IReport Members

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // The RIGHT JOIN makes EMP_LVTX the driving table. Rows with no matching employee
            // still drop out, because a NULL LEAVE_SCHEME makes the NOT IN test unknown. ALLOCATE
            // is joined on the band with FROM 0 and TO above 0; a missing match gives TXTOTAL 0.
            // RptExcluded becomes a quoted list, for example "A,B" gives ('A','B'). The filter's
            // LEVCODE.EMPCODE becomes EMPLOYEE.EMP_NO because this query has no LEVCODE alias. The
            // month is cast to an integer so it is numeric.
            string SQL = "SELECT EMPLOYEE.EMP_NAME AS EMP_NAME, " +
                                        "EMPLOYEE.LEAVE_SCHEME AS DESCRIPTION, " +
                                        "EMPLOYEE.DEPARTMENT_CODE AS DEPARTMENT_CODE, " +
                                        "EMP_LVTX.LEAVE_CODE AS LEAVE_CODE,  " +
                                        "EMP_LVTX.TXENTITLE AS TXENTITLE, " +
                                        "EMP_LVTX.TXTAKE AS TXTAKE, " +
                                        "EMP_LVTX.TXBALANCE AS TXBALANCE, " +
                                        "EMPENT.BF AS TXBF, " +
                                        "COALESCE(ALLOCATE.CURYR_BF,0) AS TXTOTAL, " +
                                        "CAST(EMP_LVTX.MONTH AS SQL_INTEGER) as TXMONTH " +
                                        "FROM EMPLOYEE " +
                                        "RIGHT JOIN EMP_LVTX ON EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO AND EMP_LVTX.LEAVE_CODE = 'ANNU' AND EMP_LVTX.YEAR='" + ELeaveSession.QueryParameter.Year + "' AND EMP_LVTX.MONTH='" + ELeaveSession.QueryParameter.Month + "' " +
                                        "LEFT JOIN ALLOCATE ON ALLOCATE.CODE=EMPLOYEE.LEAVE_SCHEME AND [FROM]=0 AND [TO]>0 " +
                                        "LEFT JOIN EMPENT ON EMPENT.EMPCODE=EMPLOYEE.EMP_NO AND " +
                                        " EMPENT.LEAVE_CODE = 'ANNU' AND EMPENT.FIN_PERIOD='" + ELeaveSession.QueryParameter.Year + "' " +
                                        " WHERE (TERMINATION_DATE is null or TERMINATION_DATE >= '" + ELeaveSession.QueryParameter.Year + "-" + ELeaveSession.QueryParameter.Month + "-01') " +
                                        ELeaveSession.QueryParameter.ConditionEmpFilter.Replace("LEVCODE.EMPCODE", "EMPLOYEE.EMP_NO") +
                                        " AND LEAVE_SCHEME NOT IN ('" + ELeaveSession.RptExcluded.Replace(",", "','") + "') " +
                                        " ORDER BY DEPARTMENT_CODE, EMP_NAME";
            dbConnect.OpenTable(SQL, "LEAVETAKEN", ref dataSet);
        }

        #endregion
    }
}

/*
 * Builds the "ENTEMP" table of annual leave ('ANNU') figures for each employee still employed in
 * the queried year, then adds a daily pay rate and an employer maximum to every row. The query
 * takes entitlement from EMPENT for the year itself and carried totals from EMP_LVTX for December
 * of the year before, with department and occupation descriptions. The daily rate comes from
 * EpayrollAdapter and the employer maximum from the stored procedure SP_RETRIEVE_EMPLOYER_MAX. The
 * table reaches dataSet only if the query and every per-employee lookup succeed; any failure
 * returns early and drops the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveAccrual")]
    public class LeaveAccrual : IReport
    {
        #region IReport Members

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // Previous year as text, for example Year_ "2024" gives "2023"; Convert.ToInt32 throws
            // if Year_ is not numeric.
            string paramy = Convert.ToString(Convert.ToInt32(eLeaveToken.QueryParameter.Year_) - 1);
            // Left joins keep every employee even with no entitlement or transaction row, and
            // COALESCE turns those missing figures into 0. BF, FULL, TAKEN and BALANCE come from
            // the previous year's December row, while AVAIL, CURRENT and AENTITLE come from the
            // current year's entitlement. The WHERE clause keeps staff not terminated before 1
            // January of the year. The shared employee filter names EMPCODE, so it is renamed to
            // EMP_NO to match EMPLOYEE.
            string SQL = "SELECT LEVCODE.EMP_NO as EMPCODE," +
                         "LEVCODE.EMP_NAME as EMP_NAME," +
                         "LEVCODE.DEPARTMENT_CODE as DEPARTMENT_CODE," +
                         "DEPTCODE.[DESC] as DEPARTMENT_NAME," +
                         "OCCUCODE.[CODE] as OCCUPATION," +
                         "LEVCODE.HIRED_DATE as HIRED_DATE," +
                         "LEVCODE.NATIONAL_CODE as DESCRIPTION," +
                         "COALESCE(LVTXPREV.TXBF2,0) as BF," +
                         "COALESCE(LVTXPREV.TXTOTAL,0) as [FULL],"+
                         "COALESCE(ENTPREV.AVAIL,0) as AVAIL," +
                         "COALESCE(ENTPREV.[CURRENT],0) as [CURRENT]," +
                         "COALESCE(ENTPREV.[FORFEITINIT],0) as [AENTITLE]," +
                         "COALESCE(LVTXPREV.TXTAKE,0) as TAKEN," +
                         "COALESCE(LVTXPREV.TXBALANCE,0) as BALANCE "+
                         "FROM EMPLOYEE AS LEVCODE " +
                         "LEFT JOIN EMPENT AS ENTPREV ON ENTPREV.EMPCODE = LEVCODE.EMP_NO AND ENTPREV.FIN_PERIOD='" + eLeaveToken.QueryParameter.Year_ + "' AND ENTPREV.LEAVE_CODE='ANNU' " +
                         "LEFT JOIN EMP_LVTX AS LVTXPREV ON LVTXPREV.EMPCODE = LEVCODE.EMP_NO AND LVTXPREV.YEAR='" + paramy + "' AND LVTXPREV.MONTH='12' AND LVTXPREV.LEAVE_CODE='ANNU' " +
                         "LEFT JOIN CODE AS DEPTCODE ON DEPTCODE.[CODE]=LEVCODE.DEPARTMENT_CODE AND DEPTCODE.CATEGORY='DEP' " +
                         "LEFT JOIN CODE AS OCCUCODE ON OCCUCODE.[CODE]=LEVCODE.OCCUPATION_CODE AND OCCUCODE.CATEGORY='OCU' " +
                         " WHERE (TERMINATION_DATE is null or TERMINATION_DATE >= '" + eLeaveToken.QueryParameter.Year_ + "-01-01') " +
                         eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("EMPCODE", "EMP_NO") +
                         " ORDER BY DEPARTMENT_NAME,EMP_NAME ";
            DataTable dt = new DataTable("ENTEMP");
            if (dbConnect.FillTable(SQL, false,ref dt))
            {
                // These computed columns are added after the fill, so the query does not need to
                // return them.
                DataColumn dc = dt.Columns.Add("PAYPERDAY", Type.GetType("System.Double"));
                DataColumn dc1 = dt.Columns.Add("LEAVECOSTCPF", Type.GetType("System.Double"));
                EpayrollAdapter epay = new EpayrollAdapter();
                String EmpNo = "";
                Double payperday = 0;
                String SQLMax = "0";

                Dictionary<string, object> keyVal = new Dictionary<string, object>();
                // Period key for both lookups, for example "2024" + "12" gives "202412".
                string paramPeriod =  eLeaveToken.QueryParameter.Year_ + "12";
                keyVal.Add("PERIOD", paramPeriod);

                foreach (DataRow row in dt.Rows)
                {
                    // Lookups run only when EMPCODE differs from the previous row. Consecutive
                    // rows for the same employee reuse the cached rate and maximum.
                    if (EmpNo != row["EMPCODE"].ToString().Trim())
                    {
                        EmpNo = row["EMPCODE"].ToString().Trim();
                        payperday = 0;
                        SQLMax = "0";
                        // On failure the method returns without adding the table, so rows already
                        // filled are discarded.
                        if (!epay.GetDailayRate(ref dbConnect, false, EmpNo, paramPeriod, ref payperday))
                            return;

                        // Remove comes first because Dictionary.Add throws on an existing key; on
                        // the first employee Remove has no effect.
                        keyVal.Remove("EMP_NO");
                        keyVal.Add("EMP_NO", EmpNo);
                        DataTable dtPar = new DataTable();
                        if (!dbConnect.ExecuteStoredProcedure("SP_RETRIEVE_EMPLOYER_MAX", ref dtPar, keyVal))
                            return;

                        // An empty result or a non-numeric EMPLOYER_MAX leaves SQLMax at "0", so
                        // the conversion below always gets a number.
                        if (dtPar.Rows.Count > 0)
                        {
                            if (Lorrerex.DataUtil.Misc.IsDouble(dtPar.Rows[0]["EMPLOYER_MAX"].ToString().Trim()))
                                SQLMax = dtPar.Rows[0]["EMPLOYER_MAX"].ToString().Trim();
                        }
                     }
                 
                    row["LEAVECOSTCPF"] = Convert.ToDouble(SQLMax);
                    // Rounded to two decimals, for example 123.456 becomes 123.46.
                    row["PAYPERDAY"] = Math.Round(payperday, 2);
                }
                dataSet.Tables.Add(dt);
            }
        }

        #endregion
    }
}

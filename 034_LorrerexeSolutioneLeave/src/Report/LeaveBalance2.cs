/*
 * Produces a balance listing with one row per employee and leave code, merged with employee
 * details and sorted for display. A first query loads entitlement and transaction figures for the
 * chosen month into EMPENT. A second query loads employee, department, cost centre, occupation and
 * service data into EMPLOYEE. A relation between the two lets DataSetHelper merge them into
 * ENTEMP, which is then replaced by a sorted copy. The month and year come from the session
 * period, the login session or the last day of the year, and both queries use them.
 */
using System;
using System.Configuration;
using System.Data;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Misc = Lorrerex.Misc;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveBalance2")]
    public class LeaveBalance2 : IReport
    {
        #region IReport Members

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            string SqlStmt = string.Empty;
            // An empty session period falls back to the login month and year.
            string Month = ELeaveSession.QueryParameter.Period_Month == "" ? LoginSession.Month : ELeaveSession.QueryParameter.Period_Month;
            string Year = ELeaveSession.QueryParameter.Period_Year == ""? LoginSession.Year: ELeaveSession.QueryParameter.Period_Year;
            // When DecYtd is set, the period moves to the month of LastDayOfYear, with the month
            // padded to two digits, so 4 becomes "04".
            if (eLeaveToken.DecYtd != "")
            {
                Year = eLeaveToken.QueryParameter.LastDayOfYear.ToDateTime().Year.ToString();
                Month = eLeaveToken.QueryParameter.LastDayOfYear.ToDateTime().Month.ToString("00");
            }
            // The returned string is reused below as the EMP_LVTX.[DESC] value that picks the
            // month's transaction rows.
            SqlStmt = LeaveAdapter.GetMonthYearEmpLvtx(Month, Year);
            string BFApproved = "";
            // Both branches alias their columns to BF, AVAIL and CURRENT, so the column list used
            // in the join stays the same whatever SetEntpLvl holds.
            if (ELeaveSession.SetEntpLvl == "")
                BFApproved = @"LEVCODE.BF , LEVCODE.AVAIL , LEVCODE.[CURRENT],";
            else
                BFApproved = @"EMP_LVTX.TXBF2 AS BF,EMP_LVTX.TXADJU AS AVAIL,EMP_LVTX.TXFORFEIT AS [CURRENT],";

            // ADV_APPROVED sums approved leave days dated after the last day of the chosen month,
            // up to LastDayOfYear. For Month "04", DaysInMonth gives 30. COALESCE turns an
            // employee with no such days into 0 instead of null. Year and Month must parse as
            // integers for DaysInMonth.
            SqlStmt =
            @"SELECT LEVCODE.EMPCODE,LEVCODE.LEAVE_CODE,LEVCODE.[FULL],EMP_LVTX.TXTOTAL as CF,EMP_LVTX.TXENTITLE as AENTITLE,EMP_LVTX.TXTAKE as TAKEN,EMP_LVTX.TXBALANCE as BALANCE," + BFApproved +
            @"CODE.[DESC] DESCRIPTION, " +
            @" COALESCE((SELECT SUM(LEAV_TRX.[DAY]) FROM LEAV_TRX WHERE LEAV_TRX.EMPCODE=LEVCODE.EMPCODE AND LEAV_TRX.LEAVE_CODE = CODE.[CODE] " +
            @" AND LEAV_TRX.APPROVED='Y' " +
            @" AND LEAV_TRX.[DATE] <= '" + SqlText(ELeaveSession.QueryParameter.LastDayOfYear) + @"' AND LEAV_TRX.[DATE] > '" + SqlText(Year) + @"-" + SqlText(Month) + @"-" + System.DateTime.DaysInMonth(Year.ToInt(), Month.ToInt()) + @"'),0) " +
            @"  AS ADV_APPROVED FROM CODE,EMPENT AS LEVCODE " +
            @"INNER JOIN EMP_LVTX ON EMP_LVTX.LEAVE_CODE = LEVCODE.LEAVE_CODE AND LEVCODE.EMPCODE = EMP_LVTX.EMPCODE AND EMP_LVTX.[DESC] = '" + SqlStmt + @"' " +
            @"WHERE " +
            @" CODE.[CODE] = LEVCODE.LEAVE_CODE AND LEVCODE.FIN_PERIOD=EMP_LVTX.FIN_PERIOD AND CODE.CATEGORY = 'LEA'  " +
            eLeaveToken.QueryParameter.ConditionByLeaveCode + @" AND (CODE.COMPANY_CODE='' OR CODE.COMPANY_CODE IS NULL) AND (CODE.LEAVE_SCHEME='' OR CODE.LEAVE_SCHEME IS NULL) " +
            eLeaveToken.QueryParameter.ConditionEmpFilter + @" order by LEVCODE.LEAVE_CODE ";
            dbConnect.OpenTable(SqlStmt, "EMPENT", ref dataSet);

            string _PastCond="";
            string connType = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();
            // Only the "SQL" connection type limits service rows to a period of Year followed by
            // Month, so "2024" and "04" give "202404"; otherwise no period filter applies.
            if (connType == "SQL") _PastCond = " and EMPSERV.PERIOD ='" + SqlText(Year + Month) + "' ";
            else _PastCond = "";

            // The left joins keep an employee whose code lookups or service record are absent,
            // leaving those columns null.
            SqlStmt =
                @"SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,C1.[DESC] DEPARTMENT_NAME,EMPLOYEE.COST_CENTRE_CODE,C2.[DESC] COST_CENTRE_NAME,EMPLOYEE.OCCUPATION_CODE,C3.[DESC] OCCUPATION,EMPLOYEE.HIRED_DATE,EMPSERV.LEN_OF_SVS_YRS " +
                @"FROM EMPLOYEE " +
                @"LEFT JOIN CODE C1 ON C1.CODE=EMPLOYEE.DEPARTMENT_CODE AND C1.CATEGORY = 'DEP' " +
                @"LEFT JOIN CODE C2 ON C2.CODE=EMPLOYEE.COST_CENTRE_CODE AND C2.CATEGORY = 'CST' " +
                @"LEFT JOIN CODE C3 ON C3.CODE=EMPLOYEE.OCCUPATION_CODE AND C3.CATEGORY = 'OCU' " +
                @"LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.USERID = 'MASTER' "+_PastCond+
                @"WHERE EMPLOYEE.EMP_NO IN (" + eLeaveToken.QueryParameter.Emp_Filter + @") ";

            dbConnect.OpenTable(SqlStmt, "EMPLOYEE", ref dataSet);
            // Adding the relation with default constraints needs EMP_NO to be unique in EMPLOYEE
            // and every EMPCODE in EMPENT to appear there, otherwise Add throws.
            dataSet.Relations.Add("ENTEMP", dataSet.Tables["EMPLOYEE"].Columns["EMP_NO"], dataSet.Tables["EMPENT"].Columns["EMPCODE"]);
            DataSetHelper dataSethelper = new DataSetHelper(ref dataSet);

            // Fields prefixed with ENTEMP. are read from the parent EMPLOYEE row through the
            // relation, and the lines below expect the result in a table named ENTEMP.
            dataSethelper.SelectJoinInto(
                "ENTEMP",
                dataSet.Tables["EMPENT"],
                "EMPCODE,LEAVE_CODE,FULL,CF,BF,CURRENT,AENTITLE,TAKEN,BALANCE,AVAIL,ADV_APPROVED,DESCRIPTION,ENTEMP.EMP_NAME,ENTEMP.DEPARTMENT_CODE,ENTEMP.DEPARTMENT_NAME,ENTEMP.COST_CENTRE_CODE,ENTEMP.COST_CENTRE_NAME,ENTEMP.OCCUPATION_CODE,ENTEMP.OCCUPATION,ENTEMP.HIRED_DATE,ENTEMP.LEN_OF_SVS_YRS",
                "", "");

            string sortBy = (ELeaveSession.QueryParameter.ReportSortBy == "") ? "EMP_NAME" : ELeaveSession.QueryParameter.ReportSortBy;
            // The merged table has EMPCODE but no EMP_NO column, so every EMP_NO in the sort text
            // is renamed; for example, "EMP_NO DESC" becomes "EMPCODE DESC".
            sortBy = sortBy.Replace("EMP_NO", "EMPCODE");

            DataView dv = new DataView(dataSet.Tables["ENTEMP"]) { Sort = sortBy };
            // The unsorted table is removed first because ToTable keeps the name ENTEMP, and a
            // data set cannot hold two tables with the same name.
            dataSet.Tables.Remove("ENTEMP");
            dataSet.Tables.Add(dv.ToTable());
        }
        #endregion

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal; null becomes an empty
        /// literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}

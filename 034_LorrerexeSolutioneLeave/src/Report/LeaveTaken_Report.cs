/*
 * Builds a leave-taken report in a DataSet as four tables: leave lines joined with employee and
 * entitlement figures, one row per employee, one entitlement row per employee and leave code, and
 * plain leave detail lines. A single query fetches all matching leave records, sorted by employee,
 * leave code and start date. One loop walks those records. When the employee or leave code
 * changes, it runs follow-up queries and keeps their results in local tables, which the next rows
 * of the same group reuse. Session settings choose which employee columns and code categories
 * stand for department and section. The token supplies the year, leave codes, start date and SQL
 * condition fragments.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;

using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Adapter;

namespace Lorrerex.eSolution.eLeave.Report
{
    /// <summary>
    /// Marked with the report key Taken_Report and implementing IReport. It keeps no state of its
    /// own, and all the work happens inside Report.
    /// </summary>
    [CReport("Taken_Report")]
    public class LeaveTaken_Report : IReport
    {

        public LeaveTaken_Report()
        {
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, so O'Neil
        /// becomes O''Neil. A null input comes back as null, and string concatenation then inserts
        /// nothing for it.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills dataSet with the four report tables. Each OpenTable call that returns false ends
        /// the method at once. Because the tables are added only at the very end, an early return
        /// leaves dataSet exactly as it was passed in.
        /// </summary>
        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {

            // Main report table, with one row per leave record. Rows are added later from
            // positional object arrays, so the column order here must match the value order in
            // both Rows.Add calls for this table exactly.
            DataTable dt_ELEAVTAKEN = new DataTable("LEAVETAKEN");
            dt_ELEAVTAKEN.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            dt_ELEAVTAKEN.Columns.Add("LEAVE_CODE", System.Type.GetType("System.String"));
            dt_ELEAVTAKEN.Columns.Add("DESCRIPTION", System.Type.GetType("System.String"));
            dt_ELEAVTAKEN.Columns.Add("START_DATE", System.Type.GetType("System.DateTime"));
            dt_ELEAVTAKEN.Columns.Add("END_DATE", System.Type.GetType("System.DateTime"));
            dt_ELEAVTAKEN.Columns.Add("DAY", System.Type.GetType("System.Double"));
            dt_ELEAVTAKEN.Columns.Add("HOUR", System.Type.GetType("System.Double"));
            DataColumn dt_DAYSHOW = dt_ELEAVTAKEN.Columns.Add("DAYSHOW", System.Type.GetType("System.Double"));
            DataColumn dt_HOURSHOW = dt_ELEAVTAKEN.Columns.Add("HOURSHOW", System.Type.GetType("System.Double"));
            DataColumn dt_AMPM = dt_ELEAVTAKEN.Columns.Add("AMPM", System.Type.GetType("System.String"));
            DataColumn dt_APRROVED = dt_ELEAVTAKEN.Columns.Add("APRROVED", System.Type.GetType("System.String"));
            DataColumn dt_REMARKS = dt_ELEAVTAKEN.Columns.Add("REMARKS", System.Type.GetType("System.String"));
            DataColumn dt_REFERENCE = dt_ELEAVTAKEN.Columns.Add("REFERENCE", System.Type.GetType("System.String"));
            DataColumn dt_ISURGENT = dt_ELEAVTAKEN.Columns.Add("ISURGENT", System.Type.GetType("System.Boolean"));
            DataColumn dt_EMP_ALIAS = dt_ELEAVTAKEN.Columns.Add("EMP_ALIAS", System.Type.GetType("System.String"));
            DataColumn dt_TXENTITLE = dt_ELEAVTAKEN.Columns.Add("TXENTITLE", System.Type.GetType("System.Double"));
            DataColumn dt_TXBF = dt_ELEAVTAKEN.Columns.Add("TXBF", System.Type.GetType("System.Double"));
            DataColumn dt_TXTOTAL = dt_ELEAVTAKEN.Columns.Add("TXTOTAL", System.Type.GetType("System.Double"));
            DataColumn dt_TXTAKE = dt_ELEAVTAKEN.Columns.Add("TXTAKE", System.Type.GetType("System.Double"));
            DataColumn dt_TXBALANCE = dt_ELEAVTAKEN.Columns.Add("TXBALANCE", System.Type.GetType("System.Double"));
            DataColumn dt_FULL = dt_ELEAVTAKEN.Columns.Add("FULL", System.Type.GetType("System.Double"));
            DataColumn dt_CURRENT = dt_ELEAVTAKEN.Columns.Add("CURRENT", System.Type.GetType("System.Double"));
            DataColumn dt_AVAIL = dt_ELEAVTAKEN.Columns.Add("AVAIL", System.Type.GetType("System.Double"));
            DataColumn dt_EMP_NAME = dt_ELEAVTAKEN.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            DataColumn dt_DEPARTMENT_CODE = dt_ELEAVTAKEN.Columns.Add("DEPARTMENT_CODE", System.Type.GetType("System.String"));
            DataColumn dt_DEPARTMENT_NAME = dt_ELEAVTAKEN.Columns.Add("DEPARTMENT_NAME", System.Type.GetType("System.String"));
            DataColumn dt_SECTION_CODE = dt_ELEAVTAKEN.Columns.Add("SECTION_CODE", System.Type.GetType("System.String"));
            DataColumn dt_SECTION_NAME = dt_ELEAVTAKEN.Columns.Add("SECTION_NAME", System.Type.GetType("System.String"));
            DataColumn dt_HIRED_DATE = dt_ELEAVTAKEN.Columns.Add("HIRED_DATE", System.Type.GetType("System.DateTime"));
            DataColumn dt_APP_DAY = dt_ELEAVTAKEN.Columns.Add("APP_DAY", System.Type.GetType("System.Double"));
            DataColumn dt_APP_HOUR = dt_ELEAVTAKEN.Columns.Add("APP_HOUR", System.Type.GetType("System.Double"));

            // One row per employee group met in the loop. It is filled from the first row of the
            // employee lookup, with values in the same order as these columns.
            DataTable dt_EMPLOYEE = new DataTable("EMPLOYEE");
            DataColumn dt_EMP_NO = dt_EMPLOYEE.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            DataColumn dt_EMP_NAME1 = dt_EMPLOYEE.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            DataColumn dt_DEPARTMENT_CODE1 = dt_EMPLOYEE.Columns.Add("DEPARTMENT_CODE", System.Type.GetType("System.String"));
            DataColumn dt_DEPARTMENT_NAME1 = dt_EMPLOYEE.Columns.Add("DEPARTMENT_NAME", System.Type.GetType("System.String"));
            DataColumn dt_SECTION_CODE1 = dt_EMPLOYEE.Columns.Add("SECTION_CODE", System.Type.GetType("System.String"));
            DataColumn dt_SECTION_NAME1 = dt_EMPLOYEE.Columns.Add("SECTION_NAME", System.Type.GetType("System.String"));
            DataColumn dt_HIRED_DATE1 = dt_EMPLOYEE.Columns.Add("HIRED_DATE", System.Type.GetType("System.DateTime"));

            // One row per employee and leave-code group. Its numeric columns are either all filled
            // from the balance queries or all null when the entitlement query finds nothing.
            DataTable dt_EMPENT = new DataTable("EMPENT");
            DataColumn dt_EMPCODE = dt_EMPENT.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            DataColumn dt_LEAVE_CODE = dt_EMPENT.Columns.Add("LEAVE_CODE", System.Type.GetType("System.String"));
            DataColumn dt_TXENTITLE1 = dt_EMPENT.Columns.Add("TXENTITLE", System.Type.GetType("System.Double"));
            DataColumn dt_TXBF1 = dt_EMPENT.Columns.Add("TXBF", System.Type.GetType("System.Double"));
            DataColumn dt_TXTOTAL1 = dt_EMPENT.Columns.Add("TXTOTAL", System.Type.GetType("System.Double"));
            DataColumn dt_TXTAKE1 = dt_EMPENT.Columns.Add("TXTAKE", System.Type.GetType("System.Double"));
            DataColumn dt_TXBALANCE1 = dt_EMPENT.Columns.Add("TXBALANCE", System.Type.GetType("System.Double"));
            DataColumn dt_FULL1 = dt_EMPENT.Columns.Add("FULL", System.Type.GetType("System.Double"));
            DataColumn dt_CURRENT1 = dt_EMPENT.Columns.Add("CURRENT", System.Type.GetType("System.Double"));
            DataColumn dt_AVAIL1 = dt_EMPENT.Columns.Add("AVAIL", System.Type.GetType("System.Double"));

            // The leave-record columns of the main table without the employee and entitlement
            // figures. Its columns, too, are matched by position in the single Rows.Add call that
            // fills it.
            DataTable dt_LEAVE_DETAIL = new DataTable("LEAVE_DETAIL");
            DataColumn dt_EMPCODE1 = dt_LEAVE_DETAIL.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            DataColumn dt_LEAVE_CODE1 = dt_LEAVE_DETAIL.Columns.Add("LEAVE_CODE", System.Type.GetType("System.String"));
            DataColumn dt_DESCRIPTION = dt_LEAVE_DETAIL.Columns.Add("DESCRIPTION", System.Type.GetType("System.String"));
            DataColumn dt_START_DATE = dt_LEAVE_DETAIL.Columns.Add("START_DATE", System.Type.GetType("System.DateTime"));
            DataColumn dt_END_DATE = dt_LEAVE_DETAIL.Columns.Add("END_DATE", System.Type.GetType("System.DateTime"));
            DataColumn dt_DAY = dt_LEAVE_DETAIL.Columns.Add("DAY", System.Type.GetType("System.Double"));
            DataColumn dt_HOUR = dt_LEAVE_DETAIL.Columns.Add("HOUR", System.Type.GetType("System.Double"));
            DataColumn dt_DAYSHOW1 = dt_LEAVE_DETAIL.Columns.Add("DAYSHOW", System.Type.GetType("System.Double"));
            DataColumn dt_HOURSHOW1 = dt_LEAVE_DETAIL.Columns.Add("HOURSHOW", System.Type.GetType("System.Double"));
            DataColumn dt_AMPM1 = dt_LEAVE_DETAIL.Columns.Add("AMPM", System.Type.GetType("System.String"));
            DataColumn dt_APRROVED1 = dt_LEAVE_DETAIL.Columns.Add("APRROVED", System.Type.GetType("System.String"));
            DataColumn dt_REMARKS1 = dt_LEAVE_DETAIL.Columns.Add("REMARKS", System.Type.GetType("System.String"));
            DataColumn dt_REFERENCE1 = dt_LEAVE_DETAIL.Columns.Add("REFERENCE", System.Type.GetType("System.String"));
            DataColumn dt_ISURGENT1 = dt_LEAVE_DETAIL.Columns.Add("ISURGENT", System.Type.GetType("System.Boolean"));
            DataColumn dt_EMP_ALIAS1 = dt_LEAVE_DETAIL.Columns.Add("EMP_ALIAS", System.Type.GetType("System.String"));
            DataColumn dt_APP_DAY1 = dt_LEAVE_DETAIL.Columns.Add("APP_DAY", System.Type.GetType("System.Double"));
            DataColumn dt_APP_HOUR1 = dt_LEAVE_DETAIL.Columns.Add("APP_HOUR", System.Type.GetType("System.Double"));


            // Defaults for the employee lookup. The two field names are pasted into the SQL as
            // bare column names, and the two filter values are compared against CODE.CATEGORY.
            string DepartmentField = "DEPARTMENT_CODE";
            string SectionField = "SECTION_CODE";
            string DepartmentFilter = "DEP";
            string SectionFilter = "SEC";

            // The session overrides apply only when NewReport is "1" and all three first-filter
            // values are non-empty. The second filter is checked only inside that branch, so it
            // can never apply on its own.
            if (ELeaveSession.NewReport == "1")
            {
                if (ELeaveSession.RptFilter1 != ("") && ELeaveSession.RptFilter1Key != ("") && ELeaveSession.RptFilter1Des != (""))
                {
                    DepartmentField = ELeaveSession.RptFilter1;
                    DepartmentFilter = ELeaveSession.RptFilter1Key;
                    if (ELeaveSession.RptFilter2 != ("") && ELeaveSession.RptFilter2Key != ("") && ELeaveSession.RptFilter2Des != (""))
                    {
                        SectionField = ELeaveSession.RptFilter2;
                        SectionFilter = ELeaveSession.RptFilter2Key;
                    }
                }
            }

            // An OILStartYear that is blank or only spaces falls back to the login year. This year
            // is the lower bound for the EMPLIEU leave dates in the balance query.
            string stryear = eLeaveToken.OILStartYear;
            if (stryear.Trim() == "") stryear = LoginSession.Year;

            string strsql;

            // Turns a comma-separated list of codes into the inside of a quoted IN list: the input
            // AL,SL becomes AL','SL, and the query's ('...') wrapper completes it to ('AL','SL').
            // Quotes inside codes are doubled first, so they stay part of the literal.
            string strLeaveCode = "";
            if (!string.IsNullOrEmpty(eLeaveToken.OILLvCode))
                strLeaveCode = eLeaveToken.OILLvCode.Replace("'", "''").Replace(",", "','");
                
                
            // Reference date for the EMPLIEU expiry check. If GetAdsDate yields nothing usable for
            // Date_Start, today's date without a time is used, written as yyyy-MM-dd.
            string DateNowSql = Lorrerex.DataUtil.DateUtil.GetAdsDate(eLeaveToken.QueryParameter.Date_Start);
            if (DateNowSql.Trim() == "")
            {
                DateTime dtDateNow = DateTime.Now;
                dtDateNow = dtDateNow.Date;
                DateNowSql = dtDateNow.ToString("yyyy-MM-dd");
            }

            // Main query, with one row per EMPLEAVE record of a leave code in category LEA. Only
            // CODE rows with an empty or null COMPANY_CODE and LEAVE_SCHEME count. The four
            // subqueries sum LEAV_TRX rows tied to the record through ID = AUTOINC and lying
            // inside its start and end dates. The date condition is rewritten there to test
            // LEAV_TRX.DATE. HOUR and DAY count only transactions with APPROVED 'Y', while
            // HOURSHOW and DAYSHOW count all of them. COALESCE turns a sum with no rows into 0.
            strsql = "select " +
            "LEVCODE.EMPCODE,LEVCODE.LEAVE_CODE,CODE.[DESC] AS DESCRIPTION,LEVCODE.START_DATE,LEVCODE.END_DATE, " +
            "COALESCE((select SUM(LEAV_TRX.HOUR) from LEAV_TRX where LEAV_TRX.EMPCODE = LEVCODE.EMPCODE and LEAV_TRX.LEAVE_CODE = LEVCODE.LEAVE_CODE  " +
            "AND LEAV_TRX.[DATE] >=LEVCODE.START_DATE AND LEAV_TRX.[DATE] <= LEVCODE.END_DATE AND LEAV_TRX.ID=LEVCODE.AUTOINC  " +
            eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") +
            " AND LEAV_TRX.APPROVED = 'Y') ,0) AS HOUR, " +

            "COALESCE((select SUM(LEAV_TRX.DAY) from LEAV_TRX where LEAV_TRX.EMPCODE = LEVCODE.EMPCODE and LEAV_TRX.LEAVE_CODE = LEVCODE.LEAVE_CODE  " +
            "AND LEAV_TRX.[DATE] >=LEVCODE.START_DATE AND LEAV_TRX.[DATE] <= LEVCODE.END_DATE AND LEAV_TRX.ID=LEVCODE.AUTOINC " +
            eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") +
            " AND LEAV_TRX.APPROVED = 'Y') ,0) AS DAY, " +

            "COALESCE((select SUM(LEAV_TRX.HOUR) from LEAV_TRX where LEAV_TRX.EMPCODE = LEVCODE.EMPCODE and LEAV_TRX.LEAVE_CODE = LEVCODE.LEAVE_CODE  " +
            "AND LEAV_TRX.[DATE] >=LEVCODE.START_DATE AND LEAV_TRX.[DATE] <= LEVCODE.END_DATE AND LEAV_TRX.ID=LEVCODE.AUTOINC  " +
            eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") +
            " ) ,0) AS HOURSHOW, " +

            "COALESCE((select SUM(LEAV_TRX.DAY) from LEAV_TRX where LEAV_TRX.EMPCODE = LEVCODE.EMPCODE and LEAV_TRX.LEAVE_CODE = LEVCODE.LEAVE_CODE  " +
            "AND LEAV_TRX.[DATE] >=LEVCODE.START_DATE AND LEAV_TRX.[DATE] <= LEVCODE.END_DATE AND LEAV_TRX.ID=LEVCODE.AUTOINC " +
            eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") +
            " ) ,0) AS DAYSHOW, " +

            "LEVCODE.AMPM, CASE WHEN  LEVCODE.APRROVED = 'Z' THEN 'C' WHEN LEVCODE.APRROVED = 'Y' and LEVCODE.CANCEL_FLAG = '0' THEN 'W' WHEN LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '1' THEN 'R' WHEN LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '2' THEN 'V' WHEN LEVCODE.APRROVED is NULL THEN 'P' WHEN LEVCODE.APRROVED = '' THEN 'P' ELSE LEVCODE.APRROVED end as APRROVED,ifnull(LEVCODE.ISURGENT,false) as ISURGENT,LEVCODE.REMARKS,LEVCODE.REFERENCE,EMPY.EMP_ALIAS, " +
            "CASE WHEN  LEVCODE.APRROVED = 'Y' THEN LEVCODE.DAY ELSE 0 end as APP_DAY," +
            " CASE WHEN  LEVCODE.APRROVED = 'Y' THEN COALESCE(LEVCODE.HOUR,0) ELSE 0 end as APP_HOUR" +
            " FROM CODE,EMPLEAVE AS LEVCODE" +
            " LEFT JOIN EMPLOYEE AS EMPY ON LEVCODE.SEND_WHO = EMPY.EMP_NO" +
            " WHERE CODE.[CODE] = LEVCODE.LEAVE_CODE AND CODE.CATEGORY = 'LEA' " +
            " AND (CODE.COMPANY_CODE='' OR CODE.COMPANY_CODE IS NULL) AND (CODE.LEAVE_SCHEME='' OR CODE.LEAVE_SCHEME IS NULL) "

            + eLeaveToken.QueryParameter.ConditionByLeaveCode
            + eLeaveToken.QueryParameter.ConditionByDate
            + eLeaveToken.QueryParameter.ConditionEmpFilter
            + " ORDER BY LEVCODE.EMPCODE, LEVCODE.LEAVE_CODE, LEVCODE.START_DATE";


            // The three condition fragments are appended straight after the fixed WHERE terms, so
            // each must be empty or start with its own connective such as AND. The ORDER BY is
            // needed: the loop below finds groups only by comparing each row with the previous
            // one.
            DataTable dstemp = new DataTable();
            if (!dbConnect.OpenTable(strsql, ref dstemp)) return;

            // The last employee code and leave code seen. They start empty, so the first row
            // always counts as a change of both.
            string strOldEmpCode = "";
            string strOldLCode = "";

            // Cached lookup results for the current group. dtTemp1 holds the employee row, dtTemp2
            // the balance row for the leave code, and dtTemp11 the year-end entitlement row. Rows
            // of the same group reuse them instead of querying again.
            DataTable dtTemp1 = new DataTable();
            DataTable dtTemp11 = new DataTable();
            DataTable dtTemp2 = new DataTable();

            // For each leave record, the group lookups are refreshed when needed, then at most one
            // row each is added to the main table and the detail table.
            foreach (DataRow dr in dstemp.Rows)
            {
                // The comparison uses the trimmed code, so codes that differ only by trailing
                // spaces count as one employee.
                if (dr["EMPCODE"].ToString().Trim() != strOldEmpCode)
                {
                    // Resetting the leave code forces the balance lookup for the new employee's
                    // first leave code. Without it, an employee whose first leave code equals the
                    // previous employee's last one would reuse the previous employee's balances.
                    strOldLCode = "";

                    strOldEmpCode = dr["EMPCODE"].ToString().Trim();

                    // Inner joins to CODE for both department and section mean an employee with no
                    // matching code row in either category returns no rows. All of that employee's
                    // leave records are then skipped at the output check below.
                    strsql = "" +
                    "SELECT " +
                    "DISTINCT(EMPLOYEE.EMP_NO ),EMPLOYEE.EMP_NAME," +
                    "EMPLOYEE." + DepartmentField + " as DEPARTMENT_CODE," +
                    "CODE.[DESC] AS DEPARTMENT_NAME," +
                    "EMPLOYEE." + SectionField + " AS SECTION_CODE," +
                    "CODE1.[DESC] AS SECTION_NAME," +
                    "EMPLOYEE.HIRED_DATE " +
                   "FROM EMPLOYEE " +
                   " INNER JOIN CODE ON EMPLOYEE." + DepartmentField + "=CODE.CODE AND CODE.CATEGORY='" + SqlText(DepartmentFilter) + "' " +
                   " INNER JOIN CODE CODE1 ON EMPLOYEE." + SectionField + "=CODE1.CODE AND CODE1.CATEGORY='" + SqlText(SectionFilter) + "' " +

                    " WHERE EMPLOYEE.EMP_NO ='" + SqlText(strOldEmpCode) + "' ";

                    // A custom sort column is used only if it is a plain identifier: letters,
                    // digits and underscores, not starting with a digit. Anything else, including
                    // the empty string, sorts by EMP_NAME.
                    if (eLeaveToken.QueryParameter.ReportSortBy != "" && System.Text.RegularExpressions.Regex.IsMatch(eLeaveToken.QueryParameter.ReportSortBy, "^[A-Za-z_][A-Za-z0-9_]*$"))
                        strsql = strsql + " ORDER BY EMPLOYEE." + eLeaveToken.QueryParameter.ReportSortBy;
                    else
                        strsql += " ORDER BY EMPLOYEE.EMP_NAME";

                    dtTemp1.Clear();
                    dtTemp1 = new DataTable();

                    // A fresh table is used for each employee, so an employee with no lookup rows
                    // leaves dtTemp1 empty rather than holding the previous employee's data.
                    if (!dbConnect.OpenTable(strsql, ref dtTemp1)) return;

                    // Only the first row is used. One EMPLOYEE table row is added per employee
                    // group, and only when the lookup found the employee.
                    if (dtTemp1.Rows.Count > 0)
                    {
                        DataRow dr_ = dtTemp1.Rows[0];
                        dt_EMPLOYEE.Rows.Add(new object[] { Extensions.ToStringTrim(dr_["EMP_NO"]), 
                                                          Extensions.ToStringTrim(dr_["EMP_NAME"]), 
                                                          Extensions.ToStringTrim(dr_["DEPARTMENT_CODE"]), 
                                                          Extensions.ToStringTrim(dr_["DEPARTMENT_NAME"]),
                                                          Extensions.ToStringTrim(dr_["SECTION_CODE"]), 
                                                          Extensions.ToStringTrim(dr_["SECTION_NAME"]), 
                                                          Convert.ToDateTime(dr_["HIRED_DATE"]) });
                    }
                }

                // A new leave code within the same employee, or the first code of a new employee
                // because of the reset above, triggers the balance lookups.
                if (dr["LEAVE_CODE"].ToString().Trim() != strOldLCode)
                {
                    strOldLCode = dr["LEAVE_CODE"].ToString().Trim();

                    // The key used to pick the EMP_LVTX row by its DESC column. It is built from
                    // the login month and year, not from the report dates.
                    string monthYearEmpLvtx = LeaveAdapter.GetMonthYearEmpLvtx(LoginSession.Month, LoginSession.Year);

                    // Returns at most one row, the earliest EMP_LVTX year for this employee and
                    // leave code. EMP_LVTX is left joined, so its columns may be null. For codes
                    // in the requested list with a null TXBALANCE, TXTAKE is rebuilt from approved
                    // LEAV_TRX sums: hours when the code's Method is 'H', days otherwise. In that
                    // same case, TXBALANCE becomes the sum of positive EMPLIEU balances. Those
                    // balances must have a leave date from January 1 of stryear to December 31 of
                    // the login year, and must not have expired before DateNowSql. All other codes
                    // take TXTAKE and TXBALANCE straight from EMP_LVTX.
                    strsql = " " +
                    " SELECT top 1 EMPLEAVE.EMPCODE, EMPLEAVE.LEAVE_CODE, EMP_LVTX.TXENTITLE,EMP_LVTX.TXTOTAL,EMP_LVTX.YEAR, CASE WHEN EMPLEAVE.LEAVE_CODE in ('" + strLeaveCode + "') and EMP_LVTX.TXBALANCE is null and (select Method from CODE WHERE CODE=EMPLEAVE.LEAVE_CODE AND CATEGORY='LEA' AND COMPANY_CODE IS NULL AND LEAVE_SCHEME IS NULL) = 'H' THEN  COALESCE((select SUM(LEAV_TRX.HOUR) from LEAV_TRX where LEAV_TRX.EMPCODE = EMPLEAVE.EMPCODE and LEAV_TRX.LEAVE_CODE = EMPLEAVE.LEAVE_CODE " +
                    eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") +
                    " AND LEAV_TRX.APPROVED = 'Y') ,0) WHEN EMPLEAVE.LEAVE_CODE in ('" + strLeaveCode + "') and EMP_LVTX.TXBALANCE is null THEN  COALESCE((select SUM(LEAV_TRX.DAY) from LEAV_TRX where LEAV_TRX.EMPCODE = EMPLEAVE.EMPCODE and LEAV_TRX.LEAVE_CODE = EMPLEAVE.LEAVE_CODE " +
                    eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") +
                    " AND LEAV_TRX.APPROVED = 'Y') ,0) ELSE EMP_LVTX.TXTAKE end as TXTAKE, " +
                    " CASE WHEN EMPLEAVE.LEAVE_CODE in ('" + strLeaveCode + "') and EMP_LVTX.TXBALANCE is null THEN  COALESCE((select SUM(EMPLIEU.BALANCE) from EMPLIEU where EMPLIEU.EMP_NO = EMPLEAVE.EMPCODE and EMPLIEU.LEAVE_CODE = EMPLEAVE.LEAVE_CODE and EMPLIEU.LEAVE_DATE >= '" + SqlText(stryear) + "-01-01' and EMPLIEU.LEAVE_DATE <= '" + SqlText(LoginSession.Year) + "-12-31' and (EMPLIEU.EXPIRED_DATE is null or EMPLIEU.EXPIRED_DATE >= '" + SqlText(DateNowSql) + "') and (EMPLIEU.BALANCE > 0)),0) ELSE EMP_LVTX.TXBALANCE end as TXBALANCE " +
                    " FROM EMPLOYEE, EMPLEAVE " +                   
                    " LEFT JOIN EMP_LVTX ON  EMP_LVTX.EMPCODE = EMPLEAVE.EMPCODE AND EMPLEAVE.LEAVE_CODE = EMP_LVTX.LEAVE_CODE AND EMP_LVTX.[DESC]='" + SqlText(monthYearEmpLvtx) + "' " +
                    " WHERE EMPLOYEE.EMP_NO = EMPLEAVE.EMPCODE " +
                    " AND EMPLOYEE.EMP_NO = '" + SqlText(strOldEmpCode) + "' " +
                    " AND EMPLEAVE.LEAVE_CODE = '" + SqlText(strOldLCode) + "' " + eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE", "EMPLEAVE") +
                    " order by EMP_LVTX.YEAR ";

                    // Both cached tables are replaced before the query. If the balance query finds
                    // nothing, dtTemp11 is left empty too, so no stale entitlement row from an
                    // earlier leave code is carried over.
                    dtTemp2.Clear();
                    dtTemp2 = new DataTable();

                    dtTemp11.Clear();
                    dtTemp11 = new DataTable();

                    if (!dbConnect.OpenTable(strsql, ref dtTemp2)) return;
                    // No balance row means no EMPENT row for this group. The output check below
                    // then skips every leave record of this leave code.
                    if (dtTemp2.Rows.Count > 0)
                    {
                        // Entitlement figures for the year found above. EMPENT is matched to the
                        // month-'12' EMP_LVTX row of that same financial period. FULL comes from
                        // EMP_LVTX.TXTOTAL, while TXBF, CURRENT and AVAIL come from EMPENT, each
                        // defaulting to 0 when null.
                        strsql = " SELECT " +
                        "COALESCE(EMPENT.BF,0) AS TXBF," +
                        "COALESCE(EMPENT.[CURRENT],0) as CURRENT , " +
                        "COALESCE(EMP_LVTX.TXTOTAL,0) AS [FULL] , " +
                        "COALESCE(EMPENT.AVAIL,0) as AVAIL " +
                        " FROM EMPENT, EMP_LVTX " +
                        " WHERE EMPENT.EMPCODE=EMP_LVTX.EMPCODE " +
                        " AND EMPENT.LEAVE_CODE=EMP_LVTX.LEAVE_CODE " +
                        "  AND EMPENT.FIN_PERIOD = EMP_LVTX.YEAR " +
                        " AND EMP_LVTX.MONTH='12' " +
                        " AND EMPENT.EMPCODE='" + SqlText(dtTemp2.Rows[0]["EMPCODE"].ToString().Trim()) + "' " +
                        " AND EMPENT.LEAVE_CODE='" + SqlText(dtTemp2.Rows[0]["LEAVE_CODE"].ToString().Trim()) + "' " +
                        " AND EMPENT.FIN_PERIOD='" + SqlText(dtTemp2.Rows[0]["YEAR"].ToString().Trim()) + "' ";

                        if (!dbConnect.OpenTable(strsql, ref dtTemp11)) return;
                        if (dtTemp11.Rows.Count > 0)
                        {
                            DataRow dr10 = dtTemp11.Rows[0];
                            DataRow dr11 = dtTemp2.Rows[0];

                            dt_EMPENT.Rows.Add(new object[] { Extensions.ToStringTrim(dr["EMPCODE"]), 
                                                          Extensions.ToStringTrim(dr["LEAVE_CODE"]), 
                                                          Convert.ToDouble(dr11["TXENTITLE"]), 
                                                          Convert.ToDouble(dr10["TXBF"]),
                                                          Convert.ToDouble(dr11["TXTOTAL"]), 
                                                          Convert.ToDouble(dr11["TXTAKE"]), 
                                                          Convert.ToDouble(dr11["TXBALANCE"]), 
                                                          Convert.ToDouble(dr10["FULL"]),                            
                                                          Convert.ToDouble(dr10["CURRENT"]),
                                                          Convert.ToDouble(dr10["AVAIL"]) });
                        }
                        else 
                        {
                            // Without an entitlement row, the group still gets an EMPENT row with
                            // its codes, and all eight figures are stored as nulls.
                            dt_EMPENT.Rows.Add(new object[] { Extensions.ToStringTrim(dr["EMPCODE"]), 
                                                          Extensions.ToStringTrim(dr["LEAVE_CODE"]), 
                                                          null, 
                                                          null,
                                                          null, 
                                                          null, 
                                                          null, 
                                                          null,                            
                                                          null,
                                                          null });
                        }
                    }
                }

                // A leave record is written only when both the employee lookup and the balance
                // lookup returned a row. Later records of the same group reuse the cached tables,
                // so they are kept or skipped together.
                if (dtTemp1.Rows.Count > 0 && dtTemp2.Rows.Count > 0)
                {
                    DataRow dr1 = dtTemp1.Rows[0];
                    DataRow dr21 = dtTemp2.Rows[0];
                    // The entitlement row decides whether the main table's balance columns are
                    // filled or left null. The rest of the row is the same in both branches.
                    if (dtTemp11.Rows.Count > 0)
                    {
                        DataRow dr22 = dtTemp11.Rows[0];
                        // Values follow the main table's column order. There are fifteen
                        // leave-record values from the main query, then TXENTITLE through
                        // TXBALANCE from the balance row, then FULL, CURRENT and AVAIL from the
                        // entitlement row. The employee fields from the lookup come next, and
                        // APP_DAY and APP_HOUR from the main query close the row. ISURGENT is
                        // never null here, because the query replaces null with false.
                        dt_ELEAVTAKEN.Rows.Add(new object[] { Extensions.ToStringTrim(dr["EMPCODE"]), 
                                                          Extensions.ToStringTrim(dr["LEAVE_CODE"]), 
                                                          Extensions.ToStringTrim(dr["DESCRIPTION"]), 
                                                          Convert.ToDateTime(dr["START_DATE"]),
                                                          Convert.ToDateTime(dr["END_DATE"]), 
                                                          Convert.ToDouble(dr["DAY"]), 
                                                          Convert.ToDouble(dr["HOUR"]), 
                                                          Convert.ToDouble(dr["DAYSHOW"]), 
                                                          Convert.ToDouble(dr["HOURSHOW"]),
                                                          Extensions.ToStringTrim(dr["AMPM"]),
                                                          Extensions.ToStringTrim(dr["APRROVED"]), 
                                                          Extensions.ToStringTrim(dr["REMARKS"]), 
                                                          Extensions.ToStringTrim(dr["REFERENCE"]), 
                                                          Convert.ToBoolean(dr["ISURGENT"]),
                                                          Extensions.ToStringTrim(dr["EMP_ALIAS"]), 
                                                          Convert.ToDouble(dr21["TXENTITLE"]), 
                                                          Convert.ToDouble(dr22["TXBF"]),
                                                          Convert.ToDouble(dr21["TXTOTAL"]), 
                                                          Convert.ToDouble(dr21["TXTAKE"]), 
                                                          Convert.ToDouble(dr21["TXBALANCE"]),
                                                          Convert.ToDouble(dr22["FULL"]), 
                                                          Convert.ToDouble(dr22["CURRENT"]), 
                                                          Convert.ToDouble(dr22["AVAIL"]),
                                                          Extensions.ToStringTrim(dr1["EMP_NAME"]), 
                                                          Extensions.ToStringTrim(dr1["DEPARTMENT_CODE"]), 
                                                          Extensions.ToStringTrim(dr1["DEPARTMENT_NAME"]), 
                                                          Extensions.ToStringTrim(dr1["SECTION_CODE"]), 
                                                          Extensions.ToStringTrim(dr1["SECTION_NAME"]), 
                                                          Convert.ToDateTime(dr1["HIRED_DATE"]),
                                                          Convert.ToDouble(dr["APP_DAY"]),
                                                          Convert.ToDouble(dr["APP_HOUR"]) });
                    }
                    else
                    {
                        // The same layout as the branch above, except that the eight balance and
                        // entitlement positions hold nulls. The positions must stay aligned with
                        // the columns.
                        dt_ELEAVTAKEN.Rows.Add(new object[] { Extensions.ToStringTrim(dr["EMPCODE"]), 
                                                          Extensions.ToStringTrim(dr["LEAVE_CODE"]), 
                                                          Extensions.ToStringTrim(dr["DESCRIPTION"]), 
                                                          Convert.ToDateTime(dr["START_DATE"]),
                                                          Convert.ToDateTime(dr["END_DATE"]), 
                                                          Convert.ToDouble(dr["DAY"]), 
                                                          Convert.ToDouble(dr["HOUR"]), 
                                                          Convert.ToDouble(dr["DAYSHOW"]), 
                                                          Convert.ToDouble(dr["HOURSHOW"]),
                                                          Extensions.ToStringTrim(dr["AMPM"]),
                                                          Extensions.ToStringTrim(dr["APRROVED"]), 
                                                          Extensions.ToStringTrim(dr["REMARKS"]), 
                                                          Extensions.ToStringTrim(dr["REFERENCE"]), 
                                                          Convert.ToBoolean(dr["ISURGENT"]),
                                                          Extensions.ToStringTrim(dr["EMP_ALIAS"]), 
                                                          null, 
                                                          null,
                                                          null, 
                                                          null, 
                                                          null,
                                                          null, 
                                                          null, 
                                                          null,
                                                          Extensions.ToStringTrim(dr1["EMP_NAME"]), 
                                                          Extensions.ToStringTrim(dr1["DEPARTMENT_CODE"]), 
                                                          Extensions.ToStringTrim(dr1["DEPARTMENT_NAME"]), 
                                                          Extensions.ToStringTrim(dr1["SECTION_CODE"]), 
                                                          Extensions.ToStringTrim(dr1["SECTION_NAME"]), 
                                                          Convert.ToDateTime(dr1["HIRED_DATE"]),
                                                          Convert.ToDouble(dr["APP_DAY"]),
                                                          Convert.ToDouble(dr["APP_HOUR"]) });
                    }

                    // The detail row repeats the main row's fifteen leave-record values and the
                    // two approved figures, leaving out the employee and balance columns. It is
                    // added under the same condition as the main row, so both tables always hold
                    // the same leave records.
                    dt_LEAVE_DETAIL.Rows.Add(new object[] { Extensions.ToStringTrim(dr["EMPCODE"]), 
                                                          Extensions.ToStringTrim(dr["LEAVE_CODE"]), 
                                                          Extensions.ToStringTrim(dr["DESCRIPTION"]), 
                                                          Convert.ToDateTime(dr["START_DATE"]), 
                                                          Convert.ToDateTime(dr["END_DATE"]),
                                                          Convert.ToDouble(dr["DAY"]), 
                                                          Convert.ToDouble(dr["HOUR"]), 
                                                          Convert.ToDouble(dr["DAYSHOW"]), 
                                                          Convert.ToDouble(dr["HOURSHOW"]),
                                                          Extensions.ToStringTrim(dr["AMPM"]),
                                                          Extensions.ToStringTrim(dr["APRROVED"]), 
                                                          Extensions.ToStringTrim(dr["REMARKS"]), 
                                                          Extensions.ToStringTrim(dr["REFERENCE"]), 
                                                          Convert.ToBoolean(dr["ISURGENT"]),
                                                          Extensions.ToStringTrim(dr["EMP_ALIAS"]), 
                                                          Convert.ToDouble(dr["APP_DAY"]),
                                                          Convert.ToDouble(dr["APP_HOUR"]) });
                }
            }

            // The tables are attached only after the whole loop succeeds, in this order: main
            // report, employees, entitlements, details.
            dataSet.Tables.Add(dt_ELEAVTAKEN);
            dataSet.Tables.Add(dt_EMPLOYEE);
            dataSet.Tables.Add(dt_EMPENT);
            dataSet.Tables.Add(dt_LEAVE_DETAIL);
        }

    }
}

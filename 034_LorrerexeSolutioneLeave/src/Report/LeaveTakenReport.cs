/*
 * Builds the dataset behind the leave-taken report in two stages that share one DataSet. The first
 * stage loads an EMPLOYEE table (employee plus two code-based grouping columns) and an EMPENT
 * table of per-leave-code balances. It relates the two and flattens them into LEAVE_HEADER. The
 * second stage loads individual leave applications into LEAVE_DETAIL, relates them to LEAVE_HEADER
 * on employee and leave code, and flattens them into LEAVETAKEN. Filter fragments from the token's
 * QueryParameter are raw SQL text written against the alias LEVCODE, and each query rewrites that
 * alias to match its own tables.
 */
using Infragistics.WebUI.UltraWebGrid;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.Misc;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("TakenReport")]
    public class LeaveTakenReport : IReport
    {
        public LeaveTakenReport()
        {

        }

        /// <summary>
        /// Calls the two stages in order. The detail stage reads columns of LEAVE_HEADER, which
        /// only the header stage creates. Each call adds the relations RELA_EMPLOYEE and RELATION,
        /// so the DataSet passed in must not already hold them.
        /// </summary>
        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            CombineTableLeaveHeader(ref dataSet, ref dbConnect, eLeaveToken);
            CombineTableLeave(ref dataSet, ref dbConnect, eLeaveToken);
        }

        /// <summary>
        /// Fills EMPLOYEE and EMPENT and merges them into LEAVE_HEADER, one row per EMPENT row,
        /// carrying employee name, grouping codes and hire date.
        /// </summary>
        private void CombineTableLeaveHeader(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // Defaults group by the department and section columns, looked up in the CODE
            // categories DEP and SEC.
            string filter1 = "DEPARTMENT_CODE";
            string filter2 = "SECTION_CODE";
            string filterKey1 = "DEP";
            string filterKey2 = "SEC";
            // Session overrides apply only when NewReport is "1" and all three first-filter
            // settings are non-empty. The second filter is considered only after the first has
            // been accepted.
            if (ELeaveSession.NewReport == "1")
            {
                if (ELeaveSession.RptFilter1 != "" && ELeaveSession.RptFilter1Key != "" && ELeaveSession.RptFilter1Des != "")
                {
                    filter1 = ELeaveSession.RptFilter1;
                    filterKey1 = ELeaveSession.RptFilter1Key;

                    if (ELeaveSession.RptFilter2 != "" && ELeaveSession.RptFilter2Key != "" && ELeaveSession.RptFilter2Des != "")
                    {
                        filter2 = ELeaveSession.RptFilter2;
                        filterKey2 = ELeaveSession.RptFilter2Key;
                    }
                }

            }

            // Column names cannot be passed as parameters, so the chosen columns are
            // bracket-quoted before being spliced into the SQL.
            string column1 = QuoteIdentifier(filter1);
            string column2 = QuoteIdentifier(filter2);

            // Whatever columns are chosen, they are aliased to DEPARTMENT_CODE and SECTION_CODE,
            // so later column lists stay fixed. The INNER JOINs to CODE drop any employee whose
            // grouping value has no CODE row in that category. Leave-code and date conditions are
            // appended to the EMPLEAVE join with LEVCODE renamed. Emp_Filter is inserted as-is
            // inside IN (...).
            string strSql1 = "SELECT DISTINCT( EMPLOYEE.EMP_NO ),EMPLOYEE.EMP_NAME,EMPLOYEE." + column1 +
                                " as DEPARTMENT_CODE,CODE.[DESC] AS DEPARTMENT_NAME,EMPLOYEE." + column2 +
                                " AS SECTION_CODE,CODE1.[DESC] AS SECTION_NAME,EMPLOYEE.HIRED_DATE " +
                                "FROM EMPLOYEE INNER JOIN EMPLEAVE ON EMPLOYEE.EMP_NO = EMPLEAVE.EMPCODE " + eLeaveToken.QueryParameter.ConditionByLeaveCode.Replace("LEVCODE", "EMPLEAVE") +
                                eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE", "EMPLEAVE") +
                                " INNER JOIN CODE ON EMPLOYEE." + column1 + "=CODE.CODE AND CODE.CATEGORY='" + (filterKey1 ?? "").Replace("'", "''") +
                                "'  INNER JOIN CODE CODE1 ON EMPLOYEE." + column2 + "=CODE1.CODE AND CODE1.CATEGORY='" + (filterKey2 ?? "").Replace("'", "''") + "'  " +
                                "WHERE EMPLOYEE.EMP_NO IN (" + eLeaveToken.QueryParameter.Emp_Filter + ") ";
            // A non-empty sort setting is treated as an EMPLOYEE column name and quoted; otherwise
            // rows sort by name.
            if (eLeaveToken.QueryParameter.ReportSortBy != "")
                strSql1 += " ORDER BY EMPLOYEE." + QuoteIdentifier(eLeaveToken.QueryParameter.ReportSortBy.Trim());
            else
                strSql1 += " ORDER BY EMPLOYEE.EMP_NAME";

            dbConnect.OpenTable(strSql1, "EMPLOYEE", ref dataSet);

            string strSql2 = "SELECT EMPENT.EMPCODE,EMPENT.LEAVE_CODE,TXENTITLE,TXBF,TXTOTAL,TXTAKE,TXBALANCE,TXBF2,TXFORFEIT,TXADJU,EMPENT.[FULL],EMPENT.[CURRENT], EMPENT.AVAIL "
                + "FROM EMP_LVTX AS LEVCODE,EMPENT WHERE LEVCODE.EMPCODE = EMPENT.EMPCODE AND LEVCODE.LEAVE_CODE = EMPENT.LEAVE_CODE AND LEVCODE.FIN_PERIOD = EMPENT.FIN_PERIOD " +
                eLeaveToken.QueryParameter.ConditionByFin + eLeaveToken.QueryParameter.ConditionEmpFilter + eLeaveToken.QueryParameter.ConditionByLeaveCode;

            string year = eLeaveToken.OILStartYear;
            if (year.Trim() == "")
                year = LoginSession.Year;

            // Turns a comma list into the body of a quoted SQL list after doubling quotes; for
            // example, AL,SL becomes AL','SL, which the later ('{levs}') makes ('AL','SL').
            string levs = "";
            if (!string.IsNullOrEmpty(eLeaveToken.OILLvCode))
                levs = eLeaveToken.OILLvCode.Replace("'", "''").Replace(",", "','");

            string sDate = DateUtil.GetAdsDate(eLeaveToken.QueryParameter.Date_Start);

            if (sDate.Trim() != "")
                sDate = DateTime.Now.Date.ToString("yyyy-MM-dd");

            string sFinYear = string.Empty;

            // Period month and year come from the query parameters, falling back to the login
            // session when they are blank.
            string month = ELeaveSession.QueryParameter.Period_Month == "" ? LoginSession.Month : ELeaveSession.QueryParameter.Period_Month;
            string year_prd = ELeaveSession.QueryParameter.Period_Year == "" ? LoginSession.Year : ELeaveSession.QueryParameter.Period_Year;
            // When DecYtd is set, the period switches to the month and year of LastDayOfYear, with
            // the month zero-padded; a month of 3 gives "03".
            if (eLeaveToken.DecYtd != "")
            {
                year_prd = eLeaveToken.QueryParameter.LastDayOfYear.ToDateTime().Year.ToString();
                month = (eLeaveToken.QueryParameter.LastDayOfYear.ToDateTime().Month).ToString("00");
            }

            // The returned text is matched against EMP_LVTX.[DESC] to pick the balance row for
            // that period.
            sFinYear = LeaveAdapter.GetMonthYearEmpLvtx(month, year_prd);
            string sFinYearSql = (sFinYear ?? "").Replace("'", "''");
            // TXTAKE is normally the stored EMP_LVTX value. For codes in levs whose balance row is
            // missing, it is recomputed from approved LEAV_TRX rows, summing HOUR when the code's
            // Method is 'H' and DAY otherwise, with the date condition rewritten onto
            // LEAV_TRX.DATE. FULL is the TXTOTAL of the month '12' row. EMPENT joins on
            // EMP_LVTX.FIN_PERIOD, so its columns are null when no EMP_LVTX row matched.
            strSql2 = $" SELECT distinct EMPLEAVE.EMPCODE, EMPLEAVE.LEAVE_CODE, CODE.[DESC] AS DESCRIPTION,EMP_LVTX.TXENTITLE,EMP_LVTX.TXBF2,EMP_LVTX.TXADJU,EMP_LVTX.TXFORFEIT," +
                                    $"EMPENT.BF AS TXBF," +
                    $"EMP_LVTX.TXTOTAL, CASE WHEN EMPLEAVE.LEAVE_CODE in ('{levs}') and EMP_LVTX.TXBALANCE is null and " +
                    $"(select Method from CODE WHERE CODE=EMPLEAVE.LEAVE_CODE AND CATEGORY='LEA' AND COMPANY_CODE IS NULL AND LEAVE_SCHEME IS NULL) = 'H' THEN  COALESCE((select SUM(LEAV_TRX.HOUR) from LEAV_TRX where LEAV_TRX.EMPCODE = EMPLEAVE.EMPCODE and LEAV_TRX.LEAVE_CODE = EMPLEAVE.LEAVE_CODE {eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE")} AND LEAV_TRX.APPROVED = 'Y') ,0) WHEN EMPLEAVE.LEAVE_CODE in ('{levs}') and EMP_LVTX.TXBALANCE is null THEN  COALESCE((select SUM(LEAV_TRX.DAY) from LEAV_TRX where LEAV_TRX.EMPCODE = EMPLEAVE.EMPCODE and LEAV_TRX.LEAVE_CODE = EMPLEAVE.LEAVE_CODE {eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE")} AND LEAV_TRX.APPROVED = 'Y') ,0) ELSE EMP_LVTX.TXTAKE end as TXTAKE, EMP_LVTX.TXBALANCE,EMP_LVTX_12.TXTOTAL AS [FULL],EMPENT.[CURRENT], EMPENT.AVAIL " +
                                    $" FROM EMPLOYEE, EMPLEAVE " +
                                    $" LEFT JOIN EMP_LVTX ON  EMP_LVTX.EMPCODE = EMPLEAVE.EMPCODE AND EMPLEAVE.LEAVE_CODE = EMP_LVTX.LEAVE_CODE AND EMP_LVTX.[DESC] = '{sFinYearSql}' " +
                                    $" LEFT JOIN EMP_LVTX EMP_LVTX_12 ON  EMP_LVTX_12.EMPCODE = EMPLEAVE.EMPCODE AND EMPLEAVE.LEAVE_CODE = EMP_LVTX_12.LEAVE_CODE AND EMP_LVTX_12.MONTH='12' {eLeaveToken.QueryParameter.ConditionByFinYear.Replace("LEVCODE", "EMP_LVTX_12")}" +
                                    $" LEFT JOIN EMPENT ON  EMPENT.EMPCODE = EMPLEAVE.EMPCODE AND EMPLEAVE.LEAVE_CODE = EMPENT.LEAVE_CODE AND EMPENT.FIN_PERIOD=EMP_LVTX.FIN_PERIOD " +
                                    $" LEFT JOIN CODE ON  CODE.CODE = EMPLEAVE.LEAVE_CODE AND CODE.CATEGORY='LEA' AND (CODE.LEAVE_SCHEME IS NULL OR CODE.LEAVE_SCHEME ='') AND (CODE.COMPANY_CODE IS NULL OR CODE.COMPANY_CODE ='')   WHERE EMPLOYEE.EMP_NO = EMPLEAVE.EMPCODE " +
                                    $"{eLeaveToken.QueryParameter.ConditionByEmpName}{eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("LEVCODE", "EMPLEAVE")}{eLeaveToken.QueryParameter.ConditionByLeaveCode.Replace("LEVCODE", "EMPLEAVE")}" +
                                    eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE", "EMPLEAVE");

            // The balance rows are stored under the table name EMPENT, which the relation and the
            // join below refer to.
            dbConnect.OpenTable(strSql2, "EMPENT", ref dataSet);

            // Adding a relation this way also creates constraints. EMP_NO must therefore be unique
            // in EMPLOYEE, and every EMPENT.EMPCODE must appear among the EMPLOYEE rows, or Add
            // throws.
            dataSet.Relations.Add("RELA_EMPLOYEE",
                    dataSet.Tables["EMPLOYEE"].Columns["EMP_NO"],
                    dataSet.Tables["EMPENT"].Columns["EMPCODE"]);

            DataSetHelper helper = new DataSetHelper(ref dataSet);
            // Fields prefixed RELA_EMPLOYEE. are read from the parent EMPLOYEE row of each EMPENT
            // row; the rest come from EMPENT itself.
            helper.SelectJoinInto("LEAVE_HEADER", dataSet.Tables["EMPENT"], "EMPCODE,LEAVE_CODE,DESCRIPTION,TXENTITLE,TXBF,TXTOTAL,TXTAKE,TXBF2,TXADJU,TXFORFEIT,TXBALANCE,FULL,CURRENT,AVAIL,RELA_EMPLOYEE.EMP_NAME,RELA_EMPLOYEE.DEPARTMENT_CODE,RELA_EMPLOYEE.DEPARTMENT_NAME,RELA_EMPLOYEE.SECTION_CODE,RELA_EMPLOYEE.SECTION_NAME,RELA_EMPLOYEE.HIRED_DATE", "", "");
        }

        /// <summary>
        /// Trims the name, strips one enclosing bracket pair, doubles any remaining ], then wraps
        /// the result in brackets. For example, [DEPT] stays [DEPT], A]B becomes [A]]B], and null
        /// gives [].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            string trimmed = (name ?? "").Trim();
            if (trimmed.StartsWith("[") && trimmed.EndsWith("]") && trimmed.Length > 1)
                trimmed = trimmed.Substring(1, trimmed.Length - 2);
            return "[" + trimmed.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Loads one row per leave application into LEAVE_DETAIL and merges in the matching
        /// LEAVE_HEADER balances to form LEAVETAKEN; LEAVE_HEADER must already exist.
        /// </summary>
        private void CombineTableLeave(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            string levs = "";
            if (!string.IsNullOrEmpty(eLeaveToken.OILLvCode))
                levs = eLeaveToken.OILLvCode.Replace(",", "','");

            // HOUR and DAY sum the approved LEAV_TRX rows that share the application's ID and fall
            // within its start and end dates and the report's date condition. HOURSHOW and DAYSHOW
            // apply the same sums without the approval filter.
            string strSql1 = @"select LEVCODE.EMPCODE,LEVCODE.LEAVE_CODE,LEVCODE.START_DATE,LEVCODE.END_DATE,COALESCE((select SUM(LEAV_TRX.HOUR) from LEAV_TRX where LEAV_TRX.EMPCODE = LEVCODE.EMPCODE and LEAV_TRX.LEAVE_CODE = LEVCODE.LEAVE_CODE  AND LEAV_TRX.[DATE] >=LEVCODE.START_DATE AND LEAV_TRX.[DATE] <= LEVCODE.END_DATE AND LEAV_TRX.ID=LEVCODE.ID  " + eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") +
                " AND LEAV_TRX.APPROVED = 'Y') ,0) AS HOUR, COALESCE((select SUM(LEAV_TRX.DAY) from LEAV_TRX where LEAV_TRX.EMPCODE = LEVCODE.EMPCODE and LEAV_TRX.LEAVE_CODE = LEVCODE.LEAVE_CODE  AND LEAV_TRX.[DATE] >=LEVCODE.START_DATE AND LEAV_TRX.[DATE] <= LEVCODE.END_DATE AND LEAV_TRX.ID=LEVCODE.ID " + eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") +
                " AND LEAV_TRX.APPROVED = 'Y') ,0) AS DAY, " +
                "COALESCE((select SUM(LEAV_TRX.HOUR) from LEAV_TRX where LEAV_TRX.EMPCODE = LEVCODE.EMPCODE and LEAV_TRX.LEAVE_CODE = LEVCODE.LEAVE_CODE  AND LEAV_TRX.[DATE] >=LEVCODE.START_DATE AND LEAV_TRX.[DATE] <= LEVCODE.END_DATE AND LEAV_TRX.ID=LEVCODE.ID  " + eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") + " ) ,0) AS HOURSHOW, " +
                "COALESCE((select SUM(LEAV_TRX.DAY) from LEAV_TRX where LEAV_TRX.EMPCODE = LEVCODE.EMPCODE and LEAV_TRX.LEAVE_CODE = LEVCODE.LEAVE_CODE  AND LEAV_TRX.[DATE] >=LEVCODE.START_DATE AND LEAV_TRX.[DATE] <= LEVCODE.END_DATE AND LEAV_TRX.ID=LEVCODE.ID " + eLeaveToken.QueryParameter.ConditionByDate.Replace("LEVCODE.START_DATE", "LEAV_TRX.DATE").Replace("LEVCODE.END_DATE", "LEAV_TRX.DATE") + " ) ,0) AS DAYSHOW, ";
            // The cast type used to build the "TIMEIN - TIMEOUT" text depends on the connection
            // type; any connection other than "SQL" gets SQL_VARCHAR.
            if (ELeaveSession.QueryParameter.ConnectionType == "SQL")
                strSql1 += " CASE WHEN LEVCODE.TIMEIN IS NOT NULL AND LEVCODE.TIMEOUT IS NOT NULL THEN CAST(LEVCODE.TIMEIN AS VARCHAR(15)) + ' - ' + CAST(LEVCODE.TIMEOUT AS VARCHAR(15)) ";
            else
                strSql1 += " CASE WHEN LEVCODE.TIMEIN IS NOT NULL AND LEVCODE.TIMEOUT IS NOT NULL THEN CAST(LEVCODE.TIMEIN AS SQL_VARCHAR) + ' - ' + CAST(LEVCODE.TIMEOUT AS SQL_VARCHAR) ";

            // AMPM falls back to the stored value when either time is missing. Status mapping runs
            // in order: Z becomes C; Y with CANCEL_FLAG '0' becomes W; blank with HR_RECOMMEND 1
            // or 2 becomes R or V; null or blank becomes P; anything else is kept. EMP_ALIAS takes
            // the first non-blank of the sender's alias, SEND_WHO, and the SETUP name from another
            // company. After those, for approved rows only, it tries the applier's alias, then
            // APPLIER, and otherwise stays null. APP_DAY and APP_HOUR are zero unless the
            // application is approved.
            strSql1 += @"ELSE LEVCODE.AMPM end as AMPM, CASE WHEN LEVCODE.APRROVED = 'Z' THEN 'C' WHEN LEVCODE.APRROVED = 'Y' and LEVCODE.CANCEL_FLAG = '0' THEN 'W' WHEN LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '1' THEN 'R' WHEN LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '2' THEN 'V' WHEN LEVCODE.APRROVED is NULL THEN 'P' WHEN LEVCODE.APRROVED = '' THEN 'P' ELSE LEVCODE.APRROVED end as APRROVED,LEVCODE.ISURGENT,LEVCODE.REMARKS,LEVCODE.REFERENCE, CASE WHEN ltrim(rtrim(EMPY.EMP_ALIAS)) <> '' AND EMPY.EMP_ALIAS IS NOT NULL THEN EMPY.EMP_ALIAS WHEN ltrim(rtrim(LEVCODE.SEND_WHO)) <> '' AND LEVCODE.SEND_WHO IS NOT NULL THEN LEVCODE.SEND_WHO WHEN ltrim(rtrim(SETUP.EMPNAME)) <> '' AND SETUP.EMPNAME IS NOT NULL THEN SETUP.EMPNAME WHEN LEVCODE.APRROVED ='Y' AND ltrim(rtrim(APPL.EMP_ALIAS)) <> '' AND APPL.EMP_ALIAS IS NOT NULL THEN APPL.EMP_ALIAS WHEN LEVCODE.APRROVED ='Y' AND ltrim(rtrim(LEVCODE.APPLIER)) <> '' AND LEVCODE.APPLIER IS NOT NULL THEN LEVCODE.APPLIER end as EMP_ALIAS, CASE WHEN LEVCODE.APRROVED = 'Y' THEN LEVCODE.DAY ELSE 0 end as APP_DAY, CASE WHEN LEVCODE.APRROVED = 'Y' THEN LEVCODE.HOUR ELSE 0 end as APP_HOUR FROM EMPLEAVE AS LEVCODE  " +
            "LEFT JOIN EMPLOYEE AS EMPY ON LEVCODE.SEND_WHO = EMPY.EMP_NO  " +
            "LEFT JOIN EMPLOYEE AS APPL ON LEVCODE.APPLIER = APPL.EMP_NO LEFT JOIN SETUP ON SETUP.EMPID=LEVCODE.SEND_WHO AND SETUP.EMPCOM <> '" + (LoginSession.Company ?? "").Replace("'", "''") + @"' WHERE 1=1  " + eLeaveToken.QueryParameter.ConditionByLeaveCode + eLeaveToken.QueryParameter.ConditionByDate + eLeaveToken.QueryParameter.ConditionEmpFilter + " ORDER BY LEVCODE.EMPCODE, LEVCODE.LEAVE_CODE, LEVCODE.START_DATE";

            dbConnect.OpenTable(strSql1, "LEAVE_DETAIL", ref dataSet);

            // The header and detail tables are matched on the composite key of employee code and
            // leave code.
            DataColumn[] parentCol1 =
            {
                dataSet.Tables["LEAVE_HEADER"].Columns["EMPCODE"],
                dataSet.Tables["LEAVE_HEADER"].Columns["LEAVE_CODE"]
              };

            DataColumn[] childCol1 =
            {
                dataSet.Tables["LEAVE_DETAIL"].Columns["EMPCODE"],
                dataSet.Tables["LEAVE_DETAIL"].Columns["LEAVE_CODE"]
            };

            // With constraints on, each (EMPCODE, LEAVE_CODE) pair must be unique in LEAVE_HEADER,
            // and every detail pair must exist there, or Add throws.
            dataSet.Relations.Add("RELATION", parentCol1, childCol1, true);

            DataSetHelper helper = new DataSetHelper(ref dataSet);
            // Fields prefixed RELATION. are copied from the parent LEAVE_HEADER row, so each
            // application row carries its employee's balances and grouping data.
            helper.SelectJoinInto("LEAVETAKEN", dataSet.Tables["LEAVE_DETAIL"], "EMPCODE,LEAVE_CODE,START_DATE,END_DATE,DAY,HOUR,DAYSHOW,HOURSHOW,AMPM,APRROVED,REMARKS,REFERENCE,ISURGENT,EMP_ALIAS,RELATION.DESCRIPTION,RELATION.TXENTITLE,RELATION.TXBF,RELATION.TXTOTAL,RELATION.TXTAKE,RELATION.TXBF2,RELATION.TXADJU,RELATION.TXFORFEIT,RELATION.TXBALANCE,RELATION.FULL,RELATION.CURRENT,RELATION.AVAIL,RELATION.EMP_NAME,RELATION.DEPARTMENT_CODE,RELATION.DEPARTMENT_NAME,RELATION.SECTION_CODE,RELATION.SECTION_NAME,RELATION.HIRED_DATE,APP_DAY,APP_HOUR ", "", "");
        }
    }
}

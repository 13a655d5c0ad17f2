/*
 * Builds SELECT statements over the e-leave settings tables (E_SETUP0, E_SETUP2, INTPASS,
 * LEAVESET) and the leave transaction table LEAV_TRX, choosing the statement by iQueryNo, and runs
 * each one through the shared DbConnect. Every method follows the same path: it composes strSQL
 * from its arguments, gives the caller a fresh DataTable through the ref parameter
 * (OpenTableLvEmpPromote fills the caller's own table instead), runs the query, and on failure
 * copies DbConn.ErrMsg into ErrMsg. Arguments are placed into the SQL text exactly as given, so
 * each must already be in the form the statement expects: a quoted list, a date string or a bare
 * number. Some queries also read LoginSession and ELeaveSession values in place of arguments.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
        #region OpenTable Method
        #region Open Table ESetup0

        /// <summary>
        /// To get E-leave Setting from Esetup0 table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sTempSup">Supervisors</param>
        /// <param name="dt">Supervisors Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableESetup0(ref DbConnect DbConn, string sTempSup, ref DataTable dt, int iQueryNo)
        {
            // Each query reads a single VALUE from E_SETUP0 and builds the PARAM key around
            // sTempSup. For sTempSup "X", query 1 looks up "stin_X", query 2 "X_hr_email", query 3
            // "cp_X" and query 4 "X" itself. Only query 3 trims sTempSup, and only query 3 drops
            // the CATEGORY = 'eLeave' filter, so it can match a key in any category.
            var strSQL = "";
            // Only the chosen branch assigns strSQL. An iQueryNo outside 1 to 4 leaves it as the
            // empty string it started as, and that empty text is what reaches OpenTable.
            if (iQueryNo == 1)
                strSQL = "select VALUE from E_SETUP0 where CATEGORY = 'eLeave' and PARAM = 'stin_" + sTempSup + "'";
            else if (iQueryNo == 2)
                strSQL = "select VALUE from E_SETUP0 where CATEGORY = 'eLeave' and PARAM = '" + sTempSup + "_hr_email'";
            else if (iQueryNo == 3)
                strSQL = "select VALUE from E_SETUP0 where PARAM = 'cp_" + sTempSup.Trim() + "'";
            else if (iQueryNo == 4)
                strSQL = "select VALUE from E_SETUP0 where CATEGORY = 'eLeave' and PARAM = '" + sTempSup + "'";

            // The table is assigned before the query runs, so even on failure the caller's
            // reference no longer points at the table it passed in.
            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            // ErrMsg is written only on failure. A successful call leaves in place whatever
            // message an earlier call stored there.
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            // The result is OpenTable's own, passed back unchanged.
            return bRefVal;
        }

        /// <summary>
        /// To get E-leave Setting from Esetup0 table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="dt">Esetup0 Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableESetup0(ref DbConnect DbConn, ref DataTable dt, int iQueryNo)
        {
            // Query 1 reads PARAM, VALUE and CATEGORY for every E_SETUP0 row with no filter. One
            // call therefore yields all settings of all categories, unlike the keyed overload
            // above, which returns one VALUE per call.
            var strSQL = "";
            if (iQueryNo == 1)
                strSQL = "select PARAM,VALUE,CATEGORY from E_SETUP0";

            dt = new DataTable();
            // This uses the same run-and-report sequence as the keyed overload: a new table, then
            // OpenTable, then ErrMsg only on failure.
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        #endregion
        #region Open Table ESetup2

        /// <summary>
        /// To get E-leave Setting from Esetup2 table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="dt">Setup2 Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableESetup2(ref DbConnect DbConn, ref DataTable dt, int iQueryNo)
        {
            // Query 1 reads SMTP_ADD, DOMAIN and DOMAIN2 from every E_SETUP2 row, with no WHERE
            // clause. Any other iQueryNo leaves strSQL empty.
            var strSQL = "";
            if (iQueryNo == 1)
                strSQL = "select SMTP_ADD,DOMAIN, DOMAIN2 from E_SETUP2";

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        #endregion
        #region Open Table IntPass

        /// <summary>
        /// To get Email setting from INTPASS table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sId">Login Session</param>
        /// <param name="dt">Email Passwords Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableIntPass(ref DbConnect DbConn, string sId, ref DataTable dt, int iQueryNo)
        {
            // Query 1 returns the PASSWORD column for the INTPASS row whose ID equals sId. Because
            // sId sits inside single quotes, it is compared as text.
            var strSQL = "";
            if (iQueryNo == 1)
                strSQL = "select PASSWORD from INTPASS where ID = '" + sId + "'";

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        #endregion
        #region Open Table LeaveSet

        /// <summary>
        /// To get Leave Settings from Leaveset table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sDate">Current Year</param>
        /// <param name="dt">Leaveset species</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeaveSet(ref DbConnect DbConn, string sDate, ref DataTable dt, int iQueryNo)
        {
            // Every query here limits LEAVESET to default rows, those whose COMPANY_CODE and
            // LEAVE_SCHEME are both empty or NULL. Queries 1 and 2 treat sDate as a date string
            // and find the period whose START_DATE to END_DATE range contains it; query 1 returns
            // PERIOD with its bounds and query 2 only ALTERNATE. Query 3 instead matches sDate
            // against PERIOD. Query 4 ignores sDate and lists all default rows ordered by PERIOD.
            var strSQL = "";
            if (iQueryNo == 1)
                strSQL = "select PERIOD,START_DATE,END_DATE from LEAVESET where START_DATE <= '" + sDate + "' and END_DATE >= '" + sDate + "' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)";
            else if (iQueryNo == 2)
                strSQL = "select ALTERNATE from LEAVESET where START_DATE <= '" + sDate
                        + "' and END_DATE >= '" + sDate + "'  AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)";
            else if (iQueryNo == 3)
                strSQL = "SELECT * FROM LEAVESET WHERE PERIOD = '" + sDate + "' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)";
            else if (iQueryNo == 4)
                strSQL = "SELECT * FROM LEAVESET where (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ORDER BY [PERIOD] ";

            // Replacing the table here means rows from the caller's earlier table are not carried
            // into this result.
            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        /// <summary>
        /// To get Leave Settings from Leaveset table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sCompany">Company</param>
        /// <param name="sLvSchm">Leave Scheme</param>
        /// <param name="sLvCode">Leave Code</param>
        /// <param name="sDate">Date</param>
        /// <param name="dt">Leaveset table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeaveSet(ref DbConnect DbConn, string sCompany, string sLvSchm, string sLvCode, string sDate, ref DataTable dt, int iQueryNo)
        {
            // These are the same four matching levels as the DateTime overload below, keyed on
            // PERIOD = sDate. Query 1 matches company, scheme and leave code exactly. Query 2
            // matches scheme and code where the company is blank. Query 4 matches company and code
            // where the scheme is blank. Query 3 ignores sCompany, sLvSchm and sLvCode and returns
            // the default rows for the period. Which level to try first is left to the caller.
            var strSQL = "";
            // All of query 1's values are quoted as text, including sDate, which is compared to
            // PERIOD rather than to a date range.
            if (iQueryNo == 1)
                strSQL = "SELECT * FROM LEAVESET WHERE PERIOD = '" + sDate
    + "' AND COMPANY_CODE='" + sCompany + "' AND LEAVE_SCHEME='" + sLvSchm + "' AND LEAVE_CODE = '" + sLvCode + "'";
            else if (iQueryNo == 2)
                strSQL = "SELECT * FROM LEAVESET WHERE PERIOD = '" + sDate
    + "' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND LEAVE_SCHEME='" + sLvSchm + "' AND LEAVE_CODE = '" + sLvCode + "'";
            else if (iQueryNo == 3)
                strSQL = "SELECT * FROM LEAVESET WHERE PERIOD = '" + sDate + "' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)";
            else if (iQueryNo == 4)
                strSQL = "SELECT * FROM LEAVESET WHERE PERIOD = '" + sDate
                    + "' AND COMPANY_CODE='" + sCompany + "' AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND LEAVE_CODE = '" + sLvCode + "'";

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        /// <summary>
        /// To get Leave Settings from Leaveset table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sCompany">Company</param>
        /// <param name="sLvSchm">Leave Scheme</param>
        /// <param name="sLvCode">Leave Code</param>
        /// <param name="sDate">Date</param>
        /// <param name="dt">Leaveset Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeaveSet(ref DbConnect DbConn, string sCompany, string sLvSchm, string sLvCode, DateTime sDate, ref DataTable dt, int iQueryNo)
        {
            // The four matching levels are the same as in the string overload, but sDate is a
            // DateTime, formatted as yyyy-MM-dd, that must lie between START_DATE and END_DATE
            // instead of equalling PERIOD. Both bounds are inclusive, so a date equal to END_DATE
            // still matches that period's row.
            var strSQL = "";
            // The same formatted text is used for both bounds. For example, the 5th of March of
            // year Y is written as Y-03-05 in both comparisons.
            if (iQueryNo == 1)
                strSQL = "SELECT * FROM LEAVESET WHERE START_DATE <= '" + sDate.ToString("yyyy-MM-dd") + "' and END_DATE >= '" + sDate.ToString("yyyy-MM-dd")
                    + "' AND COMPANY_CODE='" + sCompany + "' AND LEAVE_SCHEME='" + sLvSchm + "' AND LEAVE_CODE = '" + sLvCode + "'";
            else if (iQueryNo == 2)
                strSQL = "SELECT * FROM LEAVESET WHERE START_DATE <= '" + sDate.ToString("yyyy-MM-dd") + "' and END_DATE >= '" + sDate.ToString("yyyy-MM-dd")
                    + "' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND LEAVE_SCHEME='" + sLvSchm + "' AND LEAVE_CODE = '" + sLvCode + "'";
            else if (iQueryNo == 3)
                strSQL = "SELECT * FROM LEAVESET WHERE START_DATE <= '" + sDate.ToString("yyyy-MM-dd") + "' and END_DATE >= '" + sDate.ToString("yyyy-MM-dd")
                    + "' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)";
            else if (iQueryNo == 4)
                strSQL = "SELECT * FROM LEAVESET WHERE START_DATE <= '" + sDate.ToString("yyyy-MM-dd") + "' and END_DATE >= '" + sDate.ToString("yyyy-MM-dd")
                    + "' AND COMPANY_CODE='" + sCompany + "' AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND LEAVE_CODE = '" + sLvCode + "'";

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        #endregion
        #region Open Table LeaveTravelInfo

        /// <summary>
        /// To get Leave Travel Information from LeavTravelInfo table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sID">ID number</param>
        /// <param name="dt">LeaveTravel Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeaveTravelInfo(ref DbConnect DbConn, string sID, ref DataTable dt, int iQueryNo)
        {
            // Query 1 lists the travel entries for one ID, ordered by TRAVELID. sID is written
            // without quotes, so it must hold a number for the statement to be valid.
            var strSQL = "";
            if (iQueryNo == 1)
                strSQL = "select TRAVELDATE,TRAVELPLACE,TRAVELINFO,TRAVELADDR,TRAVELPHONE from LEAVETRAVELINFO where ID = " + sID + " order by TRAVELID";

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        #endregion
        #region Open Table LeavTrx

        /// <summary>
        /// To get leave values from leavTrx table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sYear">Current Year</param>
        /// <param name="sEmpNo">Employee number</param>
        /// <param name="sLeaveCode">Leave Code</param>
        /// <param name="sSubSQL">SubSQL</param>
        /// <param name="i">for loop counter</param>
        /// <param name="dt">LeaveTransection Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeavTrx(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveCode, string sSubSQL, int i, ref DataTable dt, int iQueryNo)
        {
            // Queries 1 and 2 total the caller-supplied expression sSubSQL, labelled UNITS, over
            // rows whose APPROVED is 'Y' or 'A', from month 1 through month i of YEAR sYear; i = 3
            // covers months 1, 2 and 3. Query 1 compares LEAVE_CODE to one quoted code. Query 2
            // places sLeaveCode unquoted inside IN (...), so the caller must pass an already
            // quoted list such as 'X','Y'.
            var strSQL = "";
            // Queries 3 to 8 return DAYS and HOUR totals for rows with APPROVED 'Y' or 'A' for one
            // employee and code. In these queries sSubSQL is a lower date bound ([DATE] >=
            // sSubSQL) rather than a column expression. Queries 3 and 4 pick the month through the
            // YEAR and MONTH columns, while 5 and 6 derive year and month from [DATE]. The
            // even-numbered queries wrap sLeaveCode in IN ('...'), so a list must be passed as
            // X','Y to become ('X','Y'). Within this method, only these queries trim sEmpNo and
            // sLeaveCode.
            if (iQueryNo == 1)
                strSQL = "select " + sSubSQL + " as UNITS from LEAV_TRX where APPROVED in ('Y','A') and YEAR = " + sYear + " and MONTH >= 1 and MONTH <="
                    + i + " and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "'";
            else if (iQueryNo == 2)
                strSQL = "select " + sSubSQL + " as UNITS from LEAV_TRX where APPROVED in ('Y','A') and YEAR = " + sYear + " and MONTH >= 1 and MONTH <="
                    + i + " and LEAVE_CODE in (" + sLeaveCode + ") and EMPCODE = '" + sEmpNo + "'";
            else if (iQueryNo == 3)
                strSQL = "select sum(DAY) as DAYS, sum(HOUR) as HOUR from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '" + sEmpNo.Trim()
                    + "' and LEAVE_CODE = '" + sLeaveCode.Trim() + "' and YEAR = " + sYear + "  and MONTH = " + i.ToString() + " and [DATE] >= '" + sSubSQL + "' ";
            else if (iQueryNo == 4)
                strSQL = "select sum(DAY) as DAYS, sum(HOUR) as HOUR from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '" + sEmpNo.Trim()
                    + "' and LEAVE_CODE in ('" + sLeaveCode.Trim() + "') and YEAR = " + sYear + "  and MONTH = " + i.ToString() + " and [DATE] >= '" + sSubSQL + "' ";
            else if (iQueryNo == 5)
                strSQL = "select sum(DAY) as DAYS, sum(HOUR) as HOUR from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '" + sEmpNo.Trim()
                    + "' and LEAVE_CODE = '" + sLeaveCode.Trim() + "' and year([DATE]) = " + sYear + " and month([DATE])=" + i.ToString() + " and [DATE] >= '" + sSubSQL + "' ";
            else if (iQueryNo == 6)
                strSQL = "select sum(DAY) as DAYS, sum(HOUR) as HOUR from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '" + sEmpNo.Trim()
                    + "' and LEAVE_CODE in ('" + sLeaveCode.Trim() + "') and year([DATE]) = " + sYear + "  and month([DATE]) = " + i.ToString() + " and [DATE] >= '" + sSubSQL + "' ";
            else if (iQueryNo == 7)
                strSQL = "select sum(DAY) as DAYS, sum(HOUR) as HOUR from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '" + sEmpNo.Trim() + "' and LEAVE_CODE = '"
                    + sLeaveCode.Trim() + "' and [DATE] >= '" + sYear + "' and [DATE] <= '" + sYear.ToDateTime().AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + "' and [DATE] >= '" + sSubSQL + "' ";
            else if (iQueryNo == 8)
                strSQL = "select sum(DAY) as DAYS, sum(HOUR) as HOUR from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '" + sEmpNo.Trim()
                    + "' and LEAVE_CODE in ('" + sLeaveCode.Trim() + "') and [DATE] >= '" + sYear + "' and [DATE] <= '" + sYear.ToDateTime().AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + "' and [DATE] >= '" + sSubSQL + "' ";


            // For queries 7 and 8, sYear carries the first day of a month rather than a year and
            // serves as the lower bound. Once ToDateTime turns it into a DateTime,
            // AddMonths(1).AddDays(-1) gives that month's last day as the upper bound; for
            // example, a month starting on the 1st of February of a leap year ends on the 29th.
            // The extra [DATE] >= sSubSQL test can raise the lower bound further within the month.
            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        /// <summary>
        /// To get leave values from leavTrx table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sId">ID</param>
        /// <param name="dt">LeaveTranx Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeavTrx(ref DbConnect DbConn, string sId, ref DataTable dt, int iQueryNo)
        {
            // Query 1 returns every LEAV_TRX row carrying the ID sId, in DATE order. sId is
            // unquoted, so it must be numeric.
            var strSQL = "";
            if (iQueryNo == 1)
                strSQL = "select * from LEAV_TRX where ID = " + sId + " order by DATE";

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        /// <summary>
        /// To get leave values from leavTrx table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sId">ID</param>
        /// <param name="sYear">Current Year</param>
        /// <param name="sEmpNo">Employee number</param>
        /// <param name="sLeaveCode">Leave Code</param>
        /// <param name="sCboLeaveCode">Leave Code of cbo</param>
        /// <param name="sSubSQL">SubSQL</param>
        /// <param name="dt">LeaveTranx Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeavTrx(ref DbConnect DbConn, string sId, string sYear, string sEmpNo, string sLeaveCode, string sCboLeaveCode, string sSubSQL, ref DataTable dt, int iQueryNo)
        {
            // The meaning of each string parameter shifts with iQueryNo. sYear is usually a YEAR
            // value, but it is a date in 5, 13 and 21, the leave code in 6 and 10, and an end date
            // in 22. sId is an ID to exclude in 1 to 4 and 13 to 15, a start year in 16 and 17,
            // the ID to read in 18, a start date in 22, a year in 23 and 24, and a column list in
            // 25. sCboLeaveCode only steers the year filter of 1 to 4 and is the upper date of 25.
            var strSQL = "";
            if (iQueryNo == 1)
            {
                // The caller's sSubSQL is discarded and rebuilt. By default, rows are limited to
                // those whose YEAR column equals sYear.
                sSubSQL = " and YEAR = " + sYear;
                // When the trimmed combo code is found in the comma-separated
                // ELeaveSession.CalYearLv list, as tested by Str.Contains with ',' as separator,
                // the filter switches to a calendar range built from LoginSession.Year instead of
                // sYear. For example, when that year is Y, the range is Y-01-01 to Y-12-31.
                if (Str.Contains(ELeaveSession.CalYearLv, sCboLeaveCode.Trim(), ','))
                    sSubSQL = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

                // Query 1 totals DAY and HOUR for rows whose APPROVED is 'c', for one employee and
                // one leave code. That code may differ from the combo code that chose the year
                // filter.
                strSQL = "select sum(DAY) as DAY, sum(HOUR) as HOUR from LEAV_TRX where APPROVED = 'c' and EMPCODE = '" + sEmpNo + "' and LEAVE_CODE = '" + sLeaveCode + "'" + sSubSQL;
                // A non-empty sId adds ID <> sId, so the total leaves out that transaction. sId is
                // not quoted, so it must be numeric; an empty string excludes nothing.
                if (sId != "")
                    strSQL = strSQL + " and ID <> " + sId;
            }
            else if (iQueryNo == 2)
            {
                sSubSQL = " and YEAR = " + sYear;
                if (Str.Contains(ELeaveSession.CalYearLv, sCboLeaveCode.Trim(), ','))
                    sSubSQL = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

                // Query 2 is the same total taken over rows with APPROVED 'Y' or 'A'.
                strSQL = "select sum(DAY) as DAY, sum(HOUR) as HOUR from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '" + sEmpNo + "' and LEAVE_CODE = '"
                + sLeaveCode + "'" + sSubSQL;
                if (sId != "")
                    strSQL = strSQL + " and ID <> " + sId;
            }
            else if (iQueryNo == 3)
            {
                sSubSQL = " and YEAR = " + sYear;
                if (Str.Contains(ELeaveSession.CalYearLv, sCboLeaveCode.Trim(), ','))
                    sSubSQL = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

                // Query 3 returns the individual [DATE], DAY and HOUR rows behind query 1's total,
                // under the same year and ID filters.
                strSQL = "select [DATE],DAY,HOUR from LEAV_TRX where APPROVED = 'c' and EMPCODE = '"
                    + sEmpNo + "' and LEAVE_CODE = '" + sLeaveCode + "'" + sSubSQL;
                if (sId != "")
                    strSQL = strSQL + " and ID <> " + sId;
            }
            else if (iQueryNo == 4)
            {
                sSubSQL = " and YEAR = " + sYear;
                if (Str.Contains(ELeaveSession.CalYearLv, sCboLeaveCode.Trim(), ','))
                    sSubSQL = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

                // Query 4 does the same for the 'Y' or 'A' rows that query 2 totals.
                strSQL = "select [DATE],DAY,HOUR from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '"
                    + sEmpNo + "' and LEAVE_CODE = '" + sLeaveCode + "'" + sSubSQL;
                if (sId != "")
                    strSQL = strSQL + " and ID <> " + sId;
            }
            else if (iQueryNo == 5)
                strSQL = "select EMPCODE from LEAV_TRX where EMPCODE = '" + sEmpNo + "' and DATE = '" + sYear + "'";
            else if (iQueryNo == 6)
                strSQL = "select sum(DAY) as DAYS, sum(HOUR) as HOUR from LEAV_TRX where LEAVE_CODE = '" + sYear.Trim() + "' and EMPCODE= '" + sEmpNo.Trim() + "'";
            else if (iQueryNo == 7)
                strSQL = "select [DATE] from LEAV_TRX where LEAVE_CODE = 'FLOAT' and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR = " + LoginSession.Year;
            else if (iQueryNo == 8)
                strSQL = "select DATE,DAY,HOUR from LEAV_TRX where APPROVED in ('Y','A') and YEAR = " + sYear + " and LEAVE_CODE = '" + ELeaveSession.ROLvCode + "' and EMPCODE = '" + sEmpNo + "'";
            else if (iQueryNo == 9)
                strSQL = "select DATE,DAY,HOUR from LEAV_TRX where APPROVED in ('Y','A') and YEAR = " + sYear
                            + " and LEAVE_CODE in ('" + ELeaveSession.OILLvCode.Replace(",", "','") + "') and EMPCODE = '" + sEmpNo + "' order by DATE";
            else if (iQueryNo == 10)
                strSQL = "select sum(DAY) as DAYS from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '" + sEmpNo.Trim() + "' and LEAVE_CODE = '" + sYear.Trim()
                + "' and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";
            else if (iQueryNo == 11)
                strSQL = "select sum(DAY) as DAY from LEAV_TRX where APPROVED = 'c' and YEAR = " + LoginSession.Year + " and EMPCODE = '" + sEmpNo.Trim()
                    + "' and LEAVE_CODE in ('" + ELeaveSession.OILLvCode.Replace(",", "','") + "')";
            else if (iQueryNo == 12)
                strSQL = "select sum(DAY) as DAYS, sum(HOUR) as HOUR from LEAV_TRX where APPROVED in ('Y','A') and EMPCODE = '" + sEmpNo.Trim()
                    + "' and LEAVE_CODE = '" + sLeaveCode.Trim() + "' and YEAR = " + sYear;
            else if (iQueryNo == 13)
            {
                // In query 13 the caller's sSubSQL is kept and appended as is, unless sId is
                // non-empty. In that case it is replaced by the ID exclusion, and the caller's own
                // condition is dropped.
                if (sId != "")
                    sSubSQL = " and id <> " + sId;

                // Query 13 lists every row, whatever its APPROVED value, for the employee, the
                // code and the exact date sYear. It returns ID, DAY, HOUR, AM_PM and APPROVED.
                strSQL = "select ID,DAY,HOUR,AM_PM,APPROVED FROM LEAV_TRX where EMPCODE = '" + sEmpNo.Trim() + "' and LEAVE_CODE = '"
                    + sLeaveCode.Trim() + "' and DATE = '" + sYear + "'" + sSubSQL;
            }
            else if (iQueryNo == 14)
            {
                // Queries 14 and 15 total only DAY for rows whose YEAR column equals sYear:
                // APPROVED 'c' here, and 'Y' or 'A' in query 15. Neither applies the CalYearLv
                // calendar-year switch used by 1 to 4.
                strSQL = "select sum(DAY) as DAY from LEAV_TRX where APPROVED = 'c' and YEAR = " + sYear + " and EMPCODE = '" + sEmpNo + "' and LEAVE_CODE = '" + sLeaveCode + "'";
                if (sId != "")
                    strSQL = strSQL + " and ID <> " + sId;
            }
            else if (iQueryNo == 15)
            {
                // Query 15 mirrors 14 for approved rows. Queries 16 and 17, further down, return
                // per-date rows over an inclusive YEAR range from sId to sYear and differ only in
                // that 17 sorts by DATE. Query 22 does the same over an inclusive [DATE] range,
                // and 18 lists the rows of one ID.
                strSQL = "select sum(DAY) as DAY from LEAV_TRX where APPROVED in ('Y','A') and YEAR = " + sYear + " and EMPCODE = '" + sEmpNo + "' and LEAVE_CODE = '" + sLeaveCode + "'";
                if (sId != "")
                    strSQL = strSQL + " and ID <> " + sId;
            }
            else if (iQueryNo == 16)
                strSQL = "select DATE,DAY,HOUR,AM_PM from LEAV_TRX where APPROVED in ('Y','A') and YEAR >= " + sId + " and YEAR <= " + sYear
                    + " and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "'";
            else if (iQueryNo == 17)
                strSQL = "select DATE,DAY,HOUR,AM_PM from LEAV_TRX where APPROVED in ('Y','A') and YEAR >= " + sId + " and YEAR <= " + sYear + " and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "' order by DATE";
            else if (iQueryNo == 18)
                strSQL = "select ID,DAY,HOUR,AM_PM,[DATE] FROM LEAV_TRX where ID = " + sId + " order by [DATE]";
            else if (iQueryNo == 19)
                strSQL = "select * from LEAV_TRX where EMPCODE = '" + sEmpNo + "' and DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' and APPROVED in ('Y','A')";
            else if (iQueryNo == 20)
                strSQL = "select EMPCODE from LEAV_TRX where EMPCODE = '" + sEmpNo + "' and DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' and APPROVED in ('Y','A')";
            else if (iQueryNo == 21)
                strSQL = "select * from LEAV_TRX where EMPCODE = '" + sEmpNo + "' and DATE = '" + sYear + "'";
            else if (iQueryNo == 22)
                strSQL = "select DATE,DAY,HOUR,AM_PM from LEAV_TRX where APPROVED in ('Y','A') and [DATE] >= '" + sId + "' and [DATE] <= '" + sYear +
                    "' and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "' order by DATE";
            else if (iQueryNo == 23)
            {
                // In queries 23 and 24, sId is a year and sYear an optional end date. An empty or
                // null sYear drops the upper bound, so with sId = Y the range is every date from
                // Y-01-01 onward; otherwise the range ends at sYear inclusive. Query 24 differs
                // only by ordering on DATE.
                sYear = string.IsNullOrEmpty(sYear) ? "" : " AND [date]<='" + sYear + "' ";
                strSQL =
                    "select DATE,DAY,HOUR,AM_PM from LEAV_TRX where APPROVED in ('Y','A') and [date]>='" + sId + "-01-01' " + sYear +
                    " and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "'";
            }
            else if (iQueryNo == 24)
            {
                sYear = string.IsNullOrEmpty(sYear) ? "" : " AND [date]<='" + sYear + "' ";
                strSQL =
                    "select DATE,DAY,HOUR,AM_PM from LEAV_TRX where APPROVED in ('Y','A') and [date]>='" + sId + "-01-01' " + sYear +
                    " and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "' order by DATE";
            }
            else if (iQueryNo == 25)
            {
                // Query 25 is shaped entirely by the caller. sId is inserted as the select list,
                // and sYear as the contents of APPROVED IN (...), so it must already be a quoted
                // list such as 'Y','A'. sCboLeaveCode is an inclusive upper date with no lower
                // bound.
                strSQL =
                    "select " + sId + " from LEAV_TRX where APPROVED in (" + sYear + ") and [date]<='" + sCboLeaveCode +
                    "' and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "'";
            }

            // Queries 5 and 21 check for rows on date sYear. Queries 19 and 20 do the same for
            // today, using DateTime.Now formatted as yyyy-MM-dd. Queries 6 and 10 total a leave
            // code passed in sYear, 10 within LoginSession.Year. Query 7 reads FLOAT dates with no
            // APPROVED filter. Queries 8, 9 and 11 use session codes; 9 and 11 expand OILLvCode
            // with Replace(",", "','"), so X,Y becomes ('X','Y') and any spaces after commas stay
            // inside the quotes.
            dt = new DataTable();
            // The exclusions and sSubSQL rebuilds above only change the text; all twenty-five
            // statements share this single run.
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        /// <summary>
        /// To get leavetrx values from leavTrx table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sDate">Date</param>
        /// <param name="sEmpNo">Employee number</param>
        /// <param name="sId">ID</param>
        /// <param name="dt">LeaveTranx Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeavTrxCode(ref DbConnect DbConn, string sDate, string sEmpNo, string sId, ref DataTable dt, int iQueryNo)
        {
            // Query 1 joins LEAV_TRX to CODE on the leave code, keeping CODE rows of category LEA
            // whose METHOD is not 'H'. It returns each leave the employee has on the date sDate,
            // with its description and METHOD.
            var strSQL = "";
            if (iQueryNo == 1)
                strSQL = "select LEAV_TRX.LEAVE_CODE,CODE.[DESC],LEAV_TRX.DAY,LEAV_TRX.HOUR,LEAV_TRX.AM_PM,CODE.METHOD from LEAV_TRX,CODE where CODE.CATEGORY = 'LEA' and CODE.METHOD <> 'H' and CODE.CODE = LEAV_TRX.LEAVE_CODE and EMPCODE = '" + sEmpNo.Trim() + "' and DATE = '" + sDate + "'";
            // This ID exclusion sits outside the query-number check. A non-empty sId must be
            // numeric and leaves that transaction out of the result.
            if (sId != "")
                strSQL = strSQL + " and LEAV_TRX.ID <> " + sId;

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        /// <summary>
        /// To get leavetrxselect values from leavTrx table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sEmpNo">Employee number</param>
        /// <param name="sAppliedDate">Applied leave Date</param>
        /// <param name="dt">Leave Translation Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeavTrxEmpLeave(ref DbConnect DbConn, string sEmpNo, string sAppliedDate, ref DataTable dt, int iQueryNo)
        {
            var strSQL = "";
            // Query 1 joins each LEAV_TRX row to the EMPLEAVE row whose AUTOINC equals its ID. It
            // keeps rows whose APRROVED is 'Y' or 'A' or whose HR_RECOMMEND is '1' or '2'. sEmpNo
            // is matched against SUPERVISOR_CODE, not an employee column, so the result covers
            // leave on sAppliedDate under that supervisor.
            if (iQueryNo == 1)
                strSQL = "select LEAV_TRX.ID,LEAV_TRX.DAY,LEAV_TRX.HOUR,LEAV_TRX.AM_PM FROM LEAV_TRX,EMPLEAVE where LEAV_TRX.ID = EMPLEAVE.AUTOINC" +
                        " and (EMPLEAVE.APRROVED in ('Y','A') or EMPLEAVE.HR_RECOMMEND = '1' or EMPLEAVE.HR_RECOMMEND = '2') and SUPERVISOR_CODE = '" + sEmpNo + "' and DATE = '" + sAppliedDate + "'";

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        /// <summary>
        /// To get leavtrxemplave values from leavTrx table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sEmpNo">Employee number</param>
        /// <param name="sCboLeaveCode">Leave Code Combo text</param>
        /// <param name="sSubSQL2">SubSQL2</param>
        /// <param name="tokenLogin">Login Token</param>
        /// <param name="dt">Leave Translation Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeavTrxEmpLeave(ref DbConnect DbConn, string sEmpNo, string sCboLeaveCode, string sSubSQL2, LoginToken tokenLogin, ref DataTable dt, int iQueryNo)
        {
            var strSQL = "";
            // Queries 1 and 2 return one employee's transactions that have an EMPLEAVE row with
            // the same ID and EMPCODE, in date order. sSubSQL2 is appended verbatim before the
            // ORDER BY, so it must be empty or begin with a space and a condition such as " and
            // ...". Query 2 also restricts the rows to the trimmed combo leave code, doubling any
            // single quote in that code.
            if (iQueryNo == 1)
                strSQL = "select LEAV_TRX.* from LEAV_TRX,EMPLEAVE where EMPLEAVE.AUTOINC = LEAV_TRX.ID" +
                        " and EMPLEAVE.EMPCODE = LEAV_TRX.EMPCODE and LEAV_TRX.EMPCODE = '" + sEmpNo.Trim() + "'" + sSubSQL2 + " order by DATE";
            else if (iQueryNo == 2)
                strSQL = "select LEAV_TRX.* from LEAV_TRX,EMPLEAVE where EMPLEAVE.AUTOINC = LEAV_TRX.ID" +
                    " and EMPLEAVE.EMPCODE = LEAV_TRX.EMPCODE and LEAV_TRX.EMPCODE = '" + sEmpNo.Trim() + "' and LEAV_TRX.LEAVE_CODE = '" + sCboLeaveCode.Trim().Replace("'", "''") + "'" + sSubSQL2 + " order by [DATE]";
            else if (iQueryNo == 3)
                strSQL = "select LEAV_TRX.* from LEAV_TRX,EMPLEAVE where EMPLEAVE.AUTOINC = LEAV_TRX.ID and (APRROVED is null or APRROVED = '') order by LEAV_TRX.ID";
            else if (iQueryNo == 4)
            {
                // Query 3, above, is not limited to any employee: it lists every transaction whose
                // EMPLEAVE APRROVED is NULL or empty, in ID order. Query 4 widens that test to
                // include rows with a non-empty CANCEL_FLAG.
                strSQL = "select LEAV_TRX.* from LEAV_TRX,EMPLEAVE where EMPLEAVE.AUTOINC = LEAV_TRX.ID and (APRROVED is null or APRROVED = '' or (CANCEL_FLAG is not null and CANCEL_FLAG <> ''))";
                // Query 4 then keeps only rows where LoginSession.EmpNo appears in any of the
                // three SUPERVISOR_CODE columns or any of the nine STIN columns. The whole OR
                // group is closed in one bracket, so it is ANDed with the status test as a single
                // unit.
                strSQL = strSQL + "and (SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "' ";
                strSQL = strSQL + "or STIN = '" + LoginSession.EmpNo + "' or STIN2 = '" + LoginSession.EmpNo + "' or STIN3 = '" + LoginSession.EmpNo + "' ";
                strSQL = strSQL + "or STIN_2 = '" + LoginSession.EmpNo + "' or STIN2_2 = '" + LoginSession.EmpNo + "' or STIN3_2 = '" + LoginSession.EmpNo + "' ";
                strSQL = strSQL + "or STIN_3 = '" + LoginSession.EmpNo + "' or STIN2_3 = '" + LoginSession.EmpNo + "' or STIN3_3 = '" + LoginSession.EmpNo + "') ";
                // The ORDER BY must come last, after the bracketed group is closed.
                strSQL += "order by LEAV_TRX.ID";
            }

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        /// <summary>
        /// To get leavetrx employee values from LeavTrx table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sStartDate">From Date</param>
        /// <param name="sEndDate">To Date</param>
        /// <param name="tokenLogin">Login Token</param>
        /// <param name="dt">Leavtrx Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeavTrxEmployee(ref DbConnect DbConn, string sStartDate, string sEndDate, LoginToken tokenLogin, ref DataTable dt, int iQueryNo)
        {
            var strSQL = "";
            // For the inclusive date range, query 1 returns each transaction's date, the
            // employee's name and the leave code. It covers only employees whose SUPERVISOR_CODE,
            // SUPERVISOR_CODE2 or SUPERVISOR_CODE3 is LoginSession.EmpNo, and only rows with
            // APPROVED 'Y' or 'A'. Both dates have single quotes doubled. The columns are renamed
            // Date, Name and Leave and sorted by date, then name.
            if (iQueryNo == 1)
                strSQL = "select [DATE] as Date,EMP_NAME as Name,LEAVE_CODE as Leave from LEAV_TRX,EMPLOYEE"
                    + " where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and [DATE] >= '" + sStartDate.Replace("'", "''") + "' and [DATE] <= '" + sEndDate.Replace("'", "''") + "' and"
                    + " (SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "') and APPROVED in ('Y','A') order by [DATE],EMP_NAME";

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        /// <summary>
        /// To get leavtrx employee values from LeavTrx table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sStartDate">From Date</param>
        /// <param name="sEndDate">To Date</param>
        /// <param name="sDepartmentCode">Department Code</param>
        /// <param name="dt">Leavtrx Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLeavTrxEmployee(ref DbConnect DbConn, string sStartDate, string sEndDate, string sDepartmentCode, ref DataTable dt, int iQueryNo)
        {
            var strSQL = "";
            // This is the same listing scoped to one department through EMPLOYEE.DEPARTMENT_CODE
            // rather than by supervisor, with quotes doubled in all three text arguments.
            if (iQueryNo == 1)
                strSQL = "select [DATE] as Date,EMP_NAME as Name,LEAVE_CODE as Leave from LEAV_TRX,EMPLOYEE"
                    + " where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and [DATE] >= '" + sStartDate.Replace("'", "''") + "' and [DATE] <= '" + sEndDate.Replace("'", "''") + "'"
                    + " and EMPLOYEE.DEPARTMENT_CODE = '" + sDepartmentCode.Replace("'", "''") + "' and APPROVED in ('Y','A') order by [DATE],EMP_NAME";

            dt = new DataTable();
            var bRefVal = DbConn.OpenTable(strSQL, ref dt);
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }
        #endregion
        #region Open Table LV_EMP_PROMOTE

        /// <summary>
        /// To get employee promotions from LV_EMP_PROMOTE table, table details has passed.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="sEmpNo">Employee number</param>
        /// <param name="dtLvEmpPromote">LV_EMP_PROMOTE Table</param>
        /// <param name="iQueryNo">Select Query number</param>
        /// <returns>bool</returns>
        public bool OpenTableLvEmpPromote(ref DbConnect DbConn, string sEmpNo, ref DataTable dtLvEmpPromote, int iQueryNo)
        {
            // Query 1 returns every LV_EMP_PROMOTE row for sEmpNo, sorted by EFFECTIVE_DATE, so
            // the rows come back in the order they take effect.
            var strSQL = "";
            if (iQueryNo == 1)
                strSQL = "select * from LV_EMP_PROMOTE WHERE EMPCODE = '" + sEmpNo + "' order by EFFECTIVE_DATE";

            // Unlike the other methods, no new DataTable is created here. The caller's
            // dtLvEmpPromote goes straight to FillTable, with false as its second argument, so the
            // caller decides which table instance is filled.
            var bRefVal = DbConn.FillTable(strSQL, false, ref dtLvEmpPromote);
            // As in the other methods, ErrMsg changes only when the fill fails.
            if (bRefVal == false)
                ErrMsg = DbConn.ErrMsg;

            return bRefVal;
        }

        #endregion
        #endregion
    }
}

/*
 * Helper routines for the leave pages: they fill drop-down lists, build company and leave-scheme
 * filters, pick the employees a login may see, check child leave eligibility and write leave audit
 * rows. Most methods take the shared DbConnect by reference and run SQL built as strings. On
 * failure they return false after setting ErrMsg or sErrMsg, which callers read. The GetEntpQuery
 * overloads return a WHERE suffix that starts with " AND", so callers can add it to their own
 * query. Employee display names are cached in a two-column string array that
 * GetAndSetEmpDataTo2DArray grows one row at a time.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.Engine.Leave;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.Class;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Data;

using System.IO;
using System.Web;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    using Misc = Lorrerex.DataUtil.Misc;
    public partial class LeaveAdapter : ELeaveBasePage
    {
        /// <summary>
        /// Rebuilds the list only when the control is visible; a hidden list is left untouched and
        /// the method still returns true. A disabled list is cleared and left empty. Field acts as
        /// a mode switch. "ShowAll" adds one "-All-" entry whose value is empty. "ShowAllDefault"
        /// adds "-All-" with value "-All-" and then "[default]" with an empty value, so in that
        /// mode an empty value means the default scheme rather than all schemes. The remaining
        /// entries come from BindDataDDLEntpGrp2 for objLeaveClass.Company, and its failure is
        /// passed back as false.
        /// </summary>
        public bool BindLeaveScheme(ref DbConnect DbConn, LeaveClass objLeaveClass, ref DropDownList ddlScheme)
        {
            if (ddlScheme.Visible)
            {
                ddlScheme.Items.Clear();

                if (ddlScheme.Enabled == true)
                {
                    //add item in dropdown list
                    if (objLeaveClass.Field == "ShowAll")
                        ddlScheme.Items.Add(new ListItem("-All-", ""));

                    if (objLeaveClass.Field == "ShowAllDefault")
                    {
                        ddlScheme.Items.Add(new ListItem("-All-", "-All-"));
                        ddlScheme.Items.Add(new ListItem("[default]", ""));
                    }

                    if (BindDataDDLEntpGrp2(ref DbConn, objLeaveClass.Company, ref ddlScheme) == false)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Re-reads the leave by ID together with the HR recommend, cancel and approval values the
        /// caller last saw. An empty result means the record no longer matches those values, and
        /// the method returns false with an error message. Empty or null values are sent as the
        /// literal "BLANK" rather than as an empty string.
        /// </summary>
        public bool CheckToAvoidDoubleProcess(ref DbConnect DbConn, string sId, String sHrRec, String sCancelFlag, String sApproved)
        {
            try
            {
                DataTable dt = new DataTable();
                EmpLeaveItem objLeave = new EmpLeaveItem();
                objLeave.Query.ID = sId;

                if (string.IsNullOrEmpty(sHrRec))
                    objLeave.Query.HrRec = "BLANK";
                else
                    objLeave.Query.HrRec = sHrRec;

                if (string.IsNullOrEmpty(sCancelFlag))
                    objLeave.Query.CancelFlag = "BLANK";
                else
                    objLeave.Query.CancelFlag = sCancelFlag;

                if (string.IsNullOrEmpty(sApproved))
                    objLeave.Query.Approved = "BLANK";
                else
                    objLeave.Query.Approved = sApproved;

                EmpLeaveAdapter objEmpLeaveAdapter = new EmpLeaveAdapter();
                // A failed open copies the adapter's message into sErrMsg, so the caller sees the
                // database error and not the double-process message.
                if (objEmpLeaveAdapter.Open(ref DbConn, objLeave, ref dt) == false)
                {
                    sErrMsg = objEmpLeaveAdapter.ErrMsg;
                    return false;
                }

                // An empty result is the only case that reports a double process; any exception in
                // the try block is swallowed and the method returns true.
                if (dt.Rows.Count == 0)
                {
                    sErrMsg = "This leave has been processed by other Supervisor.";
                    return false;
                }

                dt.Dispose();
                objLeave = null;
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// Reads the selected employee's two grouping values, then asks GetDRCode which level of
        /// leave-code setup exists, and turns that level into a filter fragment. This overload
        /// writes Company, LeaveScheme and Field back into the caller's objLeaveClass, and those
        /// values stay changed after the call. If GetDRCode returns a level other than 1 to 4,
        /// sEntpSubSql keeps whatever value the caller passed in.
        /// </summary>
        public bool GetEntpQuery(ref DbConnect DbConn, LeaveClass objLeaveClass, ref string sEntpSubSql)
        {
            if (ELeaveSession.SetEntpLvl == "1" || ELeaveSession.SetEntpLvl == "2")
            {
                string sCompany = "";
                string sLevScheme = "";
                // The column names come from session settings and are aliased ENTP1 and ENTP2, so
                // the rows below can be read the same way whatever the columns are. Quotes in the
                // employee number are doubled before it goes into the literal.
                string SQLCmd = "select " + ELeaveSession.EntpGrp1Field + " as ENTP1, " + ELeaveSession.EntpGrp2Field + " as ENTP2 from EMPLOYEE where EMP_NO = '" + (objLeaveClass.ddlEmployee ?? "").Replace("'", "''") + "'";
                bool bOK = DbConn.OpenTable(SQLCmd, "dtEmployee");
                DataTable dtError = DbConn.dbDataSet.Tables["dtEmployee"];
                if (bOK == false)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                // If the employee has no row, both values stay empty, and every path below then
                // falls through to the level-4 filter.
                if (dtError.Rows.Count > 0)
                {
                    DataRow dr = dtError.Rows[0];
                    sCompany = dr["ENTP1"].ToString().Trim();
                    sLevScheme = dr["ENTP2"].ToString().Trim();
                }

                dtError.Dispose();

                DataTable dt = new DataTable();
                int iLevel = 0;

                //*** if not found then get default code which have no company and g2 group ***
                objLeaveClass.Company = sCompany;
                objLeaveClass.LeaveScheme = sLevScheme;
                objLeaveClass.LeaveCode = objLeaveClass.LeaveCode;
                // Field is the column list that GetDRCode selects; only the level it reports
                // through iLevel is used here.
                objLeaveClass.Field = " CODE,[DESC] ";

                if (GetDRCode(ref DbConn, ref dt, objLeaveClass, ref iLevel) == false)
                    return false;

                dt.Dispose();

                // The levels are tested in order 1, 2, 3, 4, so a level can hand off to a later
                // one when the value it needs is empty. For example, level 1 with company "C1" and
                // an empty scheme becomes level 2, which gives " AND COMPANY_CODE='C1' AND
                // (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ".
                if (iLevel == 1)
                {
                    if (sCompany == "" && sLevScheme == "")
                        iLevel = 4;
                    else if (sCompany == "")
                        iLevel = 3;
                    else if (sLevScheme == "")
                        iLevel = 2;
                    else
                        sEntpSubSql = " AND COMPANY_CODE='" + sCompany + "' AND LEAVE_SCHEME='" + sLevScheme + "' ";
                }

                // Level 2 filters on company only and requires a blank or null scheme; with no
                // company it drops to level 4.
                if (iLevel == 2)
                {
                    if (sCompany == "")
                        iLevel = 4;
                    else
                        sEntpSubSql = " AND COMPANY_CODE='" + sCompany + "' AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
                }

                // Level 3 is the mirror of level 2: the scheme must match and the company must be
                // blank or null.
                if (iLevel == 3)
                {
                    if (sLevScheme == "")
                        iLevel = 4;
                    else
                        sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND LEAVE_SCHEME='" + sLevScheme + "' ";
                }

                // Level 4 and the branch for other SetEntpLvl values both select only codes that
                // have neither a company nor a scheme.
                if (iLevel == 4)
                    sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
            }
            else
                sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";

            return true;
        }

        /// <summary>
        /// Runs the same level cascade as the overload above, but takes the company and scheme
        /// directly instead of reading them from EMPLOYEE. It builds its own LeaveClass, so no
        /// caller object is changed. leaveCode defaults to empty when the caller has no specific
        /// code to look up.
        /// </summary>
        public bool GetEntpQuery(ref DbConnect DbConn, string comp, string scheme, ref string sEntpSubSql, string leaveCode = "")
        {
            if (ELeaveSession.SetEntpLvl == "1" || ELeaveSession.SetEntpLvl == "2")
            {
                DataTable dt = new DataTable();
                int iLevel = 0;

                //*** if not found then get default code which have no company and g2 group ***
                LeaveClass objLeaveClass = new LeaveClass();
                objLeaveClass.Company = comp;
                objLeaveClass.LeaveScheme = scheme;
                objLeaveClass.LeaveCode = leaveCode;
                objLeaveClass.Field = " CODE,[DESC] ";

                if (GetDRCode(ref DbConn, ref dt, objLeaveClass, ref iLevel) == false)
                    return false;


                dt.Dispose();

                // Same order as in the other overload: with comp "" and scheme "S1", level 1
                // becomes level 3 and gives " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND
                // LEAVE_SCHEME='S1' ".
                if (iLevel == 1)
                {
                    if (comp == "" && scheme == "")
                        iLevel = 4;
                    else if (comp == "")
                        iLevel = 3;
                    else if (scheme == "")
                        iLevel = 2;
                    else
                        sEntpSubSql = " AND COMPANY_CODE='" + comp + "' AND LEAVE_SCHEME='" + scheme + "' ";
                }

                if (iLevel == 2)
                {
                    if (comp == "")
                        iLevel = 4;
                    else
                        sEntpSubSql = " AND COMPANY_CODE='" + comp + "' AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
                }

                if (iLevel == 3)
                {
                    if (scheme == "")
                        iLevel = 4;
                    else
                        sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND LEAVE_SCHEME='" + scheme + "' ";
                }

                if (iLevel == 4)
                    sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
            }
            else
                sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";

            return true;
        }

        /// <summary>
        /// Picks the employee list for the current login from LoginSession.ELeaveAccess and fills
        /// dtEmployee with EMP_NO, EMP_NAME and EMP_ALIAS. Every variant keeps only employees with
        /// no termination date or one on or after the first day of the login period. That date is
        /// built from the first four characters of Period as the year and the next two as the
        /// month.
        /// </summary>
        public bool GetEmployeeTableByRole(ref DbConnect DbConn, ref DataTable dtEmployee)
        {
            QueryAdapter objqueryadapter = new QueryAdapter();
            String sSorting = " EMP_NO,EMP_NAME,EMP_ALIAS ";

            String SQLCmd;
            bool bOK;

            // This default, the login's own row only, is what runs when the access value matches
            // no branch below, or when an "emp" login does not qualify for the admin override.
            SQLCmd = "select " + sSorting + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') ";
            SQLCmd = SQLCmd + "and EMP_NO = '" + LoginSession.EmpNo + "' ";
            SQLCmd = SQLCmd + "order by " + ELeaveSession.LvSortEmpNo;

            // (ADMIN || ADMINISTRATOR || Profile Administrator)
            if (LoginSession.ELeaveAccess == "emp")
            {
                // An "emp" login sees all active employees only if its employee number is ADMIN or
                // ADMINISTRATOR in any letter case, or it is a profile administrator, and only
                // while AdmAppBehalf is "1".
                if ((LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "sa") && ELeaveSession.AdmAppBehalf == "1")
                {
                    SQLCmd = "select " + sSorting + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') ";
                    SQLCmd = SQLCmd + "order by " + ELeaveSession.LvSortEmpNo;
                }
            }
            else if (LoginSession.ELeaveAccess == "admin")
            {
                // Admin logins see every active employee with no further filter.
                SQLCmd = "select " + sSorting + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') ";
                SQLCmd = SQLCmd + "order by " + ELeaveSession.LvSortEmpNo;
            }
            else if (LoginSession.ELeaveAccess == "sup")
            {
                // A supervisor sees its own row plus employees whose first-level supervisor code
                // is this login. The parenthesis opened here is closed further down, before the
                // order by.
                SQLCmd = "select " + sSorting + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and ";
                SQLCmd = SQLCmd + "(EMP_NO = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + LoginSession.EmpNo + "'";

                // When OneLvlCal is "1", only the first supervisor level counts. Otherwise levels
                // two to five are added, and LvGrpAppQuery is added inside the same OR group
                // before the group closes.
                if (ELeaveSession.OneLvlCal == "1")
                {

                }
                else
                {
                    SQLCmd = SQLCmd + " or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "'  or SUPERVISOR_CODE4 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE5 = '" + LoginSession.EmpNo + "' ";
                    if (ELeaveSession.LvGrpAppQuery != "")
                    {
                        SQLCmd += ELeaveSession.LvGrpAppQuery;
                    }
                }

                SQLCmd = SQLCmd + ") order by " + ELeaveSession.LvSortEmpNo;

                // For cross-database setups, a non-empty QUERYRP stored in SETUP for this login
                // replaces the whole supervisor query. The new query uses the condition that
                // GetSqlQuery builds from it. An empty or missing QUERYRP keeps the supervisor
                // query built above.
                if (LoginSession.CrossDatabase == "Yes")
                {
                    string qry = "";
                    string sQuerySQL = "select QUERYRP from SETUP where EMPID = '" + LoginSession.EmpNo + "'";
                    bOK = DbConn.OpenTable(sQuerySQL, "dtQuery");
                    DataTable dtResult = DbConn.dbDataSet.Tables["dtQuery"];

                    if (bOK == false)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }

                    if (dtResult.Rows.Count > 0)
                    {
                        DataRow dr = dtResult.Rows[0];
                        qry = dr["QUERYRP"].ToString().Trim();
                    }

                    if (qry != "")
                    {
                        string SubQry = "";

                        if (objqueryadapter.GetSqlQuery(ref DbConn, qry, out SubQry) == false)
                        {
                            ErrMsg = ((BaseAdapter)objqueryadapter).ErrMsg;
                            return false;
                        }

                        SQLCmd = "select "+ sSorting +" from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and " + SubQry;
                        SQLCmd = SQLCmd + "order by " + ELeaveSession.LvSortEmpNo;
                    }
                }

            }
            else if (LoginSession.ELeaveAccess == "entry")
            {
                // Entry logins see their own department when AllIsEntry is "1".
                if (ELeaveSession.AllIsEntry == "1")
                    SQLCmd = "select " + sSorting + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and DEPARTMENT_CODE = '" + LoginSession.EmpDepartment + "' order by " + ELeaveSession.LvSortEmpNo;
                else
                {
                    // Otherwise the first available rule wins, in this order. First,
                    // LvGrpAppQuery2 is added after the termination clause. Second, the
                    // IsEntryQuery condition is expanded through GetSqlQuery. Last, APPLYSTP must
                    // be in the comma list IsEntry; for example "A,B" becomes in ('A','B').
                    if (ELeaveSession.LvGrpAppQuery2 != "")
                        SQLCmd = "select " + sSorting + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') " + ELeaveSession.LvGrpAppQuery2 + " order by " + ELeaveSession.LvSortEmpNo;

                    else if (LoginSession.IsEntryQuery != "")
                    {
                        string SubQry = "";

                        if (objqueryadapter.GetSqlQuery(ref DbConn, LoginSession.IsEntryQuery, out SubQry) == false)
                        {
                            ErrMsg = ((BaseAdapter)objqueryadapter).ErrMsg;
                            return false;
                        }

                        SQLCmd = "select " + sSorting + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and " + SubQry + " order by " + ELeaveSession.LvSortEmpNo;
                    }
                    else
                        SQLCmd = "select " + sSorting + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and APPLYSTP in ('" + LoginSession.IsEntry.Replace(",", "','") + "') order by " + ELeaveSession.LvSortEmpNo;
                }
            }
            //*****************************************
            //Application Admin can see all employee **
            //*****************************************
            else if (LoginSession.ELeaveAccess == "sa")
            {
                // Application admins see every active employee.
                SQLCmd = "select " + sSorting + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') order by " + ELeaveSession.LvSortEmpNo;
            }

            // This overload of OpenTable fills the caller's DataTable directly instead of a named
            // table in the shared dataset.
            bOK = DbConn.OpenTable(SQLCmd, ref dtEmployee);

            if (bOK == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads every employee that passes the GetTerminationQuery("") condition, with no role
        /// filter, sorted by the configured sort column.
        /// </summary>
        public bool GetEmployeeTableAll(ref DbConnect DbConn, ref DataTable dtEmployee)
        {
            QueryAdapter objqueryadapter = new QueryAdapter();
            String sSorting = " EMP_NO,EMP_NAME,EMP_ALIAS ";

            String SQLCmd;
            bool bOK;

            SQLCmd = "select " + sSorting + " from EMPLOYEE where " + GetTerminationQuery("") + " order by " + ELeaveSession.LvSortEmpNo;

            bOK = DbConn.OpenTable(SQLCmd, ref dtEmployee);

            if (bOK == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides whether a child still qualifies for child-related leave and adds an age note to
        /// sText. bAppend is only ever set to false here, so the caller must set it to true first.
        /// The method returns false only when an exception is thrown, for example on a date or
        /// number that cannot be parsed. bAppend and sText may already be changed at that point.
        /// </summary>
        public bool CheckChildLv(ref DbConnect DbConn, LeaveClass objLeaveClass, ref bool bAppend, ref string sText)
        {
            try
            {
                // begin is the leave start date and end is 31 December of the leave year; the
                // checks below measure age at one of these two points.
                DateTime begin = Convert.ToDateTime(objLeaveClass.wdcStartDate);
                DateTime end = new DateTime(Convert.ToInt32(objLeaveClass.Year), 12, 31);
                // With no date of birth, DOB is DateTime.MinValue. It then never passes the later
                // born-after-year-end test, and all age rules are skipped.
                DateTime DOB = objLeaveClass.DOB != "" ? Convert.ToDateTime(objLeaveClass.DOB) : DateTime.MinValue;

                if (objLeaveClass.DOB != "")
                {
                    if (objLeaveClass.lblChildAgeMeth == "Calendar")
                    {
                        // Calendar age is the leave year minus the birth year, floored at zero by
                        // the loop. The child still qualifies when the age equals lblChildYear;
                        // with a limit of 12, age 12 qualifies and age 13 does not.
                        int iYear = Convert.ToInt32(objLeaveClass.Year);
                        int iDOBYear = Convert.ToInt16(DateUtil.GetDayMonthYear(objLeaveClass.DOB, "yy"));
                        int iDuration = 0;
                        while (iDOBYear + iDuration < iYear)
                            iDuration++;

                        sText = sText + " [Age: " + iDuration.ToString() + " Years Old]";

                        if (iDuration > Convert.ToInt32(objLeaveClass.lblChildYear))
                            bAppend = false;
                    }
                    else if (objLeaveClass.lblChildAgeMeth == "Annivesary")
                    {
                        // Anniversary age is measured in whole 365-day years up to 31 December of
                        // the leave year. For lblChildYear 12, MarginLow is 4380 days, MarginHigh
                        // is 4745 days and iExpiredYear is 4.
                        TimeSpan duration = end.Subtract(DOB);
                        sText = sText + " [" + DateUtil.ToYearMonthInText(duration) + " at 31 Dec " + LoginSession.Year + "]";

                        int MarginLow = Convert.ToInt32(objLeaveClass.lblChildYear) * 365;
                        int MarginHigh = (Convert.ToInt32(objLeaveClass.lblChildYear) + 1) * 365;
                        int iDuration = duration.Days / 365;

                        int iExpiredYear = Convert.ToInt32(objLeaveClass.lblChildYear) / 3;
                        TimeSpan durationForExpiredPerHalfCuti = end.Subtract(DOB);
                        TimeSpan durationForExpiredPerHalfCuti2 = begin.Subtract(DOB);


                        // Convert.ToInt16 rounds TotalDays and throws for spans over 32767 days,
                        // roughly 89 years. The catch below turns that into a false return.
                        int iDurationForExpiredPerHalfCuti = Convert.ToInt16(durationForExpiredPerHalfCuti.TotalDays);
                        int iDurationForExpiredPerHalfCuti2 = Convert.ToInt16(durationForExpiredPerHalfCuti2.TotalDays);

                        // The tests run in order. First, a child older than the limit at year end
                        // is excluded. Next, if the age at leave start falls in (MarginLow,
                        // MarginHigh], the child is excluded only when the start date lies after
                        // 31 December. Last, an age at start beyond MarginHigh plus iExpiredYear
                        // days, for example over 4749 days with limit 12, also excludes the child.
                        if (iDuration > Convert.ToInt32(objLeaveClass.lblChildYear))
                            bAppend = false;
                        else if (iDurationForExpiredPerHalfCuti2 > MarginLow && iDurationForExpiredPerHalfCuti2 <= MarginHigh)
                        {
                            if (iDurationForExpiredPerHalfCuti2 > iDurationForExpiredPerHalfCuti)
                                bAppend = false;
                        }
                        else if (iDurationForExpiredPerHalfCuti2 > (MarginHigh + iExpiredYear))
                        {
                            bAppend = false;
                        }
                    }
                    else if (objLeaveClass.lblChildAgeMeth == "ExactAnnivesary")
                    {
                        // With exact anniversary, eligibility ends on the birthday that reaches
                        // lblChildYear; a leave that starts on or after that birthday is excluded.
                        sText = sText + " [" + DOB.ToString("dd/MM/yyyy") + "]";

                        DateTime expireDate = DOB.AddYears(Convert.ToInt32(objLeaveClass.lblChildYear));
                        if (expireDate <= DateUtil.GetDate(objLeaveClass.wdcStartDate))
                            bAppend = false;
                    }
                }

                // A child born after the end of the leave year cannot qualify, whichever age
                // method is set.
                if (DOB > end)
                    bAppend = false;

                // When a required nationality is configured, the child's nationality must match it
                // exactly; an empty setting skips the check.
                if (objLeaveClass.lblChildNationality != "")
                    if (objLeaveClass.Nationality != objLeaveClass.lblChildNationality)
                        bAppend = false;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one LEAVE_LOG row for each day row of the leave in LEAV_TRX. Each row's duration
        /// is scaled by the multiplier found in LEAVE_LOG_SETTING for the leave's status, the
        /// action and the approver level. lblID is parsed as a long first, so only a number is put
        /// into the ID conditions.
        /// </summary>
        public bool SaveLeaveLog(ref DbConnect DbConn, LeaveClass objLeaveClass)
        {
            string strSQL = "";
            bool bOK = false;

            long lLeaveId;
            if (long.TryParse(Convert.ToString(objLeaveClass.lblID), out lLeaveId) == false)
            {
                ErrMsg = "Invalid leave ID.";
                return false;
            }
            string sLeaveId = lLeaveId.ToString();

            DataTable dtLeave = new DataTable();
            strSQL = "SELECT * FROM EMPLEAVE WHERE ID=" + sLeaveId;
            bOK = DbConn.OpenTable(strSQL, ref dtLeave);
            if (bOK == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                if (dtLeave.Rows.Count > 0)
                {
                    string strStatus = "";
                    string sAction = "";
                    string sApproverLevel = "";

                    DataRow drLeave = dtLeave.Rows[0];

                    // The approver level counts the supervisor codes that are filled in a row,
                    // stopping at the first blank. If codes one and two are set and code three is
                    // blank, the level is "2" even when code four is set. With no first
                    // supervisor, the level is empty.
                    if (string.IsNullOrEmpty(drLeave["SUPERVISOR_CODE"].ToString().Trim()) == false)
                    {
                        sApproverLevel = "1";

                        if (string.IsNullOrEmpty(drLeave["SUPERVISOR_CODE2"].ToString().Trim()) == false)
                        {
                            sApproverLevel = "2";

                            if (string.IsNullOrEmpty(drLeave["SUPERVISOR_CODE3"].ToString().Trim()) == false)
                            {
                                sApproverLevel = "3";

                                if (string.IsNullOrEmpty(drLeave["SUPERVISOR_CODE4"].ToString().Trim()) == false)
                                {
                                    sApproverLevel = "4";

                                    if (string.IsNullOrEmpty(drLeave["SUPERVISOR_CODE5"].ToString().Trim()) == false)
                                    {
                                        sApproverLevel = "5";
                                    }
                                } //4
                            } //3
                        } //2
                    } //1



                    // The status key is APRROVED and HR_RECOMMEND joined by "-": approved "Y" with
                    // a blank HR value gives "Y-", and a blank approval gives "-" followed by the
                    // HR value.
                    if (string.IsNullOrEmpty(drLeave["APRROVED"].ToString().Trim()))
                    {
                        strStatus = strStatus = "-" + drLeave["HR_RECOMMEND"].ToString().Trim();
                    }
                    else
                    {
                        strStatus = drLeave["APRROVED"].ToString().Trim() + "-" + drLeave["HR_RECOMMEND"].ToString().Trim();
                    }

                    //to set login status value. With changing final status only
                    sAction = objLeaveClass.Action;
                    // For action "3" on a leave that is approved and not cancelled, the key is
                    // replaced by the fixed "Y-*-". The same key is also stored in each log row.
                    if (sAction == "3")
                    {
                        if (string.IsNullOrEmpty(drLeave["APRROVED"].ToString().Trim()) == false && drLeave["APRROVED"].ToString().Trim() == "Y" && string.IsNullOrEmpty(drLeave["CANCEL_FLAG"].ToString().Trim()) == true)
                        {
                            strStatus = "Y-*-";
                        }
                    }


                    // A setting whose APPROVER_LEVEL is "-" matches any level; when several rows
                    // match, only the first returned is used.
                    strSQL = "SELECT LOG FROM LEAVE_LOG_SETTING WHERE STATUS='" + strStatus + "' AND ACTION='" + sAction + "' AND (APPROVER_LEVEL='" + sApproverLevel + "' OR APPROVER_LEVEL='-')";
                    DataTable dtSetting = new DataTable();
                    bOK = DbConn.OpenTable(strSQL, ref dtSetting);
                    if (bOK == false)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    else
                    {
                        if (dtSetting.Rows.Count > 0)
                        {
                            // A multiplier of 0 turns logging off for this status and action.
                            // Otherwise each row's duration is multiplied by it; for example, a
                            // multiplier of -1 logs a 1.5-day row as -1.5.
                            int iMultiPlier = Convert.ToInt32(dtSetting.Rows[0]["LOG"].ToString().Trim());

                            if (iMultiPlier != 0)
                            {
                                DataTable dtLog = new DataTable();
                                strSQL = "SELECT * FROM LEAV_TRX WHERE ID=" + sLeaveId + " ORDER BY [DATE]";
                                bOK = DbConn.OpenTable(strSQL, ref dtLog);
                                if (bOK == false)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                    return false;
                                }

                                foreach (DataRow drLog in dtLog.Rows)
                                {
                                    double iTotalDuration = iMultiPlier * Convert.ToDouble(drLog["DAY"].ToString().Trim());
                                    string sUnit = "D";
                                    string sCode = drLog["LEAVE_CODE"].ToString().Trim();

                                    #region change leave code if entitlement mapping available
                                    //check if exist in entitlement leave code mapping
                                    try
                                    {
                                        // If a mapping exists, the mapped code is logged instead
                                        // of the transaction's own code. A failed query still
                                        // returns false. Any other exception in this block is
                                        // ignored, and the original code is kept.
                                        DataTable dtMapCode = new DataTable();
                                        strSQL = "SELECT MAP_CODE FROM MAP_LEAVE_CODE WHERE LEAVE_CODE='" + sCode + "'";
                                        bOK = DbConn.OpenTable(strSQL, ref dtMapCode);
                                        if (bOK == false)
                                        {
                                            ErrMsg = DbConn.ErrMsg;
                                            return false;
                                        }
                                        if (dtMapCode.Rows.Count > 0)
                                        {
                                            sCode = dtMapCode.Rows[0]["MAP_CODE"].ToString().Trim();
                                        }
                                        dtMapCode.Dispose();
                                    }
                                    catch { }
                                    #endregion

                                    // Hours are used only when DAY is empty or "0" and HOUR is a
                                    // non-zero integer. For example, DAY 0 and HOUR 4 with
                                    // multiplier 1 log 4 with unit "H".
                                    if ((string.IsNullOrEmpty(drLog["DAY"].ToString()) || drLog["DAY"].ToString().Trim() == "0") && (Misc.IsInteger(drLog["HOUR"].ToString().Trim()) == true && drLog["HOUR"].ToString().Trim() != "0"))
                                    {
                                        iTotalDuration = iMultiPlier * Convert.ToDouble(drLog["HOUR"].ToString().Trim());
                                        sUnit = "H";
                                    }

                                    // CREATED_DATE is written as MM/dd/yyyy HH:mm:ss from the
                                    // server clock. Quotes in the IP, page and button values are
                                    // doubled. Every row carries the leave ID and the login that
                                    // triggered it.
                                    strSQL = "INSERT INTO LEAVE_LOG(EMPCODE,LEAVE_CODE,LEAVE_DATE,DURATION,LEAVE_UNIT,AMPM,CREATED_DATE,TRANS_ID,LOGIN_ID,IP_ADD,PAGE,BUTTON_CLICK,STATUS) VALUES ('" + drLog["EMPCODE"].ToString().Trim() + "','" + sCode + "','" + DateUtil.GetAdsDate(drLog["DATE"].ToString().Trim()) + "'," + iTotalDuration.ToString() + ",'" + sUnit + "','" + drLog["AM_PM"].ToString().Trim() + "','" + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + "'," + sLeaveId + ",'" + LoginSession.EmpNo + "','" + (objLeaveClass.IP ?? "").Replace("'", "''") + "','" + (objLeaveClass.Page ?? "").Replace("'", "''") + "','" + (objLeaveClass.Button ?? "").Replace("'", "''") + "','" + strStatus + "')";
                                    bOK = DbConn.ExecuteNonQuery(strSQL, false);
                                    if (bOK == false)
                                    {
                                        ErrMsg = DbConn.ErrMsg;
                                        return false;
                                    }
                                }

                                dtLog.Dispose();
                            }
                        }

                        dtSetting.Dispose();
                    }
                }

                // Reaching this point returns true even when the leave was not found or no setting
                // matched, in which case nothing is written.
                dtLeave.Dispose();

                return true;
            }
        }

        /// <summary>
        /// Adds one item whose value is always the employee number; the text depends on
        /// LvShowEmpNo. "1" shows the number, "2" shows "name [number]" and "3" shows "number
        /// [name]". Any other non-empty value is a template in which #EMPNO, #EMPNAME and #EMPALIAS
        /// are replaced; for example, "#EMPALIAS (#EMPNO)" with E01 and alias AL gives "AL (E01)".
        /// An empty setting shows the name.
        /// </summary>
        public bool FillDDLEmployee(string sEmpNo, string sEmpAlias, string sEmpName, ref DropDownList ddlEmployee)
        {
            try
            {
                ListItem objItem = new ListItem();
                objItem.Value = sEmpNo;

                if (ELeaveSession.LvShowEmpNo == "1")
                    objItem.Text = sEmpNo;
                else if (ELeaveSession.LvShowEmpNo == "2")
                    objItem.Text = sEmpName + " [" + sEmpNo + "]";
                else if (ELeaveSession.LvShowEmpNo == "3")
                    objItem.Text = sEmpNo + " [" + sEmpName + "]";
                else if (ELeaveSession.LvShowEmpNo != "")
                {
                    objItem.Text = ELeaveSession.LvShowEmpNo.Replace("#EMPNO", sEmpNo);
                    objItem.Text = objItem.Text.Replace("#EMPNAME", sEmpName);
                    objItem.Text = objItem.Text.Replace("#EMPALIAS", sEmpAlias);
                }
                else
                    objItem.Text = sEmpName;

                ddlEmployee.Items.Add(objItem);

                return true;
            }
            catch
            {
                sErrMsg = "#Error : FillDropDownListEmployee function. ";
                return false;
            }
        }

        /// <summary>
        /// Same scheme as FillDDLEmployee, driven by LvShowCode with the template markers #CODE and
        /// #DESC; the value is always the code.
        /// </summary>
        public bool FillDDLFromCodeTbl(string sCode, string sDesc, ref DropDownList ddlCode)
        {
            try
            {
                ListItem objItem = new ListItem();
                objItem.Value = sCode;

                if (ELeaveSession.LvShowCode == "1")
                    objItem.Text = sCode;
                else if (ELeaveSession.LvShowCode == "2")
                    objItem.Text = sDesc + " [" + sCode + "]";
                else if (ELeaveSession.LvShowCode == "3")
                    objItem.Text = sCode + " [" + sDesc + "]";
                else if (ELeaveSession.LvShowCode != "")
                {
                    objItem.Text = ELeaveSession.LvShowCode.Replace("#CODE", sCode);
                    objItem.Text = objItem.Text.Replace("#DESC", sDesc);
                }
                else
                    objItem.Text = sDesc;

                ddlCode.Items.Add(objItem);
                return true;
            }
            catch
            {
                sErrMsg = "#Error : FillDropDownListEmployee function. ";
                return false;
            }
        }

        /// <summary>
        /// Returns a cached display name for EmpNo, loading it and adding it to MyArray on a miss.
        /// When the lookup fails or finds no row, the number itself is returned and nothing is
        /// cached, so the next call queries again. A new entry is always the last row, which is why
        /// its index is the row count minus one.
        /// </summary>
        public string GetAndSetEmpDataTo2DArray(ref DbConnect DbConn, ref DbConnect CrossDbConn, ref string[,] MyArray, string EmpNo)
        {
            int iRow = GetIndexOf2DArray(MyArray, EmpNo);

            TrackLog(EmpNo + "~~" + iRow, "");
            if (iRow == -1)
            {
                DataTable dt = new DataTable();
                if (GetEmpData(ref DbConn, ref CrossDbConn, EmpNo, "EMP_NAME,EMP_ALIAS", out dt) == false)
                    return EmpNo;

                TrackLog(EmpNo + " ~~ " + dt.Rows.Count.ToTrim(), "");

                if (dt.Rows.Count > 0)
                    AddEmployeeTo2Array(ref MyArray, EmpNo, dt.Rows[0]["EMP_NAME"].ToString().Trim(), dt.Rows[0]["EMP_ALIAS"].ToString().Trim());
                else
                    return EmpNo;

                iRow = MyArray.GetLength(0) - 1;
            }

            return MyArray[iRow, 1];
        }

        /// <summary>
        /// Linear search on column 0 with exact, case-sensitive string equality; returns -1 when
        /// the number is not cached.
        /// </summary>
        public int GetIndexOf2DArray(string[,] MyArray, string Search)
        {
            for (int i = 0; i < MyArray.GetLength(0); i++)
            {
                if (MyArray[i, 0] == Search)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Grows the array by one row, then fills that last row with the number and the display
        /// name chosen by ShowEmpName.
        /// </summary>
        public void AddEmployeeTo2Array(ref string[,] MyArray, string EmpNo, string EmpName, string EmpAlias)
        {
            this.ResizeArray(ref MyArray, 2, MyArray.GetLength(0) + 1);
            MyArray[MyArray.GetLength(0) - 1, 0] = EmpNo;
            MyArray[MyArray.GetLength(0) - 1, 1] = ShowEmpName(EmpNo, EmpName, EmpAlias);
        }

        /// <summary>
        /// The name is used only when it is non-empty and ViewLvByName is "1"; otherwise the alias,
        /// and if that is also empty, the number.
        /// </summary>
        public string ShowEmpName(string EmpNo, string EmpName, string EmpAlias)
        {
            if (EmpName != "" && ELeaveSession.ViewLvByName == "1")
                return EmpName;
            else if (EmpAlias != "")
                return EmpAlias;
            else
                return EmpNo;
        }

        /// <summary>
        /// Array.Copy treats both rectangular arrays as flat sequences in row-major order. Rows
        /// stay aligned only because cols equals the original column count. Copying a 3x2 array
        /// into a 4x2 array moves its 6 values into the first three rows and leaves the new row
        /// null.
        /// </summary>
        private void ResizeArray(ref string[,] original, int cols, int rows)
        {
            string[,] newArray = null;
            newArray = new string[rows, cols];
            Array.Copy(original, newArray, original.Length);
            original = newArray;
        }

        /// <summary>
        /// Single quotes are doubled first, then each double quote becomes two single quotes. The
        /// new quotes are not doubled again; for example, O'N"x becomes O''N''x.
        /// </summary>
        public string GetStrValidationSql(string sText)
        {
            sText = sText.Replace("'", "''");
            sText = sText.Replace("\"", "''");

            return sText;
        }

        /// <summary>
        /// Get the string value from DB, and convert to string without exception even null.
        /// </summary>
        /// <param name="obj">Object obtain from query</param>
        /// <returns></returns>
        public string GetStrFromDb(object obj)
        {
            // DBNull.Value's ToString() is an empty string, so database nulls also come back as
            // "". A value made only of spaces is trimmed to "".
            string retVal = "";

            try
            {
                if (obj != null)
                {
                    if (!string.IsNullOrEmpty(obj.ToString()))
                    {
                        retVal = obj.ToString().Trim();
                    }
                }
            }
            catch
            {
                retVal = "";
            }

            return retVal;
        }

        /// <summary>
        /// Builds a comma list of certification leave codes for the login, for example "AL,ML". A
        /// row counts when its HR_EMP_NO is the login, or when HR_EMP_NO is blank and the login is
        /// the global HR employee. The result is empty when no row matches; false means only that
        /// the table could not be loaded.
        /// </summary>
        public bool GetLeaveCodeCertification(ref DbConnect DbConn, out string sLeaveCode)
        {
            sLeaveCode = "";

            DataTable dtCert = new DataTable();
            if (GetCertLeaveCodeTable(ref DbConn, ref dtCert) == false)
                return false;
            else
            {
                foreach (DataRow dr in dtCert.Rows)
                {
                    if (dr["HR_EMP_NO"].ToString().Trim() == LoginSession.EmpNo || (string.IsNullOrEmpty(dr["HR_EMP_NO"].ToString().Trim()) && ELeaveSession.HREmpNo == LoginSession.EmpNo))
                    {
                        if (sLeaveCode == "")
                            sLeaveCode = dr["CODE"].ToString().Trim();
                        else
                            sLeaveCode = sLeaveCode + "," + dr["CODE"].ToString().Trim();
                    }
                }

                dtCert.Dispose();
                return true;
            }
        }

        /// <summary>
        /// Sorts the items by text with ArrayList.Sort's default string comparison, then rebuilds
        /// them as new ListItems. Selection and item attributes are not carried over.
        /// </summary>
        public void SortDDL(ref DropDownList DDL)
        {
            System.Collections.ArrayList arrList = new System.Collections.ArrayList();
            System.Collections.ArrayList arrList2 = new System.Collections.ArrayList();

            foreach (ListItem list in DDL.Items)
            {
                arrList.Add(list.Text);
            }

            arrList.Sort();

            foreach (object list in arrList)
            {
                // Each found item is removed right after it is matched. When two items share a
                // text, the second search therefore finds the other one, and each text keeps its
                // own value.
                ListItem found = DDL.Items.FindByText(list.ToString());
                arrList2.Add(found.Value);
                DDL.Items.Remove(found);
            }

            DDL.Items.Clear();

            for (int i = 0; i < arrList.Count; i++)
            {
                ListItem li = new ListItem((string)arrList[i], (string)arrList2[i]);
                DDL.Items.Add(li);
            }
        }

        /// <summary>
        /// Reads AttachSize as bytes and scales it to KB, MB or GB; for example, 5242880 becomes
        /// 5120 KB and then 5 MB. The size text replaces sAttachInfo, and the allowed extensions
        /// are appended after it. A size that is not numeric clears the message and returns false.
        /// </summary>
        public bool GetAttachInfoMessage(ref string sAttachInfo)
        {
            try
            {
                if (ELeaveSession.AttachSize != "")
                {
                    double SizeInKB = Convert.ToDouble(ELeaveSession.AttachSize);
                    SizeInKB = SizeInKB / 1024;
                    SizeInKB = Math.Round(SizeInKB, 2);

                    sAttachInfo = " Max file size : " + SizeInKB.ToString() + " KB. ";
                    if (SizeInKB >= 1024)
                    {
                        SizeInKB = SizeInKB / 1024;
                        SizeInKB = Math.Round(SizeInKB, 3);
                        sAttachInfo = " Max file size : " + SizeInKB.ToString() + " MB. ";
                    }

                    // This second test runs on the value already divided once, so it switches to
                    // GB only when the MB figure reaches 1024.
                    if (SizeInKB >= 1024)
                    {
                        SizeInKB = SizeInKB / 1024;
                        SizeInKB = Math.Round(SizeInKB, 3);
                        sAttachInfo = " Max file size : " + SizeInKB.ToString() + " GB. ";
                    }
                }

                // When no size is configured, the extension text is appended to whatever the
                // caller passed in sAttachInfo.
                if (ELeaveSession.AttachInfo != "")
                {
                    sAttachInfo = sAttachInfo + "File extension allowed : " + ELeaveSession.AttachInfo + " ";
                }
            }
            catch
            {
                sAttachInfo = "";
                ErrMsg = "Err 12968 : Get attach info message";
                return false;
            }

            return true;
        }
    }
}

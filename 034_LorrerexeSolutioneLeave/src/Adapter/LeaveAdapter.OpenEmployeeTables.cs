/*
 * Looks up employee, leave, lieu-day and leave-balance records and returns them to the caller as a
 * DataTable, or as one value for the pay-group lookup. Each method picks a SQL statement by
 * iQueryNo, builds it by joining argument and session values into the text, and runs it through
 * the shared DbConnect. When the call fails, the method copies DbConn.ErrMsg into ErrMsg and
 * returns false. Many employee queries read LoginSession.Period to build a first-of-month cutoff,
 * and several take flags, codes or SQL fragments from ELeaveSession. Only queries 41 and 44 of the
 * four-argument employee overload pass a bound parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Shared;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
        #region 'EmpLeave '

        /// <summary>
        /// Joins EmpLeave to Employee on the employee number and keeps rows whose SUPPDOC2 equals
        /// sStatus and whose Start_Date falls in the given year and month. sYear and sMonth go into
        /// the SQL without quotes, so they must be plain numbers. Only iQueryNo 1 builds a
        /// statement; any other value sends empty text to OpenTable.
        /// </summary>
        public bool OpenTableEmpLeaveEmployee(ref DbConnect DbConn, string sYear,
                                            string sMonth, string sStatus, ref DataTable dt, int iQueryNo)
        {
            string sSQL = "";
            if (iQueryNo == 1)
                sSQL = "select Employee.Emp_Name as [Emp_Name], EmpLeave.Leave_Code as [Leave_Code], EmpLeave.Start_Date as [Start_Date], " +
                    "EmpLeave.End_Date as [End_Date], EmpLeave.SUPPDOC2 as [SUPPDOC2], EmpLeave.Reference as [SUPPDOC2_No], EmpLeave.ID as [Id], " +
                    "EmpLeave.SUPPDOC2_Date as [SUPPDOC2_Date], EmpLeave.SUPPDOC2_SENDDATE as [SUPPDOC2_SENDDATE], " +
                    "Employee.Emp_No as [Emp_No], Employee.[Department_Code], EmpLeave.Day as Day, EmpLeave.AMPM, EmpLeave.SUPPDOC2_TOTALSEND from EmpLeave, Employee where Employee.Emp_No = EmpLeave.EmpCode and" +
                    " empLeave.SUPPDOC2='" + sStatus + "' and Year(empLeave.Start_Date)=" + sYear + " and Month(empLeave.Start_Date)=" + sMonth + " order by Employee.EMP_NAME,EmpLeave.Leave_Code, EmpLeave.Start_Date";

            // A new table is assigned before the query runs, so whatever table the caller passed
            // in is dropped, not reused or cleared.
            dt = new DataTable();
            bool f = DbConn.OpenTable(sSQL, ref dt);
            // ErrMsg is written only on failure. A successful call leaves any earlier message in
            // place, so read ErrMsg only after a false return.
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }

        #endregion

        #region 'EmpLieu '

        /// <summary>
        /// Finds lieu-day rows for one employee on one leave date. The leave code is the first
        /// comma-separated entry of ELeaveSession.OILLvCode; for example, a setting of "A,B" uses
        /// "A".
        /// </summary>
        public bool OpenTableEmpLieu(ref DbConnect DbConn, string sEmpNo, string sLeaveDate, ref DataTable dt, int iQueryNo, string sAmPm)
        {
            string sSQL = "";
            // Only rows with ADJU_TYPE '1', empty or null count. The same filter appears in the
            // other EMPLIEU overload, so both see the same set of records.
            string ADJU = " and (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) ";
            // A given sAmPm must match AMPM exactly. An empty sAmPm matches only rows whose AMPM
            // is empty or null, so full-day and half-day records are never mixed in one result.
            if (!string.IsNullOrEmpty(sAmPm))
                ADJU = ADJU + " and AMPM = '" + sAmPm + "'";
            else
                ADJU += " and (AMPM = '' or AMPM is null)";

            // Query 1 returns only REMARKS. Query 2 also returns ID, LVDAY and LVHOUR, but only
            // for rows whose REMARKS is the literal text '@Extended'.
            if (iQueryNo == 1)
                sSQL = "select REMARKS from EMPLIEU where LEAVE_CODE = '" + ELeaveSession.OILLvCode.Split(',')[0] + "' and EMP_NO = '" + sEmpNo + "' and LEAVE_DATE = '" + sLeaveDate + "'" + ADJU;
            else if (iQueryNo == 2)
                sSQL = "select ID, REMARKS,LVDAY,LVHOUR from EMPLIEU where REMARKS = '@Extended'" + " and LEAVE_CODE = '" + ELeaveSession.OILLvCode.Split(',')[0] + "' and EMP_NO = '" + sEmpNo + "'" + " and LEAVE_DATE = '" + sLeaveDate + "'" + ADJU;

            dt = new DataTable();
            bool f = DbConn.OpenTable(sSQL, ref dt);
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }

        #endregion

        /// <summary>
        /// The date window runs from the first of January of sOILStartYear. In query 1, sLeaveDate
        /// is compared with REFERENCE, and TAKEN is summed for the records linked to that
        /// reference. In query 2, sLeaveDate is the expiry cutoff: rows must not have expired by
        /// then and must have a positive BALANCE. They come back oldest LEAVE_DATE first.
        /// </summary>
        public bool OpenTableEmpLieu(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveDate, 
                                        string sOILStartYear, string sOILCode, ref DataTable dt, int iQueryNo)
        {
            string sSQL = "";
            if (iQueryNo == 1)
                sSQL = "select sum(TAKEN) as TAKEN from EMPLIEU where LEAVE_CODE = '" + sOILCode + "'" +
                    " and EMP_NO = '" + sEmpNo + "' and LEAVE_DATE >= '" + sOILStartYear + "-01-01' and LEAVE_DATE <= '" + sYear + "-12-31' and REFERENCE = '" + sLeaveDate + "' and (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) ";

            else if (iQueryNo == 2)
                sSQL = "select ID,BALANCE,TAKEN,REFERENCE from EMPLIEU where LEAVE_CODE = '" + sOILCode + "' and EMP_NO = '" + sEmpNo + "'" +
                    " and LEAVE_DATE >= '" + sOILStartYear + "-01-01' and LEAVE_DATE <= '" + sYear + "-12-31' and (EXPIRED_DATE is null or EXPIRED_DATE >= '" +
                    sLeaveDate + "') and (BALANCE > 0) and (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) order by LEAVE_DATE";

            else if (iQueryNo == 3)
            {
                // In queries 3 and 4, sYear is overwritten with an optional upper-bound clause. An
                // empty value removes the upper bound; otherwise LEAVE_DATE is compared with sYear
                // as given, so here sYear must be a full date, not a year. The clause ends with a
                // space so the following "and" joins correctly.
                sYear = string.IsNullOrEmpty(sYear) ? "" : " AND [LEAVE_DATE]<='" + sYear + "' ";
                sSQL = "select sum(TAKEN) as TAKEN from EMPLIEU where LEAVE_CODE = '" + sOILCode + "'" +
                    " and EMP_NO = '" + sEmpNo + "' and LEAVE_DATE >= '" + sOILStartYear + "-01-01' " +
                    sYear + "and REFERENCE = '" + sLeaveDate + "' and (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) ";
            }

            else if (iQueryNo == 4)
            {
                // Same upper-bound rule as query 3, applied to the balance-row query that query 2
                // builds with a fixed end of year.
                sYear = string.IsNullOrEmpty(sYear) ? "" : " AND [LEAVE_DATE]<='" + sYear + "' ";
                sSQL = "select ID,BALANCE,TAKEN,REFERENCE from EMPLIEU where LEAVE_CODE = '" + sOILCode + "' and EMP_NO = '" + sEmpNo + "'" +
                   " and LEAVE_DATE >= '" + sOILStartYear + "-01-01' " + sYear + "and (EXPIRED_DATE is null or EXPIRED_DATE >= '" +
                   sLeaveDate + "') and (BALANCE > 0) and (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) order by LEAVE_DATE";
            }

            dt = new DataTable();
            bool f = DbConn.OpenTable(sSQL, ref dt);
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }

        #region 'Employee '

        /// <summary>
        /// Lists employees who are the Supervisor_Code of at least one employee with
        /// Termination_Status 'F'. Query 1 limits the list to department sDept; query 2 covers
        /// every department. sDept is trimmed only in query 1, so a null sDept throws only there.
        /// </summary>
        public bool OpenTableEmployee(ref DbConnect DbConn, string sDept, ref DataTable dt, int iQueryNo)
        {
            string sSQL = "";

            if (iQueryNo == 1)
                sSQL = "select Emp_No, Emp_Alias from EMPLOYEE where Department_Code = '" + sDept.Trim() + "'" +
                    " and Emp_No in ( select distinct Supervisor_Code from Employee where Termination_Status='F' )";

            else if (iQueryNo == 2)
                sSQL = "select Emp_No, Emp_Alias from EMPLOYEE where Emp_No in ( select distinct Supervisor_Code from Employee where Termination_Status='F' )";

            dt = new DataTable();
            bool f = DbConn.OpenTable(sSQL, ref dt);
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }

        /// <summary>
        /// Reads a single PAY_GROUP value into sPayGroup through ExecuteScalar, not into a table.
        /// Only iQueryNo 1 builds a statement.
        /// </summary>
        public bool OpenTableEmployee(ref DbConnect DbConn, string sEmpNo, ref string sPayGroup, int iQueryNo)
        {
            string sSQL = "";

            if (iQueryNo == 1)
                sSQL = "select PAY_GROUP from EMPLOYEE where EMP_NO = '" + sEmpNo.Trim() + "'";

            bool f = DbConn.ExecuteScalar(sSQL, false, ref sPayGroup);
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }

        /// <summary>
        /// The meaning of sDept and sEmpNo changes with iQueryNo. sDept may be a department code, a
        /// column list (3, 5, 6, 7, 45), a WHERE fragment (47, 48), a list ending in a comma (4,
        /// closed by the trailing ''), or text after a parameter (41). sEmpNo may be an employee
        /// number, an e-mail list (20), an employee name (44) or an extra clause (42, 46).
        /// </summary>
        public bool OpenTableEmployee(ref DbConnect DbConn, string sEmpNo, string sDept, ref DataTable dt, int iQueryNo)
        {
            string sSQL = ""; bool f = false;
            if (iQueryNo == 1)
            {
                // Query 1 lists staff not terminated before the first day of the login period,
                // excluding sEmpNo. Period characters 0-3 give the year and 4-5 the month, so a
                // period of year Y and month M gives 'Y-M-01'. With AllIsCDO "1", no department
                // limit applies.
                if (ELeaveSession.AllIsCDO == "1")
                    sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " +
                        "(TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) +
                        "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and (EMP_NO <> '" + sEmpNo.Trim() + "') order by ";
                else
                {
                    // Otherwise the list is limited to sDept. SelfEntry "1" drops the exclusion,
                    // so the user appears in their own list.
                    string sAdd = " and EMP_NO <> '" + sEmpNo.Trim() + "'"; if (ELeaveSession.SelfEntry == "1") sAdd = "";
                    sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " +
                    "(TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) +
                    "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and (DEPARTMENT_CODE = '" + sDept + "'" + sAdd + ") order by ";
                }

                // The SQL ends in an open "order by"; DDLCDOByName chooses whether it sorts by
                // name or by alias first.
                if (ELeaveSession.DDLCDOByName == "1")
                    sSQL += "EMP_NAME,EMP_ALIAS";
                else
                    sSQL += "EMP_ALIAS,EMP_NAME";
            }
            else if (iQueryNo == 2)
            {
                // In query 2, b stays true when the department of sEmpNo must be used as the
                // filter. The empty value, "ByDept" and "ByCheckedSup" keep b true. Any other
                // sDept is taken as supervisor numbers inside an IN list.
                string swhere = ""; bool b = true;
                switch (sDept)
                {
                    case "": break;
                    case "ByDept":
                        break;
                    case "ByCheckedSup":
                        break;
                    default:
                        swhere = "EMP_NO in ('" + sDept + "')"; b = false;
                        break;
                }
                // The checked-supervisor mode replaces any earlier filter with IS_EPF_OLD = 'T'
                // and skips the department lookup, even when sDept named specific supervisors.
                if (ELeaveSession.GetCheckedSup == "1" || sDept == "ByCheckedSup")
                {
                    swhere = "IS_EPF_OLD = 'T'";
                    b = false;
                }

                if (b == true)
                {
                    // The incoming dt is cleared here, so in this branch it must not be null.
                    dt.Clear();
                    dt = new DataTable();
                    // Calls query 11 of this same method to read the department of sEmpNo. On
                    // failure it returns early, before the supervisor SQL is built.
                    f = OpenTableEmployee(ref DbConn, sEmpNo, "", ref dt, 11);
                    if (!f)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return f;
                    }
                    // When no employee row is found, the department is empty and the filter
                    // matches only DEPARTMENT_CODE = ''.
                    sDept = ""; if (dt.Rows.Count > 0) sDept = dt.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                    swhere = "DEPARTMENT_CODE = '" + sDept + "'";
                }

                // Default supervisors are OR-ed in, so they are listed whatever the first filter
                // was. For example, "A,B" becomes EMP_NO in ('A','B').
                if (ELeaveSession.DefSupStr != "")
                {
                    if (swhere != "") swhere += " or ";
                    swhere = swhere + "EMP_NO in ('" + ELeaveSession.DefSupStr.Replace(",","','") + "')";
                }

                // swhere sits inside parentheses, so the OR from the default supervisors cannot
                // get around the termination-date condition.
                sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " +
                    "(TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) +
                    "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and (" + swhere + ") order by ";

                // DDLSupByName sets the sort order, the same way DDLCDOByName does for query 1.
                if (ELeaveSession.DDLSupByName == "1")
                    sSQL += "EMP_NAME,EMP_ALIAS";
                else
                    sSQL += "EMP_ALIAS,EMP_NAME";
            }
            else if (iQueryNo == 3)
                sSQL = "select SEX," + sDept + ",LEAVE_SCHEME from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";

            else if (iQueryNo == 4)
                sSQL = "select EMP_NO,EMP_NAME from EMPLOYEE where ( TERMINATION_DATE is null" +
                    " or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01')" +
                    " and SUPERVISOR_CODE in (" + sDept + "'') order by EMPLOYEE.EMP_NAME";

            else if (iQueryNo == 5)
                sSQL = "select EMAIL_AC_NO,SUPERVISOR_CODE,STIN,EMP_NAME,DEPARTMENT_CODE,MOBILE_PHONE," + sDept + " from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";

            else if (iQueryNo == 6)
                sSQL = "select SEX," + sDept + ",LEAVE_SCHEME from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";

            else if (iQueryNo == 7)
                sSQL = "select SEX,MARITAL_STATUS,CONFIRM_ON_DATE,HIRED_DATE,SUPERVISOR_CODE,NATIONAL_CODE,CHILD_MAX_DAY,TERMINATION_DATE,SUPERVISOR_LIST,SUPERVISOR_LIST2,SUPERVISOR_LIST3," +
                    sDept + " from EMPLOYEE where EMP_NO = '" + sEmpNo.Trim() + "'";

            else if (iQueryNo == 8)
                sSQL = "select SUPERVISOR_CODE from EMPLOYEE where EMP_NO = '" + sEmpNo.Trim() + "'";

            else if (iQueryNo == 9)
                sSQL = "select SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,PAY_GROUP,STIN,STIN2,STIN3,STIN4,STIN5,STIN_2,STIN2_2,STIN3_2,STIN4_2,STIN5_2,STIN_3,STIN2_3,STIN3_3,STIN4_3,STIN5_3 from EMPLOYEE where EMP_NO = '" + sEmpNo.Trim() + "'";

            else if (iQueryNo == 10)
                sSQL = "select STIN_BY,STIN2_BY,STIN3_BY from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";

            else if (iQueryNo == 11)
                sSQL = "select DEPARTMENT_CODE from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";

            else if (iQueryNo == 12)
                sSQL = "select SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3 from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";

            else if (iQueryNo == 13)
                sSQL = "select EMP_ALIAS,EMP_NAME from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";

            else if (iQueryNo == 14)
                sSQL = "select SEX,MARITAL_STATUS,CONFIRM_ON_DATE,HIRED_DATE,SUPERVISOR_CODE,NATIONAL_CODE,CHILD_MAX_DAY,TERMINATION_DATE,SUPERVISOR_LIST,SUPERVISOR_LIST2,SUPERVISOR_LIST3," +
                    "CHANGE_DATE,OLD_LVSCHEME from EMPLOYEE where EMP_NO = '" + sEmpNo.Trim() + "'";

            else if (iQueryNo == 15)
                sSQL = "select [DESC],METHOD,REFFLAG,APY_MSG,FIL,CONFIRM_APPLY,FULL_HALF,CH,BLOCKLVL,BLOCKLVL_FIXED,AUTOAPPR,CC_REQUIRED,HR_ALERT,ADV_ON,"
            + "HIDE_AMPM,PERIOD_APPLY,NATIONALITY,CUSTOM_FLOW_TYPE,CDOON,URGENTDY,MAP_REL,SUPPDOC,PAGE,PH,NO_ALERT,REASON_FLAG,DAY,"
            + "CHILD_LEAVE,CHILD_SELECT,CHILD_YEAR,CHILD_MAX_NO,CHILD_NATIONALITY,CHILD_AGE_METH,CONSUME_ENT,HR_APPR,VAR_BUDGET from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + sEmpNo.Trim() + "'";
            else if (iQueryNo == 16)
                sSQL = "select EMAIL_AC_NO,SUPERVISOR_CODE,STIN,EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 17)
                sSQL = "select EMAIL_AC_NO,MOBILE_PHONE,NEW_IC from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 18)
                sSQL = "select EMAIL_AC_NO,MOBILE_PHONE from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 19)
                sSQL = "select EMP_NO from EMPLOYEE where SUPERVISOR_CODE = '" + sEmpNo + "'";
            else if (iQueryNo == 20)
                sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where EMAIL_AC_NO in ('" + sEmpNo + "')";
            else if (iQueryNo == 21)
                sSQL = "select EMAIL_AC_NO,NEW_IC from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 22)
                sSQL = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 23)
                sSQL = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO in ('" + sEmpNo + "')";
            else if (iQueryNo == 24)
                sSQL = "select EMP_NAME,EMP_ALIAS from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 25)
                sSQL = "select DEPARTMENT_CODE from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 26)
                sSQL = "select * from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 27)
                sSQL = "select EMP_NO,EMP_NAME from EMPLOYEE where EMP_NO = '" + LoginSession.EmpNo + "' order by EMP_NAME";
            else if (iQueryNo == 28)
            {
                // Query 28 lists all active staff with their department, sorted by department and
                // then by name.
                sSQL = "select EMP_NO,EMP_NAME,DEPARTMENT_CODE from EMPLOYEE where ( TERMINATION_DATE is null " +
                    " or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') ";
                sSQL += "order by DEPARTMENT_CODE,EMP_NAME";
            }
            else
            if (iQueryNo == 29)
            {
                // Query 29 keeps the login user and anyone who has the user in SUPERVISOR_CODE,
                // SUPERVISOR_CODE2 or SUPERVISOR_CODE3.
                sSQL = "select EMP_NO,EMP_NAME from EMPLOYEE where ( TERMINATION_DATE is null " +
                      " or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and ";
                sSQL = sSQL + "(EMP_NO = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' " +
                    "or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "') ";
                sSQL += "order by EMP_NAME";
            }
            else
            if (iQueryNo == 30)
                sSQL = "select EMP_NO,EMP_NAME from EMPLOYEE where ( TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                    Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and DEPARTMENT_CODE = '" + 
                    LoginSession.EmpDepartment + "' order by EMP_NAME";
            else
            if (iQueryNo == 31)
                sSQL = "select EMP_NO,EMP_NAME from EMPLOYEE where ( TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                    Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and " +
                    "APPLYSTP in ('" + LoginSession.IsEntry.Replace(",", "','") + "') order by EMP_NAME";
            else
            if (iQueryNo == 32)
            {
                // Query 32 lists every active employee by name, with no further filter.
                sSQL = "select EMP_NO,EMP_NAME from EMPLOYEE where ( TERMINATION_DATE is null " +
                    "or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') ";
                sSQL += "order by EMP_NAME";
            }
            else
            if (iQueryNo == 33)
            {
                // Query 33 returns only the login user's own row, with the supervisor and STIN
                // columns, still subject to the termination cutoff.
                sSQL = "select EMP_NO,EMP_NAME,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3 from EMPLOYEE where ( TERMINATION_DATE is null " +
                        "or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') ";
                sSQL = sSQL + "and EMP_NO = '" + LoginSession.EmpNo + "' ";
                sSQL += "order by EMP_NAME";
            }
            else
            if (iQueryNo == 34)
            {
                // Query 34 returns the same columns as query 33 for every active employee.
                sSQL = "select EMP_NO,EMP_NAME,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3 from EMPLOYEE where ( TERMINATION_DATE is null " +
                        "or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') ";
                sSQL += "order by EMP_NAME";
            }
            else
            if (iQueryNo == 35)
            {
                // Query 35 checks only SUPERVISOR_CODE, so staff who report to the user only
                // through the second or third supervisor column are left out, unlike query 36.
                sSQL = "select EMP_NO,EMP_NAME,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3 from EMPLOYEE where ( TERMINATION_DATE is null " +
                      "or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and ";
                sSQL = sSQL + "(EMP_NO = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + LoginSession.EmpNo + "'";
                sSQL += ") order by EMP_NAME";
            }
            else
            if (iQueryNo == 36)
            {
                // Query 36 uses the same three-column supervisor match as query 29 and adds the
                // second and third STIN column sets.
                sSQL = "select EMP_NO,EMP_NAME,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3 from EMPLOYEE where ( TERMINATION_DATE is null " +
                        "or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and ";
                sSQL = sSQL + "(EMP_NO = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + LoginSession.EmpNo + "'" +
                    " or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "'" +
                    ") order by EMP_NAME";
            }
            else
            if (iQueryNo == 37)
            {
                // Query 37 uses the same filter as query 36 but returns only the supervisor
                // columns.
                sSQL = "select EMP_NO,EMP_NAME,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3 from EMPLOYEE where ( TERMINATION_DATE is null " +
                        "or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and ";
                sSQL = sSQL + "(EMP_NO = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' " +
                         "or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "' " +
                         ") order by EMP_NAME";
            }
            else
            if (iQueryNo == 38)
                sSQL = "select EMAIL_AC_NO,EMP_ALIAS,EMP_NAME from EMPLOYEE where EMP_NO = '" + LoginSession.EmpNo + "'";
            else
            if (iQueryNo == 39)
                sSQL = "select EMP_NO from EMPLOYEE where " + ELeaveSession.TravelSubSql;
            else
            if (iQueryNo == 40)
                sSQL = "select EMP_NO from EMPLOYEE where " + ELeaveSession.NoCcPromptSQL;
            else
            if (iQueryNo == 41)
                sSQL = "select * from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP " + sDept ;
            else
            if (iQueryNo == 42)
                sSQL = "select EMP_NO,EMP_NAME,LEAVE_SCHEME,CONFIRM_ON_DATE from EMPLOYEE where ( TERMINATION_DATE is null" +
                " or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                " AND DEPARTMENT_CODE = '" + sDept + "' " + sEmpNo + " ORDER BY EMP_NAME ";
            else
            if (iQueryNo == 43)
                sSQL = "select EMP_NO,EMP_NAME from EMPLOYEE where ( TERMINATION_DATE is null" +
                " or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                 "ORDER BY EMP_NAME";
            else
            if (iQueryNo == 44)
                sSQL = "select * from EMPLOYEE WHERE EMP_NAME = " + DbConn.ParamSyntax + "EMP  ORDER BY EMP_NAME";
            else
            if (iQueryNo == 45)
                sSQL = "select " + sDept + " from EMPLOYEE where EMP_NO = '" + sEmpNo + "' ";
            else
            if (iQueryNo == 46)
                sSQL = "select EMP_NO,EMP_NAME from EMPLOYEE where ( TERMINATION_DATE is null" +
                " or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                " AND DEPARTMENT_CODE = '" + sDept + "' " + sEmpNo + " ORDER BY EMP_NAME ";

            else
            if (iQueryNo == 47)
                sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS,COMPANY_CODE,LEAVE_SCHEME from EMPLOYEE where ( TERMINATION_DATE is null" +
                 " or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                sDept + sEmpNo + " ORDER BY EMP_NAME ";
            else
            if (iQueryNo == 48)
                sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where ( TERMINATION_DATE is null" +
                     " or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                    sDept + sEmpNo + " ORDER BY EMP_NAME ";


            dt = new DataTable();
            // Only queries 41 and 44 bind a value, under the name ParamSyntax + "EMP", taken from
            // sEmpNo (a name in query 44). All other queries pass null. A query number outside 1
            // to 48 leaves sSQL empty.
            f = DbConn.OpenTable(sSQL, ref dt, iQueryNo == 41 || iQueryNo == 44 ? new Dictionary<string, object> { { DbConn.ParamSyntax + "EMP", sEmpNo } } : null);
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }

        /// <summary>
        /// Returns distinct CODE and DESC pairs of category sMapKey that are linked to the listed
        /// employees through the EMPLOYEE column named by sMapField. sEmpNo must already be a
        /// quoted, comma-separated list such as 'E1','E2'.
        /// </summary>
        public bool OpenTableEmployeeCode(ref DbConnect DbConn, string sEmpNo, string sEmpNoField,
                                string sMapField, string sMapKey, ref DataTable dt, int iQueryNo)
        {
            string sSQL = "";
            // An empty list becomes '' so the SQL reads "in ('')", which is valid syntax and
            // matches no employee.
            if (string.IsNullOrEmpty(sEmpNo)) sEmpNo = "''";

            if (iQueryNo == 1)
                sSQL = "select DISTINCT( CODE.CODE ) , CODE.[DESC] FROM EMPLOYEE,CODE where EMPLOYEE." + sMapField + " = CODE.CODE and CODE.CATEGORY = '" + sMapKey + "' and EMPLOYEE." + sEmpNoField + " in (" + sEmpNo.Trim() + ")";

            dt = new DataTable();
            bool f = DbConn.OpenTable(sSQL, ref dt);
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }

        #endregion

        #region 'Employee & EmpLvtx'

        /// <summary>
        /// Returns the month-12 ANNU balance for the token's year for each direct report of sEmpNo
        /// with Termination_Status 'F', sorted by alias.
        /// </summary>
        public bool OpenTableEmployeeEmpLvtx(ref DbConnect DbConn, string sEmpNo, LoginToken tokenLogin, ref DataTable dt, int iQueryNo)
        {
            string sSQL = "";
            if (iQueryNo == 1)
                sSQL = "select Employee.Emp_Alias, Emp_Lvtx.TxBalance from Employee, Emp_Lvtx where Employee.Emp_No=Emp_Lvtx.EmpCode and Emp_Lvtx.year='" + tokenLogin.Year + "' and Emp_Lvtx.month='12' and Employee.Supervisor_Code='" + sEmpNo + "' and Leave_Code='ANNU' and Employee.Termination_Status='F' order by Employee.Emp_Alias";

            dt = new DataTable();
            bool f = DbConn.OpenTable(sSQL, ref dt);
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }

        #endregion

        #region 'EmpLvtx '

        /// <summary>
        /// Query 1 reads SHIFT_WORKER and STATE. Query 2 reads whichever column
        /// ELeaveSession.LastApprField names, so that setting must be a valid EMPLOYMT column.
        /// </summary>
        public bool OpenTableEmploymt(ref DbConnect DbConn, string sEmpNo, ref DataTable dt, int iQueryNo)
        {
            string sSQL = "";

            if (iQueryNo == 1)
                sSQL = "select SHIFT_WORKER,STATE from EMPLOYMT where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 2)
                sSQL = "select " + ELeaveSession.LastApprField + " from EMPLOYMT where EMP_NO = '" + sEmpNo + "'";

            dt = new DataTable();
            bool f = DbConn.OpenTable(sSQL, ref dt);
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }

        /// <summary>
        /// Queries 1 and 2 read the month-12 row, so they return year-end totals. Queries 3 and 4
        /// fix the leave code to SICK or HOSP and append sLeaveCode as extra SQL, for example a
        /// month condition. Queries 5 and 6 build the same statement: every month of the year, in
        /// month order.
        /// </summary>
        public bool OpenTableEmpLvtx(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveCode, ref DataTable dt, int iQueryNo)
        {
            string sSQL = "";
            if (iQueryNo == 1)
                sSQL = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '"
                + sEmpNo.Trim() + "' and LEAVE_CODE = '" + sLeaveCode.Trim() + "' and YEAR = '" + sYear + "' and MONTH = '12'";

            else if (iQueryNo == 2)
                sSQL = "select TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '" + sEmpNo + "' and LEAVE_CODE = '" + sLeaveCode + "' and YEAR = '" + sYear + "' and MONTH = '12'";

            else if (iQueryNo == 3)
                sSQL = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '"
                   + sEmpNo.Trim() + "' and LEAVE_CODE = 'SICK' and YEAR = '" + sYear + "' " + sLeaveCode;

            else if (iQueryNo == 4)
                sSQL = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '"
                   + sEmpNo.Trim() + "' and LEAVE_CODE = 'HOSP' and YEAR = '" + sYear + "' " + sLeaveCode;

            else if (iQueryNo == 5)
                sSQL = "select * from EMP_LVTX where EMPCODE = '" + sEmpNo.Trim() + "'" + 
                    " and LEAVE_CODE = '" + sLeaveCode.Trim() + "' and YEAR = '" + sYear + "' order by [month]";

            else if (iQueryNo == 6)
                sSQL = "select * from EMP_LVTX where EMPCODE = '" + sEmpNo.Trim() + "'" +
                   " and LEAVE_CODE = '" + sLeaveCode.Trim() + "' and YEAR = '" + sYear + "' order by [month]";
            dt = new DataTable();
            bool f = DbConn.OpenTable(sSQL, ref dt);
            if (!f)
                ErrMsg = DbConn.ErrMsg;
            return f;
        }
        #endregion
    }
}

/*
 * Reads and writes employee calendar rows in EMP_CLD through a caller-supplied DbConnect, always
 * passing values as named parameters built with the connection's ParamSyntax prefix. Insert and
 * Update write single rows, Open loads a filtered and optionally sorted set into a named table on
 * the connection, and GetWorkingDays loads per-employee day totals. Open and GetWorkingDays also
 * read LoginSession, so what they return depends on who is logged in. Every method returns true or
 * false and, on a database failure, copies the connection's message into ErrMsg, which is
 * overwritten only on failure.
 */
using System;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    public class EmpCalendarAdapter
    {
        /// <summary>
        /// Starts empty and is only replaced when an operation fails, so after a success it still
        /// holds the message from any earlier failure.
        /// </summary>
        private string sErrMsg = string.Empty;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmEmpCalendar"></param>
        /// <returns>true/false</returns>
        public bool Insert(ref DbConnect dbConn, bool bWithTrans, EmpCalendarItem itmEmpCalendar)
        {
            // Every column is always sent, so an empty or null property on the item goes to the
            // database as given rather than being left out.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();

            #region query String
            dicParam.Add("EMP_NO", itmEmpCalendar.EmpNo);
            // An empty Date is sent as null rather than as an empty string.
            if (!string.IsNullOrEmpty(itmEmpCalendar.Date)) dicParam.Add("DATE", itmEmpCalendar.Date); else dicParam.Add("DATE", null);
            dicParam.Add("WORKCODE", itmEmpCalendar.WorkCode);
            dicParam.Add("SHIFT", itmEmpCalendar.Shift);
            dicParam.Add("GROUP_CODE", itmEmpCalendar.GroupCode);
            dicParam.Add("STATUS", itmEmpCalendar.Status);
            dicParam.Add("SUP1", itmEmpCalendar.Sup1);
            // Column order in the text must match the parameter names added above; each
            // placeholder is ParamSyntax followed by the dictionary key.
            string sSQLInsert = "insert into EMP_CLD (EMP_NO, DATE, WORKCODE, SHIFT, GROUP_CODE, STATUS, SUP1) values (";
            sSQLInsert += dbConn.ParamSyntax + "EMP_NO,";
            sSQLInsert += dbConn.ParamSyntax + "DATE,";
            sSQLInsert += dbConn.ParamSyntax + "WORKCODE,";
            sSQLInsert += dbConn.ParamSyntax + "SHIFT,";
            sSQLInsert += dbConn.ParamSyntax + "GROUP_CODE,";
            sSQLInsert += dbConn.ParamSyntax + "STATUS,";
            sSQLInsert += dbConn.ParamSyntax + "SUP1";
            sSQLInsert += ")";

            #endregion

            // The caller's bWithTrans flag decides whether this runs inside the connection's
            // transaction.
            bool isSuccess = dbConn.ExecuteNonQuery(sSQLInsert, bWithTrans, dicParam);
            if (!isSuccess) ErrMsg = dbConn.ErrMsg;
            return isSuccess;
        }

        /// <summary>
        /// Changes only SHIFT and GROUP_CODE of the row identified by EmpNo and Date; no other
        /// column of the item is written.
        /// </summary>
        public bool Update(ref DbConnect dbConn, bool bWithTrans, EmpCalendarItem itmEmpCalendar)
        {

            // Without both key values no statement runs and false is returned with ErrMsg left
            // unchanged, so the caller cannot tell this case from a database failure by ErrMsg
            // alone.
            if (!string.IsNullOrEmpty(itmEmpCalendar.EmpNo) && !string.IsNullOrEmpty(itmEmpCalendar.Date))
            {
                Dictionary<string, object> dicParam = new Dictionary<string, object>();
                dicParam.Add("SHIFT", itmEmpCalendar.Shift);
                dicParam.Add("GROUP_CODE", itmEmpCalendar.GroupCode);
                #region Where Clause
                dicParam.Add("EMP_NO", itmEmpCalendar.EmpNo);
                dicParam.Add("DATE", itmEmpCalendar.Date);
                #endregion
                string sSQLUpdate = "update EMP_CLD set SHIFT=" + dbConn.ParamSyntax + "SHIFT, GROUP_CODE=" + dbConn.ParamSyntax + "GROUP_CODE";
                sSQLUpdate += " where EMP_NO=" + dbConn.ParamSyntax + "EMP_NO and DATE=" + dbConn.ParamSyntax + "DATE";

                bool isSuccess = dbConn.ExecuteNonQuery(sSQLUpdate, bWithTrans, dicParam);
                if (!isSuccess) ErrMsg = dbConn.ErrMsg;
                return isSuccess;
            }
            return false;
        }

        /// <summary>
        /// Numbering starts at 1, so a Parameter whose OrderBy is never set holds 0, matches
        /// neither value, and Open then adds no ORDER BY.
        /// </summary>
        public enum OrderBy
        {
            Date = 1,
            EmpNo_Date
        }



        /// <summary>
        /// Query Parameter
        /// </summary>
        public class Query
        {
            public string EmpNo = string.Empty;
            public string Date = string.Empty;
            public string Groupcode = string.Empty;
            public string Shift = string.Empty;
            /// <summary>
            /// Comma-separated list of employee numbers; Open splits it on commas without trimming,
            /// so "A1, A2" looks for " A2" with a leading space.
            /// </summary>
            public string InEmpNo = string.Empty;
            /// <summary>
            /// Inclusive lower and upper bounds on DATE; each applies on its own when set.
            /// </summary>
            public string geDate = string.Empty;
            public string leDate = string.Empty;
        }

        /// <summary>
        /// Environment Parameter
        /// </summary>
        public class Parameter
        {
            public int SelectField = 0;
            /// <summary>
            /// Chooses the sort order Open appends; see the enum for what the default value does.
            /// </summary>
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        /// <summary>
        /// Builds one SELECT on EMP_CLD from the non-empty Query fields and loads the result into
        /// sTableName on the connection. The base condition "DATE is not null" lets every filter
        /// begin with " and ". Explicit employee filters take priority; only when neither is given
        /// does the login scope decide which employees are visible.
        /// </summary>
        public bool Open(ref DbConnect dbConn, bool bWithTrans, string sTableName, Parameter param)
        {
            #region query string

            string sSQLFields = "*";
            string queryString = string.Empty;
            string orderByString = string.Empty;
            Dictionary<string, object> dicParam = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(param.Query.InEmpNo))
            {
                // For "A1,A2" this adds parameters EMP_NO_0 and EMP_NO_1 and the text " and EMP_NO
                // in (" + prefix + "EMP_NO_0," + prefix + "EMP_NO_1) ".
                string[] empNoList = param.Query.InEmpNo.Split(',');
                queryString += " and EMP_NO in (";
                for (int i = 0; i < empNoList.Length; i++)
                {
                    dicParam.Add("EMP_NO_" + i, empNoList[i]);
                    queryString += dbConn.ParamSyntax + "EMP_NO_" + i;
                    if (i != empNoList.Length - 1) queryString += ",";
                }
                queryString += ") ";
            }
            if (!string.IsNullOrEmpty(param.Query.EmpNo)) { dicParam.Add("EMP_NO", param.Query.EmpNo); queryString += " and EMP_NO = " + dbConn.ParamSyntax + "EMP_NO"; }

            // Login scoping applies only when the caller gave no employee filter; if it did, no
            // access restriction is added here.
            if (string.IsNullOrEmpty(param.Query.EmpNo) && string.IsNullOrEmpty(param.Query.InEmpNo))
            {
                if (LoginSession.EAttendanceAccess == "sup")
                {
                    dicParam.Add("LOGIN_EMP_NO", LoginSession.EmpNo);
                    // Limits rows to the logged-in employee plus every employee in OT_GRP_EMP who
                    // lists that employee as SUP1 through SUP4; the same parameter is reused in
                    // all five places.
                    queryString += " and EMP_NO in (select EMP_NO from OT_GRP_EMP where EMP_NO = " + dbConn.ParamSyntax + "LOGIN_EMP_NO or SUP1 = " + dbConn.ParamSyntax + "LOGIN_EMP_NO or SUP2 = " + dbConn.ParamSyntax + "LOGIN_EMP_NO or SUP3 = " + dbConn.ParamSyntax + "LOGIN_EMP_NO or SUP4 = " + dbConn.ParamSyntax + "LOGIN_EMP_NO)";
                }
                else if (LoginSession.EAttendanceAccess == "emp")
                {

                    // When the token is "1" the empty branch adds no filter, so an "emp" login
                    // sees every employee's calendar; otherwise it sees only its own rows.
                    if (eAttendanceUtil.GetTokenValue("CalShowAll") == "1")
                    {
                    }
                    else
                    {
                        dicParam.Add("LOGIN_EMP_NO", LoginSession.EmpNo);
                        queryString += " and EMP_NO =" + dbConn.ParamSyntax + "LOGIN_EMP_NO";
                    }
                }
                else if (LoginSession.Module == "entry")
                {
                    // The token text is inserted into the SQL directly, not as a parameter, after
                    // dropping its first four characters; a token shorter than four characters
                    // makes Substring throw. When the token is empty no filter is added.
                    if (!string.IsNullOrEmpty(eAttendanceUtil.GetTokenValue("QueryStr"))) queryString += " and EMP_NO in (select EMP_NO from EMPLOYEE where " + eAttendanceUtil.GetTokenValue("QueryStr").Substring(4) + ")";
                }
            }

            // Date, geDate and leDate may all be set at once and are combined with AND.
            if (!string.IsNullOrEmpty(param.Query.Date)) { dicParam.Add("DATE", param.Query.Date); queryString += " and [DATE] =" + dbConn.ParamSyntax + "DATE"; }
            if (!string.IsNullOrEmpty(param.Query.geDate)) { dicParam.Add("START_DATE", param.Query.geDate); queryString += " and [DATE] >=" + dbConn.ParamSyntax + "START_DATE"; }
            if (!string.IsNullOrEmpty(param.Query.leDate)) { dicParam.Add("END_DATE", param.Query.leDate); queryString += " and [DATE] <=" + dbConn.ParamSyntax + "END_DATE"; }
            if (!string.IsNullOrEmpty(param.Query.Groupcode)) { dicParam.Add("GROUP_CODE", param.Query.Groupcode); queryString += " and GROUP_CODE = " + dbConn.ParamSyntax + "GROUP_CODE"; }
            if (!string.IsNullOrEmpty(param.Query.Shift)) { dicParam.Add("SHIFT", param.Query.Shift); queryString += " and SHIFT = " + dbConn.ParamSyntax + "SHIFT"; }
            // At most one of these matches; an OrderBy of 0 leaves the result unsorted.
            if (param.OrderBy == OrderBy.Date) orderByString = " Order by [DATE]";
            if (param.OrderBy == OrderBy.EmpNo_Date) orderByString = " Order by EMP_NO,[DATE]";


            string sSQLSelect = "select " + sSQLFields + " from EMP_CLD where DATE is not null" + queryString + orderByString;
            #endregion
            bool isSuccess = dbConn.OpenTable(sSQLSelect, bWithTrans, sTableName, dicParam);
            // Unlike the other methods, the failure message also carries the full SQL text that
            // was run.
            if (!isSuccess) ErrMsg = dbConn.ErrMsg + sSQLSelect;
            return isSuccess;
        }

        /// <summary>
        /// Loads one row per employee and department with the summed working days, name and
        /// department description into sTableName. It always runs outside a transaction. Filters in
        /// sQuery act on the inner calendar query; filters in sQuery1 act on the outer joined
        /// query.
        /// </summary>
        public bool GetWorkingDays(ref DbConnect dbConn, string sTableName, string sStartDate, string sEndDate, string sEmpNo, string sEmpName, string sDept)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            string sSQLSelect = string.Empty;
            string sQuery = string.Empty;
            string sQuery1 = string.Empty;
            string sQuery2 = string.Empty;

            // Department descriptions are looked up in CODE under this category, which is "DEP"
            // unless the login session supplies its own key.
            string sMapKey = "DEP";
            if (!string.IsNullOrEmpty(LoginSession.DeptMapKey)) sMapKey = LoginSession.DeptMapKey;


            // Each bound is optional and inclusive; both lead with " and " because they follow the
            // fixed inner WHERE conditions.
            if (!string.IsNullOrEmpty(sStartDate) || !string.IsNullOrEmpty(sEndDate))
            {
                if (!string.IsNullOrEmpty(sStartDate))
                {
                    sQuery += " and ";
                    dicParam.Add("STARTDATE", sStartDate);
                    sQuery += " [DATE] >= " + dbConn.ParamSyntax + "STARTDATE ";
                }
                if (!string.IsNullOrEmpty(sEndDate))
                {
                    sQuery += " and ";
                    dicParam.Add("ENDDATE", sEndDate);
                    sQuery += " [DATE] <= " + dbConn.ParamSyntax + "ENDDATE";
                    sQuery += sQuery2.Length > 0 ? " and " : "";
                }
            }

            // A single value becomes an equality test on E.EMP_NO; two or more become an IN list
            // with parameters EMP_NO_0, EMP_NO_1 and so on.
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                sQuery += " and ";
                string[] empNoList = sEmpNo.Split(',');
                // A non-empty string always splits into at least one element, so this branch means
                // exactly one employee number.
                if (empNoList.Length <= 1)
                {
                    dicParam.Add("EMPNO", sEmpNo);
                    sQuery += " E.EMP_NO = " + dbConn.ParamSyntax + "EMPNO";
                }
                else
                {
                    sQuery += "E.EMP_NO in (";

                    for (int i = 0; i < empNoList.Length; i++)
                    {
                        dicParam.Add("EMP_NO_" + i, empNoList[i]);
                        sQuery += dbConn.ParamSyntax + "EMP_NO_" + i;
                        if (i != empNoList.Length - 1) sQuery += ",";
                    }
                    sQuery += ") ";
                }
            }

            // Name and department filters go into sQuery1 because they test O.EMP_NAME and T.DEPT,
            // which exist only in the outer query.
            if (!string.IsNullOrEmpty(sEmpName))
            {
                sQuery1 += " and ";
                string[] empNameList = sEmpName.Split(',');
                if (empNameList.Length <= 1)
                {
                    dicParam.Add("EMPNAME", sEmpName);
                    sQuery1 += " O.EMP_NAME = " + dbConn.ParamSyntax + "EMPNAME";
                }
                else
                {
                    sQuery1 += "O.EMP_NAME in (";

                    for (int i = 0; i < empNameList.Length; i++)
                    {
                        dicParam.Add("EMP_NAME" + i, empNameList[i]);
                        sQuery1 += dbConn.ParamSyntax + "EMP_NAME" + i;
                        if (i != empNameList.Length - 1) sQuery1 += ",";
                    }
                    sQuery1 += ") ";
                }
            }

            // Same single-value or list handling as the employee filters, using parameter names
            // DEPT or DEPT0, DEPT1 and so on.
            if (!string.IsNullOrEmpty(sDept))
            {
                sQuery1 += " and ";
                string[] deptList = sDept.Split(',');
                if (deptList.Length <= 1)
                {
                    dicParam.Add("DEPT", sDept);
                    sQuery1 += " T.DEPT = " + dbConn.ParamSyntax + "DEPT";
                }
                else
                {
                    sQuery1 += "T.DEPT in (";

                    for (int i = 0; i < deptList.Length; i++)
                    {
                        dicParam.Add("DEPT" + i, deptList[i]);
                        sQuery1 += dbConn.ParamSyntax + "DEPT" + i;
                        if (i != deptList.Length - 1) sQuery1 += ",";
                    }
                    sQuery1 += ") ";
                }
            }

            // First day of the login month, built as "Y-M-01" from LoginSession.Year and Month,
            // for example "Y-3-01" when Month is "3"; the month is not zero-padded here.
            dicParam.Add("TERM_START", LoginSession.Year + "-" + LoginSession.Month + "-01");
            dicParam.Add("MAPKEY", sMapKey);

            sSQLSelect = "select sum(WORKDAYS) WORK_DAYS ,T.EMP_NO ,O.EMP_NAME, T.DEPT,C.[DESC] from ";
            // Each calendar day scores 1 for WORKCODE 'F', 0.5 for 'H' and 0 otherwise; three 'F'
            // days and two 'H' days sum to 4.
            sSQLSelect += "(select [DATE], case WORKCODE WHEN 'F' then 1 when 'H' then 0.5 else 0 end WORKDAYS , E.EMP_NO,O.DEPT FROM EMP_CLD E ";
            // Only days that have a matching OT_TRANS row for the same employee and date, a
            // non-empty SHIFT and a WORKCODE other than 'O' are counted. The GROUP BY collapses
            // repeated rows for the same day, employee and department, so several OT_TRANS rows
            // for one day add the day only once.
            sSQLSelect += " left join OT_TRANS O on O.EMP_NO=E.EMP_NO and O.CDATE=E.[DATE] where  WORKCODE<>'O' and  E.EMP_NO =O.EMP_NO and (E.SHIFT<>'' and E.SHIFT is not null) and E.[DATE]=O.CDATE " + sQuery + " GROUP BY [DATE],WORKDAYS,E.EMP_NO,O.DEPT ) as T ,OT_GRP_EMP O,CODE C,EMPLOYEE E WHERE ";
            // Employees with no termination date are always included; a terminated employee is
            // included only if termination falls on or after TERM_START, and then only for days up
            // to the termination date.
            sSQLSelect += " O.EMP_NO=T.EMP_NO and (E.TERMINATION_DATE is null or (E.TERMINATION_DATE>=" + dbConn.ParamSyntax + "TERM_START and T.[DATE]<=E.TERMINATION_DATE)) and T.EMP_NO=E.EMP_NO ";
            sSQLSelect += " and C.CODE=T.DEPT and C.CATEGORY=" + dbConn.ParamSyntax + "MAPKEY ";
            // A single space keeps the following " group by" separated when no name or department
            // filter was given.
            sSQLSelect += sQuery1.Length > 0 ? sQuery1 : " ";
            sSQLSelect += " group by T.EMP_NO,T.DEPT, C.[DESC],O.EMP_NAME";

            bool isSuccess = dbConn.OpenTable(sSQLSelect, false, sTableName, dicParam);
            if (!isSuccess) ErrMsg = dbConn.ErrMsg;

            return isSuccess;
        }
    }
}

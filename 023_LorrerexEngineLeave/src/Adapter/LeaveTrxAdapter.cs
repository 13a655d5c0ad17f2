/*
 * Builds and runs SQL against the LEAV_TRX table from a Parameter object: Open selects rows,
 * Insert adds one, Update changes one row found by AUTOINC or ID, and Delete removes matching
 * rows. Each public method builds its filter or column list through GenerateQuery, which walks the
 * Query fields. Each field either goes to the inherited GetQueryToGenerate, which also collects
 * named values into the shared dictionary, or is appended as literal text. Open also calls
 * GenerateJoinQuery to add INNER JOINs to EMPLOYEE and EMPLEAVE, including supervisor visibility
 * groups read from a token. Methods without a connection argument open the inherited DbConn with
 * OpenDB and close it on every exit, while the Open overload taking a DbConnect leaves that to its
 * caller; failures return false with a coded message in ErrMsg.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave;
using System.Collections.Generic;

namespace Lorrerex.Engine.Leave.Adapter
{
    /// <summary>
    /// <para>This Class Handles LEAV_TRX Query Functions for OPEN, INSERT, UPDATE, and DELETE Methods</para>
    /// </summary>
    public class LeaveTrxAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name used in every statement and in error texts, and used as the alias when a
        /// Union prefix is applied.
        /// </summary>
        private string sTable = "LEAV_TRX";
        /// <summary>
        /// Join switch for InnerJoin.Employee and InnerJoin.Empleave. Only Selected (value 1, also
        /// named leav_trx) adds a join, and a new TableEmployee or TableEmpleave starts at
        /// unSelected (0).
        /// </summary>
        public enum Table
        {
            unSelected,Selected,
            leav_trx = Selected
        }
        /// <summary>
        /// Picks the select list in Open. All is 0, so a new Parameter returns LEAV_TRX.*;
        /// CheckCovered has no case in the switch and also gives LEAV_TRX.*.
        /// </summary>
        public enum Field
        {
            All,EMPNO,sumDayHour,DateDayHourAmpm,DayHourAmpmLvCode,CalendarView,CheckCovered,StaffOnLeave
        }
        /// <summary>
        /// Sort choice for Open. Numbering starts at 1, so an unset Parameter.OrderBy (0) matches
        /// no member and the query gets no ORDER BY; DATE_ASC is the same value as Date.
        /// </summary>
        public enum OrderBy
        {
            EmpNo = 1,Date,dDate,CalendarOrder,DateEmpName,
            DATE_ASC = Date
        }
        

        public LeaveTrxAdapter()
        {
        }

        /// <summary>
        /// Filters and values for LEAV_TRX itself. A zero int or empty string means not set; the
        /// ge, le and in fields and DayHour act only on reads and deletes, and AutoInc filters
        /// reads and picks the row for Update.
        /// </summary>
        public class Query
        {
            public int AutoInc= 0;
            public int Id = 0;
            public string EmpNo= string.Empty;
            public string LeaveCode = string.Empty;
            /// <summary>
            /// Several codes joined by the three characters ',' (for example X','Y), which becomes
            /// LEAVE_CODE in ('X','Y').
            /// </summary>
            public string inLeaveCode = string.Empty;
            public string Approved = string.Empty;
            public string Date = string.Empty;
            public string geDate = string.Empty;
            public string leDate = string.Empty;
            public string HrRecommend = string.Empty;
            public string UseToken= string.Empty;
            public string Union = string.Empty;
            /// <summary>
            /// Only the exact value GZero has an effect: reads then keep only rows with DAY or HOUR
            /// above zero.
            /// </summary>
            public string DayHour = string.Empty;
            /// <summary>
            /// Must be set whenever UseToken is, because those branches read its members without a
            /// null check; it also supplies the column name for the ECalDeptField join filter.
            /// </summary>
            public Class.TokenItem itmToken = null;
            public int Year = 0;
            public int geYear = 0;
            public int leYear = 0;
            public int Month = 0;
            public int geMonth = 0;
            public int leMonth = 0;
        }
        /// <summary>
        /// Whole request for one call. Query and InnerJoin are created with the object, so callers
        /// set their members directly without allocating them.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public Query Query = new Query();
            public InnerJoin InnerJoin = new InnerJoin();
        }

        /// <summary>
        /// <para>Used to Set Table, Query, and Inner Join Parameters</para>
        /// <para>Table Can Select Values : Employee, Empleave </para>
        /// <para>Query Can Select Values : EmpNo, CostCenterCode, DepartmentCode, </para>
        /// <para>                          SectionCode, DivisionCode, geTerminationDate.</para>
        /// </summary>
        public class InnerJoin
        {
           
            public TableEmployee Employee = new TableEmployee();
            public TableEmpleave Empleave = new TableEmpleave();
        }
        public class TableEmployee
        {
            public Table Table;
            public JoinEmployee Query = new JoinEmployee();
        }
        /// <summary>
        /// Conditions for the EMPLOYEE join. EmpNo is a switch, not a value: only the text EMPCODE
        /// adds the key condition. SqlQuery is appended verbatim, inApplyStp uses the same ',' list
        /// form as Query.inLeaveCode, and Union is a prefix put before the EMPLOYEE table name.
        /// </summary>
        public class JoinEmployee
        {
            public string EmpNo = string.Empty;
            public string CostCenterCode = string.Empty;
            public string DepartmentCode = string.Empty;
            public string SectionCode = string.Empty;
            public string DivisionCode = string.Empty;
            public string geTerminationDate = string.Empty;
            public string SqlQuery = string.Empty;
            public string ECalDeptField = string.Empty;
            /// <summary>
            /// Separator-coded list that GenerateJoinQuery rewrites in place when UseToken is SUP.
            /// </summary>
            public string SupRel = string.Empty;
            public string inApplyStp = string.Empty;
            public string Union = string.Empty;
        }
        public class TableEmpleave
        {
            public Table Table;
            public JoinEmpleave Query = new JoinEmpleave();
        }
        /// <summary>
        /// Conditions for the EMPLEAVE join. ID and EmpNo are switches naming the join key, and
        /// Approved, Authorised and CancelFlag accept keywords handled in GenerateJoinQuery.
        /// CheckSup acts only together with LoginEmpNo.
        /// </summary>
        public class JoinEmpleave
        {
            public string ID = string.Empty;
            public string EmpNo = string.Empty;
            public string HrRecommend = string.Empty;
            public string Authoriser = string.Empty;
            public string Authorised = string.Empty;
            public string Approved = string.Empty;
            public string CheckSup = string.Empty;
            public string inSup = string.Empty;
            public string LoginEmpNo = string.Empty;
            public string geDate = string.Empty;
            public string CancelFlag = string.Empty;
            public string SupervisorCode = string.Empty;
        }

        /// <summary>
        /// Used to Select Single or Multiple Records.
        /// </summary>
        /// <param name="dtLeavTrx">Query returned DataTable</param>
        /// <param name="prmLeavTrx">Required Parameter</param>
        public bool Open(ref DataTable dtLeavTrx, Parameter prmLeavTrx)
        {
            // Opens the inherited DbConn that the overload below runs on; both branches close it
            // again before returning.
            OpenDB();
            // dtLeavTrx is the DataTable name inside DbConn.dbDataSet that the overload fills and
            // the merge then reads.
            if (!Open(ref DbConn, "dtLeavTrx", prmLeavTrx))
            {
                CloseDB();
                return false;
            }
            else
            {
                // Into the caller's table, as the leave-header adapter does, so a bound data set shows the days.
                dtLeavTrx.Merge(DbConn.dbDataSet.Tables["dtLeavTrx"]);
                CloseDB();

                return true;
            }
        }
        /// <summary>
        /// Used to Select Single or Multiple Records.
        /// </summary>
        /// <param name="CrossDbConn">DbConnection Reference</param>
        /// <param name="sTableName">returned Table Name</param>
        /// <param name="prmLeavTrx">Required Parameter</param>
        public bool Open(ref DbConnect CrossDbConn, string sTableName,Parameter prmLeavTrx)
        {
            // Never opens or closes CrossDbConn, so a caller can run this on a connection it
            // already holds and read sTableName from that connection's data set afterwards.
            try
            {
                // Named values collected by both GenerateQuery and GenerateJoinQuery, passed
                // together to OpenTable.
                Dictionary<string, object> dnSqlParam = new Dictionary<string, object>();
                string sCondSql = "";
                string sSqlCmd = "";
                string sFromCmd = "";
                //********* GENERATE WHERE *********
                if (!GenerateQuery(CrossDbConn, prmLeavTrx, "OPEN", ref sSqlCmd, ref sCondSql, ref dnSqlParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpLeavTrx0142";
                    return false;
                }
                // Only the condition text becomes the WHERE clause. With no filter set, no WHERE
                // is added and every row qualifies.
                if (sCondSql.Trim() != "") sCondSql = " WHERE " + sCondSql + " ";

                //********* GENERATE INNER JOIN *********
                if (!GenerateJoinQuery(CrossDbConn, prmLeavTrx, ref sFromCmd, ref dnSqlParam))
                {
                    ErrMsg = "error : Generate Join Query Open " + sTable + ".#AdpLeavTrx0152";
                    return false;
                }

                //********* DETERMINE RETURN QUERY FIELD ********* 
                string sField = sTable + ".*";
                // CalendarView and StaffOnLeave name EMPLOYEE or EMPLEAVE columns, so the matching
                // joins must be selected. sumDayHour returns a single aggregate row.
                if (prmLeavTrx.Field != Field.All)
                {
                    switch (prmLeavTrx.Field)
                    {
                        case Field.EMPNO:
                            sField = "EMPCODE";
                            break;
                        case Field.sumDayHour:
                            sField = "sum(DAY) as DAYS, sum(HOUR) as HOUR";
                            break;
                        case Field.DateDayHourAmpm:
                            sField = "DATE,DAY,HOUR,AM_PM";
                            break;
                        case Field.DayHourAmpmLvCode:
                            sField = "LEAV_TRX.ID,LEAV_TRX.DAY,LEAV_TRX.HOUR,LEAV_TRX.AM_PM,LEAV_TRX.LEAVE_CODE";
                            break;
                        case Field.CalendarView:
                            sField = "EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE";
                            break;
                        case Field.StaffOnLeave:
                            sField = "[DATE] as Date,EMP_NAME as Name,LEAV_TRX.LEAVE_CODE as Leave, LEAV_TRX.DAY as Day, AM_PM as AmPm,EMPLEAVE.SEND_DATE AS [Applied On], EMPLEAVE.APPROVED_DATE AS [Approved On]";
                            break;
                    }
                }

                //********* DETERMINE TABLE FIELD ORDER ********* 
                string sOrder = "  ";
                // CalendarOrder and DateEmpName also sort on employee columns and so need the
                // EMPLOYEE join.
                if (prmLeavTrx.OrderBy == OrderBy.EmpNo)
                    sOrder = " order by LEAV_TRX.EmpCode "; 
                else if (prmLeavTrx.OrderBy == OrderBy.Date)
                    sOrder = " order by LEAV_TRX.[DATE] ";
                else if (prmLeavTrx.OrderBy == OrderBy.dDate)
                    sOrder = " order by LEAV_TRX.[DATE] desc ";
                else if (prmLeavTrx.OrderBy == OrderBy.CalendarOrder)
                    sOrder = " order by LEAV_TRX.[DATE],EMP_ALIAS,EMP_NAME";
                else if (prmLeavTrx.OrderBy == OrderBy.DateEmpName)
                    sOrder = " order by LEAV_TRX.[DATE],EMP_NAME";

                string sFromTable = sTable;
                // The Union prefix goes in front of the table name and the result is aliased back
                // to LEAV_TRX, so every LEAV_TRX.column reference still resolves; for example
                // prefix p. gives p.LEAV_TRX LEAV_TRX.
                if (!string.IsNullOrEmpty(prmLeavTrx.Query.Union))
                    sFromTable = prmLeavTrx.Query.Union + sTable + " " + sTable;

                string sqlCmd = "select {0} from {1} {2} {3} {4}";
                // For example, Field.EMPNO, OrderBy.Date and Query.EmpNo set give select EMPCODE
                // from LEAV_TRX, then any join text, then the WHERE built from the EMPCODE filter,
                // then order by LEAV_TRX.[DATE].
                sqlCmd = string.Format(sqlCmd, sField, sFromTable, sFromCmd, sCondSql, sOrder);
                bool blnRtn = CrossDbConn.OpenTable(sqlCmd, sTableName,dnSqlParam);
                // Each ErrMsg code, such as #AdpLeavTrx0211, tells which step failed.
                if (!blnRtn) ErrMsg = "error : " + CrossDbConn.ErrMsg + ".#AdpLeavTrx0211";
                
                return blnRtn;
            }
            catch (Exception Excep)
            {
                // Exceptions raised while building the select or inside OpenTable end here.
                // CrossDbConn is not closed because it belongs to the caller.
                ErrMsg = "error : " + Excep.Message + ".#AdpLeavTrx0219";
                return false;
            }
        }
        /// <summary>
        /// Used to Insert Record
        /// </summary>
        /// <param name="prmLeavTrx">Required Parameter</param>
        public bool Insert(Parameter prmLeavTrx)
        {
            try
            {
                // Opens DbConn. Every exit below closes it, including the catch.
                OpenDB();

                //********* GENERATE QUERY ********* 
                Dictionary<string, object> dnSqlParam = new Dictionary<string, object>();
                string sSqlField = "";
                string sSqlValue = "";
                // With INSERT, the sViewTable output becomes the column list and the sQuery output
                // becomes the value list. Range, in-list, AutoInc and DayHour fields are skipped
                // for INSERT, so only Id, EmpNo, LeaveCode, Approved, Date, HrRecommend, Year and
                // Month can be written.
                if (!GenerateQuery(DbConn, prmLeavTrx, "INSERT", ref sSqlField, ref sSqlValue, ref dnSqlParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpLeavTrx0239";
                    CloseDB();
                    return false;
                }
                // Each list is wrapped in parentheses only when it is non-empty, so at least one
                // field must be set to form a complete statement.
                if (sSqlField != "") sSqlField = " ( " + sSqlField + " ) ";
                if (sSqlValue != "") sSqlValue = " ( " + sSqlValue + " ) ";

                string sqlCmd = "INSERT INTO {0} {1} VALUES {2}";
                sqlCmd = string.Format(sqlCmd,sTable, sSqlField, sSqlValue);
                // dnSqlParam carries the values collected by GenerateQuery alongside the statement
                // text.
                bool blnRtn = DbConn.ExecuteNonQuery(sqlCmd, false, dnSqlParam);
                if (!blnRtn) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeavTrx0256";

                CloseDB();

                return blnRtn;
            }
            catch (Exception Excep)
            {
                ErrMsg = "error : " + Excep.Message + ".#AdpLeavTrx0264";
                CloseDB();

                return false;
            }
        }

        /// <summary>
        /// Used to Update Particular primary filed Records
        /// </summary>
        /// <param name="prmLeavTrx">Required Parameter</param>
        public bool Update(Parameter prmLeavTrx)
        {
            try
            {
                OpenDB();

                Dictionary<string, object> dnSqlParam = new Dictionary<string, object>();
                string sCondSql = "";
                // GenerateQuery gets sCondSql in its sViewTable slot and sSqlField in its sQuery
                // slot, so the UPDATE fragment built for each set field arrives in sSqlField and
                // becomes the SET list.
                string sSqlField = "";
                string sSqlWhere = "";
                string sSqlCmd = "";
                //********* GENERATE QUERY  *********
                if (!GenerateQuery(DbConn, prmLeavTrx, "UPDATE", ref sCondSql, ref sSqlField, ref dnSqlParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpLeavTrx0285";
                    CloseDB();
                    return false;
                }

                //********* ALLOW QUERY **********
                bool blnRtn = true;

                //********* GENERATE WHERE **********
                if (prmLeavTrx.Query.AutoInc != 0 && sSqlField != "") 
                    sSqlWhere = " WHERE AUTOINC=" + prmLeavTrx.Query.AutoInc.ToString();
                else if(prmLeavTrx.Query.Id != 0 && sSqlField != "")
                    sSqlWhere = " WHERE ID=" + prmLeavTrx.Query.Id.ToString();

                // AutoInc takes precedence over Id when both are set, and the key is written into
                // the WHERE as a number; for example AutoInc 42 gives WHERE AUTOINC=42. If neither
                // key is set, or no field produced a SET fragment, nothing runs and the method
                // still returns true.
                if (sSqlWhere != "")
                {
                    sSqlField = " " + sSqlField + " ";
                    sSqlCmd = "UPDATE {0} SET {1} {2}";
                    sSqlCmd = string.Format(sSqlCmd,sTable, sSqlField, sSqlWhere);
                    blnRtn = DbConn.ExecuteNonQuery(sSqlCmd, false, dnSqlParam);
                    if (!blnRtn) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeavTrx0305";
                }

                // Closes DbConn whether or not a statement ran.
                CloseDB();

                return blnRtn;
            }
            catch (Exception Excep)
            {
                ErrMsg = "error : " + Excep.Message + ".#AdpLeavTrx0313";
                CloseDB();

                return false;
            }
        }
        /// <summary>
        /// Used to Delete Particular Table Record
        /// </summary>
        /// <param name="prmLeavTrx">Required Parameter</param>
        public bool Delete(Parameter prmLeavTrx)
        {
            try
            {
                // Opens DbConn. Every exit below closes it, including the catch.
                OpenDB();
                Dictionary<string, object> dnSqlParam = new Dictionary<string, object>();


                // Delete reuses the OPEN filters, so AutoInc, the ge and le ranges, inLeaveCode
                // and DayHour all narrow which rows are removed.
                string sViewTable = "";
                string sCondSql = "";
                string sSqlCmd = "";
                //********* GENERATE WHERE  *********
                if (!GenerateQuery(DbConn, prmLeavTrx, "OPEN", ref sViewTable, ref sCondSql, ref dnSqlParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpLeavTrx0333";
                    CloseDB();
                    return false;
                }

                //********* ALLOW QUERY **********
                bool blnRtn = true;

                //********* GENERATE WHERE **********
                if (sCondSql.Trim() != "") sCondSql = " WHERE " + sCondSql + " ";

                // The condition comes only from LEAV_TRX filters because no joins are built here.
                // With no filter set sCondSql is empty, the statement has no WHERE, and every
                // LEAV_TRX row is removed.
                sSqlCmd = "DELETE FROM {0} {1}";
                sSqlCmd = string.Format(sSqlCmd,sTable,  sCondSql);
                blnRtn = DbConn.ExecuteNonQuery(sSqlCmd, false, dnSqlParam);
                if (!blnRtn) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeavTrx0347";

                CloseDB();

                return blnRtn;
            }
            catch (Exception Excep)
            {
                ErrMsg = "error : " + Excep.Message + ".#AdpLeavTrx0355";
                CloseDB();

                return false;
            }
        }

        /// <summary>
        /// Used to Escape a Value placed inside a quoted Sql string literal
        /// </summary>
        /// <param name="sValue">Value to be escaped</param>
        private string SqlStr(string sValue)
        {
            // Doubles each single quote so the value stays one string literal; for example a'b
            // becomes a''b, and null comes back as null.
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Used to Escape each item of a "','" separated list placed inside a quoted Sql IN clause
        /// </summary>
        /// <param name="sValue">List to be escaped</param>
        private string SqlInList(string sValue)
        {
            // A null list is returned unchanged.
            if (sValue == null) return sValue;
            // Splits only on the three-character separator ',' so the separators survive while
            // quotes inside items are doubled; for example a','b'c yields items a and b'c and
            // returns a','b''c, ready to sit between (' and ').
            string[] arrItem = sValue.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < arrItem.Length; i++)
                arrItem[i] = SqlStr(arrItem[i]);
            return string.Join("','", arrItem);
        }

        /// <summary>
        /// Used to Generate Sql Condition Query and merge the value into Parameter object
        /// </summary>
        /// <param name="DbConn">DbConnection Reference</param>
        /// <param name="prmLeavTrx">Required Parameter</param>
        /// <param name="sProcess">OPEN,INSERT or UPDATE</param>
        /// <param name="sViewTable">returned Table Name with prefix or inner join command if any.</param>
        /// <param name="sQuery">returned SQL condition</param>
        /// <param name="dnParam">SqlParameter Object</param>
        private bool GenerateQuery(DbConnect DbConn,Parameter prmLeavTrx, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string,object> dnParam)
        {
            // Only sQuery is reset. sViewTable keeps what the caller passed, which is an empty
            // string in every caller in this class, and GetQueryToGenerate may extend it.
            sQuery = "";
            try
            {
                // AUTOINC is only a read filter here: Update uses it as its key instead, and
                // Insert never writes it. This call uses the shorter overload that takes no
                // separate parameter name.
                if (prmLeavTrx.Query.AutoInc != 0)
                    if(sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn,ref dnParam,ref sQuery,ref sViewTable, "AUTOINC", prmLeavTrx.Query.AutoInc, sProcess);

                // Id is passed for every process, so it filters reads and deletes and becomes a
                // written column on insert and update.
                if (prmLeavTrx.Query.Id != 0)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAV_TRX.ID", "ID", prmLeavTrx.Query.Id, sProcess);
                
                if (!string.IsNullOrEmpty(prmLeavTrx.Query.EmpNo))
                    GetQueryToGenerate(ref DbConn,ref dnParam,ref sQuery,ref sViewTable, "LEAV_TRX.EMPCODE", "EMPCODE", prmLeavTrx.Query.EmpNo, sProcess);
                
                if (!string.IsNullOrEmpty(prmLeavTrx.Query.LeaveCode))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAV_TRX.LEAVE_CODE", "LEAVE_CODE", prmLeavTrx.Query.LeaveCode, sProcess);

                if (!string.IsNullOrEmpty(prmLeavTrx.Query.Approved))
                    GetQueryToGenerate(ref DbConn,ref dnParam,ref sQuery,ref sViewTable, "LEAV_TRX.APPROVED", "APPROVED", prmLeavTrx.Query.Approved, sProcess);

                if (!string.IsNullOrEmpty(prmLeavTrx.Query.Date))
                    GetQueryToGenerate(ref DbConn,ref dnParam,ref sQuery,ref sViewTable, "LEAV_TRX.[DATE]", "DATE", prmLeavTrx.Query.Date, sProcess);

                if (!string.IsNullOrEmpty(prmLeavTrx.Query.HrRecommend))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAV_TRX.HR_RECOMMEND", "HR_RECOMMEND", prmLeavTrx.Query.HrRecommend, sProcess);
                
                // Range filters are appended as literal text, not through dnParam, and only when
                // reading. Each clause is preceded by AND unless it is the first, so geDate d1 and
                // leDate d2 alone give [DATE] >= 'd1' AND [DATE] <= 'd2'.
                if (!string.IsNullOrEmpty(prmLeavTrx.Query.geDate) && sProcess == "OPEN")
                {
                    sQuery += sQuery.Length > 0 ? " AND " : " ";
                    sQuery += " [DATE] >= '" + SqlStr(prmLeavTrx.Query.geDate) + "' ";
                }
                if (!string.IsNullOrEmpty(prmLeavTrx.Query.leDate) && sProcess == "OPEN")
                {
                    sQuery += sQuery.Length > 0 ? " AND " : " ";
                    sQuery += " [DATE] <= '" + SqlStr(prmLeavTrx.Query.leDate) + "' ";
                }


                // Uses the Query.inLeaveCode list form. The column is unqualified, unlike the
                // LEAV_TRX.LEAVE_CODE equality filter above.
                if (!string.IsNullOrEmpty(prmLeavTrx.Query.inLeaveCode) && sProcess == "OPEN")
                {
                    sQuery += sQuery.Length > 0 ? " AND " : " ";
                    sQuery += " LEAVE_CODE in ('" + SqlInList(prmLeavTrx.Query.inLeaveCode) + "') ";
                }

                if (prmLeavTrx.Query.Year != 0)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAV_TRX.[YEAR]", "YEAR", prmLeavTrx.Query.Year, sProcess);

                // The ints are formatted straight into the SQL, so they add no entries to dnParam.
                if (prmLeavTrx.Query.geYear != 0 && sProcess == "OPEN")
                {
                    sQuery += sQuery.Length > 0 ? " AND " : " ";
                    sQuery += " [YEAR] >= " + prmLeavTrx.Query.geYear + " ";
                }
                if (prmLeavTrx.Query.leYear != 0 && sProcess == "OPEN")
                {
                    sQuery += sQuery.Length > 0 ? " AND " : " ";
                    sQuery += " [YEAR] <= " + prmLeavTrx.Query.leYear + " ";
                }

                if (prmLeavTrx.Query.Month != 0)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAV_TRX.[MONTH]", "MONTH", prmLeavTrx.Query.Month, sProcess);

                if (prmLeavTrx.Query.geMonth != 0 && sProcess == "OPEN")
                {
                    sQuery += sQuery.Length > 0 ? " AND " : " ";
                    sQuery += " [MONTH] >= " + prmLeavTrx.Query.geMonth + " ";
                }
                if (prmLeavTrx.Query.leMonth != 0 && sProcess == "OPEN")
                {
                    sQuery += sQuery.Length > 0 ? " AND " : " ";
                    sQuery += " [MONTH] <= " + prmLeavTrx.Query.leMonth + " ";
                }
                // DayHour is compared exactly, so any value other than GZero is ignored.
                if (prmLeavTrx.Query.DayHour == "GZero" && sProcess == "OPEN")
                {
                    sQuery += sQuery.Length > 0 ? " AND " : " ";
                    sQuery += " (LEAV_TRX.DAY > 0 or LEAV_TRX.HOUR > 0) ";
                }
            }
            catch
            {
                // Any exception is swallowed and reported only as false; each caller sets its own
                // ErrMsg code.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Used to Generate Sql Inner Join Condition Query and merge into Parameter object
        /// </summary>
        /// <param name="DbConn">DbConnection Reference</param>
        /// <param name="prmLeavTrx">Required Parameter</param>
        /// <param name="sQuery">returned SQL inner join condition</param>
        /// <param name="dnParam">SqlParameter Object</param>
        private bool GenerateJoinQuery(DbConnect DbConn, Parameter prmLeavTrx, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            // GetQueryToGenerate fills this in its sViewTable slot, and both joins share it. The
            // join text itself comes only from sSqlWhere.
            string sSqlParam = "";
            string sSqlWhere = "";
            // Join conditions are always built as read filters, whichever public method is
            // running.
            string sProcess = "OPEN";
            sQuery = "";
            try
            {
                // The EMPLOYEE join's ON clause is exactly sSqlWhere, so at least one condition
                // must be added, normally InnerJoin.Employee.Query.EmpNo set to EMPCODE for the
                // key.
                if (prmLeavTrx.InnerJoin.Employee.Table == Table.Selected)
                {
                    sSqlWhere = "";
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.EmpNo))
                    {
                        // Only the text EMPCODE adds the key condition; any other non-empty value
                        // is ignored.
                        if (prmLeavTrx.InnerJoin.Employee.Query.EmpNo == "EMPCODE")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " EMPLOYEE.EMP_NO = LEAV_TRX.EMPCODE ";
                        }
                    }
                    // These equality filters use parameter names prefixed with EMPLOYEE_, which
                    // keeps them apart from the LEAV_TRX names in the shared dnParam.
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode))
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, "EMPLOYEE.DEPARTMENT_CODE", "EMPLOYEE_DEPARTMENT_CODE", prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode, sProcess);
                    }
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.SectionCode))
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, "EMPLOYEE.SECTION_CODE", "EMPLOYEE_SECTION_CODE", prmLeavTrx.InnerJoin.Employee.Query.SectionCode, sProcess);
                    }
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.CostCenterCode))
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, "EMPLOYEE.COST_CENTRE_CODE", "EMPLOYEE_COST_CENTRE_CODE", prmLeavTrx.InnerJoin.Employee.Query.CostCenterCode, sProcess);
                    }
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.DivisionCode))
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, "EMPLOYEE.DIVISION_CODE", "EMPLOYEE_DIVISION_CODE", prmLeavTrx.InnerJoin.Employee.Query.DivisionCode, sProcess);
                    }
                    // The compared column comes from the token's ECalDeptField and the value from
                    // the join query's ECalDeptField, so both a token and a value are required.
                    if (prmLeavTrx.Query.itmToken != null && !string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.ECalDeptField))
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, prmLeavTrx.Query.itmToken.ECalDeptField, "TokenECalDeptField", prmLeavTrx.InnerJoin.Employee.Query.ECalDeptField, sProcess);
                    }
                    // Keeps employees with no termination date or one on or after the given date.
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.geTerminationDate))
                    {
                        sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                        sSqlWhere += " (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + SqlStr(prmLeavTrx.InnerJoin.Employee.Query.geTerminationDate) + "') ";
                    }

                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.inApplyStp))
                    {
                        sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                        sSqlWhere += " EMPLOYEE.APPLYSTP IN ( '" + SqlInList(prmLeavTrx.InnerJoin.Employee.Query.inApplyStp) + "' ) ";
                    }


                    // Appended verbatim, so it must be a complete SQL condition.
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.SqlQuery))
                    {
                        sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                        sSqlWhere += " " + prmLeavTrx.InnerJoin.Employee.Query.SqlQuery + " ";
                    }


                    // Each token mode adds one parenthesised OR group, ANDed onto the earlier
                    // conditions. Values other than SUP and CALEMPNO add nothing.
                    if (!string.IsNullOrEmpty(prmLeavTrx.Query.UseToken))
                    {
                        // SUP group: the token's own employee row and employees whose first
                        // supervisor is the token's EmpNo, widened by the token flags below.
                        if (prmLeavTrx.Query.UseToken == "SUP")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += "(";
                            sSqlWhere += " EMP_NO = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or SUPERVISOR_CODE = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' ";
                            
                            // EmpSupGrp is a comma list. After quote doubling each comma becomes
                            // ',' so A,B gives SUPERVISOR_CODE IN ( 'A','B' ).
                            if (prmLeavTrx.Query.itmToken.LvGrpSup == "1" && prmLeavTrx.Query.itmToken.EmpSupGrp != "") 
                                sSqlWhere += " OR SUPERVISOR_CODE IN ( '" + SqlStr(prmLeavTrx.Query.itmToken.EmpSupGrp).Replace(",","','") + "' ) ";

                            // Unless OneLvlCal is 1, supervisor levels 2 to 5 also match the
                            // token's EmpNo, or the EmpSupGrp list when the group flag is on.
                            if (prmLeavTrx.Query.itmToken.OneLvlCal != "1")
                            {
                                sSqlWhere += " or SUPERVISOR_CODE2 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or SUPERVISOR_CODE3 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or SUPERVISOR_CODE4 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or SUPERVISOR_CODE5 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' ";
                                
                                if (prmLeavTrx.Query.itmToken.LvGrpSup == "1" && prmLeavTrx.Query.itmToken.EmpSupGrp != "") 
                                    sSqlWhere += " or SUPERVISOR_CODE2 IN ( '" + SqlStr(prmLeavTrx.Query.itmToken.EmpSupGrp).Replace(",","','") + "' ) or SUPERVISOR_CODE3 IN ( '" + SqlStr(prmLeavTrx.Query.itmToken.EmpSupGrp).Replace(",","','") + "' ) or SUPERVISOR_CODE4 IN ( '" + SqlStr(prmLeavTrx.Query.itmToken.EmpSupGrp).Replace(",","','") + "' ) or SUPERVISOR_CODE5 IN ( '" + SqlStr(prmLeavTrx.Query.itmToken.EmpSupGrp).Replace(",","','") + "' ) ";
                                
                                // When StinLvlCal is 1, the STIN columns of three sets are also
                                // matched against the token's EmpNo.
                                if (prmLeavTrx.Query.itmToken.StinLvlCal == "1")
                                {
                                    sSqlWhere += " or STIN = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN2 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN3 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN4 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN5 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' ";
                                    sSqlWhere += " or STIN_2 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN2_2 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN3 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN4_2 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN5_2 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' ";
                                    sSqlWhere += " or STIN_3 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN2_3 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN3_3 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN4_3 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' or STIN5_3 = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' ";
                                }

                                // LvGrpAppQuery is appended with no joining word, so it must carry
                                // its own leading or.
                                if (prmLeavTrx.Query.itmToken.LvGrpAppQuery != "") sSqlWhere += prmLeavTrx.Query.itmToken.LvGrpAppQuery;
                            }

                            // When ViewApprLv is 1, employees in the comma list ViewApprLvQuery
                            // are added, converted to an IN list the same way as EmpSupGrp.
                            if (prmLeavTrx.Query.itmToken.ViewApprLv == "1")
                                sSqlWhere += " or EMP_NO in ('" + SqlStr(prmLeavTrx.Query.itmToken.ViewApprLvQuery).Replace(",", "','") + "') ";

                            // SupRel separates codes with a, then the token's Company, then az.
                            // These steps turn it into a quoted IN list: with Company C1,
                            // X1aC1azX2 becomes X1,X2 and then ('X1','X2'), matched against all
                            // five supervisor columns. The result is written back into the
                            // caller's Parameter.
                            if (prmLeavTrx.InnerJoin.Employee.Query.SupRel != "")
                            {
                                prmLeavTrx.InnerJoin.Employee.Query.SupRel = prmLeavTrx.InnerJoin.Employee.Query.SupRel.Replace("a" + prmLeavTrx.Query.itmToken.Company + "az", ",");
                                prmLeavTrx.InnerJoin.Employee.Query.SupRel = SqlStr(prmLeavTrx.InnerJoin.Employee.Query.SupRel).Replace(",", "','");
                                prmLeavTrx.InnerJoin.Employee.Query.SupRel = "('" + prmLeavTrx.InnerJoin.Employee.Query.SupRel + "')";

                                sSqlWhere += " or SUPERVISOR_CODE IN " + prmLeavTrx.InnerJoin.Employee.Query.SupRel + " or SUPERVISOR_CODE2 IN " + prmLeavTrx.InnerJoin.Employee.Query.SupRel + " or SUPERVISOR_CODE3 IN " + prmLeavTrx.InnerJoin.Employee.Query.SupRel + " or SUPERVISOR_CODE4 IN " + prmLeavTrx.InnerJoin.Employee.Query.SupRel + " or SUPERVISOR_CODE5 IN " + prmLeavTrx.InnerJoin.Employee.Query.SupRel + " ";
                            }

                            // Closes the OR group opened for SUP.
                            sSqlWhere += ")";
                        }
                        else if(prmLeavTrx.Query.UseToken == "CALEMPNO")
                        {
                            // CALEMPNO group: the token's employee, or anyone matching any org
                            // code set on the join query. Each code widens the group with OR, so
                            // DepartmentCode D gives ( EMP_NO = 'e' OR DEPARTMENT_CODE = 'D' ) for
                            // token EmpNo e.
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += "(";
                            sSqlWhere += " EMP_NO = '" + SqlStr(prmLeavTrx.Query.itmToken.EmpNo) + "' ";
                            if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.SectionCode)) sSqlWhere += " OR SECTION_CODE = '" + SqlStr(prmLeavTrx.InnerJoin.Employee.Query.SectionCode) + "' ";
                            if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode)) sSqlWhere += " OR DEPARTMENT_CODE = '" + SqlStr(prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode) + "' ";
                            if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.DivisionCode)) sSqlWhere += " OR DIVISION_CODE = '" + SqlStr(prmLeavTrx.InnerJoin.Employee.Query.DivisionCode) + "' ";
                            if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.CostCenterCode)) sSqlWhere += " OR COST_CENTRE_CODE = '" + SqlStr(prmLeavTrx.InnerJoin.Employee.Query.CostCenterCode) + "' ";
                            // Column name from the token and value from the join query, as in the
                            // ECalDeptField filter above.
                            if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.ECalDeptField)) sSqlWhere += " OR " + prmLeavTrx.Query.itmToken.ECalDeptField + " = '" + SqlStr(prmLeavTrx.InnerJoin.Employee.Query.ECalDeptField) + "' ";
                            sSqlWhere += ")";
                        }


                    }


                    // Union is a prefix before EMPLOYEE, and the table is aliased back to EMPLOYEE
                    // so EMPLOYEE.column references keep working.
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Employee.Query.Union))
                        sQuery += " INNER JOIN " + prmLeavTrx.InnerJoin.Employee.Query.Union + "EMPLOYEE EMPLOYEE ON " + sSqlWhere;
                    else
                        sQuery += " INNER JOIN EMPLOYEE ON " + sSqlWhere;

                }

                // The EMPLEAVE join is appended after the EMPLOYEE join, so its EmpNo option
                // EMPLOYEE can refer to EMPLOYEE columns. As with EMPLOYEE, its ON clause is
                // exactly sSqlWhere.
                if (prmLeavTrx.InnerJoin.Empleave.Table == Table.Selected)
                {
                    sSqlWhere = "";
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.ID))
                    {
                        // The text ID links each LEAV_TRX row to its EMPLEAVE record through
                        // LEAV_TRX.ID = EMPLEAVE.AUTOINC.
                        if (prmLeavTrx.InnerJoin.Empleave.Query.ID == "ID")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " LEAV_TRX.ID = EMPLEAVE.AUTOINC ";
                        }
                    }
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.EmpNo))
                    {
                        // The text EMPLOYEE joins by employee number to the EMPLOYEE join, which
                        // must also be selected; EMPCODE joins to LEAV_TRX instead.
                        if (prmLeavTrx.InnerJoin.Empleave.Query.EmpNo == "EMPLOYEE")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO ";
                        }
                        if (prmLeavTrx.InnerJoin.Empleave.Query.EmpNo == "EMPCODE")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " LEAV_TRX.EMPCODE = EMPLEAVE.EMPCODE ";
                        }
                    }
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.Authoriser))
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, "EMPLEAVE.AUTHORISER", "EMPLEAVE_AUTHORISER", prmLeavTrx.InnerJoin.Empleave.Query.Authoriser, sProcess);
                    }
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend))
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, "EMPLEAVE.HR_RECOMMEND", "EMPLEAVE_HR_RECOMMEND", prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend, sProcess);
                    }
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.SupervisorCode))
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, "EMPLEAVE.SUPERVISOR_CODE", "EMPLEAVE_SUPERVISOR_CODE", prmLeavTrx.InnerJoin.Empleave.Query.SupervisorCode, sProcess);
                    }
                    // YNull keeps APRROVED Y, empty or null; Null keeps empty or null; NotApproved
                    // keeps empty or null APRROVED or any non-empty CANCEL_FLAG; Covered keeps
                    // APRROVED Y or HR_RECOMMEND 1 to 4. Any other value becomes an equality
                    // filter.
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.Approved))
                    {
                        if (prmLeavTrx.InnerJoin.Empleave.Query.Approved == "YNull")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " (EMPLEAVE.APRROVED = 'Y' or EMPLEAVE.APRROVED = '' or EMPLEAVE.APRROVED is null) ";
                        }
                        else if (prmLeavTrx.InnerJoin.Empleave.Query.Approved == "Null")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " (EMPLEAVE.APRROVED = '' or EMPLEAVE.APRROVED is null) ";
                        }
                        else if (prmLeavTrx.InnerJoin.Empleave.Query.Approved == "NotApproved")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " (EMPLEAVE.APRROVED is null or EMPLEAVE.APRROVED = '' or (EMPLEAVE.CANCEL_FLAG is not null and EMPLEAVE.CANCEL_FLAG <> '')) ";
                        }
                        else if (prmLeavTrx.InnerJoin.Empleave.Query.Approved == "Covered")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " (EMPLEAVE.APRROVED = 'Y' or EMPLEAVE.HR_RECOMMEND = '1' or EMPLEAVE.HR_RECOMMEND = '2' or EMPLEAVE.HR_RECOMMEND = '3' or EMPLEAVE.HR_RECOMMEND = '4') ";
                        }
                        else
                            GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, "EMPLEAVE.APRROVED", "EMPLEAVE_APRROVED", prmLeavTrx.InnerJoin.Empleave.Query.Approved, sProcess);
                    }

                    // Only the keyword NULL is recognised; it keeps rows whose AUTHORISED is null
                    // or empty, and other values add nothing.
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.Authorised))
                    {
                        if (prmLeavTrx.InnerJoin.Empleave.Query.Authorised == "NULL")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " (EMPLEAVE.AUTHORISED IS NULL OR EMPLEAVE.AUTHORISED='') ";
                        }
                    }
                    

                    // Added only when both CheckSup and LoginEmpNo are set. SINGLE, SINGLENoStin
                    // and BOTHNoStin match LoginEmpNo against the five supervisor columns; MULTI
                    // and BOTHNoStin match the inSup list against them; values without NoStin also
                    // match LoginEmpNo against the STIN columns.
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.CheckSup) && !string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo))
                    {
                        sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                        sSqlWhere += " ( ";
                        if (prmLeavTrx.InnerJoin.Empleave.Query.CheckSup == "SINGLE" || prmLeavTrx.InnerJoin.Empleave.Query.CheckSup == "SINGLENoStin" ||  
                            prmLeavTrx.InnerJoin.Empleave.Query.CheckSup == "BOTHNoStin") 
                            sSqlWhere += " EMPLEAVE.SUPERVISOR_CODE='" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.SUPERVISOR_CODE2='" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.SUPERVISOR_CODE3='" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.SUPERVISOR_CODE4='" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.SUPERVISOR_CODE5='" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' ";
                        
                        // For BOTHNoStin the single-supervisor part is already in the group, so or
                        // is put first; MULTI starts the group with this list. inSup uses the ','
                        // list form.
                        if (prmLeavTrx.InnerJoin.Empleave.Query.CheckSup == "MULTI" || prmLeavTrx.InnerJoin.Empleave.Query.CheckSup == "BOTHNoStin") 
                            sSqlWhere += (prmLeavTrx.InnerJoin.Empleave.Query.CheckSup == "BOTHNoStin" ? " or " : "") + " EMPLEAVE.SUPERVISOR_CODE in ('" + SqlInList(prmLeavTrx.InnerJoin.Empleave.Query.inSup) + "') or EMPLEAVE.SUPERVISOR_CODE2 in ('" + SqlInList(prmLeavTrx.InnerJoin.Empleave.Query.inSup) + "') or EMPLEAVE.SUPERVISOR_CODE3 in ('" + SqlInList(prmLeavTrx.InnerJoin.Empleave.Query.inSup) + "') or EMPLEAVE.SUPERVISOR_CODE4 in ('" + SqlInList(prmLeavTrx.InnerJoin.Empleave.Query.inSup) + "') or EMPLEAVE.SUPERVISOR_CODE5 in ('" + SqlInList(prmLeavTrx.InnerJoin.Empleave.Query.inSup) + "') ";
                        
                        // Each STIN line starts with or to join onto the supervisor part before
                        // it, so SINGLE yields ( supervisor columns or STIN columns ).
                        if (prmLeavTrx.InnerJoin.Empleave.Query.CheckSup.IndexOf("NoStin") == -1)
                        {
                            sSqlWhere += "or EMPLEAVE.STIN = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN2 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN3 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN4 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN5 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' ";
                            sSqlWhere += "or EMPLEAVE.STIN_2 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN2_2 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN3_2 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN4_2 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN5_2 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' ";
                            sSqlWhere += "or EMPLEAVE.STIN_3 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN2_3 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN3_3 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN4_3 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' or EMPLEAVE.STIN5_3 = '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo) + "' ";
                        }

                        sSqlWhere += " ) ";
                    }

                    // Keeps leave that starts or ends on or after geDate, so a request that began
                    // earlier but ends on or after it is still kept.
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.geDate))
                    {
                        sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                        sSqlWhere += " ( EMPLEAVE.START_DATE >= '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.geDate) + "' or EMPLEAVE.END_DATE >= '" + SqlStr(prmLeavTrx.InnerJoin.Empleave.Query.geDate) + "' ) ";
                    }

                    // NULL keeps uncancelled rows and NotNULL keeps cancelled ones; any other
                    // value becomes an equality filter.
                    if (!string.IsNullOrEmpty(prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag))
                    {
                        if (prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag == "NULL")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " (EMPLEAVE.CANCEL_FLAG IS NULL OR EMPLEAVE.CANCEL_FLAG='') ";
                        }
                        else if (prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag == "NotNULL")
                        {
                            sSqlWhere += sSqlWhere.Length > 0 ? " AND " : " ";
                            sSqlWhere += " (EMPLEAVE.CANCEL_FLAG IS Not NULL AND EMPLEAVE.CANCEL_FLAG <> '') ";
                        }
                        else
                            GetQueryToGenerate(ref DbConn, ref dnParam, ref sSqlWhere, ref sSqlParam, "EMPLEAVE.CANCEL_FLAG", "EMPLEAVE_CANCEL_FLAG", prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag, sProcess);
                    }

                    sQuery += " INNER JOIN EMPLEAVE ON " + sSqlWhere;
                    
                }
            }
            catch
            {
                // As in GenerateQuery, an exception only becomes false, and Open then sets its
                // join error code.
                return false;
            }
            return true;
        } 
    }
}

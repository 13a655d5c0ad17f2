/*
 * Reads and writes rows of the EMPLOYEE table by assembling SQL text from a Parameter object and
 * running it on a connection supplied by the base page. Every read funnels into the Open overload
 * that takes a connection. There, GenerateQuery turns the filled Query fields into a condition
 * string and a parameter dictionary, GenerateJoinQuery adds optional LEFT JOINs to the CODE table,
 * and Open then picks the column list and the ORDER BY. Insert, Update and Delete reuse
 * GenerateQuery with a different process word and shape its output into their own statements. The
 * role-based helpers fill a Parameter from a TokenItem and call Open; the indirect view helper
 * calls Open repeatedly to walk down supervisor levels.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Linq;
using System.Web;
using System.Runtime.CompilerServices;

using Lorrerex.Engine.Leave.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Engine.Leave.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;

namespace Lorrerex.Engine.Leave.Adapter {
    /// <summary>
    /// OpenDB/CloseDB, OpenCrossDB/CloseCrossDB, the DbConn and CrossDbConn connections and ErrMsg
    /// come from the base class chain. The public methods signal failure by returning false, and
    /// most of them leave a message in ErrMsg ending in a tag that marks the failing spot.
    /// </summary>
    public class EmployeeAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name placed in every statement and error message. The SUP token branch of
        /// GenerateQuery also uses it to qualify supervisor columns, and Open prefixes it when
        /// Query.Union is set.
        /// </summary>
        private string sTable = "EMPLOYEE";

        /// <summary>
        /// Opens the page's own DbConn, runs the connection-taking Open against it and closes the
        /// connection on both outcomes, so the caller needs no connection handling. On failure,
        /// ErrMsg has already been set by the inner call.
        /// </summary>
        public bool Open(ref DataTable dtEmployee, Parameter prmEmployee)
        {
            base.OpenDB();

            if (!this.Open(ref DbConn, ref dtEmployee, prmEmployee))
            {
                base.CloseDB();
                return false;
            }

            base.CloseDB();
            return true;
        }

        /// <summary>
        /// Builds and runs a SELECT on a connection the caller owns and has already opened; this
        /// overload neither opens nor closes it, which is how GetEmployeeData runs it on
        /// CrossDbConn. The WHERE text is built first, then the joins, and both write into the same
        /// dnParam, so the final call carries the values of both. Any exception is turned into
        /// false with ErrMsg set.
        /// </summary>
        public bool Open(ref DbConnect CrossDbConn, ref DataTable dtEmployee, Parameter prmEmployee)
        {
            try
            {

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sViewTable = "";
                string sQuery = "";
                string sJoin = "";

                // In OPEN mode the first out string, sViewTable, is not read again here. Only the
                // condition text in sQuery and the values gathered in dnParam are used.
                if (!this.GenerateQuery(CrossDbConn, prmEmployee, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpEmployee0146";
                    return false;
                }

                // An empty condition leaves the SELECT without a WHERE clause, so with no filters
                // set every row of the table is read.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";

                // GenerateJoinQuery yields an empty string unless LeftJoin.Code1 or Code2 is
                // marked Selected, so most calls add no join text.
                if (!this.GenerateJoinQuery(CrossDbConn,prmEmployee, ref sJoin, ref dnParam))
                {
                    ErrMsg = "error : Generate Join Query Open " + sTable + ".#AdpEmployee0155";
                    return false;
                }

                // Field.All, the value a new Parameter starts with, keeps "*". Each other member
                // maps to a fixed column list, except EntpQueryField and CustomField, which take
                // their column names from the Query object.
                string fieldname = "*";
                if (prmEmployee.Field != Field.All)
                {
                    switch (prmEmployee.Field)
                    {
                        case Field.EMPNO: fieldname = "EMP_NO"; break;
                        case Field.NO_NAME_EMAIL: fieldname = "EMP_NO,EMP_NAME,EMAIL_AC_NO"; break;
                        case Field.No_Name_Alias: fieldname = "EMP_NO,EMP_NAME,EMP_ALIAS"; break;
                        // Selects the two grouping columns named in the Query, which by default
                        // gives "COMPANY_CODE,LEAVE_SCHEME".
                        case Field.EntpQueryField: fieldname = prmEmployee.Query.EntpQueryGroup1Field + "," + prmEmployee.Query.EntpQueryGroup2Field; break;
                        case Field.ForDDL: fieldname = "EMP_NO,EMP_NAME,EMP_ALIAS"; break;
                        case Field.EMPSUP: fieldname = "EMP_NO,EMP_NAME,EMP_ALIAS,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,STIN,STIN2,STIN3,STIN4,STIN5"; break;
                        // Reads CODE1.[DESC] and CODE2.[DESC], so it works only when
                        // LeftJoin.Code1 and Code2 are both Selected. With Code set to
                        // EMPDEPARTMENT and EMPSECTION, the descriptions come back as the
                        // department and section names.
                        case Field.CalendarView: fieldname = "EMP_NO,EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME"; break;
                        case Field.NewIc: fieldname = "NEW_IC"; break;
                        case Field.StinBy: fieldname = "STIN_BY,STIN2_BY,STIN3_BY"; break;
                        case Field.EmpSupStin: fieldname = "EMP_NO,EMP_NAME,EMP_ALIAS,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,STIN,STIN2,STIN3,STIN4,STIN5,STIN_2,STIN2_2,STIN3_2,STIN4_2,STIN5_2,STIN_3,STIN2_3,STIN3_3,STIN4_3,STIN5_3"; break;
                        // Query.Field is placed into the SELECT as written, so it must be a
                        // comma-separated column list.
                        case Field.CustomField: fieldname = prmEmployee.Query.Field; break;
                    }
                }


                // OrderBy members start at 1, so the 0 a new Parameter holds matches no branch and
                // the query stays unsorted. LvSort places Query.LvSort text straight after ORDER
                // BY, so it may name several columns.
                string sOrderBy = " ";
                if (prmEmployee.OrderBy == OrderBy.EmpNo) sOrderBy = " order by EMP_NO ";
                else if (prmEmployee.OrderBy == OrderBy.EmpName) sOrderBy = " order by EMP_NAME ";
                else if (prmEmployee.OrderBy == OrderBy.LvSort) sOrderBy = " order by " + prmEmployee.Query.LvSort;

                // With a Union prefix, the FROM part becomes the prefix, then EMPLOYEE, then
                // EMPLOYEE again as its alias: a prefix "P " gives "P EMPLOYEE EMPLOYEE". The
                // combined text is stored back into the sTable field.
                if (!string.IsNullOrEmpty(prmEmployee.Query.Union)) sTable = prmEmployee.Query.Union + sTable + " " + sTable;
                // Worked example: Field.EMPNO, OrderBy.EmpNo and only Query.EmpNo set give "select
                // EMP_NO from EMPLOYEE", an empty join part, " WHERE " plus the EMP_NO condition
                // produced by GetQueryToGenerate, and " order by EMP_NO ".
                string sSQL = "select {0} from {1} {2} {3} {4}";
                sSQL = string.Format(sSQL, 
                            fieldname, 
                            sTable,
                            sJoin,
                            sQuery,
                            sOrderBy
                        );
                // dnParam is handed to OpenTable together with the text, so the values
                // GetQueryToGenerate recorded are sent with the statement. On failure, the
                // connection's own ErrMsg is copied into this one.
                bool res = CrossDbConn.OpenTable(sSQL, ref dtEmployee, dnParam);
                if (!res) ErrMsg = "error : " + CrossDbConn.ErrMsg + ".#AdpEmployee0223";
                return res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmployee0231";
                return false;
            }
        }

        /// <summary>
        /// Inserts one EMPLOYEE row and opens and closes DbConn itself on every exit, including the
        /// catch. GenerateQuery runs in INSERT mode and fills two strings: the first is used as the
        /// column list and the second as the VALUES list. Which Query fields are offered follows
        /// GenerateQuery's list, with EMP_NO included in this mode; the OPEN-only filters do not
        /// take part.
        /// </summary>
        public bool Insert(Parameter prmEmployee)
        {
            try
            {
                base.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sField = "";
                string sQuery = "";

                if (!this.GenerateQuery(DbConn,prmEmployee, "INSERT", ref sField, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpEmployee0248";
                    base.CloseDB();
                    return false;
                }
                // Each list is wrapped in parentheses only when it is not empty. With no field
                // set, the text becomes "INSERT INTO EMPLOYEE  VALUES " with nothing after it, so
                // at least one field must carry a value.
                if (sField != "") sField = " ( " + sField + " ) ";
                if (sQuery != "") sQuery = " ( " + sQuery + " ) ";

                string sSQL = "INSERT INTO {0} {1} VALUES {2}";
                sSQL = string.Format(sSQL, sTable, sField, sQuery);
                bool res = DbConn.ExecuteNonQuery(sSQL, false, dnParam);
                if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmployee0265";
                base.CloseDB();
                return res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmployee0273";
                base.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Updates the EMPLOYEE row whose EMP_NO equals Query.EmpNo, opening and closing DbConn
        /// itself. GenerateQuery runs in UPDATE mode, where it skips EMP_NO, so the key is not
        /// written into the SET list.
        /// </summary>
        public bool Update(Parameter prmEmployee)
        {
            try
            {
                base.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sSQL = "";
                string sField = "";
                string sQuery1 = "";
                string sQuery = "";
                // The out strings are passed in a different order than in Insert. sQuery sits in
                // the sViewTable slot, and sField receives the condition text GenerateQuery
                // builds, which then serves as the SET list.
                if (!this.GenerateQuery(DbConn,prmEmployee, "UPDATE", ref sQuery, ref sField, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpEmployee0294";
                    base.CloseDB();
                    return false;
                }

                bool res = true;
                // Without an EmpNo, or with nothing to set, no statement runs and the method still
                // returns true, so a true result does not show that a row changed.
                if (!string.IsNullOrEmpty(prmEmployee.Query.EmpNo) && sField != "")
                {
                    // EmpNo goes into the text as a literal with each single quote doubled: A'B
                    // becomes 'A''B'.
                    sQuery1 = " WHERE EMP_NO='" + prmEmployee.Query.EmpNo.ToString().Replace("'", "''") + "' ";
                    sField = " " + sField + " ";
                    sSQL = "UPDATE {0} SET {1} {2}";
                    sSQL = string.Format(sSQL, sTable, sField, sQuery1);
                    res = DbConn.ExecuteNonQuery(sSQL, false, dnParam);
                    if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmployee0311";
                }
                base.CloseDB();
                return res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmployee0319";
                base.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Deletes the EMPLOYEE rows that match the same filters Open would use, because
        /// GenerateQuery is called with the OPEN process word. OPEN-only filters such as inEmpNo or
        /// geTerminationDate therefore narrow the delete as well. DbConn is opened and closed here
        /// on every exit.
        /// </summary>
        public bool Delete(Parameter prmEmployee)
        {
            try
            {
                base.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sSQL = "";
                string sQuery1 = "";
                string sQuery = "";

                // The condition arrives in sQuery1, the second out slot. sQuery only receives the
                // first slot and is not read again.
                if (!this.GenerateQuery(DbConn,prmEmployee, "OPEN", ref sQuery, ref sQuery1, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpEmployee0339";
                    base.CloseDB();
                    return false;
                }

                bool res = true;
                if (sQuery1.Trim() != "") sQuery1 = " WHERE " + sQuery1 + " ";
                sSQL = "DELETE FROM {0} {1}";
                sSQL = string.Format(sSQL, sTable, sQuery1);
                res = DbConn.ExecuteNonQuery(sSQL, false, dnParam);
                if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmployee0353";
                base.CloseDB();
                return res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmployee0361";
                base.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Turns the Query fields into one condition string plus a parameter dictionary. Each plain
        /// column with a non-empty value is handed to GetQueryToGenerate together with its column
        /// name and the process word; sQuery, sViewTable and dnParam go by reference, so every call
        /// builds on the last. In OPEN mode, further fragments are written directly as SQL text,
        /// each joined with " AND " once sQuery is non-empty. Any exception, such as a null
        /// itmToken when UseToken is set, makes the method return false.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmEmployee, string sProcess,
                                    ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            // Only sQuery is reset. sViewTable and dnParam keep what the caller passed, and every
            // caller in this class passes them fresh.
            sQuery = "";
            try
            {
                if (prmEmployee.Query.EmpNo != null && prmEmployee.Query.EmpNo != "")
                {
                    // EMP_NO is left out in UPDATE mode because Update uses it for its own WHERE
                    // clause.
                    if (sProcess != "UPDATE") GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMP_NO", prmEmployee.Query.EmpNo, sProcess);
                }
                if (prmEmployee.Query.EmpName != null && prmEmployee.Query.EmpName != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMP_NAME", prmEmployee.Query.EmpName, sProcess);
                if (prmEmployee.Query.EmpAlias != null && prmEmployee.Query.EmpAlias != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMP_ALIAS", prmEmployee.Query.EmpAlias, sProcess);
                if (prmEmployee.Query.CostCenterCode != null && prmEmployee.Query.CostCenterCode != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "COST_CENTRE_CODE", prmEmployee.Query.CostCenterCode, sProcess);
                if (prmEmployee.Query.DepartmentCode != null && prmEmployee.Query.DepartmentCode != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "DEPARTMENT_CODE", prmEmployee.Query.DepartmentCode, sProcess);
                if (prmEmployee.Query.SectionCode != null && prmEmployee.Query.SectionCode != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SECTION_CODE", prmEmployee.Query.SectionCode, sProcess);
                if (prmEmployee.Query.DivisionCode != null && prmEmployee.Query.DivisionCode != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "DIVISION_CODE", prmEmployee.Query.DivisionCode, sProcess);
                if (prmEmployee.Query.SupervisorCode != null && prmEmployee.Query.SupervisorCode != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE", prmEmployee.Query.SupervisorCode, sProcess);
                if (prmEmployee.Query.SupervisorCode2 != null && prmEmployee.Query.SupervisorCode2 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE2", prmEmployee.Query.SupervisorCode2, sProcess);
                if (prmEmployee.Query.SupervisorCode3 != null && prmEmployee.Query.SupervisorCode3 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE3", prmEmployee.Query.SupervisorCode3, sProcess);
                if (prmEmployee.Query.SupervisorCode4 != null && prmEmployee.Query.SupervisorCode4 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE4", prmEmployee.Query.SupervisorCode4, sProcess);
                if (prmEmployee.Query.SupervisorCode5 != null && prmEmployee.Query.SupervisorCode5 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE5", prmEmployee.Query.SupervisorCode5, sProcess);
                // The Stin fields map onto columns by set and level. Stin1SupY feeds STIN, STIN2
                // to STIN5; Stin2SupY feeds STIN_2, STIN2_2 to STIN5_2; Stin3SupY feeds the _3
                // columns. So Stin2Sup3 filters STIN3_2, and Stin3Sup5 filters STIN5_3.
                if (prmEmployee.Query.Stin1Sup1 != null && prmEmployee.Query.Stin1Sup1 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN", prmEmployee.Query.Stin1Sup1, sProcess);
                if (prmEmployee.Query.Stin1Sup2 != null && prmEmployee.Query.Stin1Sup2 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN2", prmEmployee.Query.Stin1Sup2, sProcess);
                if (prmEmployee.Query.Stin1Sup3 != null && prmEmployee.Query.Stin1Sup3 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN3", prmEmployee.Query.Stin1Sup3, sProcess);
                if (prmEmployee.Query.Stin1Sup4 != null && prmEmployee.Query.Stin1Sup4 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN4", prmEmployee.Query.Stin1Sup4, sProcess);
                if (prmEmployee.Query.Stin1Sup5 != null && prmEmployee.Query.Stin1Sup5 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN5", prmEmployee.Query.Stin1Sup5, sProcess);
                if (prmEmployee.Query.Stin2Sup1 != null && prmEmployee.Query.Stin2Sup1 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN_2", prmEmployee.Query.Stin2Sup1, sProcess);
                if (prmEmployee.Query.Stin2Sup2 != null && prmEmployee.Query.Stin2Sup2 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN2_2", prmEmployee.Query.Stin2Sup2, sProcess);
                if (prmEmployee.Query.Stin2Sup3 != null && prmEmployee.Query.Stin2Sup3 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN3_2", prmEmployee.Query.Stin2Sup3, sProcess);
                if (prmEmployee.Query.Stin2Sup4 != null && prmEmployee.Query.Stin2Sup4 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN4_2", prmEmployee.Query.Stin2Sup4, sProcess);
                if (prmEmployee.Query.Stin2Sup5 != null && prmEmployee.Query.Stin2Sup5 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN5_2", prmEmployee.Query.Stin2Sup5, sProcess);
                if (prmEmployee.Query.Stin3Sup1 != null && prmEmployee.Query.Stin3Sup1 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN_3", prmEmployee.Query.Stin3Sup1, sProcess);
                if (prmEmployee.Query.Stin3Sup2 != null && prmEmployee.Query.Stin3Sup2 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN2_3", prmEmployee.Query.Stin3Sup2, sProcess);
                if (prmEmployee.Query.Stin3Sup3 != null && prmEmployee.Query.Stin3Sup3 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN3_3", prmEmployee.Query.Stin3Sup3, sProcess);
                if (prmEmployee.Query.Stin3Sup4 != null && prmEmployee.Query.Stin3Sup4 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN4_3", prmEmployee.Query.Stin3Sup4, sProcess);
                if (prmEmployee.Query.Stin3Sup5 != null && prmEmployee.Query.Stin3Sup5 != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN5_3", prmEmployee.Query.Stin3Sup5, sProcess);
                // A grouping filter needs both a column name and a value. The names start as
                // COMPANY_CODE and LEAVE_SCHEME, so setting only EntpQueryGroup1Value filters by
                // company code.
                if (prmEmployee.Query.EntpQueryGroup1Field != null && prmEmployee.Query.EntpQueryGroup1Value != null && prmEmployee.Query.EntpQueryGroup1Field != "" && prmEmployee.Query.EntpQueryGroup1Value != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, prmEmployee.Query.EntpQueryGroup1Field, prmEmployee.Query.EntpQueryGroup1Value, sProcess);
                if (prmEmployee.Query.EntpQueryGroup2Field != null && prmEmployee.Query.EntpQueryGroup2Value != null && prmEmployee.Query.EntpQueryGroup2Field != "" && prmEmployee.Query.EntpQueryGroup2Value != "")
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, prmEmployee.Query.EntpQueryGroup2Field, prmEmployee.Query.EntpQueryGroup2Value, sProcess);
                if (prmEmployee.Query.TerminationDate != null && prmEmployee.Query.TerminationDate != "")
                {
                    // In OPEN mode, the literal text "NULL" becomes an IS NULL test that selects
                    // employees with no termination date. In other modes, or with any other value,
                    // the value goes to GetQueryToGenerate like the other columns.
                    if (prmEmployee.Query.TerminationDate == "NULL" && sProcess == "OPEN")
                    {
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " TERMINATION_DATE IS NULL ";
                    }
                    else GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TERMINATION_DATE", prmEmployee.Query.TerminationDate, sProcess);
                }
                // The filters below apply only under the OPEN process word. Insert and Update
                // never reach them, but Delete, which also passes OPEN, does.
                if (sProcess == "OPEN")
                {
                    // The in-list fields are expected to be joined with "','" already, as
                    // GetIndirectViewEmployeeList does for inSup1, and EscapeInList then doubles
                    // stray quotes inside each item. Example: "A,B" turned into "A','B" gives
                    // APPLYSTP IN ( 'A','B' ).
                    if (prmEmployee.Query.inApplyStp != null && prmEmployee.Query.inApplyStp != "")
                    {
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " APPLYSTP IN ( '" + EscapeInList(prmEmployee.Query.inApplyStp) + "' ) ";
                    }
                    if (prmEmployee.Query.inSup1 != null && prmEmployee.Query.inSup1 != "")
                    {
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " SUPERVISOR_CODE IN ( '" + EscapeInList(prmEmployee.Query.inSup1) + "' ) ";
                    }
                    if (prmEmployee.Query.inEmpNo != null && prmEmployee.Query.inEmpNo != "")
                    {
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " EMP_NO IN ( '" + EscapeInList(prmEmployee.Query.inEmpNo) + "' ) ";
                    }
                    // Keeps employees whose termination date is empty or not earlier than the
                    // given date, so staff who leave later in the period are still listed. The
                    // date is embedded as a quoted literal with its quotes doubled.
                    if (prmEmployee.Query.geTerminationDate != null && prmEmployee.Query.geTerminationDate != "")
                    {
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " (TERMINATION_DATE is null or TERMINATION_DATE >= '" + prmEmployee.Query.geTerminationDate.Replace("'", "''") + "') ";
                    }
                    // EmpSupGrp takes priority over SupAppBehalf, which is looked at only when no
                    // supervisor group is given. The group list, in "','" form, is matched against
                    // all five supervisor levels.
                    if (prmEmployee.Query.EmpSupGrp != null && prmEmployee.Query.EmpSupGrp != "")
                    {
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        string sEmpSupGrp = EscapeInList(prmEmployee.Query.EmpSupGrp);
                        sQuery = sQuery + " (SUPERVISOR_CODE IN ( '" + sEmpSupGrp + "' ) or SUPERVISOR_CODE2 IN ( '" + sEmpSupGrp + "' ) or SUPERVISOR_CODE3 IN ( '" + sEmpSupGrp + "' ) or SUPERVISOR_CODE4 IN ( '" + sEmpSupGrp + "' ) or SUPERVISOR_CODE5 IN ( '" + sEmpSupGrp + "' )) ";
                    }
                    else if (prmEmployee.Query.SupAppBehalf != null && prmEmployee.Query.SupAppBehalf != "")
                    {
                        // Applying on behalf (no supervisor group): the user, those he supervises at levels 1 to 5 and his leave group's.
                        dnParam.Add("SupAppBehalf", prmEmployee.Query.SupAppBehalf);
                        // The employee number is bound as a named parameter through
                        // DbConn.ParamSyntax rather than embedded in the text. LvGrpAppQuery is
                        // appended inside the same parentheses, so it must continue the boolean
                        // expression, for example with a leading OR.
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " (" + DbConn.ParamSyntax + "SupAppBehalf IN (EMP_NO, SUPERVISOR_CODE, SUPERVISOR_CODE2, SUPERVISOR_CODE3, SUPERVISOR_CODE4, SUPERVISOR_CODE5)" + prmEmployee.Query.LvGrpAppQuery + ") ";
                    }
                    // Keeps the given employee and everyone who lists that employee at any of the
                    // five supervisor levels. GetIndirectViewEmployeeList starts its walk with
                    // this filter, so that first result includes the user.
                    if (prmEmployee.Query.EmpSup != null && prmEmployee.Query.EmpSup != "")
                    {
                        string sEmpSup = prmEmployee.Query.EmpSup.Replace("'", "''");
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " (EMP_NO = '" + sEmpSup + "' or SUPERVISOR_CODE = '" + sEmpSup + "' or SUPERVISOR_CODE2 = '" + sEmpSup + "' or SUPERVISOR_CODE3 = '" + sEmpSup + "' or SUPERVISOR_CODE4 = '" + sEmpSup + "' or SUPERVISOR_CODE5 = '" + sEmpSup + "') ";
                    }
                    // Keeps the given employee, those whose first supervisor is that employee, and
                    // the rows matched by the nested EMPLOYEE subquery.
                    if (prmEmployee.Query.TeamFilter != null && prmEmployee.Query.TeamFilter != "")
                    {
                        string sTeamFilter = prmEmployee.Query.TeamFilter.Replace("'", "''");
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " (SUPERVISOR_CODE='" + sTeamFilter + "' or EMP_No in ( select EMP_NO from employee emp2 where EMP_NO= EMPLOYEE.SUPERVISOR_CODE  ) or EMP_No='" + sTeamFilter + "' ) ";
                    }
                    // Limits rows to the department of the given employee, which a nested SELECT
                    // looks up by EMP_NO.
                    if (prmEmployee.Query.SetEmpCCDept != null && prmEmployee.Query.SetEmpCCDept != "")
                    {
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " DEPARTMENT_CODE=( SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO='" + prmEmployee.Query.SetEmpCCDept.Replace("'", "''") + "' ) ";
                    }

                    // SqlQuery is inserted verbatim, so it must be a complete condition valid on
                    // this connection. GetDefaultEmployeeListByRole fills it from query lookups
                    // and role settings.
                    if (prmEmployee.Query.SqlQuery != null && prmEmployee.Query.SqlQuery != "")
                    {
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                        sQuery = sQuery + " " + prmEmployee.Query.SqlQuery + " ";
                    }

                    // In these three filters the token supplies the column name and the Query
                    // field supplies the value, passed with fixed parameter names such as
                    // TokenECalDeptField. They apply only when itmToken is set.
                    if (prmEmployee.Query.itmToken != null && prmEmployee.Query.ECalDeptField != null && prmEmployee.Query.ECalDeptField != "")
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, prmEmployee.Query.itmToken.ECalDeptField, "TokenECalDeptField", prmEmployee.Query.ECalDeptField, sProcess);
                    }
                    if (prmEmployee.Query.itmToken != null && prmEmployee.Query.SectAppLvFld != null && prmEmployee.Query.SectAppLvFld != "")
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, prmEmployee.Query.itmToken.SectAppLvFld, "TokenSectAppLvFld", prmEmployee.Query.SectAppLvFld, sProcess);
                    }
                    if (prmEmployee.Query.itmToken != null && prmEmployee.Query.AdvMapField != null && prmEmployee.Query.AdvMapField != "")
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, prmEmployee.Query.itmToken.AdvMapField, "TokenAdvMapField", prmEmployee.Query.AdvMapField, sProcess);
                    }

                    // UseToken picks one of two token-driven groups. Each is wrapped in its own
                    // parentheses so the ORs inside stay apart from the surrounding ANDs, and any
                    // other value adds nothing. Both groups read itmToken, so it must be set.
                    if (prmEmployee.Query.UseToken != null && prmEmployee.Query.UseToken != "")
                    {
                        // "SUP" covers who the token's user may see as a supervisor: the user,
                        // direct reports and, optionally, their supervisor group. Unless OneLvlCal
                        // is "1", it also covers reports at levels 2 to 5, STIN holders when
                        // StinLvlCal is "1", and the LvGrpAppQuery fragment. ViewApprLv and SupRel
                        // can add more below.
                        if (prmEmployee.Query.UseToken == "SUP")
                        {
                            string sTokenEmpNo = EscapeInList(prmEmployee.Query.itmToken.EmpNo);
                            sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                            sQuery = sQuery + "(";
                            // EMP_NO is left unqualified while the supervisor column is qualified
                            // with the table name. sTokenEmpNo has had its quotes doubled by
                            // EscapeInList.
                            sQuery = sQuery + " EMP_NO = '" + sTokenEmpNo + "' or " + this.sTable + ".SUPERVISOR_CODE = '" + sTokenEmpNo + "' ";
                            // LvGrpSup "1" adds the supervisor group: "S1,S2" becomes "S1','S2"
                            // and then SUPERVISOR_CODE IN ( 'S1','S2' ).
                            if (prmEmployee.Query.itmToken.LvGrpSup == "1" && prmEmployee.Query.itmToken.EmpSupGrp != "") sQuery = sQuery + " OR " + this.sTable + ".SUPERVISOR_CODE IN ( '" + EscapeInList(prmEmployee.Query.itmToken.EmpSupGrp.Replace(",", "','")) + "' ) ";
                            
                            // OneLvlCal "1" limits the view to the first supervisor level. The
                            // STIN terms and the LvGrpAppQuery fragment sit inside this branch, so
                            // they are skipped too.
                            if (prmEmployee.Query.itmToken.OneLvlCal != "1")
                            {
                                sQuery = sQuery + " or " + this.sTable + ".SUPERVISOR_CODE2 = '" + sTokenEmpNo + "' or " + this.sTable + ".SUPERVISOR_CODE3 = '" + sTokenEmpNo + "' or " + this.sTable + ".SUPERVISOR_CODE4 = '" + sTokenEmpNo + "' or " + this.sTable + ".SUPERVISOR_CODE5 = '" + sTokenEmpNo + "' ";
                                if (prmEmployee.Query.itmToken.LvGrpSup == "1" && prmEmployee.Query.itmToken.EmpSupGrp != "") sQuery = sQuery + " or " + this.sTable + ".SUPERVISOR_CODE2 IN ( '" + EscapeInList(prmEmployee.Query.itmToken.EmpSupGrp.Replace(",", "','")) + "' ) or " + this.sTable + ".SUPERVISOR_CODE3 IN ( '" + EscapeInList(prmEmployee.Query.itmToken.EmpSupGrp.Replace(",", "','")) + "' ) or " + this.sTable + ".SUPERVISOR_CODE4 IN ( '" + EscapeInList(prmEmployee.Query.itmToken.EmpSupGrp.Replace(",", "','")) + "' ) or " + this.sTable + ".SUPERVISOR_CODE5 IN ( '" + EscapeInList(prmEmployee.Query.itmToken.EmpSupGrp.Replace(",", "','")) + "' ) ";
                                
                                if (prmEmployee.Query.itmToken.StinLvlCal == "1")
                                {
                                    // With StinLvlCal "1" the user also matches through any of the
                                    // fifteen STIN columns, five per set across three sets.
                                    sQuery = sQuery + " or STIN = '" + sTokenEmpNo + "' or STIN2 = '" + sTokenEmpNo + "' or STIN3 = '" + sTokenEmpNo + "' or STIN4 = '" + sTokenEmpNo + "' or STIN5 = '" + sTokenEmpNo + "' ";
                                    sQuery = sQuery + " or STIN_2 = '" + sTokenEmpNo + "' or STIN2_2 = '" + sTokenEmpNo + "' or STIN3_2 = '" + sTokenEmpNo + "' or STIN4_2 = '" + sTokenEmpNo + "' or STIN5_2 = '" + sTokenEmpNo + "' ";
                                    sQuery = sQuery + " or STIN_3 = '" + sTokenEmpNo + "' or STIN2_3 = '" + sTokenEmpNo + "' or STIN3_3 = '" + sTokenEmpNo + "' or STIN4_3 = '" + sTokenEmpNo + "' or STIN5_3 = '" + sTokenEmpNo + "' ";
                                }

                                // The token fragment is appended as-is after the OR chain, so it
                                // must itself continue that chain.
                                if (prmEmployee.Query.itmToken.LvGrpAppQuery != "") sQuery = sQuery + prmEmployee.Query.itmToken.LvGrpAppQuery;
                            }
                            // ViewApprLvQuery holds comma-separated employee numbers that are
                            // added outright: "E1,E2" adds EMP_NO in ('E1','E2').
                            if (prmEmployee.Query.itmToken.ViewApprLv == "1") sQuery = sQuery + " or EMP_NO in ('" + EscapeInList(prmEmployee.Query.itmToken.ViewApprLvQuery.Replace(",", "','")) + "') ";
                            // SupRel uses "a" + company + "az" as its separator. With Company
                            // "C1", "E1aC1azE2" becomes "E1,E2" and then ('E1','E2'), which is
                            // matched against all five supervisor levels. The rewritten value is
                            // stored back into Query.SupRel.
                            if (prmEmployee.Query.SupRel != "")
                            {
                                prmEmployee.Query.SupRel = prmEmployee.Query.SupRel.Replace("a" + prmEmployee.Query.itmToken.Company + "az", ",");
                                prmEmployee.Query.SupRel = EscapeInList(prmEmployee.Query.SupRel.Replace(",", "','"));
                                prmEmployee.Query.SupRel = "('" + prmEmployee.Query.SupRel + "')";
                                sQuery = sQuery + " or SUPERVISOR_CODE IN " + prmEmployee.Query.SupRel + " or SUPERVISOR_CODE2 IN " + prmEmployee.Query.SupRel + " or SUPERVISOR_CODE3 IN " + prmEmployee.Query.SupRel + " or SUPERVISOR_CODE4 IN " + prmEmployee.Query.SupRel + " or SUPERVISOR_CODE5 IN " + prmEmployee.Query.SupRel + " ";
                            }
                            sQuery = sQuery + ")";
                        }
                        else if (prmEmployee.Query.UseToken=="CALEMPNO"){
                            sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                            sQuery = sQuery + "(";
                            sQuery = sQuery + " EMP_NO = '" + EscapeInList(prmEmployee.Query.itmToken.EmpNo) + "' ";
                            if (!string.IsNullOrEmpty(prmEmployee.Query.SectionCode)) sQuery = sQuery + " OR SECTION_CODE = '" + prmEmployee.Query.SectionCode.Replace("'", "''") + "' ";
                            if (!string.IsNullOrEmpty(prmEmployee.Query.DepartmentCode)) sQuery = sQuery + " OR DEPARTMENT_CODE = '" + prmEmployee.Query.DepartmentCode.Replace("'", "''") + "' ";
                            if (!string.IsNullOrEmpty(prmEmployee.Query.DivisionCode)) sQuery = sQuery + " OR DIVISION_CODE = '" + prmEmployee.Query.DivisionCode.Replace("'", "''") + "' ";
                            if (!string.IsNullOrEmpty(prmEmployee.Query.CostCenterCode)) sQuery = sQuery + " OR COST_CENTRE_CODE = '" + prmEmployee.Query.CostCenterCode.Replace("'", "''") + "' ";
                            // The column name comes from itmToken.ECalDeptField and the value from
                            // Query.ECalDeptField.
                            if (!string.IsNullOrEmpty(prmEmployee.Query.ECalDeptField)) sQuery = sQuery + " OR "+ prmEmployee.Query.itmToken.ECalDeptField +" = '" + prmEmployee.Query.ECalDeptField.Replace("'", "''") + "' ";
                            sQuery = sQuery + ")";
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Doubles single quotes inside each item of a list already joined with "','", leaving the
        /// separators themselves intact. Example: "A','B'C" splits into "A" and "B'C" and comes
        /// back as "A','B''C", ready to sit between the outer quotes of an IN list. Null or empty
        /// input is returned unchanged, and a list still using plain commas is treated as one item.
        /// </summary>
        private static string EscapeInList(string sList)
        {
            if (string.IsNullOrEmpty(sList)) return sList;
            return string.Join("','", sList.Split(new string[] { "','" }, StringSplitOptions.None).Select(s => s.Replace("'", "''")));
        }

        /// <summary>
        /// Builds up to two LEFT JOINs of the CODE table, aliased CODE1 and CODE2, each only when
        /// its Table flag is Selected. The ON text comes only from the Code and Category fields, so
        /// a selected join needs at least one of them; with neither, the string ends in "ON ".
        /// Example: Code1 with EMPDEPARTMENT and Code2 with EMPSECTION join on the employee's
        /// DEPARTMENT_CODE and SECTION_CODE, which is what Field.CalendarView reads.
        /// </summary>
        private bool GenerateJoinQuery(DbConnect DbConn, Parameter prmEmployee, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            string sViewTable = "";
            string sSubQuery = "";
            // Join conditions are built in OPEN mode whatever the caller is doing.
            string process = "OPEN";
            sQuery = "";
            try
            {
                if (prmEmployee.LeftJoin.Code1.Table == Table.Selected)
                {
                    sSubQuery = "";
                    if (prmEmployee.LeftJoin.Code1.Query.Code != null && prmEmployee.LeftJoin.Code1.Query.Code != "")
                    {
                        // Two special words join on the employee's own columns instead of a fixed
                        // code. Any other Code value is a literal code passed to
                        // GetQueryToGenerate under the parameter name CODE1_CODE.
                        if (prmEmployee.LeftJoin.Code1.Query.Code == "EMPDEPARTMENT")
                        {
                            sSubQuery += (sSubQuery.Length > 0 ? " AND " : " ");
                            sSubQuery += " EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] ";
                        }
                        else if (prmEmployee.LeftJoin.Code1.Query.Code == "EMPSECTION")
                        {
                            sSubQuery += (sSubQuery.Length > 0 ? " AND " : " ");
                            sSubQuery += " EMPLOYEE.SECTION_CODE=CODE1.[CODE] ";
                        }
                        else GetQueryToGenerate(ref DbConn, ref dnParam, ref sSubQuery, ref sViewTable, "CODE1.[CODE]", "CODE1_CODE", prmEmployee.LeftJoin.Code1.Query.Code, process);
                    }
                    // A Category adds a condition on CODE1.CATEGORY under the parameter name
                    // CODE1_CATEGORY.
                    if (prmEmployee.LeftJoin.Code1.Query.Category != null && prmEmployee.LeftJoin.Code1.Query.Category != "")
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSubQuery, ref sViewTable, "CODE1.CATEGORY", "CODE1_CATEGORY", prmEmployee.LeftJoin.Code1.Query.Category, process);
                    }
                    // The join is appended after any earlier text, so CODE1 precedes CODE2 when
                    // both are selected.
                    sQuery = sQuery + " LEFT JOIN [CODE] CODE1 ON " + sSubQuery;
                }
                // Same shape as the CODE1 join, with alias CODE2 and parameter names CODE2_CODE
                // and CODE2_CATEGORY, so the two joins use different keys in dnParam.
                if (prmEmployee.LeftJoin.Code2.Table == Table.Selected)
                {
                    sSubQuery = "";
                    if (prmEmployee.LeftJoin.Code2.Query.Code != null && prmEmployee.LeftJoin.Code2.Query.Code != "")
                    {
                        if (prmEmployee.LeftJoin.Code2.Query.Code == "EMPDEPARTMENT")
                        {
                            sSubQuery += (sSubQuery.Length > 0 ? " AND " : " ");
                            sSubQuery += " EMPLOYEE.DEPARTMENT_CODE=CODE2.[CODE] ";
                        }
                        else if (prmEmployee.LeftJoin.Code2.Query.Code == "EMPSECTION")
                        {
                            sSubQuery += (sSubQuery.Length > 0 ? " AND " : " ");
                            sSubQuery += " EMPLOYEE.SECTION_CODE=CODE2.[CODE] ";
                        }
                        else GetQueryToGenerate(ref DbConn, ref dnParam, ref sSubQuery, ref sViewTable, "CODE2.[CODE]", "CODE2_CODE", prmEmployee.LeftJoin.Code2.Query.Code, process);
                    }
                    if (prmEmployee.LeftJoin.Code2.Query.Category != null && prmEmployee.LeftJoin.Code2.Query.Category != "")
                    {
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sSubQuery, ref sViewTable, "CODE2.CATEGORY", "CODE2_CATEGORY", prmEmployee.LeftJoin.Code2.Query.Category, process);
                    }
                    sQuery = sQuery + " LEFT JOIN [CODE] CODE2 ON " + sSubQuery;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills dtEmployee with the employees the token's user may pick from, according to
        /// ELeaveAccess. Only "emp", "sup", "entry", "sa" and "admin" run a query; any other value
        /// returns true with dtEmployee untouched. Each query lists staff not terminated before the
        /// first day of the token's period, sorted by the LvSortEmpNo text.
        /// </summary>
        public bool GetDefaultEmployeeListByRole(ref DataTable dtEmployee, TokenItem itmToken)
        {
            if (itmToken.ELeaveAccess == "emp"
                || itmToken.ELeaveAccess == "sup"
                || itmToken.ELeaveAccess == "entry"
                || itmToken.ELeaveAccess == "sa"
                || itmToken.ELeaveAccess == "admin"
                )
            {
                Parameter prmEmployee = new Parameter();

                // Supervisors with StinLvlCal "1" get the EMPSUP column set, which includes the
                // supervisor and STIN columns; everyone else gets number, name and alias.
                if (itmToken.ELeaveAccess == "sup" && itmToken.StinLvlCal == "1") prmEmployee.Field = Field.EMPSUP;
                else prmEmployee.Field = Field.ForDDL;

                // Period must be in yyyyMM form, at least six characters long, and yields
                // yyyy-MM-01 as the cutoff. A shorter string makes Substring throw
                // ArgumentOutOfRangeException, which this method does not catch.
                prmEmployee.Query.geTerminationDate = itmToken.Period.Substring(0, 4) + "-" + itmToken.Period.Substring(4, 2) + "-01";
                prmEmployee.Query.LvSort = itmToken.LvSortEmpNo;
                prmEmployee.OrderBy = OrderBy.LvSort;

                // For "emp", administrator accounts and profile admins get no filter beyond the
                // date, so they see all current staff. Users who may apply on behalf of others get
                // themselves plus those they supervise, and anyone else sees only their own
                // record.
                if (itmToken.ELeaveAccess == "emp")//single user
                {
                    if (itmToken.EmpNo.ToUpper() == "ADMIN" || itmToken.EmpNo.ToUpper() == "ADMINISTRATOR" || itmToken.IsProfileAdmin == "1")
                    {
                    }
                  
                    else if (itmToken.SupAppBehalf == "1")
                    {
                        prmEmployee.Query.SupAppBehalf = itmToken.EmpNo;
                        // The group is passed only when LvGrpSup is "1" and the group is not
                        // empty. Because GenerateQuery prefers EmpSupGrp, setting it replaces the
                        // SupAppBehalf condition built from the user's number.
                        if (itmToken.LvGrpSup == "1") if (itmToken.EmpSupGrp != "") prmEmployee.Query.EmpSupGrp = itmToken.EmpSupGrp;
                        if (itmToken.LvGrpAppQuery != "") prmEmployee.Query.LvGrpAppQuery = itmToken.LvGrpAppQuery;
                    }
                    else prmEmployee.Query.EmpNo = itmToken.EmpNo;

                }
                else if (itmToken.ELeaveAccess == "sup")
                {
                    // In cross-database mode, a QUERYRP text stored for the user is turned into
                    // SQL by LvQueryAdapter.GetSqlQuery and becomes the filter. Without such a
                    // text, or outside cross-database mode, the SUP token group in GenerateQuery
                    // decides who is visible.
                    if (itmToken.CrossDatabase == "Yes")
                    {
                        SetupAdapter eSetup_Dao = new SetupAdapter();
                        SetupAdapter.Parameter eSetup_Param = new SetupAdapter.Parameter();
                        string sQuery = string.Empty;

                        eSetup_Param.Field = SetupAdapter.Field.QUERYRP;
                        eSetup_Param.Query.EmpNo = itmToken.EmpNo;
                        DataTable dt = new DataTable();
                        // A failed setup read returns false before any employee query runs.
                        if (!eSetup_Dao.Open(ref dt, eSetup_Param)) return false;
                        if (dt.Rows.Count > 0)
                        {
                            // A DBNull value is not null, so it passes this check; its ToString
                            // gives an empty string, which then counts as no stored query.
                            if (dt.Rows[0]["QUERYRP"] != null) sQuery = dt.Rows[0]["QUERYRP"].ToString().Trim();
                        }

                        eSetup_Param = null;
                        dt.Clear();
                        dt.Dispose();

                        if (!string.IsNullOrEmpty(sQuery))
                        {
                            LvQueryAdapter prmGSqlQuery = new LvQueryAdapter();
                            string sReturnQuery = string.Empty;

                            // If the stored query cannot be translated, the method returns false
                            // without reading employees.
                            if (!prmGSqlQuery.GetSqlQuery(sQuery, out sReturnQuery)) return false;

                            prmEmployee.Query.SqlQuery = sReturnQuery;
                        }
                        else
                        {
                            prmEmployee.Query.itmToken = itmToken;
                            prmEmployee.Query.UseToken = "SUP";
                        }
                    }
                    else
                    {
                        prmEmployee.Query.itmToken = itmToken;
                        prmEmployee.Query.UseToken = "SUP";
                    }
                }
                else if (itmToken.ELeaveAccess == "entry")
                {
                    // Entry users are resolved in this order: the whole department when AllIsEntry
                    // is "1", then a ready-made LvGrpAppQuery2 condition, then an IsEntryQuery
                    // translated by LvQueryAdapter, and finally the IsEntry list matched against
                    // APPLYSTP, where "P1,P2" becomes "P1','P2".
                    if (itmToken.AllIsEntry == "1") prmEmployee.Query.DepartmentCode = itmToken.EmpDept;
                    else if(itmToken.LvGrpAppQuery2!="") prmEmployee.Query.SqlQuery = itmToken.LvGrpAppQuery2;
                    else if (itmToken.IsEntryQuery != "")
                    {
                        LvQueryAdapter prmGSqlQuery = new LvQueryAdapter();
                        string sReturnQuery = string.Empty;

                        if (!prmGSqlQuery.GetSqlQuery(itmToken.IsEntryQuery, out sReturnQuery)) return false;

                        prmEmployee.Query.SqlQuery = sReturnQuery;
                    }
                    else prmEmployee.Query.inApplyStp = itmToken.IsEntry.Replace(",", "','");
                }
                else if (itmToken.ELeaveAccess == "sa" && itmToken.IsSA == "1")
                {
                }
                else if (itmToken.ELeaveAccess == "admin")
                {
                    // The admin filter joins up to three parts with AND: a defined query and a
                    // user account query, both turned into text by QueryAdapter.GetSubQuery, and a
                    // company restriction, where AccessCompany "C1,C2" gives COMPANY_CODE in
                    // ('C1','C2'). An empty result leaves admins with all current staff.
                    string sQuery = "";
                    if (!string.IsNullOrEmpty(itmToken.DefineQuery)) sQuery = new QueryAdapter().GetSubQuery(ref DbConn, itmToken.DefineQuery);
                    if (!string.IsNullOrEmpty(itmToken.UserAcQuery))
                    {
                        sQuery += sQuery == "" ? "" : " AND ";
                        sQuery += new QueryAdapter().GetSubQuery(ref DbConn, "PQUERY", itmToken.UserAcQuery);
                    }
                    if (!string.IsNullOrEmpty(itmToken.AccessCompany))
                    {
                        sQuery += sQuery == "" ? "" : " AND ";
                        sQuery += " COMPANY_CODE in ('" + itmToken.AccessCompany.Replace(",", "','") + "')";
                    }
                    prmEmployee.Query.SqlQuery = sQuery;
                }
                else prmEmployee.Query.EmpNo = itmToken.EmpNo;
                // By this point an "sa" user whose IsSA is "1" has no filter beyond the date,
                // while an "sa" user without it has fallen through to the last else and sees only
                // their own record.
                if (!Open(ref dtEmployee, prmEmployee)) return false;
            }
            return true;
        }

        /// <summary>
        /// Lists current staff for the calendar filter, using the same column choice, date cutoff
        /// and sort as GetDefaultEmployeeListByRole.
        /// </summary>
        public bool GetViewLvFilterEmployeeList(ref DataTable dtEmployee, TokenItem itmToken)
        {
            Parameter prmEmployee = new Parameter();
            if (itmToken.ELeaveAccess == "sup" && itmToken.StinLvlCal == "1") prmEmployee.Field = Field.EMPSUP;
            else prmEmployee.Field = Field.ForDDL;
            prmEmployee.Query.geTerminationDate = itmToken.Period.Substring(0, 4) + "-" + itmToken.Period.Substring(4, 2) + "-01";
            prmEmployee.Query.LvSort = itmToken.LvSortEmpNo;
            prmEmployee.OrderBy = OrderBy.LvSort;

            // "DIVISION" uses the user's division and "TEAM" uses TeamFilter around the user's own
            // number. Any other value, including empty, uses the user's department.
            if (itmToken.EcalDefFilter == "DIVISION") prmEmployee.Query.DivisionCode = itmToken.EmpDiv;
            else if (itmToken.EcalDefFilter == "TEAM") prmEmployee.Query.TeamFilter = itmToken.EmpNo;
            else prmEmployee.Query.DepartmentCode = itmToken.EmpDept;

            if (!Open(ref dtEmployee, prmEmployee)) return false;
            return true;
        }

        /// <summary>
        /// Lists staff supervised indirectly by the token's user. A first query with EmpSup
        /// collects everyone who lists the user at any supervisor level. IndirectViewProcess turns
        /// that into a comma list and, for IndirectView above 1, walks further levels down, and a
        /// final query returns everyone whose first supervisor is in that list. Example with
        /// IndirectView 1: reports D1 and D2 are found, and the result is the staff whose
        /// SUPERVISOR_CODE is D1 or D2.
        /// </summary>
        public bool GetIndirectViewEmployeeList(ref DataTable dtEmployee, TokenItem itmToken)
        {
            string sEmpNoList = string.Empty;
            Parameter prmEmployee = new Parameter();

            if (itmToken.ELeaveAccess == "sup" && itmToken.StinLvlCal == "1") prmEmployee.Field = Field.EMPSUP;
            else prmEmployee.Field = Field.ForDDL;
            prmEmployee.Query.geTerminationDate = itmToken.Period.Substring(0, 4) + "-" + itmToken.Period.Substring(4, 2) + "-01";
            prmEmployee.Query.EmpSup = itmToken.EmpNo;
            prmEmployee.Query.LvSort = itmToken.LvSortEmpNo;
            prmEmployee.OrderBy = OrderBy.LvSort;

            // sEmpNoList starts empty and is filled through the ref argument.
            if (!this.IndirectViewProcess(itmToken, prmEmployee, itmToken.IndirectView.ToInt(), ref sEmpNoList)) return false;
            else
            {
                prmEmployee = null;
                prmEmployee = new Parameter();
                prmEmployee.Field = Field.ForDDL;
                prmEmployee.Query.geTerminationDate = itmToken.Period.Substring(0, 4) + "-" + itmToken.Period.Substring(4, 2) + "-01";
                // If IndirectView is outside 1 to 3, sEmpNoList stays empty, inSup1 is then empty,
                // and GenerateQuery leaves that filter out of this query.
                prmEmployee.Query.inSup1 = sEmpNoList.Replace(",", "','");
                prmEmployee.Query.LvSort = itmToken.LvSortEmpNo;
                prmEmployee.OrderBy = OrderBy.LvSort;

                if (!Open(ref dtEmployee, prmEmployee)) return false;
                return true;
            }
        }

        /// <summary>
        /// Runs prmEmployee and adds each EMP_NO it returns to sEmpNoList, skipping the token's
        /// user and numbers already listed. While IndirectView is 2 or more, it recurses with a new
        /// query for staff whose first supervisor is in the list, lowering IndirectView by one each
        /// time. Example with 2: the first level adds D1,D2; the recursive call queries
        /// SUPERVISOR_CODE IN ('D1','D2'), adds E1 and stops at 1. Values outside 1 to 3 leave the
        /// list untouched.
        /// </summary>
        public bool IndirectViewProcess(TokenItem itmToken, Parameter prmEmployee, int IndirectView, ref string sEmpNoList)
        {
            if (IndirectView >= 1 && IndirectView <= 3)
            {
                DataTable dtIndirectView = new DataTable();
                if (!Open(ref dtIndirectView, prmEmployee)) return false;

                foreach (DataRow dr in dtIndirectView.Rows)
                {
                    // The first query also returns the user, since EmpSup matches EMP_NO itself,
                    // so the user's number is excluded here. Str.Contains checks the number
                    // against the comma-separated list built so far.
                    if (itmToken.EmpNo != dr["EMP_NO"].ToString().Trim() && !Lorrerex.DataUtil.Str.Contains(sEmpNoList, dr["EMP_NO"].ToString().Trim(), ','))
                    {
                        if (string.IsNullOrEmpty(sEmpNoList)) sEmpNoList = dr["EMP_NO"].ToString().Trim();
                        else sEmpNoList = sEmpNoList + "," + dr["EMP_NO"].ToString().Trim();
                    }
                }

                // Setting the local prmEmployee to null only drops this method's reference; the
                // caller's Parameter is unaffected.
                prmEmployee = null;
                dtIndirectView.Clear();
                dtIndirectView.Dispose();

                // Each deeper level queries the whole accumulated list, not just the newest
                // numbers, and the duplicate check keeps the list free of repeats.
                if (IndirectView >= 2)
                {
                    prmEmployee = new Parameter();

                    prmEmployee.Field = Field.ForDDL;
                    prmEmployee.Query.geTerminationDate = itmToken.Period.Substring(0, 4) + "-" + itmToken.Period.Substring(4, 2) + "-01";
                    prmEmployee.Query.inSup1 = sEmpNoList.Replace(",", "','");
                    prmEmployee.Query.LvSort = itmToken.LvSortEmpNo;
                    prmEmployee.OrderBy = OrderBy.LvSort;

                    if (!IndirectViewProcess(itmToken, prmEmployee, IndirectView - 1, ref sEmpNoList)) return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Loads employee itmMisc.EmpNo into itmEmployee from the database named by that employee's
        /// EMPCOM setup value, falling back to the token's company. The employee read uses the
        /// connection-taking Open on CrossDbConn, which this method opens and, after a successful
        /// read, closes. If no row matches, itmEmployee keeps what the caller passed in and the
        /// method still returns true.
        /// </summary>
        public bool GetEmployeeData(MiscItem itmMisc, TokenItem itmToken,ref EmployeeItem itmEmployee)
        {
            Parameter prmEmployee = new Parameter();
            prmEmployee.Query.EmpNo = itmMisc.EmpNo;
            prmEmployee.Field = Field.All;

            SetupAdapter eSetup_Dao = new SetupAdapter();
            SetupAdapter.Parameter eSetup_Param = new SetupAdapter.Parameter();
            eSetup_Param.Field = SetupAdapter.Field.EMPCOM;
            eSetup_Param.Query.EmpNo = itmMisc.EmpNo;
            DataTable dt = new DataTable();
            if (!eSetup_Dao.Open(ref dt, eSetup_Param))
            {
                ErrMsg = eSetup_Dao.ErrMsg;
                return false;

            }
            string sQuery = string.Empty;

            // An empty table leaves sQuery empty, which selects the token's company below.
            if (dt.Rows.Count > 0) sQuery = dt.Rows[0]["EMPCOM"].ToString().Trim();

            eSetup_Param = null;
            dt.Clear();
            dt.Dispose();

            // CrossDbConn is opened here, before the connection-taking Open that reads through it.
            if (sQuery != "") base.OpenCrossDB(sQuery);
            else base.OpenCrossDB(itmToken.Company);

            DataTable dtEmployee=new DataTable();
           
            // Field.All reads every column, which the lookups by token-configured column names
            // below depend on.
            if (!Open(ref CrossDbConn, ref dtEmployee, prmEmployee))
            {
                return false;
            }

            if (dtEmployee.Rows.Count > 0)
            {
                // TableConverter.ToClass maps the table onto EmployeeItem, and the extra fields
                // are then read from row 0 using column names held in the token. Each of those
                // names must exist in the result, or the DataRow indexer throws ArgumentException,
                // which is not caught here.
                itmEmployee=TableConverter.ToClass<EmployeeItem>(dtEmployee);
                itmEmployee.EntpGrp1 = dtEmployee.Rows[0][itmToken.EntpGrp1Field].ToString().Trim();
                itmEmployee.EntpGrp2 = dtEmployee.Rows[0][itmToken.EntpGrp2Field].ToString().Trim();

                itmEmployee.CatMapField = dtEmployee.Rows[0][itmToken.CatMapField].ToString().Trim();
                itmEmployee.DeptMapField = dtEmployee.Rows[0][itmToken.DeptMapField].ToString().Trim();
                itmEmployee.ECalDeptField = dtEmployee.Rows[0][itmToken.ECalDeptField].ToString().Trim();
                itmEmployee.SectAppLvFld = dtEmployee.Rows[0][itmToken.SectAppLvFld].ToString().Trim();
                itmEmployee.AdvMapField = dtEmployee.Rows[0][itmToken.AdvMapField].ToString().Trim();
            }

            dtEmployee.Clear();
            dtEmployee.Dispose();
            
            base.CloseCrossDB();

            return true;
        }

        

        /// <summary>
        /// Filter values for GenerateQuery plus a few settings Open reads directly: Field for
        /// CustomField, LvSort for ordering and Union for the FROM prefix. Fields start as empty
        /// strings, which GenerateQuery treats as not set, so only assigned fields filter. The
        /// in-lists and EmpSupGrp expect items joined with "','".
        /// </summary>
        public class Query
        {
            public string inApplyStp = string.Empty;
            public string inSup1 = string.Empty;
            public string inEmpNo = string.Empty;
            public string CostCenterCode = string.Empty;
            public string DepartmentCode = string.Empty;
            public string SectionCode = string.Empty;
            public string DivisionCode = string.Empty;
            public string EmpNo = string.Empty;
            public string EmpName = string.Empty;
            public string EmpAlias = string.Empty;
            public string EmpSupGrp = string.Empty;
            public string EmpSup = string.Empty;
            public string LvGrpAppQuery = string.Empty;
            public string TerminationDate = string.Empty;
            public string geTerminationDate = string.Empty;
            public string SetEmpCCDept = string.Empty;
            public string SupAppBehalf = string.Empty;
            /// <summary>
            /// The two grouping column names start filled, so EntpQueryField and the grouping
            /// filters need only values, which start empty.
            /// </summary>
            public string EntpQueryGroup1Field = "COMPANY_CODE";
            public string EntpQueryGroup1Value = string.Empty;
            public string EntpQueryGroup2Field = "LEAVE_SCHEME";
            public string EntpQueryGroup2Value = string.Empty;
            public string ECalDeptField = string.Empty;
            public string SectAppLvFld = string.Empty;
            public string AdvMapField = string.Empty;
            public string LvSort = string.Empty;
            public string TeamFilter = string.Empty;
            /// <summary>
            /// Uses "a" + company + "az" as its separator; GenerateQuery rewrites it in place when
            /// UseToken is "SUP".
            /// </summary>
            public string SupRel = string.Empty;
            /// <summary>
            /// A raw condition appended as-is to the WHERE text in OPEN mode.
            /// </summary>
            public string SqlQuery = string.Empty;
            /// <summary>
            /// "SUP" or "CALEMPNO" selects a token-driven group in GenerateQuery; both need
            /// itmToken.
            /// </summary>
            public string UseToken = string.Empty;
            /// <summary>
            /// Text placed before the table name in the FROM part.
            /// </summary>
            public string Union = string.Empty;
            /// <summary>
            /// A column list used only when Parameter.Field is CustomField.
            /// </summary>
            public string Field = string.Empty;

            public string SupervisorCode = string.Empty;
            public string SupervisorCode2 = string.Empty;
            public string SupervisorCode3 = string.Empty;
            public string SupervisorCode4 = string.Empty;
            public string SupervisorCode5 = string.Empty;
            public string Stin1Sup1 = string.Empty;
            public string Stin2Sup1 = string.Empty;
            public string Stin3Sup1 = string.Empty;
            public string Stin1Sup2 = string.Empty;
            public string Stin2Sup2 = string.Empty;
            public string Stin3Sup2 = string.Empty;
            public string Stin1Sup3 = string.Empty;
            public string Stin2Sup3 = string.Empty;
            public string Stin3Sup3 = string.Empty;
            public string Stin1Sup4 = string.Empty;
            public string Stin2Sup4 = string.Empty;
            public string Stin3Sup4 = string.Empty;
            public string Stin1Sup5 = string.Empty;
            public string Stin2Sup5 = string.Empty;
            public string Stin3Sup5 = string.Empty;

            /// <summary>
            /// Needed by UseToken and by the token column filters; null until a caller assigns it.
            /// </summary>
            public TokenItem itmToken = null;
        }

        /// <summary>
        /// Everything one call needs: the column set, the sort, the filters and the optional joins.
        /// A fresh instance means all columns, no sort, no filters and no joins.
        /// </summary>
        public class Parameter
        {
            /// <summary>
            /// Starts as Field.All, which selects "*".
            /// </summary>
            public Field Field;
            /// <summary>
            /// Starts as 0, which is not an OrderBy member, so no ORDER BY is written.
            /// </summary>
            public OrderBy OrderBy;

            public Query Query = new Query();
            public LeftJoin LeftJoin = new LeftJoin();
        }

        /// <summary>
        /// Optional joins to the CODE table, read by GenerateJoinQuery.
        /// </summary>
        public class LeftJoin
        {
            public TableCode1 Code1 = new TableCode1();
            public TableCode2 Code2 = new TableCode2();
        }

        /// <summary>
        /// Drives the CODE1 join, which is built only when Table is Selected.
        /// </summary>
        public class TableCode1
        {
            public Table Table;
            public JoinCode Query = new JoinCode();
        }

        /// <summary>
        /// Code is EMPDEPARTMENT, EMPSECTION or a literal code, and Category adds a category
        /// condition. With both empty, the join gets no ON text.
        /// </summary>
        public class JoinCode
        {
            public string Code = string.Empty;
            public string Category = string.Empty;
        }

        /// <summary>
        /// Drives the CODE2 join in the same way as TableCode1 drives CODE1.
        /// </summary>
        public class TableCode2
        {
            public Table Table;
            public JoinCode Query = new JoinCode();
        }

        /// <summary>
        /// Column sets Open can select. All has the value 0, so it is what a new Parameter holds.
        /// </summary>
        public enum Field
        {
            All,
            EMPNO,
            NO_NAME_EMAIL,
            /// <summary>
            /// An alias with the same value as NO_NAME_EMAIL, so both names give
            /// "EMP_NO,EMP_NAME,EMAIL_AC_NO".
            /// </summary>
            EmpNoNameEmail = NO_NAME_EMAIL,
            No_Name_Alias,
            EntpQueryField,
            ForDDL,
            EMPSUP,
            CalendarView,
            NewIc,
            StinBy,
            EmpSupStin,
            CustomField
        }
        /// <summary>
        /// Starts at 1, so the default 0 means unsorted.
        /// </summary>
        public enum OrderBy
        {
            EmpNo = 1,
            EmpName,
            LvSort,
            /// <summary>
            /// An alias for EmpName, so it also sorts by EMP_NAME.
            /// </summary>
            Name = EmpName
        }
        /// <summary>
        /// unSelected is 0, so both joins are off unless a caller sets Selected.
        /// </summary>
        public enum Table
        {
            unSelected,
            Selected
        }
    }
}

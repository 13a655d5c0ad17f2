/*
 * Reads and maintains rows of the EMPCCGRP table, each row linking an employee number to a
 * LINKNO/LINKCOM pair with APPLY, APPROVE, ROLE and LEAVE_CODE values. A caller fills a Parameter,
 * and Open, Insert, Update or Delete passes it to GenerateQuery, which turns each filled Query
 * field into WHERE, SET or INSERT text plus entries in a parameter dictionary through the
 * inherited GetQueryToGenerate. Open alone also calls GenerateJoinQuery, which can add a LEFT JOIN
 * to EMPLOYEE. Each public method opens its own connection and closes it on every exit path.
 * Failures return false and leave a coded message in ErrMsg.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class EmpCcGrpAdapter : EngineLeavePage
    {

        #region Enum

        /// <summary>
        /// The default value, All, selects "*". Checking and LeftJoinEmployee are aliases with the
        /// same numbers, so Open treats them exactly like EMPNO and GET_EMPCCGRP.
        /// </summary>
        public enum Field
        {
            All,
            EMPNO,
            GET_EMPCCGRP,
            // By the names the CC setup uses: the duplicate check, and the list with employee names.
            Checking = EMPNO,
            LeftJoinEmployee = GET_EMPCCGRP
        }

        /// <summary>
        /// Numbering starts at 1, so a Parameter whose OrderBy is left at its default of 0 matches
        /// no branch in Open and gets no ORDER BY. LeftJoinCountry shares the value of LinkComp and
        /// therefore sorts by LINKCOM.
        /// </summary>
        public enum OrderBy
        {
            EmpNo = 1,
            LinkNo,
            LinkComp,
            EmpCompNo,
            EmpName,
            LeftJoinCountry = LinkComp
        }
        #endregion

        #region Structure

        /// <summary>
        /// Id 0 and empty strings mean "not set". GenerateQuery skips those members, so only the
        /// fields a caller fills become conditions or columns.
        /// </summary>
        public class Query
        {
            public int Id = 0;
            public string EmpNo = string.Empty;
            public string LinkComp = string.Empty;
            public string LinkNo = string.Empty;
            public string Apply = string.Empty;
            public string Approve = string.Empty;
            public string Role = string.Empty;
            public string Leave_Code = string.Empty;

        }


        #endregion

        #region Parameter Function

        /// <summary>
        /// Carries all input for one call: the column choice, the sort, the row criteria or values,
        /// and the optional EMPLOYEE join.
        /// </summary>
        public class Parameter
        {
            public EmpCcGrpAdapter.Field Field;
            public OrderBy OrderBy;
            public Query Query = new Query();
            public LeftJoin LeftJoin = new LeftJoin();
        }

        #endregion

        #region LeftJoin

        /// <summary>
        /// Employee is the only join that GenerateJoinQuery looks at.
        /// </summary>
        public class LeftJoin
        {
            public TableName Employee = new TableName();
        }

        /// <summary>
        /// The join is built only when Table is Selected. Query holds the conditions that go after
        /// ON.
        /// </summary>
        public class TableName
        {
            public Table Table;
            public JoinQuery Query = new JoinQuery();
        }
        #endregion
        #region Table

        /// <summary>
        /// Selected is 1, so the default of 0 means no join is added. Employee is an alias of
        /// Selected.
        /// </summary>
        public enum Table
        {
            Selected = 1,
            Employee = Selected
        }

        #endregion

        #region JoinQuery

        /// <summary>
        /// EmpNo acts as a switch, not as a value: only the exact text "LINKNO" adds the
        /// EMPLOYEE.EMP_NO = EMPCCGRP.LINKNO key match. TerminationDate is written straight into
        /// the join as a quoted literal.
        /// </summary>
        public class JoinQuery
        {
            public string EmpNo = string.Empty;
            public string TerminationDate = string.Empty;
        }

        /// <summary>
        /// Used as the FROM, INSERT INTO, UPDATE and DELETE target. It is also the prefix the join
        /// and field lists use to qualify EMPCCGRP columns.
        /// </summary>
        private string sTable = "EMPCCGRP";

        #endregion

        #region Open
        /// <summary>
        /// Builds "select fields from EMPCCGRP join where order" and fills dtEmpCcGrp through
        /// DbConn.OpenTable. On a generation failure the connection is closed before returning
        /// false.
        /// </summary>
        public bool Open(ref DataTable dtEmpCcGrp, EmpCcGrpAdapter.Parameter prmCode)
        {
            try
            {
                OpenDB();
                System.Collections.Generic.Dictionary<string, object> dnParam = new System.Collections.Generic.Dictionary<string, object>();

                string sQuery;
                string sWhere = "";
                string sViewTable = "";
                // For OPEN, the criteria text comes back in sWhere, and its values are collected
                // in dnParam for OpenTable.
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sViewTable, ref sWhere, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpEmpCcGrp0087";
                    CloseDB();
                    return false;
                }

                if (sWhere.Trim() != "")
                    sWhere = " WHERE " + sWhere + " ";

                // GenerateJoinQuery starts sViewTable over. The text between the table name and
                // WHERE is therefore only the LEFT JOIN clause, or empty when no join is selected.
                if (!GenerateJoinQuery(DbConn, prmCode, ref sViewTable, ref dnParam))
                {
                    ErrMsg = "error : Generate Join Query Open " + sTable + ".#AdpEmpCcGrp0097";
                    CloseDB();
                    return false;
                }
                string sField = "*";

                if (prmCode.Field != EmpCcGrpAdapter.Field.All)
                {
                    switch (prmCode.Field)
                    {
                        case EmpCcGrpAdapter.Field.EMPNO:
                            sField = "EMPNO";
                            break;
                        // This list names EMPLOYEE.EMP_NAME and EMPLOYEE.TERMINATION_DATE, so it
                        // only works together with the EMPLOYEE join. The same holds for
                        // OrderBy.EmpName.
                        case EmpCcGrpAdapter.Field.GET_EMPCCGRP:
                            sField = @" rtrim(EMPCCGRP.LINKNO) as LINKNO,rtrim(EMPLOYEE.EMP_NAME) as EMP_NAME,APPLY,APPROVE,rtrim(LINKCOM) as LINKCOM, rtrim(LEAVE_CODE) as LEAVE_CODE, EMPCCGRP.ID, EMPLOYEE.TERMINATION_DATE ";
                            break;
                    }
                }

                string sOR_sOR_sORDER_BY = " ";

                // EmpCompNo sorts by employee, then LINKCOM, then LINKNO. Any value without a
                // branch, including 0, leaves a single space.
                if (prmCode.OrderBy == EmpCcGrpAdapter.OrderBy.EmpNo)
                    sOR_sOR_sORDER_BY = " order by EMPNO ";
                else if (prmCode.OrderBy == EmpCcGrpAdapter.OrderBy.LinkComp)
                    sOR_sOR_sORDER_BY = " order by LINKCOM ";
                else if (prmCode.OrderBy == EmpCcGrpAdapter.OrderBy.LinkNo)
                    sOR_sOR_sORDER_BY = " order by LINKNO ";
                else if (prmCode.OrderBy == EmpCcGrpAdapter.OrderBy.EmpCompNo)
                    sOR_sOR_sORDER_BY = " order by EMPNO,LINKCOM,LINKNO ";
                else if (prmCode.OrderBy == EmpCcGrpAdapter.OrderBy.EmpName)
                    sOR_sOR_sORDER_BY = " order by EMPLOYEE.EMP_NAME ";



                // With the list-with-names setup, this yields "select rtrim(...)... from EMPCCGRP
                // LEFT JOIN EMPLOYEE ON ... WHERE ... order by ...". Empty parts collapse to
                // spaces.
                sQuery = @"select {0} from {1} {2} {3} {4}";

                sQuery = string.Format(sQuery, sField, sTable, sViewTable, sWhere, sOR_sOR_sORDER_BY);
                bool bReturn = DbConn.OpenTable(sQuery, ref dtEmpCcGrp, dnParam);

                if (!bReturn)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpCcGrp0136";

                CloseDB();
                return bReturn;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpCcGrp0143";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region Insert

        /// <summary>
        /// Inserts one row built only from the Query fields that are set. Id is never written,
        /// because GenerateQuery adds ID only for OPEN.
        /// </summary>
        public bool Insert(EmpCcGrpAdapter.Parameter prmCode)
        {
            try
            {
                OpenDB();
                System.Collections.Generic.Dictionary<string, object> dnParam = new System.Collections.Generic.Dictionary<string, object>();

                string sColumn = "";
                string sValue = "";

                // For INSERT, the sViewTable slot of GenerateQuery carries the column list and the
                // sQuery slot carries the matching value list. Each is then wrapped in
                // parentheses.
                if (!GenerateQuery(DbConn, prmCode, "INSERT", ref sColumn, ref sValue, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpEmpCcGrp0163";
                    CloseDB();
                    return false;
                }

                if (sColumn != "")
                    sColumn = " ( " + sColumn + " ) ";
                if (sValue != "")
                    sValue = " ( " + sValue + " ) ";
                string sQuery = "INSERT INTO {0} {1} VALUES {2}";
                sQuery = string.Format(sQuery, sTable, sColumn, sValue);
                bool bReturn = DbConn.ExecuteNonQuery(sQuery, false, dnParam);
                if (!bReturn)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpCcGrp0180";

                CloseDB();
                return bReturn;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpCcGrp0187";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Updates the single row whose ID equals Query.Id, setting the other filled Query fields.
        /// </summary>
        public bool Update(EmpCcGrpAdapter.Parameter prmCode)
        {
            try
            {
                OpenDB();
                System.Collections.Generic.Dictionary<string, object> dnParam = new System.Collections.Generic.Dictionary<string, object>();

                string sQuery;
                string sValue = "";
                string sConValue;
                string sViewTable = "";

                if (!GenerateQuery(DbConn, prmCode, "UPDATE", ref sViewTable, ref sValue, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpEmpCcGrp0208";
                    CloseDB();
                    return false;
                }

                bool bReturn = true;
                // If Id is 0 or no field is set, nothing is sent to the database and true is
                // returned. A caller cannot tell this case apart from a real update.
                if (prmCode.Query.Id != 0 && sValue != "")
                {
                    sConValue = " WHERE ID=" + prmCode.Query.Id.ToString();
                    sValue = " " + sValue + " ";
                    sQuery = "UPDATE {0} SET {1} {2}";
                    sQuery = string.Format(sQuery, sTable, sValue, sConValue);
                    bReturn = DbConn.ExecuteNonQuery(sQuery, false, dnParam);

                    if (!bReturn)
                        ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpCcGrp0225";
                }
                CloseDB();
                return bReturn;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpCcGrp0233";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region Delete

        /// <summary>
        /// Deletes the rows that match the same criteria Open would use.
        /// </summary>
        public bool Delete(EmpCcGrpAdapter.Parameter prmCode)
        {
            try
            {
                OpenDB();
                System.Collections.Generic.Dictionary<string, object> dnParam = new System.Collections.Generic.Dictionary<string, object>();

                string sQuery;
                string sValue = "";
                string sViewTable = "";
                // "OPEN" is passed on purpose, so the criteria come back as WHERE conditions. This
                // includes ID and the Role "NULL" test, which the other modes leave out.
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sViewTable, ref sValue, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpEmpCcGrp0253";
                    CloseDB();
                    return false;
                }

                bool bReturn = true;
                // With no Query field set, sValue stays empty and the DELETE has no WHERE clause,
                // so it applies to every row in EMPCCGRP.
                if (sValue.Trim() != "")
                    sValue = " WHERE " + sValue + " ";
                sQuery = "DELETE FROM {0} {1}";
                sQuery = string.Format(sQuery, sTable, sValue);
                bReturn = DbConn.ExecuteNonQuery(sQuery, false, dnParam);

                if (!bReturn)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpCcGrp0267";

                CloseDB();
                return bReturn;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpCcGrp0275";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region GenerateQuery

        /// <summary>
        /// Appends one piece of text per filled Query field, in a fixed order: ID, EMPNO, LINKCOM,
        /// LINKNO, APPLY, APPROVE, ROLE, LEAVE_CODE. The result goes into sQuery and sViewTable,
        /// with values in dnParam. Any exception becomes a false return.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, EmpCcGrpAdapter.Parameter prmCode, string sProcess, ref string sViewTable, ref string sQuery, ref System.Collections.Generic.Dictionary<string, object> dnParam)
        {
            sQuery = "";
            try
            {

                // ID is only a filter. In INSERT and UPDATE modes it is never turned into a column
                // or a SET item.
                if (prmCode.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmCode.Query.Id, sProcess);
                }
                if (!string.IsNullOrEmpty(prmCode.Query.EmpNo))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPNO", prmCode.Query.EmpNo, sProcess);
                if (!string.IsNullOrEmpty(prmCode.Query.LinkComp))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LINKCOM", prmCode.Query.LinkComp, sProcess);
                if (!string.IsNullOrEmpty(prmCode.Query.LinkNo))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LINKNO", prmCode.Query.LinkNo, sProcess);
                if (!string.IsNullOrEmpty(prmCode.Query.Apply))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPLY", prmCode.Query.Apply, sProcess);
                if (!string.IsNullOrEmpty(prmCode.Query.Approve))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVE", prmCode.Query.Approve, sProcess);
                // The literal text "NULL" is a marker meaning "no role". In OPEN mode it matches
                // rows whose ROLE is null or empty; in other modes it adds nothing. Any other text
                // is handled like the other fields. The else belongs to the inner if.
                if (!string.IsNullOrEmpty(prmCode.Query.Role))
                    if (prmCode.Query.Role == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND (ROLE IS NULL OR ROLE='') " : " (ROLE IS NULL OR ROLE='') ");

                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ROLE", prmCode.Query.Role, sProcess);
                if (!string.IsNullOrEmpty(prmCode.Query.Leave_Code))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmCode.Query.Leave_Code, sProcess);
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

        #region GenerateJoinQuery

        /// <summary>
        /// Builds " LEFT JOIN EMPLOYEE ON &lt;conditions&gt;" into sQuery when the Employee join is
        /// selected, and leaves it empty otherwise. At least one condition must be set, since the
        /// ON keyword is added in either case.
        /// </summary>
        private bool GenerateJoinQuery(DbConnect DbConn, EmpCcGrpAdapter.Parameter prmCode, ref string sQuery, ref System.Collections.Generic.Dictionary<string, object> dnParam)
        {
            sQuery = "";
            try
            {

                if (prmCode.LeftJoin.Employee.Table == EmpCcGrpAdapter.Table.Selected)
                {
                    sQuery = "";

                    if (!string.IsNullOrEmpty(prmCode.LeftJoin.Employee.Query.EmpNo))
                    {
                        // Example: setting EmpNo to "LINKNO" and TerminationDate to d gives
                        // "EMPLOYEE.EMP_NO = EMPCCGRP.LINKNO AND (TERMINATION_DATE is null or
                        // TERMINATION_DATE >= 'd')". Rows with no termination date, or one on or
                        // after d, then still join.
                        if (prmCode.LeftJoin.Employee.Query.EmpNo == "LINKNO")
                        {
                            sQuery += (sQuery.Length > 0 ? " AND EMPLOYEE.EMP_NO = EMPCCGRP.LINKNO " : " EMPLOYEE.EMP_NO = EMPCCGRP.LINKNO ");

                        }
                    }
                    if (!string.IsNullOrEmpty(prmCode.LeftJoin.Employee.Query.TerminationDate))
                    {
                        // The date goes into the SQL text rather than dnParam, so single quotes
                        // are doubled to keep the literal closed.
                        string sTerminationDate = prmCode.LeftJoin.Employee.Query.TerminationDate.Replace("'", "''");
                        sQuery += (sQuery.Length > 0 ? " AND (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sTerminationDate + @"') "
                            : " (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sTerminationDate + @"') ");
                    }

                    // This prefix is added after the conditions are joined, so the AND logic above
                    // only needs to know whether an earlier condition exists.
                    sQuery = " LEFT JOIN EMPLOYEE ON " + sQuery;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

    }
}

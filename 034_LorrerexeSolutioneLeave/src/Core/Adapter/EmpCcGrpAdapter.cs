/*
 * Builds and runs select, insert, update and delete statements against the EMPCCGRP table from a
 * Parameter object, which bundles a Query of field values, a column choice and a sort order. All
 * four public methods call GenerateQuery. It walks the Query fields in a fixed order and, for each
 * one that is set, adds a parameter and appends a fragment whose shape depends on the mode string:
 * AND-joined conditions for "OPEN", comma-joined assignments for "UPDATE", and matching column and
 * placeholder lists for "INSERT". Delete reuses the "OPEN" mode to get its conditions. Errors from
 * the connection are copied into the inherited error message, and any exception makes a method
 * return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Core.Adapter
{
    public class EmpCcGrpAdapter : BaseAdapter
    {
        /// <summary>
        /// Name of the table every statement here targets; it goes into the SQL through
        /// string.Format, not as a parameter.
        /// </summary>
        private string sTable = "EMPCCGRP";
        /// <summary>
        /// Field values used as filters, new values or insert data; an empty string, or 0 for Id,
        /// leaves that field out of the statement.
        /// </summary>
        public class Query
        {
            public int Id;
            public string EmpNo = string.Empty;
            public string LinkComp = string.Empty;
            public string LinkNo = string.Empty;
            public string Apply = string.Empty;
            public string Approve = string.Empty;
            public string Role = string.Empty;
            public string Leave_Code = string.Empty;
        }

        public class Parameter
        {
            /// <summary>
            /// All selects every column; EMPNO limits Open to that one column.
            /// </summary>
            public Field Field = Field.All;
            public OrderBy OrderBy = OrderBy.EmpNo;
            public Query Query = new Query();

        }

        public enum Field
        {
            All = 0,
            EMPNO = 1,
        }

        public enum OrderBy
        {
            EmpNo = 0,
            LinkNo = 1,
            LinkComp = 2,
        }

        /// <summary>
        /// Fills sQuery, sViewTable and dnParam from the set Query fields in the order ID, EMPNO,
        /// LINKCOM, LINKNO, APPLY, APPROVE, ROLE, LEAVE_CODE. sQuery is cleared first, while
        /// sViewTable is only appended to, and only in "INSERT" mode. Any other mode string adds
        /// parameters but no text. For example, "OPEN" with EmpNo "E1" and Role "R" gives "
        /// EMPNO=pEMPNO  AND ROLE=pROLE ", where p stands for ParamSyntax, and dnParam holds the
        /// keys EMPNO and ROLE.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmCode, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, Object> dnParam)
        {
            sQuery = "";
            try
            {
                // Id produces text only in "OPEN" mode; in the other modes it is still added to
                // the parameters, and Update writes the ID into its where clause itself.
                if (prmCode.Query.Id != 0)
                {
                    // Dictionary keys here are the bare column names, without the ParamSyntax
                    // prefix that the placeholders in the SQL carry.
                    dnParam.Add("ID", prmCode.Query.Id);
                    if (sProcess == "OPEN")
                        sQuery = " ID = " + DbConn.ParamSyntax + "ID ";
                }

                if (!String.IsNullOrEmpty(prmCode.Query.EmpNo))
                {
                    dnParam.Add("EMPNO", prmCode.Query.EmpNo);
                    // The length check picks the joiner: the first fragment has none, and later
                    // ones are preceded by AND, a comma, or a comma in both insert lists.
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND EMPNO=" + DbConn.ParamSyntax + "EMPNO " : " EMPNO=" + DbConn.ParamSyntax + "EMPNO ");
                    else if (sProcess == "UPDATE")
                        sQuery += (sQuery.Length > 0 ? " ,EMPNO=" + DbConn.ParamSyntax + "EMPNO " : " EMPNO=" + DbConn.ParamSyntax + "EMPNO ");
                    else if (sProcess == "INSERT")
                    {
                        // In "INSERT" mode the column name goes into sViewTable and its
                        // placeholder into sQuery in the same step, so both lists keep the same
                        // length and order.
                        sViewTable += (sViewTable.Length > 0 ? " , EMPNO " : " EMPNO ");
                        sQuery += (sQuery.Length > 0 ? " , " + DbConn.ParamSyntax + "EMPNO " : " " + DbConn.ParamSyntax + "EMPNO ");
                    }
                }
                if (!String.IsNullOrEmpty(prmCode.Query.LinkComp))
                {
                    // The LinkComp value is stored under the column name LINKCOM.
                    dnParam.Add("LINKCOM", prmCode.Query.LinkComp);
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND LINKCOM=" + DbConn.ParamSyntax + "LINKCOM " : " LINKCOM=" + DbConn.ParamSyntax + "LINKCOM ");
                    else if (sProcess == "UPDATE")
                        sQuery += (sQuery.Length > 0 ? " ,LINKCOM=" + DbConn.ParamSyntax + "LINKCOM " : " LINKCOM=" + DbConn.ParamSyntax + "LINKCOM ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable += (sViewTable.Length > 0 ? " , LINKCOM " : " LINKCOM ");
                        sQuery += (sQuery.Length > 0 ? " , " + DbConn.ParamSyntax + "LINKCOM " : " " + DbConn.ParamSyntax + "LINKCOM ");
                    }
                }
                if (!String.IsNullOrEmpty(prmCode.Query.LinkNo))
                {
                    dnParam.Add("LINKNO", prmCode.Query.LinkNo);
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND LINKNO=" + DbConn.ParamSyntax + "LINKNO " : " LINKNO=" + DbConn.ParamSyntax + "LINKNO ");
                    else if (sProcess == "UPDATE")
                        sQuery += (sQuery.Length > 0 ? " ,LINKNO=" + DbConn.ParamSyntax + "LINKNO " : " LINKNO=" + DbConn.ParamSyntax + "LINKNO ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable += (sViewTable.Length > 0 ? " , LINKNO " : " LINKNO ");
                        sQuery += (sQuery.Length > 0 ? " , " + DbConn.ParamSyntax + "LINKNO " : " " + DbConn.ParamSyntax + "LINKNO ");
                    }
                }
                if (!String.IsNullOrEmpty(prmCode.Query.Apply))
                {
                    dnParam.Add("APPLY", prmCode.Query.Apply);
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND APPLY=" + DbConn.ParamSyntax + "APPLY " : " APPLY=" + DbConn.ParamSyntax + "APPLY ");
                    else if (sProcess == "UPDATE")
                        sQuery += (sQuery.Length > 0 ? " ,APPLY=" + DbConn.ParamSyntax + "APPLY " : " APPLY=" + DbConn.ParamSyntax + "APPLY ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable += (sViewTable.Length > 0 ? " , APPLY " : " APPLY ");
                        sQuery += (sQuery.Length > 0 ? " , " + DbConn.ParamSyntax + "APPLY " : " " + DbConn.ParamSyntax + "APPLY ");
                    }
                }
                if (!String.IsNullOrEmpty(prmCode.Query.Approve))
                {
                    dnParam.Add("APPROVE", prmCode.Query.Approve);
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND APPROVE=" + DbConn.ParamSyntax + "APPROVE " : " APPROVE=" + DbConn.ParamSyntax + "APPROVE ");
                    else if (sProcess == "UPDATE")
                        sQuery += (sQuery.Length > 0 ? " ,APPROVE=" + DbConn.ParamSyntax + "APPROVE " : " APPROVE=" + DbConn.ParamSyntax + "APPROVE ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable += (sViewTable.Length > 0 ? " , APPROVE " : " APPROVE ");
                        sQuery += (sQuery.Length > 0 ? " , " + DbConn.ParamSyntax + "APPROVE " : " " + DbConn.ParamSyntax + "APPROVE ");
                    }
                }
                if (!String.IsNullOrEmpty(prmCode.Query.Role))
                {
                    dnParam.Add("ROLE", prmCode.Query.Role);
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND ROLE=" + DbConn.ParamSyntax + "ROLE " : " ROLE=" + DbConn.ParamSyntax + "ROLE ");
                    else if (sProcess == "UPDATE")
                        sQuery += (sQuery.Length > 0 ? " ,ROLE=" + DbConn.ParamSyntax + "ROLE " : " ROLE=" + DbConn.ParamSyntax + "ROLE ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable += (sViewTable.Length > 0 ? " , ROLE " : " ROLE ");
                        sQuery += (sQuery.Length > 0 ? " , " + DbConn.ParamSyntax + "ROLE " : " " + DbConn.ParamSyntax + "ROLE ");
                    }
                }
                if (!String.IsNullOrEmpty(prmCode.Query.Leave_Code))
                {
                    dnParam.Add("LEAVE_CODE", prmCode.Query.Leave_Code);
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND LEAVE_CODE=" + DbConn.ParamSyntax + "LEAVE_CODE " : " LEAVE_CODE=" + DbConn.ParamSyntax + "LEAVE_CODE ");
                    else if (sProcess == "UPDATE")
                        sQuery += (sQuery.Length > 0 ? " ,LEAVE_CODE=" + DbConn.ParamSyntax + "LEAVE_CODE " : " LEAVE_CODE=" + DbConn.ParamSyntax + "LEAVE_CODE ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable += (sViewTable.Length > 0 ? " , LEAVE_CODE " : " LEAVE_CODE ");
                        sQuery += (sQuery.Length > 0 ? " , " + DbConn.ParamSyntax + "LEAVE_CODE " : " " + DbConn.ParamSyntax + "LEAVE_CODE ");
                    }
                }
            }
            catch
            {
                // Dictionary.Add throws if a key is already present, so a dnParam passed in that
                // already holds one of these keys makes this method return false.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Selects rows from EMPCCGRP under the caller's table name, filtered by the set Query
        /// fields and sorted by the chosen OrderBy.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, Parameter prmCode)
        {

            try
            {
                Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
                string sConstr = "";
                string sFld = "";
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sFld, ref sConstr, ref dnParam))
                {
                    sErrMsg = "#error : Generate Query Open Code.";
                    return false;
                }

                // A WHERE keyword is added only for a non-blank condition, so an empty Query
                // selects the whole table.
                if (sConstr.Trim() != "")
                    sConstr = " WHERE " + sConstr + " ";

                string sFields = "*";

                switch (prmCode.Field)
                {
                    case Field.EMPNO:
                        sFields = "EMPNO";
                        break;
                    default:
                        break;
                }

                // The three-column ordering is kept only when OrderBy holds a value outside its
                // three named members, since each of those replaces it below.
                string sQuery = " order by EMPNO,LINKCOM,LINKNO ";
                if (prmCode.OrderBy == OrderBy.EmpNo)
                    sQuery = " order by EMPNO ";
                else if (prmCode.OrderBy == OrderBy.LinkComp)
                    sQuery = " order by LINKCOM ";
                else if (prmCode.OrderBy == OrderBy.LinkNo)
                    sQuery = " order by LINKNO ";

                // For example, Field.EMPNO and OrderBy.LinkNo with EmpNo set yield "select EMPNO
                // from EMPCCGRP  WHERE  EMPNO=pEMPNO    order by LINKNO ".
                string sSelect = "select {0} from {1} {2} {3}";
                sSelect = string.Format(sSelect, sFields, sTable, sConstr, sQuery);

                bool bRst = DbConn.OpenTable(sSelect, sTableName, dnParam);
                if (!bRst)
                {
                    base.ErrMsg = DbConn.ErrMsg;
                }

                return bRst;
            }
            catch
            {
                // Any exception, including one from OpenTable, lands here and returns false
                // without setting an error message.
                return false;
            }
        }

        /// <summary>
        /// Inserts one row holding only the set Query fields. GenerateQuery's view-table argument
        /// receives sConstr, so sConstr becomes the column list and sFld the placeholder list. For
        /// example, EmpNo and Apply set give INSERT INTO EMPCCGRP ( EMPNO , APPLY ) VALUES ( pEMPNO
        /// , pAPPLY ), spacing aside.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, Parameter prmCode)
        {
            try
            {
                Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
                string sFld = "";
                string sConstr = "";

                if (!GenerateQuery(dbConn, prmCode, "INSERT", ref sConstr, ref sFld, ref dnParam))
                {
                    sErrMsg = "#error : Generate Query Insert Code.";
                    return false;
                }

                if (sConstr != "")
                    sConstr = " ( " + sConstr + " ) ";

                if (sFld != "")
                    sFld = " ( " + sFld + " ) ";

                string sQuery = "INSERT INTO {0} {1} VALUES {2}";
                sQuery = string.Format(sQuery, sTable, sConstr, sFld);

                bool bRst = dbConn.ExecuteNonQuery(sQuery, false, dnParam);
                if (!bRst)
                    base.ErrMsg = dbConn.ErrMsg;

                return bRst;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sets every non-empty Query field other than Id on the row whose ID equals Query.Id. The
        /// assignment list comes back in sFld, while sConstr stays empty because "UPDATE" mode
        /// never writes the view-table argument.
        /// </summary>
        public bool Update(ref DbConnect dbConn, Parameter prmCode)
        {
            try
            {
                Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
                string sFld = "";
                string sConstr = "";
                string sConstrFld = "";

                if (!GenerateQuery(dbConn, prmCode, "UPDATE", ref sConstr, ref sFld, ref dnParam))
                {
                    sErrMsg = "#error : Generate Query Update Code.";
                    return false;
                }
                bool bRst = true;
                // The statement runs only when an Id is given and at least one field is set;
                // otherwise nothing is sent and the method returns true. For example, Id 7 with
                // Role "R" gives "UPDATE EMPCCGRP SET  ROLE=pROLE  WHERE ID=7".
                if (prmCode.Query.Id != 0 && sFld != "")
                {
                    // The ID is written into the text as its integer value rather than through a
                    // placeholder.
                    sConstrFld = " WHERE ID=" + prmCode.Query.Id;

                    if (sFld != "")
                        sFld = " " + sFld + " ";

                    string sQuery = "UPDATE {0} SET {1} {2}";
                    sQuery = string.Format(sQuery, sTable, sFld, sConstrFld);

                    bRst = dbConn.ExecuteNonQuery(sQuery, false, dnParam);
                    if (!bRst)
                        base.ErrMsg = dbConn.ErrMsg;
                }

                return bRst;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the rows that match the set Query fields, using the same AND-joined conditions
        /// that Open builds.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, Parameter prmCode)
        {
            try
            {
                Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
                string sConstrFld = "";
                string sFld = "";
                if (!GenerateQuery(dbConn, prmCode, "OPEN", ref sFld, ref sConstrFld, ref dnParam))
                {
                    sErrMsg = "#error : Generate Query Delete Code.";
                    return false;
                }

                bool bRst = true;
                // With no Query field set, no WHERE is added, and the statement targets every row
                // of EMPCCGRP.
                if (sConstrFld.Trim() != "")
                    sConstrFld = " WHERE " + sConstrFld + " ";

                string sQuery = "DELETE FROM {0} {1}";
                sQuery = string.Format(sQuery, sTable, sConstrFld);

                bRst = dbConn.ExecuteNonQuery(sQuery, false, dnParam);
                if (!bRst)
                    base.ErrMsg = dbConn.ErrMsg;

                return bRst;
            }
            catch
            {
                // As in the other methods, an exception yields false without an error message.
                return false;
            }
        }
    }
}

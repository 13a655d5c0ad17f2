/*
 * Reads and writes rows of LV_EMP_PROMOTE, matched by employee code, leave scheme, effective date
 * or row ID. Callers fill a Parameter. Open, Insert, Update and Delete each open the database,
 * build clause text and bound values through GenerateQuery, run one statement and close the
 * database again. GenerateQuery relies on GetQueryToGenerate, and the methods rely on OpenDB,
 * CloseDB, DbConn and ErrMsg from EngineLeavePage. Failures return false with a tagged message in
 * ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class LvEmpPromoteAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name formatted into every statement and error message of this class.
        /// </summary>
        private string sTable = "LV_EMP_PROMOTE";

        /// <summary>
        /// Filter and column values. Empty strings and an Id of 0 mean not set. EmpNo is matched
        /// against the EMPCODE column and EfectiveDate against EFFECTIVE_DATE.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// A filter for Open and Delete only. Update uses it as its row key, and Insert leaves
            /// it out.
            /// </summary>
            public int Id = 0;
            public string EmpNo = string.Empty;
            /// <summary>
            /// When opening or deleting, the marker NULL selects rows whose LEAVE_SCHEME is null or
            /// empty. On insert or update the marker adds nothing.
            /// </summary>
            public string LeaveScheme = string.Empty;
            public string EfectiveDate = string.Empty;

            public Query() { }
        }

        /// <summary>
        /// The default Field is All, which selects every column. The default OrderBy is 0, which
        /// matches no member, so Open adds no order by clause.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public Query Query = new Query();

            public Parameter() { }
        }

        /// <summary>
        /// EMPNO narrows Open to the EMPCODE column; All and any unhandled value give *.
        /// </summary>
        public enum Field
        {
            All,
            EMPNO
        }

        public enum OrderBy
        {
            EmpNo = 1,
            EffectiveDate
        }

        /// <summary>
        /// Selects LV_EMP_PROMOTE rows into dtLvEmpPromote, filtered by the conditions
        /// GenerateQuery builds in OPEN mode. Example: EmpNo set with OrderBy.EffectiveDate gives
        /// select * from LV_EMP_PROMOTE  WHERE &lt;EMPCODE condition&gt;  order by EFFECTIVE_DATE.
        /// Every path closes the database before returning.
        /// </summary>
        public bool Open(ref DataTable dtLvEmpPromote, Parameter prmCode)
        {
            try
            {
                // database connection
                OpenDB();

                Dictionary<string, object> parameter = new Dictionary<string, object>();

                string sWhere = "";
                string sViewTable = "";

                // query generation
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sViewTable, ref sWhere, ref parameter))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpLvEmpPromote0056";
                    CloseDB();
                    return false;
                }

                // No WHERE is added when no filter is set, so the whole table is read.
                if (sWhere.Trim() != "") sWhere = " WHERE " + sWhere + " ";

                string sField = "*";
                if (prmCode.Field > Field.All)
                    switch (prmCode.Field)
                    {
                        case Field.EMPNO:
                            sField = "EMPCODE";
                            break;
                    }

                // The space keeps the format slot filled when OrderBy is 0.
                string sOrderBy = " ";
                if (prmCode.OrderBy == OrderBy.EmpNo)
                    sOrderBy = " order by EmpCode ";
                else if (prmCode.OrderBy == OrderBy.EffectiveDate)
                    sOrderBy = " order by EFFECTIVE_DATE ";

                string sSql = "select {0} from {1} {2} {3}";
                sSql = String.Format(sSql, sField, sTable, sWhere, sOrderBy);
                bool bResult = DbConn.OpenTable(sSql, ref dtLvEmpPromote, parameter);
                if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLvEmpPromote0092";

                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLvEmpPromote0100";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Adds one row from the non-empty Query values. The column list comes back through
        /// GenerateQuery's sViewTable slot and the values through sQuery, which is why sViewField
        /// precedes sViewValue in the call. Id is not sent, and a LeaveScheme of NULL is left out
        /// of the row.
        /// </summary>
        public bool Insert(Parameter prmCode)
        {
            try
            {
                // database connection
                OpenDB();

                // initiation, vatiable definition
                Dictionary<string, object> parameter = new Dictionary<string, object>();

                string sViewField = "";
                string sViewValue = "";

                // generation Query
                if (!GenerateQuery(DbConn, prmCode, "INSERT", ref sViewField, ref sViewValue, ref parameter))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpLvEmpPromote0120";
                    CloseDB();
                    return false;
                }

                // Query setting
                if (sViewField != "") sViewField = " ( " + sViewField + " ) ";
                // Parentheses are added only around a list that has content.
                if (sViewValue != "") sViewValue = " ( " + sViewValue + " ) ";

                // Query Execution, store to dbase
                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                sSql = String.Format(sSql, sTable, sViewField, sViewValue);
                bool bResult = DbConn.ExecuteNonQuery(sSql, false, parameter);
                if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLvEmpPromote0137";

                // database disconnection
                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLvEmpPromote0145";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Updates the row whose ID equals Query.Id, using the SET text GenerateQuery builds in
        /// UPDATE mode. Id itself is excluded from that text.
        /// </summary>
        public bool Update(Parameter prmCode)
        {
            try
            {
                // database connection
                OpenDB();

                // variable and data source definition
                Dictionary<string, object> parameter = new Dictionary<string, object>();

                string sSql = "";
                string sViewField = "";
                string sViewTable = "";
                string sViewWhere = "";

                // generate Query with parameter
                if (!GenerateQuery(DbConn, prmCode, "UPDATE", ref sViewTable, ref sViewField, ref parameter))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpLvEmpPromote0166";
                    CloseDB();
                    return false;
                }

                // True by default, so that Id 0 or nothing to set returns success without running
                // a statement.
                bool bResult = true;

                // update
                if (prmCode.Query.Id != 0 && sViewField != "")
                {
                    // query update
                    sViewWhere = " WHERE ID=" + prmCode.Query.Id.ToString();
                    // Example: Id 7 with EmpNo set gives UPDATE LV_EMP_PROMOTE SET  <EMPCODE
                    // assignment>   WHERE ID=7.
                    sViewField = " " + sViewField + " ";
                    sSql = "UPDATE {0} SET {1} {2}";

                    // generate Query
                    sSql = String.Format(sSql, sTable, sViewField, sViewWhere);

                    // execute query, store to dbase
                    bResult = DbConn.ExecuteNonQuery(sSql, false, parameter);

                    if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLvEmpPromote0183";
                }

                // database disconnection
                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLvEmpPromote0191";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Deletes with Open's filters, because GenerateQuery is called in OPEN mode. With no
        /// filter set there is no WHERE, and every row of LV_EMP_PROMOTE is removed.
        /// </summary>
        public bool Delete(Parameter prmCode)
        {
            try
            {
                // database connection
                OpenDB();

                // Variable definition
                Dictionary<string, object> parameter = new Dictionary<string, object>();

                string sSql = "";
                string sViewWhere = "";
                string sViewTable = "";

                // Query Generation
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sViewTable, ref sViewWhere, ref parameter))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpLvEmpPromote0211";
                    CloseDB();
                    return false;
                }

                bool bResult = true;

                if (sViewWhere.Trim() != "") sViewWhere = " WHERE " + sViewWhere + " ";

                sSql = "DELETE FROM {0} {1}";
                sSql = String.Format(sSql, sTable, sViewWhere);

                // execute query, store to dbase
                bResult = DbConn.ExecuteNonQuery(sSql, false, parameter);
                if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLvEmpPromote0225";

                // database disconnection
                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLvEmpPromote0233";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Adds a piece for each set value in the order Id, EmpNo, EfectiveDate, LeaveScheme; Id
        /// and the NULL marker take part in OPEN mode only. sQuery is reset first, sViewTable is
        /// left as the caller passed it, and any exception becomes a plain false.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmCode, string sProcess,
                                       ref string sViewTable, ref string sQuery,
                                       ref Dictionary<string, object> dnParam)
        {
            sQuery = "";
            try
            {
                // Query Generation for all Parameter
                if (prmCode.Query.Id != 0)
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmCode.Query.Id, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.EmpNo))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPCODE", prmCode.Query.EmpNo, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.EfectiveDate))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EFFECTIVE_DATE", prmCode.Query.EfectiveDate, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.LeaveScheme))
                    if (prmCode.Query.LeaveScheme == "NULL")
                    {
                        // AND is prefixed only when an earlier piece already wrote text. For
                        // example, with EmpNo set the text ends in AND (LEAVE_SCHEME IS NULL OR
                        // LEAVE_SCHEME='').
                        if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') " : " (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') ");
                    }
                    else 
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_SCHEME", prmCode.Query.LeaveScheme, sProcess);
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}

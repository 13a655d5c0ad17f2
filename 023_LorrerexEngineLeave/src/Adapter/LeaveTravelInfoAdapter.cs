/*
 * Reads, inserts, updates and deletes LEAVETRAVELINFO rows using the connection and query helpers
 * of EngineLeavePage. Each public method opens the connection and lets GenerateQuery turn the set
 * fields of Parameter.Query into SQL fragments plus a parameter dictionary. It then builds and
 * runs one statement, closes the connection and reports success as a Boolean, with details in
 * ErrMsg. Parameter.Field and OrderBy affect only Open, where they narrow the selected column or
 * sort by employee code. Update and Delete run only when there is a key or at least one condition;
 * otherwise they return true without touching the database.
 */
namespace Lorrerex.Engine.Leave.Adapter {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Lorrerex.Engine.Leave;

    public class LeaveTravelInfoAdapter : EngineLeavePage {

        /// <summary>
        /// Picks the single column Open returns; All, the default, selects every column.
        /// </summary>
        public enum Field {
            All = 0,

            EMPNO = 1,

            ID = 2
        }

        /// <summary>
        /// The only member is 1, so a Parameter whose OrderBy is left at its default of 0 gets no
        /// sorting.
        /// </summary>
        public enum OrderBy {
            EmpNo = 1

        }

        /// <summary>
        /// A zero Id and empty strings are unset and skipped. Id is the row key for Update and an
        /// ordinary condition or value elsewhere.
        /// </summary>
        public class Query {
            public int Id = 0;
            public string EmpNo = string.Empty;
            public string StartDate = string.Empty;
            public string LeaveCode = string.Empty;
        }

        public class Parameter {
            public Field Field;
            public OrderBy OrderBy;
            public LeaveTravelInfoAdapter.Query Query = new Query();
        }

        #region openTable

        #region -Table
        private string sTable = "LEAVETRAVELINFO";
        #endregion

        /// <summary>
        /// Loads matching rows into dtLeaveTravel. Returns false with ErrMsg set on any failure,
        /// and closes the connection on every path.
        /// </summary>
        public Boolean Open(ref DataTable dtLeaveTravel, Parameter prmLeaveTravel) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmLeaveTravel, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpLeaveTravel0056";
                    CloseDB();
                    return false;
                }
                // GenerateQuery returns conditions without the keyword, so WHERE is added only
                // when at least one field is set.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                string sField = "*";

                // EMPNO maps to the EMPCODE column and ID to ID; any other non-All value leaves
                // every column selected.
                if (prmLeaveTravel.Field != Field.All) {
                    switch (prmLeaveTravel.Field) {
                        case Field.EMPNO: sField = "EMPCODE"; break;
                        case Field.ID: sField = "ID"; break;
                    }
                }
                string sOrderBy = " ";
                // With Field EMPNO, OrderBy EmpNo and EmpNo set, the statement reads select
                // EMPCODE from LEAVETRAVELINFO WHERE followed by the generated condition and order
                // by EmpCode.
                if (prmLeaveTravel.OrderBy == OrderBy.EmpNo) sOrderBy = " order by EmpCode ";

                string sSql = "select {0} from {1} {2} {3}";
                sSql = string.Format(sSql, new Object[] { sField, sTable, sQuery, sOrderBy });

                Boolean res = DbConn.OpenTable(sSql, ref dtLeaveTravel, dnParam);

                if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveTravel0093";
                CloseDB();
                return res;

            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveTravel0100";
                CloseDB();
                return false;
            }

        }
        #endregion

        #region insertData

        /// <summary>
        /// GenerateQuery, run with INSERT, fills sViewTable with column names and sQuery with
        /// values. Each non-empty list is wrapped in parentheses to form INSERT INTO
        /// LEAVETRAVELINFO (columns) VALUES (values). A non-zero Id is written like any other
        /// column.
        /// </summary>
        public Boolean Insert(Parameter prmLeaveTravel) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmLeaveTravel, "INSERT", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpLeaveTravel0120";
                    CloseDB();
                    return false;
                }

                if (sViewTable != "")
                    sViewTable = " ( " + sViewTable + " ) ";
                if (sQuery != "")
                    sQuery = " ( " + sQuery + " ) ";

                var sSql = "INSERT INTO {0} {1} VALUES {2}";
                sSql = string.Format(sSql, sTable, sViewTable, sQuery);

                Boolean res = DbConn.ExecuteNonQuery(sSql, false, dnParam);

                if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveTravel0137";
                CloseDB();
                return res;
            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveTravel0145";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region updateData

        /// <summary>
        /// Updates the row whose ID equals Query.Id, setting EMPCODE, LEAVE_CODE and START_DATE for
        /// each of them that is non-empty.
        /// </summary>
        public Boolean Update(Parameter prmLeaveTravel) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "";

                string sWhere = "";
                string sSql = "";
                string sFields = "";

                if (!GenerateQuery(DbConn, prmLeaveTravel, "UPDATE", ref sFields, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpLeaveTravel0166";
                    CloseDB();
                    return false;
                }
                Boolean res = true;
                // Without an Id or anything to set, nothing runs and true is returned. For Id 15
                // the clause is WHERE ID=15, built straight from the int.
                if (prmLeaveTravel.Query.Id != 0 && sQuery != "") {
                      sWhere = " WHERE ID=" + prmLeaveTravel.Query.Id.ToString() ;
                     sQuery = " " + sQuery + " ";
                    sSql = "UPDATE {0} SET {1} {2}";
                    sSql = string.Format(sSql, sTable, sQuery, sWhere);

                    res = DbConn.ExecuteNonQuery(sSql, false, dnParam);

                    if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveTravel0183";
                }
                CloseDB();
                return res;
            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveTravel0191";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region deleteData

        /// <summary>
        /// Deletes rows matching the conditions Open would use, because GenerateQuery is run with
        /// OPEN here.
        /// </summary>
        public Boolean Delete(Parameter prmLeaveTravel) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();

                string sWhere = "";
                string sSql = "";
                string sFields = "";

                if (!GenerateQuery(DbConn, prmLeaveTravel, "OPEN", ref sFields, ref sWhere, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpLeaveTravel0211";
                    CloseDB();
                    return false;
                }
                Boolean bRes = true;
                if (sWhere.Trim() != "") sWhere = " WHERE " + sWhere + " ";

                sSql = "DELETE FROM {0} {1}";
                sSql = string.Format(sSql, sTable, sWhere);

                // Runs only when at least one condition exists; with an empty Query no row is
                // touched, bRes stays true and the method reports success.
                if (sWhere.Trim() != "") bRes = DbConn.ExecuteNonQuery(sSql, false, dnParam);

                if (!bRes) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveTravel0225";

                CloseDB();
                return bRes;

            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveTravel0233";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region generateWhere
        /// <summary>
        /// Turns each set field into a fragment by calling the inherited GetQueryToGenerate with
        /// its column name and the process name. That call appends to sQuery, sViewTable and
        /// dnParam. sQuery is cleared first; the other two are expected fresh from the caller. An
        /// exception yields false without setting ErrMsg, which the caller fills in.
        /// </summary>
        private Boolean GenerateQuery(DbUtil.DbConnect DbConn, Parameter prmLeaveTravel, string sProcess,
                            ref string sViewTable, ref string sQuery,
                            ref Dictionary<string, object> dnParam) {

            sQuery = "";

            try {

                if (prmLeaveTravel.Query.Id != 0)
                {
                    // Skipped for UPDATE because Update places Id in its own WHERE clause, so the
                    // key is never also assigned.
                    if (sProcess != "UPDATE")
                          GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmLeaveTravel.Query.Id, sProcess);
                }
                // Query.EmpNo is stored in the EMPCODE column.
                if (!string.IsNullOrEmpty(prmLeaveTravel.Query.EmpNo)) 
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPCODE", prmLeaveTravel.Query.EmpNo, sProcess);

                if (!string.IsNullOrEmpty(prmLeaveTravel.Query.LeaveCode)) 
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmLeaveTravel.Query.LeaveCode, sProcess);

                if (!string.IsNullOrEmpty(prmLeaveTravel.Query.StartDate)) 
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "START_DATE", prmLeaveTravel.Query.StartDate, sProcess);

                          
            }
            catch {
                return false;
            }
            return true;
        }

        #endregion
    }
}

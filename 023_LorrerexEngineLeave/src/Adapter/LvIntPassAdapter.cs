/*
 * Reads and maintains rows of INTPASS. Rows are keyed by the ID column, which holds Query.EmpNo,
 * and COMPANY and PASSWORD are the other fields. Insert, Update and Delete each open their own
 * connection. GenerateQuery turns the set fields into SQL fragments and parameters, one statement
 * runs, and the connection closes again, with failure reported through the Boolean result and
 * ErrMsg. Open has two forms: one manages its own connection and hands back a DataTable. The other
 * loads into a named table on a connection the caller already holds and neither opens nor closes
 * it.
 */
namespace Lorrerex.Engine.Leave.Adapter {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Lorrerex.Engine.Leave;
    using Lorrerex.eSolution.Class;
    using Lorrerex.DbUtil;

    public class LvIntPassAdapter : EngineLeavePage {

        /// <summary>
        /// EmpNoCompPass narrows Open to the ID, COMPANY and PASSWORD columns.
        /// </summary>
        public enum Field {
            All = 0,
            EmpNoCompPass = 1
        }

        #region -Orderby(s)
        /// <summary>
        /// EmpNo sorts by ID, the column holding the employee number; the default value 0 gives no
        /// ordering.
        /// </summary>
        public enum OrderBy {
            EmpNo = 1
        }
        #endregion

        /// <summary>
        /// Empty strings are unset and skipped. EmpNo fills the ID column and is the key for
        /// Update.
        /// </summary>
        public class Query {
            public string EmpNo = string.Empty;
            public string Company = string.Empty;
            public string Password = string.Empty;
        }

        public class Parameter {
            public Field Field;
            public OrderBy OrderBy;
            public LvIntPassAdapter.Query Query = new Query();
        }
    
        #region openTable

        #region -Table
        private string sTable = "INTPASS";
        #endregion

        /// <summary>
        /// Opens DbConn and delegates to the connection-taking overload with the fixed table name
        /// dtIntPassAdp. On success it takes that table out of DbConn.dbDataSet before closing. On
        /// failure dtIntPass is left as passed in and ErrMsg comes from the overload.
        /// </summary>
        public Boolean Open(ref DataTable dtIntPass, Parameter prmIntPass) {
            
            OpenDB();
            
            if (!Open(ref DbConn, "dtIntPassAdp", prmIntPass))
            {
                CloseDB();
                return false;
            }
            else
            {
                // The overload leaves its result in the connection's dataset under the name it was
                // given, so it is picked up from there.
                dtIntPass = DbConn.dbDataSet.Tables["dtIntPassAdp"];
                CloseDB();
                return true;
            }
        }

        /// <summary>
        /// Builds and runs the select on CrossDbConn without opening or closing it, so the caller
        /// owns that connection's lifetime. Results are stored under sTableName rather than
        /// returned, and a false return sets ErrMsg.
        /// </summary>
        public Boolean Open(ref DbConnect CrossDbConn, string sTableName, Parameter prmIntPass)
        {
            try
            {
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";

                if (!GenerateQuery(CrossDbConn, prmIntPass, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpIntPass0069";
                    return false;
                }
                // WHERE is added only when GenerateQuery produced at least one condition.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                string sField = "*";

                if (prmIntPass.Field != Field.All)
                {
                    switch (prmIntPass.Field)
                    {
                        case Field.EmpNoCompPass: sField = "ID,COMPANY,PASSWORD"; break;
                    }
                }
                string sOrderBy = "  ";
                if (prmIntPass.OrderBy == OrderBy.EmpNo) sOrderBy = " order by ID ";

                string sSql = "select {0} from {1} {2} {3}";
                sSql = string.Format(sSql, new Object[] { sField, sTable, sQuery, sOrderBy });

                // This OpenTable form takes a table name instead of a DataTable reference.
                Boolean res = CrossDbConn.OpenTable(sSql, sTableName, dnParam);

                if (!res) ErrMsg = "error : " + CrossDbConn.ErrMsg + ".#AdpIntPass0102";

                return res;

            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpIntPass0108";
                return false;
            }

        }
        #endregion

        #region insertData

        /// <summary>
        /// Adds an INTPASS row. EmpNo, Company and Password each become a column and value when
        /// non-empty, wrapped as INSERT INTO INTPASS (columns) VALUES (values).
        /// </summary>
        public Boolean Insert(Parameter prmIntPass) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmIntPass, "INSERT", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpIntPass0127";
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

                if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpIntPass0144";
                CloseDB();
                return res;
            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpIntPass0152";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region updateData

        /// <summary>
        /// Changes COMPANY and/or PASSWORD for the row whose ID equals Query.EmpNo.
        /// </summary>
        public Boolean Update(Parameter prmIntPass) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "";

                string sWhere = "";
                string sSql = "";
                string sFields = "";

                if (!GenerateQuery(DbConn, prmIntPass, "UPDATE", ref sFields, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpIntPass0172";
                    CloseDB();
                    return false;
                }
                Boolean res = true;
                // Without EmpNo or any field to set, nothing runs and true is returned.
                if (!string.IsNullOrEmpty(prmIntPass.Query.EmpNo) && sQuery != "")
                {
                    // The key goes into the text as a quoted literal with single quotes doubled,
                    // so EmpNo AB'12 becomes WHERE ID='AB''12'.
                    sWhere = " WHERE ID='" + prmIntPass.Query.EmpNo.ToString().Replace("'", "''") + "' ";
                    
                    sQuery = " " + sQuery + " ";
                    sSql = "UPDATE {0} SET {1} {2}";
                    sSql = string.Format(sSql, sTable, sQuery, sWhere);

                    res = DbConn.ExecuteNonQuery(sSql, false, dnParam);

                    if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpIntPass0190";
                }
                CloseDB();
                return res;
            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpIntPass0198";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region deleteData

        /// <summary>
        /// Deletes rows matching OPEN-style conditions built from the set fields.
        /// </summary>
        public Boolean Delete(Parameter prmIntPass) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();

                string sWhere = "";
                string sSql = "";
                string sFields = "";

                if (!GenerateQuery(DbConn, prmIntPass, "OPEN", ref sFields, ref sWhere, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpIntPass0218";
                    CloseDB();
                    return false;
                }
                Boolean bRes = true;
                if (sWhere.Trim() != "") sWhere = " WHERE " + sWhere + " ";

                sSql = "DELETE FROM {0} {1}";
                sSql = string.Format(sSql, sTable, sWhere);

                // Runs only when a condition exists; with an empty Query nothing is deleted and
                // bRes stays true.
                if (sWhere.Trim() != "") bRes = DbConn.ExecuteNonQuery(sSql, false, dnParam);

                if (!bRes) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpIntPass0232";

                CloseDB();
                return bRes;

            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpIntPass0240";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region generateWhere
        /// <summary>
        /// Passes each non-empty field, with its column name and the process name, to the inherited
        /// GetQueryToGenerate, which appends to sQuery, sViewTable and dnParam. sQuery is cleared
        /// first; callers supply the other two fresh. An exception returns false without a message,
        /// and the caller sets ErrMsg.
        /// </summary>
        private Boolean GenerateQuery(DbUtil.DbConnect DbConn, Parameter prmIntPass, string sProcess,
                            ref string sViewTable, ref string sQuery,
                            ref Dictionary<string, object> dnParam) {

            sQuery = "";

            try {

                if (!string.IsNullOrEmpty(prmIntPass.Query.EmpNo))
                {
                    // Left out for UPDATE because Update uses EmpNo in its own WHERE clause, so ID
                    // is never reassigned.
                    if (sProcess != "UPDATE")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmIntPass.Query.EmpNo, sProcess);
                }
                if (!string.IsNullOrEmpty(prmIntPass.Query.Company)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "COMPANY", prmIntPass.Query.Company, sProcess);

                if (!string.IsNullOrEmpty(prmIntPass.Query.Password)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "PASSWORD", prmIntPass.Query.Password, sProcess);


            }
            catch {
                return false;
            }
            return true;
        }

        #endregion
    }
}

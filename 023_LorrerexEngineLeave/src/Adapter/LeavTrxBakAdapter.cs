/*
 * Reads, inserts, updates and deletes rows of LEAV_TRX_BAK using the connection helpers inherited
 * from EngineLeavePage. Each public method follows the same steps. It opens the connection, then
 * has GenerateQuery turn the non-default fields of Parameter.Query into SQL fragments and a
 * parameter dictionary. It wraps those fragments into one statement, runs it, closes the
 * connection and returns true or false. On failure the method does not throw; it stores a message
 * ending in a fixed tag in ErrMsg, so callers must check the result and read ErrMsg. Insert can
 * also copy a row from LEAV_TRX by ID instead of using the generated column list.
 */
namespace Lorrerex.Engine.Leave.Adapter {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Lorrerex.Engine.Leave;

    public class LeavTrxBakAdapter : EngineLeavePage {

        /// <summary>
        /// Only All exists, and Open always selects every column whatever this is set to.
        /// </summary>
        public enum Field {
            All = 0 
        }

        /// <summary>
        /// Filter and value holder: zero ints and empty strings count as unset and GenerateQuery
        /// adds nothing for them.
        /// </summary>
        public class Query {
            /// <summary>
            /// Row key for Update's WHERE AUTOINC clause; GenerateQuery uses it only for OPEN and
            /// never turns it into a SET assignment.
            /// </summary>
            public int AutoInc = 0;
            public int Id = 0;
            public string Approved = string.Empty;
            /// <summary>
            /// Only the exact text "CopyLeavTrx" together with a positive CustomId changes Insert's
            /// behaviour; any other value is ignored.
            /// </summary>
            public string CustomInsert = string.Empty;
            public int CustomId = 0;
            /// <summary>
            /// On Update the text "Empty" clears the column to NULL; any other non-empty value is
            /// handed to GetQueryToGenerate like the other fields.
            /// </summary>
            public string ExportDate = string.Empty;
        }

        public class Parameter {
            public Field Field;
            public OrderBy OrderBy;
            public LeavTrxBakAdapter.Query Query = new Query();
        }

        #region openTable

        #region -Table
        private string sTable = "LEAV_TRX_BAK";
        #endregion

        /// <summary>
        /// Fills dtLeavTrxBak, which is passed by ref so DbConn.OpenTable can assign it, and
        /// returns false with ErrMsg set if query generation, the database call or anything else
        /// fails; the connection is closed on every path.
        /// </summary>
        public Boolean Open(ref DataTable dtLeavTrxBak, Parameter prmLeavTrxBak) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmLeavTrxBak, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpLeavTrxBak0056";
                    CloseDB();
                    return false;
                }
                // GenerateQuery returns its conditions without the keyword, so WHERE is added only
                // when there is something to filter on.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                string sField = "*";

                string sOrderBy = " ";

                // The values gathered in dnParam are not written into this text; they are handed
                // to OpenTable along with the statement.
                string sSql = "select {0} from {1} {2} {3}";
                sSql = string.Format(sSql, new Object[] { sField, sTable, sQuery, sOrderBy });

                Boolean res = DbConn.OpenTable(sSql, ref dtLeavTrxBak, dnParam);

                if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeavTrxBak0083";
                CloseDB();
                return res;

            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpLeavTrxBak0091";
                CloseDB();
                return false;
            }

        }
        #endregion

        #region insertData

        /// <summary>
        /// Adds one row. In the normal case GenerateQuery, run with INSERT, fills sViewTable with
        /// the column list and sQuery with the matching values, and each list is wrapped in
        /// parentheses below.
        /// </summary>
        public Boolean Insert(Parameter prmLeavTrxBak) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";
                if (!GenerateQuery(DbConn, prmLeavTrxBak, "INSERT", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpLeavTrxBak0111";
                    CloseDB();
                    return false;
                }

                // An empty list stays empty rather than becoming an empty pair of brackets.
                if (sViewTable != "")
                    sViewTable = " ( " + sViewTable + " ) ";
                if (sQuery != "")
                    sQuery = " ( " + sQuery + " ) ";
                string sSql = string.Empty;

                // Copy mode ignores the generated lists. For CustomId 42 the statement is INSERT
                // INTO LEAV_TRX_BAK SELECT * FROM LEAV_TRX WHERE ID=42. With no column list,
                // LEAV_TRX must have the same number and order of columns as LEAV_TRX_BAK. A
                // CustomId of zero or less falls back to the normal insert.
                if (prmLeavTrxBak.Query.CustomInsert == "CopyLeavTrx" && prmLeavTrxBak.Query.CustomId >0) {
                    sSql = "INSERT INTO " + sTable + " SELECT * FROM LEAV_TRX WHERE ID=";
                    sSql += prmLeavTrxBak.Query.CustomId.ToString();
                }
                else {
                    sSql = "INSERT INTO {0} {1} VALUES {2}";
                    sSql = string.Format(sSql, sTable, sViewTable, sQuery);
                }

                Boolean res = DbConn.ExecuteNonQuery(sSql, false, dnParam);

                if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeavTrxBak0137";
                CloseDB();
                return res;
            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpLeavTrxBak0144";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region updateData

        /// <summary>
        /// Changes the row whose AUTOINC equals Query.AutoInc, assigning every other set field.
        /// </summary>
        public Boolean Update(Parameter prmLeavTrxBak) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "";

                string sWhere = "";
                string sSql = "";
                string sFields = "";

                if (!GenerateQuery(DbConn, prmLeavTrxBak, "UPDATE", ref sFields, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpLeavTrxBak0165";
                    CloseDB();
                    return false;
                }
                Boolean res = true;
                // With no key or nothing to set, no statement runs and the method still returns
                // true. For AutoInc 7 with only ExportDate "Empty", the statement amounts to
                // UPDATE LEAV_TRX_BAK SET EXPORTDATE=NULL WHERE AUTOINC=7, leaving extra spaces
                // aside.
                if (prmLeavTrxBak.Query.AutoInc != 0 && sQuery != "") {
                    sWhere = " WHERE AUTOINC=" + prmLeavTrxBak.Query.AutoInc.ToString() ;

                    sQuery = " " + sQuery + " ";
                    sSql = "UPDATE {0} SET {1} {2}";
                    sSql = string.Format(sSql, sTable, sQuery, sWhere);

                    res = DbConn.ExecuteNonQuery(sSql, false, dnParam);

                    if (!res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeavTrxBak0182";
                }
                CloseDB();
                return res;
            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpLeavTrxBak0190";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region deleteData

        /// <summary>
        /// Removes rows matching the same conditions Open would use; GenerateQuery runs with OPEN
        /// so the fields become conditions, not assignments.
        /// </summary>
        public Boolean Delete(Parameter prmLeavTrxBak) {
            try {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();

                string sWhere = "";
                string sSql = "";
                string sFields = "";

                if (!GenerateQuery(DbConn, prmLeavTrxBak, "OPEN", ref sFields, ref sWhere, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpLeavTrxBak0210";
                    CloseDB();
                    return false;
                }
                Boolean bRes = true;
                if (sWhere.Trim() != "") sWhere = " WHERE " + sWhere + " ";

                sSql = "DELETE FROM {0} {1}";
                sSql = string.Format(sSql, sTable, sWhere);

                bRes = DbConn.ExecuteNonQuery(sSql, false, dnParam);

                if (!bRes) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeavTrxBak0224";

                CloseDB();
                return bRes;

            }
            catch (Exception ex) {
                ErrMsg = "error : " + ex.Message + ".#AdpLeavTrxBak0232";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region generateWhere
        /// <summary>
        /// Builds the fragments for one process (OPEN, INSERT or UPDATE) by passing each set field,
        /// with its column name, to the inherited GetQueryToGenerate, which appends to sQuery,
        /// sViewTable and dnParam. sQuery is reset here but sViewTable and dnParam are not, so each
        /// caller passes fresh ones. Any exception becomes a false return with no message, and the
        /// caller writes ErrMsg.
        /// </summary>
        private Boolean GenerateQuery(DbUtil.DbConnect DbConn, Parameter prmLeavTrxBak, string sProcess,
                            ref string sViewTable, ref string sQuery,
                            ref Dictionary<string, object> dnParam) {

            sQuery = "";

            try {

                // For UPDATE, AutoInc is the WHERE key that Update builds itself. For INSERT it is
                // not written.
                if (prmLeavTrxBak.Query.AutoInc != 0) {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmLeavTrxBak.Query.AutoInc, sProcess);

                }
                // Unlike the other fields, this call passes both a table-qualified and a plain
                // column name.
                if (prmLeavTrxBak.Query.Id != 0) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAV_TRX_BAK.ID", "ID", prmLeavTrxBak.Query.Id, sProcess);

                if (!string.IsNullOrEmpty(prmLeavTrxBak.Query.Approved)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVED", prmLeavTrxBak.Query.Approved, sProcess);

                if (!string.IsNullOrEmpty(prmLeavTrxBak.Query.ExportDate)) {
                    // For the "Empty" marker on UPDATE, EXPORTDATE=NULL is appended directly, with
                    // nothing added to dnParam. The comma separator is added only when an earlier
                    // field already produced an assignment.
                    if (sProcess == "UPDATE" && prmLeavTrxBak.Query.ExportDate == "Empty") {
                        sQuery += (sQuery.Length > 0 ? " , " : " ");
                        sQuery += " EXPORTDATE=NULL ";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EXPORTDATE", prmLeavTrxBak.Query.ExportDate, sProcess);
                }


            }
            catch {
                return false;
            }
            return true;
        }

        #endregion
    }
}

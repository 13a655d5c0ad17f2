/*
 * Reads and writes rows of QUERYCUTOFF, whose columns include DESC, METHOD, FIELD, OP, VALUE and
 * ENT. Each public method opens the connection, asks GenerateQuery for SQL fragments and parameter
 * values built from the set fields of a Parameter, formats one statement, runs it on DbConn,
 * stores any error in ErrMsg and closes the connection. Open can narrow the columns to [DESC] and
 * order by [ID]. Update targets the row named by Id. Delete removes every row that Open would
 * return for the same Parameter.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    // Table QueryCutOff //
    public class QueryCutOffAdapter : EngineLeavePage
    {
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        /// <summary>
        /// Any value other than All selects only the [DESC] column.
        /// </summary>
        public enum Field
        {
            All = 0,
            DESC = 1,
        }

        /// <summary>
        /// The only member has value 1; the default 0 leaves rows unordered.
        /// </summary>
        public enum OrderBy
        {
            ID = 1,
        }

        /// <summary>
        /// Every string field is skipped when empty, and there are no marker texts here, so a
        /// column can neither be matched against nor set to an empty string.
        /// </summary>
        public class Query
        {
            public int Id;
            public string Desc = string.Empty;
            public string Method = string.Empty;
            /// <summary>
            /// Holds the FIELD column value; inside Query this name refers to the string, not to
            /// the Field enum that Parameter uses.
            /// </summary>
            public string Field = string.Empty;
            public string OP = string.Empty;
            public string Value = string.Empty;
            public string Ent = string.Empty;
        }

        /// <summary>
        /// Formatted unbracketed into every statement as the table name.
        /// </summary>
        private string sTable = "QUERYCUTOFF";

        public bool Open(ref DataTable dtQueryCutOff, Parameter prmCode)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string whQry = "";
                string sQry = "";
                // GenerateQuery takes the condition string by ref and resets it to empty, so whQry
                // starts blank either way.
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sQry, ref whQry, ref ParamCol))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpQueryCutOff0058";
                    CloseDB();
                    return false;
                }
                // An empty filter adds no WHERE clause, so an empty Parameter returns the whole
                // table.
                if (whQry.Trim() != "") whQry = " WHERE " + whQry + " ";
                string sCol = "*";
                if (prmCode.Field != Field.All)
                {
                    switch (prmCode.Field) {
                        case Field.DESC: sCol = "[DESC]"; break;
                    }
                }
                string sOrderBy = " ";
                // Rows are sorted by [ID] only when OrderBy is ID.
                if (prmCode.OrderBy == OrderBy.ID) sOrderBy = " order by [ID] ";

                string sSql = "select {0} from {1} {2} {3}";
                        sSql = string.Format(sSql, sCol, sTable, whQry, sOrderBy);

                bool Res = DbConn.OpenTable(sSql, ref dtQueryCutOff, ParamCol);
                if (!Res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpQueryCutOff0092";
                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpQueryCutOff0100";
                CloseDB();
                return false;
            }
        }

        public bool Insert(Parameter prmCode)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string ssViewColumn = "", ssViewValue = "";
                // In INSERT mode the first string receives the column list and the second receives
                // the value list; ID is not added in this mode.
                if (!GenerateQuery(DbConn, prmCode, "INSERT", ref ssViewColumn, ref ssViewValue, ref ParamCol))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpQueryCutOff0120";
                    CloseDB();
                    return false;
                }
                // Each list is wrapped in parentheses only when non-empty.
                if (ssViewColumn != "") ssViewColumn = " ( " + ssViewColumn + " ) ";
                if (ssViewValue != "") ssViewValue = " ( " + ssViewValue + " ) ";

                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                        sSql = string.Format(sSql, sTable , ssViewColumn, ssViewValue);

                bool Res = DbConn.ExecuteNonQuery(sSql, false, ParamCol);
                if (Res == false) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpQueryCutOff0137";

                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpQueryCutOff0145";
                CloseDB();
                return false;
            }
        }

        public bool Update(Parameter prmCode)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string ssViewField = "", whQry = "";
                string ssQryField = "";
                // In UPDATE mode ssViewField receives the SET assignments, and ssQryField is not
                // read afterwards.
                if (!GenerateQuery(DbConn, prmCode, "UPDATE", ref ssQryField, ref ssViewField, ref ParamCol))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpQueryCutOff0166";
                    CloseDB();
                    return false;
                }
                bool Res = true;
                // Runs only when Id names the row and at least one column is set; otherwise true
                // is returned without a database call.
                if (prmCode.Query.Id != 0 && ssViewField != "")
                {
                    // Id is an int, so it is written as digits rather than added to ParamCol.
                    whQry = " WHERE ID=" + prmCode.Query.Id.ToString();
                    ssViewField = " " + ssViewField + " ";
                    string sSql = "UPDATE {0} SET {1} {2}";
                            sSql = string.Format(sSql, sTable, ssViewField, whQry);
                    Res = DbConn.ExecuteNonQuery(sSql, false, ParamCol);
                    if (Res == false) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpQueryCutOff0183";
                }

                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpQueryCutOff0191";
                CloseDB();
                return false;
            }
        }

        public bool Delete(Parameter prmCode)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string whQry="";
                string ssQryField = "";
                // Uses OPEN mode so that the delete condition, Id included, is the same one Open
                // builds.
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref ssQryField, ref whQry, ref ParamCol))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpQueryCutOff0211";
                    CloseDB();
                    return false;
                }
                bool Res = true;
                // With no field set, no WHERE clause is added and the statement covers every row
                // of the table.
                if (whQry.Trim() != "") whQry = " WHERE " + whQry + " ";

                string sSql = "DELETE FROM {0} {1}";
                        sSql = string.Format(sSql, sTable, whQry);
                Res = DbConn.ExecuteNonQuery(sSql, false, ParamCol);

                if (Res == false) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpQueryCutOff0225";
                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpQueryCutOff0233";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Appends one piece per non-empty field, in a fixed order. As in PublicAdapter, DESC is
        /// passed to GetQueryToGenerate in brackets.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmCode, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            // Resets the string the caller passed by ref, so it always starts empty.
            sQuery = "";
            try
            {
                // Added only in OPEN mode, which Open and Delete use; Update puts Id in its own
                // WHERE clause, and Insert never writes ID.
                if (prmCode.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmCode.Query.Id, sProcess);
                }

                // This column name is a SQL keyword, so it is bracketed here as in the select
                // list at Field.DESC.
                if (!(string.IsNullOrEmpty(prmCode.Query.Desc)))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[DESC]", "DESC", prmCode.Query.Desc, sProcess);
 
                // METHOD, FIELD, OP, VALUE and ENT are passed unbracketed through the single-name
                // form of GetQueryToGenerate.
                if (!(string.IsNullOrEmpty(prmCode.Query.Method)))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "METHOD", prmCode.Query.Method, sProcess);

                if (!(string.IsNullOrEmpty(prmCode.Query.Field)))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "FIELD", prmCode.Query.Field, sProcess);

                if (!(string.IsNullOrEmpty(prmCode.Query.OP)))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "OP", prmCode.Query.OP, sProcess);

                if (!(string.IsNullOrEmpty(prmCode.Query.Value)))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "VALUE", prmCode.Query.Value, sProcess);

                if (!(string.IsNullOrEmpty(prmCode.Query.Ent)))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ENT", prmCode.Query.Ent, sProcess);
            }
            catch { return false; }
            return true;
        }
    }

}

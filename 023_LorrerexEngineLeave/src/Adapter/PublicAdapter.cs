/*
 * Reads and writes rows of the [PUBLIC] table, following the same open, build, run and close steps
 * as ProrateAllocateMasterAdapter. GenerateQuery turns the set fields of a Parameter into SQL
 * fragments and parameter values. Open here honours Field and OrderBy, and GenerateQuery adds
 * conditions that apply only in OPEN mode: a "NotNull" date, an "Empty" state, and inclusive lower
 * and upper date bounds written as literals. Update changes the row named by Id. Delete removes
 * every row matching the conditions Open would use for the same Parameter.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    // Table Public //
    public class PublicAdapter : EngineLeavePage
    {
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        /// <summary>
        /// Date is an alias for DateDesc; both share the value 1 and select the [DATE] and [DESC]
        /// columns.
        /// </summary>
        public enum Field
        {
            All = 0,
            DateDesc = 1,
            Date = DateDesc,
        }

        /// <summary>
        /// DateAsc has the same value as DateDesc, so either gives the same ascending sort on
        /// [DATE] then [DESC]; the default 0 matches neither and leaves rows unordered.
        /// </summary>
        public enum OrderBy
        {
            DateDesc = 1,
            DateAsc = DateDesc,
        }

        /// <summary>
        /// Id defaults to 0, meaning unset; the string fields are skipped when empty, and Date and
        /// State accept marker texts in OPEN mode.
        /// </summary>
        public class Query
        {
            public int Id;                 
            /// <summary>
            /// Stored in the FINPERIOD column.
            /// </summary>
            public string Year = string.Empty;
            /// <summary>
            /// In OPEN mode the text "NotNull" selects rows that have any date; in other modes it
            /// is passed on as an ordinary value.
            /// </summary>
            public string Date = string.Empty;
            public string Desc = string.Empty;
            /// <summary>
            /// In OPEN mode the text "Empty" matches a state that is blank, null or NONE.
            /// </summary>
            public string State = string.Empty;
            /// <summary>
            /// Lower and upper bounds on [DATE], both inclusive and applied only in OPEN mode,
            /// which Delete also uses; they go into the SQL as quoted literals rather than
            /// parameters.
            /// </summary>
            public string geDate = string.Empty;
            public string leDate = string.Empty;
        }

        /// <summary>
        /// Written with brackets because PUBLIC is a reserved word; the name goes into every
        /// statement.
        /// </summary>
        private string sTable = "[PUBLIC]";

        public bool Open(ref DataTable dtPublic, Parameter prmPublic)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string whQry = "";
                string sQry = "";
                // GenerateQuery here takes the condition string by ref, so whQry is initialized
                // first and then reset to empty inside.
                if (!GenerateQuery(DbConn, prmPublic, "OPEN", ref sQry, ref whQry, ref ParamCol))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpPublic0062";
                    CloseDB();
                    return false;
                }
                if (whQry.Trim() != "") whQry = " WHERE " + whQry + " ";
                string sCol = "*";
                // Field.Date and Field.DateDesc share a value, so this one case covers both.
                if (prmPublic.Field != Field.All)
                {
                    switch (prmPublic.Field) {
                        case Field.DateDesc : sCol = "[DATE],[DESC]"; break; 
                    }
                }
                string sOrderBy = " ";
                // Rows are sorted only when OrderBy is DateDesc or its alias DateAsc.
                if (prmPublic.OrderBy == OrderBy.DateDesc) sOrderBy = " order by [DATE],[DESC] ";

                string sSql = "select {0} from {1} {2} {3}";
                        sSql = string.Format(sSql, sCol, sTable, whQry, sOrderBy);

                bool Res = DbConn.OpenTable(sSql, ref dtPublic, ParamCol);
                if (!Res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpPublic0095";
                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpPublic0103";
                CloseDB();
                return false;
            }
        }

        public bool Insert(Parameter prmPublic)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string ssViewColumn = "", ssViewValue = "";
                if (!GenerateQuery(DbConn, prmPublic, "INSERT", ref ssViewColumn, ref ssViewValue, ref ParamCol))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpPublic0123";
                    CloseDB();
                    return false;
                }
                if (ssViewColumn != "") ssViewColumn = " ( " + ssViewColumn + " ) ";
                if (ssViewValue != "") ssViewValue = " ( " + ssViewValue + " ) ";

                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                        sSql = string.Format(sSql, sTable, ssViewColumn, ssViewValue);

                bool Res = DbConn.ExecuteNonQuery(sSql, false, ParamCol);
                if (Res == false) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpPublic0140";

                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpPublic0148";
                CloseDB();
                return false;
            }
        }

        public bool Update(Parameter prmPublic)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string ssViewField = "", whQry = "";
                string ssQryField = "";
                // In UPDATE mode ssViewField receives the SET assignments, and ssQryField is not
                // read afterwards.
                if (!GenerateQuery(DbConn, prmPublic, "UPDATE", ref ssQryField, ref ssViewField, ref ParamCol))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpPublic0169";
                    CloseDB();
                    return false;
                }
                bool Res = true;
                // Nothing runs, and true is returned, when Id is 0 or no column is set.
                if (prmPublic.Query.Id != 0 && ssViewField != "")
                {
                    // Id is an int, so the key goes into the SQL as digits rather than through
                    // ParamCol.
                    whQry = " WHERE ID=" + prmPublic.Query.Id.ToString();
                    ssViewField = " " + ssViewField + " ";
                    string sSql = "UPDATE {0} SET {1} {2}";
                        sSql = string.Format(sSql, sTable, ssViewField, whQry);
                    Res = DbConn.ExecuteNonQuery(sSql, false, ParamCol);
                    if (Res == false) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpPublic0186";
                }

                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpPublic0194";
                CloseDB();
                return false;
            }
        }

        public bool Delete(Parameter prmPublic)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string whQry = "";
                string ssQryField = "";
                // Uses OPEN mode, so Id, the marker texts and the date bounds narrow the delete
                // exactly as they narrow Open; with nothing set, every row is removed.
                if (!GenerateQuery(DbConn, prmPublic, "OPEN", ref ssQryField, ref whQry, ref ParamCol))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpPublic0214";
                    CloseDB();
                    return false;
                }
                bool Res = true;
                if (whQry.Trim() != "") whQry = " WHERE " + whQry + " ";

                string sSql = "DELETE FROM {0} {1}";
                        sSql = string.Format(sSql, sTable, whQry);
                Res = DbConn.ExecuteNonQuery(sSql, false, ParamCol);

                if (Res == false) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpPublic0228";
                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpPublic0236";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Appends one piece per set field, in the order ID, FINPERIOD, DATE, DESC, STATE, then the
        /// two date bounds. Ordinary values go through GetQueryToGenerate with the mode, while
        /// markers and date bounds are written here as literal conditions for OPEN mode only.
        /// Returns false only when a step throws.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmPublic, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            sQuery = "";
            try
            {
                if (prmPublic.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmPublic.Query.Id, sProcess);
                }

                if (!(string.IsNullOrEmpty(prmPublic.Query.Year)))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "FINPERIOD", prmPublic.Query.Year, sProcess);

                if (!(string.IsNullOrEmpty(prmPublic.Query.Date)))
                {
                    // The marker check also tests the mode, so in INSERT or UPDATE the text
                    // "NotNull" falls through to the else branch and is written as the value.
                    if (prmPublic.Query.Date == "NotNull" && sProcess == "OPEN")
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND DATE IS NOT NULL " : " DATE IS NOT NULL ");
                    else GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[DATE]", "DATE", prmPublic.Query.Date, sProcess);
                }

                // Passed as a bracketed column together with an unbracketed second name, in the
                // same form as [DATE] above.
                if (!(string.IsNullOrEmpty(prmPublic.Query.Desc)))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[DESC]", "DESC", prmPublic.Query.Desc, sProcess);

                if (!(string.IsNullOrEmpty(prmPublic.Query.State)))
                {
                    // As with Date, the marker applies only in OPEN mode; elsewhere "Empty" is
                    // stored as the literal state text.
                    if (prmPublic.Query.State == "Empty" && sProcess == "OPEN")
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND (STATE = '' or state is null or STATE = 'NONE') " : " (STATE = '' or state is null or STATE = 'NONE') ");
                    else GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STATE", prmPublic.Query.State, sProcess);
                }

                // AND is added only when an earlier condition exists, so a bound alone still forms
                // a valid filter.
                if (!(string.IsNullOrEmpty(prmPublic.Query.geDate)) && sProcess == "OPEN")
                {
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                    // Single quotes are doubled so that a quote inside the text cannot end the
                    // literal; for example, O'X becomes 'O''X'.
                    sQuery = sQuery + " [DATE] >= '" + prmPublic.Query.geDate.Replace("'", "''") + "'";
                }

                if (!(string.IsNullOrEmpty(prmPublic.Query.leDate)) && sProcess == "OPEN")
                {
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND " : " ");
                    // Same escaping as the lower bound; with both set, rows whose [DATE] lies
                    // between the two values, ends included, are selected.
                    sQuery = sQuery + " [DATE] <= '" + prmPublic.Query.leDate.Replace("'", "''") + "' ";
                }

            }
            catch { return false; }
            return true;
        }
    }
}

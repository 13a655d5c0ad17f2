/*
 * Reads and writes rows of PRORATE_ALLOCATE_MASTER, and finds the rule that applies to an employee
 * by falling back through tiers of grouping. Open, Insert, Update and Delete all follow the same
 * steps: open the connection, have GenerateQuery turn the filled-in fields of a Parameter into SQL
 * fragments and a parameter dictionary, format one statement, run it on DbConn, record ErrMsg on
 * failure, and close the connection before returning. GetEntpQuery builds a Parameter from the
 * employee's groups and hands it to GetEntpTable. GetEntpTable calls Open repeatedly, loosening
 * the company and scheme filters until rows come back. GetId reuses Open to fetch the first
 * matching ID.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.Engine.Leave.Class;

namespace Lorrerex.Engine.Leave.Adapter
{
    // Prorate Allocate Master //
    public partial class ProrateAllocateMasterAdapter : EngineLeavePage
    {
        /// <summary>
        /// Bundles the selection settings with the field values; in this class GenerateQuery reads
        /// only Query, and Open ignores Field and OrderBy.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            /// <summary>
            /// Created up front so nested initializers such as Query = { Year = ... } in
            /// GetEntpTable, GetEntpQuery and GetId assign into this instance; on a null field
            /// those initializers would throw a NullReferenceException.
            /// </summary>
            public Query Query = new Query();
        }

        public enum Field
        {
            /// <summary>
            /// The only member; Open selects every column whatever this holds.
            /// </summary>
            All = 0,
        }

        /// <summary>
        /// A zero number or an empty string leaves that field out of every statement, and the text
        /// "NULL" in CompanyCode or LeaveScheme is a marker handled in GenerateQuery.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// Used as a filter only in OPEN mode, which Open and Delete use; Update puts it in the
            /// WHERE clause, and Insert never writes it.
            /// </summary>
            public int Id = 0;
            public string Year = string.Empty;
            public string LeaveCode = string.Empty;
            public string CompanyCode = string.Empty;
            public string LeaveScheme = string.Empty;
            /// <summary>
            /// Zero means unset, so this column can neither be filtered on nor set to zero through
            /// this adapter.
            /// </summary>
            public int NoAfterHired = 0;
        }

        /// <summary>
        /// Formatted straight into every statement as the table name.
        /// </summary>
        private const string sTable = "PRORATE_ALLOCATE_MASTER";

        public bool Open(ref DataTable dt, Parameter prm)
        {
            try
            {
                // Opened before GenerateQuery because DbConn is passed to it; each exit path
                // below, including the catch, calls CloseDB.
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string whQry;
                string sQry = "";
                // In OPEN mode the out value collects the filter conditions without the WHERE
                // keyword; sQry is not read afterwards.
                if (!GenerateQuery(DbConn, prm, "OPEN", ref sQry, out whQry, ref ParamCol))
                {
                    ErrMsg = "error : Generate Query Open PRORATE_ALLOCATE_MASTER.#AdpProrateAllocate0064";
                    CloseDB();
                    return false;
                }
                // An empty filter adds no WHERE clause, so a Parameter with no fields set returns
                // the whole table.
                if (whQry.Trim() != "") whQry = " WHERE " + whQry + " ";
                string sCol = "*";
                // No ordering is applied, so the order of rows is left to the database.
                string sOrderBy = " ";

                string sSql = "select {0} from {1} {2} {3}";
                        sSql = string.Format(sSql, sCol, sTable, whQry, sOrderBy);

                // ParamCol carries the values GenerateQuery added alongside the fragments.
                bool Res = DbConn.OpenTable(sSql, ref dt, ParamCol);
                if (!Res) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpProrateAllocate0097";
                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                // Any exception, including one from OpenDB, becomes a false result with the
                // message in ErrMsg, and CloseDB still runs.
                ErrMsg = "error : " + ex.Message + ".#AdpProrateAllocate0105";
                CloseDB();
                return false;
            }
        }

        public bool Insert(Parameter prm)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string ssViewColumn = "", ssViewValue;
                // In INSERT mode the ref argument receives the column list and the out value
                // receives the matching value list; Id is not added in this mode.
                if (!GenerateQuery(DbConn, prm, "INSERT", ref ssViewColumn, out ssViewValue, ref ParamCol))
                {
                    ErrMsg = "error : Generate Query Insert PRORATE_ALLOCATE_MASTER.#AdpProrateAllocate0125";
                    CloseDB();
                    return false;
                }
                // Each list is wrapped in parentheses only when it is non-empty.
                if (ssViewColumn != "") ssViewColumn = " ( " + ssViewColumn + " ) ";
                if (ssViewValue != "") ssViewValue = " ( " + ssViewValue + " ) ";

                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                        sSql = string.Format(sSql, sTable, ssViewColumn, ssViewValue);

                bool Res = DbConn.ExecuteNonQuery(sSql, false, ParamCol);
                if (Res == false) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpProrateAllocate0142";

                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpProrateAllocate0150";
                CloseDB();
                return false;
            }
        }

        public bool Update(Parameter prm)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string whQry;
                string sQry = "";
                // In UPDATE mode the out value holds the SET assignments rather than a filter;
                // sQry is not read afterwards.
                if (!GenerateQuery(DbConn, prm, "UPDATE", ref sQry, out whQry, ref ParamCol))
                {
                    ErrMsg = "error : Generate Query Update PRORATE_ALLOCATE_MASTER.#AdpProrateAllocate0171";
                    CloseDB();
                    return false;
                }
                // Starts true so that a call with nothing to do reports success without touching
                // the database.
                bool Res = true;
                // Runs only when Id names the row and at least one column is to be set; for
                // example, Id 12 with only Year set gives UPDATE PRORATE_ALLOCATE_MASTER SET <year
                // assignment> WHERE ID=12.
                if (prm.Query.Id != 0 && whQry != "")
                {
                    // Id is an int, so it is written into the SQL as digits rather than added to
                    // ParamCol.
                    string sWhere = " WHERE ID=" + prm.Query.Id.ToString();
                    whQry = " " + whQry + " ";
                    string sSql = "UPDATE {0} SET {1} {2}";
                            sSql = string.Format(sSql, sTable, whQry, sWhere);
                    Res = DbConn.ExecuteNonQuery(sSql, false, ParamCol);
                    if (Res == false) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpProrateAllocate0188";
                }

                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpProrateAllocate0196";
                CloseDB();
                return false;
            }
        }

        public bool Delete(Parameter prm)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> ParamCol = new Dictionary<string, object>();
                string whQry;
                string sQry = "";
                // Uses OPEN mode, so the fields, Id included, become the same WHERE condition Open
                // would build, and the rows one Parameter selects are the rows it deletes.
                if (!GenerateQuery(DbConn, prm, "OPEN", ref sQry, out whQry, ref ParamCol))
                {
                    ErrMsg = "#error : Generate Query Delete PRORATE_ALLOCATE_MASTER.#AdpProrateAllocate0216";
                    CloseDB();
                    return false;
                }
                // With no field set, the WHERE clause is left out and the statement covers every
                // row of the table.
                if (whQry.Trim() != "") whQry = " WHERE " + whQry + " ";

                string sSql = "DELETE FROM {0} {1}";
                        sSql = string.Format(sSql, sTable, whQry);

                bool Res = DbConn.ExecuteNonQuery(sSql, false, ParamCol);
                if (Res == false) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpProrateAllocate0230";
                CloseDB();
                return Res;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpProrateAllocate0238";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Goes through the Query fields in the order ID, LEAVE_CODE, YEAR, COMPANY_CODE,
        /// LEAVE_SCHEME, NO_AFTERHIRED. Each one that is set is handed to GetQueryToGenerate along
        /// with the mode, and that call extends sQuery, sViewTable and dnParam. Returns false only
        /// when a step throws.
        /// </summary>
        private bool GenerateQuery(DbConnect dbConn, Parameter prm, string sProcess, ref string sViewTable, out string sQuery, ref Dictionary<string, object> dnParam)
        {
            // Assigned before the try so the out parameter has a value even when an exception
            // leads to a false return.
            sQuery = "";
            try
            {
                // Added only in OPEN mode, so UPDATE keeps ID out of the SET list.
                if (prm.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prm.Query.Id, sProcess);
                }

                if (!(string.IsNullOrEmpty(prm.Query.LeaveCode)))
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prm.Query.LeaveCode, sProcess);

                if (!(string.IsNullOrEmpty(prm.Query.Year)))
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "YEAR", prm.Query.Year, sProcess);

                if (!(string.IsNullOrEmpty(prm.Query.CompanyCode)))
                {
                    // "NULL" is a marker, not a value: in OPEN mode it matches rows whose company
                    // is null or blank. In any other mode it adds nothing, so the column is left
                    // out of an insert or update.
                    if (prm.Query.CompanyCode == "NULL")
                    {
                        // Written as literal SQL rather than through GetQueryToGenerate, with AND
                        // added only when an earlier condition already exists.
                        if (sProcess == "OPEN")
                            sQuery = sQuery + (sQuery.Length > 0 ? " AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') " : " (COMPANY_CODE IS NULL OR COMPANY_CODE='') ");
                    }
                    else GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "COMPANY_CODE", prm.Query.CompanyCode, sProcess);
                }

                if (!(string.IsNullOrEmpty(prm.Query.LeaveScheme)))
                {
                    // Same marker handling as COMPANY_CODE: a null or blank scheme when reading,
                    // and nothing in other modes.
                    if (prm.Query.LeaveScheme == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery = sQuery + (sQuery.Length > 0 ? " AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') " : " (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') ");
                    }
                    else GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_SCHEME", prm.Query.LeaveScheme, sProcess);
                }

                if (prm.Query.NoAfterHired != 0)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "NO_AFTERHIRED", prm.Query.NoAfterHired, sProcess);
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Tiered lookup: opens with the filter band chosen by iTry and, when that finds no rows,
        /// calls itself with iTry - 1. True with rows means a match was found, true with an empty
        /// table means no band matched, and false means an Open call failed.
        /// </summary>
        private bool GetEntpTable(ref DataTable dt, Parameter prm, int iTry)
        {
            // An out-of-range tier ends the search with an empty table and true, which signals
            // that no rule matched rather than an error.
            if (iTry < 0 || iTry > 15)
            {
                dt.Clear();
                return true;
            }
            // Year and leave code are kept in every band, and only the two group filters change;
            // prm itself is never modified, so each recursive call starts from the caller's group
            // values.
            Parameter itmAdp = new Parameter() { Field = prm.Field, Query = { LeaveCode = prm.Query.LeaveCode, Year = prm.Query.Year } };
            // Bands of four values: 12–15 filter on both groups, 8–11 on the company with a blank
            // scheme, 4–7 on a blank company with the scheme, and 0–3 on both blank. Because each
            // band spans four values, its query runs once for each value in it before the search
            // moves on.
            if (iTry >= 12 && iTry <= 15)
            {
                itmAdp.Query.CompanyCode = prm.Query.CompanyCode;
                itmAdp.Query.LeaveScheme = prm.Query.LeaveScheme;
            }
            else if (iTry >= 8 && iTry <= 11)
            {
                itmAdp.Query.CompanyCode = prm.Query.CompanyCode;
                // The "NULL" marker makes Open match rows that have no scheme.
                itmAdp.Query.LeaveScheme = "NULL";
            }
            else if (iTry >= 4 && iTry <= 7)
            {
                // The "NULL" marker makes Open match rows that have no company.
                itmAdp.Query.CompanyCode = "NULL";
                itmAdp.Query.LeaveScheme = prm.Query.LeaveScheme;
            }
            else
            {
                itmAdp.Query.CompanyCode = "NULL";
                itmAdp.Query.LeaveScheme = "NULL";
            }

            // A failed read stops the search at once and keeps the ErrMsg set by Open.
            if (!Open(ref dt, itmAdp)) return false;
            // The recursive call runs only when this band found nothing. For example, starting at
            // 7 with no matching rows anywhere, Open runs for 7, 6, 5 and 4 (scheme only), then
            // for 3, 2, 1 and 0 (both blank), and then -1 clears the table and returns true.
            return dt.Rows.Count > 0 || GetEntpTable(ref dt, prm, iTry - 1);
        }

        /// <summary>
        /// SetEntpLvl picks the starting tier. "2" starts at 15 with both employee groups, and "1"
        /// starts at 7 with the scheme group only. Any other value starts at 3 with general rules only.
        /// </summary>
        public bool GetEntpQuery(MiscItem itmMisc, TokenItem itmToken, EmployeeItem itmEmployee, ref DataTable dtProrateAllocate)
        {
            int iTry;
            string sEntpGrp1, sEntpGrp2;
            if (itmToken.SetEntpLvl == "2") 
            {
                iTry = 15;
                // An empty group value is not turned into "NULL", so in the bands that use it
                // GenerateQuery drops that filter and rows of any company match.
                sEntpGrp1 = itmEmployee.EntpGrp1;
                // The same holds here: an empty scheme group removes the scheme filter in bands
                // 12–15 and 4–7, rather than asking for a blank scheme.
                sEntpGrp2 = itmEmployee.EntpGrp2;
            }
            else if (itmToken.SetEntpLvl == "1")
            {
                iTry = 7;
                // Starting at 7 reaches only bands that set the company to "NULL" themselves, so
                // GetEntpTable never reads this value.
                sEntpGrp1 = "NULL";
                sEntpGrp2 = itmEmployee.EntpGrp2;
            }
            else
            {
                iTry = 3;
                // Starting at 3 reaches only the band where both groups are "NULL", so these two
                // values are never read.
                sEntpGrp1 = "NULL";
                sEntpGrp2 = "NULL";
            }

            // If itmMisc.Year or LeaveCode is empty, GenerateQuery drops that filter and the
            // lookup spans every year or leave code.
            Parameter prmProrateAllocate = new Parameter() { Field = Field.All, Query = { CompanyCode = sEntpGrp1, LeaveScheme = sEntpGrp2, Year = itmMisc.Year, LeaveCode = itmMisc.LeaveCode } };
            return GetEntpTable(ref dtProrateAllocate, prmProrateAllocate, iTry);
        }

        /// <summary>
        /// Returns the ID of the first row for the given year, company, scheme and leave code, or 0
        /// when none is found; an empty company or scheme means a blank or null column rather than
        /// any value.
        /// </summary>
        public int GetId(string year, string company, string scheme, string lvCode)
        {
            Parameter prm = new Parameter()
            {
                Query = { CompanyCode = company == "" ? "NULL" : company, LeaveScheme = scheme == "" ? "NULL" : scheme, Year = year, LeaveCode = lvCode }
            };

            DataTable dt = new DataTable();
            // The success flag is not checked; when dt has no rows the result is 0, whether the
            // read failed or simply found nothing.
            Open(ref dt, prm);
            // Takes the first row only, and Open applies no ORDER BY, so when several rows match,
            // which ID comes back is left to the database.
            return dt.Rows.Count > 0 ? dt.Rows[0]["ID"].ToInt() : 0;
        }
    }
}

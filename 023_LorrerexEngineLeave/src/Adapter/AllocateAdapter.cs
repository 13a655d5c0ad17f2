/*
 * Reads and writes rows of the ALLOCATE table through the inherited connection, turning a
 * Parameter (filter values in Query, plus column and sort choices) into SQL text and a parameter
 * dictionary. Open, Insert, Update and Delete each call OpenDB, have GenerateQuery build clauses
 * for their process name, run the statement on DbConn, copy any error into ErrMsg and call CloseDB
 * on every exit path. GetEntpQuery picks company and code values for an employee. GetEntpTable
 * then retries Open with fewer of those two filters until some row comes back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Engine.Leave;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using System.Web;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class AllocateAdapter : EngineLeavePage
    {

        /// <summary>
        /// Chooses the column list Open selects: All gives every column, and each other value gives
        /// one column.
        /// </summary>
        public enum Field
        {
            All,
            CODE,
            Entitlement
        }
        /// <summary>
        /// Values start at 1, so a Parameter whose OrderBy is never set holds 0. That matches no
        /// branch in Open and leaves the result unordered.
        /// </summary>
        public enum OrderBy
        {
            Code = 1,
            From = 2,
            ID = 3
        }

        /// <summary>
        /// A member is skipped while it keeps its default: Id 0, an empty or null string, or
        /// -999.999 for the numbers. The text "NULL" in Code or CompanyCode asks Open and Delete
        /// for rows where that column is null or blank.
        /// </summary>
        public class Query
        {
            public int Id;
            public string Code = string.Empty;
            public string LeaveCode = string.Empty;
            public string CompanyCode = string.Empty;
            public double From = -999.999;
            public double To = -999.999;
            public double Entitlement = -999.999;
            /// <summary>
            /// Used only on OPEN: rows must have ENTILEMENT strictly greater than this, so an equal
            /// value is left out.
            /// </summary>
            public double geEntitlement = -999.999;
            public double BF = -999.999;
            public double CurYr_BF = -999.999;
            /// <summary>
            /// Used only on OPEN: it keeps rows whose range holds the value, with FROM inclusive
            /// and TO exclusive. For example, 5 matches FROM 5 TO 10 but not FROM 0 TO 5.
            /// </summary>
            public double inFromTo = -999.999;
        }

        public class Parameter
        {
            public Field Field = AllocateAdapter.Field.All;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        private string sTable = "ALLOCATE";

        /// <summary>
        /// Fills dtAllocate with the selected rows. It returns false on a query-building, database
        /// or thrown error, with ErrMsg set. Example: Field CODE, OrderBy Code and LeaveCode "ANNU"
        /// give select CODE from ALLOCATE WHERE (LEAVE_CODE = 'ANNU' OR ...) order by [CODE].
        /// </summary>
        public bool Open(ref DataTable dtAllocate, AllocateAdapter.Parameter prmAllocate)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> spmParam = new Dictionary<string, object>();
                string sViewTable = "";
                string sQuery = "";

                // GenerateQuery fills sViewTable, but Open does not use it; only the WHERE text
                // and spmParam go into the statement.
                if (!GenerateQuery(DbConn, prmAllocate, "OPEN", ref sViewTable, ref sQuery, ref spmParam))
                {
                    ErrMsg = "error : " + "Generate Query " + "Open" + " " + sTable + "." + "#AdpAllocate0097";
                    CloseDB();
                    return false;
                }

                // With no filter set, the WHERE clause is left out and every row is selected.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                string sField = "*";

                if (prmAllocate.Field != AllocateAdapter.Field.All)
                {
                    switch (prmAllocate.Field)
                    {
                        case AllocateAdapter.Field.CODE:
                            sField = "CODE";
                            break;
                        case AllocateAdapter.Field.Entitlement:
                            sField = "ENTILEMENT";
                            break;
                    }
                }

                string sOrderBy = " ";
                if (prmAllocate.OrderBy == AllocateAdapter.OrderBy.Code)
                    sOrderBy = " order by [CODE] ";
                else if (prmAllocate.OrderBy == AllocateAdapter.OrderBy.From)
                    sOrderBy = " order by [FROM] ";
                else if (prmAllocate.OrderBy == AllocateAdapter.OrderBy.ID)
                    sOrderBy = " order by [ID] ";

                string sSQL = "select {0} from {1} {2} {3}";
                sSQL = string.Format(sSQL, sField, sTable, sQuery, sOrderBy);

                bool isSuccess = DbConn.OpenTable(sSQL, ref dtAllocate, spmParam);
                if (!isSuccess)
                    ErrMsg = "error : " + DbConn.ErrMsg + "." + "#AdpAllocate0136";
                CloseDB();
                return isSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + "." + "#AdpAllocate0076";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// On INSERT, GenerateQuery's sViewTable slot receives the column list and its sQuery slot
        /// the value list. These are wrapped in brackets as INSERT INTO ALLOCATE (cols) VALUES
        /// (vals). Members that GenerateQuery handles only on OPEN add nothing here: Id, inFromTo,
        /// geEntitlement, and a Code or CompanyCode of "NULL".
        /// </summary>
        public bool Insert(AllocateAdapter.Parameter prmAllocate)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> spmParam = new Dictionary<string, object>();
                string sField = "";
                string sValue = "";

                if (!GenerateQuery(DbConn, prmAllocate, "INSERT", ref sField, ref sValue, ref spmParam))
                {
                    ErrMsg = "error : " + "Generate Query " + "Insert" + " " + sTable + "." + "#AdpAllocate0137";
                    CloseDB();
                    return false;
                }

                if (sField != "")
                    sField = " ( " + sField + " ) ";

                if (sValue != "")
                    sValue = " ( " + sValue + " ) ";

                string sSQL = "INSERT INTO {0} {1} VALUES {2}";
                sSQL = string.Format(sSQL, sTable, sField, sValue);
                bool isSuccess = DbConn.ExecuteNonQuery(sSQL, false, spmParam);
                if (!isSuccess)
                    ErrMsg = "error : " + DbConn.ErrMsg + "." + "#AdpAllocate0175";
                CloseDB();
                return isSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + "." + "#AdpAllocate0183";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Updates the single row with the given Id, using the SET list that GenerateQuery returns
        /// in its sQuery slot for UPDATE. If Id is 0 or that list is empty, no statement runs and
        /// true is returned.
        /// </summary>
        public bool Update(AllocateAdapter.Parameter prmAllocate)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> spmParam = new Dictionary<string, object>();
                string sSQL = "";
                string sField = "";
                string sQuery = "";
                string sViewTable = "";

                if (!GenerateQuery(DbConn, prmAllocate, "UPDATE", ref sViewTable, ref sField, ref spmParam))
                {
                    ErrMsg = "error : " + "Generate Query " + "Update" + " " + sTable + "." + "#AdpAllocate0199";
                    CloseDB();
                    return false;
                }

                bool isSuccess = true;

                if (prmAllocate.Query.Id != 0 && sField != "")
                {
                    // The Id is written into the SQL text rather than passed through spmParam. It
                    // never appears in the SET list, because GenerateQuery uses Id only on OPEN.
                    sQuery = " WHERE ID=" + prmAllocate.Query.Id.ToString();
                    sField = " " + sField + " ";
                    sSQL = "UPDATE {0} SET {1} {2}";
                    sSQL = string.Format(sSQL, sTable, sField, sQuery);

                    isSuccess = DbConn.ExecuteNonQuery(sSQL, false, spmParam);
                    if (!isSuccess)
                        ErrMsg = "error : " + DbConn.ErrMsg + "." + "#AdpAllocate0215";
                }
                CloseDB();
                return isSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + "." + "#AdpAllocate0221";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Builds its WHERE clause with the OPEN rules, so it removes the rows Open would select
        /// for the same Query.
        /// </summary>
        public bool Delete(AllocateAdapter.Parameter prmAllocate)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> spmParam = new Dictionary<string, object>();
                string sSQL = "";
                string sQuery = "";
                string sViewTable = "";

                if (!GenerateQuery(DbConn, prmAllocate, "OPEN", ref sViewTable, ref sQuery, ref spmParam))
                {
                    ErrMsg = "#error : " + "Generate Query " + "Delete" + " " + sTable + "." + "#AdpAllocate0237";
                    CloseDB();
                    return false;
                }

                bool isSuccess = true;
                // When no filter is set, the statement has no WHERE clause and applies to the
                // whole table.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                sSQL = "DELETE FROM {0} {1}";
                sSQL = string.Format(sSQL, sTable, sQuery);

                isSuccess = DbConn.ExecuteNonQuery(sSQL, false, spmParam);
                if (!isSuccess)
                    ErrMsg = "error : " + DbConn.ErrMsg + "." + "#AdpAllocate0250";
                CloseDB();
                return isSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + "." + "#AdpAllocate0257";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Adds a condition to sQuery for each set member of prmAllocate.Query and collects values
        /// in dnParam. Most members go through GetQueryToGenerate with their column name and the
        /// process name. Clauses written here directly are joined with AND when sQuery already
        /// holds text. Returns false only if something throws.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmAllocate, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            // Only sQuery is reset here; sViewTable and dnParam keep whatever the caller passed
            // in.
            sQuery = "";
            try
            {
                if (prmAllocate.Query.Id != 0)
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmAllocate.Query.Id, sProcess);

                if (!string.IsNullOrEmpty(prmAllocate.Query.Code))
                {

                    // The text "NULL" never reaches GetQueryToGenerate; outside OPEN it adds
                    // nothing.
                    if (prmAllocate.Query.Code == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND (CODE IS NULL OR CODE='') " : " (CODE IS NULL OR CODE='') ");
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CODE", prmAllocate.Query.Code, sProcess);
                }

                if (!string.IsNullOrEmpty(prmAllocate.Query.LeaveCode))
                {
                    // On OPEN, "ANNU" also matches rows whose LEAVE_CODE is null or blank. Any
                    // other code, and any process other than OPEN, goes through
                    // GetQueryToGenerate.
                    if (prmAllocate.Query.LeaveCode == "ANNU" && sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND (LEAVE_CODE = 'ANNU' OR LEAVE_CODE IS NULL OR LEAVE_CODE='') " : " (LEAVE_CODE = 'ANNU' OR LEAVE_CODE IS NULL OR LEAVE_CODE='') ");
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmAllocate.Query.LeaveCode, sProcess);
                }

                if (!string.IsNullOrEmpty(prmAllocate.Query.CompanyCode))
                {
                    if (prmAllocate.Query.CompanyCode == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') " : " (COMPANY_CODE IS NULL OR COMPANY_CODE='') ");
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "COMPANY_CODE", prmAllocate.Query.CompanyCode, sProcess);
                }

                // Each number is compared with the exact sentinel value, so any other number,
                // including 0, counts as set.
                if (prmAllocate.Query.From != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[FROM]", prmAllocate.Query.From, sProcess);

                if (prmAllocate.Query.To != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[TO]", prmAllocate.Query.To, sProcess);

                if (prmAllocate.Query.Entitlement != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ENTILEMENT", prmAllocate.Query.Entitlement, sProcess);

                if (prmAllocate.Query.BF != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "BF", prmAllocate.Query.BF, sProcess);

                if (prmAllocate.Query.CurYr_BF != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CURYR_BF", prmAllocate.Query.CurYr_BF, sProcess);

                if (prmAllocate.Query.inFromTo != -999.999)
                {
                    // These numbers are put straight into the SQL text instead of being passed as
                    // parameters. They are written with the invariant culture, so the decimal
                    // separator is always a point.
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND [FROM] <= " + prmAllocate.Query.inFromTo.ToString(CultureInfo.InvariantCulture) + " AND [TO] > " + prmAllocate.Query.inFromTo.ToString(CultureInfo.InvariantCulture) + " " : " [FROM] <= " + prmAllocate.Query.inFromTo.ToString(CultureInfo.InvariantCulture) + " AND [TO] > " + prmAllocate.Query.inFromTo.ToString(CultureInfo.InvariantCulture) + " ");
                }

                if (prmAllocate.Query.geEntitlement != -999.999)
                {
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND [ENTILEMENT] > " + prmAllocate.Query.geEntitlement.ToString(CultureInfo.InvariantCulture) + " " : " [ENTILEMENT] > " + prmAllocate.Query.geEntitlement.ToString(CultureInfo.InvariantCulture) + " ");
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries Open with both company and code at iTry 3, company with a blank code at 2, code
        /// with a blank company at 1, and both blank at 0. It steps down until a try returns rows.
        /// Example: with no match at 3 but a match at 2, it returns those rows after two Open
        /// calls. A database failure returns false at once. Running out of tries clears dtAllocate
        /// and returns true, so finding no row is not an error.
        /// </summary>
        private bool GetEntpTable(ref DataTable dtAllocate, Parameter prmAllocate, int iTry)
        {
            if (iTry >= 0 && iTry <= 3)
            {
                // A fresh Parameter is built, so OrderBy stays unset and only Field, LeaveCode and
                // the two number filters carry over.
                Parameter prmTry = new Parameter();
                prmTry.Field = prmAllocate.Field;
                prmTry.Query.LeaveCode = prmAllocate.Query.LeaveCode;
                if (prmAllocate.Query.inFromTo != -999.999)
                    prmTry.Query.inFromTo = prmAllocate.Query.inFromTo;
                if (prmAllocate.Query.geEntitlement != -999.999)
                    prmTry.Query.geEntitlement = prmAllocate.Query.geEntitlement;

                if (iTry == 3)
                {
                    prmTry.Query.CompanyCode = prmAllocate.Query.CompanyCode;
                    prmTry.Query.Code = prmAllocate.Query.Code;
                }
                if (iTry == 2)
                {
                    prmTry.Query.CompanyCode = prmAllocate.Query.CompanyCode;
                    prmTry.Query.Code = "NULL";
                }
                if (iTry == 1)
                {
                    prmTry.Query.CompanyCode = "NULL";
                    prmTry.Query.Code = prmAllocate.Query.Code;
                }
                if (iTry == 0)
                {
                    prmTry.Query.CompanyCode = "NULL";
                    prmTry.Query.Code = "NULL";
                }

                if (!Open(ref dtAllocate, prmTry))
                    return false;
                else
                    if (dtAllocate.Rows.Count > 0)
                        return true;
                    else
                        return GetEntpTable(ref dtAllocate, prmAllocate, iTry - 1);
            }
            else
            {
                // Also reached when the first call passes an iTry above 3, which skips every
                // query.
                dtAllocate.Clear();
                return true;
            }
        }

        /// <summary>
        /// Loads allocation rows for an employee's leave code. When SetEntpLvl is "1" or "2", it
        /// starts GetEntpTable from the most specific try available. Any other value, including
        /// null, runs one Open limited to rows with blank company and code.
        /// </summary>
        public bool GetEntpQuery(ref DataTable dtAllocate, MiscItem itmMisc, TokenItem itmToken, EmployeeItem itmEmployee)
        {
            if (itmToken.SetEntpLvl == "1" || itmToken.SetEntpLvl == "2")
            {
                string sCompanyCode = itmEmployee.EntpGrp1;
                string sCode = itmEmployee.EntpGrp2;

                // Blank values become the "NULL" marker, so the query asks for null or blank
                // columns. A null value is left as it is, and then that column gets no filter at
                // all.
                if (sCompanyCode == "")
                    sCompanyCode = "NULL";

                if (sCode == "")
                    sCode = "NULL";

                // A non-empty LeaveScheme replaces the employee's code.
                if (!string.IsNullOrEmpty(itmMisc.LeaveScheme))
                    sCode = itmMisc.LeaveScheme;

                int iTry = 3;
                // Level "1" drops the company, so only tries 1 and 0 run: first with the code,
                // then with a blank code.
                if (itmToken.SetEntpLvl == "1")
                {
                    iTry = 1;
                    sCompanyCode = "NULL";
                }

                // With both values blank every try would run the same query, so only try 0 is
                // made.
                if (sCompanyCode == "NULL" && sCode == "NULL")
                    iTry = 0;

                Parameter prmAllocate = new Parameter();
                prmAllocate.Field = AllocateAdapter.Field.All;
                prmAllocate.Query.CompanyCode = sCompanyCode;
                prmAllocate.Query.Code = sCode;
                prmAllocate.Query.LeaveCode = itmMisc.LeaveCode;
                // Temp and Temp2 use the same -999.999 marker as Query to mean unset.
                if (itmMisc.Temp != -999.999)
                    prmAllocate.Query.inFromTo = itmMisc.Temp;
                if (itmMisc.Temp2 != -999.999)
                    prmAllocate.Query.geEntitlement = itmMisc.Temp2;

                if (!GetEntpTable(ref dtAllocate, prmAllocate, iTry))
                    return false;
            }
            else
            {
                AllocateAdapter.Parameter prmAllocate = new AllocateAdapter.Parameter();
                prmAllocate.Field = AllocateAdapter.Field.All;
                prmAllocate.Query.CompanyCode = "NULL";
                prmAllocate.Query.Code = "NULL";
                prmAllocate.Query.LeaveCode = itmMisc.LeaveCode;
                if (itmMisc.Temp != -999.999)
                    prmAllocate.Query.inFromTo = itmMisc.Temp;
                if (itmMisc.Temp2 != -999.999)
                    prmAllocate.Query.geEntitlement = itmMisc.Temp2;

                if (!Open(ref dtAllocate, prmAllocate))
                    return false;
            }

            return true;
        }
    }
}

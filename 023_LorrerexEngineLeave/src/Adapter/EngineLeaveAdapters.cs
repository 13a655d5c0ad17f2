/*
 * Builds and runs SQL for the EMPLOYMT, EMP_LVTX, E_SETUP0 and E_SETUP2 tables through four
 * adapter classes that share one pattern. A caller fills a Parameter with a Field choice, a Query
 * of filter or value fields and, where offered, an OrderBy. Each public method hands the Parameter
 * to its private GenerateQuery, which calls the inherited GetQueryToGenerate once per set Query
 * field to build SQL text and a matching parameter dictionary. The method wraps that text as a
 * WHERE clause, a SET list or column and value lists, and runs it through DbConn between OpenDB
 * and CloseDB. Unset fields are recognised by sentinels: an empty string, an Id of 0 and, for
 * doubles, -999.999. Results come back as a bool, with failure text left in the inherited ErrMsg.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    #region AdpEmploymt

    /// <summary>
    /// Reads and writes EMPLOYMT rows. EmpNo is the only Query field GenerateQuery turns into SQL,
    /// so it is the filter for Open and Delete, the inserted column for Insert and the WHERE key
    /// for Update.
    /// </summary>
    public class EmploymtAdapter : EngineLeavePage
    {
        /// <summary>
        /// Placed unquoted into every statement by string.Format, so this value alone decides which
        /// table each method in the class touches.
        /// </summary>
        private string sTable = "EMPLOYMT";

        /// <summary>
        /// All is 0, which is also the default of a new Parameter, so a caller that sets nothing
        /// reads every column with select *.
        /// </summary>
        public enum Field
        {
            All = 0,
            EMPNO,
            ShiftWorkerState,
            LastApprField
        }

        /// <summary>
        /// The only member is 1, so a Parameter left at its default value 0 matches nothing and
        /// Open adds no ORDER BY.
        /// </summary>
        public enum OrderBy
        {
            EmpNo = 1
        }

        public class Query
        {
            /// <summary>
            /// An empty value means no filter. Update also needs it set to build its WHERE clause.
            /// </summary>
            public string EmpNo = string.Empty;
            /// <summary>
            /// Not a filter. Open uses it only as the name of the column to read when Field is
            /// LastApprField.
            /// </summary>
            public string LastApprField = string.Empty;
        }

        public class Parameter
        {
            public Field Field;
            /// <summary>
            /// Created up front so callers can set Query members directly on a new Parameter.
            /// </summary>
            public Query Query = new Query();
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Opens the shared connection and runs the connection-taking overload into a DataSet table
        /// named dtEmployMtAdp. It then returns that table from DbConn's DataSet. The name used for
        /// loading and the name used for lookup must match, or the DataSet indexer returns null
        /// instead of the result.
        /// </summary>
        public bool Open(ref DataTable dtEmployMt, Parameter prmEmployMt)
        {
            OpenDB();

            // The overload sets ErrMsg itself on failure, so this method only closes the
            // connection and returns false.
            if (!Open(ref DbConn, "dtEmployMtAdp", prmEmployMt))
            {
                CloseDB();
                return false;
            }
            dtEmployMt = DbConn.dbDataSet.Tables["dtEmployMtAdp"];
            CloseDB();
            return true;
        }

        /// <summary>
        /// Overload for a caller that already holds an open connection. It neither opens nor closes
        /// CrossDbConn, and the rows land in that connection's DataSet under sTableName. The caller
        /// must open the connection before the call and close it afterwards.
        /// </summary>
        public bool Open(ref DbConnect CrossDbConn, string sTableName, Parameter prmEmploymt)
        {
            try
            {
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";

                // With "OPEN", GenerateQuery returns the filter condition text in sQuery and the
                // values it refers to in dnParam, and both go to OpenTable together.
                if (!GenerateQuery(CrossDbConn, prmEmploymt, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Open " + this.sTable + ".#AdpEmploymt0055";
                    return false;
                }

                // An empty or whitespace-only filter leaves out the WHERE clause, so the select
                // returns every row of the table.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";

                // Field.All, and any value the switch does not match, keep the wildcard.
                string strField = "*";
                if (prmEmploymt.Field != Field.All)
                {
                    switch (prmEmploymt.Field)
                    {
                        case Field.EMPNO: strField = "EMP_NO"; break;
                        case Field.ShiftWorkerState: strField = "SHIFT_WORKER,STATE"; break;
                        // The caller's column name is bracket-quoted and aliased as Field1, so the
                        // result column is always named Field1 whatever column was asked for. For
                        // example, LastApprField "COL_A" gives select [COL_A] as Field1.
                        case Field.LastApprField: strField = QuoteColumnName(prmEmploymt.Query.LastApprField) + " as Field1"; break;
                    }
                }

                string strOrderBy = " ";
                if (prmEmploymt.OrderBy == OrderBy.EmpNo) strOrderBy = " order by [EMP_NO] ";

                // Example: Field EMPNO, EmpNo set and OrderBy EmpNo give select EMP_NO from
                // EMPLOYMT  WHERE <filter>   order by [EMP_NO], where the extra spaces come from
                // the padding added around each piece.
                string strSQLComm = "select {0} from {1} {2} {3}";
                strSQLComm = string.Format(strSQLComm, strField, this.sTable, sQuery, strOrderBy);

                bool bRet = CrossDbConn.OpenTable(strSQLComm, sTableName, dnParam);

                // Each failure site appends its own tag to ErrMsg, so the message shows which step
                // failed.
                if (!bRet) this.ErrMsg = "" + "error : " + CrossDbConn.ErrMsg + ".#AdpEmploymt0095";

                return bRet;
            }
            catch (Exception e)
            {
                // The catch does not close CrossDbConn, because this overload never opened it.
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpEmploymt0103";
                return false;
            }
        }

        /// <summary>
        /// Builds INSERT INTO EMPLOYMT (cols) VALUES (vals). Because of where the arguments sit in
        /// GenerateQuery's signature, the column list comes back through the sViewTable slot and
        /// the value list through the sQuery slot.
        /// </summary>
        public bool Insert(Parameter prmEmploymt)
        {
            try
            {
                OpenDB();

                Dictionary<string, object> strparam = new Dictionary<string, object>();
                string strinsertcol = "", strinsertval = "";

                if (!GenerateQuery(DbConn, prmEmploymt, "INSERT", ref strinsertcol, ref strinsertval, ref strparam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Insert " + this.sTable + ".#AdpEmploymt0123";
                    CloseDB();
                    return false;
                }

                // Parentheses are added only to non-empty lists. An Insert with EmpNo empty
                // therefore sends INSERT INTO EMPLOYMT  VALUES  as it stands, and any database
                // error is copied into ErrMsg.
                if (strinsertcol != "") strinsertcol = " ( " + strinsertcol + " ) ";
                if (strinsertval != "") strinsertval = " ( " + strinsertval + " ) ";

                string strSQLComm = "INSERT INTO {0} {1} VALUES {2}";
                strSQLComm = string.Format(strSQLComm, this.sTable, strinsertcol, strinsertval);

                bool bRet = DbConn.ExecuteNonQuery(strSQLComm, false, strparam);
                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpEmploymt0140";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpEmploymt0148";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Updates the EMPLOYMT rows whose EMP_NO equals Query.EmpNo, using the SET list
        /// GenerateQuery builds for "UPDATE". It executes only when EmpNo is set and that list is
        /// non-empty; otherwise it returns true without touching the database, so a true result
        /// does not prove a row changed.
        /// </summary>
        public bool Update(Parameter prmEmploymt)
        {
            try
            {

                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sWhere = "", sUpdateComm = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmEmploymt, "UPDATE", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Update " + this.sTable + ".#AdpEmploymt0169";
                    CloseDB();
                    return false;
                }

                Boolean bRet = true;
                // Both conditions are required: without EmpNo there is no WHERE key, and without a
                // SET list there is nothing to write.
                if (!String.IsNullOrEmpty(prmEmploymt.Query.EmpNo) && sQuery != "")
                {
                    // EmpNo is written into the SQL text as a literal rather than passed in
                    // dnParam. Doubling each single quote stops a quote inside the value from
                    // ending the literal, so AB'C becomes 'AB''C'.
                    sWhere = " WHERE EMP_NO='" + prmEmploymt.Query.EmpNo.ToString().Replace("'", "''") + "' ";
                    sQuery = " " + sQuery + " ";
                    sUpdateComm = "UPDATE {0} SET {1} {2}";
                    sUpdateComm = string.Format(sUpdateComm, this.sTable, sQuery, sWhere);

                    bRet = DbConn.ExecuteNonQuery(sUpdateComm, false, dnParam);
                    if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpEmploymt0186";

                }
                // Reached on both the executed and the skipped path, so the connection opened at
                // the start is always closed before a normal return.
                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpEmploymt0194";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Deletes the EMPLOYMT rows that match the filter Open would use, since GenerateQuery is
        /// called with "OPEN". If EmpNo is empty the filter is empty, the statement has no WHERE
        /// clause, and it applies to every row of the table.
        /// </summary>
        public bool Delete(Parameter prmEmploymt)
        {
            try
            {

                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sUpdateComm = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmEmploymt, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "#error : " + "Generate Query Delete " + this.sTable + ".#AdpEmploymt0214";
                    CloseDB();
                    return false;
                }
                Boolean bRet = true;
                // Same wrapping as Open: the WHERE clause is added only when GenerateQuery
                // produced a condition.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                sUpdateComm = "DELETE FROM {0} {1}";
                sUpdateComm = string.Format(sUpdateComm, this.sTable, sQuery);
                bRet = DbConn.ExecuteNonQuery(sUpdateComm, false, dnParam);

                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpEmploymt0228";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpEmploymt0235";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Clears sQuery, then lets GetQueryToGenerate append the EMP_NO piece for the given
        /// process. sViewTable and dnParam are not cleared here, so each caller passes in fresh
        /// ones. Any exception is swallowed and reported only as false, so the caller's ErrMsg
        /// names the step but not the cause.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmEmploymt, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            sQuery = "";

            try
            {
                if (!string.IsNullOrEmpty(prmEmploymt.Query.EmpNo))
                {
                    // Skipping EMP_NO for UPDATE keeps the key out of the SET list; Update adds it
                    // to its own WHERE clause instead.
                    if (sProcess != "UPDATE")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMP_NO", prmEmploymt.Query.EmpNo, sProcess);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns any text into one bracketed identifier. It trims the text, strips one outer [ ]
        /// pair so already-quoted input is not wrapped twice, and doubles each inner ] so it cannot
        /// end the identifier early. Examples: " [COL_A] " gives [COL_A], "A]B" gives [A]]B], and
        /// null gives [].
        /// </summary>
        private static string QuoteColumnName(string sName)
        {
            string s = (sName ?? string.Empty).Trim();
            if (s.Length >= 2 && s.StartsWith("[") && s.EndsWith("]")) s = s.Substring(1, s.Length - 2);
            return "[" + s.Replace("]", "]]") + "]";
        }


    }
    #endregion


    #region AdpEmpLvtx

    /// <summary>
    /// Reads and writes EMP_LVTX rows, which hold an employee code, period and leave fields, and a
    /// set of numeric columns. Update addresses a row by its numeric ID. Open and Delete filter on
    /// any combination of set Query fields.
    /// </summary>
    public class EmpLvtxAdapter : EngineLeavePage
    {
        private string sTable = "EMP_LVTX";

        /// <summary>
        /// EMPNO reads the EMPCODE column, and EntitleBal reads TXENTITLE and TXBALANCE together.
        /// </summary>
        public enum Field
        {
            All = 0,
            EMPNO,
            ID,
            TXTAKE,
            EntitleBal
        }

        /// <summary>
        /// Starts at 1, so a Parameter left at its default sorts nothing. MONTH is bracketed in the
        /// ORDER BY just as it is in the filters.
        /// </summary>
        public enum OrderBy
        {
            EmpNo = 1,
            Month
        }

        public class Query
        {
            /// <summary>
            /// 0 means unset. Id becomes a filter only for Open and Delete and serves as the WHERE
            /// key for Update; it is never written as a column.
            /// </summary>
            public int Id = 0;
            public string Desc = string.Empty;
            public string EmpNo = string.Empty;
            public string FinPeriod = string.Empty;
            public string LeaveCode = string.Empty;
            public string Year = string.Empty;
            public string Month = string.Empty;
            /// <summary>
            /// Used only by Update. It holds a number or a column name that is subtracted from
            /// TXENTITLE to set TXBALANCE (see FormatOperand).
            /// </summary>
            public string TxBalanceCustom = string.Empty;
            /// <summary>
            /// Every double defaults to -999.999 as an unset marker. GenerateQuery tests it with
            /// exact equality, so 0 counts as a real value that is written or filtered on, and only
            /// this exact literal is skipped.
            /// </summary>
            public double EntitleDay = -999.999;
            public double TxTotal = -999.999;
            public double TxBF = -999.999;
            public double TxBF2 = -999.999;
            public double TxEntitle = -999.999;
            public double TxTake = -999.999;
            public double TxBalance = -999.999;
            public double TxAdju = -999.999;
            public double TxEntitle_1 = -999.999;
            public double TxForfeit = -999.999;
        }

        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Unlike the EMPLOYMT adapter, this fills the caller's DataTable directly through the ref
        /// overload of OpenTable instead of a named table in DbConn's DataSet.
        /// </summary>
        public bool Open(ref DataTable dtEmpLvtx, Parameter prmEmpLvtx)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmEmpLvtx, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Open " + this.sTable + ".#AdpEmpLvtx0071";
                    CloseDB();
                    return false;
                }

                // With no set Query field the select has no WHERE clause and returns the whole
                // table.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";

                string strField = "*";
                if (prmEmpLvtx.Field != Field.All)
                {
                    switch (prmEmpLvtx.Field)
                    {
                        case Field.EMPNO: strField = "EMPCODE"; break;
                        case Field.ID: strField = "ID"; break;
                        case Field.TXTAKE: strField = "TXTAKE"; break;
                        case Field.EntitleBal: strField = "TXENTITLE,TXBALANCE"; break;
                    }
                }

                string strOrderBy = " ";
                // The EmpNo ordering uses EmpCode, the same column that Field.EMPNO selects.
                if (prmEmpLvtx.OrderBy == OrderBy.EmpNo) strOrderBy = " order by EmpCode ";
                else if (prmEmpLvtx.OrderBy == OrderBy.Month) strOrderBy = " order by [MONTH] ";

                string strSQLComm = "select {0} from {1} {2} {3}";

                strSQLComm = string.Format(strSQLComm, strField, this.sTable, sQuery, strOrderBy);

                bool bRet = DbConn.OpenTable(strSQLComm, ref dtEmpLvtx, dnParam);

                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpEmpLvtx0115";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpEmpLvtx0123";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Inserts one EMP_LVTX row built from every set Query field except Id, which GenerateQuery
        /// adds only for OPEN, and TxBalanceCustom, which it uses only for UPDATE. The sentinel
        /// checks decide which numeric columns appear in the column list.
        /// </summary>
        public bool Insert(Parameter prmEmpLvtx)
        {
            try
            {
                OpenDB();

                Dictionary<string, object> strparam = new Dictionary<string, object>();
                string strinsertcol = "", strinsertval = "";

                if (!GenerateQuery(DbConn, prmEmpLvtx, "INSERT", ref strinsertcol, ref strinsertval, ref strparam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Insert " + this.sTable + ".#AdpEmpLvtx0145";
                    CloseDB();
                    return false;
                }

                if (strinsertcol != "") strinsertcol = " ( " + strinsertcol + " ) ";
                if (strinsertval != "") strinsertval = " ( " + strinsertval + " ) ";

                string strSQLComm = "INSERT INTO {0} {1} VALUES {2}";
                strSQLComm = string.Format(strSQLComm, this.sTable, strinsertcol, strinsertval);

                bool bRet = DbConn.ExecuteNonQuery(strSQLComm, false, strparam);
                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpEmpLvtx0162";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpEmpLvtx0170";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Updates the row whose ID equals Query.Id, using every set field as the SET list. It
        /// skips execution and returns true when Id is 0 or no field was set.
        /// </summary>
        public bool Update(Parameter prmEmpLvtx)
        {
            try
            {

                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sWhere = "", sUpdateComm = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmEmpLvtx, "UPDATE", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Update " + this.sTable + ".#AdpEmpLvtx0191";
                    CloseDB();
                    return false;
                }

                Boolean bRet = true;
                if (prmEmpLvtx.Query.Id != 0 && sQuery != "")
                {
                    // Id is an int, so its text is only digits and an optional minus sign and is
                    // placed in the SQL unquoted. For example, Id 42 gives UPDATE EMP_LVTX SET
                    // <pieces> WHERE ID=42.
                    sWhere = " WHERE ID=" + prmEmpLvtx.Query.Id.ToString();
                    sQuery = " " + sQuery + " ";
                    sUpdateComm = "UPDATE {0} SET {1} {2}";
                    sUpdateComm = string.Format(sUpdateComm, this.sTable, sQuery, sWhere);

                    bRet = DbConn.ExecuteNonQuery(sUpdateComm, false, dnParam);
                    if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpEmpLvtx0208";

                }
                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpEmpLvtx0216";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Deletes the rows that match the OPEN filter built from Id and every set field, the
        /// numeric ones included. With nothing set there is no WHERE clause and every row of
        /// EMP_LVTX is deleted.
        /// </summary>
        public bool Delete(Parameter prmEmpLvtx)
        {
            try
            {

                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sUpdateComm = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmEmpLvtx, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "#error : " + "Generate Query Delete " + this.sTable + ".#AdpEmpLvtx0236";
                    CloseDB();
                    return false;
                }
                Boolean bRet = true;
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                sUpdateComm = "DELETE FROM {0} {1}";
                sUpdateComm = string.Format(sUpdateComm, this.sTable, sQuery);
                bRet = DbConn.ExecuteNonQuery(sUpdateComm, false, dnParam);

                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpEmpLvtx0250";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpEmpLvtx0259";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Appends one piece per set Query field in a fixed order: Id (OPEN only), the text fields,
        /// the TXBALANCE expression (UPDATE only), then the numeric columns. That order is the
        /// column order of INSERT lists and the assignment order of SET lists.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmEmpLvtx, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            sQuery = "";

            try
            {
                // Adding ID only for OPEN keeps it out of INSERT column lists and out of the
                // UPDATE SET list, where Update uses it as the WHERE key instead. Delete also
                // passes OPEN, so it filters by ID.
                if (prmEmpLvtx.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmEmpLvtx.Query.Id, sProcess);
                }
                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.EmpNo)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPCODE", prmEmpLvtx.Query.EmpNo, sProcess);
                // YEAR, MONTH and DESC go through the overload that takes a bracketed column
                // together with a plain name. The brackets let these words, DESC being an SQL
                // keyword, be read as column names.
                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.Year)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[YEAR]", "YEAR", prmEmpLvtx.Query.Year, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.Month)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[MONTH]", "MONTH", prmEmpLvtx.Query.Month, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.LeaveCode)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmEmpLvtx.Query.LeaveCode, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.Desc)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[DESC]", "DESC", prmEmpLvtx.Query.Desc, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.FinPeriod)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "FIN_PERIOD", prmEmpLvtx.Query.FinPeriod, sProcess);

                // The TXBALANCE piece is written straight into sQuery with no dnParam entry,
                // because it is an expression over TXENTITLE rather than a value. The comma is
                // added only when earlier pieces exist. For example, after a LEAVE_CODE piece,
                // "2.5" appends , TXBALANCE = TXENTITLE - (2.5). For any process other than UPDATE
                // the field is ignored.
                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.TxBalanceCustom))
                {
                    if (sProcess == "UPDATE")
                        sQuery = sQuery + (sQuery.Length > 0 ? " ," : "") + " TXBALANCE = TXENTITLE - " + FormatOperand(prmEmpLvtx.Query.TxBalanceCustom) + " ";
                }

                // Each numeric column is included only when its value is not exactly the -999.999
                // default.
                if (prmEmpLvtx.Query.EntitleDay != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ENTITLE_DAY", prmEmpLvtx.Query.EntitleDay, sProcess);
                if (prmEmpLvtx.Query.TxTotal != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TXTOTAL", prmEmpLvtx.Query.TxTotal, sProcess);
                if (prmEmpLvtx.Query.TxBF != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TXBF", prmEmpLvtx.Query.TxBF, sProcess);
                if (prmEmpLvtx.Query.TxBF2 != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TXBF2", prmEmpLvtx.Query.TxBF2, sProcess);
                if (prmEmpLvtx.Query.TxEntitle != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TXENTITLE", prmEmpLvtx.Query.TxEntitle, sProcess);
                if (prmEmpLvtx.Query.TxTake != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TXTAKE", prmEmpLvtx.Query.TxTake, sProcess);
                if (prmEmpLvtx.Query.TxBalance != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TXBALANCE", prmEmpLvtx.Query.TxBalance, sProcess);
                if (prmEmpLvtx.Query.TxAdju != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TXADJU", prmEmpLvtx.Query.TxAdju, sProcess);
                if (prmEmpLvtx.Query.TxEntitle_1 != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TXENTITLE_1", prmEmpLvtx.Query.TxEntitle_1, sProcess);
                if (prmEmpLvtx.Query.TxForfeit != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TXFORFEIT", prmEmpLvtx.Query.TxForfeit, sProcess);


            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes TxBalanceCustom usable after TXENTITLE -. A finite number is written back in
        /// round-trip form inside parentheses; anything else is treated as a column name and
        /// bracket-quoted the way QuoteColumnName does. Examples: " 3 " gives (3), "-1.25" gives
        /// (-1.25), and "TXTAKE" gives [TXTAKE]. "NaN" parses but fails the finite check, so it
        /// becomes [NaN].
        /// </summary>
        private static string FormatOperand(string sValue)
        {
            string s = (sValue ?? string.Empty).Trim();
            double d;
            // Invariant culture fixes '.' as the decimal point whatever the server's culture.
            // NumberStyles.Float does not allow thousands separators, so "1,5" fails to parse and
            // is bracket-quoted as [1,5].
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsNaN(d) && !double.IsInfinity(d))
                return "(" + d.ToString("R", CultureInfo.InvariantCulture) + ")";
            if (s.Length >= 2 && s.StartsWith("[") && s.EndsWith("]")) s = s.Substring(1, s.Length - 2);
            return "[" + s.Replace("]", "]]") + "]";
        }

    }
    #endregion


    #region AdpESetup0

    /// <summary>
    /// Reads and writes E_SETUP0 rows of PARAM, VALUE, MEMO and CATEGORY text keyed by a numeric
    /// ID. Id follows the same OPEN-only rule as in the EMP_LVTX adapter.
    /// </summary>
    public class ESetup0Adapter : EngineLeavePage
    {
        private string sTable = "E_SETUP0";

        public enum Field
        {
            All = 0,
            /// <summary>
            /// ParamValueMemo reads only the PARAM, VALUE and MEMO columns.
            /// </summary>
            ParamValueMemo
        }

        public enum OrderBy
        {
            /// <summary>
            /// The only member is 1, so the default value 0 adds no ORDER BY.
            /// </summary>
            Param = 1
        }

        public class Query
        {
            /// <summary>
            /// 0 means unset. Id filters Open and Delete and keys Update, but is never written as a
            /// column.
            /// </summary>
            public int Id = 0;
            public string Param = string.Empty;
            public string Value = string.Empty;
            public string Memo = string.Empty;
            public string Category = string.Empty;
        }

        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Same flow as the EMP_LVTX Open: filter, column choice and optional ordering by PARAM,
        /// read straight into the caller's DataTable.
        /// </summary>
        public bool Open(ref DataTable dtESetup0, Parameter prmESetup0)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmESetup0, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Open " + this.sTable + ".#AdpESetup00056";
                    CloseDB();
                    return false;
                }

                // No set field means no WHERE clause, so the whole table is returned.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";

                string strField = "*";
                if (prmESetup0.Field != Field.All)
                {
                    switch (prmESetup0.Field)
                    {
                        case Field.ParamValueMemo: strField = "PARAM,VALUE,MEMO"; break;
                    }
                }

                string strOrderBy = "  ";
                if (prmESetup0.OrderBy == OrderBy.Param) strOrderBy = " order by PARAM ";

                string strSQLComm = "select {0} from {1} {2} {3}";

                strSQLComm = string.Format(strSQLComm, strField, this.sTable, sQuery, strOrderBy);

                bool bRet = DbConn.OpenTable(strSQLComm, ref dtESetup0, dnParam);

                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpESetup00090";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpESetup00098";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Inserts one E_SETUP0 row from the set text fields; Id is never part of the column list.
        /// </summary>
        public bool Insert(Parameter prmESetup0)
        {
            try
            {
                OpenDB();

                Dictionary<string, object> strparam = new Dictionary<string, object>();
                string strinsertcol = "", strinsertval = "";

                if (!GenerateQuery(DbConn, prmESetup0, "INSERT", ref strinsertcol, ref strinsertval, ref strparam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Insert " + this.sTable + ".#AdpESetup00118";
                    CloseDB();
                    return false;
                }

                if (strinsertcol != "") strinsertcol = " ( " + strinsertcol + " ) ";
                if (strinsertval != "") strinsertval = " ( " + strinsertval + " ) ";

                string strSQLComm = "INSERT INTO {0} {1} VALUES {2}";
                strSQLComm = string.Format(strSQLComm, this.sTable, strinsertcol, strinsertval);

                bool bRet = DbConn.ExecuteNonQuery(strSQLComm, false, strparam);
                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpESetup00135";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpESetup00143";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Updates the row whose ID equals Query.Id with the set text fields. When Id is 0 or no
        /// field is set, nothing executes and the method returns true.
        /// </summary>
        public bool Update(Parameter prmESetup0)
        {
            try
            {

                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sWhere = "", sUpdateComm = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmESetup0, "UPDATE", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Update " + this.sTable + ".#AdpESetup00164";
                    CloseDB();
                    return false;
                }

                Boolean bRet = true;
                if (prmESetup0.Query.Id != 0 && sQuery != "")
                {
                    sWhere = " WHERE ID=" + prmESetup0.Query.Id.ToString();
                    sQuery = " " + sQuery + " ";
                    sUpdateComm = "UPDATE {0} SET {1} {2}";
                    sUpdateComm = string.Format(sUpdateComm, this.sTable, sQuery, sWhere);

                    bRet = DbConn.ExecuteNonQuery(sUpdateComm, false, dnParam);
                    if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpESetup00181";

                }
                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpESetup00189";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Deletes the rows that match the OPEN filter. With no Id and no text field set, there is
        /// no WHERE clause and every row of E_SETUP0 is removed.
        /// </summary>
        public bool Delete(Parameter prmESetup0)
        {
            try
            {

                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sUpdateComm = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmESetup0, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "#error : " + "Generate Query Delete " + this.sTable + ".#AdpESetup00209";
                    CloseDB();
                    return false;
                }
                Boolean bRet = true;
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                sUpdateComm = "DELETE FROM {0} {1}";
                sUpdateComm = string.Format(sUpdateComm, this.sTable, sQuery);
                bRet = DbConn.ExecuteNonQuery(sUpdateComm, false, dnParam);

                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpESetup00223";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpESetup00231";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Appends Id (OPEN only), then PARAM, MEMO, VALUE and CATEGORY in that order for each
        /// non-empty field. This fixes the column order of INSERT lists and SET lists.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmESetup0, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            sQuery = "";

            try
            {
                if (prmESetup0.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmESetup0.Query.Id, sProcess);
                }

                if (!string.IsNullOrEmpty(prmESetup0.Query.Param)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "PARAM", prmESetup0.Query.Param, sProcess);
                if (!string.IsNullOrEmpty(prmESetup0.Query.Memo)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "MEMO", prmESetup0.Query.Memo, sProcess);
                if (!string.IsNullOrEmpty(prmESetup0.Query.Value)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "VALUE", prmESetup0.Query.Value, sProcess);
                if (!string.IsNullOrEmpty(prmESetup0.Query.Category)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CATEGORY", prmESetup0.Query.Category, sProcess);


            }
            catch
            {
                return false;
            }
            return true;
        }

    }
    #endregion


    #region AdpESetup2

    /// <summary>
    /// Reads, inserts and updates the SMTP_ADD, DOMAIN and DOMAIN2 values of E_SETUP2. It has no
    /// key field, no ordering and no Delete.
    /// </summary>
    public class ESetup2Adapter : EngineLeavePage
    {
        private string sTable = "E_SETUP2";

        public enum Field
        {
            All = 0,
            DomainSmtp
        }

        public class Query
        {
            /// <summary>
            /// An empty string means the field is neither used as a filter nor written.
            /// </summary>
            public string SmtpAdd = string.Empty;
            public string Domain = string.Empty;
            public string Domain2 = string.Empty;
        }

        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
        }

        /// <summary>
        /// Open uses the same pattern as the other adapters, but never orders its result.
        /// </summary>
        public bool Open(ref DataTable dtESetup2, Parameter prmESetup2)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmESetup2, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Open " + this.sTable + ".#AdpESetup20048";
                    CloseDB();
                    return false;
                }

                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";

                string strField = "*";
                if (prmESetup2.Field != Field.All)
                {
                    switch (prmESetup2.Field)
                    {
                        // DomainSmtp reads the three setting columns together.
                        case Field.DomainSmtp: strField = "SMTP_ADD,DOMAIN, DOMAIN2"; break;
                    }
                }

                // Kept as blank padding so the same four-slot select format is used without an
                // ORDER BY.
                string strOrderBy = "  ";

                string strSQLComm = "select {0} from {1} {2} {3}";

                strSQLComm = string.Format(strSQLComm, strField, this.sTable, sQuery, strOrderBy);

                bool bRet = DbConn.OpenTable(strSQLComm, ref dtESetup2, dnParam);

                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpESetup20080";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpESetup20088";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Inserts one E_SETUP2 row from whichever of the three fields are non-empty.
        /// </summary>
        public bool Insert(Parameter prmESetup2)
        {
            try
            {
                OpenDB();

                Dictionary<string, object> strparam = new Dictionary<string, object>();
                string strinsertcol = "", strinsertval = "";

                if (!GenerateQuery(DbConn, prmESetup2, "INSERT", ref strinsertcol, ref strinsertval, ref strparam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Insert " + this.sTable + ".#AdpESetup20108";
                    CloseDB();
                    return false;
                }

                if (strinsertcol != "") strinsertcol = " ( " + strinsertcol + " ) ";
                if (strinsertval != "") strinsertval = " ( " + strinsertval + " ) ";

                string strSQLComm = "INSERT INTO {0} {1} VALUES {2}";
                strSQLComm = string.Format(strSQLComm, this.sTable, strinsertcol, strinsertval);

                bool bRet = DbConn.ExecuteNonQuery(strSQLComm, false, strparam);
                if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpESetup20125";

                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpESetup20133";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// The UPDATE has no WHERE clause, so the SET list is applied to every row of E_SETUP2. It
        /// runs only when at least one of the three fields is set; otherwise it returns true
        /// without executing.
        /// </summary>
        public bool Update(Parameter prmESetup2)
        {
            try
            {

                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "", sUpdateComm = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmESetup2, "UPDATE", ref sViewTable, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "" + "error : " + "Generate Query Update " + this.sTable + ".#AdpESetup20151";
                    CloseDB();
                    return false;
                }

                Boolean bRet = true;
                if (sQuery != "")
                {
                    sQuery = " " + sQuery + " ";
                    sUpdateComm = "UPDATE {0} SET {1}";
                    sUpdateComm = string.Format(sUpdateComm, this.sTable, sQuery);

                    bRet = DbConn.ExecuteNonQuery(sUpdateComm, false, dnParam);
                    if (!bRet) this.ErrMsg = "" + "error : " + DbConn.ErrMsg + ".#AdpESetup20166";

                }
                CloseDB();
                return bRet;
            }
            catch (Exception e)
            {
                this.ErrMsg = "" + "error : " + e.Message + ".#AdpESetup20174";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Uses all three fields for every process. The same non-empty value therefore becomes a
        /// filter for OPEN, a column for INSERT and an assignment for UPDATE.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmESetup2, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            sQuery = "";

            try
            {
                if (!string.IsNullOrEmpty(prmESetup2.Query.SmtpAdd)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SMTP_ADD", prmESetup2.Query.SmtpAdd, sProcess);
                if (!string.IsNullOrEmpty(prmESetup2.Query.Domain)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "DOMAIN", prmESetup2.Query.Domain, sProcess);
                if (!string.IsNullOrEmpty(prmESetup2.Query.Domain2)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "DOMAIN2", prmESetup2.Query.Domain2, sProcess);
            }
            catch
            {
                return false;
            }
            return true;
        }

    }
    #endregion
}

/*
 * Reads, inserts, updates and deletes rows of the EMPLIEU table. Each public method opens the
 * connection and calls GenerateQuery, which turns a Parameter's Query into SQL text plus a
 * dictionary of values. The method then runs the statement on DbConn and calls CloseDB on every
 * path, including after an exception. GenerateQuery walks the Query fields in a fixed order. For
 * each set field it either passes a column and value to GetQueryToGenerate or appends a hand-built
 * fragment, and the process name decides which fields count. Failures come back as false with the
 * text left in ErrMsg, and Open shapes its select list and ordering from the Field and OrderBy
 * enums.
 */
namespace Lorrerex.Engine.Leave.Adapter
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using Lorrerex.DbUtil;
    /// <summary>
    /// OpenDB, CloseDB, DbConn, ErrMsg and GetQueryToGenerate come from the base EngineLeavePage.
    /// Each failing spot adds its own suffix code to ErrMsg, so the message shows which step
    /// failed.
    /// </summary>
    public class EmpLieuAdapter : EngineLeavePage
    {
        public EmpLieuAdapter()
        {
        }
        /// <summary>
        /// Fills dtEmpLieu, passed by ref, through DbConn.OpenTable. The GenerateQuery call passes
        /// sWhere in the condition slot, so sWhere receives the AND-joined conditions.
        /// </summary>
        public bool Open(ref DataTable dtEmpLieu, EmpLieuAdapter.Parameter prmEmpLieu)
        {
            try
            {
                this.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                 string sWhere = "";
                 string sQuery = "";

                if (!GenerateQuery(DbConn, prmEmpLieu, "OPEN", ref sQuery, ref sWhere, ref dnParam))
                {
                    ErrMsg = @"error : Generate Query Open " + sTable + ".#AdpEmpLieu0083";
                    this.CloseDB();
                    return false;
                }
                // WHERE is added only when some condition was produced; with no filter set the
                // select covers the whole table.
                if (sWhere.Trim() != "") sWhere = " WHERE " + sWhere + " ";

                // Field.All, the default of a new Parameter, keeps "*". The SUM choices return a
                // single aggregate row: SUMDAY, for example, gives one column ADJUST holding the
                // total of LVDAY over the matched rows.
                string sColumn = "*";
                if (prmEmpLieu.Field != Field.All)
                {
                    switch (prmEmpLieu.Field)
                    {
                        case EmpLieuAdapter.Field.EMPNO:
                            sColumn = "EMP_NO";
                            break;
                        case EmpLieuAdapter.Field.SUMDAY:
                            sColumn = @"SUM(LVDAY) AS ADJUST";
                            break;
                        case EmpLieuAdapter.Field.SUMHOUR:
                            sColumn = @"SUM(LVHOUR) AS ADJUST";
                            break;
                        case EmpLieuAdapter.Field.IdRemark:
                            sColumn = @"ID, REMARKS";
                            break;
                        case EmpLieuAdapter.Field.SUMTAKEN:
                            sColumn = "sum(TAKEN) as TAKEN";
                            break;
                        case EmpLieuAdapter.Field.IdBalTakeRef:
                            sColumn = "ID,BALANCE,TAKEN,REFERENCE";
                            break;
                        case EmpLieuAdapter.Field.SUMBALANCE:
                            sColumn = "SUM(BALANCE) as BALANCE";
                            break;
                    }
                }

                // OrderBy members start at 1, so a new Parameter's OrderBy is 0. It matches
                // neither branch and leaves the rows unordered.
                string sOrderBy = " ";
                if (prmEmpLieu.OrderBy == OrderBy.EmpNo) sOrderBy = " order by EMP_NO ";
                else if (prmEmpLieu.OrderBy == OrderBy.LeaveDate) sOrderBy = " order by LEAVE_DATE ";

                string sQueryString = @"select {0} from {1} {2} {3}";
                // Example: Field.EMPNO with OrderBy.EmpNo formats to "select EMP_NO from EMPLIEU
                // WHERE <conditions>   order by EMP_NO "; the extra spaces come from the padding
                // on each part.
                sQueryString = string.Format(sQueryString, sColumn, sTable, sWhere, sOrderBy);

                // dnParam carries whatever values GenerateQuery collected for the placeholders in
                // sWhere.
                bool bResult = DbConn.OpenTable(sQueryString, ref dtEmpLieu, dnParam);
                if (!bResult) ErrMsg = @"error : " + DbConn.ErrMsg + @".#AdpEmpLieu0137";

                this.CloseDB();
                return bResult;
            }
            catch (Exception ex)
            {
                // CloseDB is also called here, so an exception anywhere after OpenDB still reaches
                // it before false is returned.
                ErrMsg = @"error : " + ex.Message + @".#AdpEmpLieu0144";
                this.CloseDB();
                return false;
            }
        }
        /// <summary>
        /// GenerateQuery fills sFieldValue, which becomes the column list, and sQuery, which
        /// follows VALUES. Under "INSERT" only the GetQueryToGenerate calls contribute, because
        /// every hand-built fragment in GenerateQuery is limited to OPEN or UPDATE. Query.Id is
        /// never passed on for INSERT.
        /// </summary>
        public bool Insert(EmpLieuAdapter.Parameter prmEmpLieu)
        {
            try
            {
                this.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sFieldValue = "";
                string sQuery = "";

                if (!GenerateQuery(DbConn, prmEmpLieu, "INSERT", ref sFieldValue, ref sQuery, ref dnParam))
                {
                    ErrMsg = @"error : Generate Query Insert " + sTable + ".#AdpEmpLieu0164";
                    this.CloseDB();
                    return false;
                }
                // Parentheses are added only around non-empty text.
                if (sFieldValue != "")
                    sFieldValue = " ( " + sFieldValue + " ) ";
                if (sQuery != "")
                    sQuery = " ( " + sQuery + " ) ";

                string sQueryIns = @"INSERT INTO {0} {1} VALUES {2}";
                sQueryIns = string.Format(sQueryIns, sTable, sFieldValue, sQuery);

                bool bResult = DbConn.ExecuteNonQuery(sQueryIns, false, dnParam);
                if (!bResult) ErrMsg = @"error : " + DbConn.ErrMsg + @".#AdpEmpLieu0181";
                this.CloseDB();
                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = @"error : " + ex.Message + @".#AdpEmpLieu0188";
                this.CloseDB();
                return false;
            }
        }
        /// <summary>
        /// Changes the row whose ID equals Query.Id. GenerateQuery under "UPDATE" skips Id, so Id
        /// only picks the row, while the other set fields and the Custom expressions fill the SET
        /// list.
        /// </summary>
        public bool Update(EmpLieuAdapter.Parameter prmEmpLieu)
        {
            try
            {
                this.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQueryIns = "";
                string sQueryUpdate = "";
                string sWhere = "";
                string sWhere2 = "";

                if (!GenerateQuery(DbConn, prmEmpLieu, "UPDATE", ref sWhere2, ref sQueryUpdate, ref dnParam))
                {
                    ErrMsg = @"error : Generate Query Update " + sTable + ".#AdpEmpLieu0207";
                    this.CloseDB();
                    return false;
                }


                bool bResult = true;
                // When Id is 0 or nothing is to be set, no statement runs and the method still
                // returns true. A true result therefore does not prove that a row changed.
                if (prmEmpLieu.Query.Id != 0 && sQueryUpdate != "")
                {

                    // Id is an int, so its text goes straight into the SQL without quotes or a
                    // bound parameter.
                    sWhere = " WHERE ID=" + prmEmpLieu.Query.Id.ToString();




                    sQueryUpdate = " " + sQueryUpdate + " ";
                    sQueryIns = @"UPDATE {0} SET {1} {2}";
                    sQueryIns = string.Format(sQueryIns, sTable, sQueryUpdate, sWhere);

                    bResult = DbConn.ExecuteNonQuery(sQueryIns, false, dnParam);

                    if (!bResult) ErrMsg = @"error : " + DbConn.ErrMsg + @".#AdpEmpLieu0224";
                }
                this.CloseDB();
                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = @"error : " + ex.Message + @".#AdpEmpLieu0232";
                this.CloseDB();
                return false;
            }
        }
        /// <summary>
        /// Passes "OPEN" to GenerateQuery, so deletion uses exactly the filters Open uses,
        /// including Id, the list and range forms and the special Remarks, AdjuType and AmPm
        /// values. A Parameter that selects rows in Open removes those same rows here.
        /// </summary>
        public bool Delete(EmpLieuAdapter.Parameter prmEmpLieu)
        {
            try
            {
                this.OpenDB();
                string sQueryUpdate = "";
                string sQueryIns = "";
                Dictionary<string, object> dnParam = new Dictionary<string, object>();

                if (!GenerateQuery(DbConn, prmEmpLieu, "OPEN", ref sQueryIns, ref sQueryUpdate, ref dnParam))
                {
                    ErrMsg = @"#error : Generate Query Delete " + sTable + ".#AdpEmpLieu0252";
                    this.CloseDB();
                    return false;
                }

                bool bResult = true;
                // With no filter set, the WHERE is left off and the statement removes every row of
                // EMPLIEU.
                if (sQueryUpdate.Trim() != "") sQueryUpdate = " WHERE " + sQueryUpdate + " ";

                sQueryIns = @"DELETE FROM {0} {1}";
                sQueryIns = string.Format(sQueryIns, sTable, sQueryUpdate);

                bResult = DbConn.ExecuteNonQuery(sQueryIns, false, dnParam);
                if (!bResult) ErrMsg = @"error : " + DbConn.ErrMsg + @".#AdpEmpLieu0266";

                this.CloseDB();
                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = @"error : " + ex.Message + @".#AdpEmpLieu0274";
                this.CloseDB();
                return false;
            }
        }

        #region OTHER  FUNCTION =========================================
        /// <summary>
        /// Table name used by every statement and error message in the class.
        /// </summary>
        string sTable = "EMPLIEU";
        /// <summary>
        /// Doubles single quotes inside each item of a list whose items are already separated by
        /// ',', so the quotes and parentheses GenerateQuery puts around it form a valid IN list.
        /// Example: AL','O'X becomes AL','O''X, which is then wrapped as ('AL','O''X'). Because the
        /// split is on quote-comma-quote, the separators' own quotes are kept and not doubled.
        /// </summary>
        private static string EscapeInList(string sList)
        {
            string[] arrItems = sList.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < arrItems.Length; i++) arrItems[i] = arrItems[i].Replace("'", "''");
            return string.Join("','", arrItems);
        }
        /// <summary>
        /// A custom value of the SET clause, a number or a sum over the table's number columns as the leave engine
        /// passes it (e.g. "LVDAY - (TAKEN + 0.5)"), with each number bound as a parameter; text with anything but
        /// LVDAY, LVHOUR, TAKEN, BALANCE, plus and minus signs and parentheses is refused, which fails the statement.
        /// </summary>
        private static string BindCustom(DbConnect DbConn, string sField, string sCustom, Dictionary<string, object> dnParam)
        {
            // Each unsigned number becomes a placeholder named after the field plus the
            // dictionary's current size. Example: with 2 entries already present, "TAKEN + 0.5"
            // for field TAKEN binds TAKEN_CUSTOM2 = 0.5 and yields TAKEN + followed by
            // DbConn.ParamSyntax and TAKEN_CUSTOM2. Numbers are parsed with the invariant culture,
            // so "." is the decimal point.
            string sSql = Regex.Replace(sCustom, @"\d+(\.\d+)?", m => { string sName = sField + "_CUSTOM" + dnParam.Count; dnParam.Add(sName, double.Parse(m.Value, CultureInfo.InvariantCulture)); return DbConn.ParamSyntax + sName; });
            // The check strips the placeholders, the four column names, whitespace, parentheses
            // and plus and minus signs; anything left over throws. "--" is tested separately
            // because single minus signs survive the strip, yet two in a row would start an SQL
            // comment. The ArgumentException is caught in GenerateQuery, which then returns false.
            if (sSql.Contains("--") || Regex.Replace(sSql, Regex.Escape(DbConn.ParamSyntax) + @"\w+|\b(LVDAY|LVHOUR|TAKEN|BALANCE)\b|[\s()+-]", "") != "") throw new ArgumentException(sCustom);
            return sSql;
        }
        /// <summary>
        /// Builds the condition, column or SET text into sQuery, resetting it first. sViewTable is
        /// only passed through to GetQueryToGenerate. Terms and parameters follow this fixed order
        /// of fields, not the caller's order. Any exception, such as a non-integer yearLeaveDate, a
        /// non-numeric gBalance or a refused custom expression, turns into false, which callers
        /// report as a "Generate Query" error.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, EmpLieuAdapter.Parameter prmEmpLieu, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            sQuery = "";
            try
            {
                // Id filters only under OPEN, and so also in Delete; Update puts Id in its own
                // WHERE.
                if (prmEmpLieu.Query.Id != 0)
                {
                    if (sProcess == "OPEN") GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmEmpLieu.Query.Id, sProcess);
                }
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.EmpNo)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMP_NO", prmEmpLieu.Query.EmpNo, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.LeaveCode)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmEmpLieu.Query.LeaveCode, sProcess);
                // Hand-built fragments start with " AND " once sQuery holds text and stand bare
                // otherwise. They are written into the SQL directly, with quotes doubled, rather
                // than bound as parameters.
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.inLeaveCode))
                    if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND LEAVE_CODE in ('" + EscapeInList(prmEmpLieu.Query.inLeaveCode) + "') " : " LEAVE_CODE in ('" + EscapeInList(prmEmpLieu.Query.inLeaveCode) + "') ");
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.LeaveDate)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_DATE", prmEmpLieu.Query.LeaveDate, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.geLeaveDate))
                    if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND LEAVE_DATE >= '" + prmEmpLieu.Query.geLeaveDate.Replace("'", "''") + "' " : " LEAVE_DATE >= '" + prmEmpLieu.Query.geLeaveDate.Replace("'", "''") + "' ");
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.leLeaveDate))
                    if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND LEAVE_DATE <= '" + prmEmpLieu.Query.leLeaveDate.Replace("'", "''") + "' " : " LEAVE_DATE <= '" + prmEmpLieu.Query.leLeaveDate.Replace("'", "''") + "' ");
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.ExpiredDate)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EXPIRED_DATE", prmEmpLieu.Query.ExpiredDate, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.nullgeExpiredDate))
                    if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (EXPIRED_DATE is null or EXPIRED_DATE >= '" + prmEmpLieu.Query.nullgeExpiredDate.Replace("'", "''") + "') " : " (EXPIRED_DATE is null or EXPIRED_DATE >= '" + prmEmpLieu.Query.nullgeExpiredDate.Replace("'", "''") + "') ");
                // The else pairs with the inner if, so "Not@Extended" under any process other than
                // OPEN goes to GetQueryToGenerate as an ordinary REMARKS value.
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.Remarks))
                    if (prmEmpLieu.Query.Remarks == "Not@Extended" && sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (REMARKS is null or REMARKS <> '@Extended') " : " (REMARKS is null or REMARKS <> '@Extended') ");
                    else GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "REMARKS", prmEmpLieu.Query.Remarks, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.Approval)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVAL", prmEmpLieu.Query.Approval, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.Reference)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "REFERENCE", prmEmpLieu.Query.Reference, sProcess);
                // Same pairing as Remarks: under OPEN, "OneNull" matches ADJU_TYPE 1, empty or
                // null, and "OneNullThree" also matches 3; any other value, or any process but
                // OPEN, goes through GetQueryToGenerate.
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.AdjuType))
                    if (prmEmpLieu.Query.AdjuType == "OneNull" && sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) " : " (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) ");
                    else if (prmEmpLieu.Query.AdjuType == "OneNullThree" && sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (ADJU_TYPE='1' or ADJU_TYPE='3' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) " : " (ADJU_TYPE='1' or ADJU_TYPE='3' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) ");
                    else GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ADJU_TYPE", prmEmpLieu.Query.AdjuType, sProcess);
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.EtcLink))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ETC_LINK", prmEmpLieu.Query.EtcLink, sProcess);
                // int.Parse means only a whole number reaches the SQL; any other text throws and
                // fails the whole build.
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.yearLeaveDate))
                    if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND YEAR(LEAVE_DATE)=" + int.Parse(prmEmpLieu.Query.yearLeaveDate).ToString() + " " : " YEAR(LEAVE_DATE)=" + int.Parse(prmEmpLieu.Query.yearLeaveDate).ToString() + " ");
                // "NULL" matches a null or empty AMPM under OPEN. Under other processes it adds
                // nothing, because the braces keep the else on this inner check.
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.AmPm))
                    if (prmEmpLieu.Query.AmPm == "NULL")
                    {
                        if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (AMPM IS NULL OR AMPM='') " : " (AMPM IS NULL OR AMPM='') ");
                    }
                    else GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "AMPM", prmEmpLieu.Query.AmPm, sProcess);
                // SET items are joined with " , ". Only the chosen branch of the conditional runs,
                // so BindCustom binds its numbers once.
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.BalanceCustom))
                    if (sProcess == "UPDATE") sQuery += (sQuery.Length > 0 ? " , BALANCE = " + BindCustom(DbConn, "BALANCE", prmEmpLieu.Query.BalanceCustom, dnParam) + " " : " BALANCE = " + BindCustom(DbConn, "BALANCE", prmEmpLieu.Query.BalanceCustom, dnParam) + " ");
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.TakenCustom))
                    if (sProcess == "UPDATE") sQuery += (sQuery.Length > 0 ? " , TAKEN = " + BindCustom(DbConn, "TAKEN", prmEmpLieu.Query.TakenCustom, dnParam) + " " : " TAKEN = " + BindCustom(DbConn, "TAKEN", prmEmpLieu.Query.TakenCustom, dnParam) + " ");
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.LvDayCustom))
                    if (sProcess == "UPDATE")
                        if (prmEmpLieu.Query.LvDayCustom == "NOTNULL")
                            sQuery += (sQuery.Length > 0 ? " , LVDAY IS NOT NULL " : " LVDAY IS NOT NULL ");
                        else sQuery += (sQuery.Length > 0 ? " , LVDAY = " + BindCustom(DbConn, "LVDAY", prmEmpLieu.Query.LvDayCustom, dnParam) + " " : " LVDAY = " + BindCustom(DbConn, "LVDAY", prmEmpLieu.Query.LvDayCustom, dnParam) + " ");
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.LvHourCustom))
                    if (sProcess == "UPDATE")
                        if (prmEmpLieu.Query.LvHourCustom == "NOTNULL")
                            sQuery += (sQuery.Length > 0 ? " , LVHOUR IS NOT NULL " : " LVHOUR IS NOT NULL ");
                        else sQuery += (sQuery.Length > 0 ? " , LVHOUR = " + BindCustom(DbConn, "LVHOUR", prmEmpLieu.Query.LvHourCustom, dnParam) + " " : " LVHOUR = " + BindCustom(DbConn, "LVHOUR", prmEmpLieu.Query.LvHourCustom, dnParam) + " ");
                // gBalance is parsed and printed again with the invariant culture, e.g. "2.50"
                // becomes " [BALANCE] > 2.5 ".
                if (!string.IsNullOrEmpty(prmEmpLieu.Query.gBalance))
                    if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND [BALANCE] > " + double.Parse(prmEmpLieu.Query.gBalance, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + " " : " [BALANCE] > " + double.Parse(prmEmpLieu.Query.gBalance, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + " ");
                // -999.999 marks a numeric field as not set, so that exact value can never be
                // searched for or written. Zero counts as a real value and is passed on.
                if (prmEmpLieu.Query.LvDay != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LVDAY", prmEmpLieu.Query.LvDay, sProcess);
                if (prmEmpLieu.Query.LvHour != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LVHOUR", prmEmpLieu.Query.LvHour, sProcess);
                if (prmEmpLieu.Query.Taken != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TAKEN", prmEmpLieu.Query.Taken, sProcess);
                if (prmEmpLieu.Query.Balance != -999.999) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "BALANCE", prmEmpLieu.Query.Balance, sProcess);
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion
        #region============OTHER  CLASS ================================
        /// <summary>
        /// Picks the select list in Open; All is 0 and so is the default.
        /// </summary>
        public enum Field
        {
            All,
            EMPNO,
            SUMDAY,
            SUMHOUR,
            IdRemark,
            SUMTAKEN,
            IdBalTakeRef,
            SUMBALANCE
        }
        /// <summary>
        /// Starting at 1 leaves 0, a new Parameter's value, meaning no ordering.
        /// </summary>
        public enum OrderBy
        {
            EmpNo = 1,
            LeaveDate
        }
        /// <summary>
        /// Query is created together with the Parameter, so a new Parameter always has a Query to
        /// fill.
        /// </summary>
        public class Parameter
        {
            public EmpLieuAdapter.Field Field;
            public EmpLieuAdapter.OrderBy OrderBy;
            public EmpLieuAdapter.Query Query = new EmpLieuAdapter.Query();
        }
        /// <summary>
        /// Empty strings, Id 0 and -999.999 all mean not set. Fields starting with in, ge, le,
        /// nullge, year and g are filter forms used only under OPEN. The Custom strings are SET
        /// expressions used only under UPDATE and checked by BindCustom.
        /// </summary>
        public class Query
        {
            public int Id;
            public string EmpNo = string.Empty;
            public string LeaveCode = string.Empty;
            /// <summary>
            /// Items separated by ',' without outer quotes, e.g. AL','SL.
            /// </summary>
            public string inLeaveCode = string.Empty;
            public string LeaveDate = string.Empty;
            public string geLeaveDate = string.Empty;
            public string leLeaveDate = string.Empty;
            public string yearLeaveDate = string.Empty;
            public string ExpiredDate = string.Empty;
            public string nullgeExpiredDate = string.Empty;
            public string Remarks = string.Empty;
            public string Reference = string.Empty;
            public string AdjuType = string.Empty;
            public string Approval = string.Empty;
            public string EtcLink = string.Empty;
            public string AmPm = string.Empty;
            public string BalanceCustom = string.Empty;
            public string TakenCustom = string.Empty;
            public string LvDayCustom = string.Empty;
            public string LvHourCustom = string.Empty;
            public string gBalance = string.Empty;
            public double LvDay = -999.999;
            public double LvHour = -999.999;
            public double Taken = -999.999;
            public double Balance = -999.999;
        }
        #endregion
    }
}

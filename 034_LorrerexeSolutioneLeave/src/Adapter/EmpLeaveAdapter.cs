/*
 * Builds SQL text for the EMPLEAVE table from the string fields of an EmpLeaveItem's Query object
 * and runs it through a DbConnect passed in by reference. The public Open, Insert, Update and
 * Delete methods each call a private builder that turns every non-empty field into a filter, a SET
 * assignment or a column/value pair, wrap the result into a full statement, and return false on
 * failure with the message kept in ErrMsg. Text values go through EscapeSql and numeric values
 * through SqlNumber before being spliced into the statement. SetApprover sits on top of Update and
 * writes the logged-in employee number into one approver column of a row picked by its AUTOINC
 * value.
 */
namespace Lorrerex.eSolution.eLeave.Adapter
{
    using System;
    using System.Data;
    using System.Globalization;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.eLeave.Class;

    public class EmpLeaveAdapter
    {
        /// <summary>
        /// Last failure message, set either to a fixed "#error : ..." text when a builder fails or
        /// to DbConnect.ErrMsg when the database call fails; successful calls never clear it, so it
        /// is only meaningful right after a false return.
        /// </summary>
        protected string sErrMsg;

        /// <summary>
        /// Read/write access to the last failure message; callers may also overwrite it.
        /// </summary>
        public string ErrMsg
        {
            get
            {
                return this.sErrMsg;
            }
            set
            {
                this.sErrMsg = value;
            }
        }

        /// <summary>
        /// Doubles every apostrophe so a value can sit inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil; a null input is returned as null unchanged.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return (sValue == null) ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Checks that a value parses as a plain invariant-culture decimal and returns the trimmed
        /// original text, not a reformatted number: " 12.5 " gives "12.5", "-3" is accepted, while
        /// "1,000", "1e3" and null throw FormatException, which every caller's catch turns into a
        /// false return.
        /// </summary>
        private static string SqlNumber(string sValue)
        {
            decimal dValue;
            NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;
            if (sValue == null || !decimal.TryParse(sValue, styles, CultureInfo.InvariantCulture, out dValue))
            {
                throw new FormatException("Invalid numeric value.");
            }
            return sValue.Trim();
        }

        /// <summary>
        /// Runs a SELECT over EMPLEAVE and fills dtEmpLeave; the column list comes from
        /// liEmpLeaveItem.Field, the filter from GenerateQueryEmpLeaveTable and the sort from
        /// liEmpLeaveItem.OrderBy, all inserted as raw text.
        /// </summary>
        public bool Open(ref DbConnect dbConn, EmpLeaveItem liEmpLeaveItem, ref DataTable dtEmpLeave)
        {
            string strSQL = "";
            // Whatever Field holds is placed verbatim between SELECT and FROM, so it must already
            // be a valid column list such as "*" or "EMPCODE, START_DATE".
            string strViewTable = liEmpLeaveItem.Field;
            string strQuery = "";
            string strOrderBy = "";
            try
            {
                if (!this.GenerateQueryEmpLeaveTable(liEmpLeaveItem, ref strQuery))
                {
                    this.sErrMsg = "#error : GenerateQueryEmpLeaveTable.";
                    return false;
                }
                // An empty filter leaves out the WHERE clause entirely, so the query returns every
                // row in the table.
                if (strQuery.Trim() != "")
                {
                    strQuery = " WHERE " + strQuery + " ";
                }
                // OrderBy is appended verbatim after ORDER BY; an empty string means no ordering
                // clause.
                if (liEmpLeaveItem.OrderBy != "")
                {
                    strOrderBy = " ORDER BY " + liEmpLeaveItem.OrderBy;
                }
                // With EmpCode "E1" and OrderBy "START_DATE" this yields roughly "SELECT * FROM
                // EMPLEAVE  WHERE  EMPCODE = 'E1'   ORDER BY START_DATE"; the extra spaces do no
                // harm in SQL.
                strSQL = "SELECT " + strViewTable + " FROM EMPLEAVE " + strQuery + " " + strOrderBy;
                bool bRet = dbConn.OpenTable(strSQL, ref dtEmpLeave);
                if (!bRet)
                {
                    this.ErrMsg = dbConn.ErrMsg;
                }
                return bRet;
            }
            catch
            {
                // Exceptions are swallowed here without touching ErrMsg, so the message may still
                // hold text from an earlier call.
                return false;
            }
        }

        /// <summary>
        /// Inserts one EMPLEAVE row whose columns are exactly the non-empty Query fields handled by
        /// GenerateQueryInsertEmpLeaveTable, keeping column names and values in matching order.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, EmpLeaveItem liEmpLeaveItem)
        {
            string strSQL = "";
            string strViewTable = "";
            string strQuery = "";
            try
            {
                // strViewTable must arrive empty because the builder appends to it without
                // resetting it first.
                if (!this.GenerateQueryInsertEmpLeaveTable(liEmpLeaveItem, ref strViewTable, ref strQuery))
                {
                    this.sErrMsg = "#error : GenerateQueryInsertEmpLeaveTable.";
                    return false;
                }
                // The two lists are each wrapped in parentheses, e.g. EmpCode "E1" and LeaveCode
                // "AL" give "INSERT INTO EMPLEAVE  ( EMPCODE , LEAVE_CODE  )  VALUES  ( 'E1' ,
                // 'AL'  ) ".
                if (strViewTable != "")
                {
                    strViewTable = " ( " + strViewTable + " ) ";
                }
                if (strQuery != "")
                {
                    strQuery = " ( " + strQuery + " ) ";
                }
                // When no field is set both lists stay empty and the statement is sent as "INSERT
                // INTO EMPLEAVE  VALUES "; whether that fails is decided by the database layer.
                strSQL = "INSERT INTO EMPLEAVE " + strViewTable + " VALUES " + strQuery;
                bool bRet = dbConn.ExecuteNonQuery(strSQL, false);
                if (!bRet)
                {
                    this.ErrMsg = dbConn.ErrMsg;
                }
                return bRet;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the single row whose AUTOINC equals Query.AutoInc, setting every non-empty Query
        /// field that GenerateQueryUpdateEmpLeaveTable handles, including the five approver slots.
        /// </summary>
        public bool Update(ref DbConnect dbConn, EmpLeaveItem liEmpLeaveItem)
        {
            string strSQL = "";
            string strViewTable = "";
            string strQuery = "";
            try
            {
                // The builder writes its comma-separated assignment list into strViewTable, which
                // is then used as the SET clause.
                if (!this.GenerateQueryUpdateEmpLeaveTable(liEmpLeaveItem, ref strViewTable))
                {
                    this.sErrMsg = "#error : GenerateQueryUpdateEmpLeaveTable.";
                    return false;
                }
                bool bRet = true;
                // No statement runs and true is returned when AutoInc is empty or no field
                // produced an assignment, so a caller cannot tell a skipped update from a
                // successful one.
                if ((liEmpLeaveItem.Query.AutoInc != "") && (strViewTable != ""))
                {
                    // AutoInc goes through SqlNumber; a non-numeric value throws here and the
                    // catch below returns false without setting ErrMsg.
                    strQuery = " WHERE AUTOINC=" + SqlNumber(liEmpLeaveItem.Query.AutoInc);
                    strViewTable = " " + strViewTable + " ";
                    strSQL = "UPDATE EMPLEAVE SET " + strViewTable + " " + strQuery;
                    bRet = dbConn.ExecuteNonQuery(strSQL, false);
                    if (!bRet)
                    {
                        this.ErrMsg = dbConn.ErrMsg;
                    }
                }
                return bRet;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the EMPLEAVE rows matching the same filter that Open uses, built by
        /// GenerateQueryEmpLeaveTable.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, EmpLeaveItem liEmpLeaveItem)
        {
            string strSQL = "";
            string strQuery = "";
            try
            {
                if (!this.GenerateQueryEmpLeaveTable(liEmpLeaveItem, ref strQuery))
                {
                    this.sErrMsg = "#error : GenerateQueryEmpLeaveTable.";
                    return false;
                }
                bool bRet = true;
                // An empty filter returns true without running anything, so this method never
                // issues an unfiltered DELETE that would empty the table.
                if (strQuery.Trim() == "") return true;
                if (strQuery.Trim() != "")
                {
                    strQuery = " WHERE " + strQuery + " ";
                }
                strSQL = "DELETE FROM EMPLEAVE " + strQuery;
                bRet = dbConn.ExecuteNonQuery(strSQL, false);
                if (!bRet)
                {
                    this.ErrMsg = dbConn.ErrMsg;
                }
                return bRet;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a WHERE body from the Query fields, checked in a fixed order; the first condition
        /// has no prefix and every later one starts with AND, so EmpCode "E1" plus LeaveCode "AL"
        /// gives " EMPCODE = 'E1' AND LEAVE_CODE='AL' ".
        /// </summary>
        private bool GenerateQueryEmpLeaveTable(EmpLeaveItem liEmpLeaveItem, ref string sQuery)
        {
            // The output is reset so each call starts from an empty filter regardless of what the
            // caller passed in.
            sQuery = "";
            try
            {
                if (liEmpLeaveItem.Query.EmpCode != "")
                {
                    sQuery = " EMPCODE = '" + EscapeSql(liEmpLeaveItem.Query.EmpCode) + "'";
                }
                if (liEmpLeaveItem.Query.LeaveCode != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND LEAVE_CODE='" + EscapeSql(liEmpLeaveItem.Query.LeaveCode) + "' ") : (" LEAVE_CODE='" + EscapeSql(liEmpLeaveItem.Query.LeaveCode) + "' "));
                }
                if (liEmpLeaveItem.Query.StartDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND START_DATE='" + EscapeSql(liEmpLeaveItem.Query.StartDate) + "' ") : (" START_DATE='" + EscapeSql(liEmpLeaveItem.Query.StartDate) + "' "));
                }
                // The gt, get, lt and let date fields add >, >=, < and <= comparisons on
                // START_DATE, and below on END_DATE; the dates are compared as quoted text exactly
                // as given.
                if (liEmpLeaveItem.Query.gtStartDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND START_DATE > '" + EscapeSql(liEmpLeaveItem.Query.gtStartDate) + "' ") : (" START_DATE > '" + EscapeSql(liEmpLeaveItem.Query.gtStartDate) + "' "));
                }
                if (liEmpLeaveItem.Query.getStartDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND START_DATE >= '" + EscapeSql(liEmpLeaveItem.Query.getStartDate) + "' ") : (" START_DATE >= '" + EscapeSql(liEmpLeaveItem.Query.getStartDate) + "' "));
                }
                if (liEmpLeaveItem.Query.ltStartDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND START_DATE < '" + EscapeSql(liEmpLeaveItem.Query.ltStartDate) + "' ") : (" START_DATE < '" + EscapeSql(liEmpLeaveItem.Query.ltStartDate) + "' "));
                }
                if (liEmpLeaveItem.Query.letStartDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND START_DATE <= '" + EscapeSql(liEmpLeaveItem.Query.letStartDate) + "' ") : (" START_DATE <= '" + EscapeSql(liEmpLeaveItem.Query.letStartDate) + "' "));
                }
                if (liEmpLeaveItem.Query.EndDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND END_DATE='" + EscapeSql(liEmpLeaveItem.Query.EndDate) + "' ") : (" END_DATE='" + EscapeSql(liEmpLeaveItem.Query.EndDate) + "' "));
                }
                if (liEmpLeaveItem.Query.gtEndDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND END_DATE > '" + EscapeSql(liEmpLeaveItem.Query.gtEndDate) + "' ") : (" END_DATE > '" + EscapeSql(liEmpLeaveItem.Query.gtEndDate) + "' "));
                }
                if (liEmpLeaveItem.Query.getEndDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND END_DATE >= '" + EscapeSql(liEmpLeaveItem.Query.getEndDate) + "' ") : (" END_DATE >= '" + EscapeSql(liEmpLeaveItem.Query.getEndDate) + "' "));
                }
                if (liEmpLeaveItem.Query.ltEndDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND END_DATE < '" + EscapeSql(liEmpLeaveItem.Query.ltEndDate) + "' ") : (" END_DATE < '" + EscapeSql(liEmpLeaveItem.Query.ltEndDate) + "' "));
                }
                if (liEmpLeaveItem.Query.letEndDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND END_DATE <= '" + EscapeSql(liEmpLeaveItem.Query.letEndDate) + "' ") : (" END_DATE <= '" + EscapeSql(liEmpLeaveItem.Query.letEndDate) + "' "));
                }
                // Approved has three keywords: "APPROVED" matches 'Y' or 'W', "NOTAPPROVED"
                // excludes both, and "BLANK" matches an empty or NULL column; any other value is
                // matched literally.
                if (liEmpLeaveItem.Query.Approved != "")
                {
                    if (liEmpLeaveItem.Query.Approved == "APPROVED")
                        sQuery = sQuery + ((sQuery.Length > 0) ? (" AND (APRROVED = 'Y' OR APRROVED = 'W') ") : (" (APRROVED = 'Y' OR APRROVED = 'W') "));
                    else if (liEmpLeaveItem.Query.Approved == "NOTAPPROVED")
                        sQuery = sQuery + ((sQuery.Length > 0) ? (" AND APRROVED <> 'Y' AND APRROVED <> 'W' ") : (" APRROVED <> 'Y' AND APRROVED <> 'W' "));
                    else if (liEmpLeaveItem.Query.Approved == "BLANK")
                        sQuery = sQuery + ((sQuery.Length > 0) ? (" AND (APRROVED='' OR APRROVED IS NULL) ") : (" (APRROVED='' OR APRROVED IS NULL) "));
                    else
                        sQuery = sQuery + ((sQuery.Length > 0) ? (" AND APRROVED = '" + EscapeSql(liEmpLeaveItem.Query.Approved) + "' ") : (" APRROVED = '" + EscapeSql(liEmpLeaveItem.Query.Approved) + "' "));
                }
                // "BLANK" matches an empty or NULL HR_RECOMMEND; any other text is an exact match.
                if (liEmpLeaveItem.Query.HrRec != "")
                {
                    if (liEmpLeaveItem.Query.HrRec == "BLANK")
                        sQuery = sQuery + ((sQuery.Length > 0) ? (" AND (HR_RECOMMEND='' OR HR_RECOMMEND IS NULL) ") : (" (HR_RECOMMEND='' OR HR_RECOMMEND IS NULL) "));
                    else
                        sQuery = sQuery + ((sQuery.Length > 0) ? (" AND HR_RECOMMEND = '" + EscapeSql(liEmpLeaveItem.Query.HrRec) + "' ") : (" HR_RECOMMEND = '" + EscapeSql(liEmpLeaveItem.Query.HrRec) + "' "));
                }
                // CancelFlag follows the same "BLANK" rule as HrRec.
                if (liEmpLeaveItem.Query.CancelFlag != "")
                {
                    if (liEmpLeaveItem.Query.CancelFlag == "BLANK")
                        sQuery = sQuery + ((sQuery.Length > 0) ? (" AND (CANCEL_FLAG='' OR CANCEL_FLAG IS NULL) ") : (" (CANCEL_FLAG='' OR CANCEL_FLAG IS NULL) "));
                    else
                        sQuery = sQuery + ((sQuery.Length > 0) ? (" AND CANCEL_FLAG = '" + EscapeSql(liEmpLeaveItem.Query.CancelFlag) + "' ") : (" CANCEL_FLAG = '" + EscapeSql(liEmpLeaveItem.Query.CancelFlag) + "' "));
                }
                if (liEmpLeaveItem.Query.Period != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND PERIOD = '" + EscapeSql(liEmpLeaveItem.Query.Period) + "' ") : (" PERIOD = '" + EscapeSql(liEmpLeaveItem.Query.Period) + "' "));
                }
                if (liEmpLeaveItem.Query.Year != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND YEAR = '" + EscapeSql(liEmpLeaveItem.Query.Year) + "' ") : (" YEAR = '" + EscapeSql(liEmpLeaveItem.Query.Year) + "' "));
                }
                if (liEmpLeaveItem.Query.Month != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND MONTH = '" + EscapeSql(liEmpLeaveItem.Query.Month) + "' ") : (" MONTH = '" + EscapeSql(liEmpLeaveItem.Query.Month) + "' "));
                }
                if (liEmpLeaveItem.Query.ModifiedDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND MODIFIED_DATE = '" + EscapeSql(liEmpLeaveItem.Query.ModifiedDate) + "' ") : (" MODIFIED_DATE = '" + EscapeSql(liEmpLeaveItem.Query.ModifiedDate) + "' "));
                }
                // Day is compared as an unquoted number after SqlNumber validation, so "1.5"
                // yields "DAY = 1.5" and a non-numeric value makes the whole builder return false.
                if (liEmpLeaveItem.Query.Day != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND DAY = " + SqlNumber(liEmpLeaveItem.Query.Day) + " ") : (" DAY = " + SqlNumber(liEmpLeaveItem.Query.Day) + " "));
                }
                if (liEmpLeaveItem.Query.Reason != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND REMARKS = '" + EscapeSql(liEmpLeaveItem.Query.Reason) + "' ") : (" REMARKS = '" + EscapeSql(liEmpLeaveItem.Query.Reason) + "' "));
                }
                // ID is numeric like Day; it is validated and left unquoted.
                if (liEmpLeaveItem.Query.ID != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND ID = " + SqlNumber(liEmpLeaveItem.Query.ID) + " ") : (" ID = " + SqlNumber(liEmpLeaveItem.Query.ID) + " "));
                }
                if (liEmpLeaveItem.Query.EtcLink != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND ETC_LINK = '" + EscapeSql(liEmpLeaveItem.Query.EtcLink) + "' ") : (" ETC_LINK = '" + EscapeSql(liEmpLeaveItem.Query.EtcLink) + "' "));
                }
                if (liEmpLeaveItem.Query.AMPM != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" AND AMPM = '" + EscapeSql(liEmpLeaveItem.Query.AMPM) + "' ") : (" AMPM = '" + EscapeSql(liEmpLeaveItem.Query.AMPM) + "' "));
                }
            }
            catch
            {
                // Any exception, including SqlNumber's FormatException, makes the caller report
                // "#error : GenerateQueryEmpLeaveTable."
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the SET list for Update as comma-separated assignments of every non-empty Query
        /// field; fields left empty are not written, so this path can never set a column to an
        /// empty string.
        /// </summary>
        private bool GenerateQueryUpdateEmpLeaveTable(EmpLeaveItem liEmpLeaveItem, ref string sQuery)
        {
            sQuery = "";
            try
            {
                // The first assignment has no leading comma; later ones test sQuery.Length to
                // decide whether to add one.
                if (liEmpLeaveItem.Query.EmpCode != "")
                {
                    sQuery = "EMPCODE='" + EscapeSql(liEmpLeaveItem.Query.EmpCode) + "'";
                }
                if (liEmpLeaveItem.Query.LeaveCode != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" ,LEAVE_CODE= '" + EscapeSql(liEmpLeaveItem.Query.LeaveCode) + "' ") : (" LEAVE_CODE='" + EscapeSql(liEmpLeaveItem.Query.LeaveCode) + "' "));
                }
                if (liEmpLeaveItem.Query.StartDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , START_DATE='" + EscapeSql(liEmpLeaveItem.Query.StartDate) + "' ") : (" START_DATE='" + EscapeSql(liEmpLeaveItem.Query.StartDate) + "' "));
                }
                if (liEmpLeaveItem.Query.EndDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , END_DATE='" + EscapeSql(liEmpLeaveItem.Query.EndDate) + "' ") : (" END_DATE='" + EscapeSql(liEmpLeaveItem.Query.EndDate) + "' "));
                }
                if (liEmpLeaveItem.Query.Approved != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , APRROVED='" + EscapeSql(liEmpLeaveItem.Query.Approved) + "' ") : (" APRROVED='" + EscapeSql(liEmpLeaveItem.Query.Approved) + "' "));
                }
                if (liEmpLeaveItem.Query.HrRec != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , HR_RECOMMEND='" + EscapeSql(liEmpLeaveItem.Query.HrRec) + "' ") : (" HR_RECOMMEND='" + EscapeSql(liEmpLeaveItem.Query.HrRec) + "' "));
                }
                if (liEmpLeaveItem.Query.CancelFlag != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , CANCEL_FLAG='" + EscapeSql(liEmpLeaveItem.Query.CancelFlag) + "' ") : (" CANCEL_FLAG='" + EscapeSql(liEmpLeaveItem.Query.CancelFlag) + "' "));
                }
                if (liEmpLeaveItem.Query.Period != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , PERIOD='" + EscapeSql(liEmpLeaveItem.Query.Period) + "' ") : (" PERIOD='" + EscapeSql(liEmpLeaveItem.Query.Period) + "' "));
                }
                if (liEmpLeaveItem.Query.Year != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , YEAR='" + EscapeSql(liEmpLeaveItem.Query.Year) + "' ") : (" YEAR='" + EscapeSql(liEmpLeaveItem.Query.Year) + "' "));
                }
                if (liEmpLeaveItem.Query.Month != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , MONTH='" + EscapeSql(liEmpLeaveItem.Query.Month) + "' ") : (" MONTH='" + EscapeSql(liEmpLeaveItem.Query.Month) + "' "));
                }
                if (liEmpLeaveItem.Query.ModifiedDate != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , MODIFIED_DATE='" + EscapeSql(liEmpLeaveItem.Query.ModifiedDate) + "' ") : (" MODIFIED_DATE='" + EscapeSql(liEmpLeaveItem.Query.ModifiedDate) + "' "));
                }
                // Day and ID are written unquoted after SqlNumber validation, like in the filter
                // builder.
                if (liEmpLeaveItem.Query.Day != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , DAY=" + SqlNumber(liEmpLeaveItem.Query.Day) + " ") : (" DAY=" + SqlNumber(liEmpLeaveItem.Query.Day) + " "));
                }
                if (liEmpLeaveItem.Query.Reason != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , REMARKS='" + EscapeSql(liEmpLeaveItem.Query.Reason) + "' ") : (" REMARKS='" + EscapeSql(liEmpLeaveItem.Query.Reason) + "' "));
                }
                if (liEmpLeaveItem.Query.ID != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , ID=" + SqlNumber(liEmpLeaveItem.Query.ID) + " ") : (" ID=" + SqlNumber(liEmpLeaveItem.Query.ID) + " "));
                }
                if (liEmpLeaveItem.Query.EtcLink != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , ETC_LINK='" + EscapeSql(liEmpLeaveItem.Query.EtcLink) + "' ") : (" ETC_LINK='" + EscapeSql(liEmpLeaveItem.Query.EtcLink) + "' "));
                }
                if (liEmpLeaveItem.Query.AMPM != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , AMPM='" + EscapeSql(liEmpLeaveItem.Query.AMPM) + "' ") : (" AMPM='" + EscapeSql(liEmpLeaveItem.Query.AMPM) + "' "));
                }
                // Approver[0] to Approver[4] map to APPROVER1 to APPROVER5, so Query.Approver must
                // have at least five elements or the indexing throws and the builder returns
                // false.
                if (liEmpLeaveItem.Query.Approver[0] != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , APPROVER1='" + EscapeSql(liEmpLeaveItem.Query.Approver[0]) + "' ") : (" APPROVER1='" + EscapeSql(liEmpLeaveItem.Query.Approver[0]) + "' "));
                }
                if (liEmpLeaveItem.Query.Approver[1] != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , APPROVER2='" + EscapeSql(liEmpLeaveItem.Query.Approver[1]) + "' ") : (" APPROVER2='" + EscapeSql(liEmpLeaveItem.Query.Approver[1]) + "' "));
                }
                if (liEmpLeaveItem.Query.Approver[2] != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , APPROVER3='" + EscapeSql(liEmpLeaveItem.Query.Approver[2]) + "' ") : (" APPROVER3='" + EscapeSql(liEmpLeaveItem.Query.Approver[2]) + "' "));
                }
                if (liEmpLeaveItem.Query.Approver[3] != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , APPROVER4='" + EscapeSql(liEmpLeaveItem.Query.Approver[3]) + "' ") : (" APPROVER4='" + EscapeSql(liEmpLeaveItem.Query.Approver[3]) + "' "));
                }
                if (liEmpLeaveItem.Query.Approver[4] != "")
                {
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , APPROVER5='" + EscapeSql(liEmpLeaveItem.Query.Approver[4]) + "' ") : (" APPROVER5='" + EscapeSql(liEmpLeaveItem.Query.Approver[4]) + "' "));
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Produces two parallel lists, column names in sViewTable and SQL literals in sQuery, for
        /// Insert; each non-empty field appends to both so their positions stay aligned.
        /// </summary>
        private bool GenerateQueryInsertEmpLeaveTable(EmpLeaveItem liEmpLeaveItem, ref string sViewTable, ref string sQuery)
        {
            // Only sQuery is reset here; sViewTable keeps whatever the caller passed in.
            sQuery = "";
            try
            {
                if (liEmpLeaveItem.Query.EmpCode != "")
                {
                    // EmpCode is checked first, so a plain assignment here is enough to start both
                    // lists.
                    sViewTable = "EMPCODE";
                    sQuery = "'" + EscapeSql(liEmpLeaveItem.Query.EmpCode) + "'";
                }
                if (liEmpLeaveItem.Query.LeaveCode != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , LEAVE_CODE " : " LEAVE_CODE ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.LeaveCode) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.LeaveCode) + "' "));
                }
                if (liEmpLeaveItem.Query.StartDate != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , START_DATE " : " START_DATE ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.StartDate) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.StartDate) + "' "));
                }
                if (liEmpLeaveItem.Query.EndDate != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , END_DATE " : " END_DATE ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.EndDate) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.EndDate) + "' "));
                }
                if (liEmpLeaveItem.Query.Approved != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , APRROVED " : " APRROVED ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.Approved) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.Approved) + "' "));
                }
                if (liEmpLeaveItem.Query.HrRec != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , HR_RECOMMEND " : " HR_RECOMMEND ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.HrRec) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.HrRec) + "' "));
                }
                if (liEmpLeaveItem.Query.Period != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , PERIOD " : " PERIOD ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.Period) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.Period) + "' "));
                }
                if (liEmpLeaveItem.Query.Year != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , YEAR " : " YEAR ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.Year) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.Year) + "' "));
                }
                if (liEmpLeaveItem.Query.Month != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , MONTH " : " MONTH ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.Month) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.Month) + "' "));
                }
                if (liEmpLeaveItem.Query.ModifiedDate != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , MODIFIED_DATE " : " MODIFIED_DATE ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.ModifiedDate) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.ModifiedDate) + "' "));
                }
                // Day and ID are inserted as unquoted numbers after SqlNumber validation; the
                // other values are quoted text.
                if (liEmpLeaveItem.Query.Day != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , DAY " : " DAY ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , " + SqlNumber(liEmpLeaveItem.Query.Day) + " ") : (" " + SqlNumber(liEmpLeaveItem.Query.Day) + " "));
                }
                if (liEmpLeaveItem.Query.Reason != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , REMARKS " : " REMARKS ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.Reason) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.Reason) + "' "));
                }
                if (liEmpLeaveItem.Query.ID != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , ID " : " ID ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , " + SqlNumber(liEmpLeaveItem.Query.ID) + " ") : (" " + SqlNumber(liEmpLeaveItem.Query.ID) + " "));
                }
                if (liEmpLeaveItem.Query.EtcLink != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , ETC_LINK " : " ETC_LINK ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.EtcLink) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.EtcLink) + "' "));
                }
                if (liEmpLeaveItem.Query.AMPM != "")
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , AMPM " : " AMPM ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? (" , '" + EscapeSql(liEmpLeaveItem.Query.AMPM) + "' ") : (" '" + EscapeSql(liEmpLeaveItem.Query.AMPM) + "' "));
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records sLoginEmpNo in one approver column of the row whose AUTOINC is sId, picking the
        /// column from sApproveFlag or, for flag "Y" or any non-empty sCancelFlag, from the first
        /// free slot in sSupStin; it has no try block, so exceptions from indexing sSupStin reach
        /// the caller.
        /// </summary>
        public bool SetApprover(ref DbConnect dbConn, string sId, string sLoginEmpNo, string[,] sSupStin, string sApproveFlag, string sCancelFlag)
        {
            EmpLeaveItem liEmpLeaveItem = new EmpLeaveItem();
            // A new item is used so the UPDATE is keyed on sId and carries only what is assigned
            // to its Query fields.
            liEmpLeaveItem.Query.AutoInc = sId;
            // All five approver slots are cleared so that only the slot chosen below is non-empty
            // and Update writes exactly that one APPROVER column.
            for (int i = 0; i <= 4; i++)
            {
                liEmpLeaveItem.Query.Approver[i] = "";
            }
            bool bApprove = false;
            // Flag "X" with cancel flag "0" leaves bApprove false, so no update runs and true is
            // returned; "X" with any other non-empty cancel flag falls through to the third
            // branch.
            if ((sApproveFlag == "X") && (sCancelFlag == "0"))
            {
            }
            else if (((sApproveFlag == "1") || (sApproveFlag == "2")) || ((sApproveFlag == "3") || (sApproveFlag == "4")))
            {
                // Flags "1" to "4" pick the slot directly: "3" gives Approver[2], which Update
                // writes as APPROVER3.
                liEmpLeaveItem.Query.Approver[Convert.ToInt32(sApproveFlag) - 1] = sLoginEmpNo;
                bApprove = true;
            }
            else if ((sApproveFlag == "Y") || !string.IsNullOrEmpty(sCancelFlag))
            {
                // sSupStin must have at least five rows; only column 0 of each row is read, and an
                // empty entry marks a free slot.
                bApprove = true;
                // If the first entry is empty the employee goes into APPROVER1.
                if (sSupStin[0, 0] == "")
                {
                    liEmpLeaveItem.Query.Approver[0] = sLoginEmpNo;
                }
                else if (sSupStin[4, 0] != "")
                {
                    // If the fifth entry is already filled, APPROVER5 is written.
                    liEmpLeaveItem.Query.Approver[4] = sLoginEmpNo;
                }
                else
                {
                    // Otherwise the employee goes into the slot before the first empty entry from
                    // row 1 onward, e.g. rows 0 and 1 filled and row 2 empty gives i = 2 and
                    // APPROVER2; because row 4 is known to be empty here, the loop always finds a
                    // slot, at the latest Approver[3].
                    for (int i = 1; i <= 4; i++)
                    {
                        if (sSupStin[i, 0] == "")
                        {
                            liEmpLeaveItem.Query.Approver[i - 1] = sLoginEmpNo;
                            break;
                        }
                    }
                }
            }
            // Any other combination of flags leaves bApprove false and skips the database call;
            // otherwise a failed Update, whose message is in ErrMsg, is passed on as false.
            if (bApprove && !this.Update(ref dbConn, liEmpLeaveItem))
            {
                return false;
            }
            // True covers both a successful update and the cases where nothing was written.
            return true;
        }
    }
}

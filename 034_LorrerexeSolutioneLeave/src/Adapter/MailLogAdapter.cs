/*
 * Builds and runs SQL text against the MAILLOG table from a Parameter whose nested Query holds one
 * string per column, and an empty string means the column is left out. Open and Delete share
 * GenerateQueryOpen, which turns the set columns into an AND-joined filter. Insert uses
 * GenerateQueryInsert for matching column and value lists, and Update uses GenerateQueryUpdate for
 * a SET list keyed on Query.Id. Text values pass through SqlValue and the Id through SqlNumber
 * before being spliced into the statement, and the finished text is run on the caller's DbConnect.
 * Every public method reports success as a bool and leaves the reason in ErrMsg when it has one.
 */
using System;

using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Globalization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    /// <summary>
    /// Holds no connection of its own: each call takes the DbConnect to run on, so the only state
    /// kept between calls is the last error text.
    /// </summary>
    public class MailLogAdapter
    {

        #region Method

        /// <summary>
        /// Last error text. It is written only on the failure paths that set it, so after a false
        /// return from one of the catch blocks it still holds whatever an earlier call left there.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }

        /// <summary>
        /// Selects the columns named in prmMailLog.Field (default "*") from MAILLOG, filtered by
        /// every non-empty Query field and sorted by OrderBy, and fills dtMailLog through
        /// dbConn.OpenTable. For example, Field "*", Query.EmpNo "E01" and OrderBy "THEDATE" give,
        /// spacing aside, SELECT * FROM MAILLOG WHERE EMP_NO = 'E01' ORDER BY THEDATE.
        /// </summary>
        public bool Open(ref DbConnect dbConn, Parameter prmMailLog, ref DataTable dtMailLog)
        {
            try
            {
                string sDbView = "";
                // Field and OrderBy go into the statement as given, without SqlValue, so each must
                // already be a valid column list or sort expression.
                string sViewTable = prmMailLog.Field;
                string sQuery = "";
                string sOrderBy = "";
                if (this.GenerateQueryOpen(prmMailLog, ref sQuery) == false)
                {
                    sErrMsg = "#error : Generate Query Open Mail Log.";
                    return false;
                }
                // With no Query field set the filter stays empty and no WHERE is added, so every
                // row of MAILLOG is returned.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";

                //ORDERBY
                if (prmMailLog.OrderBy != "")
                    sOrderBy = " ORDER BY " + prmMailLog.OrderBy;

                sDbView = "SELECT " + sViewTable + " FROM MAILLOG " + sQuery + " " + sOrderBy;
                // On a database failure the connection's own message is copied into ErrMsg,
                // whereas a failure while building the filter sets the fixed message above.
                if (dbConn.OpenTable(sDbView, ref dtMailLog) == false)
                {
                    this.ErrMsg = dbConn.ErrMsg;
                    return false;
                }

                return true;
            }
            catch
            {
                // An exception here, for instance from a null prmMailLog, returns false and leaves
                // ErrMsg unchanged.
                return false;
            }
        }

        /// <summary>
        /// Adds one MAILLOG row holding only the non-empty Query fields; empty ones are left out of
        /// the column list, so those columns take whatever the table gives omitted columns. With
        /// EmpNo "E01" and Id "7" the text is, spacing aside, INSERT INTO MAILLOG ( EMP_NO , ID )
        /// VALUES ( 'E01' , 7 ).
        /// </summary>
        public bool Insert(ref DbConnect dbConn, Parameter prmMailLog)
        {
            try
            {
                string sDbView = "";
                // Must start empty because GenerateQueryInsert appends to sViewTable without
                // resetting it.
                string sViewTable = "";
                string sQuery = "";
                if (this.GenerateQueryInsert(prmMailLog, ref sViewTable, ref sQuery) == false)
                {
                    sErrMsg = "#error : Generate Query Insert Mail Log.";
                    return false;
                }
                // Each list is wrapped in parentheses only when it is non-empty.
                if (sViewTable != "") sViewTable = " ( " + sViewTable + " ) ";
                if (sQuery != "") sQuery = " ( " + sQuery + " ) ";
                sDbView = "INSERT INTO MAILLOG " + sViewTable + " VALUES " + sQuery;
                if (dbConn.ExecuteNonQuery(sDbView, false) == false)
                {
                    this.ErrMsg = dbConn.ErrMsg;
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Changes the MAILLOG row whose AUTOINC equals Query.Id, writing every non-empty Query
        /// field into the SET list. If Query.Id is empty, nothing runs and the method still returns
        /// true. With Id "5" and TheAction "SEND" the text is, spacing aside, UPDATE MAILLOG SET
        /// ID=5 ,THEACTION='SEND' WHERE AUTOINC=5. The row's ID column is therefore set to the same
        /// number used to find it.
        /// </summary>
        public bool Update(ref DbConnect dbConn, Parameter prmMailLog)
        {
            try
            {
                string sDbView = "";
                string sViewTable = "";
                string sQuery = "";
                if (this.GenerateQueryUpdate(prmMailLog, ref sViewTable) == false)
                {
                    sErrMsg = "#error : Generate Query Update Mail Log.";
                    return false;
                }

                bool isSuccess = true;
                // The second test always holds when the first does, because a non-empty Id itself
                // puts ID= into sViewTable.
                if ((prmMailLog.Query.Id != "") && (sViewTable != ""))
                {
                    // The key column here is AUTOINC, while Open and Delete match Id against ID.
                    // SqlNumber normalises the text, so " 5 " becomes 5. A non-numeric Id has
                    // already made GenerateQueryUpdate return false before this point.
                    sQuery = " WHERE AUTOINC=" + SqlNumber(prmMailLog.Query.Id);
                    sViewTable = " " + sViewTable + " ";
                    sDbView = "UPDATE MAILLOG SET " + sViewTable + " " + sQuery;
                    isSuccess = dbConn.ExecuteNonQuery(sDbView, false);
                    if (!isSuccess)
                        ErrMsg = dbConn.ErrMsg;
                }

                return isSuccess;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes every MAILLOG row that matches all non-empty Query fields, using the same filter
        /// as Open, so a filter that matches several rows removes all of them.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, Parameter prmMailLog)
        {
            try
            {
                string sDbView = "";
                string sQuery = "";
                if (this.GenerateQueryOpen(prmMailLog, ref sQuery) == false)
                {
                    sErrMsg = "#error : Generate Query Delete Mail Log.";
                    return false;
                }

                bool isSuccess = true;
                // With no field set there is no WHERE clause to limit the delete, so the method
                // returns true without running anything instead of removing every row.
                if (sQuery.Trim() == "") return true;
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                sDbView = "DELETE FROM MAILLOG " + sQuery;
                // On failure the connection's message is copied into ErrMsg; success returns true
                // without reporting how many rows were removed.
                isSuccess = dbConn.ExecuteNonQuery(sDbView, false);
                if (!isSuccess)
                    ErrMsg = dbConn.ErrMsg;

                return isSuccess;
            }
            catch
            {
                return false;
            }
        }

        // private method

        private static string SqlValue(string sValue)
        {
            // Doubles each single quote so the value stays inside the '...' literal it is wrapped
            // in, for example it's becomes it''s. Null comes back as null, and concatenating that
            // produces the empty literal ''.
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Parses with the invariant culture and Float style, which accepts surrounding spaces, a
        /// leading sign, a decimal point and an exponent but not thousands separators, then prints
        /// the decimal back out. For example, " 1e2 " gives 100 and "2.50" stays 2.50. Non-numeric
        /// or null input throws, and so does a value outside the decimal range.
        /// </summary>
        private static string SqlNumber(string sValue)
        {
            return decimal.Parse(sValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds an AND-joined equality filter by testing the Query fields in a fixed order and
        /// appending each non-empty one, and only the first condition written has no AND. For
        /// example, EmpNo "E01" with Period "1" gives EMP_NO = 'E01' AND PERIOD='1'. It returns
        /// false only when an exception is thrown, and sQuery then holds the conditions built so
        /// far.
        /// </summary>
        private bool GenerateQueryOpen(Parameter prmMailLog, ref string sQuery)
        {
            // Reset so that text left in the caller's variable never becomes part of the filter.
            sQuery = "";
            try
            {
                // A null field is not skipped by these != "" tests: SqlValue turns it into a match
                // on the empty literal ''.
                if (prmMailLog.Query.EmpNo != "")
                    sQuery = " EMP_NO = '" + SqlValue(prmMailLog.Query.EmpNo) + "'";
                if (prmMailLog.Query.TheDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND THEDATE='" + SqlValue(prmMailLog.Query.TheDate) + "' " : " THEDATE='" + SqlValue(prmMailLog.Query.TheDate) + "' ");
                if (prmMailLog.Query.LeaveCode != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND LEAVE_CODE='" + SqlValue(prmMailLog.Query.LeaveCode) + "' " : " LEAVE_CODE='" + SqlValue(prmMailLog.Query.LeaveCode) + "' ");
                if (prmMailLog.Query.Period != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND PERIOD='" + SqlValue(prmMailLog.Query.Period) + "' " : " PERIOD='" + SqlValue(prmMailLog.Query.Period) + "' ");
                if (prmMailLog.Query.StartDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND START_DATE='" + SqlValue(prmMailLog.Query.StartDate) + "' " : " START_DATE='" + SqlValue(prmMailLog.Query.StartDate) + "' ");
                // Id is the only numeric condition. It goes through SqlNumber unquoted, so a
                // non-numeric Id makes this method return false.
                if (prmMailLog.Query.Id != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND ID=" + SqlNumber(prmMailLog.Query.Id) + " " : " ID=" + SqlNumber(prmMailLog.Query.Id) + " ");
                if (prmMailLog.Query.FromAddr != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND FROM_ADDR='" + SqlValue(prmMailLog.Query.FromAddr) + "' " : " FROM_ADDR='" + SqlValue(prmMailLog.Query.FromAddr) + "' ");
                if (prmMailLog.Query.ToAddr != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND TO_ADDR='" + SqlValue(prmMailLog.Query.ToAddr) + "' " : " TO_ADDR='" + SqlValue(prmMailLog.Query.ToAddr) + "' ");
                if (prmMailLog.Query.CcAddr != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND CC_ADDR='" + SqlValue(prmMailLog.Query.CcAddr) + "' " : " CC_ADDR='" + SqlValue(prmMailLog.Query.CcAddr) + "' ");
                if (prmMailLog.Query.TheAction != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND THEACTION='" + SqlValue(prmMailLog.Query.TheAction) + "' " : " THEACTION='" + SqlValue(prmMailLog.Query.TheAction) + "' ");
                if (prmMailLog.Query.Trans != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND TRANS='" + SqlValue(prmMailLog.Query.Trans) + "' " : " TRANS='" + SqlValue(prmMailLog.Query.Trans) + "' ");
                if (prmMailLog.Query.Cancel != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND _CANCEL='" + SqlValue(prmMailLog.Query.Cancel) + "' " : " _CANCEL='" + SqlValue(prmMailLog.Query.Cancel) + "' ");
                if (prmMailLog.Query.ErrorMsg != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND ERRORMSG='" + SqlValue(prmMailLog.Query.ErrorMsg) + "' " : " ERRORMSG='" + SqlValue(prmMailLog.Query.ErrorMsg) + "' ");
                if (prmMailLog.Query.CType != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND CTYPE='" + SqlValue(prmMailLog.Query.CType) + "' " : " CTYPE='" + SqlValue(prmMailLog.Query.CType) + "' ");
                if (prmMailLog.Query.TheTime != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND THETIME='" + SqlValue(prmMailLog.Query.TheTime) + "' " : " THETIME='" + SqlValue(prmMailLog.Query.TheTime) + "' ");
                if (prmMailLog.Query.Category != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND CATEGORY='" + SqlValue(prmMailLog.Query.Category) + "' " : " CATEGORY='" + SqlValue(prmMailLog.Query.Category) + "' ");
                if (prmMailLog.Query.IP != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND IP='" + SqlValue(prmMailLog.Query.IP) + "' " : " IP='" + SqlValue(prmMailLog.Query.IP) + "' ");
                if (prmMailLog.Query.UserId != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND USER_ID='" + SqlValue(prmMailLog.Query.UserId) + "' " : " USER_ID='" + SqlValue(prmMailLog.Query.UserId) + "' ");
                // Query.Field filters on a column named FIELD, which is separate from
                // Parameter.Field, the list of columns to select.
                if (prmMailLog.Query.Field != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND FIELD='" + SqlValue(prmMailLog.Query.Field) + "' " : " FIELD='" + SqlValue(prmMailLog.Query.Field) + "' ");
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds the SET list for Update as comma-joined COLUMN='value' pairs, one for each
        /// non-empty field, in the order EmpNo, LeaveCode, StartDate, TheDate, Period, Id and then
        /// the rest. The text comes back through sQuery, which Update binds to its sViewTable.
        /// </summary>
        private bool GenerateQueryUpdate(Parameter prmMailLog, ref string sQuery)
        {
            sQuery = "";
            try
            {
                // The first pair written carries no separator; every later pair starts with " ,".
                if (prmMailLog.Query.EmpNo != "")
                    sQuery = "EMP_NO='" + SqlValue(prmMailLog.Query.EmpNo) + "'";
                if (prmMailLog.Query.LeaveCode != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,LEAVE_CODE= '" + SqlValue(prmMailLog.Query.LeaveCode) + "' " : " LEAVE_CODE='" + SqlValue(prmMailLog.Query.LeaveCode) + "' ");
                if (prmMailLog.Query.StartDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,START_DATE='" + SqlValue(prmMailLog.Query.StartDate) + "' " : " START_DATE='" + SqlValue(prmMailLog.Query.StartDate) + "' ");
                if (prmMailLog.Query.TheDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,THEDATE='" + SqlValue(prmMailLog.Query.TheDate) + "' " : " THEDATE='" + SqlValue(prmMailLog.Query.TheDate) + "' ");
                if (prmMailLog.Query.Period != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,PERIOD='" + SqlValue(prmMailLog.Query.Period) + "' " : " PERIOD='" + SqlValue(prmMailLog.Query.Period) + "' ");
                // Id is written unquoted as a number, so a parse failure in SqlNumber ends the
                // method with false.
                if (prmMailLog.Query.Id != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,ID=" + SqlNumber(prmMailLog.Query.Id) + " " : " ID=" + SqlNumber(prmMailLog.Query.Id) + " ");
                if (prmMailLog.Query.FromAddr != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,FROM_ADDR='" + SqlValue(prmMailLog.Query.FromAddr) + "' " : " FROM_ADDR='" + SqlValue(prmMailLog.Query.FromAddr) + "' ");
                if (prmMailLog.Query.ToAddr != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,TO_ADDR='" + SqlValue(prmMailLog.Query.ToAddr) + "' " : " TO_ADDR='" + SqlValue(prmMailLog.Query.ToAddr) + "' ");
                if (prmMailLog.Query.CcAddr != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,CC_ADDR='" + SqlValue(prmMailLog.Query.CcAddr) + "' " : " CC_ADDR='" + SqlValue(prmMailLog.Query.CcAddr) + "' ");
                if (prmMailLog.Query.TheAction != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,THEACTION='" + SqlValue(prmMailLog.Query.TheAction) + "' " : " THEACTION='" + SqlValue(prmMailLog.Query.TheAction) + "' ");
                if (prmMailLog.Query.Trans != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,TRANS='" + SqlValue(prmMailLog.Query.Trans) + "' " : " TRANS='" + SqlValue(prmMailLog.Query.Trans) + "' ");
                if (prmMailLog.Query.Cancel != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,_CANCEL='" + SqlValue(prmMailLog.Query.Cancel) + "' " : " _CANCEL='" + SqlValue(prmMailLog.Query.Cancel) + "' ");
                if (prmMailLog.Query.ErrorMsg != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,ERRORMSG='" + SqlValue(prmMailLog.Query.ErrorMsg) + "' " : " ERRORMSG='" + SqlValue(prmMailLog.Query.ErrorMsg) + "' ");
                if (prmMailLog.Query.CType != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,CTYPE='" + SqlValue(prmMailLog.Query.CType) + "' " : " CTYPE='" + SqlValue(prmMailLog.Query.CType) + "' ");
                if (prmMailLog.Query.TheTime != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,THETIME='" + SqlValue(prmMailLog.Query.TheTime) + "' " : " THETIME='" + SqlValue(prmMailLog.Query.TheTime) + "' ");
                if (prmMailLog.Query.Category != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,CATEGORY='" + SqlValue(prmMailLog.Query.Category) + "' " : " CATEGORY='" + SqlValue(prmMailLog.Query.Category) + "' ");
                if (prmMailLog.Query.IP != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,IP='" + SqlValue(prmMailLog.Query.IP) + "' " : " IP='" + SqlValue(prmMailLog.Query.IP) + "' ");
                if (prmMailLog.Query.UserId != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,USER_ID='" + SqlValue(prmMailLog.Query.UserId) + "' " : " USER_ID='" + SqlValue(prmMailLog.Query.UserId) + "' ");
                if (prmMailLog.Query.Field != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,FIELD='" + SqlValue(prmMailLog.Query.Field) + "' " : " FIELD='" + SqlValue(prmMailLog.Query.Field) + "' ");
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds the column list in sViewTable and the value list in sQuery side by side. Each
        /// non-empty field adds its column name and its value in the same branch, so the nth column
        /// always pairs with the nth value.
        /// </summary>
        private bool GenerateQueryInsert(Parameter prmMailLog, ref string sViewTable, ref string sQuery)
        {
            // Only sQuery is reset here; sViewTable keeps whatever the caller passed in, which is
            // why Insert passes an empty string.
            sQuery = "";
            try
            {
                // When EmpNo is empty, the first column added later gets a leading space instead
                // of a comma, and SQL ignores that space.
                if (prmMailLog.Query.EmpNo != "")
                {
                    sViewTable = "EMP_NO";
                    sQuery = "'" + SqlValue(prmMailLog.Query.EmpNo) + "'";
                }
                if (prmMailLog.Query.LeaveCode != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , LEAVE_CODE " : " LEAVE_CODE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.LeaveCode) + "' " : " '" + SqlValue(prmMailLog.Query.LeaveCode) + "' ");
                }
                if (prmMailLog.Query.StartDate != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , START_DATE " : " START_DATE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.StartDate) + "' " : " '" + SqlValue(prmMailLog.Query.StartDate) + "' ");
                }
                if (prmMailLog.Query.TheDate != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , THEDATE " : " THEDATE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.TheDate) + "' " : " '" + SqlValue(prmMailLog.Query.TheDate) + "' ");
                }
                if (prmMailLog.Query.Period != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , PERIOD " : " PERIOD ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.Period) + "' " : " '" + SqlValue(prmMailLog.Query.Period) + "' ");
                }
                if (prmMailLog.Query.Id != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , ID " : " ID ");
                    // Id is the only value written without quotes.
                    sQuery = sQuery + (sQuery.Length > 0 ? " , " + SqlNumber(prmMailLog.Query.Id) + " " : " " + SqlNumber(prmMailLog.Query.Id) + " ");
                }
                if (prmMailLog.Query.FromAddr != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , FROM_ADDR " : " FROM_ADDR ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.FromAddr) + "' " : " '" + SqlValue(prmMailLog.Query.FromAddr) + "' ");
                }
                if (prmMailLog.Query.ToAddr != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , TO_ADDR " : " TO_ADDR ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.ToAddr) + "' " : " '" + SqlValue(prmMailLog.Query.ToAddr) + "' ");
                }
                if (prmMailLog.Query.CcAddr != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , CC_ADDR " : " CC_ADDR ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.CcAddr) + "' " : " '" + SqlValue(prmMailLog.Query.CcAddr) + "' ");
                }
                if (prmMailLog.Query.TheAction != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , THEACTION " : " THEACTION ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.TheAction) + "' " : " '" + SqlValue(prmMailLog.Query.TheAction) + "' ");
                }
                if (prmMailLog.Query.Trans != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , TRANS " : " TRANS ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.Trans) + "' " : " '" + SqlValue(prmMailLog.Query.Trans) + "' ");
                }
                if (prmMailLog.Query.Cancel != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , _CANCEL " : " _CANCEL ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.Cancel) + "' " : " '" + SqlValue(prmMailLog.Query.Cancel) + "' ");
                }
                if (prmMailLog.Query.ErrorMsg != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , ERRORMSG " : " ERRORMSG ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.ErrorMsg) + "' " : " '" + SqlValue(prmMailLog.Query.ErrorMsg) + "' ");
                }
                if (prmMailLog.Query.CType != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , CTYPE " : " CTYPE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.CType) + "' " : " '" + SqlValue(prmMailLog.Query.CType) + "' ");
                }
                if (prmMailLog.Query.TheTime != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , THETIME " : " THETIME ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.TheTime) + "' " : " '" + SqlValue(prmMailLog.Query.TheTime) + "' ");
                }
                if (prmMailLog.Query.Category != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , CATEGORY " : " CATEGORY ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.Category) + "' " : " '" + SqlValue(prmMailLog.Query.Category) + "' ");
                }
                if (prmMailLog.Query.IP != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , IP " : " IP ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.IP) + "' " : " '" + SqlValue(prmMailLog.Query.IP) + "' ");
                }
                if (prmMailLog.Query.UserId != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , USER_ID " : " USER_ID ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.UserId) + "' " : " '" + SqlValue(prmMailLog.Query.UserId) + "' ");
                }
                if (prmMailLog.Query.Field != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , FIELD " : " FIELD ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(prmMailLog.Query.Field) + "' " : " '" + SqlValue(prmMailLog.Query.Field) + "' ");
                }
            }
            catch
            {
                // An exception part-way through, such as one from SqlNumber after ID's column name
                // was added, returns false with the two lists out of step; Insert then discards
                // them.
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Carries one request. Field is the SELECT column list (default * for all columns), Query
        /// holds the per-column values, and OrderBy is appended after ORDER BY when it is
        /// non-empty.
        /// </summary>
        public class Parameter
        {
            public string Field = "*";
            public Query Query = new Query();
            public string GroupBy = string.Empty;
            public string OrderBy = string.Empty;
        }

        /// <summary>
        /// Every member defaults to an empty string, which the generators treat as not set. A value
        /// must be non-empty to filter, insert or update its column, so this class can never set a
        /// column to an empty string.
        /// </summary>
        public class Query
        {
            public string TheDate = "";
            public string EmpNo = "";
            public string LeaveCode = "";
            public string Period = "";
            public string StartDate = "";
            /// <summary>
            /// Id is the only member parsed as a number. It is matched against AUTOINC by Update
            /// and against ID by Open and Delete, and it is written into ID on insert and update.
            /// </summary>
            public string Id = "";
            public string FromAddr = "";
            public string ToAddr = "";
            public string CcAddr = "";
            public string TheAction = "";
            public string Trans = "";
            public string Cancel = "";
            public string ErrorMsg = "";
            public string CType = "";
            public string TheTime = "";
            public string Category = "";
            public string IP = "";
            public string UserId = "";
            public string Field = "";
        }
    }
}

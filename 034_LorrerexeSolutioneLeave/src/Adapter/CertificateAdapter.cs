/*
 * Runs select, insert, update and delete statements against the EMPCERTIFICATION table, building
 * each SQL string from the fields of a Parameter and its Query. Each public method calls one
 * private generator: Open and Delete share GenerateQueryOpen for the WHERE filter, Insert uses
 * GenerateQueryInsert for matching column and value lists, and Update uses GenerateQueryUpdate for
 * the SET list keyed by Query.Id. A Query field left as "" is skipped everywhere, so only filled
 * fields reach the SQL. Every method returns a bool instead of throwing. When the connection
 * reports a failure, its message is copied into ErrMsg. The caller owns and opens the DbConnect
 * that is passed by ref.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.eLeave;
using TDbConn = Lorrerex.DbUtil;
using TWebUtil = Lorrerex.WebUtil;
using TShol = Lorrerex.Solution.Shared;
using Lorrerex.Engine.Leave;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.eLeave.Adapter
{
    public class CertificateAdapter:ELeaveBasePage
    {
        /// <summary>
        /// Holds the most recent error text. Only failing calls write it, so after a successful
        /// call it still shows whatever an earlier failure left.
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
        /// Fills dtCert with rows that match every filled Query field. prmCert.Field is used
        /// verbatim as the select list, and its default "*" returns all columns. For example, EmpNo
        /// "E1" and Id "5" give "SELECT * FROM EMPCERTIFICATION WHERE  EMP_NO = 'E1' AND ID=5 ",
        /// and an all-empty Query returns the whole table.
        /// </summary>
        public bool Open(ref TDbConn.DbConnect dbConn, Parameter prmCert, ref System.Data.DataTable dtCert)
        {
            try
            { 
                string sSQLString = "";
                string sFieldSelect = prmCert.Field;
                string sQuery = "";
                string sOrderBy = "";
                // The generator fails only when it throws, typically because Id or yearAppliedDate
                // is not a whole number that SqlNumber can parse.
                if (!GenerateQueryOpen(prmCert, ref sQuery)) { sErrMsg = "#error : Generate Query Open Certification."; return false; }

                // WHERE is added only for a non-empty filter, because a bare WHERE would be
                // invalid SQL.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                // OrderBy is appended as written, with no quoting, so it must already be a valid
                // column list.
                if (prmCert.OrderBy != "") sOrderBy = " ORDER BY " + prmCert.OrderBy;
                sSQLString =
                    "SELECT " + sFieldSelect + " FROM EMPCERTIFICATION "+ sQuery +" " + sOrderBy ;
                bool bStatus = dbConn.OpenTable(sSQLString, ref dtCert);
                if (!bStatus) ErrMsg = dbConn.ErrMsg;
                return bStatus;
            }
            catch 
            {
                // An exception caught here returns false without touching ErrMsg.
                return false;
            }
        }
        /// <summary>
        /// Inserts one row that holds only the filled Query fields, with columns and values built
        /// in the same order so they line up. EmpNo "E1" and LeaveCode "AL" give "INSERT INTO
        /// EMPCERTIFICATION  ( EMP_NO , LEAVE_CODE  )  VALUES  ( 'E1' , 'AL'  ) ". FromDate, ToDate
        /// and the range and year filters are never inserted.
        /// </summary>
        public bool Insert(ref TDbConn.DbConnect dbConn, Parameter prmCert)
        {
            try
            {
                string sSQLString = "";
                string sViewTable = "";
                string sQuery = "";
                // sViewTable starts as "" here, which GenerateQueryInsert relies on because it
                // appends to the value it receives.
                if (!GenerateQueryInsert(prmCert, ref sViewTable, ref sQuery)) { sErrMsg = "#error : Generate Query Insert Certification."; return false; }

                // Each list is wrapped in parentheses only when non-empty. With no filled fields,
                // the statement becomes "INSERT INTO EMPCERTIFICATION  VALUES ", and the
                // database's error then arrives through dbConn.ErrMsg.
                if (sViewTable != "") sViewTable = " ( " + sViewTable + " ) ";
                if (sQuery != "") sQuery = " ( " + sQuery + " ) ";

                sSQLString = "INSERT INTO EMPCERTIFICATION " + sViewTable + " VALUES " + sQuery;
                bool bStatus = dbConn.ExecuteNonQuery(sSQLString, false);

                if (!bStatus) ErrMsg = dbConn.ErrMsg;

                return bStatus;
            }
            catch 
            {
                return false;
            }
        }
        /// <summary>
        /// Updates the single row whose ID equals Query.Id, setting each other filled field.
        /// Because an empty string means "skip", this path can never set a column to an empty
        /// value.
        /// </summary>
        public bool Update(ref TDbConn.DbConnect dbConn, Parameter prmCert)
        {
            try
            {
                string sSQLString = "";
                string sFieldUpDate = "";
                string sQuery = "";

                // The SET list also contains ID=Id whenever Id is filled, so the row's ID is
                // rewritten to its own value.
                if (!GenerateQueryUpdate(prmCert, ref sFieldUpDate)) { sErrMsg = "#error : Generate Query Update Certification."; return false; }

                bool bStatus = true;
                // Without an Id, no statement is sent and the method returns true, so a missing
                // key reads as success. Id "7" with Status "A" sends "UPDATE EMPCERTIFICATION SET
                // ID=7  ,STATUS='A'    WHERE ID=7".
                if (prmCert.Query.Id!="" && sFieldUpDate != "")
                {
                    sQuery = " WHERE ID=" + SqlNumber(prmCert.Query.Id);
                    sFieldUpDate = " " + sFieldUpDate + " ";
                    sSQLString = "UPDATE EMPCERTIFICATION SET " + sFieldUpDate + " "+sQuery;
                    bStatus = dbConn.ExecuteNonQuery(sSQLString, false);

                    if (!bStatus) ErrMsg = dbConn.ErrMsg;
                }
                return bStatus;
            }
            catch 
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes every row that matches the same filter Open would use, so any combination of
        /// Query fields, including the date ranges, selects what is removed.
        /// </summary>
        public bool Delete(ref TDbConn.DbConnect dbConn, Parameter prmCert)
        {
            try
            {
                string sSQLString = "";
                string sQuery = "";
                if (!GenerateQueryOpen(prmCert, ref sQuery)) { sErrMsg = "#error : Generate Query Delete Certification."; return false; }

                bool bStatus = true;
                // An empty filter is rejected before any SQL is built, so a call with no criteria
                // never removes the whole table.
                if (sQuery.Trim() == "") { sErrMsg = "#error : Generate Query Delete Certification."; return false; }
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                sSQLString =
                    "DELETE FROM EMPCERTIFICATION " + sQuery;
                bStatus = dbConn.ExecuteNonQuery(sSQLString, false);

                if (!bStatus) ErrMsg = dbConn.ErrMsg;
                return bStatus;
            }
            catch 
            {
                return false;
            }
        }

        #region "Private Method"
        /// <summary>
        /// Makes a value fit inside single quotes by doubling each apostrophe: O'Neil becomes
        /// O''Neil. A null value becomes "".
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }
        /// <summary>
        /// Trims the value, parses it as a long and prints it back, so " 007 " becomes "7".
        /// Non-numeric text throws FormatException, and a value beyond the long range throws
        /// OverflowException. The generators' catch blocks turn either exception into a false
        /// result. A null value becomes "".
        /// </summary>
        private static string SqlNumber(string sValue)
        {
            return sValue == null ? "" : long.Parse(sValue.Trim()).ToString();
        }
        /// <summary>
        /// Joins one condition per filled Query field with AND. Whether sQuery is still empty
        /// decides if a term needs the AND prefix. Text values are quoted through SqlText, while Id
        /// and yearAppliedDate go unquoted through SqlNumber. A null field passes the != "" test
        /// and becomes an empty quoted string.
        /// </summary>
        private bool GenerateQueryOpen(Parameter prmCert, ref string sQuery)
        {
            sQuery = "";
            try
            {
                if (prmCert.Query.EmpNo != "")
                    sQuery = " EMP_NO = '" + SqlText(prmCert.Query.EmpNo) + "'";

                if (prmCert.Query.Id != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND ID=" + SqlNumber(prmCert.Query.Id) + " " : " ID=" + SqlNumber(prmCert.Query.Id) + " ");

                if (prmCert.Query.LeaveCode != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND LEAVE_CODE='" + SqlText(prmCert.Query.LeaveCode) + "' " : " LEAVE_CODE='" + SqlText(prmCert.Query.LeaveCode) + "' ");

                if (prmCert.Query.Attach1 != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND ATTACH1='" + SqlText(prmCert.Query.Attach1) + "' " : " ATTACH1='" + SqlText(prmCert.Query.Attach1) + "' ");

                if (prmCert.Query.Remark != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND REMARK='" + SqlText(prmCert.Query.Remark) + "' " : " REMARK='" + SqlText(prmCert.Query.Remark) + "' ");

                if (prmCert.Query.AppliedDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND APPLIED_DATE='" + SqlText(prmCert.Query.AppliedDate) + "' " : " APPLIED_DATE='" + SqlText(prmCert.Query.AppliedDate) + "' ");

                // Compares only the year part of APPLIED_DATE, using the database's YEAR function,
                // so yearAppliedDate must be numeric.
                if (prmCert.Query.yearAppliedDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND YEAR(APPLIED_DATE)=" + SqlNumber(prmCert.Query.yearAppliedDate) + " " : " YEAR(APPLIED_DATE)=" + SqlNumber(prmCert.Query.yearAppliedDate) + " ");

                if (prmCert.Query.Applier != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND APPLIER='" + SqlText(prmCert.Query.Applier) + "' " : " APPLIER='" + SqlText(prmCert.Query.Applier) + "' ");

                if (prmCert.Query.ApprovedDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND APPROVED_DATE='" + SqlText(prmCert.Query.ApprovedDate) + "' " : " APPROVED_DATE='" + SqlText(prmCert.Query.ApprovedDate) + "' ");

                if (prmCert.Query.Approver != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND APPROVER='" + SqlText(prmCert.Query.Approver) + "' " : " APPROVER='" + SqlText(prmCert.Query.Approver) + "' ");

                if (prmCert.Query.Status != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND STATUS='" + SqlText(prmCert.Query.Status) + "' " : " STATUS='" + SqlText(prmCert.Query.Status) + "' ");

                // Dates are passed as quoted strings, so the database's own conversion decides how
                // they compare.
                if (prmCert.Query.FromDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND FROM_DATE='" + SqlText(prmCert.Query.FromDate) + "' " : " FROM_DATE='" + SqlText(prmCert.Query.FromDate) + "' ");

                if (prmCert.Query.ToDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND TO_DATE='" + SqlText(prmCert.Query.ToDate) + "' " : " TO_DATE='" + SqlText(prmCert.Query.ToDate) + "' ");

                // The ge and le fields add inclusive bounds. geFromDate "2020-01-01" with leToDate
                // "2020-12-31" keeps rows that start and end within that span.
                if (prmCert.Query.geFromDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND FROM_DATE >= '" + SqlText(prmCert.Query.geFromDate) + "' " : " FROM_DATE >= '" + SqlText(prmCert.Query.geFromDate) + "' ");
                if (prmCert.Query.leToDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND TO_DATE <= '" + SqlText(prmCert.Query.leToDate) + "' " : " TO_DATE <= '" + SqlText(prmCert.Query.leToDate) + "' ");

                // This pair selects rows that overlap a point or range instead. leFromDate and
                // geToDate both set to "2020-06-01" keep rows whose FROM_DATE to TO_DATE period
                // includes that day.
                if (prmCert.Query.leFromDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND FROM_DATE <= '" + SqlText(prmCert.Query.leFromDate) + "' " : " FROM_DATE <= '" + SqlText(prmCert.Query.leFromDate) + "' ");
                if (prmCert.Query.geToDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND TO_DATE >= '" + SqlText(prmCert.Query.geToDate) + "' " : " TO_DATE >= '" + SqlText(prmCert.Query.geToDate) + "' ");

               
             }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the comma-separated assignment list for Update's SET clause from the filled
        /// fields. The first term written has no comma; every later term starts with ",". Unlike
        /// the filter, this list has no FromDate, ToDate, year or range fields.
        /// </summary>
        private bool GenerateQueryUpdate(Parameter prmCert, ref string sQuery)
        {
            sQuery = "";
            try
            {
                if (prmCert.Query.EmpNo != "")
                    sQuery ="EMP_NO='" + SqlText(prmCert.Query.EmpNo) + "'";

                if (prmCert.Query.LeaveCode != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,LEAVE_CODE= '" + SqlText(prmCert.Query.LeaveCode) + "' " : " LEAVE_CODE='" + SqlText(prmCert.Query.LeaveCode) + "' ");

                if (prmCert.Query.Id != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,ID=" + SqlNumber(prmCert.Query.Id) + " " : " ID=" + SqlNumber(prmCert.Query.Id) + " ");

                if (prmCert.Query.Attach1 != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,ATTACH1='" + SqlText(prmCert.Query.Attach1) + "' " : " ATTACH1='" + SqlText(prmCert.Query.Attach1) + "' ");

                if (prmCert.Query.Remark != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,REMARK='" + SqlText(prmCert.Query.Remark) + "' " : " REMARK='" + SqlText(prmCert.Query.Remark) + "' ");

                if (prmCert.Query.AppliedDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,APPLIED_DATE='" + SqlText(prmCert.Query.AppliedDate) + "' " : " APPLIED_DATE='" + SqlText(prmCert.Query.AppliedDate) + "' ");

                if (prmCert.Query.Applier != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,APPLIER='" + SqlText(prmCert.Query.Applier) + "' " : " APPLIER='" + SqlText(prmCert.Query.Applier) + "' ");

                if (prmCert.Query.ApprovedDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,APPROVED_DATE='" + SqlText(prmCert.Query.ApprovedDate) + "' " : " APPROVED_DATE='" + SqlText(prmCert.Query.ApprovedDate) + "' ");

                if (prmCert.Query.Approver != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,APPROVER='" + SqlText(prmCert.Query.Approver) + "' " : " APPROVER='" + SqlText(prmCert.Query.Approver) + "' ");

                if (prmCert.Query.Status != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,STATUS='" + SqlText(prmCert.Query.Status) + "' " : " STATUS='" + SqlText(prmCert.Query.Status) + "' ");
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds two parallel strings: the column names in sViewTable and the matching literals in
        /// sQuery. Each filled field appends to both, so their order always matches. sViewTable is
        /// appended to and never cleared, so the caller must pass it in empty.
        /// </summary>
        private bool GenerateQueryInsert(Parameter prmCert, ref string sViewTable, ref string sQuery)
        {
            sQuery = "";
            try
            {
                if (prmCert.Query.EmpNo != "")
                {
                    sViewTable = "EMP_NO";
                    sQuery = "'" + SqlText(prmCert.Query.EmpNo) + "'";
                }
                if (prmCert.Query.LeaveCode != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , LEAVE_CODE " : " LEAVE_CODE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlText(prmCert.Query.LeaveCode) + "' " : " '" + SqlText(prmCert.Query.LeaveCode) + "' ");
                }
                if (prmCert.Query.Id != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , ID " : " ID ");
                    // Id is written unquoted as a number, so an unparsable Id makes the whole
                    // insert fail before any SQL is sent.
                    sQuery = sQuery + (sQuery.Length > 0 ? " , " + SqlNumber(prmCert.Query.Id) + " " : " " + SqlNumber(prmCert.Query.Id) + " ");
                }
                if (prmCert.Query.Attach1 != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , ATTACH1 " : " ATTACH1 ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlText(prmCert.Query.Attach1) + "' " : " '" + SqlText(prmCert.Query.Attach1) + "' ");
                }

                if (prmCert.Query.Remark != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , REMARK " : " REMARK ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlText(prmCert.Query.Remark) + "' " : " '" + SqlText(prmCert.Query.Remark) + "' ");
                }

                if (prmCert.Query.AppliedDate != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , APPLIED_DATE " : " APPLIED_DATE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlText(prmCert.Query.AppliedDate) + "' " : " '" + SqlText(prmCert.Query.AppliedDate) + "' ");
                }

                if (prmCert.Query.Applier != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , APPLIER " : " APPLIER ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlText(prmCert.Query.Applier) + "' " : " '" + SqlText(prmCert.Query.Applier) + "' ");
                }

                if (prmCert.Query.ApprovedDate != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , APPROVED_DATE " : " APPROVED_DATE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlText(prmCert.Query.ApprovedDate) + "' " : " '" + SqlText(prmCert.Query.ApprovedDate) + "' ");
                }

                if (prmCert.Query.Approver != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , APPROVER " : " APPROVER ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlText(prmCert.Query.Approver) + "' " : " '" + SqlText(prmCert.Query.Approver) + "' ");
                }

                if (prmCert.Query.Status != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , STATUS " : " STATUS ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlText(prmCert.Query.Status) + "' " : " '" + SqlText(prmCert.Query.Status) + "' ");
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion
    #region "ParameterCertification"
    /// <summary>
    /// Carries everything one call needs. Field is the select list for Open, Query holds the
    /// filters or values, and OrderBy is appended to Open's statement.
    /// </summary>
    public class Parameter
    {
        public string Field = "*";
        public Query Query = new Query();
        public string GroupBy = string.Empty;
        public string OrderBy = string.Empty;
        public Parameter()
        {
        }
    }
    /// <summary>
    /// Every member is a string, and "" means "not given". The same object serves as the filter for
    /// Open and Delete, as the values for Insert, and as both key and values for Update.
    /// </summary>
    public class Query
    {
        /// <summary>
        /// Id must hold a whole number, because every generator passes it through SqlNumber.
        /// </summary>
        public string Id = "";
        public string EmpNo = "";
        public string LeaveCode = "";
        public string Attach1 = "";
        public string Remark = "";
        public string AppliedDate = "";
        /// <summary>
        /// Used only as a filter, matched against the year of APPLIED_DATE.
        /// </summary>
        public string yearAppliedDate = "";
        public string Applier = "";
        public string ApprovedDate = "";
        public string Approver = "";
        public string Status = "";
        public string FromDate = "";
        public string ToDate = "";

        /// <summary>
        /// The ge and le prefixes mark inclusive lower and upper bounds. Only GenerateQueryOpen
        /// reads them, so they affect Open and Delete but never Insert or Update.
        /// </summary>
        public string geFromDate = "";
        public string leFromDate = "";
        public string leToDate = "";
        public string geToDate = "";
        public Query()
        {
        }
    }
    #endregion
    }
}

/*
 * Data holders for audit records, with no behaviour of their own. AuditItem keeps one audit entry
 * in private fields behind get/set properties; AuditDETItem and AuditDTLItem use Table and Field
 * attributes to tie each property to a column of AUDITDET or AUDITDTL, and both are marked
 * Serializable so instances can go through .NET serialization.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Each property passes straight through to its field, so unset strings read as null and
    /// TheDate reads as DateTime.MinValue.
    /// </summary>
    public class AuditItem
    {
        public AuditItem()
        {
        }

        #region Global Variable

        /// <summary>
        /// Public, unlike the other fields, so the value can be changed through either sId or Id;
        /// both reach the same storage.
        /// </summary>
        public string sId;
        private string sEmpNo;
        private string sCategory;
        private string sStatus;
        private DateTime dTheDate;
        private string sTheTime;
        private string sTheAction;
        private string sTrans;
        private string sIP;
        private string sLeaveCode;
        private string sCCAddr;
        private string sFromAddr;
        private string sToAddr;
        private string sErrorMsg;
        private string sCancel;
        private string sUserId;
        private string sStartDate;
        private string sPeriod;

        #endregion

        #region Public Properties

        public string Id
        {
            get { return sId; }
            set { sId = value; }
        }

        public string EmpNo
        {
            get { return sEmpNo; }
            set { sEmpNo = value; }
        }

        public string Category
        {
            get { return sCategory; }
            set { sCategory = value; }
        }

        public string Status
        {
            get { return sStatus; }
            set { sStatus = value; }
        }

        /// <summary>
        /// The only non-string value; StartDate is kept as a string, so no date parsing happens
        /// here.
        /// </summary>
        public DateTime TheDate
        {
            get { return dTheDate; }
            set { dTheDate = value; }
        }

        public string TheTime
        {
            get { return sTheTime; }
            set { sTheTime = value; }
        }

        public string TheAction
        {
            get { return sTheAction; }
            set { sTheAction = value; }
        }

        public string Trans
        {
            get { return sTrans; }
            set { sTrans = value; }
        }

        public string IP
        {
            get { return sIP; }
            set { sIP = value; }
        }

        public string LeaveCode
        {
            get { return sLeaveCode; }
            set { sLeaveCode = value; }
        }

        public string CCAddr
        {
            get { return sCCAddr; }
            set { sCCAddr = value; }
        }

        public string FromAddr
        {
            get { return sFromAddr; }
            set { sFromAddr = value; }
        }

        public string ToAddr
        {
            get { return sToAddr; }
            set { sToAddr = value; }
        }

        public string ErrorMsg
        {
            get { return sErrorMsg; }
            set { sErrorMsg = value; }
        }

        public string Cancel
        {
            get { return sCancel; }
            set { sCancel = value; }
        }

        public string UserId
        {
            get { return sUserId; }
            set { sUserId = value; }
        }

        public string StartDate
        {
            get { return sStartDate; }
            set { sStartDate = value; }
        }

        public string Period
        {
            get { return sPeriod; }
            set { sPeriod = value; }
        }

        #endregion
    }

    /// <summary>
    /// TRNNO is a string here but an int in AuditDTLItem, so the two do not compare without
    /// conversion.
    /// </summary>
    [Serializable, Table("AUDITDET")]
    public class AuditDETItem
    {
        [Field("TRNNO")]
        public string TRNNo { get; set; }

        [Field("USERID")]
        public string UserId { get; set; }

        [Field("DATE")]
        public DateTime Date { get; set; }

        [Field("TIME")]
        public string Time { get; set; }

        [Field("EMPCODE")]
        public string EmpCode { get; set; }

        [Field("OPERATION")]
        public string Operation { get; set; }

        [Field("PERIOD")]
        public string Period { get; set; }

        /// <summary>
        /// Starts as an empty string, so Cycle reads "" when never set, while the other string
        /// properties here default to null.
        /// </summary>
        private string sCycle = string.Empty;
        [Field("CYCLE")]
        public string Cycle
        {
            get { return sCycle; }
            set { sCycle = value; }
        }

        [Field("CATEGORY")]
        public string Category { get; set; }

        /// <summary>
        /// An int, so an unset KeyId is 0.
        /// </summary>
        [Field("KEYID")]
        public int KeyId { get; set; }

        [Field("MODULE")]
        public string Module { get; set; }

        [Field("TABLENAME")]
        public string TableName { get; set; }
    }

    [Serializable, Table("AUDITDTL")]
    public class AuditDTLItem
    {
        /// <summary>
        /// ID is the only Field attribute here given a second argument, true.
        /// </summary>
        [Field("ID", true)]
        public int Id { get; set; }

        [Field("TRNNO")]
        public int TRNNo { get; set; }

        [Field("OLD_VALUE")]
        public string OldValue { get; set; }

        [Field("NEW_VALUE")]
        public string NewValue { get; set; }

        [Field("FIELD")]
        public string Field { get; set; }

        /// <summary>
        /// Carries no Field attribute, unlike every other property of this class.
        /// </summary>
        public string Column { get; set; }
    }
}

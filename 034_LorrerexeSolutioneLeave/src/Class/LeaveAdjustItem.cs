/*
 * Holds one record of string, date and integer values, each behind a property that reads and
 * writes a protected field directly. None of the fields has an initializer, so the strings read as
 * null, both dates as DateTime.MinValue, and TRANS_ID and ID as 0 until they are set.
 */
using System;

namespace Lorrerex.eSolution.eLeave.Class
{
    public class LeaveAdjustItem
    {
        /// <summary>
        /// LeaveDate, Taken and Balance are strings, so any date comparison or arithmetic on them
        /// needs the caller to parse them first.
        /// </summary>
        protected string sLeaveDate;
        protected string sTaken;
        protected string sApproval;
        protected string sLeaveCode;
        protected string sBalance;
        protected string sEmpNo;
        /// <summary>
        /// AdjustmentDate and ExpireDate are value types, so they can never be null; an unset date
        /// reads as DateTime.MinValue.
        /// </summary>
        protected DateTime dtAdjustmentDate;
        protected DateTime dtExpireDate;
        protected string sRemarks;
        protected int iTRANS_ID;
        protected int iID;

        public string LeaveDate { get { return sLeaveDate; } set { sLeaveDate = value; } }
        public string Taken { get { return sTaken; } set { sTaken = value; } }
        public string Approval { get { return sApproval; } set { sApproval = value; } }
        public string LeaveCode { get { return sLeaveCode; } set { sLeaveCode = value; } }
        public string Balance { get { return sBalance; } set { sBalance = value; } }
        public string EmpNo { get { return sEmpNo; } set { sEmpNo = value; } }
        public DateTime AdjustmentDate { get { return dtAdjustmentDate; } set { dtAdjustmentDate = value; } }
        public DateTime ExpireDate { get { return dtExpireDate; } set { dtExpireDate = value; } }
        public string Remarks { get { return sRemarks; } set { sRemarks = value; } }
        public int TRANS_ID { get { return iTRANS_ID; } set { iTRANS_ID = value; } }
        public int ID { get { return iID; } set { iID = value; } }
    }

}

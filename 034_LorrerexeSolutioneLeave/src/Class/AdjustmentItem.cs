/*
 * Holds one row of the EMPLIEU adjustment table: employee number, leave code, leave and expiry
 * dates, day and hour amounts, approval, taken, balance, remarks and type. Fields start at 0,
 * empty strings and DateTime.MinValue, since new int(), new double() and new DateTime() all give
 * the type's default value.
 */
using System;

namespace Lorrerex.eSolution.eLeave.Class
{
    public class AdjustmentItem
    {
        int iId = new int();
        public int ID
        {
            get { return iId; }
            set { iId = value; }
        }

        string sEmpNo = string.Empty;
        public string EmpNo
        {
            get { return sEmpNo; }
            set { sEmpNo = value; }
        }

        string sLeaveCode = string.Empty;
        public string LeaveCode
        {
            get { return sLeaveCode; }
            set { sLeaveCode = value; }
        }

        /// <summary>
        /// A date left at DateTime.MinValue is written as NULL by the insert and update methods of
        /// AdjustmentAdapter.
        /// </summary>
        DateTime dtLeaveDate = new DateTime();
        public DateTime LeaveDate
        {
            get { return dtLeaveDate; }
            set { dtLeaveDate = value; }
        }

        DateTime dtExpiredDate = new DateTime();
        public DateTime ExpiredDate
        {
            get { return dtExpiredDate; }
            set { dtExpiredDate = value; }
        }

        double dLvDay = new double();
        public double LvDay
        {
            get { return dLvDay; }
            set { dLvDay = value; }
        }

        double dLvHour = new double();
        public double LvHour
        {
            get { return dLvHour; }
            set { dLvHour = value; }
        }

        string sApproval = string.Empty;
        public string Approval
        {
            get { return sApproval; }
            set { sApproval = value; }
        }

        double dTaken = new double();
        public double Taken
        {
            get { return dTaken; }
            set { dTaken = value; }
        }

        double dBalance = new double();
        public double Balance
        {
            get { return dBalance; }
            set { dBalance = value; }
        }

        string sRemarks = string.Empty;
        public string Remarks
        {
            get { return sRemarks; }
            set { sRemarks = value; }
        }

        /// <summary>
        /// EtcLink is neither read nor written by the EMPLIEU statements in AdjustmentAdapter.
        /// </summary>
        string sEtcLink = string.Empty;
        public string EtcLink
        {
            get { return sEtcLink; }
            set { sEtcLink = value; }
        }

        /// <summary>
        /// Type is stored in the ADJU_TYPE column by AdjustmentAdapter.
        /// </summary>
        string sType = string.Empty;
        public string Type
        {
            get { return sType; }
            set { sType = value; }
        }
    }
}

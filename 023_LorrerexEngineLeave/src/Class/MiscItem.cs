/*
 * Holds many loose values under one object: codes, flags, dates, counters and a supervisor table.
 * It has no table or field attributes, so no column mapping ties it to a database row.
 */
using System;

namespace Lorrerex.Engine.Leave.Class
{
    public class MiscItem
    {
        public int ID { get; set; }

        public string Action { get; set; }

        public string Approved { get; set; }

        /// <summary>
        /// Approved, _Approved and _Approved_ are three independent properties; setting one leaves
        /// the other two as they were.
        /// </summary>
        public string _Approved { get; set; }

        public string _Approved_ { get; set; }

        public string ApplPhysicalPath { get; set; }

        public string AutoApproved { get; set; }        

        public string Button { get; set; }
        
        public string CancelFlag { get; set; }

        public string CAnnuID { get; set; }

        public string CdoOfficer { get; set; }

        /// <summary>
        /// Cdoon and ChildYear are strings here, but the matching fields in LvCodeItem are ints, so
        /// copying between the two types needs a conversion.
        /// </summary>
        public string Cdoon { get; set; }

        public int Count { get; set; }

        public string ChildAgeMeth { get; set; }

        public string ChildNationality { get; set; }

        public string ChildYear { get; set; }

        /// <summary>
        /// Cancel is a bool, separate from the string CancelFlag above.
        /// </summary>
        public bool Cancel { get; set; }

        public string Date { get; set; }

        public string Department { get; set; }

        public double Day { get; set; }

        public string DOB { get; set; }

        public string EmpNo { get; set; }

        public string FirstDateOfYear { get; set; }

        public string HrApproved { get; set; }

        public string HrEmpNo { get; set; }

        public string HrRecommend { get; set; }

        public string IndirectView { get; set; }

        public string IpAddress { get; set; }

        public string LastDateOfYear { get; set; }

        public string LeaveCode { get; set; }

        public string notLeaveCode { get; set; }

        public string LeaveScheme { get; set; }

        public string Month { get; set; }

        public string N1Claim { get; set; }

        public string Nationality { get; set; }

        public string Page { get; set; }

        public string Period { get; set; }

        /// <summary>
        /// Temp and Temp2 are doubles, while bTemp1 further down is a bool.
        /// </summary>
        public double Temp { get; set; }

        public double Temp2 { get; set; }

        /// <summary>
        /// StartDate and EndDate are DateTime values, unlike the string Date, FirstDateOfYear and
        /// LastDateOfYear. If not set, they stay at DateTime.MinValue.
        /// </summary>
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string QRtrans { get; set; }

        public string QRlvid { get; set; }

        public string Reason { get; set; }

        /// <summary>
        /// SupList is a two-dimensional string array and stays null until it is assigned.
        /// </summary>
        public string[,] SupList { get; set; }

        public string Status { get; set; }

        public string Section { get; set; }
        
        public string SortBy { get; set; }

        public string Year { get; set; }

        public string VarBudget { get; set; }

        public string ViewBy { get; set; }

        /// <summary>
        /// Withdraw and ApproveLieuInPrior are bools and default to false.
        /// </summary>
        public bool Withdraw { get; set; }

        public bool bTemp1 { get; set; }

        public bool ApproveLieuInPrior { get; set; }
    }
}

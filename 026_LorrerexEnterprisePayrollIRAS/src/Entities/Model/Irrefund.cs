/*
 * Holds one refund row for an employee and year. It records additional wages with their period and
 * pay date, employer and employee refund and interest amounts, the two refund dates, and revision
 * and submission metadata.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class Irrefund
    {
        public int RecNo { get; set; }
        public string? EmpCode { get; set; }
        public string? Year { get; set; }

        /// <summary>
        /// All amounts are double? and all dates are DateTime?, so any of them may be null
        /// independently of the others.
        /// </summary>
        public double? AddWages { get; set; }
        public double? ErRefund { get; set; }
        public double? ErInt { get; set; }
        public double? EeRefund { get; set; }
        public double? EeInt { get; set; }

        public DateTime? AddFromDate { get; set; }
        public DateTime? AddToDate { get; set; }
        public DateTime? AddPayDate { get; set; }
        public DateTime? RefundEeDate { get; set; }
        public DateTime? RefundErDate { get; set; }

        public int? Revision { get; set; }
        public string? SubmissionType { get; set; }   

        public string? CompanyCode { get; set; }

        public int? RECORDID { get; set; }
        public DateTime? SUB_DATE { get; set; }
    }
}

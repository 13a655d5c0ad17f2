/*
 * Stores one adjustment row for an employee and year, with one nullable double per income or
 * deduction line plus Revision, RecordId and SubDate.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class IR8AADJ
    {
        public int Id { get; set; }
        public string? IRYear { get; set; }
        public string? EmpCode { get; set; }
        public string? Type { get; set; }
        public string? BatchInd { get; set; }
        /// <summary>
        /// Amounts are double?, so null means no value rather than 0. Sums must handle null
        /// explicitly, for example with ?? 0, because null plus any number gives null.
        /// </summary>
        public double? Bonus { get; set; }
        public double? GrossWage { get; set; }
        public double? EnterAmt { get; set; }
        public double? TransAmt { get; set; }
        public double? OtherAmt { get; set; }
        public double? FundAmt { get; set; }
        public double? CommissionAmt { get; set; }
        /// <summary>
        /// Total is stored, not computed from the other amounts here, so it can differ from their
        /// sum unless the writer keeps them in step.
        /// </summary>
        public double? Total { get; set; }
        public double? ValueInKind { get;  set; }
        public double? DirectorFee { get; set; }
        public double? Variance { get; set; }
        public double? CpfEe { get; set; }
        public double? OtherFund { get; set; }
        public double? GRATUITY_AMT { get; set; }
        public double? NOTICEPAY_AMT { get; set; }
        public double? COMPENSATION_AMT { get; set; }
        public double? EX_GRATIA_AMT { get; set; }
        public double? OTHERS_AMT { get; set; }
        public double? Lipd { get; set; }
        public string? CompanyCode { get; set; }
        public int? Revision { get; set; }
        //Metadata
        public int? RecordId { get; set; }
        public DateTime? SubDate { get; set; }
    }
}

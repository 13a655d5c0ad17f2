/*
 * Holds one detail line under a RecordId for an employee. Every field is non-nullable, so doubles
 * default to 0 and strings to null, and a missing amount reads as zero rather than unknown.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class IRASApiDtl
    {
        public int AutoInc { get; set; }
        public int RecordId { get; set; }
        public string EmpCode { get; set; }
        public string Id { get; set; }
        public string Active { get; set; }
        public string Type { get; set; }
        public double Bonus { get; set; }
        public double GrossWage { get; set; }
        public double EnterAmt { get; set; }
        public double TransAmt { get; set; }
        public double OtherAmt { get; set; }
        public double FundAmt { get; set; }
        /// <summary>
        /// These five flags are strings rather than bools, so whatever values the writer uses are
        /// kept as text and nothing here limits them.
        /// </summary>
        public string IsSinda { get; set; }
        public string IsCdac { get; set; }
        public string IsMosq { get; set; }
        public string IsEucf { get; set; }
        public string IsComc { get; set; }
        public double NspAmt { get; set; }
        public double GratuityAmt { get; set; }
        public double RetireAmt { get; set; }
        public double PensionAmt { get; set; }
        public double CommissionAmt { get; set; }
        /// <summary>
        /// Total is a stored field, not summed from the amounts in this class, so it can disagree
        /// with them unless the writer sets it to match.
        /// </summary>
        public double Total { get; set; }
        public double ValueInKind { get; set; }
        public string PaidCpf { get; set; }
        public double DirectorFee { get; set; }
        public double Variance { get; set; }
        public double CpfEe { get; set; }
        public double Food { get; set; }
        public double PaymentInLieu { get; set; }
        public double LeavePay { get; set; }
        public double VolEmpee { get; set; }
        public double VolEmper { get; set; }
        public double Profit { get; set; }
        public double ProfitBefore2003 { get; set; }
        public double ProfitAfter2003 { get; set; }
        public string BatchInd { get; set; }
        public double Mosq { get; set; }
        /// <summary>
        /// Five numbered gratuity amounts sit beside GratuityAmt, and nothing here relates them to
        /// it or to each other.
        /// </summary>
        public double Gratuity1 { get; set; }
        public double Gratuity2 { get; set; }
        public double Gratuity3 { get; set; }
        public double Gratuity4 { get; set; }
        public double Gratuity5 { get; set; }
        public double OtherFund { get; set; }
        public double Lipd { get; set; }
        public int Revision { get; set; }
       
    }
}

/*
 * Carries one employee's IR8A adjustment amounts keyed by EmpCode; every amount is a nullable
 * double, so an amount left unset stays null and can be told apart from an explicit zero, and
 * moving values into the decimal fields of ir8a needs a conversion from double.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class Ir8aAdjustment
    {
        public string EmpCode { get; set; }
        public double? Bonus { get; set; }
        public double? GrossWage { get; set; }
        public double? EnterAmt { get; set; }
        public double? TransAmt { get; set; }
        public double? OtherAmt { get; set; }
        public double? CommissionAmt { get; set; }
        public double? DirectorFee { get; set; }
        public double? Variance { get; set; }
        public double? CpfEe { get; set; }
        public double? GRATUITY_AMT { get; set; }
        public double? NOTICEPAY_AMT { get; set; }
        public double? COMPENSATION_AMT { get; set; }
        public double? EX_GRATIA_AMT { get; set; }
        public double? OTHERS_AMT { get; set; }
        public double? Lipd { get; set; }
        public double? MOSQ { get; set; }
        public double? FundAmt { get; set; }
    }
}

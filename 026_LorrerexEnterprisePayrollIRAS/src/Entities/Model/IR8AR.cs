/*
 * Holds one row of income and benefit amounts for an employee under a UserId, with every figure a
 * nullable double. The row has no Year or CompanyCode field of its own.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class IR8AR
    {
        public int Id { get; set; }
        /// <summary>
        /// UserId sits alongside EmpCode, so the shape allows the same employee to appear under
        /// different users.
        /// </summary>
        public string? UserId { get; set; }
        public string? EmpCode { get; set; }
        public double? Bonus { get; set; }
        public double? GrossWage { get; set; }
        public double? EnterAmt { get; set; }
        public double? TransAmt { get; set; }
        public double? OtherAmt { get; set; }
        public double? NspAmt { get; set; }
        public double? CommissionAmt { get; set; }
        public double? ValueInKind { get; set; }
        public double? Lipd { get; set; }
        public double? DirectorFee { get; set; }
        public double? Variance { get; set; }
        public double? CpfEe { get; set; }
        public double? GRATUITY_AMT { get; set; }
        public double? NOTICEPAY_AMT { get; set; }
        public double? COMPENSATION_AMT { get; set; }
        public double? EX_GRATIA_AMT { get; set; }
        public double? OTHERS_AMT { get; set; }
        public double? FundAmt { get; set; }  
        public double? OtherFund { get; set; }
        /// <summary>
        /// Every amount is a double?, so summing them needs a null rule such as ?? 0. Otherwise a
        /// single null turns the whole sum null, for example 100 + null gives null.
        /// </summary>
        public double? CostOfHome { get; set; }
        public double? InterestPayment { get; set; }
        public double? FreeHoliday { get; set; }
        public double? Education_Expense { get; set; }
        public double? NonMonetoryAward { get; set; }
        public double? ClubFee { get; set; }
        public double? AssetGains { get; set; }
        public double? VechicleCost { get; set; }
        public double? CarBenefit { get; set; }
        public double? LifeInsurance { get; set; }
    }
}

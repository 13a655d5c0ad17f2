/*
 * Adjustment amounts for one employee, keyed by EmpCode. Every amount is a nullable double, so a
 * missing value stays null rather than 0; these are doubles, while ir8a uses decimals.
 */
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
public class Ir8aAdjustment
{
    public string? EmpCode { get; set; }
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

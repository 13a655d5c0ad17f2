/*
 * IR8A income record of one employee, with camelCase member names and dates kept as strings.
 * Salary and bonus are plain decimals, so they default to 0, while every other amount is a
 * nullable decimal that stays null when unset. Several amounts have a matching indicator or date
 * string, such as bonus with its paid date and director fees with their approval date.
 */
using Microsoft.AspNetCore.Http;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
public class ir8a
{
    public string periodPaymentFromDate { get; set; }

    public string periodPaymentToDate { get; set; }

    /// <summary>
    /// Not nullable, so an employee without salary or bonus still carries 0 rather than null.
    /// </summary>
    public decimal salary { get; set; }

    public decimal bonus { get; set; }

    public string nonContractualBonusPaidDate { get; set; }

    /// <summary>
    /// Nullable, unlike salary and bonus, so an absent fee stays null.
    /// </summary>
    public decimal? directorFees { get; set; }

    public string directorsFeesApprovalDate { get; set; }

    public string section45Indicator { get; set; }

    public decimal? allowances { get; set; }

    public decimal? grossCommission { get; set; }

    public decimal? gratuityNoticePayExGratiaPayment { get; set; }

    public decimal? compensationForLossOfOffice { get; set; }

    public string compensationForLossOfOfficeIndicator { get; set; }

    public decimal? pensionRetirementBenefitsAccruedFrom1993 { get; set; }

    public string designatedPensionOrProvidentFundName { get; set; }

    public decimal? employerContributionToPensionOrProvidentFundOutsideSg { get; set; }

    public decimal? excessOrVoluntaryCpfContributionByEmployer { get; set; }

    public decimal? gainsAndProfitsFromSOGS101b { get; set; }

    public decimal? gainsAndProfitsUnderS101g { get; set; }

    public decimal? valueOfBenefitsInKind { get; set; }

    public decimal? othersIncome { get; set; }

    /// <summary>
    /// Set independently; nothing here adds the other amounts into it.
    /// </summary>
    public decimal? totalIncome { get; set; }

    public decimal? exemptIncomeOrIncomeSubjectToTaxRemission { get; set; }

    public string exemptOrRemissionIncomeIndicator { get; set; }

    public string incomeTaxBorneByEmployerIndicator { get; set; }

    public decimal? amountOfIncomeForTaxBorneByEmployer { get; set; }

    public decimal? fixedAmountOfIncomeForTaxBorneByEmployee { get; set; }

    public decimal? cpfOrDesignatedFund { get; set; }

    public decimal? donationsDeductedThroughSalaries { get; set; }

    public decimal? contributionsToMosqueBuildingFund { get; set; }

    public decimal? lifeInsurancePremiumThroughSalaries { get; set; }
}

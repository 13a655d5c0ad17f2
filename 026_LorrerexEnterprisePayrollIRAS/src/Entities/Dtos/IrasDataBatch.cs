/*
 * Models one batch of employee amounts bound for IRAS: IrasDataBatch holds a batch id, a document
 * type, a list of EmpData rows and the IRASSubmission they go with. Every field of both types has
 * an initializer, so a new batch starts with empty strings, an empty list, zero amounts and a
 * submission object rather than nulls.
 */
using System.Collections.Generic;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    /// <summary>
    /// Each amount is a non-nullable double defaulting to 0, so an amount that was never set reads
    /// as zero, unlike ir8a where most amounts are nullable decimals.
    /// </summary>
    public class EmpData
    {
        public string EmpNo { get; set; } = string.Empty;
        public string Id { get; set; } = string.Empty;
        public int GrpId { get; set; } = 0;
        public double Salary { get; set; } = 0;
        public double bonus { get; set; } = 0;
        public double directorFees { get; set; } = 0;
        public double allowances { get; set; } = 0;
        public double grossCommission { get; set; } = 0;
        public double gratuityNoticePayExGratiaPayment { get; set; } = 0;
        public double compensationForLossOfOffice { get; set; } = 0;

        public double pensionRetirementBenefitsAccruedFrom1993 { get; set; } = 0;
        public double employerContributionToPensionOrProvidentFundOutsideSg { get; set; } = 0;
        public double excessOrVoluntaryCpfContributionByEmployer { get; set; } = 0;
        public double gainsAndProfitsFromSOGS101b { get; set; } = 0;
        public double gainsAndProfitsUnderS101g { get; set; } = 0;
        public double valueOfBenefitsInKind { get; set; } = 0;
        public double othersIncome { get; set; } = 0;
        public double totalIncome { get; set; } = 0;
        public double exemptIncomeOrIncomeSubjectToTaxRemission { get; set; } = 0;
        public double amountOfIncomeForTaxBorneByEmployer { get; set; } = 0;

        public double fixedAmountOfIncomeForTaxBorneByEmployee { get; set; } = 0;
        public double cpfOrDesignatedFund { get; set; } = 0;
        public double donationsDeductedThroughSalaries { get; set; } = 0;
        public double contributionsToMosqueBuildingFund { get; set; } = 0;
        public double lifeInsurancePremiumThroughSalaries { get; set; } = 0;
    }
    public class IrasDataBatch
    {
        public string BatchId { get; set; } = string.Empty;
        /// <summary>
        /// Despite its name, EmpNos holds whole EmpData rows, not just employee numbers.
        /// </summary>
        public List<EmpData> EmpNos { get; set; } = new List<EmpData>();
        public string DocumentType { get; set; } = string.Empty;
        /// <summary>
        /// The new IRASSubmission has no initializers of its own, so its OrgAndSubmissionInfo and
        /// EmployeePersonalParticulars stay null until a caller sets them.
        /// </summary>
        public IRASSubmission submission { get; set; } = new IRASSubmission();
    }
}

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    /// <summary>
    /// Record for one employee's yearly return: optional amounts are decimal? so they can be left
    /// out entirely, while salary, bonus, totalIncome, cpfOrDesignatedFund and
    /// donationsDeductedThroughSalaries are always carried, defaulting to 0 when unset.
    /// </summary>
    public class ir8a
    {
        /// <summary>
        /// periodPaymentFromDate
        /// </summary>
        public string periodPaymentFromDate { get; set; }

        /// <summary>
        /// periodPaymentToDate
        /// </summary>
        public string periodPaymentToDate { get; set; }

        /// <summary>
        /// salary
        /// </summary>
        public decimal salary { get; set; }

        /// <summary>
        /// bonus
        /// </summary>
        public decimal bonus { get; set; }

        /// <summary>
        /// nonContractualBonusPaidDate
        /// </summary>
        public string nonContractualBonusPaidDate { get; set; }

        /// <summary>
        /// directorFees
        /// </summary>
        public decimal? directorFees { get; set; }

        /// <summary>
        /// directorsFeesApprovalDate
        /// </summary>
        public string directorsFeesApprovalDate { get; set; }

        /// <summary>
        /// section45Indicator
        /// </summary>
        public string section45Indicator { get; set; }

        /// <summary>
        /// allowances
        /// </summary>
        public decimal? allowances { get; set; }

        /// <summary>
        /// grossCommission
        /// </summary>
        public decimal? grossCommission { get; set; }

        /// <summary>
        /// gratuityNoticePayExGratiaPayment
        /// </summary>
        public decimal? gratuityNoticePayExGratiaPayment { get; set; }

        /// <summary>
        /// compensationForLossOfOffice
        /// </summary>
        public decimal? compensationForLossOfOffice { get; set; }

        /// <summary>
        /// compensationForLossOfOfficeIndicator
        /// </summary>
        public string compensationForLossOfOfficeIndicator { get; set; }

        /// <summary>
        /// Unlike its neighbours this amount has no summary; it is nullable, so leaving it unset is
        /// distinct from sending zero.
        /// </summary>
        public decimal? pensionRetirementBenefitsAccruedFrom1993 { get; set; }

        /// <summary>
        /// designatedPensionOrProvidentFundName
        /// </summary>
        public string designatedPensionOrProvidentFundName { get; set; }

        /// <summary>
        /// employerContributionToPensionOrProvidentFundOutsideSg
        /// </summary>
        public decimal? employerContributionToPensionOrProvidentFundOutsideSg { get; set; }

        /// <summary>
        /// excessOrVoluntaryCpfContributionByEmployer
        /// </summary>
        public decimal? excessOrVoluntaryCpfContributionByEmployer { get; set; }

        /// <summary>
        /// gainsAndProfitsFromSOGS101b
        /// </summary>
        public decimal? gainsAndProfitsFromSOGS101b { get; set; }

        /// <summary>
        /// gainsAndProfitsUnderS101g
        /// </summary>
        public decimal? gainsAndProfitsUnderS101g { get; set; }

        /// <summary>
        /// valueOfBenefitsInKind
        /// </summary>
        public decimal? valueOfBenefitsInKind { get; set; }

        /// <summary>
        /// othersIncome
        /// </summary>
        public decimal? othersIncome { get; set; }

        /// <summary>
        /// totalIncome
        /// </summary>
        public decimal totalIncome { get; set; }

        /// <summary>
        /// exemptIncomeOrIncomeSubjectToTaxRemission
        /// </summary>
        public decimal? exemptIncomeOrIncomeSubjectToTaxRemission { get; set; }

        /// <summary>
        /// exemptOrRemissionIncomeIndicator
        /// </summary>
        public string exemptOrRemissionIncomeIndicator { get; set; }

        /// <summary>
        /// incomeTaxBorneByEmployerIndicator
        /// </summary>
        public string incomeTaxBorneByEmployerIndicator { get; set; }

        /// <summary>
        /// amountOfIncomeForTaxBorneByEmployer
        /// </summary>
        public decimal? amountOfIncomeForTaxBorneByEmployer { get; set; }

        /// <summary>
        /// fixedAmountOfIncomeForTaxBorneByEmployee
        /// </summary>
        public decimal? fixedAmountOfIncomeForTaxBorneByEmployee { get; set; }

        /// <summary>
        /// cpfOrDesignatedFund
        /// </summary>
        public decimal cpfOrDesignatedFund { get; set; }

        /// <summary>
        /// donationsDeductedThroughSalaries
        /// </summary>
        public decimal donationsDeductedThroughSalaries { get; set; }

        /// <summary>
        /// contributionsToMosqueBuildingFund
        /// </summary>
        public decimal? contributionsToMosqueBuildingFund { get; set; }

        /// <summary>
        /// lifeInsurancePremiumThroughSalaries
        /// </summary>
        public decimal? lifeInsurancePremiumThroughSalaries { get; set; }
    }
}

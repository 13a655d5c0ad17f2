/*
 * Builds one employee's IR8A annual income return for a given IRAS year from three stored sources:
 * an IR8APARA parameter profile, the employee's IR8AR amounts record and the first matching IRDX8A
 * detail record. GetIR8A first loads the parameter profile and fails if it is missing, then sets
 * the payment period from the employee's commencement and cessation dates. If an IR8AR record
 * exists, it fills the amount, date and indicator fields, taking extra pension, exemption and
 * tax-borne details from IRDX8A. While filling these fields it adds selected amounts into a
 * running others-income figure, which it then combines with salary, bonus and director fees to
 * give the total income. The payload must be an IRASPayLoad at runtime, because every lookup key
 * is read through that cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Data;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Repository;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Utils;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    /// <summary>
    /// Class: Ir8AService
    /// Job: 1. Initialize Employee NOA IR8AR From Database Local - IR8AR
    ///      2. Initialize Employee NOA IR8AR From Database Local - IRDX8A
    /// </summary>
    public class Ir8AService
    {
        // Repository service for accessing IRAS-related data.
        private readonly IIrasRepositoryService _irasRepositoryService;

        // Filter expression for IR8AR records.
        private System.Linq.Expressions.Expression<System.Func<IR8AR, bool>> expression;

        // Filter expression for IR8APARA records.
        private System.Linq.Expressions.Expression<System.Func<IR8APARA, bool>> _expressionIR8APARA;

        // Local model to store IR8A data.
        private IR8AR _ir8ar = new IR8AR();

        // Local model to store IRDX8A data.
        private IRDX8A IRDX8A { get; set; } = null;

        // DTO to hold the final mapped IR8A result.
        private ir8a ir8a = new();

        // Employee details
        private EmployeePersonalParticularDto _EmployeeDto = new();

        // Employee request payload
        private EmployeePersonalPayLoad _PayLoad = new();

        /// <summary>
        /// Local model to store IR8APARA data.
        /// </summary>
        private IR8APARA _IR8APARA;
        /// <summary>
        /// Running sum of the amounts that make up others income. It is reset to zero for each
        /// IR8AR record that is mapped and copied into the result once all parts are added.
        /// </summary>
        private decimal? _OthersIncome;

        // Error messages
        private List<ErrorMessage> _Errors = new();

        /// <summary>
        /// Exposes the service's own error list rather than a copy.
        /// </summary>
        public List<ErrorMessage> Errors => this._Errors;

        /// <summary>
        /// Constructor for initializing Ir8AService with a repository service.
        /// </summary>
        /// <param name="irasRepositoryService">The service responsible for data persistence.</param>
        public Ir8AService(IIrasRepositoryService irasRepositoryService)
        {
            // The dependency is stored first and checked right after, so a null repository stops
            // construction with the parameter's name.
            _irasRepositoryService = irasRepositoryService;
            if (_irasRepositoryService == null)
            {
                throw new ArgumentNullException(nameof(irasRepositoryService));
            }
        }

        /// <summary>
        /// Retrieves the IR8A data for a specific employee and year.
        /// </summary>
        /// <param name="employeeDto">The employee DTO containing personal information.</param>
        /// <param name="payLoad">The payload containing request information (such as employee number, year, etc.).</param>
        /// <returns>The mapped IR8A DTO object.</returns>
        public ir8a GetIR8A(EmployeePersonalPayLoad payLoad, EmployeePersonalParticularDto employeeDto, decimal BenefitInKind, decimal gainsAndProfitsFromSOGS101b, decimal gainsAndProfitsUnderS101g)
        {
            // Both arguments are checked before any lookup and kept in fields, replacing whatever
            // an earlier call left there.
            _EmployeeDto = employeeDto ?? throw new ArgumentNullException(nameof(employeeDto), "Employee DTO cannot be null.");
            _PayLoad = payLoad ?? throw new ArgumentNullException(nameof(payLoad), "Payload cannot be null.");

            ir8a ir8a = new();

            // The parameter profile is keyed by IRAS year. Registration number and company code
            // are filled in only when MCOVERSION is set and are empty strings otherwise, so
            // single-company lookups match on year alone.
            IR8APARA ir8aPara = _irasRepositoryService.RepositoryIR8APARA.GetAsync<IR8APARA>(new IR8APARA
            {
                Year = ((IRASPayLoad)payLoad).IRASYEAR.ToString(),
                CoReg = (payLoad.MCOVERSION ? ((IRASPayLoad)payLoad).RegistrationNumber : ""),
                CompanyCode = (payLoad.MCOVERSION ? payLoad.CompanyCode : "")
            });

            // With MCOVERSION the error also names the registration number, since that was part of
            // the lookup key.
            if (ir8aPara == null && payLoad.MCOVERSION)
            {
                throw new ArgumentNullException("_IR8APARA", string.Format("ir8a - IR8APARA not found for the given year {0} and RCB :{1}", ((IRASPayLoad)payLoad).IRASYEAR, ((IRASPayLoad)payLoad).RegistrationNumber));
            }
            if (ir8aPara == null)
            {
                throw new ArgumentNullException("_IR8APARA", string.Format("ir8a - IR8APARA not found for the given year : {0}", ((IRASPayLoad)payLoad).IRASYEAR));
            }

            if (ir8aPara != null)
            {
                // Both period dates come from the employee's dates measured against the IRAS year.
                // This happens before the IR8AR lookup, so a result with no IR8AR record still
                // carries them.
                ir8a.periodPaymentFromDate = IrasUtils.GetHiredDateDateString(employeeDto.CommencementDate, ((IRASPayLoad)payLoad).IRASYEAR);
                ir8a.periodPaymentToDate = IrasUtils.GetResignationDateString(employeeDto.CessationDate, ((IRASPayLoad)payLoad).IRASYEAR);
            }
            else
            {
                if (string.IsNullOrEmpty(((IRASPayLoad)payLoad).RegistrationNumber))
                {
                    throw new ArgumentException("system is unable to locate the IR8APara profile! RCBNO : " + (((IRASPayLoad)payLoad).RegistrationNumber));
                }
                else
                {
                    throw new ArgumentException(string.Format("system is unable to locate the IR8APara profile! Year : {0}", ((IRASPayLoad)payLoad).IRASYEAR));
                }
            }

            if (_irasRepositoryService != null)
            {
                // The amounts record is matched on UID, employee number, year, document, revision,
                // IR8A type and company code. When nothing is found, the method returns a result
                // holding only the period dates.
                _ir8ar = _irasRepositoryService.RepositoryIR8AR.GetAsync<Ir8aParameter>(new Ir8aParameter
                {
                    UID = ((IRASPayLoad)payLoad)?.UID,
                    EmpNo = payLoad?.EmpNo,
                    IrasYear = ((IRASPayLoad)payLoad)?.IRASYEAR,
                    Document = ((IRASPayLoad)payLoad)?.Document,
                    Revision = ((IRASPayLoad)payLoad)?.Revision,
                    IR8AType = ((IRASPayLoad)payLoad)?.IR8AType,
                    CompanyCode = payLoad?.CompanyCode

                });

                if (_ir8ar != null)
                {
                    _OthersIncome = 0; // sum all the money amount/others

                    // Each raw amount is read through IrasUtils.IncomeValue before use, and the
                    // result is treated as a non-null decimal from then on.
                    decimal transAmt = IrasUtils.IncomeValue(_ir8ar.TransAmt, true);
                    decimal otherAmt = IrasUtils.IncomeValue(_ir8ar.OtherAmt, true);
                    decimal enterAmt = IrasUtils.IncomeValue(_ir8ar.EnterAmt, true);
                    decimal enterAmt_g = IrasUtils.IncomeValue(_ir8ar.GRATUITY_AMT, true);
                    decimal noticePayAmt = IrasUtils.IncomeValue(_ir8ar.NOTICEPAY_AMT, true);
                    decimal compensationAmt = IrasUtils.IncomeValue(_ir8ar.COMPENSATION_AMT, true);
                    decimal exGratiaAmt = IrasUtils.IncomeValue(_ir8ar.EX_GRATIA_AMT, true);
                    decimal othersAmt = IrasUtils.IncomeValue(_ir8ar.OTHERS_AMT, true);
                    
                    // A bonus paid date is reported only when the profile has a declared date and
                    // the bonus is non-zero. Otherwise the field is an empty string.
                    if (ir8aPara.BonusDeclared1998 != null && _ir8ar.Bonus != 0)
                    {
                        ir8a.nonContractualBonusPaidDate = ir8aPara.BonusDeclared1998.Value.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        ir8a.nonContractualBonusPaidDate = "";
                    }

                    ir8a.directorsFeesApprovalDate = "";
                    // The profile's director approval date is a default that the IRDX8A record can
                    // replace further down.
                    if (ir8aPara.DirectorApproval != null && _ir8ar.DirectorFee != 0)
                    {
                        ir8a.directorsFeesApprovalDate = ir8aPara.DirectorApproval.Value.ToString("yyyy-MM-dd");
                    }
                    ir8a.designatedPensionOrProvidentFundName = "";

                    // Detail records use the same key set as the IR8AR lookup. Only the first
                    // match is used.
                    var resultsIRDX8A = _irasRepositoryService.RepositoryIRDX8A.GetsAsync<Ir8aParameter>(new Ir8aParameter
                    {
                        UID = ((IRASPayLoad)payLoad)?.UID,
                        IR8AType = ((IRASPayLoad)payLoad)?.IR8AType,
                        EmpNo = payLoad?.EmpNo,
                        IrasYear = ((IRASPayLoad)payLoad)?.IRASYEAR,
                        Document = ((IRASPayLoad)payLoad)?.Document,
                        Revision = ((IRASPayLoad)payLoad)?.Revision,
                        CompanyCode = payLoad?.CompanyCode,
                    });

                    // When no detail record matches, a newly created IRDX8A stands in, so the
                    // block below still runs.
                    IRDX8A = new IRDX8A();
                    if (resultsIRDX8A.ToList().Count > 0)
                    {
                        IRDX8A = resultsIRDX8A.FirstOrDefault();
                    }

                    if (IRDX8A != null)
                    {
                        if (IRDX8A.DirectorApproval != null && ir8a.directorFees != null && ir8a.directorFees != 0)
                        {
                            ir8a.directorsFeesApprovalDate = IRDX8A.DirectorApproval.Value.ToString("yyyy-MM-dd");
                        }

                        // Truncation drops fractions, so 1234.99 is reported as 1234. The
                        // truncated figure counts toward others income, and the fund name is taken
                        // from Remark only when it is positive.
                        ir8a.pensionRetirementBenefitsAccruedFrom1993 = (decimal)Math.Truncate((IRDX8A.Accrued2 == null ? 0 : IRDX8A.Accrued2.Value));
                        _OthersIncome += ir8a.pensionRetirementBenefitsAccruedFrom1993;
                        if (ir8a.pensionRetirementBenefitsAccruedFrom1993 > 0)
                        {
                            ir8a.designatedPensionOrProvidentFundName = IRDX8A.Remark;
                        }

                        // This contribution is added to others income before the check below.
                        // Setting the reported field to zero for mandatory, uncharged funds
                        // therefore leaves it inside the others-income total.
                        ir8a.employerContributionToPensionOrProvidentFundOutsideSg = (decimal)Math.Truncate((IRDX8A.FundPaidEmployer == null ? 0 : IRDX8A.FundPaidEmployer.Value));
                        _OthersIncome += ir8a.employerContributionToPensionOrProvidentFundOutsideSg;
                        if (ir8a.employerContributionToPensionOrProvidentFundOutsideSg != 0 && IRDX8A.IsMandatory == "T" && IRDX8A.IsCharged == "F")
                        {
                            ir8a.employerContributionToPensionOrProvidentFundOutsideSg = 0;
                        }

                        // Exempt income is reported here but is not added to others income or
                        // total income.
                        ir8a.exemptIncomeOrIncomeSubjectToTaxRemission = (decimal)Math.Truncate((IRDX8A.ExemptIncome == null ? 0 : IRDX8A.ExemptIncome.Value));
                        ir8a.exemptOrRemissionIncomeIndicator = IrasUtils.Trim(IRDX8A.ExemptInd);

                        ir8a.amountOfIncomeForTaxBorneByEmployer = (decimal)Math.Truncate((IRDX8A.IncBorneEr == null ? 0 : IRDX8A.IncBorneEr.Value));
                        ir8a.fixedAmountOfIncomeForTaxBorneByEmployee = (decimal)Math.Truncate((IRDX8A.IncBorneEe == null ? 0 : IRDX8A.IncBorneEe.Value));

                        // The profile gives a default indicator: "T" becomes "F", and "F" becomes
                        // empty.
                        if (IrasUtils.Trim(ir8aPara.IncomeTax) == "F")
                        {
                            ir8a.incomeTaxBorneByEmployerIndicator = "";
                        }
                        else if (IrasUtils.Trim(ir8aPara.IncomeTax) == "T")
                        {
                            ir8a.incomeTaxBorneByEmployerIndicator = "F";
                        }

                        // Any non-zero tax-borne amount makes the detail record's indicator win,
                        // with "N" mapped to empty. For example, a 500 employer-borne amount with
                        // IncomeTax "N" gives "". With both amounts at zero, only an "F" in the
                        // detail record changes the default.
                        if (ir8a.amountOfIncomeForTaxBorneByEmployer != 0 || ir8a.fixedAmountOfIncomeForTaxBorneByEmployee != 0)
                        {
                            ir8a.incomeTaxBorneByEmployerIndicator = IrasUtils.Trim(IRDX8A.IncomeTax);
                            if (IrasUtils.Trim(IRDX8A.IncomeTax) == "N")
                            {
                                ir8a.incomeTaxBorneByEmployerIndicator = "";
                            }
                        }
                        else if (IrasUtils.Trim(IRDX8A.IncomeTax) == "F")
                        {
                            ir8a.incomeTaxBorneByEmployerIndicator = "F";
                        }

                        ir8a.compensationForLossOfOfficeIndicator = IrasUtils.Trim(IRDX8A.RetrenchApproved);

                        // When the IR8AR director fee is non-zero, the detail record's approval
                        // date replaces the one from the profile.
                        if (IRDX8A.DirectorApproval != null && IrasUtils.IncomeValue(_ir8ar.DirectorFee, true) != 0)
                        {
                            ir8a.directorsFeesApprovalDate = IRDX8A.DirectorApproval.Value.ToString("yyyy-MM-dd");
                        }

                        // Only a trimmed "Y" produces a non-empty section 45 indicator. "N" and
                        // any other value leave it empty.
                        ir8a.section45Indicator = string.Empty;
                        if (IrasUtils.Trim(IRDX8A.S45) == "N")
                        {
                            ir8a.section45Indicator = "";
                        }
                        else if (IrasUtils.Trim(IRDX8A.S45) == "Y")
                        {
                            ir8a.section45Indicator = "Y";
                        }
                    }

                    // The sum of the transport, other and enter amounts is reported as allowances
                    // and also counted in others income.
                    decimal total_allowance = transAmt + otherAmt + enterAmt; //employee allowance

                    // Salary, bonus and director fees are kept out of the running sum and are
                    // added on their own in the total below.
                    ir8a.salary = IrasUtils.IncomeValue(_ir8ar.GrossWage, true);
                    ir8a.bonus = IrasUtils.IncomeValue(_ir8ar.Bonus, true);
                    ir8a.directorFees = IrasUtils.IncomeValue(_ir8ar.DirectorFee, true);
                    ir8a.allowances = total_allowance;

                    _OthersIncome += ir8a.allowances;

                    ir8a.grossCommission = IrasUtils.IncomeValue(_ir8ar.CommissionAmt, true);

                    _OthersIncome += ir8a.grossCommission;

                    // Gratuity, notice pay, ex gratia and other payments are grouped in one
                    // field, while the compensation amount is reported on its own as compensation for
                    // loss of office.
                    ir8a.gratuityNoticePayExGratiaPayment = exGratiaAmt + enterAmt_g + noticePayAmt + othersAmt;
                    // The grouped payment counts toward others income.
                    _OthersIncome += ir8a.gratuityNoticePayExGratiaPayment;

                    // Compensation is reported by itself and is not added to others income or
                    // total income.
                    ir8a.compensationForLossOfOffice = compensationAmt;

                    ir8a.excessOrVoluntaryCpfContributionByEmployer = IrasUtils.IncomeValue(_ir8ar.Variance, true);
                    _OthersIncome += ir8a.excessOrVoluntaryCpfContributionByEmployer;

                    ir8a.gainsAndProfitsFromSOGS101b = gainsAndProfitsFromSOGS101b;
                    _OthersIncome += gainsAndProfitsFromSOGS101b;

                    // Gains under S101g are reported without being added to others income, unlike
                    // the SOGS 101b gains above.
                    ir8a.gainsAndProfitsUnderS101g = gainsAndProfitsUnderS101g;
                    ir8a.valueOfBenefitsInKind = BenefitInKind;

                    _OthersIncome += BenefitInKind;
                    // Deductions such as CPF, donations, mosque fund and life insurance are
                    // reported but not summed into any income figure. The second IncomeValue
                    // argument differs for the life insurance amount.
                    ir8a.cpfOrDesignatedFund = IrasUtils.IncomeValue(_ir8ar.CpfEe, false);
                    ir8a.donationsDeductedThroughSalaries = IrasUtils.IncomeValue(_ir8ar.FundAmt, false);

                    ir8a.contributionsToMosqueBuildingFund = IrasUtils.IncomeValue(_ir8ar.OtherFund, false);
                    ir8a.lifeInsurancePremiumThroughSalaries = IrasUtils.IncomeValue(_ir8ar.Lipd, true);

                    ir8a.othersIncome = _OthersIncome;
                    // Example: salary 60000, bonus 5000, no director fee, allowances 1200, grouped
                    // payments 3000 and benefits in kind 800 give others income of 5000 and a
                    // total income of 70000.
                    ir8a.totalIncome = (ir8a.salary) + (ir8a.bonus) + (ir8a.directorFees.Value) + (ir8a.othersIncome.Value);
                }
            }

            // This local result shadows the field of the same name, so each call returns a new
            // object.
            return ir8a;
        }
    }
}

/*
 * Builds one employee's IR8A form for an IRAS year from payroll data. GetIR8A loads the year's
 * IR8APARA parameters, the employee's IR8AR income record and the first IRDX8A detail row through
 * the repository service. It normalises each amount with IrasUtils.IncomeValue and folds most
 * non-salary items into othersIncome and then totalIncome. Per-call state lives in instance fields
 * that GetIR8A sets and that later steps and the _InterestPaidToEmployee property read. After the
 * form is filled, a CPF checksum may compare the declared employee CPF with payroll transactions
 * for the employee and any merged employee numbers, recording a mismatch as an error rather than
 * throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AisApi2.Infrastructure.Logging;
using Enterprise.PayrollApp.Common.Exceptions;
using Enterprise.PayrollApp.Common.Extensions;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Helpers;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;
using Lorrerex.Enterprise.Epayroll.IRAS.Utils;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class Ir8AService
    {
        /// <summary>
        /// Income record for the current GetIR8A call. GetIR8AR replaces it, and the income mapping
        /// reads it.
        /// </summary>
        private IR8AR _ir8ar = new IR8AR();
        private ir8a ir8a = new ir8a();


        private readonly IIrasRepositoryService _irasRepositoryService;
        private readonly IIrasRefundService _IrasRefundService;
        private readonly object _MessageService;
        private Expression<Func<IR8AR, bool>> expression;
        private Expression<Func<IR8APARA, bool>> _expressionIR8APARA;
        /// <summary>
        /// First IRDX8A detail row for the employee, or an empty IRDX8A when none is found. It is
        /// set inside GetIR8A's income block and read again for the CPF adjustment flags at the end
        /// of the call.
        /// </summary>
        private IRDX8A IRDX8A { get; set; }
        /// <summary>
        /// Employee particulars passed to GetIR8A. The checksum decision reads EE_VOLNTRY_FUND from
        /// it.
        /// </summary>
        private EmployeePersonalParticularDto _EmployeeDto = new EmployeePersonalParticularDto();
      

        /// <summary>
        /// Year and company parameters loaded at the start of GetIR8A, which throws before using
        /// them when none match.
        /// </summary>
        private IR8APARA _IR8APARA;
        /// <summary>
        /// Running total that becomes ir8a.othersIncome. It is reset to zero at the start of a call
        /// only when an IR8AR record is found.
        /// </summary>
        private decimal? _OthersIncome;
        private ErrorMessageService<ErrorMessage> _errorMessageService;
        /// <summary>
        /// Payload of the current GetIR8A call, read by _InterestPaidToEmployee and by the
        /// adjustment-record lookup. It must be assigned before either of them runs.
        /// </summary>
        private EmployeePersonalPayLoad _PayLoad = new EmployeePersonalPayLoad();

        /// <summary>
        /// Sums AMT_EE across all P_HTRX transactions matching the payload's UID, employee, year,
        /// document, revision, type and company codes. A null result set gives zero.
        /// ValidateCPFContribution negates this sum before comparing it with the declared amount.
        /// </summary>
        private async Task<decimal> GETCPF(EmployeePersonalPayLoad payLoad)
        {
            IEnumerable<P_HTRX> PHTRXs;
            decimal? result = 0;
            PHTRXs = await _irasRepositoryService.RepositoryPHTRX.GetsAsync(new Ir8aParameter()
            {
                UID = payLoad?.UID,
                EmpNo = payLoad?.EmpNo,
                IrasYear = payLoad?.IRASYEAR,
                Document = payLoad?.Document,
                Revision = payLoad?.Revision,
                IR8AType = payLoad?.IR8AType,
                CompanyCodes = payLoad?.CompanyCodes ?? new List<string>()
            });


            if (PHTRXs != null)
            {
                result = (decimal?)PHTRXs.Sum(x => x.AMT_EE);
            }

            return result ?? decimal.Zero;

        }
        /// <summary>
        /// Looks up merged employee records company by company, skipping null or empty codes. It
        /// returns the first non-null result set as soon as one call yields one, even if that set
        /// is empty, so later company codes are not queried. No codes, or only null results, give
        /// an empty list.
        /// </summary>
        private async Task<List<EmpMerge>> GetMergeEmployee(EmployeePersonalPayLoad payLoad)
        {
            List<EmpMerge> merges = new List<EmpMerge>();

            if (payLoad.CompanyCodes != null && payLoad.CompanyCodes.Any())
            {

                foreach (var code in payLoad.CompanyCodes)
                {
                    if (!string.IsNullOrEmpty(value: code))
                    {
                        var resultmerge = await _irasRepositoryService.RepositoryEmpMerge.GetsAsync
                             (new Ir8aParameter()
                             {
                                 EmpNo = payLoad.EmpNo,
                                 CompanyCode = code,
                                 IrasYear = payLoad.IRASYEAR,
                             });
                        if (resultmerge != null)

                            return resultmerge.ToList();
                    }
                }

            }
            return merges;
        }
        /// <summary>
        /// Runs only for document "O" with IR8A type "C" and a non-null, non-zero declared CPF. It
        /// adds the CPF sum of every merged employee number to the employee's own sum, negates the
        /// total and records error E001 when the total differs from the declared amount. Example:
        /// sums of -400 and -800 give -1200, negated to 1200; a declared 1200 passes, while 1150
        /// adds an error. Nothing is thrown, so the caller still returns its form.
        /// </summary>
        private async Task ValidateCPFContribution(EmployeePersonalPayLoad payLoad, decimal? cpfOrDesignatedFund)
        {

            if (payLoad?.Document == "O" && payLoad.IR8AType == "C")
            {
                if (cpfOrDesignatedFund.HasValue && cpfOrDesignatedFund != 0)
                {


                    decimal? Contributionvalues = 0;

                    var EmpsMerge = await GetMergeEmployee(payLoad);
                    if (EmpsMerge != null && EmpsMerge?.Count > 0)
                    {
                        foreach (var item in EmpsMerge)
                        {


                            // Each merged number (EmpNo2, trimmed) is queried with the original
                            // payload's year, document, revision, type and company codes; only
                            // EmpNo changes.
                            Contributionvalues += await GETCPF(new EmployeePersonalPayLoad()
                            {
                                EmpNo = item.EmpNo2.Alltrim(),
                                CompanyCodes = payLoad.CompanyCodes ?? new List<string>(),
                                Document = payLoad.Document,
                                IR8AType = payLoad.IR8AType,
                                UID = payLoad.UID,
                                IRASYEAR = payLoad.IRASYEAR,
                                Revision = payLoad.Revision

                            });
                        }
                    }
                    Contributionvalues += await GETCPF(new EmployeePersonalPayLoad()
                    {
                        UID = payLoad.UID,
                        EmpNo = payLoad.EmpNo,
                        IRASYEAR = payLoad.IRASYEAR,
                        Document = payLoad.Document,
                        Revision = payLoad.Revision,
                        IR8AType = payLoad.IR8AType,
                        CompanyCodes = payLoad?.CompanyCodes ?? new List<string>()


                    });

                    if (Contributionvalues.HasValue && cpfOrDesignatedFund.HasValue)
                    {
                        // Flips the sign before the exact comparison below, where any difference,
                        // including a rounding one, raises the error.
                        Contributionvalues = Contributionvalues * decimal.MinusOne;

                        if (cpfOrDesignatedFund.HasValue && cpfOrDesignatedFund.Value != Contributionvalues.Value)
                            _errorMessageService.AddError(new ErrorMessage()
                            {
                                Code = "IR8A",
                                Error_Code = "E001",
                                Error_Message = $"Employee # {payLoad?.EmpNo} CheckSum Error!  cpfOrDesignatedFund = {cpfOrDesignatedFund} not equal to payroll CPF$: {Contributionvalues}",
                                Solution = "Contact support for further assistance."
                            });
                    }

                }

            }

        }
        /// <summary>
        /// Interest paid to the employee, fetched from the refund service for the current _PayLoad.
        /// It is zero unless the payload has a positive IRAS year and an employee number. Each read
        /// blocks on the async call through .Result; GetIR8A reads it once, when allowances are
        /// summed.
        /// </summary>
        private decimal _InterestPaidToEmployee
        {
            get
            {
                if (_PayLoad != null && _PayLoad.IRASYEAR > 0 && _PayLoad.EmpNo != null)
                {
                    return _IrasRefundService.GetInterestAmount(_PayLoad).Result;
                }
                else
                {
                    return decimal.Zero;
                }
            }
        }


        public ErrorMessageService<ErrorMessage> MessageService { get; }

        /// <summary>
        /// Requires the repository, refund and message services, and any null one throws
        /// ArgumentNullException. The repository check comes after the assignments, but its throw
        /// still stops construction.
        /// </summary>
        public Ir8AService(IIrasRepositoryService irasRepositoryService, IIrasRefundService IrasRefundService,
            ErrorMessageService<ErrorMessage> messageService)
        {
            if (messageService == null)
            {
                throw new ArgumentNullException(nameof(messageService), "messageService Service cannot be null.");
            }

            if (IrasRefundService == null)
            {
                throw new ArgumentNullException(nameof(IrasRefundService), "refundService Service cannot be null.");
            }

            _errorMessageService = messageService;
            _IrasRefundService = IrasRefundService;
            _irasRepositoryService = irasRepositoryService;

            if (_irasRepositoryService == null)
            {
                throw new ArgumentNullException(nameof(irasRepositoryService));
            }

        }


        /// <summary>
        /// Type "S" returns a fresh record with every amount set to zero, without calling the
        /// repository. Any other type loads the stored record matching the payload. That record may
        /// be null, which makes GetIR8A skip the income mapping.
        /// </summary>
        private async Task<IR8AR> GetIR8AR(EmployeePersonalPayLoad payLoad)
        {

            IR8AR result = new IR8AR();
            if (payLoad?.IR8AType == "S")
            {
                result = new IR8AR()
                {
                    AssetGains = 0,
                    Bonus = 0,
                    CpfEe = 0,
                    DirectorFee = 0,
                    GrossWage = 0,
                    CarBenefit = 0,
                    ClubFee = 0,
                    CommissionAmt = 0,
                    COMPENSATION_AMT = 0,
                    CostOfHome = 0,
                    Education_Expense = 0,
                    EnterAmt = 0,
                    EX_GRATIA_AMT = 0,
                    FreeHoliday = 0,
                    FundAmt = 0,
                    InterestPayment = 0,
                    LifeInsurance = 0,
                    Lipd = 0,
                    GRATUITY_AMT = 0,
                    NonMonetoryAward = 0,
                    NOTICEPAY_AMT = 0,
                    OtherAmt = 0,
                    OtherFund = 0,
                    ValueInKind = 0,
                    OTHERS_AMT = 0,
                    TransAmt = 0,
                    VechicleCost = 0,
                    Variance = 0,
                    PENSIONAMT = 0,

                };
            }
            else
            {
                result = await _irasRepositoryService.RepositoryIR8AR.GetAsync(new Ir8aParameter()
                {
                    UID = payLoad?.UID,
                    EmpNo = payLoad?.EmpNo,
                    IrasYear = payLoad?.IRASYEAR,
                    Document = payLoad?.Document,
                    Revision = payLoad?.Revision,
                    IR8AType = payLoad?.IR8AType,
                    CompanyCodes = payLoad?.CompanyCodes ?? new List<string>()
                });


            }
            return result;
        }


        /// <summary>
        /// Fills an ir8a form for one employee, in a fixed order. _PayLoad and _EmployeeDto are set
        /// first because _InterestPaidToEmployee and the checksum read them. IR8APARA must exist,
        /// or ArgumentNullException is thrown. The income block runs only when an IR8AR record
        /// exists, and the checksum step runs last in every case. Benefits in kind and SOGS 101b
        /// gains feed othersIncome, while gains under S101g are only copied onto the form.
        /// </summary>
        public async Task<ir8a> GetIR8A(EmployeePersonalPayLoad payLoad, EmployeePersonalParticularDto employeeDto,
            decimal BenefitInKind, decimal gainsAndProfitsFromSOGS101b, decimal gainsAndProfitsUnderS101g)
        {
            AppLogger.LogMethodEntry();
            _EmployeeDto = employeeDto ?? throw new ArgumentNullException(nameof(employeeDto), "Employee DTO cannot be null.");
            _PayLoad = payLoad ?? throw new ArgumentNullException(nameof(payLoad), "Payload cannot be null.");


            ir8a ir8a = new ir8a();



            // Parameters are keyed by the year as a string and by the company registration number.
            _IR8APARA = await _irasRepositoryService.RepositoryIR8APARA.GetAsync(new IR8APARA()
            {
                Year = payLoad.IRASYEAR.ToString(),
                CoReg = payLoad.RegistrationNumber
            });
            if (_IR8APARA == null)
            {
                throw new ArgumentNullException(nameof(_IR8APARA), "IR8APARA not found for the given year and CoReg.");
            }

            if (_IR8APARA != null)
            {
                // The period start and end strings come from the commencement and cessation dates,
                // taken relative to the IRAS year through IrasUtils.
                ir8a.periodPaymentFromDate = IrasUtils.GetHiredDateDateString(employeeDto.CommencementDate, payLoad.IRASYEAR);
                ir8a.periodPaymentToDate = IrasUtils.GetResignationDateString(employeeDto.CessationDate, payLoad.IRASYEAR);
            }
            else
            {
                if(string.IsNullOrEmpty(payLoad.RegistrationNumber))
                {
                    throw new ArgumentException("system is unable to locate the IR8APara profile! RCBNO : " + payLoad.RegistrationNumber);
                }
                else
                {
                    throw new ArgumentException($"system is unable to locate the IR8APara profile! Year : {payLoad.IRASYEAR}");
                }
                
            }


            if (_irasRepositoryService != null)
            {
                _ir8ar = await GetIR8AR(payLoad);
                if (_ir8ar != null)
                {
                    // othersIncome starts from the pension amount. The IRDX8A pension and
                    // outside-Singapore fund amounts, allowances, commission, the gratuity group,
                    // excess CPF, SOGS 101b gains and benefits in kind are then added. Salary,
                    // bonus, director fees and compensation for loss of office stay out of it.
                    _OthersIncome = 0;
                    decimal transamt, foodamt, enteramt, GRATUITY_AMT, NOTICEPAY_AMT, COMPENSATION_AMT, EX_GRATIA_AMT, OTHERS_AMT;
                    // Income amounts pass through IncomeValue with true, while CPF, donation and
                    // mosque fund amounts later use false.
                    transamt = IrasUtils.IncomeValue(_ir8ar.TransAmt, true);
                    foodamt = IrasUtils.IncomeValue(_ir8ar.OtherAmt, true);
                    enteramt = IrasUtils.IncomeValue(_ir8ar.EnterAmt, true);
                    GRATUITY_AMT = IrasUtils.IncomeValue(_ir8ar.GRATUITY_AMT, true);
                    NOTICEPAY_AMT = IrasUtils.IncomeValue(_ir8ar.NOTICEPAY_AMT, true);
                    COMPENSATION_AMT = IrasUtils.IncomeValue(_ir8ar.COMPENSATION_AMT, true);
                    EX_GRATIA_AMT = IrasUtils.IncomeValue(_ir8ar.EX_GRATIA_AMT, true);
                    OTHERS_AMT = IrasUtils.IncomeValue(_ir8ar.OTHERS_AMT, true);
                    ir8a.pensionRetirementBenefitsAccruedFrom1993 = IrasUtils.IncomeValue(_ir8ar.PENSIONAMT, true);
                    _OthersIncome = ir8a.pensionRetirementBenefitsAccruedFrom1993;

                    // A bonus date is set only when the year parameters carry a declaration date
                    // and the stored bonus is non-zero. The detail row may override it further
                    // down.
                    if (_IR8APARA.BonusDeclared1998 != null && _ir8ar.Bonus != 0)
                    {
                        ir8a.nonContractualBonusPaidDate = Convert.ToDateTime(_IR8APARA.BonusDeclared1998).ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        ir8a.nonContractualBonusPaidDate = "";
                    }
                    ir8a.directorsFeesApprovalDate = "";
                    // Director approval date from the year parameters. It is later overridden by
                    // the detail row's own date when director fees are non-zero.
                    if (_IR8APARA.DirectorApproval != null && _ir8ar.DirectorFee != 0)
                    {
                        ir8a.directorsFeesApprovalDate = Convert.ToDateTime(_IR8APARA.DirectorApproval).ToString("yyyy-MM-dd");
                    }


                    ir8a.designatedPensionOrProvidentFundName = "";

                    var resultirxd = await _irasRepositoryService.RepositoryIRDX8A.GetsAsync(new Ir8aParameter()
                    {
                        UID = payLoad?.UID,
                        IR8AType = payLoad?.IR8AType,
                        EmpNo = payLoad?.EmpNo,
                        IrasYear = payLoad?.IRASYEAR,
                        Document = payLoad?.Document,
                        Revision = payLoad?.Revision,
                        CompanyCodes = payLoad?.CompanyCodes ?? new List<string>()
                    });
                    // Defaults to an empty row, so the block below still runs with null amounts
                    // counted as zero when no detail row exists.
                    IRDX8A = new IRDX8A();
                    if (resultirxd.ToList().Count > 0)
                    {

                        IRDX8A = resultirxd.FirstOrDefault();
                    }
                    if (IRDX8A != null)
                    {

                        // Accrued pension amounts are truncated toward zero before adding; for
                        // example, 1234.99 becomes 1234.
                        ir8a.pensionRetirementBenefitsAccruedFrom1993 += IRDX8A.Accrued2 == null ? 0 : (decimal)Math.Truncate(IRDX8A.Accrued2 ?? 0);
                        _OthersIncome += IRDX8A.Accrued2 == null ? 0 : (decimal)Math.Truncate(IRDX8A.Accrued2 ?? 0);

                        if (ir8a.pensionRetirementBenefitsAccruedFrom1993 > 0)
                        {
                            // The fund name is filled only once a positive pension amount is
                            // present.
                            ir8a.designatedPensionOrProvidentFundName = IRDX8A.Remark;
                        }
                        ir8a.employerContributionToPensionOrProvidentFundOutsideSg = IRDX8A.FundPaidEmployer == null ? 0 : (decimal)Math.Truncate(IRDX8A.FundPaidEmployer ?? 0);
                        // The outside-Singapore contribution is counted in othersIncome before the
                        // rule below may zero the form field. That rule applies when the
                        // contribution is mandatory but not charged, and othersIncome keeps the
                        // amount either way.
                        _OthersIncome += ir8a.employerContributionToPensionOrProvidentFundOutsideSg ?? 0;

                        if (ir8a.employerContributionToPensionOrProvidentFundOutsideSg != 0)
                        {
                            if (IRDX8A.IsMandatory == "T" && IRDX8A.IsCharged == "F")
                            {
                                ir8a.employerContributionToPensionOrProvidentFundOutsideSg = 0;
                            }
                        }
                        ir8a.exemptIncomeOrIncomeSubjectToTaxRemission = IRDX8A.ExemptIncome == null ? 0 : (decimal)Math.Truncate(IRDX8A.ExemptIncome ?? 0);
                        ir8a.exemptOrRemissionIncomeIndicator = IRDX8A.ExemptInd.Alltrim();
                        ir8a.amountOfIncomeForTaxBorneByEmployer = IRDX8A.IncBorneEr == null ? 0 : (decimal)Math.Truncate(IRDX8A.IncBorneEr ?? 0);
                        ir8a.fixedAmountOfIncomeForTaxBorneByEmployee = IRDX8A.IncBorneEe == null ? 0 : (decimal)Math.Truncate(IRDX8A.IncBorneEe ?? 0);


                        // The indicator starts from the year parameter: "F" maps to an empty
                        // string and "T" maps to "F". When either tax-borne amount is non-zero,
                        // the detail row's IncomeTax replaces it, with "N" shown as empty.
                        // Otherwise a detail value of "F" sets "F". Example: parameter "T", both
                        // amounts zero and detail "N" gives "F".
                        if (_IR8APARA.IncomeTax.Alltrim() == "F")
                        {
                            ir8a.incomeTaxBorneByEmployerIndicator = "";
                        }
                        if (_IR8APARA.IncomeTax.Alltrim() == "T")
                        {
                            ir8a.incomeTaxBorneByEmployerIndicator = "F";
                        }
                        if (ir8a.amountOfIncomeForTaxBorneByEmployer != 0 || ir8a.fixedAmountOfIncomeForTaxBorneByEmployee != 0)
                        {
                            ir8a.incomeTaxBorneByEmployerIndicator = IRDX8A.IncomeTax.Alltrim();
                            if (IRDX8A.IncomeTax.Alltrim()== "N")
                            {
                                ir8a.incomeTaxBorneByEmployerIndicator = "";
                            }
                        }
                        else
                        {
                            if (IRDX8A.IncomeTax.Alltrim() == "F")
                            {
                                ir8a.incomeTaxBorneByEmployerIndicator = "F";
                            }
                        }

                        ir8a.compensationForLossOfOfficeIndicator = IRDX8A.RetrenchApproved.Alltrim();
                        if (IRDX8A.DirectorApproval != null && IrasUtils.IncomeValue(_ir8ar.DirectorFee, true) != 0)
                        {
                            ir8a.directorsFeesApprovalDate = Convert.ToDateTime(IRDX8A.DirectorApproval).ToString("yyyy-MM-dd");
                        }


                        ir8a.section45Indicator = IRDX8A.S45.Alltrim();
                    }
                    // Allowances are transport, OtherAmt (held in foodamt), entertainment and the
                    // refund-service interest.
                    var allowances = transamt + foodamt + enteramt + _InterestPaidToEmployee;




                    ir8a.salary = IrasUtils.IncomeValue(_ir8ar.GrossWage, true);
                    ir8a.bonus = IrasUtils.IncomeValue(_ir8ar.Bonus, true);
                    ir8a.directorFees = IrasUtils.IncomeValue(_ir8ar.DirectorFee, true);

                    // Director fees of zero, or employee IdType "1", make value true for the
                    // section 45 rule below.
                    var value = (ir8a.directorFees == 0 || employeeDto.IdType == "1");

                    // Normalises the section 45 mark. "N" is cleared when value holds, and an
                    // empty mark becomes "N" when it does not. For example, fees of 10000 with
                    // IdType "2" and an empty S45 give "N". Any other mark, including null, is
                    // kept.
                    ir8a.section45Indicator = ir8a.section45Indicator switch
                    {
                        "N" when (value) => "",
                        "" when (!value) => "N",
                        _ => ir8a.section45Indicator,
                    };

                    if (IRDX8A != null)
                    {
                        // Repeats the date overrides using the normalised director fee and bonus
                        // amounts. The detail row's dates therefore win over the year parameters
                        // whenever the row has them.
                        if (IRDX8A.DirectorApproval != null && ir8a.directorFees != null && ir8a.directorFees != 0)
                        {
                            ir8a.directorsFeesApprovalDate = Convert.ToDateTime(IRDX8A.DirectorApproval).ToString("yyyy-MM-dd");
                        }
                        if (IRDX8A.BonusDeclared1998 != null && ir8a.bonus != 0)
                        {
                            ir8a.nonContractualBonusPaidDate = Convert.ToDateTime(IRDX8A.BonusDeclared1998).ToString("yyyy-MM-dd");
                        }

                    }

                    ir8a.allowances = allowances;
                    _OthersIncome += ir8a.allowances ?? 0;
                    ir8a.grossCommission = IrasUtils.IncomeValue(_ir8ar.CommissionAmt, true);
                    _OthersIncome += ir8a.grossCommission ?? 0;
                    // Gratuity, notice pay, ex gratia and other amounts are reported together as
                    // one figure.
                    ir8a.gratuityNoticePayExGratiaPayment = EX_GRATIA_AMT + GRATUITY_AMT + NOTICEPAY_AMT + OTHERS_AMT;
                    _OthersIncome += ir8a.gratuityNoticePayExGratiaPayment ?? 0;
                    ir8a.compensationForLossOfOffice = COMPENSATION_AMT;
                    ir8a.excessOrVoluntaryCpfContributionByEmployer = IrasUtils.IncomeValue(_ir8ar.Variance, true);
                    _OthersIncome += ir8a.excessOrVoluntaryCpfContributionByEmployer ?? 0;
                    ir8a.gainsAndProfitsFromSOGS101b = gainsAndProfitsFromSOGS101b;
                    _OthersIncome += gainsAndProfitsFromSOGS101b;

                    ir8a.gainsAndProfitsUnderS101g = gainsAndProfitsUnderS101g;

                    ir8a.valueOfBenefitsInKind = BenefitInKind;

                    _OthersIncome += BenefitInKind;
                    // Employee CPF is read with the false flag; the checksum later compares this
                    // value with payroll transactions.
                    ir8a.cpfOrDesignatedFund = IrasUtils.IncomeValue(_ir8ar.CpfEe, false);
                    ir8a.donationsDeductedThroughSalaries = IrasUtils.IncomeValue(_ir8ar.FundAmt, false);
                    ir8a.contributionsToMosqueBuildingFund = IrasUtils.IncomeValue(_ir8ar.OtherFund, false);
                    ir8a.lifeInsurancePremiumThroughSalaries = IrasUtils.IncomeValue(_ir8ar.Lipd, true);
                    ir8a.othersIncome = _OthersIncome;
                    // Example: salary 50000, bonus 5000, director fees 0 and othersIncome 3000
                    // give 58000.
                    ir8a.totalIncome = ir8a.salary + ir8a.bonus + ir8a.directorFees.Value + ir8a.othersIncome.Value;

                    // An empty indicator becomes "Y" when a positive compensation amount exists. A
                    // value that came from the detail row is kept.
                    if (ir8a.compensationForLossOfOfficeIndicator.Alltrim() == "")
                    {
                        if (ir8a.compensationForLossOfOffice > 0)
                        {
                            ir8a.compensationForLossOfOfficeIndicator = "Y";
                        }
                    }
                }


            }

            if (_irasRepositoryService != null)
            {
                // Both flags are taken from the detail row only when its EmpCode equals the
                // payload employee number. They are set by IdType "T" and RecordIndicator "T"
                // respectively.
                bool AdjustVolContribution = false;
                bool AdjustExcessVoluntary = false;
                if (IRDX8A != null)
                {
                    if (IRDX8A.EmpCode == payLoad?.EmpNo)
                    {


                        AdjustVolContribution = !string.IsNullOrEmpty(IRDX8A.IdType) && IRDX8A.IdType == "T";
                        AdjustExcessVoluntary = !string.IsNullOrEmpty(IRDX8A.RecordIndicator) && IRDX8A.RecordIndicator == "T";
                    }

                }

                // Asks the aggregate service whether the current payload is an adjustment record.
                // An adjustment record skips the checksum.
                bool adjustmentrecord = await _irasRepositoryService.AggregrateService.IsAdjustmentRecord(_PayLoad);
                bool DB_Fundtest = false;

                // The checksum is considered only when neither flag is set and the employee's
                // voluntary fund value is null or zero. For example, EE_VOLNTRY_FUND null gives
                // true, and 150 gives false.
                if (!AdjustVolContribution && !AdjustExcessVoluntary)
                {
                    if (_EmployeeDto.EE_VOLNTRY_FUND == null)
                    {
                        DB_Fundtest = true;
                    }
                    else
                    {
                        DB_Fundtest = (_EmployeeDto.EE_VOLNTRY_FUND.Value == 0);
                    }

                }
                if (DB_Fundtest)
                {
                    // Requires the excess or voluntary CPF field to be present and exactly zero.
                    // ValidateCPFContribution then applies its own document and type conditions.
                    if (ir8a.excessOrVoluntaryCpfContributionByEmployer != null)
                    {
                        if (ir8a.excessOrVoluntaryCpfContributionByEmployer.Value == 0 && !adjustmentrecord)
                        {
                            // do checksum for cpf
                            await ValidateCPFContribution(_PayLoad, ir8a.cpfOrDesignatedFund);

                        }
                    }
                }


            }



            // The returned form holds default values for every income field when no IR8AR record
            // was found. Checksum mismatches appear only in the error message service.
            return ir8a;



        }


    }
}

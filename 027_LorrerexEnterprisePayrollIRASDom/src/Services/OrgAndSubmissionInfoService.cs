/*
 * Builds the organisation and submission header for an IRAS submission. It combines employer
 * details from the IR8APARA record, software names from configuration, flags from the submission
 * info, and counts and totals over the employees. Call SetConfig before Build, or the software
 * name fields stay null. Build first loads the IR8APARA header and then fills in the per-employee
 * aggregates.
 */
using System;
using System.Linq;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Repository;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Data;
using Lorrerex.DataUtil;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Utils;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    public class OrgAndSubmissionInfoService
    {

        #region Class variables
        private readonly IIrasRepositoryService _irasRepositoryService;
        private System.Linq.Expressions.Expression<Func<IR8APARA, bool>> _expressionIR8APARA;
        private orgAndSubmissionInfo _orgAndSubmissionInfo;
        private string _SoftwareCompanyName;
        private string _SoftwareName;
        private ApexWebApiConfig _apexWebApiConfig;

        #endregion

        /// <summary>
        /// A null config is stored as given and leaves the software names unchanged.
        /// </summary>
        public void SetConfig(ApexWebApiConfig apexWebApiConfig)
        {
            _apexWebApiConfig = apexWebApiConfig;

            if (apexWebApiConfig != null)
            {
                _SoftwareCompanyName = _apexWebApiConfig.SoftwareCompanyName.Alltrim();
                _SoftwareName = _apexWebApiConfig.SoftwareName.Alltrim();         
            }
          
        }
        /// <summary>
        /// When EmployeePersonalParticulars is null, the counts and the income total keep the
        /// defaults of the header returned by GetIR8APARA.
        /// </summary>
        public orgAndSubmissionInfo Build(IrasSubmissionInfo IrasSubmissionInfo, IRASSubmission submission)
        {
            _orgAndSubmissionInfo = GetIR8APARA(IrasSubmissionInfo);

            if (submission.EmployeePersonalParticulars != null)
            {
                var noOfAppd8A = 0;
                var noOfAppd8B = 0;
                // An Appendix 8A counts only when its benefits total is non-zero, while any
                // non-null Appendix 8B counts. With three employees whose 8A benefits are 500, 0
                // and absent, and two of whom have an 8B, the totals are 8A = 1, 8B = 2 and IR8A =
                // 3.
                foreach (var ep in submission.EmployeePersonalParticulars)
                {
                    if (ep.appendix8A != null && ep.appendix8A.totalValueOfBenefitsInKind != 0)
                    {
                        noOfAppd8A = noOfAppd8A + 1;  
                    }
                    if (ep.appendix8B != null)
                    {
                        noOfAppd8B = noOfAppd8B + 1;
                    }
                }
                _orgAndSubmissionInfo.totalNumberOfApp8B = noOfAppd8B;
                _orgAndSubmissionInfo.totalNumberOfApp8A = noOfAppd8A;
                _orgAndSubmissionInfo.totalNumberIR8A = submission.EmployeePersonalParticulars.Count;
                // Sums ir8a.totalIncome across all employees, so every entry must carry an ir8a.
                _orgAndSubmissionInfo.amountTotalIncomeOfIR8A = submission.EmployeePersonalParticulars.Sum(x => x.ir8a.totalIncome);
            }

            return _orgAndSubmissionInfo;
        }

        /// <summary>
        /// Loads the employer parameter row for the income year and copies its contact details into
        /// a new header. It throws ArgumentNullException when no row is found.
        /// </summary>
        private orgAndSubmissionInfo GetIR8APARA(IrasSubmissionInfo payLoad)
        {
            // In MCO mode the lookup also filters on employer tax reference and company code.
            // Otherwise both are passed as empty strings.
            IR8APARA _IR8APARA = _irasRepositoryService.RepositoryIR8APARA.GetAsync(new IR8APARA()
            {
                Year = payLoad.incomeYear.ToString()
            ,
                CoReg = (payLoad.MCOVersion == true) ? payLoad.employerTaxRefNumber : ""
                , CompanyCode = (payLoad.MCOVersion == true) ? payLoad.CompanyCode : ""
            });
            // Both branches throw on a missing record, and the MCO message also names the tax
            // reference.
            if (payLoad.MCOVersion == true)
            {
                if (_IR8APARA == null)
                {
                    throw new ArgumentNullException("_IR8APARA", $"orgAndSubmissionInfo : IR8APARA not found for the given year : {payLoad.incomeYear} and CoReg {payLoad.employerTaxRefNumber}");
                }
            }
            else
            {
                if (_IR8APARA == null)
                {
                    throw new ArgumentNullException("_IR8APARA", $"IR8APARA not found for the given year {payLoad.incomeYear}");
                }
            }
            return new orgAndSubmissionInfo
            {
                 contactNumber = _IR8APARA.TelNo,
                 emailAddress = IrasUtils.Trim(_IR8APARA.EmailAddr),
                 employerTaxRefNumber = IrasUtils.Trim(_IR8APARA.CoReg),
                 authorisedPersonName = IrasUtils.Trim(_IR8APARA.AuthorisedPerson),
                 softwareCompanyName= this._SoftwareCompanyName,    
                 softwareName= this._SoftwareName,
                 bypassWarning = Convert.ToBoolean(payLoad.bypassWarning),
                incomeYear = payLoad.incomeYear,
                submissionType = IrasUtils.Trim(payLoad.submissionType),
                validateOnly = payLoad.validateOnly,
                };

        }

        #region Constructor

        public OrgAndSubmissionInfoService(IIrasRepositoryService irasRepositoryService)
        {
            if (irasRepositoryService == null)
            {
                throw new ArgumentNullException(nameof(irasRepositoryService));
            }

            _irasRepositoryService = irasRepositoryService;

        }
        #endregion
    }
}

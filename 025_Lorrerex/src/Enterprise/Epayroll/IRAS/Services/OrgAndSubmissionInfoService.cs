/*
 * Builds the organisation and submission header for an IRAS submission. Build first loads the
 * IR8APARA row for the income year and employer tax reference, copying its contact details, the
 * configured software names and the submission flags. It then counts Appendix 8A and 8B records
 * and sums IR8A income across the submission's employees. The software names come from SetConfig,
 * so it must be called before Build or they stay null.
 */
using Enterprise.PayrollApp.Common.Extensions;

using System;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Data;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Helpers;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class OrgAndSubmissionInfoService
    {
        private readonly IIrasRepositoryService _irasRepositoryService;
        System.Linq.Expressions.Expression<System.Func<IR8APARA, bool>> _expressionIR8APARA;
        /// <summary>
        /// Overwritten by every Build call and returned from it.
        /// </summary>
        private orgAndSubmissionInfo _orgAndSubmissionInfo = default;
        private string _SoftwareCompanyName;
        private string _SoftwareName;


         ApexWebApiConfig _apexWebApiConfig = default;

         /// <summary>
         /// A null config is stored but leaves any software names from an earlier call in place.
         /// </summary>
         public void SetConfig(ApexWebApiConfig apexWebApiConfig)
         {
             _apexWebApiConfig = apexWebApiConfig;
            if (apexWebApiConfig != null )
            {
                this._SoftwareCompanyName = this._apexWebApiConfig.SoftwareCompanyName.Alltrim();
                this._SoftwareName = this._apexWebApiConfig.SoftwareName.Alltrim();
            }
         }


        public async Task<orgAndSubmissionInfo> Build(IrasSubmissionInfo IrasSubmissionInfo, IRASSubmission submission)
        {

            // Throws ArgumentNullException when no IR8APARA row matches, so no header is built
            // without employer details.
            this._orgAndSubmissionInfo = await GetIR8APARA(IrasSubmissionInfo);
            if ((submission.EmployeePersonalParticulars != null))
            {
                // intB counts Appendix 8A and intA counts Appendix 8B, as the assignments below
                // show.
                int intB = 0;
                int intA = 0;
                foreach (var empItem in submission.EmployeePersonalParticulars)
                {

                    // An Appendix 8A counts only when its benefits-in-kind total is nonzero, while
                    // any non-null Appendix 8B counts. For three employees with 8A totals of 500,
                    // 0 and none, and an 8B on the first only, both counts are one.
                    if (empItem.appendix8A != null && empItem.appendix8A.totalValueOfBenefitsInKind != 0)
                    {
                        intB = intB + 1;
                    }
                    if (empItem.appendix8B != null)
                    {
                        intA = intA + 1;
                    }
                }


                this._orgAndSubmissionInfo.totalNumberOfApp8B = intA;
                this._orgAndSubmissionInfo.totalNumberOfApp8A = intB;
                this._orgAndSubmissionInfo.totalNumberIR8A = submission.EmployeePersonalParticulars.Count;
                // Every employee must carry an ir8a with a totalIncome value; a null totalIncome
                // makes Value throw InvalidOperationException.
                this._orgAndSubmissionInfo.amountTotalIncomeOfIR8A = submission.EmployeePersonalParticulars.Sum(x => (x.ir8a.totalIncome).Value);
            }

            return this._orgAndSubmissionInfo;
        }




        #region "PRIVATE METHODS"


        private async Task<orgAndSubmissionInfo> GetIR8APARA(IrasSubmissionInfo payLoad)
        {

            // Year is matched as a string, so income year 2023 is sent as "2023".
            IR8APARA _IR8APARA = await this._irasRepositoryService.RepositoryIR8APARA
                .GetAsync<IR8APARA>(new IR8APARA() { Year = payLoad.incomeYear.ToString(), CoReg = payLoad.employerTaxRefNumber });

            if (_IR8APARA == null)
            {
                throw new ArgumentNullException("_IR8APARA", "IR8APARA not found for the given year and CoReg.");
            }


            var result = new orgAndSubmissionInfo()
            {
                contactNumber = _IR8APARA.TelNo,
                emailAddress = _IR8APARA.EmailAddr.Alltrim(),
                employerTaxRefNumber = _IR8APARA.CoReg.Alltrim(),
                authorisedPersonName = _IR8APARA.AuthorisedPerson.Alltrim(),
                softwareCompanyName = this._SoftwareCompanyName,
                softwareName = this._SoftwareName,
                bypassWarning = payLoad.bypassWarning,
                incomeYear = payLoad.incomeYear,
                submissionType = payLoad.submissionType.Alltrim(),
                validateOnly = payLoad.validateOnly,

            };
            return result;

        }




        #endregion


        #region "Constructor"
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

/*
 * Builds an ApexWebApiConfig from setup rows read through the IRAS repository service.
 * GetApexWebApiConfig loads IRASApiSetup rows, matches each row's Code to one of several private
 * fields, and copies those fields into a new config together with AccessToken. AccessToken is not
 * read from the setup rows, so the caller must set it before calling for the config to carry a
 * token. The fields stay on the instance between calls, so a code missing from a later read keeps
 * its earlier value.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Data;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Repository;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    public class ApexWebApiConfigService
    {
        /// <summary>
        /// The only setting supplied by the caller; it is copied unchanged into each config this
        /// instance builds.
        /// </summary>
        public string AccessToken { get; set; }
        private IIrasRepositoryService _IrasRepositoryService;
        private string Domain;
        private string Name;
        private string Password;
        private string UserId;
        private string ApexApiId;
        private string IRASAppUrl;
        private string SoftwareCompanyName;
        private string SoftwareName;

        public ApexWebApiConfigService(IIrasRepositoryService repositoryService)
        {
            // Checked here so a missing repository fails at construction, not on the first read.
            if (repositoryService == null)
            {
                throw new ArgumentNullException(nameof(repositoryService));
            }
            _IrasRepositoryService = repositoryService;
        }

        public ApexWebApiConfig GetApexWebApiConfig()
        {
            // The rows are read and walked once per call, with a blank IRASApiSetup passed as the
            // query argument.
            IEnumerable<IRASApiSetup> IRASEnum = _IrasRepositoryService.RepositoryIRASApiSetup.GetsAsync(new IRASApiSetup());

            // Codes that match none of the branches are ignored, and if a code appears more than
            // once the last row read wins.
            foreach (IRASApiSetup loItem in IRASEnum)
            {
                // String == is an ordinal, case-sensitive comparison, so a Code of "apex_url"
                // would not match this branch.
                if (loItem.Code == "APEX_URL")
                {
                    IRASAppUrl = loItem.Parameter;                   
                }
                else if (loItem.Code == "PROD_APEXNAME")
                {
                    SoftwareCompanyName = loItem.Parameter;
                }
                else if (loItem.Code == "PROD_APEXAPP")
                {
                    SoftwareName = loItem.Parameter;
                }
                else if (loItem.Code == "APEX_API")
                {
                    // Becomes APEX_API_ID, which ApexWebApi sends as the x-apex-apikey header and
                    // requires to be non-empty.
                    ApexApiId = loItem.Parameter;                 
                }
                else if (loItem.Code == "PROXY_DOMAIN")
                {
                    // Becomes the proxy address, so leaving PROXY_DOMAIN blank makes ApexWebApi
                    // connect without a proxy.
                    this.Domain = loItem.Parameter;
                }
                else if (loItem.Code == "PROXY_NAME")
                {
                    Name = loItem.Parameter;
                }
                else if (loItem.Code == "PROXY_PASSWORD")
                {
                    Password = loItem.Parameter;
                }
                else if (loItem.Code == "PROXY_USERID")
                {
                    UserId = loItem.Parameter;
                }
            }
            // Return the constructed configuration object
            return new ApexWebApiConfig
            {
                APEX_API_ID = ApexApiId,
                Domain = this.Domain,
                Name = Name,
                Password = Password,
                UserId = UserId,
                AccessToken = AccessToken,
                SoftwareCompanyName = SoftwareCompanyName,
                SoftwareName = SoftwareName,
                IRASURL = IRASAppUrl,
            };
        }
    }
}

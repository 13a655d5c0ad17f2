/*
 * Builds an ApexWebApiConfig from the IRASApiSetup rows read through IIrasRepositoryService,
 * pairing each setting code with its Parameter value. The caller's access token is added to the
 * result.
 */
using Lorrerex.Enterprise.Epayroll.IRAS.Data;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    /// <summary>
    /// Reads the gateway settings from IRASApiSetup (codes as in part 027's service of the same name).
    /// </summary>
    public class ApexWebApiConfigService
    {
        private readonly IIrasRepositoryService _IrasRepositoryService;

        public ApexWebApiConfigService(IIrasRepositoryService repositoryService)
        {
            _IrasRepositoryService = repositoryService ?? throw new ArgumentNullException(nameof(repositoryService));
        }

        public async Task<ApexWebApiConfig> GetApexWebApiConfig(string accessToken)
        {
            // A blank IRASApiSetup is passed as the parameter. The setup rows load once, and every
            // setting below is read from that one list.
            var setup = await _IrasRepositoryService.RepositoryIRASApiSetup.GetsAsync(new IRASApiSetup());
            // When a code appears more than once, the last row in list order wins. A code with no
            // row gives null for that setting.
            string Value(string code) => setup.LastOrDefault(x => x.Code == code)?.Parameter;
            return new ApexWebApiConfig
            {
                APEX_API_ID = Value("APEX_API"),
                Domain = Value("PROXY_DOMAIN"),
                Name = Value("PROXY_NAME"),
                Password = Value("PROXY_PASSWORD"),
                UserId = Value("PROXY_USERID"),
                AccessToken = accessToken,
                SoftwareCompanyName = Value("PROD_APEXNAME"),
                SoftwareName = Value("PROD_APEXAPP"),
                IRASURL = Value("APEX_URL"),
            };
        }
    }
}

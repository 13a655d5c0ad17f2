/*
 * Settings for an external web API and the IRAS endpoint. Every value is fixed at initialization
 * except the two software-identity strings, which stay settable afterwards.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Data;
public class ApexWebApiConfig
{
        public string ApiClientId {get; init; }
        public string ApiClientSecret{get; init; }
        public string APEX_API_ID {get; init; }
        public string AccessToken {get; init; }
        public string Domain {get; init; }
        public string Name {get; init; }
        public string Password {get; init; }
        public string UserId {get; init; }
        public string WebApiURL {get; init; }
        public string IRASURL {get; init; }
        public string SoftwareName { get; set; }
        public string SoftwareCompanyName { get; set; }
}

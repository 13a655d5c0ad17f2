/*
 * A settings object made only of auto-properties with no logic. Every value stays null until a
 * caller assigns it, and nothing here checks, defaults or combines the settings.
 */
namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Data
{
    using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;

    public class ApexWebApiConfig
    {

        public string ApiClientId { get; set; }
        public string ApiClientSecret { get; set; }
        public string APEX_API_ID { get; set; }
        /// <summary>
        /// AccessToken sits on the same instance as the client credentials, so a token obtained
        /// later can be stored alongside them.
        /// </summary>
        public string AccessToken { get; set; }
        public string Domain { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
        public string IRASURL { get; set; }      
        public string SoftwareName { get; set; }
        public string SoftwareCompanyName { get; set; }

    }
}

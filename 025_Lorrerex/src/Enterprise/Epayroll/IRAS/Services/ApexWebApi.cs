/*
 * Posts a JSON payload to the configured IRAS URL and returns the outcome as text plus the HTTP
 * status name. The config object given to the constructor is the only state. All input and
 * configuration checks run before any network call, and a failed check throws. Once the request is
 * sent, transport errors do not throw; they come back as message text. Each call builds its own
 * handler and client, optionally routed through a proxy with credentials.
 */
using Enterprise.PayrollApp.Common.Extensions;
using Microsoft.IdentityModel.Protocols.Configuration;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Lorrerex.Enterprise.Epayroll.IRAS.Data;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{

    public class ApexWebApi
    {
        private readonly ApexWebApiConfig _apexWebApiConfig;

        public ApexWebApi(ApexWebApiConfig apexWebApiConfig)
        {
            if (apexWebApiConfig == null)
            {
                throw new ArgumentNullException(nameof(apexWebApiConfig), "ApexWebApiConfig cannot be null.");
            }
            _apexWebApiConfig = apexWebApiConfig;

        }
        private ApiResponseModel? ApiResponse { get; set; }
        /// <summary>
        /// Status holds the HttpStatusCode name, such as "OK" or "Unauthorized". It stays empty
        /// when the request throws before any response arrives.
        /// </summary>
        public async Task<(string Result, string Status)> CallApexWebApi(string jsonData)
        {
            if (string.IsNullOrEmpty(jsonData))
            {
                throw new ArgumentNullException(nameof(ApexWebApi), "JSON data cannot be null or empty.");
            }

            if (string.IsNullOrEmpty(_apexWebApiConfig.AccessToken))
            {
                throw new ArgumentNullException(nameof(ApexWebApi), "Invalid empty token.");
            }
            string result = string.Empty;

            // Configure HttpClientHandler
            var handler = new HttpClientHandler();

            // This is a process-wide static setting, so it applies beyond this one handler.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            // A proxy is used only when Domain is non-blank. Proxy credentials are attached only
            // when neither UserId nor Password equals the empty string.
            if (_apexWebApiConfig.Domain != null && _apexWebApiConfig.Domain.ToString().Trim() != string.Empty)
            {
                handler.Proxy = new System.Net.WebProxy(_apexWebApiConfig.Domain);
                if (_apexWebApiConfig.UserId != string.Empty && _apexWebApiConfig.Password != string.Empty)
                {
                    handler.Proxy.Credentials = new System.Net.NetworkCredential(_apexWebApiConfig.UserId, _apexWebApiConfig.Password);
                }
            }

            // A missing API ID stops the call here, after the handler is built but before any
            // client or request exists.
            if (string.IsNullOrEmpty(_apexWebApiConfig.APEX_API_ID))
            {
                throw new InvalidConfigurationException("API Client ID, Secret, or APEX API ID is not configured.");
            }

            var client = new HttpClient(handler);

            if (!string.IsNullOrEmpty(_apexWebApiConfig.AccessToken))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _apexWebApiConfig.AccessToken);
            }

            if (!string.IsNullOrEmpty(_apexWebApiConfig.APEX_API_ID))
            {
                client.DefaultRequestHeaders.Add("x-apex-apikey", _apexWebApiConfig.APEX_API_ID);
            }

            var apiUrl = _apexWebApiConfig.IRASURL.Alltrim();
            var request = new StringContent(jsonData, Encoding.UTF8, "application/json");
            string? status = string.Empty;
            try
            {
                var response = await client.PostAsync(apiUrl, request);

                status = response.StatusCode.ToString();

                // On success the body is returned. Otherwise ReasonPhrase is preferred and the
                // body is read only when ReasonPhrase is null, so a 401 with reason "Unauthorized"
                // yields ("Unauthorized", "Unauthorized").
                if (response.IsSuccessStatusCode)
                {
                    result = response.Content.ReadAsStringAsync().Result;

                } else
                    result = response.ReasonPhrase ?? response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception ex)
            {
                // The status keeps whatever was set before the exception, so a failure while
                // reading the body still reports the received status code.
                result = ex.Message;
                if (ex.InnerException != null)
                {
                    result += " Inner Exception : " +  ex.InnerException.Message.ToString();
                }
            }

            return (result,status);

        }

    }
}

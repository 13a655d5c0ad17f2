/*
 * Sends a JSON payload by HTTP POST to the URL held in an ApexWebApiConfig and returns the
 * response body as text. The constructor requires a config, and CallApexWebApi reads it on every
 * call: it checks the payload and the required settings, sets up an optional proxy, adds a bearer
 * token and an x-apex-apikey header, then blocks on the POST. A non-success HTTP status is not
 * treated as an error, so its body is returned like any other.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Data;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    public class ApexWebApi
    {
        private ApiResponseModel ApiResponse { get; set; }
        private readonly ApexWebApiConfig _apexWebApiConfig;

        // Constructor with dependency injection
        public ApexWebApi(ApexWebApiConfig apexWebApiConfig)
        {
            if (apexWebApiConfig == null)
            {
                throw new ArgumentNullException(nameof(apexWebApiConfig), "ApexWebApiConfig cannot be null.");
            }

            _apexWebApiConfig = apexWebApiConfig;
        }

        // Method to call the Apex Web API
        public string CallApexWebApi(string jsonData)
        {
            if (string.IsNullOrEmpty(jsonData))
            {
                throw new ArgumentNullException(nameof(jsonData), "JSON data cannot be null or empty.");
            }

            string strResult = string.Empty;

            // Set up HttpClientHandler with proxy settings
            var proxyHandler = new HttpClientHandler();

            // A proxy is set up only when Domain is non-blank, and Domain is used as the proxy
            // address.
            if (_apexWebApiConfig.Domain != null && _apexWebApiConfig.Domain.ToString().Trim() != String.Empty)
            {
                proxyHandler.Proxy = new System.Net.WebProxy(_apexWebApiConfig.Domain);
                // Proxy credentials are added only when UserId and Password both differ from the
                // empty string.
                if (_apexWebApiConfig.UserId != String.Empty && _apexWebApiConfig.Password != String.Empty)
                {
                    proxyHandler.Proxy.Credentials = new System.Net.NetworkCredential(_apexWebApiConfig.UserId, _apexWebApiConfig.Password);
                }
            }
            // This check runs before any HttpClient is created, so a missing API ID fails without
            // a network call.
            if (string.IsNullOrEmpty(_apexWebApiConfig.APEX_API_ID))
            {
                throw new InvalidOperationException("API Client ID, Secret, or APEX API ID is not configured.");
            }

            

            // A new client and handler are built on every call, so no headers carry over between
            // calls.
            var httpClient = new HttpClient(proxyHandler);

            if (string.IsNullOrEmpty(_apexWebApiConfig.AccessToken))
            {
                throw new InvalidOperationException("Invalid blank Access Token!");
            }

            // The token is sent exactly as configured, with the Bearer scheme.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _apexWebApiConfig.AccessToken);

            // Ensure API key is present
            if (string.IsNullOrEmpty(_apexWebApiConfig.APEX_API_ID))
            {
                throw new InvalidOperationException("Invalid blank APIkey!");
            }

            // Add API key to the request headers
            httpClient.DefaultRequestHeaders.Add("x-apex-apikey", _apexWebApiConfig.APEX_API_ID);

            // Prepare request URI with trimmed base URL
            string strRequestUri = _apexWebApiConfig.IRASURL.Trim();

            // Prepare the request content
            var requestContent = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");

            // Blocking with .Result wraps a failed send in an AggregateException, so the inner
            // exception's message is preferred, with the outer message used when there is none.
            try
            {
                // Make the POST request
                var response = httpClient.PostAsync(strRequestUri, requestContent).Result;

                // Read the response content as string
                strResult = response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception ex)
            {
                // Return the error message as the result
                strResult = ex?.InnerException?.Message ?? ex.Message;
            }

            // Callers get either the response body or an error message in the same string and must
            // tell them apart by content.
            return strResult;
        }
    }
}

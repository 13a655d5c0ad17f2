/*
 * Drives sign-in through the tax authority's API for a given id. Login first registers the id with
 * the gateway, then asks the API for a sign-in address whose callback points back at the gateway
 * and whose state carries the id, and returns that address. GetToken afterwards asks the gateway
 * for the token stored under the same id. The environment string picks test or production
 * credentials and paths, and each request uses the proxy from ProxyModel when it names a domain.
 */
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Net;
using System.Windows.Forms;
using Lorrerex.Iras.Shared.Models;

namespace Corppass_win
{
    public class Corppass : ICorpPass
    {
        private string Enviroment { get; set; }
        private string URL { get; set; }
        private string ClientId { get; set; }
        private string ClientSecret { get; set; }
        private string TaxAgent { get; set; }
        private ProxyModel _proxyDialog;

        public Corppass(string Enviroment, ProxyModel ProxyModel)
        {
            this.Enviroment = Enviroment;
            _proxyDialog = ProxyModel;
        }

        public string Login(string id, string TaxAgent)
        {
            // The stored flag is normalised so that anything but the exact string "true",
            // including null, becomes "false".
            this.TaxAgent = TaxAgent == "true" ? "true" : "false";
            // Register runs before the sign-in request is sent; its response is not read, so Login
            // carries on whether or not it succeeds.
            Register(id);
            // Only "UAT" and "PROD" set the credentials and URL; other values leave them as they
            // were.
            if (Enviroment == "UAT")
            {
                ClientSecret = "YOUR_UAT_CLIENT_SECRET";
                ClientId = "YOUR_UAT_CLIENT_ID";
                // Uri.EscapeDataString turns the callback's ':' and '/' into %3A and %2F so the
                // whole callback travels as one query value; state carries the id.
                URL = CorpPassHelper.Address("IrasSandboxUrl", "https://apisandbox.iras.gov.sg/iras/sb") + "/Authentication/CorpPassAuth?scope=EmpIncomeSub&callback_url=" + Uri.EscapeDataString(CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/Corppass_stg/redirect.aspx") + "&tax_agent=" + TaxAgent + "&state=" + id;
            }
            else if (Enviroment == "PROD")
            {
                ClientSecret = "YOUR_PROD_CLIENT_SECRET";
                ClientId = "YOUR_PROD_CLIENT_ID";
                URL = CorpPassHelper.Address("IrasUrl", "https://apiservices.iras.gov.sg/iras/prod") + "/Authentication/CorpPassAuth?scope=EmpIncomeSub&callback_url=" + Uri.EscapeDataString(CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/Corppass/redirect.aspx") + "&tax_agent=" + TaxAgent + "&state=" + id;
            }

            var client = new RestClient(URL);
            if (!string.IsNullOrEmpty(_proxyDialog.Domain))
            {
                System.Net.IWebProxy proxy = new System.Net.WebProxy(_proxyDialog.Domain);
                if (_proxyDialog.Uid != string.Empty && _proxyDialog.Pwd != string.Empty)
                {
                    proxy.Credentials = new System.Net.NetworkCredential(_proxyDialog.Uid, _proxyDialog.Pwd);
                }
                client.Proxy = proxy;
            }
            var request = new RestRequest(Method.GET);
            request.AddHeader("accept", "application/json");
            // The client id and secret chosen above go in these headers on each sign-in request.
            request.AddHeader("X-IBM-Client-Id", ClientId);
            request.AddHeader("X-IBM-Client-Secret", ClientSecret);
            request.AddHeader("Content-Type", "application/json");

            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                MessageBox.Show(" response.Content " + (response.ErrorException != null ? response.ErrorException.Message : response.Content));
            }

            var RESPONSE = JObject.Parse(response.Content);
            string res = string.Empty;
            JToken output;
            // The sign-in address is read from data.url; if the JSON has no data member the method
            // returns an empty string.
            if (RESPONSE.TryGetValue("data", out output))
            {
                res = output.Value<string>("url");
            }
            return res;
        }

        /// <summary>
        /// Tells the gateway about the id with a GET to register.aspx, on the production path for
        /// "PROD" and the staging path for any other environment.
        /// </summary>
        private void Register(string id)
        {
            var url = "";
            if (Enviroment == "PROD")
            {
                url = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/Corppass/register.aspx?id=" + id;
            }
            else
            {
                url = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/Corppass_stg/register.aspx?id=" + id;
            }
            var client = new RestClient(url);
            if (!string.IsNullOrEmpty(_proxyDialog.Domain))
            {
                System.Net.IWebProxy proxy = new System.Net.WebProxy(_proxyDialog.Domain);
                if (_proxyDialog.Uid != string.Empty && _proxyDialog.Pwd != string.Empty)
                {
                    proxy.Credentials = new System.Net.NetworkCredential(_proxyDialog.Uid, _proxyDialog.Pwd);
                }
                client.Proxy = proxy;
            }
            var request = new RestRequest(Method.GET);

            IRestResponse response = client.Execute(request);
        }


        public string GetToken(string id)
        {
            if (id == null)
            {
                MessageBox.Show("Please Sign in the CorpPass to continue the submission!");
                return string.Empty;
            }
            var url = "";
            // As in Register, any environment other than "PROD" uses the staging path, so both
            // calls for one id reach the same side.
            if (Enviroment == "PROD")
            {
                url = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/Corppass/gettoken.aspx?id=" + id;
            }
            else
            {
                url = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/Corppass_stg/gettoken.aspx?id=" + id;
            }
            var client = new RestClient(url);
            if (!string.IsNullOrEmpty(_proxyDialog.Domain))
            {
                System.Net.IWebProxy proxy = new System.Net.WebProxy(_proxyDialog.Domain);
                if (_proxyDialog.Uid != string.Empty && _proxyDialog.Pwd != string.Empty)
                {
                    proxy.Credentials = new System.Net.NetworkCredential(_proxyDialog.Uid, _proxyDialog.Pwd);
                }
                client.Proxy = proxy;
            }
            var request = new RestRequest(Method.GET);
            IRestResponse response = client.Execute(request);
            // A failed call or empty body shows the sign-in prompt instead of parsing, since
            // parsing empty content would throw.
            if (!response.IsSuccessful || string.IsNullOrEmpty(response.Content))
            {
                MessageBox.Show("Please Sign in the CorpPass to continue the submission!");
                return string.Empty;
            }
            // The gateway answer must be a JSON object whose data member carries token; without
            // data the user is asked to sign in again.
            dynamic data1 = JObject.Parse(response.Content);
            var data = data1.data;
            if (data == null)
            {
                MessageBox.Show("Please Sign in the CorpPass to continue the submission!");
                return string.Empty;
            }
            return data.token;
        }
    }
}

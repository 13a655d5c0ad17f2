/*
 * Builds sign-in and token addresses on a gateway for a given id, choosing the production or test
 * path by the environment string given at construction. Login only returns the address for the
 * user to open. GetToken later fetches the token for the same id through the optional proxy, and
 * shows a sign-in prompt and returns an empty string when no token can be read.
 */
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Windows.Forms;
using Lorrerex.Iras.Shared.Models;

namespace Corppass_win
{
    public class ApexCorppass : ICorpPass
    {
        private string Enviroment { get; set; }
        private string URL { get; set; }
        private string TaxAgent { get; set; }
        private ProxyModel _proxyDialog;
        public ApexCorppass(string Enviroment, ProxyModel ProxyModel)
        {
            this.Enviroment = Enviroment;
            _proxyDialog = ProxyModel;
        }
        public string Login(string Id, string TaxAgent)
        {
            this.TaxAgent = TaxAgent;
            // Only "UAT" and "PROD" set URL; any other environment returns whatever URL held
            // before, which is null on the first call.
            if (Enviroment == "UAT")
            {
                if (TaxAgent == "true")
                {
                    var agent = "Y";
                    // Example: Id "abc" with TaxAgent "true" gives the gateway base plus
                    // /apex/iras.aspx?id=abc&scope=i&agent=Y; only the exact string "true" adds
                    // the agent flag.
                    URL = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/apex/iras.aspx?id=" + Id + "&scope=i&agent=" + agent;
                }
                else
                {
                    URL = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/apex/iras.aspx?id=" + Id + "&scope=i";
                }
            }
            else if (Enviroment == "PROD")
            {
                if (TaxAgent == "true")
                {
                    var agent = "Y";
                    URL = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/apexprd/iras.aspx?id=" + Id + "&scope=i&agent=" + agent;
                }
                else
                {
                    URL = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/apexprd/iras.aspx?id=" + Id + "&scope=i";
                }
            }

            return URL;
        }

        public string GetToken(string id)
        {
            if (id == null)
            {
                MessageBox.Show("Please Sign in the CorpPass to continue the submission!");
                return string.Empty;
            }
            var url = "";
            // Any environment other than "PROD", not just "UAT", reads the token from the test
            // path.
            if (Enviroment == "PROD")
            {
                url = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/apexprd/gettoken.aspx?id=" + id;
            }
            else
            {
                url = CorpPassHelper.Address("CorpPassGatewayUrl", "https://auth-gateway.example") + "/apex/gettoken.aspx?id=" + id;
            }
            var client = new RestClient(url);
            // With no proxy domain the request goes out directly; credentials are attached only
            // when both user and password are non-empty strings.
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
            if (!response.IsSuccessful || string.IsNullOrEmpty(response.Content))
            {
                MessageBox.Show("Please Sign in the CorpPass to continue the submission!");
                return string.Empty;
            }
            // Expects a JSON object whose data member holds token; a response without data is
            // treated like a failed sign-in.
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

/*
 * Sends push messages through a JSON web API named by the PushApiUrl setting, posting one request
 * per recipient employee number. Each request carries an auth token and a description of the
 * current user, both rebuilt from the CredentialToken given to the constructor. The
 * SolutionVersion setting decides the token format. Api performs the HTTP POST and turns web
 * failures into HttpException.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Script.Serialization;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc2.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Misc.Utils
{
    public class PushUtil
    {
        public PushUtil(CredentialToken credential)
        {
            Credential = credential;
        }
        protected CredentialToken Credential { get; set; }

        /// <summary>
        /// Rebuilt on every read, so each request gets a new timestamp and, for version 3, a new
        /// expiry.
        /// </summary>
        protected string AuthToken
        {
            get
            {
                string authToken = "";
                if (ConfigUtil.Key("SolutionVersion") == "3")
                {
                    var keys = ScrambleUtil.GetApiKeys(Credential.Ip);
                    // For version 3 the token comes from AuthTokenUtil, using an API key that
                    // ScrambleUtil.GetApiKeys returns for the caller's IP, and it expires
                    // keys.Item3 minutes from now. Password is always empty. The cast to
                    // Lorrerex.Shared.Tokens.CredentialToken is needed to reach DbType and throws
                    // InvalidCastException if Credential is some other type.
                    AuthTokenUtil authTokenUtilV3 = new AuthTokenUtil()
                    {
                        Company = Credential.Company,
                        LoginId = Credential.LoginId,
                        EmpNo = Credential.EmpNo,
                        EmpName = Credential.EmpName,
                        Password = "",
                        Period = Credential.Period,
                        Cycle = Credential.Cycle,
                        LoginMethod = Credential.LoginMethod,
                        LogDateTime = Credential.LogDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        Ip = Credential.Ip,
                        DbType = ((Lorrerex.Shared.Tokens.CredentialToken)Credential).DbType,
                        SolutioName = Credential.SolutionName,
                        Module = Credential.Module,
                        Role = Credential.Role,
                        Languge = Credential.Language,
                        Mobile = Credential.Mobile,
                        ApiKey = keys.Item1,
                        ExpireDateTime = DateTime.Now.AddMinutes(keys.Item3).ToString("yyyy-MM-dd HH:mm:ss")
                    };
                    authToken = authTokenUtilV3.Get();
                }
                else
                {
                    // Other versions AES-encrypt ten fields joined by "-sp-", in this order:
                    // company, employee number, an always-empty third field, name, role, period,
                    // module, database type, language and the current time. Changing the order
                    // changes the token content.
                    var strFrom = "{0}-sp-{1}-sp-{2}-sp-{3}-sp-{4}-sp-{5}-sp-{6}-sp-{7}-sp-{8}-sp-{9}";
                    authToken = EncryptUtil.AesEncrypt(
                        string.Format(strFrom
                                , Credential.Company
                                , Credential.EmpNo
                                , ""
                                , Credential.EmpName
                                , Credential.Role
                                , Credential.Period
                                , Credential.Module
                                , ((Lorrerex.Shared.Tokens.CredentialToken)Credential).DbType
                                , Credential.Language
                                , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                        )
                    );
                }
                return authToken;

            }
        }

        /// <summary>
        /// User context sent with every request. FlowType is always empty.
        /// </summary>
        protected CurrentRequest Currentrequest
        {
            get
            {
                CurrentRequest result = new CurrentRequest
                {
                    LoginId = Credential.LoginId,
                    EmpNo = Credential.EmpNo,
                    EmpName = Credential.EmpName,
                    Company = Credential.Company,
                    Role = Credential.Role,
                    FlowType = string.Empty,
                    Module = Credential.Module,
                    Location = Credential.Location,
                    Language = Credential.Language
                };

                return result;
            }
        }

        /// <summary>
        /// Removes everything up to and including the first "&lt;/head&gt;", where 7 is the length
        /// of that tag. For example "&lt;head&gt;x&lt;/head&gt;&lt;body&gt;Hi&lt;/body&gt;" keeps
        /// "&lt;body&gt;Hi&lt;/body&gt;". A tag at index 0 is kept, because p must be above 0. If
        /// the body is empty afterwards, the method returns Status -1. Responses are not inspected,
        /// so success returns a default ResultItem, and an Api failure throws out of the loop.
        /// </summary>
        public ResultItem Push(PushMessageItem push)
        {
            var url = ConfigUtil.Key("PushApiUrl");
            if (string.IsNullOrEmpty(url))
                return new ResultItem() { Status = -1 };
            string body = string.Empty;
            if (push == null)
                LogUtil.WriteLog("Push()>>push item is null");
            if (string.IsNullOrEmpty(push.Body))
                LogUtil.WriteLog("Push()>>push.body is null");
            int p = push.Body.IndexOf("</head>");
            if (p > 0)
                body = push.Body.Substring(p + 7).Trim();
            else
                body = push.Body;

            if (string.IsNullOrEmpty(body))
                return new ResultItem() { Status = -1 };
            //send to multilple address
            var result = new ResultItem();
            // To holds recipients separated by ";". For example "A1;B2" sends two requests, and a
            // trailing ";" adds one more request with an empty EmpNo.
            var empNos = push.To.Split(';');
            // The UTF-8 bytes are decoded again as Windows-1252. ASCII text is unchanged, but each
            // non-ASCII character becomes one character per UTF-8 byte; é, for example, becomes
            // two characters.
            var gzipStr = System.Text.Encoding.UTF8.GetBytes(body);
            body = System.Text.Encoding.GetEncoding("Windows-1252").GetString(gzipStr);
            foreach (var no in empNos)
            {
                var p1 = new PushMessageItem()
                {
                    Title = push.Title,
                    Body = body
                };
                var push1 = new PushMessageRequest()
                {
                    AuthToken = AuthToken,
                    Current = Currentrequest,
                    ScreenHeight = 0,
                    ScreenWidth = 0,
                    EmpNo = no,
                    PushMessages = new System.Collections.Generic.List<PushMessageItem>() { p1 }
                };
                var serializer = new JavaScriptSerializer();
                string json = serializer.Serialize(push1); // Serialize
                var response = Api(url, json);
            }
            return result;
        }

        /// <summary>
        /// Posts json with the process's default Windows credentials and returns the response body.
        /// An HTTP error status becomes an HttpException with that code and description. Any other
        /// WebException, such as a timeout or a name-resolution failure, becomes HttpException 500
        /// with the exception's message.
        /// </summary>
        public string Api(string endpoint, string json)
        {
            string result = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    client.UseDefaultCredentials = true;
                    client.Headers.Add("Content-Type:application/json");
                    client.Headers.Add("Accept:application/json");
                    var uri = new Uri(endpoint);
                    var response = client.UploadString(uri, "POST", json);
                    result = response;
                }
                catch (WebException webex)
                {
                    if (webex.Status == WebExceptionStatus.ProtocolError)
                    {
                        var response = (HttpWebResponse)webex.Response;
                        int statusCode = (int)response.StatusCode;
                        string message = response.StatusDescription;

                        throw new HttpException(statusCode, message);
                    }
                    else
                    {
                        throw new HttpException(500, webex.Message);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// JavaScriptSerializer writes these property names into the JSON, so renaming them changes
        /// the wire format.
        /// </summary>
        public class PushMessageRequest : BaseRequest
        {
            public string EmpNo { get; set; }
            public System.Collections.Generic.List<PushMessageItem> PushMessages { get; set; }
        }
        /// <summary>
        /// Fields shared by API requests: token, user context and screen size. Push sends 0 for
        /// both screen dimensions.
        /// </summary>
        public class BaseRequest
        {
            public BaseRequest()
            { }

            public BaseRequest(string authToken)
            {
                this.AuthToken = authToken;
            }

            public string AuthToken { get; set; }

            public CurrentRequest Current { get; set; }

            public int ScreenHeight { get; set; }

            public int ScreenWidth { get; set; }

        }

        /// <summary>
        /// User context that the Currentrequest property copies from the credential.
        /// </summary>
        public class CurrentRequest
        {
            public string LoginId { get; set; }

            public string EmpNo { get; set; }

            public string EmpName { get; set; }

            public string Company { get; set; }

            public string Role { get; set; }

            public string FlowType { get; set; }

            public string Module { get; set; }

            public string Location { get; set; }

            public string Language { get; set; }
        }
    }
}

/*
 * Signs a user in through SAML and forwards them into the solution. With trans=auth the browser is
 * sent to the identity provider. Otherwise the posted SAMLResponse is checked against cert.txt,
 * and the configured attribute becomes Identifier. Page_Load maps Identifier to a user, either by
 * searching employees across a configured company list or by a temp-group lookup in one company.
 * It then passes an encrypted, time-stamped query to Redirect.aspx. Settings are read per company
 * as "<company>-Key", and a failed match is logged to the Location table.
 */
namespace Lorrerex.Solution.Web.Base
{
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI;
    using System;
    using System.IO;
    using Saml;

    using Lorrerex.Data;
    using Lorrerex.Misc.Utils;
    using Lorrerex.Solution.Shared.Entities;
    using Lorrerex.Solution.Shared;
    using Lorrerex.Solution.Shared.Core.Handlers;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Solution.Shared.Params.Querys;
    using Lorrerex.Solution.Shared.Tokens;
    using System.Data;
    using Lorrerex.Misc;
    using Lorrerex.Solution.Shared.Handlers;
    using Lorrerex.Solution.Shared.PayrollMerge;

    public class BaseAdfs : Page
    {

        /// <summary>
        /// Set only by SamlConsume; it stays null when the response is missing or invalid, or lacks
        /// the attribute.
        /// </summary>
        protected string Identifier { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            string company = Request["c"];
            string trans = Request["trans"];
            string actScr = "AdfService";
            string userId = string.Empty;
            // The action name goes to Redirect.aspx as a, and it is recorded as the location of a
            // failed login.
            if (ConfigUtil.Key(company + "-ADFServicePayrollLogin") == "1")
                actScr = "AdfServicePayrollLogin";

            //saml token
            if (trans == "auth")
            {
                // Response.Redirect ends the current response, so SamlConsume is not reached on
                // this path; the provider posts back to this page later.
                SamlAuthenticate(company);
            }
            SamlConsume(company);

            if (string.IsNullOrEmpty(Identifier))
            {
                Response.Write("Invalid Credential");
            }
            else
            {
                if (ConfigUtil.Key(company + "-LoginWithoutSelectCompany") == "1")
                {
                    // Companies are tried in list order, and the first one with a matching
                    // employee wins and replaces the requested company.
                    string[] cList = ConfigUtil.Key(company + "-ADFSCompany").Split(char.Parse(","));
                    foreach (string cm in cList)
                    {
                        CredentialToken credentialToken = new CredentialToken() { Company = cm };
                        EmpParam empParam = new EmpParam();
                        EmpQuerys emp = empParam.Query;
                        emp.EmpNo = Identifier;
                        // Passes the first day of the current month as the termination-date filter
                        // of the employee query.
                        emp.TerminationDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                        DataTable myData = new EmpHandler(credentialToken).Get(empParam);
                        if (myData.Rows.Count > 0)
                        {
                            userId = myData.Rows[0]["EMP_NO"].ToTrim();
                            company = cm;
                            break;
                        }
                    }
                }
                else
                {
                    CredentialToken credentialToken = new CredentialToken();
                    credentialToken.Company = company;
                    // If several rows match, only the first row's USERID is used.
                    DataTable myData = new EPayrollHandler(credentialToken).GetUserByTempGroup(Identifier);
                    if (myData.Rows.Count > 0)
                    {
                        userId = myData.Rows[0]["USERID"].ToTrim();
                    }
                    else
                    {
                        // Both values are HTML-encoded because they come from the request and the
                        // SAML response.
                        Response.Write("Invalid User " + Server.HtmlEncode(Identifier) + " in " + Server.HtmlEncode(company));
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(company))
                {

                    string startModule = ConfigUtil.Key("StartModule");
                    string location = string.Empty;
                    string companyId = company;
                    string year = string.Empty;
                    string empNo = string.Empty;
                    string role = string.Empty;
                    string cCode = string.Empty;
                    string queryParam = Request.QueryString.ToString();

                    // Location is empty, so the query carries a bare "l="; the optional keys below
                    // are added only when non-empty, giving for example
                    // "a=AdfService&m=Main&l=&c=C1&u=U7&t=...".
                    string request = "a=" + actScr + "&m=" + startModule + "&l=" + location + "&c=" + companyId;
                    if (userId != "") request = request + "&u=" + userId;
                    if (role != "") request = request + "&r=" + role;
                    if (cCode != "") request = request + "&cc=" + cCode;
                    if (year != "") request = request + "&x=" + year;
                    if (empNo != "") request = request + "&y=" + empNo;
                    if (ConfigUtil.Key(company + "-ADFServicePayrollLogin") == "1") request = request + "&e=" + Identifier;
                    // Adds a timestamp ten seconds ahead of the current server time, in yyyy-MM-dd
                    // HH:mm:ss, before the whole query is encrypted.
                    request = request + "&t=" + DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss");

                    string redirecturl = "/" + PathUtil.GetSolutionName() + "/Redirect.aspx?" + EncryptUtil.AesEncrypt(request);
                    if (!string.IsNullOrEmpty(ConfigUtil.Key("NewBrowser")) && ConfigUtil.Key("NewBrowser") == "1")
                    {
                        // Two startup scripts run in order: OpenNewBrowser with the redirect URL,
                        // then CloseTab.
                        ClientScript.RegisterStartupScript(this.GetType(), "NewBrowserScript", "<script language=JavaScript>OpenNewBrowser('" + redirecturl + "')</script> ");
                        ClientScript.RegisterStartupScript(GetType(), "CloseWindowScript", "<script language=JavaScript>CloseTab()</script> ");
                    }
                    else
                    {
                        // Server.Transfer runs Redirect.aspx within this request, so the browser's
                        // address does not change.
                        Server.Transfer(redirecturl);
                    }

                }
                //if user doesn't exist, log the failed login in table Location
                else if (!string.IsNullOrEmpty(company))
                {
                    CredentialToken credentialToken = new CredentialToken() { Company = company };
                    LocationEntity locationEntity = new LocationEntity()
                    {
                        LoginId = userId,
                        EmpNo = Identifier,
                        Module = "System",
                        Ip = Request.ServerVariables["REMOTE_ADDR"],
                        Result = "Fail",
                        Action = "Login",
                        Location = actScr,
                        Date = DateTime.Now,
                        Time = DateTime.Now.ToString("HH:mm").ToTime()
                    };
                    // Writes one failed Login row for the System module, with the SAML identifier
                    // as EmpNo and the client address from REMOTE_ADDR.
                    new BaseHandler(credentialToken).Insert<LocationEntity>(locationEntity);
                }
            }

        }

        /// <summary>
        /// SAML authenticate request
        /// </summary>
        public void SamlAuthenticate(string company)
        {
            // Each SAML setting comes from the company-prefixed key when the company and that key
            // are both non-empty, and from the global key otherwise.
            string idpUrl = ConfigUtil.Key("SamlUrl");
            if (!string.IsNullOrEmpty(company) && !string.IsNullOrEmpty(ConfigUtil.Key(company + "-SamlUrl"))) idpUrl = ConfigUtil.Key(company + "-SamlUrl");
            string samlAuthId = ConfigUtil.Key("SamlAuthId");
            if (!string.IsNullOrEmpty(company) && !string.IsNullOrEmpty(ConfigUtil.Key(company + "-SamlAuthId"))) samlAuthId = ConfigUtil.Key(company + "-SamlAuthId");
            string redirectUrl = ConfigUtil.Key("SamlRedirectUrl");
            if (!string.IsNullOrEmpty(company) && !string.IsNullOrEmpty(ConfigUtil.Key(company + "-SamlRedirectUrl"))) redirectUrl = ConfigUtil.Key(company + "-SamlRedirectUrl");
            AuthRequest authReq = new AuthRequest(samlAuthId, redirectUrl);

            string redirect_url = authReq.GetRedirectUrl(idpUrl);
            Response.Redirect(redirect_url);
        }

        /// <summary>
        /// Writes a message and returns false when the token is invalid or the identifier attribute
        /// cannot be read. Page_Load ignores the return value and checks Identifier instead.
        /// </summary>
        public bool SamlConsume(string company)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "cert.txt";

            string certificate = string.Empty;

            try
            {
                // A read failure is only logged, and the response object is then built with an
                // empty certificate string.
                certificate = File.ReadAllText(path);

            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex.Message);
            }
            Saml.Response samlResponse = new Saml.Response(certificate);
            string myResponse = Request.Form["SAMLResponse"];
            string myIdentifier = ConfigUtil.Key("SamlIdentifier");
            // The attribute name passed to GetPersonalNumber follows the same company override
            // rule as the other SAML settings.
            if (!string.IsNullOrEmpty(company) && !string.IsNullOrEmpty(ConfigUtil.Key(company + "-SamlIdentifier"))) myIdentifier = ConfigUtil.Key(company + "-SamlIdentifier");
            samlResponse.LoadXmlFromBase64(myResponse);
            if (!samlResponse.IsValid())
            {
                Response.Write("SignIn token is not valid.");
                return false;
            }
            try
            {
                Identifier = samlResponse.GetPersonalNumber(myIdentifier);
            }
            catch (Exception exc)
            {
                Response.Write("Unauthorised access => " + exc.Message);
                return false;
            }
            return true;
        }

    }
}

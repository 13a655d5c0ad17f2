/*
 * Gathers module, language, company, user and extra parameters, either from plain query keys or,
 * when the whole query string is Base64, from the decoded key set. It rebuilds them into an
 * AES-encrypted query for the solution's Redirect.aspx. Depending on the NewBrowser app setting,
 * it either emits client scripts that open the target in a new browser and close the tab, or
 * transfers to it on the server. All of this happens only on the first request, not on postbacks.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.Utils;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseAdSignIn : Page
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected RequestUtil RequestKeys = new RequestUtil();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                string moduleId = Request["m"];
                string languageId = Request["l"];
                string companyKey = Request["c"];
                string extra = Request["x"];
                string extra2 = Request["y"];
                string employeeIdentity = Request["u"];
                string responsibilityId = Request["r"];
                string pagelock = Request["cc"];

                string qs = Request.QueryString.ToString();
                // A Base64 query string overrides all eight values read from the plain keys above.
                if (EncryptUtil.IsBase64String(qs))
                {
                    this.RequestKeys = RequestKeysUtil.Get(qs);

                    moduleId = this.RequestKeys["m"];
                    languageId = this.RequestKeys["l"];
                    companyKey = this.RequestKeys["c"];
                    extra = this.RequestKeys["x"];
                    extra2 = this.RequestKeys["y"];
                    employeeIdentity = this.RequestKeys["u"];
                    responsibilityId = this.RequestKeys["r"];
                    pagelock = this.RequestKeys["cc"];
                }

                // An empty company falls back to the DefaultCompany setting. Otherwise each -n- is
                // turned back into an ampersand, so A-n-B becomes A&B.
                companyKey = String.IsNullOrEmpty(companyKey) ? ConfigUtil.Key("DefaultCompany") : companyKey.Replace("-n-", "&");
                var data = "m=" + moduleId + "&l=" + languageId + "&c=" + companyKey;
                // These checks compare only against the empty string. A null value from a missing
                // key still passes and appends the key with nothing after the equals sign.
                if (employeeIdentity != "") data += "&u=" + employeeIdentity;
                if (responsibilityId != "") data += "&r=" + responsibilityId;
                if (pagelock != "") data += "&cc=" + pagelock;
                if (extra != "") data += "&x=" + extra;
                if (extra2 != "") data += "&y=" + extra2;
                var url = "/" + PathUtil.GetSolutionName() + "/Redirect.aspx?" + EncryptUtil.AesEncrypt(data);
                // Only a NewBrowser value of exactly 1, after trimming, selects the client script
                // path.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NewBrowser"]) && ConfigurationManager.AppSettings["NewBrowser"].Trim() == "1")
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "NewBrowserScript", "<script language=JavaScript>OpenNewBrowser('" + url + "')</script> ");
                    ClientScript.RegisterStartupScript(this.GetType(), "CloseWindowScript", "<script language=JavaScript>CloseTab()</script> ");
                }
                else
                {
                    // The target runs on the server under the same request, so the browser address
                    // does not change to Redirect.aspx.
                    Server.Transfer(url);
                }
            }
        }
    }
}

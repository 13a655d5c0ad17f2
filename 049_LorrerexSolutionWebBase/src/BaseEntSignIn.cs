/*
 * Sends a first-time visitor on to the solution's SignIn.aspx page in ePayroll mode, carrying any
 * "c" request value along, either by a server redirect or, when the NewBrowser app setting is "1",
 * through startup scripts that call OpenNewBrowser and then CloseTab.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Configuration;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseEntSignIn : Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string source = "/" + PathUtil.GetSolutionName() + "/SignIn.aspx?m=ePayroll";
                // The value is URL-encoded so that characters such as & or = in it cannot split
                // the query string; for example "a&b" is appended as "a%26b".
                if (!string.IsNullOrEmpty(Request["c"]))
                    source = source + "&c=" + HttpUtility.UrlEncode(Request["c"]);

                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NewBrowser"]) && ConfigurationManager.AppSettings["NewBrowser"].ToString().Trim() == "1")
                {
                    // Both registrations use the same type argument but different keys, so both
                    // scripts are emitted.
                    this.Page.ClientScript.RegisterStartupScript(RegisteredScriptType.ClientStartupScript.GetType(), "NewBrowserScript", "<script language=JavaScript>OpenNewBrowser('" + source + "')</script> ");
                    this.Page.ClientScript.RegisterStartupScript(RegisteredScriptType.ClientStartupScript.GetType(), "CloseWindowScript", "<script language=JavaScript>CloseTab()</script> ");
                }
                else
                {
                    Response.Redirect(source);
                }
            }
        }
    }
}

/*
 * Sends visitors on to the login page, either by transferring on the server or by opening it in a
 * new browser window.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.DataUtil;

namespace Lorrerex.eSolution
{
    /// <summary>
    /// This is Login page, which is for login.
    /// </summary>
    public class EntLogin : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Page Load Event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">event argument.</param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Session is cleared on every request, postbacks included, so arriving here logs the
            // user out.
            Session.Clear();

            if (!IsPostBack)
            {
                string url = "/" + PathUtil.GetSolutionName() + "/Login.aspx?eApplication=ePayroll";
                // Any non-empty NewLoginPage setting switches the target to SignIn.aspx.
                if (ConfigurationManager.AppSettings["NewLoginPage"] != null && ConfigurationManager.AppSettings["NewLoginPage"].ToString() != "")
                    url = "/" + PathUtil.GetSolutionName() + "/SignIn.aspx?eApplication=ePayroll";

                if (!string.IsNullOrEmpty(Request["Company"]))
                    url = url + "&Company=" + Request["Company"];

                // With NewBrowser set to "1", the browser opens the URL through OpenNewBrowser and
                // then runs CloseTab. The URL is JavaScript-encoded because it sits inside a
                // quoted script argument.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NewBrowser"]) && ConfigurationManager.AppSettings["NewBrowser"].ToString().Trim() == "1")
                {
                    this.Page.ClientScript.RegisterStartupScript(typeof(RegisteredScriptType), "NewBrowserScript", "<script language=JavaScript>OpenNewBrowser('" + HttpUtility.JavaScriptStringEncode(url) + "')</script> ");
                    this.Page.ClientScript.RegisterStartupScript(typeof(RegisteredScriptType), "CloseWindowScript", "<script language=JavaScript>CloseTab()</script> ");
                }
                else
                {
                    // Server.Transfer runs the target page within this request, so the browser's
                    // address does not change.
                    Server.Transfer(url);
                }
            }
        }
    }
}

/*
 * Shows the details of the last server error together with the URL passed in the url parameter,
 * then clears that error.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution
{
    public class ErrorPage : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Label lblUrl;
        protected System.Web.UI.WebControls.Label lblSource;
        protected System.Web.UI.WebControls.Label lblHelpLink;
        protected System.Web.UI.WebControls.Label lblErrDetail;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                string sUrl = Request["url"];
                InitControl(sUrl);
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
        }

        /// <summary>
        /// Initializes the form, shows the error information.
        /// </summary>
        /// <param name="sUrl">Last visited Url.</param>
        private void InitControl(string sUrl)
        {
            if (!string.IsNullOrEmpty(sUrl))
            {
                // The URL comes from the request, so it is HTML-encoded before it is displayed.
                lblUrl.Text = HttpUtility.HtmlEncode(sUrl);
            }

            Exception er = Server.GetLastError();
            // Only one level is unwrapped. ASP.NET wraps page exceptions in an
            // HttpUnhandledException, and its inner exception holds the actual cause.
            if (er != null && er.InnerException != null)
                er = er.InnerException;

            if (er != null)
            {
                lblMessage.Text = er.Message;
                lblSource.Text = er.Source;
                lblHelpLink.Text = er.HelpLink;
                lblErrDetail.Text = er.StackTrace;
            }

            // Clears the error so ASP.NET does not go on to handle it after this page has shown
            // it.
            Server.ClearError();
        }

        protected void btnSendEmail_Click(object sender, EventArgs e)
        {
        }
    }
}

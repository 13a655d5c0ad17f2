/*
 * Offers a choice between mobile and web sign-in and forwards the caller's query data to the
 * chosen page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Web.m
{
    public partial class Platform : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Keeps the original query string in a hidden field so it is still available on the
            // image-button postbacks.
            hidQs.Value = Request.QueryString.ToString();
        }
        protected void imgMobile_Click(object sender, ImageClickEventArgs e)
        {
            // "-n-" stands in for "&" inside c, so c=x-n-y is forwarded as "c=x&y". When c is
            // absent, the saved query string goes to Redirect.aspx.
            string c = string.IsNullOrEmpty(Request["c"]) ? string.Empty : Request["c"].Replace("-n-", "&");
            if (!string.IsNullOrEmpty(c)) Response.Redirect("~/m/SignIn.aspx?c=" + c);
            else if (!string.IsNullOrEmpty(hidQs.Value)) Response.Redirect("~/Redirect.aspx?" + hidQs.Value);
            else Response.Redirect("~/m/SignIn.aspx");
        }
        protected void imgWeb_Click(object sender, ImageClickEventArgs e)
        {
            string c = string.IsNullOrEmpty(Request["c"]) ? string.Empty : Request["c"].Replace("-n-", "&");
            // The web route adds mobile=1 in every branch that goes to SignIn.aspx.
            if (!string.IsNullOrEmpty(c)) Response.Redirect("~/SignIn.aspx?mobile=1&c=" + c);
            else if (!string.IsNullOrEmpty(hidQs.Value)) Response.Redirect("~/Redirect.aspx?" + hidQs.Value);
            else Response.Redirect("~/SignIn.aspx?mobile=1");
        }
    }
}

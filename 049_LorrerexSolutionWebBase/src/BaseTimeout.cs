/*
 * Backs the session timeout page. The OK button clears the response's cookie collection and
 * redirects to a sign-in page chosen from config keys and the company value.
 */
using System;
using System.Web.UI;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseTimeout : Page
    {

        #region Controls

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.Button btnOk;

        #endregion
        public string SignInPage
        {
            get
            {
                // The company comes from the TimeSolutionCompany cookie, or from the "c" query
                // value when there is no cookie.
                string strCompany = Request.Cookies["TimeSolutionCompany"] != null ? Request.Cookies["TimeSolutionCompany"].Value : Request.QueryString["c"];
                string strCompanyKey = ConfigUtil.Key("MergeLorrerexSolution") == "1" ? "company=" + strCompany : "c=" + strCompany;
                // With MergeLorrerexSolution set to "1" the target is Login.aspx?company=...,
                // otherwise SignIn.aspx?c=....
                string strPage = ConfigUtil.Key("MergeLorrerexSolution") == "1" ? "~/Login.aspx?" + strCompanyKey : "~/SignIn.aspx?" + strCompanyKey;

                // NewSignIn "1" overrides that choice, and a non-empty TimeOutUrl overrides
                // everything.
                if (ConfigUtil.Key("NewSignIn").Equals("1"))
                    strPage = "~/p/SignIn.aspx";

                if (!string.IsNullOrEmpty(ConfigUtil.Key("TimeOutUrl")))
                    strPage = ConfigUtil.Key("TimeOutUrl");

                return strPage;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnOk_OnClick(object sender, EventArgs e)
        {
            string strPage = SignInPage;
            Response.Cookies.Clear();
            Response.Redirect(SignInPage);
        }
    }
}

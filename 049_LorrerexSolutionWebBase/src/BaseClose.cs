/*
 * A close page that copies configuration flags into ViewState-backed properties when it loads.
 * When CloseBrowser is "3" it redirects at once to the sign-in page, keeping any company code from
 * the query string.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public abstract class BaseClose : Page
    {
        #region < Fields & Properties >
        public string ADMenu
        {
            get
            {
                // Each flag defaults to an empty string on first read, so callers never see null.
                if (ViewState["ADMenu"] == null) ViewState["ADMenu"] = "";
                return ViewState["ADMenu"].ToTrim();
            }
            set { ViewState["ADMenu"] = value; }
        }

        public string NewSignIn
        {
            get
            {
                if (ViewState["NewSignIn"] == null) ViewState["NewSignIn"] = "";
                return ViewState["NewSignIn"].ToTrim();
            }
            set { ViewState["NewSignIn"] = value; }
        }

        public string MergeLorrerexSolution
        {
            get
            {
                if (ViewState["MergeLorrerexSolution"] == null) ViewState["MergeLorrerexSolution"] = "";
                return ViewState["MergeLorrerexSolution"].ToTrim();
            }
            set { ViewState["MergeLorrerexSolution"] = value; }
        }

        public string CloseBrowser
        {
            get
            {
                if (ViewState["CloseBrowser"] == null) ViewState["CloseBrowser"] = "";
                return ViewState["CloseBrowser"].ToTrim();
            }
            set { ViewState["CloseBrowser"] = value; }
        }

        public string Params
        {
            get
            {
                var arrParams = new List<string>();

                var compCode = Request.QueryString["c"];
                if (!string.IsNullOrEmpty(compCode)) arrParams.Add("c=" + Request.QueryString["c"]);
                // Only the "c" company code is carried over. For example, c=ABC gives "?c=ABC",
                // and without it the result is just "?".
                var result = "?" + string.Join("&", arrParams);
                return result;
            }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (ConfigUtil.Key("ADMenu") == "1") ADMenu = "1";

            if (ConfigUtil.Key("NewSignIn").Equals("1")) NewSignIn = "1";

            if (ConfigUtil.Key("MergeLorrerexSolution") == "1") MergeLorrerexSolution = "1";

            if (!string.IsNullOrEmpty(ConfigUtil.Key("CloseBrowser"))) CloseBrowser = ConfigUtil.Key("CloseBrowser");

            // Mode "3" redirects to sign-in. NewSignIn "1" selects the page under the "p" folder.
            if (CloseBrowser == "3")
            {
                if (ConfigUtil.Key("NewSignIn").Equals("1"))
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/p/SignIn.aspx" + Params);
                else
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/SignIn.aspx" + Params);
            }
        }
    }
}

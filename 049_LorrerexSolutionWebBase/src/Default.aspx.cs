/*
 * On a request with no query string, issues a fresh random cookie name and redirects to
 * DefaultPage.aspx with that name as the whole query string. After that, the query string serves
 * as the key to that cookie. Property s reads the cookie's "s" value and k returns the key itself.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public partial class Default : System.Web.UI.Page
    {
        public string s
        {
            get
            {
                // The entire raw query string is used as the cookie name, matching the bare GUID
                // that Page_Load put after the question mark.
                string strUrl = Request.QueryString.ToString();
                var cookie = Request.Cookies[strUrl];
                if (cookie == null)
                    return string.Empty;
                else
                    return string.IsNullOrEmpty(cookie["s"]) ? "" : cookie["s"];
            }
        }
        public string k
        {
            get { return Request.QueryString.ToString(); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Request.QueryString.ToString()))
            {
                // Removing the dashes leaves 32 hex characters, which form both the cookie name
                // and the query string.
                var cook = Guid.NewGuid().ToString().Replace("-", "");
                Response.Cookies.Add(new HttpCookie(cook));
                Response.Redirect(string.Format("DefaultPage.aspx?{0}", cook));
            }
        }
    }
}

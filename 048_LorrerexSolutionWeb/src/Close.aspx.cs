/*
 * Copies the ADMenu and CloseBrowser settings into hidden fields, and when CloseBrowser is "3"
 * redirects to the solution's Login.aspx, passing on the company request value via Params.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;

using Lorrerex.Solution.Web.Core.Utils;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web
{
    public partial class Close : System.Web.UI.Page
    {
        public string Params
        {
            get
            {
                List<string> list = new List<string>();
                // Only company is passed on: company=7 gives "?company=7", and with no company the
                // result is just "?".
                if (!String.IsNullOrEmpty(Request["company"])) list.Add("company=" + Request["company"]);

                String strParameter = ("?" + String.Join("&", list));

                return strParameter;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (ConfigUtil.Key("ADMenu") == "1") hidADMenu.Value = "1";

            // If the setting is empty, hidCloseBrowser is left as it was, so the check below sees
            // its existing value.
            if (!String.IsNullOrEmpty(ConfigUtil.Key("CloseBrowser"))) hidCloseBrowser.Value = ConfigurationManager.AppSettings["CloseBrowser"];

            if (hidCloseBrowser.Value == "3") // Redireciona para o login do próprio sistema
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/Login.aspx" + Params);
            }
        }
    }
}

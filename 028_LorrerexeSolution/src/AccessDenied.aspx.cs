/*
 * Picks the access-denied text shown in lblMsg from LoginSession.EApplication. An exact "eRecruit"
 * match gets a fixed supervisor message. A case-insensitive "eCasualLabor" match gets the
 * AccessDeniedMsg token value from eCasualLaborUtil. Any other application gets the default
 * message about clearing the imitation mode.
 */
using Lorrerex.eSolution.Class;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution
{
    public partial class AccessDenied : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (LoginSession.EApplication == "eRecruit")
            {
                lblMsg.Text = "Permission denied. Please inform your supervisor to get access eRecruit.";
                return;
            }

            if (LoginSession.EApplication.Equals("eCasualLabor", StringComparison.CurrentCultureIgnoreCase))
            {
                string message = eCasualLaborUtil.GetTokenValue("AccessDeniedMsg");
                lblMsg.Text = message;
                return;
            }

            lblMsg.Text = "Access denined! please clear off the imitation mode before switch to another application. ";
        }
    }
}

/*
 * Dashboard page that, on each load, hides the master page's "smb" control when both exist, then
 * loads the module's control.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseDashboard2 : BaseDashboardPage
    {
		protected Label lblTitle;
        protected BaseUiDialog udHide;

		protected void Page_Load(object sender, EventArgs e)
		{
            this.InitControls();
        }

        private void InitControls()
        {
            if (this.Master != null)
            {
                Control ControlToHide = this.Master.FindControl("smb");
                if (ControlToHide != null)
                {
                    ControlToHide.Visible = false;
                }
            }

            // This runs whether or not a master page is present.
            this.LoadModuleControl();
        }
    }
}

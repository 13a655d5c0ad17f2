/*
 * Hides the master page's smb control, when present, then loads box dashboard data through the
 * base page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseLoadBoxDashboard : BaseLoadBoxDashboardPage
    {

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            LoadBoxDashboardData();
        }
        #endregion

        #region Functions
        /// <summary>
        /// The null checks let the page run without a master page or without that control.
        /// </summary>
        private void InitControls()
        {
            if (this.Master != null)
            {
                Control c = this.Master.FindControl("smb");
                if (c != null)
                {
                    c.Visible = false;
                }
            }
        }
        #endregion
    }
}

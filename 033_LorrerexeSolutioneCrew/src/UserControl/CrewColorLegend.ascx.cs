/*
 * Binds the dtlLegend list to the status table from Core.BasePage.GetStatusTable, which maps each
 * colour to what it means, on the first load only. Postbacks do not rebind it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.eCrew.UserControl
{
    /// <summary>
    /// 顯示顏色及代表意義.
    /// </summary>
    public partial class CrewColorLegend : System.Web.UI.UserControl
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                dtlLegend.DataSource = Core.BasePage.GetStatusTable();
                dtlLegend.DataBind();
            }
        }
    }
}

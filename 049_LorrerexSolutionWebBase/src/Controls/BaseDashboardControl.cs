/*
 * Renders DashboardItems as a table just before the control renders. Each non-null item gives a
 * header row with its HTML-encoded RoleText, one row per non-null content entry, and an empty
 * spacer row. Content is inserted as raw markup, not encoded. The table goes into a child
 * HtmlGenericControl with ID preRender when one exists, otherwise straight into the response
 * through Response.Write. A null or empty item list renders nothing.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text;
using Lorrerex.Shared;
using Lorrerex.Web.Controls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Base.Controls
{
    public class BaseDashboardControl : BaseControl
    {
        /// <summary>
        /// Gets or sets the Dashboard items.
        /// </summary>
        /// <value>Dashboard items.</value>
        public DashboardItem[] DashboardItems { get; set; }

        /// <summary>
        /// Called before rendering.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            //Load Dashboard
            if (this.DashboardItems != null && this.DashboardItems.Any())
            {
                var output = new StringBuilder();
                output.Append("<table class='grid-stack-item-content-table free-bs'>");

                foreach (DashboardItem itm in this.DashboardItems)
                {
                    if (itm != null)
                    {
                        output.Append("<tr><th>" + HttpUtility.HtmlEncode(itm.RoleText) + "</th></tr>");
                        if (itm.DashboardItemContent != null && itm.DashboardItemContent.Any())
                        {
                            foreach (DashboardItemContent content in itm.DashboardItemContent)
                            {
                                if (content != null)
                                {
                                    output.Append("<tr><td>" + content.Content + "</td></tr>");
                                }
                            }
                        }
                        output.Append("<tr><td> </td></tr>");
                    }

                }
                output.Append("</table>");
                // The cast requires preRender to be an HtmlGenericControl, such as a div marked
                // runat=server.
                var ctrl = FindControl("preRender");
                if (ctrl != null)
                {
                    ((HtmlGenericControl)ctrl).InnerHtml = output.ToString();
                }
                else
                {
                    // Response.Write during PreRender emits the table ahead of the page's rendered
                    // markup, not at this control's position.
                    Response.Write(output.ToString());
                }
            }
           
            base.OnPreRender(e);
        }

    }
}

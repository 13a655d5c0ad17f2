/*
 * Fills the legend panel with one box per description found for the claim code in the parent's
 * lblClaimCode label, or a single N/A box when there are none. The panel is cleared and rebuilt on
 * every load, postbacks included. When the parent has no such label, nothing is queried and only
 * the header is set.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public partial class ucInfoLegend : UserControlBasePage
    {
        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            lblHeader.Text = EClaimSession.ShowInfoLegendDesc;
            pnlLegend.Controls.Clear();

            // Searches the naming container that hosts this control, not the whole page.
            Label lblClaimCode = this.NamingContainer.FindControl("lblClaimCode") as Label;
            if (lblClaimCode != null)
            {
                OpenDB();
                ClmMiscHelperAdapter adp = new ClmMiscHelperAdapter();
                DataTable dt = adp.GetLegend(ref DbConn, lblClaimCode.Text);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each description is HTML-encoded, so characters such as < display as
                        // text instead of becoming markup.
                        string sHtml = @"
                        <div class='div_guide_data'>
                            <div>
                               " + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["DESC"].ToString().Trim()) + @"
                            </div>
                        </div>
                    ";

                        pnlLegend.Controls.Add(new LiteralControl(sHtml));
                    }
                }
                else
                {
                    string sHtml = @"
                        <div class='div_guide_data'>
                            <div>
                               N/A
                            </div>
                        </div>
                    ";
                    pnlLegend.Controls.Add(new LiteralControl(sHtml));
                }
                CloseDB();
            }
        }

        #endregion
    }
}

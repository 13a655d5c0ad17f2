/*
 * Renders the claim legend. On every request it empties pnlLegend and adds one literal block of
 * nested divs for each legend row returned for an empty filter argument.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public class ucCyvemexLegend : UserControlBasePage
    {
        protected Panel pnlLegend;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Clearing first drops any children declared in markup. The blocks are rebuilt on each
            // request because dynamically added controls are not restored on postback.
            pnlLegend.Controls.Clear();

            OpenDB();
            
            DataTable dtLegend = new ClmMiscHelperAdapter().GetLegend(ref DbConn, "");
            // When no legend rows come back, the panel stays empty.
            if (dtLegend.Rows .Count > 0)
            {
                for (int k = 0; k < dtLegend.Rows.Count; k++)
                {
                    // The DESC text is HTML-encoded before it is placed into the markup.
                    String sDesc = @"
                        <div class='div_guide_data'>
                            <div>
                               "+

                                          HttpUtility.HtmlEncode(dtLegend.Rows[k]["DESC"].ToString().Trim())

                    +@"
                            </div>
                        </div>
                    ";
                    pnlLegend.Controls.Add(new LiteralControl(sDesc));
                }
            }
            CloseDB();
        }
    }
}

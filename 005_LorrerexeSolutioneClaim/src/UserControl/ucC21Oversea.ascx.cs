/*
 * Fills txtLessAdv from the stored claim before rendering. The transaction number comes from the
 * page's lblTransNo label, and CURRENCY4 of the first returned row becomes the text.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.UserControl
{
    public class ucC21Oversea : UserControlBasePage
    {
        protected Label lblLessAdv;
        protected TextBox txtLessAdv;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Runs on every request, postbacks included, so the stored value replaces any typed
            // text whenever a claim row is found. Without the label nothing changes.
            Label lblTransNo = ((Page)this.NamingContainer).FindControl("lblTransNo") as Label;
            if (lblTransNo != null)
            {
                var adapter = new ClaimCardAdapter();
                ClaimCardAdapter.Parameter parameter = new ClaimCardAdapter.Parameter();
                parameter.Query.IsTravelRequest = false;
                parameter.Query.TransNo = lblTransNo.Text.Trim();
                OpenDB();
                DataTable dt = adapter.GetClaimData(ref DbConn, parameter);
                CloseDB();
                if (dt != null && dt.Rows.Count > 0)
                {
                    txtLessAdv.Text = dt.Rows[0]["CURRENCY4"].ToString().Trim();
                }
            }
        }
    }
}

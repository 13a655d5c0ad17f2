/*
 * Shows the estimated cost of the current claim as a read-only currency field. The first load
 * hides the currency symbol and disables the editor, and every pre-render reloads the stored
 * value.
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
    public class ucCalvovelTravel : UserControlBasePage
    {
        protected Lorrerex.eSolution.Controls.WebCurrencyEdit wceEstimateCost;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                wceEstimateCost.NumberFormat.CurrencySymbol = "";
                wceEstimateCost.Enabled = false;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The transaction number comes from the page's lblTransNo label. When it is found,
            // CURRENCY2 of the first claim row replaces the editor text, so postbacks also show
            // the stored value.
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
                if (dt.Rows.Count > 0)
                {
                    wceEstimateCost.Text = dt.Rows[0]["CURRENCY2"].ToString().Trim();
                }
            }
        }
    }
}

/*
 * Shows the country and cost centre of the current claim in disabled inputs. The first load binds
 * the country list and locks both controls, and each pre-render selects the stored country and
 * copies the stored cost centre. TsGridHelper.CheckRequiredField later looks up these ddlCountry
 * and txtCostCentre controls by ID.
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
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim
{
    public class ucCyvemexOversea : UserControlBasePage
    {
        protected DropDownList ddlCountry;
        protected TextBox txtCostCentre;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OpenDB();

                //for Country

                DropDownListDataManager dropDownListDataManager = new DropDownListDataManager();
                DataView dv =
                    dropDownListDataManager.GetDropDownListCat(ref DbConn, "CTY", string.Empty);
                // Binds the view's whole underlying table, passed through TrimDt, rather than the
                // view itself, so any filter or sort on the view does not apply.
                ddlCountry.DataSource = dv.Table.TrimDt();
                ddlCountry.DataBind();
                // The blank item at index 0 is what a SelectedIndex below 1 treats as no
                // selection.
                ddlCountry.Items.Insert(0, new ListItem("", ""));

                ddlCountry.Enabled = false;
                txtCostCentre.Enabled = false;

                CloseDB();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Runs on every request, so the selection and the text always reflect the stored claim
            // for lblTransNo rather than posted values.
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
                    // Shows the blank item if the stored country code is not in the list.
                    string countryCode = dt.Rows[0]["COUNTRY_CODE"].ToString().Trim();
                    if (ddlCountry.Items.FindByValue(countryCode) != null)
                        ddlCountry.SelectedValue = countryCode;
                    else
                        ddlCountry.ClearSelection();
                    txtCostCentre.Text = dt.Rows[0]["COST_CENTRE"].ToString().Trim();
                }
            }
        }
    }
}

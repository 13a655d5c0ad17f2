/*
 * Lists GL company mappings in a grid and lets the user change the claim map code of each row; it
 * offers no add or delete. Rows come from GlCompanyMappingAdapter for category "COM". Each grid
 * event opens the connection, works through the adapter, rebinds through BindData and closes it
 * again, and Page_Unload closes it once more at the end of every request. Map codes are shown by
 * the key of a pair in eClaimResources.GetRennefenMapCode, while the row stores that pair's value.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Core.DataObject;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using System.Data;
using Infragistics.WebUI.WebDataInput;

namespace Lorrerex.eSolution.eClaim.Modules.RENNEFEN
{
    public class GlCompanyMappingSetup : FrontEndBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivTop;
        protected GridView gvCompany;

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            if (!IsPostBack)
            {
                OpenDB();
                BindData();
                CloseDB();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Reads the company rows for category "COM" over DbConn, which the caller must already
        /// have opened; a null or empty result binds null and the grid shows its empty state.
        /// </summary>
        private void BindData()
        {
            var adapter = new GlCompanyMappingAdapter();
            var param = new GlCompanyMappingAdapter.Parameter
            {
                Query = {
                    Category = "COM"
                }
            };

            DataTable dt = adapter.GetGlCompany(ref DbConn, param);

            gvCompany.DataSource = dt != null && dt.Rows.Count > 0 ? Helper.TrimDt(dt) : null;
            gvCompany.DataBind();
        }

        protected void gvCompany_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The cast expects the edit link button as the first control of the first cell.
                var lbEdit = (LinkButton)e.Row.Cells[0].Controls[0];

                // While a row is being edited, only that row keeps its edit button.
                if (gvCompany.EditIndex > -1)
                {
                    lbEdit.Visible = gvCompany.EditIndex == e.Row.RowIndex;
                }

                var drv = (DataRowView)e.Row.DataItem;
                if (drv != null)
                {
                    //Map Control
                    var lblMapCode = (Label)e.Row.FindControl("lblMapCode");
                    // Reverse lookup: the stored MAPCLAIM value is matched against the pairs'
                    // values and the matching key is shown; a blank MAPCLAIM leaves the label as
                    // it is.
                    if (lblMapCode != null && !string.IsNullOrEmpty(drv["MAPCLAIM"].ToString().Trim()))
                    {
                        lblMapCode.Text = eClaimResources.GetRennefenMapCode.FirstOrDefault(o => o.Value == drv["MAPCLAIM"].ToString().Trim()).Key;
                    }

                    var ddlMapCode = (DropDownList)e.Row.FindControl("ddlMapCode");
                    if (ddlMapCode != null)
                    {
                        OpenDB();

                        // The blank first entry lets the user clear the mapping; each later entry
                        // shows a key and stores its value.
                        ddlMapCode.Items.Add(new ListItem("", ""));
                        foreach (var item in eClaimResources.GetRennefenMapCode)
                        {
                            ddlMapCode.Items.Add(new ListItem(item.Key, item.Value));
                        }

                        CloseDB();

                        // Index 0 selects the blank entry before SelectByValue is asked to pick
                        // the stored MAPCLAIM code.
                        ddlMapCode.SelectedIndex = 0;
                        Lorrerex.eSolution.Class.ControlUtil.SelectByValue(ddlMapCode, drv["MAPCLAIM"].ToString().Trim());
                    }
                }
            }
        }

        protected void gvCompany_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The grid's first data key holds the record id.
            int id = gvCompany.DataKeys[e.RowIndex].Values[0].ToInt();
            GridViewRow row = gvCompany.Rows[e.RowIndex];

            OpenDB();
            var adapter = new GlCompanyMappingAdapter();
            // Only the id and map code are sent, so saving touches nothing else on the row; the
            // blank entry sends an empty map code.
            var item = new GlCompanyMappingItem
            {
                Id = id,
                sMapCode = ((DropDownList)row.FindControl("ddlMapCode")).SelectedValue.Trim()
            };

            // Only rows with a positive id are updated; a failed update shows the adapter's
            // ErrMsg, closes the connection and leaves the row in edit mode.
            if (id > 0)
            {
                if (!adapter.UpdateGlCompany(ref DbConn, item))
                {
                    MsgBox.MsgPrompt(this.Page, adapter.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            gvCompany.EditIndex = -1;
            BindData();

            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            CloseDB();
        }

        protected void gvCompany_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex before BindData renders that row with its edit template, which
            // holds the dropdown filled in RowDataBound.
            gvCompany.EditIndex = e.NewEditIndex;

            OpenDB();

            BindData();

            CloseDB();
        }

        protected void gvCompany_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Nothing is read from the row, so cancelling discards the choice made in the
            // dropdown.
            gvCompany.EditIndex = -1;

            OpenDB();

            BindData();

            CloseDB();
        }
    }
}

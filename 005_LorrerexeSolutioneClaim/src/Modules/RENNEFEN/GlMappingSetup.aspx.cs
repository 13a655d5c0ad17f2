/*
 * Lists GL account mappings of category "PSS" in an editable grid where the user can add, edit,
 * save and delete rows. Each row ties a code and an account range, from txtFrom to txtTo, to a
 * claim map code and a field, both picked from lists of pairs in eClaimResources. Every grid event
 * opens the connection, works through GlCompanyMappingAdapter, clears the edit row, rebinds
 * through BindData and closes the connection; Page_Unload closes it once more at the end of each
 * request. New rows are inserted with default values and then filled in by editing.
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
    public class GlMappingSetup : FrontEndBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivTop;
        protected GridView gvMapping;
        protected TSButton btnAddRow;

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
        /// Reads the mapping rows for category "PSS" through the same adapter as the company page;
        /// DbConn must already be open, and a null or empty result binds null so the grid shows its
        /// empty state.
        /// </summary>
        private void BindData()
        {
            var adapter = new GlCompanyMappingAdapter();
            var param = new GlCompanyMappingAdapter.Parameter
            {
                Query = {
                    Category = "PSS"
                }
            };

            DataTable dt = adapter.GetGlMapping(ref DbConn, param);

            gvMapping.DataSource = dt != null && dt.Rows.Count > 0 ? Helper.TrimDt(dt) : null;
            gvMapping.DataBind();
        }

        protected void gvMapping_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                // The casts expect the edit and delete link buttons as the first controls of the
                // first two cells; another column order throws here.
                var lbEdit = (LinkButton)e.Row.Cells[0].Controls[0];
                var lbDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                // With a row in edit mode, only that row shows its buttons; otherwise each delete
                // button gets a browser confirm, and refusing it cancels the postback.
                if (gvMapping.EditIndex > -1)
                {
                    lbEdit.Visible = gvMapping.EditIndex == e.Row.RowIndex;
                    lbDelete.Visible = gvMapping.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    lbDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                var drv = (DataRowView)e.Row.DataItem;
                if (drv != null)
                {
                    //Map Control
                    var lblMapCode = (Label)e.Row.FindControl("lblMapCode");
                    // Reverse lookup: the stored MAPCLAIM value is matched against the pairs'
                    // values and the key is shown; a blank value leaves the label untouched.
                    if (lblMapCode != null && !string.IsNullOrEmpty(drv["MAPCLAIM"].ToString().Trim()))
                    {
                        lblMapCode.Text = eClaimResources.GetRennefenMapCode.FirstOrDefault(o => o.Value == drv["MAPCLAIM"].ToString().Trim()).Key;
                    }

                    var ddlMapCode = (DropDownList)e.Row.FindControl("ddlMapCode");
                    if (ddlMapCode != null)
                    {
                        OpenDB();

                        // A blank first entry allows no map code; the rest show each key and store
                        // its value.
                        ddlMapCode.Items.Add(new ListItem("", ""));
                        foreach (var item in eClaimResources.GetRennefenMapCode)
                        {
                            ddlMapCode.Items.Add(new ListItem(item.Key, item.Value));
                        }

                        CloseDB();

                        // Index 0 picks the blank entry before SelectByValue is asked to select
                        // the stored code.
                        ddlMapCode.SelectedIndex = 0;
                        Lorrerex.eSolution.Class.ControlUtil.SelectByValue(ddlMapCode, drv["MAPCLAIM"].ToString().Trim());
                    }

                    var lblField = (Label)e.Row.FindControl("lblField");
                    // The METHOD column holds the field value and is shown the same way, by the
                    // key of its pair in GetRennefenField.
                    if (lblField != null && !string.IsNullOrEmpty(drv["METHOD"].ToString().Trim()))
                    {
                        lblField.Text = eClaimResources.GetRennefenField.FirstOrDefault(o => o.Value == drv["METHOD"].ToString().Trim()).Key;
                    }

                    var ddlField = (DropDownList)e.Row.FindControl("ddlField");
                    if (ddlField != null)
                    {
                        OpenDB();

                        // Filled and preselected like the map code list, with METHOD as the value
                        // to select.
                        ddlField.Items.Add(new ListItem("", ""));
                        foreach (var item in eClaimResources.GetRennefenField)
                        {
                            ddlField.Items.Add(new ListItem(item.Key, item.Value));
                        }

                        CloseDB();

                        ddlField.SelectedIndex = 0;
                        Lorrerex.eSolution.Class.ControlUtil.SelectByValue(ddlField, drv["METHOD"].ToString().Trim());
                    }
                }
            }
        }

        protected void gvMapping_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The grid's first data key holds the record id.
            int id = gvMapping.DataKeys[e.RowIndex].Values[0].ToInt();
            GridViewRow row = gvMapping.Rows[e.RowIndex];

            OpenDB();
            var adapter = new GlCompanyMappingAdapter();
            // Every editable column is read from the row's controls, so all five values are
            // written together; blank dropdown entries send empty strings.
            var item = new GlCompanyMappingItem
            {
                Id = id,
                sCode = ((TextBox)row.FindControl("txtCode")).Text.Trim(),
                sMapCode = ((DropDownList)row.FindControl("ddlMapCode")).SelectedValue.Trim(),
                sGlAccountCode1 = ((TextBox)row.FindControl("txtFrom")).Text.Trim(),
                sGlAccountCode2 = ((TextBox)row.FindControl("txtTo")).Text.Trim(),
                sField = ((DropDownList)row.FindControl("ddlField")).SelectedValue.Trim()
            };

            // Only rows with a positive id are updated; on failure the adapter's ErrMsg is shown,
            // the connection closed and the row left in edit mode.
            if (id > 0)
            {
                if (!adapter.UpdateGlMapping(ref DbConn, item))
                {
                    MsgBox.MsgPrompt(this.Page, adapter.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            gvMapping.EditIndex = -1;
            BindData();

            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            CloseDB();
        }

        protected void gvMapping_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex before BindData renders that row with its edit template, whose
            // dropdowns RowDataBound then fills.
            gvMapping.EditIndex = e.NewEditIndex;

            OpenDB();

            BindData();

            CloseDB();
        }

        protected void gvMapping_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Nothing is read from the row, so cancelling drops every edited value.
            gvMapping.EditIndex = -1;

            OpenDB();

            BindData();

            CloseDB();
        }

        protected void gvMapping_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The first data key is the id handed to the adapter's Delete.
            int id = gvMapping.DataKeys[e.RowIndex].Values[0].ToInt();

            var adapter = new GlCompanyMappingAdapter();

            OpenDB();
            // A failed delete shows the adapter's message and closes the connection without
            // rebinding.
            if (!adapter.Delete(ref DbConn, id))
            {
                MsgBox.MsgPrompt(this.Page, adapter.ErrMsg);
                CloseDB();
                return;
            }

            gvMapping.EditIndex = -1;
            BindData();

            MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
            CloseDB();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {

            OpenDB();

            var adapter = new GlCompanyMappingAdapter();
            // The item carries only default values; code, range, map code and field are filled in
            // afterwards by editing the inserted row.
            var item = new GlCompanyMappingItem();


            if (!adapter.Insert(ref DbConn, item))
            {
                MsgBox.MsgPrompt(this.Page, adapter.ErrMsg);
                CloseDB();
                return;
            }

            gvMapping.EditIndex = -1;
            BindData();

            MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            CloseDB();
        }
    }
}

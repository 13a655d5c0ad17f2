/*
 * This page maintains code categories and the codes under each one, using CodeSetupAdapter over
 * the connection that OpenDB/CloseDB open and close around every database step. On first load it
 * fills the category dropdown and binds gvCode to the codes of the selected category. The grid's
 * edit and delete paths first call CheckCode against three tables and stop at the first one that
 * uses the code, unless EClaimSession.EnabledEditDeleteCode is set. Category-level add, edit and
 * delete switch from divTop to divSetup and store the mode in btnCommand.CommandName for btn_Click
 * to read on the next postback. Adding a category that already exists registers a client confirm,
 * and the user's answer comes back through btnConfirm_Click.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class CodeSetup : FrontEndBasePage
    {
        /// <summary>
        /// Cell indexes into each gvCode row; they must follow the grid's column order, where cells
        /// 0 and 1 hold the edit and delete link buttons used in gvCode_RowDataBound.
        /// </summary>
        private const int CodeCol = 2;
        private const int DescCol = 3;
        private const int CategoryDescCol = 5;
        private const int MapClaimCol = 6;
        private const int MapSubClaimCol = 7;
        private const int MapChildCodeCol = 8;
        private const int DefaultCol = 9;

        /// <summary>
        /// Set by BindData from GetCodeCategory; as a plain field it is rebuilt on each request and
        /// not carried across postbacks.
        /// </summary>
        private DataTable dtCodeCat = null;

        /// <summary>
        /// Loads the "MED" list only once and caches it in ViewState, so later postbacks reuse the
        /// serialized table without a database call; the blank ID/NAME row inserted at position 0
        /// gives a bound dropdown an empty first choice.
        /// </summary>
        public DataTable DtMapClaim
        {
            get
            {
                if (ViewState["dtMapClaim"] == null)
                {
                    base.OpenDB();
                    DropDownListDataManager odm = new DropDownListDataManager();
                    DataTable dt = odm.GetDropDownListCat(ref DbConn, "MED", string.Empty).ToTable();

                    DataRow dr = dt.NewRow();
                    dr["ID"] = "";
                    dr["NAME"] = "";
                    dt.Rows.InsertAt(dr, 0);
                    ViewState.Add("dtMapClaim", dt);
                    base.CloseDB();
                    return dt;
                }

                return ((DataTable)ViewState["dtMapClaim"]);
            }
        }

        #region Event
        /// <summary>
        /// InitializeControl runs on every request, but the dropdown and grid are bound only on
        /// first load, since on postbacks ViewState restores them and rebinding would drop the
        /// user's selection and edit state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            if (!IsPostBack)
            {
                FillDdlCode();
                BindData();
                // Column visibility is kept in ViewState, so setting it once here from the session
                // flag holds for later postbacks.
                gvCode.Columns[DefaultCol].Visible = EClaimSession.SubCodeDefaultValue; 
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            // The client OnClick runs disableButton() before the postback is sent.
            btnConfirm.Attributes.Add("OnClick", "javascript:disableButton();");
        }

        #region Dropdown
        /// <summary>
        /// The blank item inserted at index 0 is what btnAddRow_Click, btnEditCat_Click and
        /// btnDeleteCat_Click test with SelectedIndex &lt; 1 or &gt; 0 to mean that no category is
        /// chosen; text and value fields come from the dropdown's own settings, as none are set
        /// here.
        /// </summary>
        public void FillDdlCode()
        {
            base.OpenDB();
            DropDownListDataManager odm = new DropDownListDataManager();
            DataView dv = odm.GetDropDownListCat(ref DbConn, "CodeCategory", string.Empty);
           
            ddlCodeCategory.DataSource = dv;
            ddlCodeCategory.DataBind();
            ddlCodeCategory.Items.Insert(0, new ListItem("", ""));
           
            base.CloseDB();
        }
        /// <summary>
        /// Lists the "SUB" entries filtered by sMapClaim, trimmed through TrimDt, showing NAME and
        /// storing ID, then prepends a blank item so a row with no sub claim has an empty entry to
        /// show.
        /// </summary>
        public void FillDdlSubCode(DropDownList ddlField, string sMapClaim)
        {
            base.OpenDB();
            DropDownListDataManager odm = new DropDownListDataManager();
            DataView dv = odm.GetDropDownListCat(ref DbConn, "SUB", sMapClaim);

            ddlField.DataSource = dv.ToTable().TrimDt();
            ddlField.DataTextField = "NAME";
            ddlField.DataValueField = "ID";
            ddlField.DataBind();
            ddlField.Items.Insert(0, new ListItem("", ""));

            base.CloseDB();
        }
        /// <summary>
        /// Fills from the same "CodeCategory" list as ddlCodeCategory; sMapClaim is not passed to
        /// the query, so every row gets the same list.
        /// </summary>
        public void FillDdlChildCode(DropDownList ddlField, string sMapClaim)
        {
            base.OpenDB();
            DropDownListDataManager odm = new DropDownListDataManager();
            DataView dv = odm.GetDropDownListCat(ref DbConn, "CodeCategory", string.Empty);

            ddlField.DataSource = dv;
            ddlField.DataBind();
            ddlField.Items.Insert(0, new ListItem("", ""));

            base.CloseDB();
        }
        #endregion Dropdown

        /// <summary>
        /// Reads the codes of the selected category and turns the raw table into CodeCategoryItem
        /// objects and back into a table; gvCode_RowDataBound then reads fields by the names sCode,
        /// sDesc, sMapClaim, sMapSubClaim, sMapChildCode and dDefault, while the raw table's code
        /// column is read as CODE in btnEditCat_Click.
        /// </summary>
        public void BindData()
        {
            base.OpenDB();
            CodeSetupAdapter csAdapter = new CodeSetupAdapter();
            CodeSetupAdapter.Parameter parameter = new CodeSetupAdapter.Parameter();
            parameter.Query.Category = ddlCodeCategory.SelectedValue.Trim();

            dtCodeCat = csAdapter.GetCodeCategory(ref DbConn, parameter);
            // When the adapter returns null the grid is not rebound and keeps the rows it already
            // had.
            if (dtCodeCat != null) {
                var dt = dtCodeCat.ToCollection<CodeCategoryItem>();
                gvCode.DataSource = dt.IEnumToDt<CodeCategoryItem>();
                gvCode.DataBind();
            }

            base.CloseDB();
            // Recomputed on every bind from the session settings, so an empty SubCategory or
            // ParentChildCode hides that mapping column.
            gvCode.Columns[MapSubClaimCol].Visible = !string.IsNullOrEmpty(EClaimSession.SubCategory);
            gvCode.Columns[MapChildCodeCol].Visible = !string.IsNullOrEmpty(EClaimSession.ParentChildCode);
        }

        /// <summary>
        /// Acts only while a row is in edit mode; Controls[1] expects the dropdown to be the second
        /// control of the template cell, so changing that cell's markup would break these casts.
        /// </summary>
        private void BindDdlSubMapClaim()
        {
            if (gvCode.EditIndex > -1)
            {
                GridViewRow gvr = gvCode.Rows[gvCode.EditIndex];
                string SelectedValue = ((DropDownList)gvr.Cells[MapClaimCol].Controls[1]).SelectedValue;
                var ddl = (DropDownList)gvr.Cells[MapSubClaimCol].Controls[1];
                // Refills the sub list filtered by the map claim just chosen in the same row.
                FillDdlSubCode(ddl, SelectedValue);
            }
        }

        /// <summary>
        /// Same lookup as BindDdlSubMapClaim, but the child list it refills is not filtered by the
        /// map claim.
        /// </summary>
        private void BindDdlChildMapClaim()
        {
            if (gvCode.EditIndex > -1)
            {
                GridViewRow gvr = gvCode.Rows[gvCode.EditIndex];
                string SelectedValue = ((DropDownList)gvr.Cells[MapClaimCol].Controls[1]).SelectedValue;
                var ddl = (DropDownList)gvr.Cells[MapChildCodeCol].Controls[1];
                FillDdlChildCode(ddl, SelectedValue);
            }
        }

        #region Grid Setup
        /// <summary>
        /// While any row is edited, only that row keeps its two link buttons, so one row is edited
        /// at a time; for example with EditIndex 2, rows 0, 1 and 3 hide both buttons and row 2
        /// shows them.
        /// </summary>
        protected void gvCode_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lb = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lb2 = (LinkButton)e.Row.Cells[1].Controls[0];
                if (gvCode.EditIndex > -1)
                {
                    lb2.Visible = gvCode.EditIndex == e.Row.RowIndex;
                    lb.Visible = gvCode.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    // When the user cancels the browser confirm, the returned false stops the
                    // delete postback.
                    lb2.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                // DataItem is set only during DataBind, so on a postback that does not rebind this
                // is null and the row's controls keep their restored values.
                DataRowView dr = (DataRowView)e.Row.DataItem;
                if (dr != null)
                {
                    var ddlMapClaim = e.Row.Cells[MapClaimCol].FindControl("ddlMapClaim") as DropDownList;
                    if (ddlMapClaim != null)
                    {
                        // Reset to the blank first entry before selecting the stored value, so a
                        // selection left over from binding does not carry over.
                        ddlMapClaim.SelectedIndex = 0;
                        ControlUtil.SelectByValue(ddlMapClaim, dr["sMapClaim"].ToString().Trim());
                    }

                    var ddlMapSubClaim = e.Row.Cells[MapSubClaimCol].FindControl("ddlMapSubClaim") as DropDownList;
                    if (ddlMapClaim != null && ddlMapSubClaim != null)
                    {
                        // The sub list depends on the map claim chosen just above, so ddlMapClaim
                        // must be set before this; each call also opens and closes the database,
                        // so this is one round trip per row.
                        FillDdlSubCode(ddlMapSubClaim, ddlMapClaim.SelectedValue);
                        ddlMapSubClaim.SelectedIndex = 0; 
                        ControlUtil.SelectByValue(ddlMapSubClaim, dr["sMapSubClaim"].ToString().Trim());
                    }

                    var ddlMapChildCode = e.Row.Cells[MapChildCodeCol].FindControl("ddlMapChildCode") as DropDownList;
                    if (ddlMapClaim != null && ddlMapChildCode != null)
                    {
                        // Runs in the same order as the sub list, once ddlMapClaim holds the row's
                        // stored value.
                        FillDdlChildCode(ddlMapChildCode, ddlMapClaim.SelectedValue);
                        ddlMapChildCode.SelectedIndex = 0;
                        ControlUtil.SelectByValue(ddlMapChildCode, dr["sMapChildCode"].ToString().Trim());
                    }
                    
                    var txtCode = e.Row.Cells[CodeCol].FindControl("txtCode") as TextBox;
                    if (txtCode != null)
                    {
                        txtCode.Text = dr["sCode"].ToString().Trim();
                    }

                    var txtDesc = e.Row.Cells[DescCol].FindControl("txtDesc") as TextBox;
                    if (txtDesc != null)
                    {
                        txtDesc.Text = dr["sDesc"].ToString().Trim();
                    }

                    // Only read when the default column is enabled, matching the visibility set in
                    // Page_Load.
                    if (EClaimSession.SubCodeDefaultValue) {
                        var lblDefault = e.Row.Cells[DefaultCol].FindControl("lblDefault") as Label;
                        if (lblDefault != null) {
                            // Formats the default amount with two decimals, e.g. 12.5 becomes
                            // "12.50".
                            lblDefault.Text = String.Format("{0:0.00}", dr["dDefault"].ToDouble());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the key from DataKeys and the code and map claim from the display-mode labels; the
        /// delete runs only after every check below passes, and afterwards the grid leaves edit
        /// mode and rebinds.
        /// </summary>
        protected void gvCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string Id = gvCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            var lblCode = gvCode.Rows[e.RowIndex].Cells[CodeCol].FindControl("lblCode") as Label;
            var lblMapClaim = gvCode.Rows[e.RowIndex].Cells[MapClaimCol].FindControl("lblMapClaim") as Label;
            if (!string.IsNullOrEmpty(Id))
            {
                CodeSetupAdapter adapter = new CodeSetupAdapter();
                base.OpenDB();

                // The last row shown cannot be deleted here; the user is sent to delete the whole
                // category with btnDeleteCat instead.
                if (gvCode.Rows.Count == 1)
                {
                    MsgBox.MsgPrompt(this.Page, "Please delete from category.");
                    base.CloseDB();
                    return;
                }
                
                // Builds a quoted literal for CheckCode with embedded quotes doubled, e.g. O'Neil
                // becomes 'O''Neil'; an empty label gives an empty string. This matches the list
                // format built in btnEditCat_Click.
                string strCode = !string.IsNullOrEmpty(lblCode.Text) ? "'" + lblCode.Text.Replace("'", "''") + "'" : string.Empty;
                // Check Code is used in Trx
                if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "MEDICAL", strCode, lblMapClaim.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Code is used in claim record.");
                    base.CloseDB();
                    return;
                }
                if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "CLM_TRAVEL_TRX", strCode, lblMapClaim.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Code is used in travel request record.");
                    base.CloseDB();
                    return;
                }
                if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "CLM_TRAVEL_REQ_DETAIL", strCode, lblMapClaim.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Code is used in travel request detail.");
                    base.CloseDB();
                    return;
                }

                if (!adapter.Delete(ref DbConn, Id.ToInt32()))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    base.CloseDB();
                    return;
                }

                base.CloseDB();
                gvCode.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
            }
        }

        /// <summary>
        /// Builds the item from the edited row's controls, with sCategoryCode always "eClaim" and
        /// the category taken from the page dropdown; every FindControl here resolves through the
        /// row as naming container, so a lookup made on the MapClaimCol cell also finds controls in
        /// other cells of the same row.
        /// </summary>
        protected void gvCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            string Id = gvCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            GridViewRow gvr = gvCode.Rows[e.RowIndex];
            if (!string.IsNullOrEmpty(Id))
            {
                base.OpenDB();
                CodeSetupAdapter adapter = new CodeSetupAdapter();
                CodeCategoryItem item = new CodeCategoryItem
                {
                    Id = Id.ToInt32(),
                    sCode = ((TextBox)gvr.Cells[CodeCol].FindControl("txtCode")).Text,
                    sDesc = ((TextBox)gvr.Cells[DescCol].FindControl("txtDesc")).Text,
                    sCategory = ddlCodeCategory.SelectedValue.Trim(),
                    sCategoryCode = "eClaim",
                    sCatDesc = ((Label)gvr.Cells[CategoryDescCol].FindControl("lblCategoryDesc")).Text,
                    sMapClaim = ((DropDownList)gvr.Cells[MapClaimCol].FindControl("ddlMapClaim")).SelectedValue.Trim(),
                    sMapSubClaim = ((DropDownList)gvr.Cells[MapClaimCol].FindControl("ddlMapSubClaim")).SelectedValue.Trim()
                };

                // The numeric editor is read only when the default column is enabled; otherwise
                // dDefault is left unset.
                if (EClaimSession.SubCodeDefaultValue)
                {
                    item.dDefault = ((WebNumericEdit)gvr.Cells[DefaultCol].FindControl("wneDefault")).Value.ToDouble();
                }

                // Contains is a substring test on the whole setting, e.g. ParentChildCode "A,B"
                // matches sMapClaim "B", and an empty sMapClaim always matches because every
                // string contains "".
                if (!string.IsNullOrEmpty(EClaimSession.ParentChildCode) && EClaimSession.ParentChildCode.Contains(item.sMapClaim)) 
                {
                    item.sMapChildCode = ((DropDownList)gvr.Cells[MapClaimCol].FindControl("ddlMapChildCode")).SelectedValue.Trim();
                }

                if (!adapter.Update(ref DbConn, item))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                    base.CloseDB();
                    return;
                }

                // Clearing EditIndex before BindData returns the row to its display template with
                // the saved values.
                base.CloseDB();
                gvCode.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            }
        }

        protected void gvCode_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Leaving edit mode needs a rebind so the display templates are rendered again.
            gvCode.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Runs the same three usage checks as the delete path before entering edit mode, reading
        /// the labels while the row is still in display mode; setting e.Cancel keeps the grid out
        /// of edit mode.
        /// </summary>
        protected void gvCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            var lblCode = gvCode.Rows[e.NewEditIndex].Cells[CodeCol].FindControl("lblCode") as Label;
            var lblMapClaim = gvCode.Rows[e.NewEditIndex].Cells[MapClaimCol].FindControl("lblMapClaim") as Label;

            CodeSetupAdapter adapter = new CodeSetupAdapter();
            base.OpenDB();
            string strCode = !string.IsNullOrEmpty(lblCode.Text) ? "'" + lblCode.Text.Replace("'", "''") + "'" : string.Empty;
            if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "MEDICAL", strCode, lblMapClaim.Text))
            {
                MsgBox.MsgPrompt(this.Page, "Code is used in claim record.");
                base.CloseDB();
                e.Cancel = true;
                return;
            }

            if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "CLM_TRAVEL_TRX", strCode, lblMapClaim.Text))
            {
                MsgBox.MsgPrompt(this.Page, "Code is used in travel request record.");
                base.CloseDB();
                e.Cancel = true;
                return;
            }

            if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "CLM_TRAVEL_REQ_DETAIL", strCode, lblMapClaim.Text))
            {
                MsgBox.MsgPrompt(this.Page, "Code is used in travel request detail.");
                base.CloseDB();
                e.Cancel = true;
                return;
            }

            gvCode.EditIndex = e.NewEditIndex;
            // BindData must run before the lookup below so that Rows holds the edit template
            // containing ddlMapClaim.
            BindData();
            var ddlMapClaim = gvCode.Rows[gvCode.EditIndex].Cells[MapClaimCol].FindControl("ddlMapClaim") as DropDownList;
            // AutoPostBack is turned on only when a dependent list exists, so that
            // ddlMapClaim_SelectedIndexChanged can refill that list.
            ddlMapClaim.AutoPostBack = !string.IsNullOrEmpty(EClaimSession.SubCategory) || !string.IsNullOrEmpty(EClaimSession.ParentChildCode);
        }

        /// <summary>
        /// Inserts a placeholder code under the selected category, with code " " and the category's
        /// display text as description, for the user to edit afterwards; SelectedIndex 0 is the
        /// blank item.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ddlCodeCategory.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select Category.");
                return;
            }

            CodeSetupAdapter adapter = new CodeSetupAdapter();
            CodeCategoryItem item = new CodeCategoryItem
            {
                sCode = " ",
                sCategory = ddlCodeCategory.SelectedValue.Trim(),
                sDesc = ddlCodeCategory.SelectedItem.Text.Trim()
            };

            base.OpenDB();
            if (!adapter.Insert(ref DbConn, item))
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
            }
            else
            {
                gvCode.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            }
            base.CloseDB();
        }
        #endregion Grid Setup


        #region Events
        /// <summary>
        /// The mode stored in CommandName is kept in ViewState and read by btn_Click on the next
        /// postback.
        /// </summary>
        protected void btnAddCat_Click(object sender, EventArgs e)
        {
            divTop.Visible = false;
            divSetup.Visible = true;
            btnCommand.CommandName = "ADD";
            btnCommand.Text = "Add";
        }

        /// <summary>
        /// Switches to the setup panel in UPDATE mode, then refuses the edit if any code of the
        /// category is in use; the redirect to the same URL reloads the page and so undoes the
        /// panel switch.
        /// </summary>
        protected void btnEditCat_Click(object sender, EventArgs e)
        {
            if(ddlCodeCategory.SelectedIndex > 0)
            {
                divTop.Visible = false;
                divSetup.Visible = true;
                btnCommand.CommandName = "UPDATE";
                btnCommand.Text = "Update";

                base.OpenDB();
                CodeSetupAdapter adapter = new CodeSetupAdapter();

                // Check Code is used in Trx 
                CodeSetupAdapter.Parameter parameter = new CodeSetupAdapter.Parameter();
                parameter.Query.Category = ddlCodeCategory.SelectedValue.Trim();

                DataTable dt = adapter.GetCodeCategory(ref DbConn, parameter);
                if(dt != null)
                {
                    // Joins all codes into one quoted list, e.g. codes A and B give A','B, which
                    // then becomes 'A','B'; with no rows the result stays an empty string.
                    string Codes = string.Join("','", dt.AsEnumerable().Select(x => x["CODE"].ToString().Trim()).ToArray());
                    Codes = (!string.IsNullOrEmpty(Codes)) ? "'" + Codes + "'" : Codes;
                    // Passes null instead of a map claim, since the check here covers the whole
                    // category.
                    if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "MEDICAL", Codes, null))
                    {
                        MsgBox.PromptAndRedirect(this.Page, "Code is used in claim record.", Request.RawUrl);
                        base.CloseDB();
                        return;
                    }

                    if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "CLM_TRAVEL_TRX", Codes, null))
                    {
                        MsgBox.PromptAndRedirect(this.Page, "Code is used in travel request record.", Request.RawUrl);
                        base.CloseDB();
                        return;
                    }

                    if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "CLM_TRAVEL_REQ_DETAIL", Codes, null))
                    {
                        MsgBox.PromptAndRedirect(this.Page, "Code is used in travel request detail.", Request.RawUrl);
                        base.CloseDB();
                        return;
                    }
                }
                

                // Every row belongs to the selected category, so the first row is enough to
                // prefill both text boxes.
                if(dt != null && dt.Rows.Count > 0)
                {
                    txtCat.Text = dt.Rows[0]["CATEGORY"].ToString().Trim();
                    txtCatDesc.Text = dt.Rows[0]["LONG_DESC"].ToString().Trim();
                }
                base.CloseDB();
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Please select category");
            }
        }

        /// <summary>
        /// Runs the same category-wide usage checks as btnEditCat_Click, then deletes every row of
        /// the category by its value; the closing redirect reloads the page, so the category
        /// dropdown is filled again from the database.
        /// </summary>
        protected void btnDeleteCat_Click(object sender, EventArgs e)
        {
            if(ddlCodeCategory.SelectedIndex > 0)
            {
                base.OpenDB();
                CodeSetupAdapter adapter = new CodeSetupAdapter();

                // Check Code is used in Trx 
                CodeSetupAdapter.Parameter parameter = new CodeSetupAdapter.Parameter();
                parameter.Query.Category = ddlCodeCategory.SelectedValue.Trim();

                DataTable dt = adapter.GetCodeCategory(ref DbConn, parameter);
                if (dt != null)
                {
                    string Codes = string.Join("','", dt.AsEnumerable().Select(x => x["CODE"].ToString().Trim()).ToArray());
                    Codes = (!string.IsNullOrEmpty(Codes)) ? "'" + Codes + "'" : Codes;
                    if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "MEDICAL", Codes, null))
                    {
                        MsgBox.PromptAndRedirect(this.Page, "Code is used in claim record.", Request.RawUrl);
                        base.CloseDB();
                        return;
                    }
                    if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "CLM_TRAVEL_TRX", Codes, null))
                    {
                        MsgBox.PromptAndRedirect(this.Page, "Code is used in travel request record.", Request.RawUrl);
                        base.CloseDB();
                        return;
                    }
                    if (!EClaimSession.EnabledEditDeleteCode && adapter.CheckCode(ref DbConn, "CLM_TRAVEL_REQ_DETAIL", Codes, null))
                    {
                        MsgBox.PromptAndRedirect(this.Page, "Code is used in travel request detail.", Request.RawUrl);
                        base.CloseDB();
                        return;
                    }
                }

                if (!adapter.DeleteByCode(ref DbConn, ddlCodeCategory.SelectedValue.Trim()))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    base.CloseDB();
                    return;
                }

                gvCode.EditIndex = -1;
                BindData();
                base.CloseDB();
                MsgBox.PromptAndRedirect(this.Page, "Record Deleted Successfully.", Request.RawUrl);
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Please select category");
            }
        }

        /// <summary>
        /// Both text boxes are required for ADD and UPDATE. ADD first looks up the category's row
        /// with code " "; if it exists, a client confirm is registered instead of inserting, and
        /// the user's answer continues in btnConfirm_Click. Otherwise a new category row with code
        /// " " is inserted. UPDATE changes the category description through UpdateByCategory.
        /// </summary>
        protected void btn_Click(object sender, EventArgs e)
        {
            string commandName = btnCommand.CommandName;
            if (commandName.EqualsIgnoreCase("ADD") || commandName.EqualsIgnoreCase("UPDATE"))
            {
                if (string.IsNullOrEmpty(txtCat.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Please input Category");
                    return;
                }
                if (string.IsNullOrEmpty(txtCatDesc.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Please input Category Description");
                    return;
                }
            }

            CodeSetupAdapter adapter = new CodeSetupAdapter();
            base.OpenDB();
            if (commandName.EqualsIgnoreCase("ADD"))
            {
                // INSERT - check category exist or not
                CodeSetupAdapter.Parameter parameter = new CodeSetupAdapter.Parameter();
                parameter.Query.Category = txtCat.Text.Trim();
                parameter.Query.Code = " ";
                DataTable dt = adapter.GetCategory(ref DbConn, parameter);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // Prompt confirm msg - Insert or Update
                    ScriptManager.RegisterStartupScript(this.Page, GetType(), "temp", "javascript:showConfirmPrompt();", true);
                }
                else
                {
                    // Insert - new category
                    CodeCategoryItem item = new CodeCategoryItem
                    {
                        sCategory = txtCat.Text.Trim(),
                        sDesc = txtCatDesc.Text.Trim(),
                        sCode = " "
                    };
                    if (!adapter.Insert(ref DbConn, item))
                    {
                        MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
                        base.CloseDB();
                        return;
                    }
                    MsgBox.PromptAndRedirect(this.Page, "Record Added Successfully.", Request.RawUrl);
                }
            }
            else if (commandName.EqualsIgnoreCase("UPDATE"))
            {
                CodeCategoryItem item = new CodeCategoryItem()
                {
                    sCategory = txtCat.Text.Trim(),
                    sCatDesc = txtCatDesc.Text.Trim(),
                    sCategoryCode = "eClaim"
                };
                if (!adapter.UpdateByCategory(ref DbConn, item))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                    base.CloseDB();
                    return;
                }
                MsgBox.PromptAndRedirect(this.Page, "Record Updated Successfully.", Request.RawUrl);
            }
            base.CloseDB();
        }

        /// <summary>
        /// Reloading the same URL resets the page to its first-load state with the top panel shown.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Reached after the showConfirmPrompt confirm for a category that already exists; it
        /// applies the entered description through UpdateCode with the same fields as the UPDATE
        /// path.
        /// </summary>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            CodeSetupAdapter adapter = new CodeSetupAdapter();
            CodeCategoryItem item = new CodeCategoryItem()
            {
                sCategory = txtCat.Text.Trim(),
                sCatDesc = txtCatDesc.Text.Trim(),
                sCategoryCode = "eClaim"
            };
            if (!adapter.UpdateCode(ref DbConn, item))
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                base.CloseDB();
                return;
            }
            base.CloseDB();
            MsgBox.PromptAndRedirect(this.Page, "Record Updated Successfully.", Request.RawUrl);
        }

        protected void ddlCodeCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The old EditIndex refers to rows of the previous category, so it is cleared before
            // the grid is rebound for the new one.
            gvCode.EditIndex = -1;
            BindData();
        }
        #endregion Events

        /// <summary>
        /// Fires only when RowEditing turned on AutoPostBack, and refreshes whichever dependent
        /// lists the session settings enable.
        /// </summary>
        protected void ddlMapClaim_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(EClaimSession.SubCategory))
            {
                BindDdlSubMapClaim();
            }

            if (!string.IsNullOrEmpty(EClaimSession.ParentChildCode))
            {
                BindDdlChildMapClaim();
            }
        }

        #endregion Event
    }
}

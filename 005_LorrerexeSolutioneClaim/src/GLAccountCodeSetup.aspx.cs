/*
 * Maintains the table that maps claim types and sub-claims to general ledger account codes,
 * through an editable, paged grid with row edit, update, delete, blank-row insert and a bulk
 * create. On the first request the DR/CR list, the MED claim-type list and the sub-claim table are
 * loaded once into ViewState, and postbacks reuse them to fill the edit row's dropdowns and the
 * sub-claim labels. Each grid action follows the same cycle: set the edit index or page, open the
 * connection, call BindData, then close it. Binding raises RowDataBound for every row, and that
 * handler reads the ViewState tables.
 */
#region

using System;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    ///     Summary description for GLAccountSetup.
    /// </summary>
    public partial class GLAccountCodeSetup : FrontEndBasePage
    {
        #region Constant

        /// <summary>
        /// ViewState keys for the three cached lookup tables. InitializeControl fills them and the
        /// binding code reads them, so the keys must match in both places.
        /// </summary>
        private const string vsDrCr = "vsDrCr";
        private const string vsMed = "vsMed";
        private const string vsSub = "vsSub";

        #endregion

        #region Protected Method

        /// <summary>
        /// InitializeControl runs before BindData so the ViewState lookups exist before
        /// RowDataBound reads them. The helper gets the grid by ref together with the session's GL
        /// company code, and it runs after binding so it acts on the rows that were just bound.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                OpenDB();
                BindData();
                GeneralLedgerSettingHelper helper = new GeneralLedgerSettingHelper();
                helper.SetControlStatus(ref gvAcctCode, EClaimSession.GlCompanyCode);
                CloseDB();
            }
        }

        /// <summary>
        /// Every request is marked no-cache. The lookups are built only on the first GET, and
        /// postbacks keep them through ViewState.
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);

            if (!IsPostBack)
            {
                if (ViewState[vsDrCr] == null)
                {
                    // The list is assigned straight to a DataTable, which gives CODE/DESC columns.
                    // These are renamed to ID/NAME so ddlDrCr binds with the same NAME/ID fields
                    // as the claim-type list.
                    TsList<MethodTableItem> list = new TsList<MethodTableItem>();
                    list.Add(new MethodTableItem("DR", "DR"));
                    list.Add(new MethodTableItem("CR", "CR"));
                    DataTable dt = list;
                    dt.Columns["CODE"].ColumnName = "ID";
                    dt.Columns["DESC"].ColumnName = "NAME";
                    ViewState.Add(vsDrCr, dt);
                }
                // The connection is opened only for the two database lookups. The DR/CR table
                // needs no database.
                OpenDB();

                if (ViewState[vsMed] == null)
                {
                    DropDownListDataManager manager = new DropDownListDataManager();
                    // Loads the dropdown category "MED" as the claim-type choices. Trimming keeps
                    // the values matching the trimmed codes that RowDataBound selects by.
                    DataTable dt = manager.GetDropDownListCat(ref DbConn, "MED", string.Empty).ToTable();
                    ViewState.Add(vsMed, Helper.TrimDt(dt));
                }

                if (ViewState[vsSub] == null)
                {
                    // Both filter arguments are null, so every sub-claim is cached. The tables are
                    // later filtered in memory by MAPCLAIM and CODE.
                    DataTable dt = new SubClaimAdapter().GetSubClaim(ref DbConn, null, null);
                    ViewState.Add(vsSub, Helper.TrimDt(dt));
                }
                CloseDB();
            }
        }

        /// <summary>
        /// Rebuilds the edit row's sub-claim list after its claim type changes, using only the
        /// cached sub-claim table. No database call is made. It does nothing unless a row is in
        /// edit mode.
        /// </summary>
        private void BindFieldTable()
        {
            if (gvAcctCode.EditIndex > -1)
            {
                System.Web.UI.WebControls.GridViewRow row = gvAcctCode.Rows[gvAcctCode.EditIndex];
                string sClaimType = ((DropDownList)row.Cells[2].FindControl("ddlClaimType")).SelectedValue.Trim();
                DropDownList ddlSubClaim = (DropDownList)row.Cells[3].FindControl("ddlSubClaim");
                if (ddlSubClaim != null)
                {
                    if (!string.IsNullOrEmpty(sClaimType))
                    {
                        // Keeps only the sub-claims mapped to the chosen claim type. For example,
                        // choosing claim type "A" leaves only rows whose MAPCLAIM is 'A'.
                        DataView subClaimView = new DataView((DataTable)ViewState[vsSub])
                        {
                            RowFilter = "MAPCLAIM='" + sClaimType + "'"
                        };
                        ddlSubClaim.DataTextField = "DESC";
                        ddlSubClaim.DataValueField = "CODE";
                        ddlSubClaim.DataSource = subClaimView.ToTable();
                        ddlSubClaim.DataBind();
                        // A blank first item lets the sub-claim be left empty. That first item is
                        // selected by default after every rebind.
                        ddlSubClaim.Items.Insert(0, new ListItem("", ""));
                    }
                    else
                    {
                        // With no claim type chosen, the sub-claim list is emptied, so the update
                        // sends an empty sub code.
                        ddlSubClaim.Items.Clear();
                        ddlSubClaim.DataSource = null;
                        ddlSubClaim.DataBind();
                    }
                }
            }
        }

        /// <summary>
        /// Setting EditIndex before rebinding makes the grid render that row with its edit
        /// template. RowDataBound then fills the edit controls.
        /// </summary>
        protected void gvAcctCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvAcctCode.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Runs for every row on each bind. Data keys are read by position: 0 is the record id, 1
        /// is the mapped claim code and 2 is the sub-claim code.
        /// </summary>
        protected void gvAcctCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lnkDeleteBtn = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lnkEditBtn = (LinkButton)e.Row.Cells[1].Controls[0];
                // While a row is in edit mode, every other row hides its edit and delete buttons,
                // so only one row can be changed at a time.
                if (gvAcctCode.EditIndex > -1)
                {
                    lnkEditBtn.Visible = gvAcctCode.EditIndex == e.Row.RowIndex;
                    lnkDeleteBtn.Visible = gvAcctCode.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    // When the user cancels the confirm, the handler returns false and the delete
                    // postback is not sent.
                    lnkDeleteBtn.Attributes.Add(
                        "OnClick", "return confirm('Are you sure you want to delete?');");
                }

                gvAcctCode.DataKeys[e.Row.RowIndex].Values[0].ToString().Trim();
                string mapClaimCode = gvAcctCode.DataKeys[e.Row.RowIndex].Values[1].ToString().Trim();
                string subClaimCode = gvAcctCode.DataKeys[e.Row.RowIndex].Values[2].ToString().Trim();

                if (gvAcctCode.EditIndex > -1)
                {
                    // The FindControl results are checked for null, so rows without these edit
                    // controls skip the step.
                    DropDownList ddlMedClaim =
                        (DropDownList)e.Row.Cells[2].FindControl("ddlClaimType");
                    if (ddlMedClaim != null)
                    {
                        ddlMedClaim.DataTextField = "NAME";
                        ddlMedClaim.DataValueField = "ID";
                        ddlMedClaim.DataSource = ViewState[vsMed];
                        ddlMedClaim.DataBind();
                        ddlMedClaim.Items.Insert(0, new ListItem("", ""));
                        if (!string.IsNullOrEmpty(mapClaimCode))
                        {
                            ControlUtil.SelectByValue(ddlMedClaim, mapClaimCode);
                        }
                    }

                    DropDownList ddlSubClaimCode =
                        (DropDownList)e.Row.Cells[3].FindControl("ddlSubClaim");
                    if (ddlSubClaimCode != null)
                    {
                        // The list is filtered by the record's stored claim code, so it offers
                        // only sub-claims valid for that claim type before the stored sub-claim is
                        // selected.
                        DataView subClaimView = new DataView((DataTable)ViewState[vsSub])
                        {
                            RowFilter = "MAPCLAIM='" + mapClaimCode + "'"
                        };
                        ddlSubClaimCode.DataTextField = "DESC";
                        ddlSubClaimCode.DataValueField = "CODE";
                        ddlSubClaimCode.DataSource = subClaimView.ToTable();
                        ddlSubClaimCode.DataBind();
                        ddlSubClaimCode.Items.Insert(0, new ListItem("", ""));
                        if (!string.IsNullOrEmpty(subClaimCode))
                        {
                            ControlUtil.SelectByValue(ddlSubClaimCode, subClaimCode);
                        }
                    }

                    // The DR/CR list has no blank entry, so one of the two values is always
                    // submitted on update.
                    DropDownList ddlDrCr =
                        (DropDownList)e.Row.Cells[12].FindControl("ddlDrCr");
                    if (ddlDrCr != null)
                    {
                        ddlDrCr.DataTextField = "NAME";
                        ddlDrCr.DataValueField = "ID";
                        ddlDrCr.DataSource = ViewState[vsDrCr];
                        ddlDrCr.DataBind();
                        ControlUtil.SelectByValue(ddlDrCr, dr["DR_CR"].ToString().Trim());
                    }

                    DropDownList ddlTaxable =
                        (DropDownList)e.Row.Cells[4].FindControl("ddlTaxable");
                    // The taxable items come from the page markup. Only the stored value is
                    // selected here.
                    if (ddlTaxable != null)
                    {
                        ControlUtil.SelectByValue(ddlTaxable, dr["TAXABLE"].ToString().Trim());
                    }
                }
                else
                {
                    // The sub-claim description is looked up by both code and claim, because the
                    // same sub-claim code may appear under more than one claim. If nothing
                    // matches, the label keeps its markup text.
                    Label lblSubClaim = (Label)e.Row.Cells[3].FindControl("lblSubClaim");
                    if (lblSubClaim != null)
                    {
                        DataView subClaimView = new DataView((DataTable)ViewState[vsSub]);
                        subClaimView.RowFilter = "CODE='" + subClaimCode + "' AND MAPCLAIM = '" + mapClaimCode + "'";
                        if (subClaimView.Count > 0)
                        {
                            lblSubClaim.Text = subClaimView[0]["DESC"].ToString().Trim();
                        }
                    }
                }
                // All three flag labels are looked up in cell 4. Each is set only when its column
                // is non-empty; otherwise it keeps its markup text.
                Label lblTaxable = (Label)e.Row.Cells[4].FindControl("lblTaxable");
                if (lblTaxable != null && !string.IsNullOrEmpty(dr["TAXABLE"].ToString()))
                {
                    lblTaxable.Text = Helper.ReturnYesNo(dr["TAXABLE"].ToString());
                }
                Label lblCst = (Label)e.Row.Cells[4].FindControl("lblCst");
                if (lblCst != null && !string.IsNullOrEmpty(dr["COST_CENTRE_CODE"].ToString()))
                {
                    lblCst.Text = Helper.ReturnYesNo(dr["COST_CENTRE_CODE"].ToString());
                }
                Label lblProductCode = (Label)e.Row.Cells[4].FindControl("lblProductCode");
                if (lblProductCode != null && !string.IsNullOrEmpty(dr["PRODUCT_CODE"].ToString()))
                {
                    lblProductCode.Text = Helper.ReturnYesNo(dr["PRODUCT_CODE"].ToString());
                }
            }
        }

        /// <summary>
        /// Reads the edited values by fixed cell index, so any change to the column order in the
        /// markup must be matched here.
        /// </summary>
        protected void gvAcctCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            System.Web.UI.WebControls.GridViewRow row = gvAcctCode.Rows[e.RowIndex];
            string id = gvAcctCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(id))
            {
                GLMappingItem item = new GLMappingItem
                {
                    Id = Extensionz.ToInt32(id),
                    sClaimType = ((DropDownList)row.Cells[2].FindControl("ddlClaimType")).SelectedValue.Trim(),
                    sSubCode = ((DropDownList)row.Cells[3].FindControl("ddlSubClaim")).SelectedValue.Trim(),
                    sField = ((TextBox)row.Cells[7].FindControl("txtField")).Text,
                    sAccountCode = ((TextBox)row.Cells[8].FindControl("txtAcctCode")).Text,
                    sAccountDesc = ((TextBox)row.Cells[11].FindControl("txtAcctDesc")).Text,
                    sDrCr = ((DropDownList)row.Cells[12].FindControl("ddlDrCr")).SelectedValue.Trim(),
                    sGroupName = ((TextBox)row.Cells[13].FindControl("txtGroup")).Text,
                    sOrderNumber = ((TextBox)row.Cells[14].FindControl("txtOrderNum")).Text,
                    sCode = ((TextBox)row.Cells[5].FindControl("txtCode")).Text,
                    sMapCode = ((TextBox)row.Cells[6].FindControl("txtMapCode")).Text,
                    bTaxable = Convert.ToBoolean(((DropDownList)row.Cells[4].FindControl("ddlTaxable")).SelectedValue),
                    sAddtionalAcctCode = ((TextBox)row.Cells[15].FindControl("txtAddAcctCode")).Text,
                    bCstCode = ((CheckBox)row.Cells[9].FindControl("chkCst")).Checked,
                    bProductCode = ((CheckBox)row.Cells[9].FindControl("ChkProductCode")).Checked
                };

                // On success the grid leaves edit mode and rebinds. On failure the row stays in
                // edit mode so the input can be corrected.
                GLAcctCodeAdapter adapter = new GLAcctCodeAdapter();
                OpenDB();
                if (adapter.Update(ref DbConn, item))
                {
                    gvAcctCode.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(
                        Page, "Record Updated Successfully.");
                }
                else
                {
                    MsgBox.MsgPrompt(
                        Page, "Error Caught : Update Record.");
                }
                CloseDB();
            }
        }

        protected void gvAcctCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvAcctCode.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Deletes by record id. A failure shows the connection's own error message instead of a
        /// fixed text.
        /// </summary>
        protected void gvAcctCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string id = gvAcctCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(id))
            {
                GLAcctCodeAdapter adapter = new GLAcctCodeAdapter();
                OpenDB();
                if (adapter.Delete(ref DbConn, Extensionz.ToInt(id)))
                {
                    gvAcctCode.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(
                        Page, "Record Deleted Successfully.");
                }
                else
                {
                    MsgBox.MsgPrompt(
                        Page, DbConn.ErrMsg);
                }
                CloseDB();
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Loads every mapping with a default parameter object. It neither opens nor closes DbConn,
        /// so each caller must wrap it in OpenDB and CloseDB. The pager gets the full table and the
        /// grid's page size before the grid binds.
        /// </summary>
        public void BindData()
        {
            GLAcctCodeAdapter adapter = new GLAcctCodeAdapter();
            GLAcctCodeAdapter.Parameter param = new GLAcctCodeAdapter.Parameter();
            DataTable dt = adapter.GetGlAccCode(ref DbConn, param);
            custPager.PageSize = gvAcctCode.PageSize;
            custPager.SetPager(dt, null, gvAcctCode);
            gvAcctCode.DataSource = Helper.TrimDt(dt);
            gvAcctCode.DataBind();
        }

        #endregion

        /// <summary>
        /// Inserts an empty mapping, so a blank row appears and is then filled in through Edit.
        /// Nothing is shown when the insert fails.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            GLAcctCodeAdapter adapter = new GLAcctCodeAdapter();
            GLMappingItem item = new GLMappingItem();
            OpenDB();
            if (adapter.Insert(ref DbConn, item))
            {
                gvAcctCode.EditIndex = -1;
                BindData();
            }
            CloseDB();
        }

        /// <summary>
        /// Handle Creation of G/L Account Code
        /// </summary>
        protected void btnCreateAll_OnClick(object sender, EventArgs e)
        {
            OpenDB();
            GLAcctCodeAdapter adapter = new GLAcctCodeAdapter();
            // The call fills DbConn.dbDataSet under the name "dtAllCode". The table is then read
            // back as Tables[0].
            if (!adapter.GetAllClaimCodeAndSubCode(ref DbConn, "dtAllCode"))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            DataTable dtAllCode = DbConn.dbDataSet.Tables[0];
            if (dtAllCode == null || dtAllCode.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "No Record Found.");
                CloseDB();
                return;
            }
            if (dtAllCode.Rows.Count > 0)
            {
                DataView dv = new DataView(dtAllCode);
                // Sorting by CODE makes the mappings insert grouped by claim code.
                dv.Sort = "CODE";
                DataTable dt = dv.ToTable();
                GLAcctCodeAdapter adp = new GLAcctCodeAdapter();
                foreach (DataRow dr in dt.Rows)
                {
                    GLMappingItem item = new GLMappingItem
                    {
                        sClaimType = dr["CODE"].ToString().Trim(),
                        sSubCode = dr["SUBCLAIM"].ToString().Trim()
                    };
                    // Inserts one mapping for each claim and sub-claim pair. It stops at the first
                    // failure and does not remove the rows already inserted.
                    if (!adp.Insert(ref DbConn, item))
                    {
                        MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
            }
            CloseDB();
            // Redirecting to the same URL reloads the page as a fresh GET, so Page_Load rebinds
            // the grid with the new rows.
            MsgBox.PromptAndRedirect(Page, "Record Added Successfully.", Request.RawUrl);
        }

        /// <summary>
        /// No connection is opened here, because BindFieldTable works only from the ViewState
        /// sub-claim table.
        /// </summary>
        protected void ddlClaimType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindFieldTable();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvAcctCode.PageSize = e.CurrentPageSize;
            // The pager numbers pages from 1 and the grid from 0. Page 3 becomes index 2, and 0 or
            // a negative number becomes index 0.
            gvAcctCode.PageIndex = e.CurrentPageNumber < 1
                ? 0
                : e.CurrentPageNumber - 1;
            custPager.PageSize = e.CurrentPageSize;
            OpenDB();
            BindData();
            CloseDB();
        }
    }
}

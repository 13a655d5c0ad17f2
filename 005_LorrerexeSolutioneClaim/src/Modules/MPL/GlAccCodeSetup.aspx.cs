/*
 * Maintains GL account code mappings in an editable GridView, with one row per claim type and
 * sub-claim pair and a custom pager. On first load, the claim-type list (category "MED") and the
 * whole sub-claim table are read once into ViewState, and the dropdown lookups on later postbacks
 * come from there. Each grid action opens DbConn, changes EditIndex or writes through
 * GLAcctCodeAdapter, calls BindData and closes the connection. BindData neither opens nor closes,
 * so the caller must open DbConn first. RowDataBound fills the edit row's dropdowns, and
 * BindFieldTable refilters sub-claims when the claim type changes.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Modules.MPL
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class GlAccCodeSetup : FrontEndBasePage
    {
        /// <summary>
        /// ViewState keys for the cached lookups: VsMed holds claim-type rows (NAME/ID) and VsSub
        /// holds sub-claim rows (CODE/DESC/MAPCLAIM).
        /// </summary>
        private const string VsMed = "vsMed";
        private const string VsSub = "vsSub";

        protected void Page_Load(object sender, EventArgs e)
        {
            // This must run before BindData, because binding raises RowDataBound, which reads both
            // ViewState tables.
            InitializeControl();

            if (!IsPostBack)
            {
                // Only the first request binds here; postback handlers rebind themselves after
                // changing the grid state.
                OpenDB();
                BindData();
                CloseDB();
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);

            if (!IsPostBack)
            {
                OpenDB();
                // ViewState round-trips with the page, so the null checks limit each lookup to one
                // query for the life of the page.
                if (ViewState[VsMed] == null)
                {
                    var dpd = new DropDownListDataManager();
                    DataTable dtMed = dpd.GetDropDownListCat(ref DbConn, "MED", string.Empty).ToTable();
                    ViewState.Add(VsMed, dtMed.TrimDt());
                }
                if (ViewState[VsSub] == null)
                {
                    DataTable dt = new SubClaimAdapter().GetSubClaim(ref DbConn, null, null);
                    ViewState.Add(VsSub, dt.TrimDt());
                }
                CloseDB();
            }
        }

        /// <summary>
        /// ddl Claim Type on change event, table ref non-panel toc_tx
        /// </summary>
        private void BindFieldTable()
        {
            // EditIndex is -1 when no row is in edit mode, so there is no dropdown to refilter.
            int rowIndex = gvGlAccCode.EditIndex;
            if (rowIndex > -1)
            {
                GridViewRow row = gvGlAccCode.Rows[rowIndex];
                // Cell 2 holds the claim-type dropdown and cell 3 the sub-claim dropdown, so these
                // indexes must match the column order in the markup.
                string selClaimType = ((DropDownList)row.Cells[2].FindControl("ddlClaimType")).SelectedValue.Trim();
                var ddlSubClaim = (DropDownList)row.Cells[3].FindControl("ddlSubClaim");

                if (ddlSubClaim != null)
                {
                    if (!string.IsNullOrEmpty(selClaimType))
                    {
                        // Keeps only the sub-claims mapped to the chosen claim type. For example,
                        // choosing claim "X" leaves just the rows whose MAPCLAIM is 'X'.
                        var dv = new DataView((DataTable)ViewState[VsSub]) { RowFilter = "MAPCLAIM='" + selClaimType + "'" };
                        ddlSubClaim.DataTextField = "DESC";
                        ddlSubClaim.DataValueField = "CODE";
                        ddlSubClaim.DataSource = dv.ToTable();
                        ddlSubClaim.DataBind();
                        // The blank item goes in at index 0 after binding, so the user can leave
                        // the sub-claim unset.
                        ddlSubClaim.Items.Insert(0, new ListItem("", ""));
                    }
                    else
                    {
                        // With no claim type chosen, the sub-claim list is emptied so no sub-claim
                        // can be picked.
                        ddlSubClaim.Items.Clear();
                        ddlSubClaim.DataSource = null;
                        ddlSubClaim.DataBind();
                    }
                }
            }
        }

        protected void gvGlAccCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Rebinding after setting EditIndex is what renders this row with its edit template.
            gvGlAccCode.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvGlAccCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var row = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Cells 0 and 1 must hold the edit and delete link buttons as their first control,
                // or these casts fail.
                LinkButton lbEdit = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lbDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                // While a row is in edit mode, every other row hides its edit and delete links, so
                // only the edited row can be acted on.
                if (gvGlAccCode.EditIndex > -1)
                {
                    lbDelete.Visible = gvGlAccCode.EditIndex == e.Row.RowIndex;
                    lbEdit.Visible = gvGlAccCode.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    lbDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }
                // DataKeys hold the record id at 0, the claim type at 1 and the sub-claim code at
                // 2, so the grid's key order must stay the same.
                string id = gvGlAccCode.DataKeys[e.Row.RowIndex].Values[0].ToString().Trim();
                string claimType = gvGlAccCode.DataKeys[e.Row.RowIndex].Values[1].ToString().Trim();
                string subClaim = gvGlAccCode.DataKeys[e.Row.RowIndex].Values[2].ToString().Trim();

                if (gvGlAccCode.EditIndex > -1)
                {
                    // FindControl finds the dropdowns only in the row being edited; on other rows
                    // it returns null and the null checks skip them.
                    var ddlClaimType = (DropDownList)e.Row.Cells[2].FindControl("ddlClaimType");
                    if (ddlClaimType != null)
                    {
                        ddlClaimType.DataTextField = "NAME";
                        ddlClaimType.DataValueField = "ID";
                        ddlClaimType.DataSource = ViewState[VsMed];
                        ddlClaimType.DataBind();
                        ddlClaimType.Items.Insert(0, new ListItem("", ""));
                        if (!string.IsNullOrEmpty(claimType))
                        {
                            
                            ControlUtil.SelectByValue(ddlClaimType, claimType);
                        }
                    }

                    var ddlSubClaim = (DropDownList)e.Row.Cells[3].FindControl("ddlSubClaim");
                    if (ddlSubClaim != null)
                    {
                        // The filter uses the row's saved claim type so that the stored sub-claim
                        // is in the list to be selected. An empty claim type matches only rows
                        // whose MAPCLAIM is empty.
                        var dv = new DataView((DataTable)ViewState[VsSub]) { RowFilter = "MAPCLAIM='" + claimType + "'" };
                        ddlSubClaim.DataTextField = "DESC";
                        ddlSubClaim.DataValueField = "CODE";
                        ddlSubClaim.DataSource = dv.ToTable();
                        ddlSubClaim.DataBind();
                        ddlSubClaim.Items.Insert(0, new ListItem("", ""));
                        if (!string.IsNullOrEmpty(subClaim))
                        {
                            ControlUtil.SelectByValue(ddlSubClaim, subClaim);
                        }

                    }
                }
                else
                {
                    // In read mode the description is looked up by sub-claim code and claim type
                    // together. With no match, the label keeps its template text.
                    var lblSubClaim = (Label)e.Row.Cells[3].FindControl("lblSubClaim");
                    if (lblSubClaim != null)
                    {
                        var dv = new DataView((DataTable)ViewState[VsSub]) { RowFilter = "CODE='" + subClaim + "' AND MAPCLAIM = '" + claimType + "'" };
                        if (dv.Count > 0)
                        {
                            lblSubClaim.Text = dv[0]["DESC"].ToString().Trim();
                        }
                    }
                }
            }
        }

        protected void gvGlAccCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = gvGlAccCode.Rows[e.RowIndex];
            string code = gvGlAccCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            // If the key id is empty, nothing is saved and the row stays in edit mode.
            if (!string.IsNullOrEmpty(code))
            {
                // Reads the edit row by cell: 2 claim type, 3 sub-claim, 4 account type, 5 account
                // code, 6 description, 7 project code.
                var item = new GLMappingItem
                {
                    Id = code.ToInt32(),
                    sClaimType = ((DropDownList)row.Cells[2].FindControl("ddlClaimType")).SelectedValue.Trim(),
                    sSubCode = ((DropDownList)row.Cells[3].FindControl("ddlSubClaim")).SelectedValue.Trim(),
                    sAccountCode = ((TextBox)row.Cells[5].FindControl("txtAccountCode")).Text, 
                    sAccountDesc = ((TextBox)row.Cells[6].FindControl("txtAccountDesc")).Text,
                    sCode = ((TextBox)row.Cells[4].FindControl("txtAccountType")).Text, // account type
                    sAddtionalAcctCode = ((TextBox)row.Cells[7].FindControl("txtProjectCode")).Text 
                }; // Project code

                var svr = new GLAcctCodeAdapter();
                OpenDB();
                // On success, edit mode ends and the grid rebinds while the connection is still
                // open. On failure, the row stays in edit mode with the user's input.
                if (svr.Update(ref DbConn, item))
                {
                    gvGlAccCode.EditIndex = -1;
                    BindData();

                    MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
                }
                else
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");

                CloseDB();
            }
        }

        protected void gvGlAccCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvGlAccCode.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvGlAccCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string id = gvGlAccCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(id))
            {
                var svr = new GLAcctCodeAdapter();
                OpenDB();
                // On failure, the adapter's error text from DbConn.ErrMsg is shown.
                if (svr.Delete(ref DbConn, id.ToInt()))
                {
                    gvGlAccCode.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
                }
                else
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);

                CloseDB();
            }
        }

        public void BindData()
        {
            var svr = new GLAcctCodeAdapter();
            var item = new GLAcctCodeAdapter.Parameter();
            // The Parameter is passed with its default values, and the whole result goes to both
            // the pager and the grid.
            DataTable dt = svr.GetGlAccCode(ref DbConn, item);

            // The pager gets the grid's page size before SetPager, so its page count matches the
            // grid.
            custPager.PageSize = gvGlAccCode.PageSize;
            custPager.SetPager(dt, null, gvGlAccCode);

            gvGlAccCode.DataSource = dt.TrimDt();
            gvGlAccCode.DataBind();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            var svr = new GLAcctCodeAdapter();
            var item = new GLMappingItem();

            OpenDB();

            // Inserts an empty mapping as a new row for the user to fill in by editing it.
            if (svr.Insert(ref DbConn, item))
            {
                gvGlAccCode.EditIndex = -1;
                BindData();
            }

            CloseDB();
        }

        protected void btnCreateAll_OnClick(object sender, EventArgs e)
        {
            OpenDB();
            var svr = new GLAcctCodeAdapter();
            // The query's rows are read from DbConn.dbDataSet.Tables[0]. Every early exit below
            // closes the connection before it returns.
            if (!svr.GetAllClaimCodeAndSubCode(ref DbConn,"dtAllCode"))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            DataTable dt = DbConn.dbDataSet.Tables[0];
            if (dt == null || dt.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "No Record Found.");
                CloseDB();
                return;
            }
            if (dt.Rows.Count > 0)
            {
                // Rows are sorted by CODE so inserts go in claim-code order. The loop stops at the
                // first failed insert and shows its error.
                DataTable d = new DataView(dt) { Sort = "CODE" }.ToTable(); 
                var svrNew = new GLAcctCodeAdapter();
                foreach (DataRow row in d.Rows)
                {
                    var item = new GLMappingItem
                    {
                        sClaimType = row["CODE"].ToString().Trim(),
                        sSubCode = row["SUBCLAIM"].ToString().Trim(),
                    };
                    if (!svrNew.Insert(ref DbConn, item))
                    {
                        MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }

            }
            CloseDB();

            // Redirecting to the same URL reloads the page, so the grid is rebound from the
            // database.
            MsgBox.PromptAndRedirect(Page, "Record Deleted Successfully.", Request.RawUrl);
        }

        protected void ddlClaimType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs when the edit row's claim type changes, to refilter its sub-claim list.
            BindFieldTable();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvGlAccCode.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the GridView from 0. For example, page 3 becomes
            // PageIndex 2, and any value below 1 becomes 0.
            gvGlAccCode.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            custPager.PageSize = e.CurrentPageSize;
            OpenDB();
            BindData();
            CloseDB();
        }
    }
}

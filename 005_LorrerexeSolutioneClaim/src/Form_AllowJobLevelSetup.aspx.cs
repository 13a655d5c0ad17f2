/*
 * Shows allowance records in a paged grid and lets the user add, edit, delete and cancel edits
 * inline, all on one page. Each handler opens the base connection, calls AllowJobLevelAdapter,
 * resets the grid's EditIndex and rebinds through BindData, then closes the connection. Three
 * lookup tables (sub-claim, claim type, country) are loaded lazily into ViewState. During row
 * binding they turn stored codes into display text or preselect the edit dropdowns. The grid's
 * EditIndex decides which row renders edit controls, so every handler that changes data or pages
 * sets it before BindData.
 */
using System;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using GridViewRow = System.Web.UI.WebControls.GridViewRow;
using LinkButton = System.Web.UI.WebControls.LinkButton;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class AllowJobLevelSetup : FrontEndBasePage
    {
        /// <summary>
        /// Cell indexes into a grid row. Cells 0 and 1 hold the update and delete link buttons, so
        /// the data columns start at 2, and RowUpdating reads each editor from its own cell.
        /// </summary>
        private const Int32 JobLevelCol = 2;
        private const Int32 SubClaimCol = 3;
        private const Int32 ClaimTypeCol = 4;
        private const Int32 CountryCol = 5;
        private const Int32 AmountCol = 6;

        /// <summary>
        /// Loaded from the "SUB" category on first access and cached in ViewState. A blank ID/NAME
        /// row goes in at index 0, so bound dropdowns can start with an empty choice.
        /// </summary>
        public DataTable dtSubClaim
        {
            get
            {
                if (ViewState["dtSubClaim"] == null)
                {
                    base.OpenDB();
                    DropDownListDataManager dropDownListDataManager = new DropDownListDataManager();
                    DataTable dt = dropDownListDataManager.GetDropDownListCat(ref DbConn, "SUB", string.Empty).ToTable();
                    DataRow dr = dt.NewRow();
                    dr["ID"] = "";
                    dr["NAME"] = "";
                    dt.Rows.InsertAt(dr, 0);
                    // Stores the TrimDt result, while this first call returns the untrimmed dt.
                    // Later calls in the same view state return the stored copy.
                    ViewState.Add("dtSubClaim", Helper.TrimDt(dt));
                    base.CloseDB();
                    return dt;
                }
                return (DataTable)ViewState["dtSubClaim"];
            }
        }

        /// <summary>
        /// Same lazy ViewState pattern as dtSubClaim, using the "MED" category.
        /// </summary>
        public DataTable dtClaimType
        {
            get
            {
                if (ViewState["dtClaimType"] == null)
                {
                    base.OpenDB();
                    DropDownListDataManager dropDownListDataManager = new DropDownListDataManager();
                    DataTable dt = dropDownListDataManager.GetDropDownListCat(ref DbConn, "MED", string.Empty).ToTable();
                    DataRow dr = dt.NewRow();
                    dr["ID"] = "";
                    dr["NAME"] = "";
                    dt.Rows.InsertAt(dr, 0);
                    ViewState.Add("dtClaimType", Helper.TrimDt(dt));
                    base.CloseDB();
                    return dt;
                }
                return (DataTable)ViewState["dtClaimType"];
            }
        }
        /// <summary>
        /// Same lazy ViewState pattern, using the "CTY" category.
        /// </summary>
        public DataTable dtCounty
        {
            get
            {
                if (ViewState["dtCounty"] == null)
                {
                    base.OpenDB();
                    DropDownListDataManager dropDownListDataManager = new DropDownListDataManager();
                    DataTable dt = dropDownListDataManager.GetDropDownListCat(ref DbConn, "CTY", string.Empty).ToTable();
                    DataRow dr = dt.NewRow();
                    dr["ID"] = "";
                    dr["NAME"] = "";
                    dt.Rows.InsertAt(dr, 0);
                    ViewState.Add("dtCounty", Helper.TrimDt(dt));
                    base.CloseDB();
                    return dt;
                }
                return (DataTable)ViewState["dtCounty"];
            }
        }

        /// <summary>
        /// Runs on every request. The grid is bound only on first load; on postback, state comes
        /// back from ViewState and each event handler rebinds itself.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                BindData();
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(Page);
        }

        public void BindData()
        {
            base.OpenDB();
            AllowJobLevelAdapter adapter = new AllowJobLevelAdapter();
            AllowJobLevelAdapter.Parameter parameter = new AllowJobLevelAdapter.Parameter();

            // The Parameter is created with no fields set here, so the query uses whatever
            // defaults it carries.
            DataTable dt = adapter.GetAllowance(ref DbConn, parameter);

            // Gives the pager the full result table before the grid is bound to the trimmed copy.
            custPager.SetPager(dt, null, gvAllowance);
            gvAllowance.DataSource = Helper.TrimDt(dt);
            gvAllowance.DataBind();
            base.CloseDB();
        }

        protected void gvAllowance_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                LinkButton lnkUpdate = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lnkDelete = (LinkButton)e.Row.Cells[1].Controls[0];
                // While a row is in edit mode, the update and delete buttons are hidden on every
                // other row, so only the edited row can be saved or removed.
                if (gvAllowance.EditIndex > -1)
                {
                    lnkDelete.Visible = gvAllowance.EditIndex == e.Row.RowIndex;
                    lnkUpdate.Visible = gvAllowance.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    // The confirm dialog returns false on cancel, which stops the delete postback.
                    lnkDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }
                DataRowView dr = (DataRowView)e.Row.DataItem;
                if (dr != null)
                {
                    // FindControl on a cell searches the row's naming container, so looking
                    // through SubClaimCol also finds controls placed in other columns. A label
                    // that is absent yields null and is skipped.
                    var lblClaim = e.Row.Cells[SubClaimCol].FindControl("lblSubClaim") as System.Web.UI.WebControls.Label;
                    // Labels exist only in display rows and dropdowns only in the edit row, so the
                    // null checks decide which branch applies for each row.
                    if (lblClaim != null) lblClaim.Text = Helper.GetCodeDesc(this.dtSubClaim, dr["SUBCODE"].ToString().Trim());

                    var lblClaimType = e.Row.Cells[SubClaimCol].FindControl("lblClaimType") as System.Web.UI.WebControls.Label;
                    if (lblClaimType != null) lblClaimType.Text = Helper.GetCodeDesc(this.dtClaimType, dr["MEDICAL_CODE"].ToString().Trim());

                    var lblCountry = e.Row.Cells[SubClaimCol].FindControl("lblCountry") as System.Web.UI.WebControls.Label;
                    if (lblCountry != null) lblCountry.Text = Helper.GetCodeDesc(this.dtCounty, dr["COUNTRY"].ToString().Trim());

                    var ddlSubClaim = e.Row.Cells[SubClaimCol].FindControl("ddlSubClaim") as System.Web.UI.WebControls.DropDownList;
                    if (ddlSubClaim != null)
                    {
                        // Resets to the blank first entry, giving a defined starting selection
                        // before SelectByValue looks for the stored code.
                        ddlSubClaim.SelectedIndex = 0;
                        ControlUtil.SelectByValue(ddlSubClaim, dr["SUBCODE"].ToString().Trim());
                    }

                    var ddlClaimType = e.Row.Cells[ClaimTypeCol].FindControl("ddlClaimType") as System.Web.UI.WebControls.DropDownList;
                    if (ddlClaimType != null)
                    {
                        ddlClaimType.SelectedIndex = 0;
                        ControlUtil.SelectByValue(ddlClaimType, dr["MEDICAL_CODE"].ToString().Trim());
                    }

                    var ddlCountry = e.Row.Cells[ClaimTypeCol].FindControl("ddlCountry") as System.Web.UI.WebControls.DropDownList;
                    if (ddlCountry != null)
                    {
                        ddlCountry.SelectedIndex = 0;
                        ControlUtil.SelectByValue(ddlCountry, dr["COUNTRY"].ToString().Trim());
                    }
                }
            }
        }

        protected void gvAllowance_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {
            // The first DataKeys value is the record id. An empty key skips the delete, but
            // CloseDB below still runs.
            string keyValue = gvAllowance.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(keyValue))
            {
                AllowJobLevelAdapter adapter = new AllowJobLevelAdapter();
                base.OpenDB();
                if (adapter.Delete(ref DbConn, keyValue.ToInt32()))
                {
                    // Clears edit mode and rebinds so the removed row drops out of the grid before
                    // the message appears.
                    gvAllowance.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                }
            }
            base.CloseDB();
        }

        protected void gvAllowance_RowUpdating(object sender, System.Web.UI.WebControls.GridViewUpdateEventArgs e)
        {
            // The update button is visible only on the edited row, so this row holds the edit
            // template controls these casts expect.
            string keyValue = gvAllowance.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            GridViewRow row = gvAllowance.Rows[e.RowIndex];
            AllowanceItem item = new AllowanceItem
                    {
                        Id = keyValue.ToInt32(),
                        sJobLevel = ((System.Web.UI.WebControls.TextBox)row.Cells[JobLevelCol].FindControl("txtJobLevel")).Text,
                        sSubClaim = ((System.Web.UI.WebControls.DropDownList)row.Cells[SubClaimCol].FindControl("ddlSubClaim")).SelectedValue.Trim(),
                        sClaimCode = ((System.Web.UI.WebControls.DropDownList)row.Cells[ClaimTypeCol].FindControl("ddlClaimType")).SelectedValue.Trim(),
                        sCountryCode = ((System.Web.UI.WebControls.DropDownList)row.Cells[CountryCol].FindControl("ddlCountry")).SelectedValue.Trim(),
                        dAmount = ((Lorrerex.eSolution.Controls.WebNumericEdit)row.Cells[AmountCol].FindControl("wneAmount")).Text.ToDouble()
                    };

            AllowJobLevelAdapter adapter = new AllowJobLevelAdapter();
            base.OpenDB();
            // On success the row leaves edit mode and is rebound, so it shows read-only labels
            // again. On failure it stays in edit mode with the user's input.
            if (adapter.Update(ref DbConn, item))
            {
                gvAllowance.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
            }
            base.CloseDB();
        }

        /// <summary>
        /// Empty handler; commands are handled by the dedicated row events.
        /// </summary>
        protected void gvAllowance_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {

        }

        protected void gvAllowance_RowCancelingEdit(object sender, System.Web.UI.WebControls.GridViewCancelEditEventArgs e)
        {
            // Leaving edit mode requires a rebind so the row renders its display template again.
            gvAllowance.EditIndex = -1;
            BindData();
        }

        protected void gvAllowance_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            // Rebinding after setting EditIndex makes the chosen row render its edit template, and
            // the RowDataBound rules hide the other rows' buttons.
            gvAllowance.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            AllowJobLevelAdapter adapter = new AllowJobLevelAdapter();
            // Inserts an AllowanceItem with no fields set. Its values are then filled in by
            // editing the new row in the grid.
            AllowanceItem item = new AllowanceItem();
            base.OpenDB();
            if (adapter.Insert(ref DbConn, item))
            {
                gvAllowance.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(Page, "Record Added Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
            }
            base.CloseDB();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvAllowance.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // The pager numbers pages from 1 and the grid from 0, so page 3 becomes index 2, and 0
            // or a negative number maps to index 0.
            gvAllowance.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            // Clears edit mode so an edit index from the old page does not carry over to a
            // different row on the new page.
            gvAllowance.EditIndex = -1;
            this.BindData();
        }

    }
}

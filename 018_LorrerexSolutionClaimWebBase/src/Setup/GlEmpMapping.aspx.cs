/*
 * Lets the user map employees to vendor codes in a paged, sortable, searchable grid, with editing,
 * adding, deleting and a bulk create. BindData loads all mappings through GlEmpMappingHandler,
 * shows the create row only when none exist, and applies the sort and text filter. When asked, it
 * also puts a blank row at the top in edit mode for a new entry. RowUpdating then inserts or
 * updates, depending on whether the row's key id is above zero. EmployeeTable is cached in view
 * state and supplies employee names for the labels, the choices in each row's employee drop-down,
 * and the rows for bulk create.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

using EF2 = Lorrerex.Solution.Claim.Core.Params.EmployeeParam.Fields;
using EF3 = Lorrerex.Solution.Claim.Core.Params.EmployeeParam.OrderBys;
using WU2 = Lorrerex.Solution.Claim.Web.Base.Core.Utils.WebUtil;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BaseGlEmpMappingSetup : BasePage
    {
        #region Objects
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.Control trCreate;
        protected System.Web.UI.WebControls.Button btnCreate;
        protected System.Web.UI.WebControls.Label lblSortBy;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected System.Web.UI.WebControls.DropDownList ddlSearch;
        protected TextBox txtSearch;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.GridView gvEmpMapping;
        protected BaseCustomPager pager;

        #endregion


        #region State

        /// <summary>
        /// Employees fetched with the Resign field and a TerminationDate of SignInToken.ActiveDate,
        /// ordered by EMP_NO. The table is stored in ViewState under "VsEmployee" after the first
        /// read. Every row binding, and every later postback, reuses that one copy instead of
        /// querying again.
        /// </summary>
        DataTable EmployeeTable
        {
            get
            {
                if (ViewState["VsEmployee"] == null)
                {
                    EmployeeParam p = new EmployeeParam
                    {
                        Field = EF2.Resign,
                        Query = { TerminationDate = SignInToken.ActiveDate },
                        OrderBy = EF3.EMP_NO
                    };

                    DataTable tbl = Handler.Get<EmployeeEntity, EmployeeParam>(p);
                    ViewState.Add("VsEmployee", tbl);

                    return tbl;
                }
                else
                    return (DataTable)ViewState["VsEmployee"];
            }
        }
        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    // Binding only on the first request lets the grid rebuild its rows from view
                    // state on postback, so that DataKeys and the edited controls can be read in
                    // the handlers.
                    if (!Page.IsPostBack)
                    {
                        BindData(false);
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #region gvEmpMapping

        protected void gvEmpMapping_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvEmpMapping_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                Label lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                // The label shows the employee name from EmployeeTable followed by the number in
                // brackets. For EMP_NO 1001, the text ends with " [1001]".
                if (lblEmpNo != null && !string.IsNullOrEmpty(Extensions.ToTrim(drv["EMP_NO"]))) {
                    lblEmpNo.Text = DataUtil.GetEmpName(EmployeeTable, Extensions.ToTrim(drv["EMP_NO"])) + " [" + Extensions.ToTrim(drv["EMP_NO"]) + "]";
                }

                DropDownList ddlEmpNo = (DropDownList)e.Row.FindControl("ddlEmpNo");
                // The drop-down exists only in the edit row. A blank first item is added and
                // selected, so an empty EMP_NO (as in a new row) leaves no employee chosen.
                // WU2.SelectByValue is then given the row's EMP_NO.
                if (ddlEmpNo != null) {
                    BindDdl(ddlEmpNo, EmployeeTable, true, "EMP_NO", "EMP_NAME");
                    ddlEmpNo.Items.Insert(0, new ListItem("", ""));
                    ddlEmpNo.SelectedIndex = 0;
                    WU2.SelectByValue(ddlEmpNo, Extensions.ToTrim(drv["EMP_NO"]));
                }

                Label lblVendorCode = (Label)e.Row.FindControl("lblVendorCode");
                if (lblVendorCode != null && !string.IsNullOrEmpty(Extensions.ToTrim(drv["VENDOR_CODE"]))) {
                    lblVendorCode.Text = Extensions.ToTrim(drv["VENDOR_CODE"]);
                }

                TextBox txtVendorCode = (TextBox)e.Row.FindControl("txtVendorCode");
                if (txtVendorCode != null && !string.IsNullOrEmpty(Extensions.ToTrim(drv["VENDOR_CODE"]))) {
                    txtVendorCode.Text = Extensions.ToTrim(drv["VENDOR_CODE"]);
                }
            }
        }

        protected void gvEmpMapping_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvEmpMapping.EditIndex = e.NewEditIndex;
            BindData(false);
        }

        protected void gvEmpMapping_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvEmpMapping.EditIndex = -1;
            BindData(false);
        }

        protected void gvEmpMapping_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // Position 0 of the row's DataKeys is read as the mapping id. A row whose id converts
            // to 0 or less is treated as new and inserted below, which covers the blank row added
            // by BindData(true).
            int empMappingId = (gvEmpMapping.DataKeys[e.RowIndex].Values.Count > 0 ? Extensions.ToInt(gvEmpMapping.DataKeys[e.RowIndex].Values[0]) : 0);
            GridViewRow row = gvEmpMapping.Rows[e.RowIndex];

            // The employee number comes from the drop-down. The vendor code is taken from the text
            // box as typed, without trimming.
            GlEmpMappingEntity newEntity = new GlEmpMappingEntity
            {
                Id = empMappingId,
                EmpNo = ((DropDownList)row.FindControl("ddlEmpNo")).SelectedValue,
                VendorCode = ((TextBox)row.FindControl("txtVendorCode")).Text,
            };

            if (newEntity.Id > 0)
                Handler.Update<GlEmpMappingEntity>(newEntity, null, true);
            else
                Handler.Insert<GlEmpMappingEntity>(newEntity, null, true);

            // Clearing EditIndex and rebinding with false also drops the blank insert row, because
            // that row exists only in tables built with isInserting set to true.
            gvEmpMapping.EditIndex = -1;
            BindData(false);
            MsgBox.Prompt(Page, ((newEntity.Id > 0) ? "Record has been updated." : "Record has been inserted."));
        }

        protected void gvEmpMapping_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int empMappingId = (gvEmpMapping.DataKeys[e.RowIndex].Values.Count > 0 ? Extensions.ToInt(gvEmpMapping.DataKeys[e.RowIndex].Values[0]) : 0);

            GlEmpMappingEntity newEntity = new GlEmpMappingEntity
            {
                Id = empMappingId,
            };

            // A row with no positive id, such as the unsaved blank row, is not deleted, and the
            // grid is neither rebound nor followed by a message.
            if (newEntity.Id > 0)
            {
                Handler.Delete<GlEmpMappingEntity>(newEntity, null, true);

                gvEmpMapping.EditIndex = -1;
                BindData(false);
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }
        #endregion
                
        #region btnSearch

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData(false);
        }

        #endregion

        #region btnAddRow

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // Rebinds with a blank editable row at the top for entering a new mapping.
            BindData(true);
        }
        #endregion
               
        #region ddlSortBy

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData(false);
        }

        #endregion

        #region btnCreate

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            // Creates one mapping per employee in EmployeeTable, in EMP_NO order, with only EmpNo
            // set, using one Insert call per row. The trCreate control that SetControlStatus
            // manages is shown only while no mappings exist.
            DataTable dt = EmployeeTable;
            // A null or empty employee table ends with a message and no inserts.
            if (dt == null || dt.Rows.Count < 1)
            {
                MsgBox.Prompt(Page, "No records found.");
            }
            else
            {
                DataView dv = new DataView(dt);
                dv.Sort = "EMP_NO";

                DataTable tbl = dv.ToTable();
                foreach (DataRow r in tbl.Rows)
                {
                    GlEmpMappingEntity newEntity = new GlEmpMappingEntity
                    {
                        EmpNo = Extensions.ToTrim(r["EMP_NO"]),
                    };
                    Handler.Insert<GlEmpMappingEntity>(newEntity, null, true);
                }

                BindData(false);
                MsgBox.Prompt(Page, String.Format("{0} has been created.", "Employee Vendor Code Table"));  
            }
        }
        #endregion
        
        #region pager
        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvEmpMapping.EditIndex = -1;
            gvEmpMapping.PageSize = e.CurrentPageSize;
            pager.PageSize = e.CurrentPageSize;
            // Converts the pager's 1-based page number to the grid's 0-based PageIndex, so page 2
            // becomes index 1, and 0 or a negative number becomes 0. Edit mode is cleared so the
            // edit row does not carry over to another page.
            gvEmpMapping.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;

            BindData(false);
        }
        #endregion
        #endregion
                
        #region Methods

        void BindData(bool isInserting = false)
        {
            GlEmpMappingHandler handler = new GlEmpMappingHandler(Credential);
            // Mappings are queried with Credential.TerminatedDate as the termination date, while
            // EmployeeTable uses SignInToken.ActiveDate. A new ChildItem is passed as Child.
            GlEmpMappingParam p = new GlEmpMappingParam
            {
                Query = { TerminationDate = Credential.TerminatedDate },
                Child = new ChildItem()
            };

            DataTable tbl = handler.Get(p);
            // Create-row visibility is set from the unfiltered result. A search that matches
            // nothing therefore does not bring the create option back.
            SetControlStatus(tbl);

            DataView dv = new DataView(tbl);
            dv.Sort = ddlSortBy.SelectedValue;
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";
            tbl = dv.ToTable();

            // The blank row is added after sorting and filtering so that it stays first, and
            // EditIndex 0 opens it for editing. Its empty EMP_NO and VENDOR_CODE leave the
            // drop-down on its blank item and the text box empty during row binding.
            if (isInserting)
            {
                tbl.Rows.InsertAt(tbl.NewRow(), 0);
                gvEmpMapping.EditIndex = 0;
            }

            pager.SetPager(tbl, null, gvEmpMapping);
            gvEmpMapping.DataSource = tbl;
            gvEmpMapping.DataBind();
        }

        private void InitControls()
        {
            WU2.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
                SignInToken.Location = "GL Emp Mapping Setup";
        }

        private void SetControlStatus(DataTable dt)
        {
            // The create row is visible only when the load returned null or no rows.
            trCreate.Visible = (dt == null || dt.Rows.Count == 0);
        }
        #endregion
            
    }
}

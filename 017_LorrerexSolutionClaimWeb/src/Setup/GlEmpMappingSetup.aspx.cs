/*
 * Runs an admin setup grid that maps employee numbers to vendor codes, with in-place edit, insert,
 * delete and a one-click bulk creation of mappings. Page_Load checks the role and binds once on
 * the first request. Every grid event changes EditIndex and then hands off to BindData. The
 * employee list is fetched once into ViewState through EmployeeTable. RowDataBound reads that
 * cached list for display names and edit dropdowns, and btnCreate_Click reads it as the source of
 * new rows.
 */
namespace Lorrerex.Solution.Claim.Web.Setup
{
    #region

    using System;
    using System.Data;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    using Lorrerex.Misc;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Shared.Handlers;
    using Lorrerex.Solution.Claim.Core;
    using Lorrerex.Solution.Claim.Core.Entities;
    using Lorrerex.Solution.Claim.Core.Params;
    using Lorrerex.Solution.Claim.Core.Utils;
    using Lorrerex.Solution.Claim.Web.Core;
    using Lorrerex.Solution.Claim.Web.Core.Utils;
    using Lorrerex.Solution.Shared.Params.Querys;
    using Lorrerex.Web.Controls;
    using Lorrerex.Web.Misc.MsgBoxs;

    #endregion

    [RoleAttribute("admin")]
    public partial class GlEmpMappingSetup : BasePage
    {
        #region Properties

        /// <summary>
        /// Lazily loads and caches the employee list in ViewState under VsEmployee. The first
        /// access queries the handler and stores the result. Later accesses, including on
        /// postbacks, return the cached table without querying again.
        /// </summary>
        private DataTable EmployeeTable
        {
            get
            {
                if (ViewState["VsEmployee"] == null)
                {
                    // The query asks for the employee-name field, sets TerminationDate to the
                    // signed-in active date and orders by ascending employee number.
                    var param = new EmployeeParam { Field = EmployeeParam.Fields.EmpName };
                    ((EmpQuerys)param.Query).TerminationDate = SignInToken.ActiveDate;
                    param.OrderBy = EmployeeParam.OrderBys.AscendingByEmpNo;
                    DataTable dt = Handler.Get<EmployeeEntity, EmployeeParam>(param);
                    ViewState.Add("VsEmployee", dt);
                    return dt;
                }

                return (DataTable)ViewState["VsEmployee"];
            }
        }

        #endregion

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            #region 授權檢視

            // Only the hr and admin roles continue. Any other role, including the empty role
            // already rejected in InitControls, hides the whole page and skips data binding.
            switch (Credential.Role)
            {
                case "hr":
                    break;

                case "admin":
                    break;

                default:
                    Page.Visible = false;
                    return;
            }
            #endregion

            // Binding only on the first request keeps postback events from being overwritten by a
            // fresh bind before their handlers run.
            if (!Page.IsPostBack)
            {
                BindData(false);
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvEmpMapping_RowCommand(object sender, GridViewCommandEventArgs e) {}

        protected void gvEmpMapping_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var drv = (DataRowView)e.Row.DataItem;

                var lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                // The read-only label shows the employee name looked up from the cached list,
                // followed by the number in brackets, e.g. "Name [E001]". An empty EMP_NO leaves
                // the label untouched.
                if (lblEmpNo != null && !string.IsNullOrEmpty(drv["EMP_NO"].ToTrim()))
                {
                    lblEmpNo.Text = DataUtil.GetEmpName(EmployeeTable, drv["EMP_NO"].ToTrim()) + " ["
                                    + drv["EMP_NO"].ToTrim() + "]";
                }

                var ddlEmpNo = (DropDownList)e.Row.FindControl("ddlEmpNo");
                if (ddlEmpNo != null)
                {
                    // The edit dropdown is filled from the cached employee list and gets a blank
                    // first item. It defaults to that blank item before the stored EMP_NO is
                    // matched, so a number missing from the list leaves the row blank.
                    BindDdl(ddlEmpNo, EmployeeTable, true, "EMP_NO", "EMP_NAME");
                    ddlEmpNo.Items.Insert(0, new ListItem("", ""));
                    ddlEmpNo.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlEmpNo, drv["EMP_NO"].ToTrim());
                }

                var lblVendorCode = (Label)e.Row.FindControl("lblVendorCode");
                if (lblVendorCode != null && !string.IsNullOrEmpty(drv["VENDOR_CODE"].ToTrim()))
                {
                    lblVendorCode.Text = drv["VENDOR_CODE"].ToTrim();
                }

                var txtVendorCode = (TextBox)e.Row.FindControl("txtVendorCode");
                if (txtVendorCode != null && !string.IsNullOrEmpty(drv["VENDOR_CODE"].ToTrim()))
                {
                    txtVendorCode.Text = drv["VENDOR_CODE"].ToTrim();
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
            // The record Id is the first DataKey value, or 0 when the row has no key. Rows added
            // without a stored record therefore fall through to Insert instead of Update.
            int iD = gvEmpMapping.DataKeys[e.RowIndex].Values.Count > 0
                         ? gvEmpMapping.DataKeys[e.RowIndex].Values[0].ToInt()
                         : 0;

            var dr = gvEmpMapping.Rows[e.RowIndex];
            var entity = new GlEmpMappingEntity
                             {
                                 Id = iD,
                                 EmpNo = ((DropDownList)dr.FindControl("ddlEmpNo")).SelectedValue,
                                 VendorCode = ((TextBox)dr.FindControl("txtVendorCode")).Text
                             };

            if (entity.Id > 0) Handler.Update(entity);
            else Handler.Insert(entity);

            gvEmpMapping.EditIndex = -1;
            BindData(false);

            // The message follows the same Id test as the Update/Insert choice, so it matches the
            // action taken.
            MsgBox.Prompt(Page, entity.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        protected void gvEmpMapping_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int iD = gvEmpMapping.DataKeys[e.RowIndex].Values.Count > 0
                         ? gvEmpMapping.DataKeys[e.RowIndex].Values[0].ToInt()
                         : 0;

            var entity = new GlEmpMappingEntity { Id = iD };

            // A row with no positive Id is silently ignored: nothing is deleted, the grid is not
            // rebound and no message is shown.
            if (entity.Id > 0)
            {
                Handler.Delete(entity);
                gvEmpMapping.EditIndex = -1;
                BindData(false);
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData(false);
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            BindData(true);
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            DataTable dt = EmployeeTable;
            if (dt == null || dt.Rows.Count < 1)
            {
                MsgBox.Prompt(Page, "No records found.");
                return;
            }

            // Sorting a DataView copy by EMP_NO fixes the insert order. Each employee then yields
            // one Insert carrying only EmpNo, leaving VendorCode to be filled in later by editing.
            var dv = new DataView(dt);
            dv.Sort = "EMP_NO";
            DataTable dtEmployee = dv.ToTable();
            foreach (DataRow dr in dtEmployee.Rows)
            {
                var entity = new GlEmpMappingEntity { EmpNo = dr["EMP_NO"].ToTrim() };
                Handler.Insert(entity);
            }

            BindData(false);

            MsgBox.Prompt(Page, string.Format("{0} has been created.", "Employee Vendor Code Table"));
        }

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData(false);
        }

        #endregion

        #region Methods

        private void InitControls()
        {
            // Disables caching of the page. It then hides the page when no role is present and
            // returns before setting the location label.
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "GL Emp Mapping Setup";
        }

        private void SetControlStatus(DataTable dt)
        {
            trCreate.Visible = dt == null || dt.Rows.Count == 0;
        }

        #endregion
    }
}

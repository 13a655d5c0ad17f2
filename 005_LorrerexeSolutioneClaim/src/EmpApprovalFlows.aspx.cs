/*
 * Code-behind for a page that shows employee approval flows in a paged grid, filtered by an
 * employee drop-down, where a user can change a row's approval path code. On first load it sets a
 * column header, fills the employee list, binds the grid and loads the approval path list, all
 * inside one OpenDB/CloseDB pair. Each later event (edit, cancel, page change, employee change)
 * first sets grid state, then calls BindData between OpenDB and CloseDB. BindData uses the shared
 * DbConn but does not open it itself. Row binding fills each row's path drop-down from the list
 * kept in ViewState, and row updating saves the chosen path and then reloads the page.
 */
using System;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim
{
    using System.Data;
    using Class;
    using Data;
    using WebUtil;

    /// <summary>
    /// This class represent the code behind for EmpApprovalFlows.aspx
    /// </summary>
    public partial class EmpApprovalFlows : ApprovalFlowBasePage
    {
        /// <summary>
        /// ViewState key passed to GetAppPathData on first load, and read back in RowDataBound to
        /// get the approval path list on later postbacks.
        /// </summary>
        private const string VsAppPathListList = "VsAppPathListList";

        /// <summary>
        /// Page on load
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitialControl();

                OpenDB();

                FillDdl();
                BindData();

                GetAppPathData(VsAppPathListList, true);

                CloseDB();                
            }
        }

        /// <summary>
        /// Initial Control
        /// </summary>
        protected void InitialControl()
        {
            // Column 3's header comes from the description of the current session's approval
            // category, so the header follows the category.
            gvEmpApproval.Columns[3].HeaderText = Helper.GetApprovalCategory(EClaimSession.NewApprovalCategory, "Desc");
        }

        /// <summary>
        /// Fill Drop Down List
        /// </summary>
        public void FillDdl()
        {
            ClmEmployeeAdapter clmEmployeeAdapter = new ClmEmployeeAdapter();
            // Loads employees as of the login date. The result is bound to the drop-down by name
            // and number.
            DataTable dt = clmEmployeeAdapter.GetAllEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), null, "TERMINATION_DATE");

            // When no employees come back, the list stays empty and gets no blank entry.
            // SelectedIndex is then -1, so BindData uses an empty employee number.
            if (dt != null && dt.Rows.Count > 0)
            {
                ddlEmpNo.DataTextField = "EMP_NAME";
                ddlEmpNo.DataValueField = "EMP_NO";
                ddlEmpNo.DataSource = dt;
                ddlEmpNo.DataBind();
                // The blank first entry stands for "no employee". BindData treats index 0 as no
                // filter.
                ddlEmpNo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Bind Data
        /// </summary>
        public void BindData()
        {
            ClmAppFlowMasterAdapter clmAppFlowMasterAdapter = new ClmAppFlowMasterAdapter();
            // Index 0 (blank) and -1 (empty list) both give an empty string. Only a real selection
            // passes its trimmed value.
            string emp_No = ddlEmpNo.SelectedIndex > 0 ? ddlEmpNo.SelectedValue.Trim() : string.Empty;

            // The adapter fills the table "dtEmpMasterFlow" in DbConn's DataSet. On failure it
            // shows DbConn's error, closes the connection and leaves the grid as it was.
            if (!clmAppFlowMasterAdapter.GetEmpMasterAndChildFlow(ref DbConn, "dtEmpMasterFlow", emp_No, EClaimSession.NewApprovalCategory))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dt = DbConn.dbDataSet.Tables["dtEmpMasterFlow"];
            // The pager is given the same table before the grid binds.
            custPager.SetPager(dt, null, gvEmpApproval);
            gvEmpApproval.DataSource = dt;
            gvEmpApproval.DataBind();
        }

        /// <summary>
        /// Employee Approval Row Editing
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected void gvEmpApproval_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Rebinding after setting EditIndex draws that row in edit mode.
            gvEmpApproval.EditIndex = e.NewEditIndex;

            OpenDB();

            BindData();

            CloseDB();
        }

        /// <summary>
        /// Employee Approval Row Data Bound
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected void gvEmpApproval_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is null for header, footer and pager rows, so only data rows with a bound
            // item get a drop-down.
            var drView = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow && drView != null)
            {
                // A missing ViewState entry gives a null source, so the list holds only the blank
                // entry added below.
                var dtAppPathList = (ViewState[VsAppPathListList] != null) ? (DataTable)ViewState[VsAppPathListList] : null;

                var ddlAppPathCode = (DropDownList)e.Row.Cells[6].FindControl("ddlAppPathCode");
                if (ddlAppPathCode != null)
                {
                    ddlAppPathCode.DataTextField = "APP_PATH_CODE";
                    ddlAppPathCode.DataValueField = "APP_PATH_CODE";
                    ddlAppPathCode.DataSource = dtAppPathList;
                    ddlAppPathCode.DataBind();
                    ddlAppPathCode.Items.Insert(0, new ListItem("", ""));

                    // A row with no stored path code keeps the blank entry selected.
                    if (!string.IsNullOrEmpty(drView["APP_PATH_CODE"].ToString().Trim()))
                    {
                        ControlUtil.SelectByValue(ddlAppPathCode, drView["APP_PATH_CODE"].ToString().Trim());
                    }
                }
            }
        }

        /// <summary>
        /// Employee Approval Row Updating
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected void gvEmpApproval_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var row = gvEmpApproval.Rows[e.RowIndex];
            // DataKeys value 0 is taken as the master id and value 1 as the upper limit. This
            // depends on the order of the grid's DataKeyNames.
            var masterId = gvEmpApproval.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            var limitTo = gvEmpApproval.DataKeys[e.RowIndex].Values[1].ToString().Trim();

            OpenDB();

            ClmAppFlowChildAdapter clmAppFlowChildAdapter = new ClmAppFlowChildAdapter();
            // The lower limit is parsed from the row's label text and the upper limit from the
            // data key. Together with the master id, they identify the child flow whose path code
            // is updated.
            ClmAppFlowChildItem clmAppFlowChildItem = new ClmAppFlowChildItem
            {
                App_Path_Code = ((DropDownList)row.Cells[1].FindControl("ddlAppPathCode")).SelectedValue.Trim(),
                MasterId = masterId.ToInt32(),
                Limit_From = ((Label)row.Cells[1].FindControl("lblLimitFrom")).Text.ToDouble(),
                Limit_To = limitTo.ToDouble()
            };

            if (!clmAppFlowChildAdapter.UpdateAppPath(ref DbConn, clmAppFlowChildItem))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                return;
            }

            // Redirecting to the same raw URL reloads the page from the start, so edit mode ends
            // and the grid shows the saved value.
            MsgBox.PromptAndRedirect(Page, "Record Updated Successfully.", Request.RawUrl);

            CloseDB();
        }

        /// <summary>
        /// Employee Approval Row Cancel
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected void gvEmpApproval_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // -1 takes the grid out of edit mode before it is rebound.
            gvEmpApproval.EditIndex = -1;
            
            OpenDB();

            BindData();

            CloseDB();
        }

        /// <summary>
        /// Pager Page Change
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvEmpApproval.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and GridView from 0. For example, page 3 gives index
            // 2, and 0 or less gives index 0.
            gvEmpApproval.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;

            OpenDB();

            BindData();

            CloseDB();
        }

        /// <summary>
        /// Drop Down List Selected Index Changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected void ddlEmpNo_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds with the newly selected employee. PageIndex and EditIndex keep their current
            // values.
            OpenDB();
            BindData();
            CloseDB();
        }
    }
}

/*
 * Lists approver records, read with the employee table joined and the query's EmailAlert set to 0,
 * in a paged grid, and lets the user change one row's email alert flag. Paging, edit and cancel
 * all set the grid's page or edit state first, then open the connection, rebind through BindData
 * and close it. A row update builds an item from that row's data keys and checkbox and saves it
 * through the adapter. On success it prompts and sends the browser back to the same URL.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    
    public class EmailNotificationSetup : BasePage
    {
        /// <summary>
        /// The adapter fills a table under this name in the connection's dataset, and BindData
        /// reads it back by the same name.
        /// </summary>
        private const string sTableName = "dtApprover";

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected GridView gvApprover;
        protected Pager custPager;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request loads data here; on postbacks the event handlers rebind after
            // they change the grid's state.
            if (!IsPostBack)
            {
                OpenDB();
                BindData();
                CloseDB();
            }
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvApprover.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid counts from 0, so page 3 becomes index 2;
            // values below 1 fall back to index 0.
            gvApprover.PageIndex = e.CurrentPageNumber < 1 ? 0 : (e.CurrentPageNumber - 1);
            custPager.PageSize = e.CurrentPageSize;

            OpenDB();
            BindData();
            CloseDB();
        }

        protected void BindData()
        {
            ClmAppApproverAdapter aAppr = new ClmAppApproverAdapter();
            ClmAppApproverAdapter.Parameter Param = new ClmAppApproverAdapter.Parameter();

            Param.Query.JoinEmployeeTbl = true;
            Param.Query.EmailAlert = 0;

            // On failure the error is shown, the connection is closed and the grid is not bound.
            if (!aAppr.Open(ref DbConn, sTableName, Param))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dt = DbConn.dbDataSet.Tables[sTableName];
            Helper.TrimDt(dt);

            // The pager is set up even for an empty result, but the grid is bound only when rows
            // exist, so an empty result leaves the grid without a data source on this request.
            custPager.SetPager(dt, null, gvApprover);
            if (dt != null && dt.Rows.Count > 0)
            {
                gvApprover.DataSource = dt;
                gvApprover.DataBind();
            }
        }

        protected void gvApprover_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The edit index must be set before rebinding so that the chosen row renders with its
            // edit template.
            gvApprover.EditIndex = e.NewEditIndex;
            
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvApprover_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lb = (LinkButton)e.Row.Cells[0].Controls[0];
                // While a row is in edit mode, the command link in cell 0 is hidden on every other
                // row, so only one row can be edited at a time.
                if (gvApprover.EditIndex > -1)
                {
                    lb.Visible = (gvApprover.EditIndex == e.Row.RowIndex);
                }

                if (drv != null)
                {
                    CheckBox chkEmailAlert = (CheckBox)e.Row.Cells[2].FindControl("chkEmailAlert");
                    // If EMAIL_ALERT is blank, the checkbox keeps its default state instead of
                    // being converted.
                    if (chkEmailAlert != null && !String.IsNullOrEmpty(drv["EMAIL_ALERT"].ToString().Trim()))
                    {
                        chkEmailAlert.Checked = drv["EMAIL_ALERT"].ToDbBoolean().Value;
                    }

                    Label lblEmailAlert = (Label)e.Row.Cells[2].FindControl("lblEmailAlert");
                    if (lblEmailAlert != null)
                    {
                        lblEmailAlert.Text = Helper.ReturnYesNo(lblEmailAlert.Text.Trim());
                    }
                }
            }
        }

        protected void gvApprover_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow gr = gvApprover.Rows[e.RowIndex];

            // The data keys are ordered as approver ID, approver code and employee number; the
            // code and employee number identify the record to save.
            int nAPPROVER_ID = gvApprover.DataKeys[e.RowIndex].Values[0].ToString().ToInt();
            String strAPPROVER_CODE = gvApprover.DataKeys[e.RowIndex].Values[1].ToString().Trim();
            String strEmpNo = gvApprover.DataKeys[e.RowIndex].Values[2].ToString().Trim();
            
            OpenDB();            
            ClmAppApproverAdapter aappapprover = new ClmAppApproverAdapter();
            ClmApproverNotifyItem item = new ClmApproverNotifyItem()
            {
                Emp_No = strEmpNo,
                Approver_Code = strAPPROVER_CODE,
                Email_Alert = ((CheckBox)gr.Cells[2].FindControl("chkEmailAlert")).Checked
            };
            // On failure the error is shown and the handler stops, leaving the row in edit mode.
            if (aappapprover.UpdateApproverNotify(ref DbConn, false, item) == false)
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                return;
            }
            // On success the current raw URL is passed as the redirect target, so the page is
            // requested again and shows the saved value.
            MsgBox.PromptAndRedirect(Page, "Record Updated Successfully.", Request.RawUrl);

            CloseDB();
        }

        protected void gvApprover_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // An edit index of -1 takes every row out of edit mode before the grid is rebound.
            gvApprover.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }
}
}

/*
 * Shows employees in a paged grid that the user can search, and lets the user delete an employee
 * or open that employee's salary setup. Every load, search and page change goes through BindData.
 * BindData reads the current number and name boxes and, when the logged-in application is eJob,
 * also limits the rows to the user's branch. Row commands carry the employee key in the command
 * argument. A successful delete redirects back to this page, and the salary link is hidden in
 * every application other than eJob.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Setup
{
    public partial class EmpProfileSetup : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
               // Only the first GET binds here; postbacks rebind from the search, paging or
               // command handlers instead.
               BindData();           
            }
        }

        private void BindData()
        {
            // The same name keys the table inside DbConn's data set, and the grid reads it back by
            // that name.
            string dtEmp = "dtEmp";

            OpenDB();
            EmpAdapter.Parameter param = new EmpAdapter.Parameter();
            // The filters come from the search boxes on every bind, so paging keeps whatever
            // criteria are typed at that moment.
            param.Query.EmpNo = txtSNo.Value;
            param.Query.EmpName = txtSName.Value;
            if (LoginSession.EApplication.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                param.Query.BranchCode = LoginSession.EmpBranchCode;
            EmpSingleton.Instance.Open(ref DbConn, dtEmp, param);
            DataSet ds = DbConn.dbDataSet;
            CloseDB();

            clGridView.DataSource = ds.Tables[dtEmp];
            clGridView.DataBind();
        }

        protected void clGridView_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The new index must be set before rebinding, or the grid would draw the old page
            // again.
            clGridView.PageIndex = e.NewPageIndex;
            BindData();
        }

        protected void clGridView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Delete")
            {
                int rowindex = int.Parse(e.CommandArgument.ToString());

                EmpItem ei = new EmpItem();
                // The command argument is passed on as the employee Id that the delete removes.
                ei.Id = e.CommandArgument.ToString();

                OpenDB();
                bool iReturn = EmpSingleton.Instance.Delete(ref DbConn, false,ei);
                CloseDB();
                // On failure the database error is shown and the grid stays as it is. On success a
                // redirect reloads the page as a fresh GET, so the posted search values are
                // dropped.
                if (!iReturn)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                }
                else
                    Response.Redirect("EmpProfileSetup.aspx");
            }

            else if (e.CommandName == "SalarySetup")
            {
                string empno = e.CommandArgument.ToString();
                // The page title kept in the session is set before leaving for the eJob salary
                // page, which receives the employee number in EMP_NO.
                LoginSession.Page = "Employee Salary Setup";
                Response.Redirect("../eJob/EJEmpSalarySetup.aspx?EMP_NO=" + empno);
            }
        }

        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
           
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected  void Page_Error(object sender, EventArgs e)
        {
            Exception objError = Server.GetLastError();
            // Handle specific exception.
            if (objError is System.Web.HttpRequestValidationException)
            {
                MsgBox.AlertAndBack(Page, "The characters you have inputed have some html tag, please remove them and try again!");
                // Clearing the error after the alert stops ASP.NET from going on to its error
                // page; other exceptions keep their normal handling.
                Server.ClearError();
            }
        }

        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Outside eJob the salary link is hidden on each data row; header and footer rows
                // are not touched.
                if (!LoginSession.EApplication.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                {
                    LinkButton lbtnSalarySetup = e.Row.FindControl("lbtnSalarySetup") as LinkButton;
                    lbtnSalarySetup.Visible = false;
                }
            }
        }
    }
}

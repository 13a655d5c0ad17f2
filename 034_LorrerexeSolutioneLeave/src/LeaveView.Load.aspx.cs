using System;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView
    {
        /// <summary>
        /// The page load no piece holds, written from the handlers and the links that open the page
        /// (emp_no, leave_code): the employees the user may view (the user, their reports and their
        /// supervisor), the statuses (all and pending before the markup's), the leave types, then the leave list.
        /// The button rows follow the access as LeaveView2's load has them: an employee or entry officer gets the
        /// employee's row (the authoriser's two buttons instead with trans=Authorise), a supervisor or super
        /// account the supervisor's row (with its sort, department and recommended filters) and reason only with
        /// trans=Approve; the department list is filled only then, as LeaveView2's with its approval row.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;
            if (LoginSession.ELeaveAccess == "emp" || LoginSession.ELeaveAccess == "entry")
            {
                trReason.Visible = trAccessSup.Visible = false;
                GetReasonMandatory();
                if (Request.QueryString["trans"] == "Authorise")
                {
                    trAccessEmp.Visible = trReason.Visible = false;
                    btnAuthorise.Visible = btnUnAuthorise.Visible = true;
                }
            }
            else if (LoginSession.ELeaveAccess == "sup" || LoginSession.ELeaveAccess == "sa")
            {
                trAccessEmp.Visible = false;
                if (Request.QueryString["trans"] != "Approve") trReason.Visible = trAccessSup.Visible = false;
            }
            ddlStatus.Items.Insert(0, "All");
            ddlStatus.Items.Insert(1, ELeaveSession.PendingText);
            ddlViewBy.SelectedValue = "2";
            ddlViewBy_SelectedIndexChanged(ddlViewBy, e);
            if (ddlEmployee.Items.FindByValue(Request["emp_no"] ?? "") != null) ddlEmployee.SelectedValue = Request["emp_no"];
            OpenDB();
            FillDDLDepartment();
            GetLeaveList();
            FillDDLLeaveCode(Selected_Emp);
            if (ddlLeaveCode.Items.FindByValue(Request["leave_code"] ?? "") != null) ddlLeaveCode.SelectedValue = Request["leave_code"];
            dataSet11.Clear();
            BindData();
            CloseDB();
        }
    }
}

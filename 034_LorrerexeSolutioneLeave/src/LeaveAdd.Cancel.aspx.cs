/*
 * Returns the user from leave entry to the leave list, choosing the approval view for supervisors
 * and the plain view for everyone else, and passes the selected employee and leave code in the
 * query string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using AjaxControlToolkit;
using System.Web.Configuration;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveAdd : ELeaveBasePage
    {
        #region Cancel Button
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Only the exact value "sup" takes the approval branch; any other value gets the plain
            // view.
            if (LoginSession.ELeaveAccess == "sup")
            {
                // The page label is set before the redirect because Response.Redirect ends this
                // request.
                LoginSession.Page = "Check/Approve Leave";
                // Only this branch adds trans=Approve.
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?trans=Approve&emp_no=" + Selected_Emp + "&leave_code=" + ddlLeaveCode.SelectedValue.Trim() + "");
            }
            else
            {
                LoginSession.Page = "View Leave";
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?emp_no=" + Selected_Emp + "&leave_code=" + ddlLeaveCode.SelectedValue.Trim() + "");
            }
        }
        #endregion
    }
}

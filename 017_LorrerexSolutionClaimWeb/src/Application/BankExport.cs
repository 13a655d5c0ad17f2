/*
 * Sets up payroll access for the bank export and sends users on by role. When the session has no
 * PayrollToken entry, it opens the database, asks Payroll for a token and closes the connection.
 * Users whose Credential role is exactly "hr" are then redirected to the ePayroll BankExport page,
 * and other roles stay on this page.
 */
using System;
using System.Web;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business.Payroll;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public class BankExport : Core.BasePage
    {
        protected void Page_init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["PayrollToken"] == null)
            {
                OpenDb();
                var sessionToken = Payroll.CreatePayrollToken(Credential, DbConn);
                if (!string.IsNullOrEmpty(sessionToken))
                {
                    MsgBox.Prompt(Page, DbConn.ErrMsg);
                }
                CloseDb();
            }

            switch (Credential.Role)
            {
                case "hr":
                    // The role match is case-sensitive, and Response.Redirect ends the response,
                    // so nothing after the switch runs for "hr" users.
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/ePayroll/eBank/BankExport.aspx?Page=" + HttpContext.Current.Server.UrlEncode("1"));
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }
    }
}

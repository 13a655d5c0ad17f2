/*
 * Admin-only page that shows when the application started, the managed memory in use, and a grid
 * of the payroll login rows cached in application state. Its Update command refreshes one
 * employee's time through PayrollLoginUtil for the signed-in company and rebinds the grid.
 */
using System;
using Lorrerex.Misc.Attributes;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Web.Misc.Utils;
using System.Web;
using System.Data;

namespace Lorrerex.Solution.Web.Base
{
    [RoleAttribute("ADMIN")]
    public class BaseOnlineViewPayrollLogin : BasePage
    {
        protected Label lblAppStartOn;
        protected Label lblMemory;
        protected GridView gvPayrollLogin;

        protected void Page_Init(object sender, EventArgs e)
        {
            
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitControl();
                BindData();
            }
        }

        private void InitControl()
        {
            if(Application["App_Start_On"] != null)
            {
                // Shown only when a start time was stored in application state; otherwise the
                // label keeps its markup text.
                DateTime dt = Application["App_Start_On"].ToDateTime();
                lblAppStartOn.Text = dt.ToString();
            }

            // Bytes the garbage collector currently counts as allocated, read without forcing a
            // collection first.
            long lMemory = GC.GetTotalMemory(false);
            lblMemory.Text = lMemory.ToString();
        }

        private void BindData()
        {
            String keyCache = "PAYROLL_LOGIN";
            if (HttpContext.Current.Application[keyCache] != null)
            {
                DataTable dt = HttpContext.Current.Application[keyCache] as DataTable;
                // The grid is bound to a copy, so the cached table itself is not handed to the
                // control.
                DataTable dtView = dt.Copy();
                gvPayrollLogin.DataSource = dtView;
                gvPayrollLogin.DataBind();

            }
        }

        protected void gvPayrollLogin_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            String commandName = e.CommandName;
            switch (commandName)
            {
                case "Update":
                    {
                        // The employee ID comes from the second cell of the row holding the
                        // clicked image button.
                        GridViewRow row = (e.CommandSource as ImageButton).NamingContainer as GridViewRow;
                        String empID = row.Cells[1].Text.ToTrim();
                        new PayrollLoginUtil(SignInToken.Company).UpdateTime(empID);
                        BindData();
                    }
                    break;
            }
        }

        /// <summary>
        /// GridView raises RowUpdating for a command named Update and throws if no handler exists;
        /// this empty handler lets RowCommand do the work.
        /// </summary>
        protected void gvPayrollLogin_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

    }
}

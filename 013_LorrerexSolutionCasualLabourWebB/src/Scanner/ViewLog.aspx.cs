/*
 * Shows the scanner log for one employee over a date range in gvLog. The first request stamps the
 * sign-in token's location, fills both date boxes with today and loads the employee list into
 * ddlEmp. Later postbacks keep ddlEmp and txtEmp on the same employee, whichever of the two raised
 * the postback. Only btnSearch runs a query: BindData reads the employee number and dates from the
 * boxes, asks LogHandler for the rows and binds them.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.CasualLabour.Core;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Handlers;
using static Lorrerex.Solution.Shared.Extensions;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Scanner.Core;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public partial class BaseViewLog : ScannerBasePage
    {
        #region Properties
        /// <summary>
        /// Rebuilt from Emps on every read, keyed by EmpNo with text such as "Name [ E01 ]" for
        /// EmpNo E01. A duplicate EmpNo makes ToDictionary throw, and each ContainsKey check in
        /// Page_Load pays for a full rebuild.
        /// </summary>
        private Dictionary<string, string> Employee
        {
            get
            {
                return Emps.ToDictionary(o => o.EmpNo, o => o.EmpName + " [ " + o.EmpNo + " ]");
            }
        }
        #endregion

        #region Protected Events
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!(Page.IsPostBack))
            {
                InitControls();
                FillDdlEmp();
            }
            else
            {
                // The __EVENTTARGET form field names the control that raised an auto-postback. It
                // is empty for a button click, so neither sync branch below runs for btnSearch.
                string postEventSourceID = Request[System.Web.UI.Page.postEventSourceID] as string;
                string postEventArgumentID = Request[System.Web.UI.Page.postEventArgumentID] as string;

                if (postEventSourceID == ddlEmp.ClientID)
                {
                    // Picking from the list copies its EmpNo into the text box, which is the value
                    // BindData searches on.
                    txtEmp.Text = ddlEmp.SelectedValue;
                }

                if (postEventSourceID == txtEmp.ClientID)
                {
                    // A typed number moves the list only when it matches a known EmpNo. A blank or
                    // unknown entry leaves ddlEmp as it was, and txtEmp keeps the typed text,
                    // which is still what gets searched.
                    if (!string.IsNullOrEmpty(txtEmp.Text.Trim()) && Employee.ContainsKey(txtEmp.Text.Trim()))
                    {
                        ddlEmp.SelectedValue = txtEmp.Text.Trim();
                    }
                }
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }
        #endregion

        #region Private Method

        //--------------------------------------------------------------------------------------------------------------
        // Init Controls
        //--------------------------------------------------------------------------------------------------------------
        private void InitControls()
        {
            // Tags the sign-in token with this page's name, on the first request only.
            this.SignInToken.Location = "View Log";

            // Both dates start at today in dd/MM/yyyy, so an untouched search covers today only.
            txtStartDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            txtEndDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
        }
        //--------------------------------------------------------------------------------------------------------------
        // End Init
        //--------------------------------------------------------------------------------------------------------------

        private void FillDdlEmp()
        {
            // Each dictionary entry binds as a list item: its text is the Value (name with number)
            // and its value is the Key (EmpNo), which is what Page_Load compares against.
            ddlEmp.DataSource = Employee;
            ddlEmp.DataTextField = "Value";
            ddlEmp.DataValueField = "Key";
            ddlEmp.DataBind();
        }

        //--------------------------------------------------------------------------------------------------------------
        // Bind Data
        //--------------------------------------------------------------------------------------------------------------
        private void BindData()
        {
            // The upper bound is midnight after the end date. An end date of day D gives midnight
            // of D+1, so entries timed during D still fall inside the range.
            LogParam p = new LogParam()
            {
                Query =
                {
                    EmpNo       =  txtEmp.Text.Trim(),
                    BetweenTime =  new Tuple<DateTime?, DateTime?>
                                        (
                                            txtStartDate.Text.ToDateTime(),
                                            txtEndDate.Text.ToDateTime().AddDays(1)
                                        )
                }
            };
            // The query runs under the page's Credential, and the rows come back as a DataTable
            // that binds straight to gvLog.
            LogHandler h = new LogHandler(Credential);

            DataTable dt = h.Get(p);

            gvLog.DataSource = dt;
            gvLog.DataBind();
        }
        //--------------------------------------------------------------------------------------------------------------
        // End Bind
        //--------------------------------------------------------------------------------------------------------------
        #endregion
    }
}

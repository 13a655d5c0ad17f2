/*
 * Header bar for claim pages that shows which employee a claim is being entered for. By default it
 * shows the logged-in employee. For eClaim administrators, or requests that carry an entryofficer
 * parameter, it shows an employee dropdown instead. Choosing an employee through btnSelect_Click
 * switches back to the label view and refills the host page's ddlClaims with the claim codes that
 * employee qualifies for, which FillDdlClaim works out from age, service and contract period.
 * btnSearch_Click reopens the picker and disables ddlClaims until a choice is made.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;


namespace Lorrerex.eSolution.eClaim.UserControl
{
    public class ucClaimHeaderBar : UserControlBasePage
    {
        protected HtmlGenericControl divTop;
        protected Label lblEmpNo;
        protected ImageButton btnEmployeeSelector;
        protected Label lblEmpName;
        protected HtmlGenericControl divEntryOfficer;
        protected DropDownList ddlEmpNo;
        protected Button btnSelectEmp;
        protected Label lblTransNo;

        /// <summary>
        /// The labels are set only on the first load, so a selected employee survives postbacks
        /// through view state. InitializeControl runs on every request because it also sets
        /// visibility.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                lblEmpNo.Text = LoginSession.EmpNo;
                lblEmpName.Text = LoginSession.EmpName;
            }
            InitializeControl();
        }

        protected void InitializeControl()
        {
            SecurityRole role = new SecurityRole();
            LoginToken loginToken = Session["LoginToken"] as LoginToken;

            // The picker shows only for a logged-in user who is either an eClaim administrator or
            // whose request carries an entryofficer parameter.
            if (loginToken != null && (Request.Params["entryofficer"] != null || role.IsAdministrator(loginToken.IsProfileAdminOfeClaim)))
            {
                if (EClaimSession.EnableEntryOfficer || role.IsAdministrator(loginToken.IsProfileAdminOfeClaim) || IsAdminEntry())
                {
                    // The dropdown is filled only on the first request; postbacks keep its items
                    // through view state.
                    if (!IsPostBack)
                    {
                        OpenDB();

                        ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();
                        EntryofficerAdapter entryOfficerAdapter = new EntryofficerAdapter();
                        ddlEmpNo.Items.Clear();
                        // Administrators, including admin entry, get the GetAllEmployee list.
                        // Other entry officers get the list GetEntryOfficer returns for the login
                        // employee.
                        if (role.IsAdministrator(loginToken.IsProfileAdminOfeClaim) || IsAdminEntry())
                        {
                            ddlEmpNo.DataSource = empAdapter.GetAllEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), LoginSession.EmpNo, "TERMINATION_DATE");
                        }
                        else
                        {
                            ddlEmpNo.DataSource = entryOfficerAdapter.GetEntryOfficer(ref DbConn, LoginSession.EmpNo, LoginSession.LoginDate.ToDateTime(), "TERMINATION_DATE");
                        }
                        ddlEmpNo.DataBind();
                        CloseDB();
                    }
                }
                divTop.Visible = false;
                divEntryOfficer.Visible = true;

                btnEmployeeSelector.Visible = role.IsAdministrator(loginToken.IsProfileAdminOfeClaim) || EClaimSession.EnableEntryOfficer;
            }
            else { btnEmployeeSelector.Visible = false; }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            divTop.Visible = false;
            divEntryOfficer.Visible = true;

            // The NamingContainer is cast to Page, so the control must sit directly on the page
            // for ddlClaims to be found by its id.
            Page page = (Page)NamingContainer;
            if (page != null)
            {
                (page.FindControl("ddlClaims") as DropDownList).Enabled = false;
            }
        }

        protected void btnSelect_Click(object sender, EventArgs e)
        {
            // An empty selection is ignored, and the picker stays open.
            if (!string.IsNullOrEmpty(ddlEmpNo.SelectedValue.Trim()))
            {
                divTop.Visible = true;
                divEntryOfficer.Visible = false;

                lblEmpNo.Text = ddlEmpNo.SelectedValue.Trim();
                string sEmpName = ddlEmpNo.SelectedItem.Text.Trim();
                // Keeps the item text before the first '[', so "NAME [E001]" shows as "NAME".
                string empName = !string.IsNullOrEmpty(sEmpName) ? sEmpName.Split('[')[0].Trim() : "";
                lblEmpName.Text = empName;


                Page page = (Page)NamingContainer;
                if (page != null)
                {
                    var ddlClaims = (page.FindControl("ddlClaims") as DropDownList);
                    ddlClaims.Enabled = true;

                    FillDdlClaim(ddlClaims, lblEmpNo.Text);
                }

            }



        }

        private void FillDdlClaim(DropDownList ddl, string sEmpNo)
        {
            ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();

            OpenDB();

            DateTime? empDob = empAdapter.GetEmpDob(ref DbConn, sEmpNo);
            string empCompany = empAdapter.GetEmpCompany(ref DbConn, sEmpNo);
            DateTime hiredDate = empAdapter.GetEmpDate(ref DbConn, sEmpNo, "HIRED_DATE");

            int empAge;
            Helper.CalculateAge(empDob.ToDateTime(), out empAge);

            // Holds whole calendar years, not months: the login year minus the hire year. For
            // example, hiring late in a year Y and logging in early in year Y+1 gives 1.
            int serviceMonth = LoginSession.LoginDate.ToDateTime().Year - hiredDate.Year;

            int empServiceAnnivMonth;
            Helper.CalculateAnniversary(hiredDate, LoginSession.LoginDate.ToDateTime(), out empServiceAnnivMonth);

            // Stays -1 unless a placement period is found, and that -1 is what GetSupportedClaims
            // receives for employees without a contract.
            int serviceMonthInContract = -1;
            DateTime contractStartDate = DateTime.MinValue;
            DateTime contractEndDate = DateTime.MinValue;
            empAdapter.GetEmpPlacementPeriod(ref DbConn, sEmpNo, LoginSession.LoginDate.ToDateTime(), ref contractStartDate, ref contractEndDate);
            // Contract months are computed only when the placement lookup changed the dates from
            // these sentinels.
            if (contractStartDate != DateTime.MaxValue && contractEndDate != DateTime.MinValue)
            {
                Helper.CalculateContractMonth(contractStartDate, LoginSession.LoginDate.ToDateTime(), ref serviceMonthInContract);
            }

            var claims = empAdapter.GetSupportedClaims(ref DbConn, sEmpNo, EClaimSession.IgnorePrefixCode, EClaimSession.EnabledInActiveCode,
                                                        EClaimSession.HideClaimCodePrefix, empCompany, serviceMonth, empAge, empServiceAnnivMonth, serviceMonthInContract);

            CloseDB();
            ddl.DataSource = claims;
            ddl.DataBind();
            // The blank first item means no claim is preselected after binding.
            ddl.Items.Insert(0, "");

        }

        /// <summary>
        /// True only for an eClaim profile administrator whose request carries entryofficer=admin,
        /// compared ignoring case.
        /// </summary>
        private bool IsAdminEntry()
        {
            LoginToken loginToken = Session["LoginToken"] as LoginToken;
            return loginToken != null && new SecurityRole().IsAdministrator(loginToken.IsProfileAdminOfeClaim)
               && Request.Params["entryofficer"] != null
               && Request.Params["entryofficer"].EqualsIgnoreCase("admin");
        }
    }
}

/*
 * Sets up a chart page that runs in one of two modes: dashboard mode when the "value" request key
 * is present, and standard mode otherwise. InitControls hides the whole page when the user has no
 * role. In standard mode it shows the report table. In dashboard mode it strips the layout
 * classes, hides the site map bar and reveals only the header controls named in the "filter" key.
 * FillDdl loads the claim-code list (an eligibility-filtered list for "emp", the medical category
 * for other roles) and the chart list matching the current mode. Pressing View and changing the
 * claim code both end in GenerateChart.
 */
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Reports;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Web.Controls;

namespace Lorrerex.Solution.Claim.Web
{
    public partial class Chart : BasePage
    {
        /// <summary>
        /// Built in InitControls from the role alone; it stays null when the page is hidden for
        /// having no role.
        /// </summary>
        public Actor Actor;

        #region Properties

        /// <summary>
        /// Dashboard mode depends only on the "value" key being non-empty; the same value is later
        /// matched against chart names to preselect a chart.
        /// </summary>
        private bool IsDashBoard
        {
            get
            {
                return !string.IsNullOrEmpty(this.Name);
            }
        }

        private string Name
        {
            get
            {
                return RequestKeys["value"];
            }
        }

        #endregion        

        protected void btnView_Click(object sender, EventArgs e)
        {
            this.GenerateChart();            
        }

        /// <summary>
        /// Takes the same path as the View button, so changing the claim code redraws the chart
        /// straight away.
        /// </summary>
        protected void ddlClaimCode_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            this.GenerateChart();
        }

        private void FillDdl()
        {
            this.FillDdlClaimCode();
            this.FillDdlChart();
        }

        /// <summary>
        /// The chart list is filled before the role check, so a user whose role is not one of the
        /// five listed still causes the query, but the whole page is then hidden.
        /// </summary>
        private void FillDdlChart()
        {
            this.GenerateChartList();

            switch (base.Credential.Role)
            {
                case "admin":
                case "hr":
                case "sup":
                case "entry":
                case "emp":
                    break;
                default:
                    this.Page.Visible = false;
                    break;
            }
        }

        private void FillDdlClaimCode()
        {
            // Employees get only the claim codes they qualify for, judged by the age, service,
            // anniversary, contract and benefit-scheme figures gathered below.
            if (base.Credential.Role == "emp")
            {
                EmpManager empManager = new EmpManager(this.Credential);
                CodeHandler codeHandler = new CodeHandler(this.Credential);

                var emp = empManager.GetEmp(this.Credential.EmpNo, "COMPANY_CODE,DOB,HIRED_DATE");
                Int32 age = AppUtil.ReturnAge(emp.Dob.ToDateTime(), this.SignInToken.ActiveDate);
                // Plain difference of calendar years: a hire in December with an active date in
                // January of the next year gives 1.
                Int32 yearService = this.SignInToken.ActiveDate.Year - emp.HiredDate.ToDateTime().Year;
                Int32 anniversary = AppUtil.ReturnAnniversary(emp.HiredDate.ToDateTime(), this.SignInToken.ActiveDate);
                // -1 is kept when no complete placement period exists, and is passed on unchanged
                // to GetClaimCodeSupport.
                Int32 contractMonth = -1;

                DateTime placementStartDate = DateTime.MinValue;
                DateTime placementEndDate = DateTime.MinValue;

                empManager.GetEmpPlacementPeriod(this.Credential.EmpNo, this.SignInToken.ActiveDate, ref placementStartDate, ref placementEndDate);

                // Both bounds must have been set by GetEmpPlacementPeriod; if either is still
                // MinValue, contractMonth stays -1.
                if (placementStartDate != DateTime.MinValue && placementEndDate != DateTime.MinValue)
                    contractMonth = AppUtil.ReturnContractMonth(placementStartDate, this.SignInToken.ActiveDate);

                string benefitScheme = empManager.GetEmpBenefitScheme(this.Credential.EmpNo, this.SignInToken.ActiveDate);

                // True only when hidden claims are enabled and the user's role is not in
                // HiddenClaimVisibleRole.
                bool isHiddenClaimVisible = (this.ClaimToken.EnableHiddenClaim && !this.ClaimToken.HiddenClaimVisibleRole.Contains(this.Credential.Role));

                DataTable dt = codeHandler.GetClaimCodeSupport(this.Credential.EmpNo, benefitScheme, this.ClaimToken.IgnorePrefixCode, this.ClaimToken.HideClaimCodePrefix, this.ClaimToken.EnableInActiveCode, this.ClaimToken.EnableClaimCodeByCompany, emp.CompanyCode, this.ClaimToken.EnableRangeEntitlement, isHiddenClaimVisible, age, yearService, anniversary, contractMonth);

                // The employee list shows TEMPLATE_DESC as its text, while the other roles' list
                // uses DESC.
                this.BindDdl(this.ddlClaimCode, dt, true, "CODE", "TEMPLATE_DESC");
            }
            else
            {
                DropDownListManager dropDownListManager = new DropDownListManager(this.Credential, this.ClaimToken);
                // Roles other than "emp" see every medical claim code, with no eligibility
                // filtering.
                DataTable dt = dropDownListManager.GetCategory(ClaimCodeCategory.MedicalClaim, null, null, false);

                this.BindDdl(this.ddlClaimCode, dt, false, "CODE", "DESC");
            }
        }

        private void InitControls()
        {
            if (string.IsNullOrEmpty(this.Credential.Role))
            {
                this.Page.Visible = false;
            }
            else
            {
                this.SignInToken.Location = "Chart";
                this.Actor = new Actor(this.Credential.Role, "", "", null);

                if (!this.IsDashBoard)
                {
                    this.tbReport.Visible = true;                    
                }
                else
                {
                    if (this.Master != null)
                    {
                        // Requires the master page to contain a SiteMapBar with ID "smb"; the cast
                        // and the Visible assignment both depend on it.
                        SiteMapBar smb = (SiteMapBar)this.Master.FindControl("smb");
                        smb.Visible = false;
                    }

                    this.header.Attributes.Remove("class");
                    this.content.Attributes.Remove("class");
                    this.footer.Attributes.Remove("class");

                    // "filter" is a comma-separated list of header control IDs, for example
                    // "trChart,trDateRange" shows those two rows. Unknown IDs are skipped, and an
                    // ID with a space after the comma is not found.
                    string filter = RequestKeys["filter"];

                    if (!string.IsNullOrEmpty(filter))
                    {
                        string[] ids = filter.Split(',');

                        foreach (Control control in ids.Where(id => this.header.FindControl(id) != null).Select(id => this.header.FindControl(id)))
                        {
                            control.Visible = true;
                        }
                    }

                    // In dashboard mode the claim-code list is the visible selector, since
                    // tbReport is not made visible on this path.
                    this.ddlClaimCode.Visible = true;
                }
            }
        }

        /// <summary>
        /// Init the date on initial 
        /// </summary>
        private void InitDate()
        {
            // The default range is 1 January to 31 December of the sign-in year, and each
            // query-string date overrides its own end independently.
            Int32 year = this.SignInToken.Year.ToInt();
            DateTime dtStart = new DateTime(year, 1, 1);
            DateTime dtEnd = new DateTime(year, 12, 31);

            if (!string.IsNullOrEmpty(this.Request.QueryString["StartDate"]))
                dtStart = this.Request.QueryString["StartDate"].ToDateTime();

            if (!string.IsNullOrEmpty(this.Request.QueryString["EndDate"]))
                dtEnd = this.Request.QueryString["EndDate"].ToDateTime();
         
            // Both pickers are given day/month/year text regardless of the query-string format
            // used.
            this.dpStartDate.Text = dtStart.ToString("dd/MM/yyyy");
            this.dpEndDate.Text = dtEnd.ToString("dd/MM/yyyy");
        }

        private void GenerateChartList()
        {
            string type = this.IsDashBoard ? "dashboard" : "chart";
            DataTable dtCharts = new ChartManager(this.Credential, this.ClaimToken).GetCharts(type);

            // When no charts come back, the existing items are left untouched rather than cleared.
            if (dtCharts.Rows.Count > 0)
            {
                this.ddlChart.Items.Clear();

                foreach (DataRow dr in dtCharts.Rows)
                {
                    // Each item shows NAME as its text and carries ID as its value.
                    this.ddlChart.Items.Add(new ListItem(dr["NAME"].ToTrim(), dr["ID"].ToTrim()));
                }
            }

            // Matching is by display text, so the dashboard's "value" key must equal a chart NAME;
            // with no match the default selection remains.
            if (this.ddlChart.Items.FindByText(this.Name) != null)
            {
                this.ddlChart.Items.FindByText(this.Name).Selected = true;
            }
        }
        
    }
}

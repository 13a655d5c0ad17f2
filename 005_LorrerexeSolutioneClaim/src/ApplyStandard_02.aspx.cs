/*
 * Lets a user pick a claim type to start a new claim. On the first load it sets the navigation
 * labels from the login token and the "entryofficer" request parameter, shows a new transaction
 * number in the header bar, and fills the claim drop-down with the claims the employee qualifies
 * for by age, service years, anniversary and contract month. Choosing a claim runs a chain of
 * database checks on the approval flow and, unless the limited approach is on, on the email route,
 * template and mapping; the first failing check shows a message and stops. If every check passes,
 * the browser is redirected to ClaimInput.aspx with the claim, transaction number and employee in
 * the query string. Every check shares DbConn, which must be closed on each exit path.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Text;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.UserControl;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class ApplyStandard : BasePage
    {

        protected void Page_Init(object sender, EventArgs e)
        {
            // The value is the current time to the second, so two requests in the same second
            // store the same key; it is rewritten on every request, postbacks included.
            Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            Helper.LogPageEvent("ClaimSelect Load");

            // Controls are filled only on the first request; on postback the drop-down keeps its
            // items and selection, which ddlClaims_SelectedIndexChanged reads.
            if (!IsPostBack)
            {
                InitializeControl();

                FillDdlClaim();
            }

            Helper.LogPageEvent("ClaimSelect Load Done");
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void InitializeControl()
        {
            SecurityRole role = new SecurityRole();

            LoginToken token = Session["LoginToken"] as LoginToken;
            if ((token != null))
            {
                // An entry officer request or an eClaim profile administrator gets a disabled
                // drop-down, though FillDdlClaim still fills it.
                if ((Request.Params["entryofficer"] != null) || role.IsAdministrator(token.IsProfileAdminOfeClaim))
                {
                    this.ddlClaims.Enabled = false;
                }
            }

            SetPageName();

            ClaimCardDataManager dataManager = new ClaimCardDataManager();
            Label lblTransNo = (Label)this.ClaimHeaderBar.FindControl("lblTransNo");

            // This label's text is read back later and sent as trans_no in the redirect URL.
            lblTransNo.Text = dataManager.CreateNewTransNo(EClaimSession.PostGenerateTransNo);
        }

        public void SetPageName()
        {
            SecurityRole role = new SecurityRole();

            LoginToken token = Session["LoginToken"] as LoginToken;
            // && binds tighter than ||, so Administrator is chosen when a token exists and the
            // user is an administrator, or when entryofficer equals "admin" ignoring case, even
            // without a token; any other entryofficer value gives Entry Officer.
            if ((token != null) && role.IsAdministrator(token.IsProfileAdminOfeClaim) || ((Request.Params["entryofficer"] != null) && Request.Params["entryofficer"].EqualsIgnoreCase("admin")))
            {
                this.ucPageNavigation1.ModuleName = "Administrator";
            }
            else if (Request.Params["entryofficer"] != null)
            {
                this.ucPageNavigation1.ModuleName = "Entry Officer";
            }
            else
            {
                this.ucPageNavigation1.ModuleName = "Employee";
            }

            // Without a token the page is always "New Claim", even when entryofficer is present.
            if (token != null && ((Request.Params["entryofficer"] != null) || role.IsAdministrator(token.IsProfileAdminOfeClaim)))
            {
                this.ucPageNavigation1.PageName = "Submit On Behalf";
            }
            else
            {
                this.ucPageNavigation1.PageName = "New Claim";
            }
        }

        private void FillDdlClaim()
        {
            ClmEmployeeAdapter employeeAdapter = new ClmEmployeeAdapter();
            // The employee lookups and the claim query share one connection, closed before the
            // list is bound.
            OpenDB();
            DateTime? dob = employeeAdapter.GetEmpDob(ref DbConn, LoginSession.EmpNo);
            string empCompany = employeeAdapter.GetEmpCompany(ref DbConn, LoginSession.EmpNo);
            DateTime hire_date = employeeAdapter.GetEmpDate(ref DbConn, LoginSession.EmpNo, "HIRED_DATE");

            int age;
            Helper.CalculateAge(dob.ToDateTime(), out age);

            // Service years are a plain difference of calendar years: hired in December 2019 and
            // logged in during January 2020 gives 1.
            int serviceYear = LoginSession.LoginDate.ToDateTime().Year - hire_date.Year;

            int anniversary;
            Helper.CalculateAnniversary(hire_date, LoginSession.LoginDate.ToDateTime(), out anniversary);

            // Stays -1 unless a placement period passes the check below, and is passed to
            // GetSupportedClaims either way.
            int contractMonth = -1;
            DateTime startProDate = DateTime.MinValue;
            DateTime endProDate = DateTime.MinValue;
            employeeAdapter.GetEmpPlacementPeriod(ref DbConn, LoginSession.EmpNo, LoginSession.LoginDate.ToDateTime(), ref startProDate, ref endProDate);
            // Contract month is worked out only when the start date is not DateTime.MaxValue and
            // the end date is not DateTime.MinValue.
            if ((startProDate != DateTime.MaxValue) && (endProDate != DateTime.MinValue))
            {
                Helper.CalculateContractMonth(startProDate, LoginSession.LoginDate.ToDateTime(), ref contractMonth);
            }

            var lstCode = employeeAdapter.GetSupportedClaims(ref DbConn, LoginSession.EmpNo, EClaimSession.IgnorePrefixCode, EClaimSession.EnabledInActiveCode, EClaimSession.HideClaimCodePrefix, empCompany, serviceYear, age, anniversary, contractMonth);
            CloseDB();

            this.ddlClaims.DataSource = lstCode;
            this.ddlClaims.DataBind();
            // The blank first item leaves no claim selected, so choosing any real claim is a
            // change of selection.
            this.ddlClaims.Items.Insert(0, "");
        }

        protected void ddlClaims_SelectedIndexChanged(object sender, EventArgs e)
        {
            string urlAppend = String.Empty;

            string empid = LoginSession.EmpNo;
            string claim = this.ddlClaims.SelectedValue.Trim();

            Label lblEmpNo = this.FindControl("ClaimHeaderBar").FindControl("lblEmpNo") as Label;
            // True only when entryofficer equals "admin" ignoring case.
            bool isEntryOfficerByAdmin = (Request.Params["entryofficer"] != null) ? Request.Params["entryofficer"].EqualsIgnoreCase("admin") : false;
            // When the header shows another employee than the logged-in one, or for admin entry,
            // the claim is made for the header's employee: the checks below use that number and
            // "&EO=" carries it.
            if ((lblEmpNo != null && !empid.EqualsIgnoreCase(lblEmpNo.Text)) || isEntryOfficerByAdmin)
            {
                urlAppend = "&EO=" + lblEmpNo.Text.Trim();
                empid = lblEmpNo.Text.Trim();
            }

            DefaultFlowAdapter defaultFlowAdapter = new DefaultFlowAdapter();
            DefaultFlowAdapter.Parameter param = new DefaultFlowAdapter.Parameter();
            param.Query.EmpNo = empid;
            param.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;
            OpenDB();

            // Under the limited approach an empty flow group is allowed and passed on to the flow
            // checks.
            String flowGroup = new ClaimFlowAdapter().GetClaimFlowGroup(ref DbConn, claim);
            if (!EClaimSession.IsLimitApprovalFlowApproach && String.IsNullOrEmpty(flowGroup))
            {
                MsgBox.MsgPrompt(Page, "Your flow group is not found. Please contact Administrator for further assistance.");
                CloseDB();
                return;
            }
            param.Query.FlowGroup = flowGroup;


            // The approval flow must exist exactly once; a missing or duplicated flow stops with a
            // message.
            if (!defaultFlowAdapter.IsApprovalFlowExist(ref DbConn, param))
            {
                 MsgBox.MsgPrompt(Page, "Your approval flow is not found. Please contact Administrator for further assistance.");
                 CloseDB();
                 return;
            }

            if (defaultFlowAdapter.IsApprovalFlowDuplicated(ref DbConn, param))
            {
                MsgBox.MsgPrompt(Page, "Your approval flow is duplicated. Please contact Administrator for further assistance.");
                CloseDB();
                return;
            }
            
            // Closed here and reopened only if the email checks below run.
            CloseDB();

            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                OpenDB();
                EmailCommonAdapter emailCommonAdapter = new EmailCommonAdapter();
                EmailRouteAdapter emailRouteAdapter = new EmailRouteAdapter();
                var approvalInfo = emailCommonAdapter.GetEmpApprovalInfo(ref DbConn, empid, flowGroup);
                if (approvalInfo != null && approvalInfo.Rows.Count > 0)
                {
                    // The first row's QUERY column selects the email route to look up.
                    String query = approvalInfo.Rows[0]["QUERY"].ToString().Trim();
                    if (String.IsNullOrEmpty(query))
                    {
                        MsgBox.MsgPrompt(Page, "Your query is not found. Please contact Administrator for further assistance.");
                        CloseDB();
                        return;
                    }

                    IEnumerable<EmailRouteItem> l_EmailRouteItem = null;
                    if (approvalInfo.Rows.Count > 0)
                    {
                        // The Rows.Count test always holds here, since the outer block already
                        // required at least one row.
                        l_EmailRouteItem = emailRouteAdapter.GetEmailRouteItem(ref DbConn, flowGroup, query, "1");
                    }

                    if (l_EmailRouteItem == null || !l_EmailRouteItem.Any())
                    {
                        MsgBox.MsgPrompt(Page, "Email Route Not Found! Please contact Administrator for further assistance.");
                        CloseDB();
                        return;
                    }

                    // Only the first route item's bEmailAlert decides whether an email template
                    // and mapping must exist for the selected claim code.
                    if (l_EmailRouteItem.First().bEmailAlert)
                    {
                        EmailTemplateAdapter emailTemplateAdapter = new EmailTemplateAdapter();
                        if (!emailTemplateAdapter.IsEmailTemplateExists(ref DbConn, ddlClaims.SelectedValue.Trim()))
                        {
                            MsgBox.MsgPrompt(Page, "Email Template for this claim type is not found. Please contact Administrator for further assistance.");
                            CloseDB();
                            return;
                        }

                        EmailMappingAdapter emailMappingAdapter = new EmailMappingAdapter();
                        if (!emailMappingAdapter.IsEmailMappingFound(ref DbConn, ddlClaims.SelectedValue.Trim()))
                        {
                            MsgBox.MsgPrompt(Page, "Email Mapping for this claim type is not found. Please contact Administrator for further assistance.");
                            CloseDB();
                            return;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Your Approval flow is not found. Please contact Administrator for further assistance.");
                    CloseDB();
                    return;
                }

                CloseDB();
            }

            
            StringBuilder url = new StringBuilder();
            url.Append("ClaimInput.aspx?claim=" + claim);
            // urlAppend follows trans_no, so the EO parameter sits between trans_no and empno.
            url.Append("&trans_no=" + ((Label)ClaimHeaderBar.FindControl("lblTransNo")).Text + urlAppend);
            // empno always comes from the header label, also when employees claim for themselves.
            url.Append("&empno=" + lblEmpNo.Text.Trim());
            url.Append("&new=1");

            if (!String.IsNullOrEmpty(urlAppend))
            {
                // The employee's name is added only when claiming for someone else.
                url.Append("&eoname=" + ((Label)ClaimHeaderBar.FindControl("lblEmpName")).Text);
            }

            if (isEntryOfficerByAdmin)
            {
                url.Append("&isentrybyadmin=1");
            }

            // Redirect with one argument ends the current response, so nothing after it runs.
            Response.Redirect(url.ToString());
        }

    }
}

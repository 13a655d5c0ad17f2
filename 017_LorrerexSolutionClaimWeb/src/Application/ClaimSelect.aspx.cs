/*
 * Lets a user pick an employee and a claim code to start a new claim, then sends them on to the
 * claim input page. Page_Load branches on Credential.Role. Admin, hr and entry users first pick an
 * employee from ddlEmployee; btnSelect_Click stores that choice in the EmpNo view-state value and
 * then fills the claim codes. Emp users are fixed to their own sign-in id and see their claim
 * codes at once, and any other role hides the page. A transaction number is created once on the
 * first load and kept in lblTransNo across postbacks. Choosing a claim code runs a setup check and
 * then redirects with an AES-encrypted query string holding the role, employee, transaction and
 * claim details.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Solution.Claim.Core.Utils;

using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Validate;

using Lorrerex.Shared.Items;

using Lorrerex.Misc.Utils;
using static Lorrerex.Misc.Extensions;

using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Web.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Application
{
    /// <summary>
    /// ClaimSelect class for SELECT EMPLOYEE AND CLAIM CODE
    /// </summary>
    public partial class ClaimSelect : Core.BasePage
    {
        #region Properties

        /// <summary>
        /// To get/set EmpNo 
        /// </summary>
        private string EmpNo
        {
            // EmpNo lives in ViewState so it survives the postbacks between choosing the employee
            // and choosing a claim code; it is null until first set, so callers test it with
            // string.IsNullOrEmpty.
            get { return (string)ViewState["VsEmployee"]; }
            // Either branch leaves the "VsEmployee" entry holding the new value.
            set { if (ViewState["VsEmployee"] == null) ViewState["VsEmployee"] = value; else ViewState.Add("VsEmployee", value); }
        }

        #endregion

        #region Page

        /// <summary>
        /// To Page_Load();
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the role switch, so the sign-in location and log time are set and an
            // empty role has already hidden the page.
            InitControls();

            // Role strings are matched exactly. "admin", "hr" and "entry" are handled identically,
            // "emp" is self-service, and any other value hides the page.
            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                    {
                        // Until an employee is chosen, the picker row is shown and the claim code
                        // list is disabled, so no code can be picked while EmpNo is empty.
                        if (string.IsNullOrEmpty(EmpNo))
                        {
                            trEmp.Visible = true;
                            trEmpNo.Visible = false;
                            ddlClaimCode.Enabled = false;
                        }
                        btnSearch.Visible = true;

                        // Filled only on the first request, so a postback does not rebind the list
                        // before btnSelect_Click reads its selected value.
                        if (!IsPostBack) 
                            FillDdlEmployee();
                        break;
                    }
                case "entry":
                    {
                        if (string.IsNullOrEmpty(EmpNo))
                        {
                            trEmp.Visible = true;
                            trEmpNo.Visible = false;
                            ddlClaimCode.Enabled = false;
                        }
                        btnSearch.Visible = true;

                        if (!IsPostBack) 
                            FillDdlEmployee();

                        break;
                    }
                case "emp":
                    {
                        // On every request EmpNo is forced to the signed-in user's id, and the
                        // search button is hidden, so these users only claim for themselves.
                        EmpNo = SignInToken.UserId;
                        btnSearch.Visible = false;

                        lblEmpNo.Text = SignInToken.EmpName + " [" + SignInToken.UserId + "]";

                        // EmpNo was set just above, which FillDdlClaimCode needs, so the codes can
                        // be loaded straight away.
                        if (!IsPostBack)
                            FillDdlClaimCode();

                        break;
                    }
                default:
                    Page.Visible = false;
                    break;
            }

            // The transaction number is generated once per visit; on postbacks it is read back
            // from lblTransNo and passed on in the redirect query.
            if (!IsPostBack)
            {
                var cm = new ClaimManager(Credential, ClaimToken);
                lblTransNo.Text = cm.CreateTransNo();

                LogUtil.WriteLog(lblTransNo.Text);
            }
        }

        /// <summary>
        /// To Page_Unload();
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// To btnSearch_Click();
        /// </summary>
        protected void btnSearch_Click(object sender, ImageClickEventArgs e)
        {
            // Returns to picking mode. The stored EmpNo is left as it was, but the claim code list
            // stays disabled until btnSelect is pressed again.
            trEmp.Visible = true;
            trEmpNo.Visible = false;
            ddlClaimCode.Enabled = false;
        }

        /// <summary>
        /// To btnSelect_Click();
        /// </summary>
        protected void btnSelect_Click(object sender, EventArgs e)
        {
            trEmp.Visible = false;
            trEmpNo.Visible = true;

            var eh = new EmployeeHandler(Credential);
            // EmpNo must be set before FillDdlClaimCode, which reads it for the employee's age,
            // service, placement and benefit scheme.
            EmpNo = ddlEmployee.SelectedValue;
            string empName = eh.GetField(EmpNo, "EMP_NAME");

            lblEmpNo.Text = WebUtil.GetDdlText(EmpNo, empName, SignInToken.DdlCodeLayout);
            
            ddlClaimCode.Enabled = true;
            FillDdlClaimCode();
        }

        /// <summary>
        /// To ddlClaimCode_SelectedIndexChanged();
        /// </summary>
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cm = new CodeManager(Credential);
            var eh = new EmployeeHandler(Credential);

            string empNo = EmpNo;
            string empName = eh.GetField(EmpNo, "EMP_NAME");
            string transNo = lblTransNo.Text;
            string claimCode = ddlClaimCode.SelectedValue;
            string claimDesc = cm.GetCodeDesc(claimCode);

            // An empty value is the blank first item that FillDdlClaimCode inserts, so choosing it
            // does nothing.
            if (string.IsNullOrEmpty(claimCode))
                return;

            var verification = new Verification(Credential);
            // A non-empty result is the message for an incomplete setup; it is shown and the
            // redirect is skipped.
            string result = verification.IsCompleteSetup(Credential.Role, claimCode, empNo, false);
            if (!string.IsNullOrEmpty(result))
            {
                MsgBox.Prompt(Page, result);
                return;
            }

            // The whole query is encrypted as one string, so ClaimInput.aspx receives a single
            // token; it also carries fixed action=Submit and new=true values.
            StringBuilder query = new StringBuilder();
            query.Append("role=" + Credential.Role);
            query.Append("&empno=" + empNo);
            query.Append("&empname=" + empName);
            query.Append("&transno=" + transNo);
            query.Append("&claimcode=" + claimCode);
            query.Append("&claimdesc=" + claimDesc);
            query.Append("&action=Submit");
            query.Append("&new=true");

            // Response.Redirect with only a URL ends the current response, so nothing after it
            // runs.
            Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(query.ToString()));
        }

        #endregion

        #region User Defined

        #region Handler

        /// <summary>
        /// To Fill Employee
        /// </summary>
        private void FillDdlEmployee()
        {
            // Converts the user's role into a query code for the "claim" module, which GetEmployee
            // takes as its first filter.
            var role = ((BaseToken)ClaimToken).Role.GetRoleQueryCode(Credential.Role,"claim");
            var dlm = new DropDownListManager(Credential, ClaimToken);
            var dt = dlm.GetEmployee(role, SignInToken.ActiveDate, null, null, null, null, null, null, "TERMINATION_DATE", false, null);

            // Item values are EMP_NO and texts are EMP_NAME; btnSelect_Click reads SelectedValue
            // as the employee number.
            BindDdl(ddlEmployee, dt, true, "EMP_NO", "EMP_NAME");
        }

        /// <summary>
        /// Fill Claim Code
        /// </summary>
        private void FillDdlClaimCode()
        {
            var em = new EmpManager(Credential);
            var ch = new CodeHandler(Credential);

            var emp = em.GetEmp(EmpNo, "COMPANY_CODE,DOB,HIRED_DATE");
            var age = AppUtil.ReturnAge(emp.Dob.ToDateTime(), SignInToken.ActiveDate);
            // Length of service is a plain difference of calendar years, so an employee hired in
            // December of one year has a length of 1 in January of the next.
            var length = SignInToken.ActiveDate.Year - emp.HiredDate.ToDateTime().Year;
            var anniversary = AppUtil.ReturnAnniversary(emp.HiredDate.ToDateTime(), SignInToken.ActiveDate);

            // month stays -1 unless both bounds of a placement period were found; otherwise it is
            // the contract month count from the start date to the active date.
            int month = -1;
            DateTime startDate = DateTime.MinValue, endDate = DateTime.MinValue;
            em.GetEmpPlacementPeriod(EmpNo, SignInToken.ActiveDate, ref startDate, ref endDate);
            if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
                month = AppUtil.ReturnContractMonth(startDate, SignInToken.ActiveDate);

            var scheme = em.GetEmpBenefitScheme(EmpNo, SignInToken.ActiveDate);

            // Hidden claim codes are excluded only when the feature is enabled and the user's role
            // is not listed in HiddenClaimVisibleRole.
            bool hideHiddenClaim = ClaimToken.EnableHiddenClaim && !ClaimToken.HiddenClaimVisibleRole.Contains(Credential.Role);

            try
            {
                var dt = ch.GetClaimCodeSupport(EmpNo, scheme, ClaimToken.IgnorePrefixCode, ClaimToken.HideClaimCodePrefix, ClaimToken.EnableInActiveCode, ClaimToken.EnableClaimCodeByCompany, emp.CompanyCode, ClaimToken.EnableRangeEntitlement, hideHiddenClaim, age, length, anniversary, month);

                BindDdl(ddlClaimCode, dt, true, "CODE", "TEMPLATE_DESC");
                // The blank item goes in after binding so it sits at the top and the list starts
                // with no claim code chosen.
                ddlClaimCode.Items.Insert(0, new ListItem("", ""));
            }
            catch (CustomException ex)
            {
                // This database error text in the inner exception is the only case that shows the
                // user a message, naming the scheme. Every CustomException is logged, and the
                // claim list is then left without new items.
                if (ex.Exception.Message.Contains("SELECT sub-query returned more than one row"))
                {
                    MsgBox.Prompt(Page, "Benefit Scheme of " + scheme + " has duplicate entitlement. Please contact Administrator for further assistance.");
                }

                LogUtil.WriteLog(ex.Message);
            }
        }

        #endregion

        #region Initial

        /// <summary>
        /// To Init Controls
        /// </summary>
        private void InitControls()
        {
            // Runs first on every request, before the role check.
            WebUtil.SetNoCache(this);

            // An empty role hides the whole page; Page_Load's switch also hides it for unknown
            // roles.
            if (string.IsNullOrEmpty(Credential.Role))
                Page.Visible = false;
            else
            {
                SignInToken.Location = "Submit Claim";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
            }
        }

        #endregion

        #endregion
    }
}

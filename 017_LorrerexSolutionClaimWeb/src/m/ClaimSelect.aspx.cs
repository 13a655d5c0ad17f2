/*
 * Lets a mobile user choose the employee and claim code for a new claim, then sends them to
 * ClaimInput. hr and entry users first pick an employee through a search dropdown, while emp users
 * are fixed to themselves. Choosing a claim code checks that setup is complete, then redirects
 * with the role, employee, new transaction number, claim code and action=Submit&new=true in an
 * AES-encrypted query string. The transaction number is generated once, on the first request, and
 * is kept in txtTransNo across postbacks.
 */
#region Using

using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Shared.Entities;
using Ionic.Zip;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Utils;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Claim.Business.Validate;

#endregion

namespace Lorrerex.Solution.Claim.Web.m
{
    public partial class ClaimSelect : MobileBasePage
    {
        #region Page Event

        /// <summary>
        /// hr and entry behave the same way. Until hidEmpNo holds a chosen employee, the search
        /// panel shows and claim code selection is disabled.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            switch (Credential.Role)
            {
                case "hr":
                    if (string.IsNullOrEmpty(hidEmpNo.Value))
                    {
                        divEmp.Visible = true;
                        divEmpNo.Visible = false;
                        ddlClaimCode.Enabled = false;
                    }
                    grpSearch.Visible = true;
                    if (!IsPostBack) FillDdlEmployee();
                    break;

                case "entry":
                    if (string.IsNullOrEmpty(hidEmpNo.Value))
                    {
                        divEmp.Visible = true;
                        divEmpNo.Visible = false;
                        ddlClaimCode.Enabled = false;
                    }
                    grpSearch.Visible = true;
                    if (!IsPostBack) FillDdlEmployee();
                    break;
                // Employees are locked to their own UserId, so the claim codes can be filled at
                // once on the first request.
                case "emp":
                    grpSearch.Visible = false;
                    txtEmpNo.Text = SignInToken.EmpName + " [" + SignInToken.UserId + "]";
                    hidEmpNo.Value = SignInToken.UserId;
                    if (!IsPostBack) FillDdlClaimCode();
                    break;
                default:
                    Page.Visible = false;
                    break;
            }

            // Generated only on the first request; later postbacks reuse the textbox value, so the
            // number stays fixed while the user picks.
            if (!IsPostBack)
            {
                var claimMgr = new ClaimManager(Credential, ClaimToken);
                txtTransNo.Text = claimMgr.CreateTransNo();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        #endregion

        #region Control Event

        /// <summary>
        /// Reopens the employee picker and disables claim codes until a new employee is selected.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            divEmp.Visible = true;
            divEmpNo.Visible = false;
            ddlClaimCode.Enabled = false;
        }

        /// <summary>
        /// Stores the picked employee in hidEmpNo, which Page_Load and the later steps read, then
        /// fills the claim codes that employee is eligible for.
        /// </summary>
        protected void btnSelect_Click(object sender, EventArgs e)
        {
            divEmp.Visible = false;
            divEmpNo.Visible = true;

            var empNo = ddlEmployee.SelectedValue;
            var empName = new EmployeeHandler(Credential).GetField(empNo, "EMP_NAME");
            txtEmpNo.Text = WebUtil.GetDdlText(empNo, empName, SignInToken.DdlCodeLayout);

            hidEmpNo.Value = empNo;

            ddlClaimCode.Enabled = true;
            FillDdlClaimCode();
        }

        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            var empNo = hidEmpNo.Value;
            var empName = new EmployeeHandler(Credential).GetField(empNo, "EMP_NAME");
            var transNo = txtTransNo.Text;
            var claimCode = ddlClaimCode.SelectedValue.Trim();
            var claimDesc = ddlClaimCode.SelectedItem.Text.Trim();

            // The blank first item added in FillDdlClaimCode lands here with an empty code and
            // does nothing.
            if (string.IsNullOrEmpty(claimCode)) return;

            
            var verification = new Verification(Credential);
            // A non-empty message means setup is incomplete; it is shown to the user and no
            // redirect happens.
            var message = verification.IsCompleteSetup(Credential.Role, claimCode, empNo, false);
            if (!string.IsNullOrEmpty(message))
            {
               base.Prompt(message);
            }
            else
            {
                var temp = new StringBuilder();
                temp.Append("role=" + Credential.Role);
                temp.Append("&empno=" + empNo);
                temp.Append("&empname=" + empName);
                temp.Append("&transno=" + transNo);
                temp.Append("&claimcode=" + claimCode);
                temp.Append("&claimdesc=" + claimDesc);
                temp.Append("&action=Submit");
                temp.Append("&new=true");
                Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(temp.ToString()));
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// The employee query is filtered by the role's query code and the active date, using the
        /// TERMINATION_DATE field.
        /// </summary>
        private void FillDdlEmployee()
        {
            var empRole = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");
            var dropDownListMgr = new DropDownListManager(Credential, ClaimToken);

            var dt = dropDownListMgr.GetEmployee(empRole, SignInToken.ActiveDate, null, null, null, null, null, null, "TERMINATION_DATE", false, null);
            BindDdl(ddlEmployee, dt, true, "EMP_NO", "EMP_NAME");
        }

        /// <summary>
        /// Eligibility values are worked out against the session's active date. Years of service
        /// compare calendar years only, so an employee hired in December of one year counts 1 in
        /// January of the next.
        /// </summary>
        private void FillDdlClaimCode()
        {
            var empMgr = new EmpManager(Credential);
            var code = new CodeHandler(Credential);

            var empNo = hidEmpNo.Value;
            var emp = empMgr.GetEmp(empNo, "COMPANY_CODE,DOB,HIRED_DATE");
            var age = emp.Dob.ToDateTime().ReturnAge(SignInToken.ActiveDate);
            var yos = SignInToken.ActiveDate.Year - emp.HiredDate.ToDateTime().Year;
            var ma = emp.HiredDate.ToDateTime().ReturnAnniversary(SignInToken.ActiveDate);
            // Stays -1 unless both placement dates are found, so a missing period is told apart
            // from a contract month of zero.
            var contractMonth = -1;

            var empPlacementEffectiveDate = DateTime.MinValue;
            var empPlacementEndDate = DateTime.MinValue;
            empMgr.GetEmpPlacementPeriod(empNo, this.SignInToken.ActiveDate, ref empPlacementEffectiveDate, ref empPlacementEndDate);
            if (empPlacementEffectiveDate != DateTime.MinValue && empPlacementEndDate != DateTime.MinValue)
                contractMonth = empPlacementEffectiveDate.ReturnContractMonth(SignInToken.ActiveDate);

            var schemeType = empMgr.GetEmpBenefitScheme(empNo, SignInToken.ActiveDate);

            // Hidden claim codes are excluded only when the feature is on and the current role is
            // not listed as one that may see them.
            var hiddenClaim = ClaimToken.EnableHiddenClaim && !ClaimToken.HiddenClaimVisibleRole.Contains(Credential.Role);

            try
            {
                var dt = code.GetClaimCodeSupport(empNo, schemeType, ClaimToken.IgnorePrefixCode,
                    ClaimToken.HideClaimCodePrefix, ClaimToken.EnableInActiveCode,
                    ClaimToken.EnableClaimCodeByCompany, emp.CompanyCode, ClaimToken.EnableRangeEntitlement,
                    hiddenClaim, age, yos, ma, contractMonth);

                BindDdl(ddlClaimCode, dt, false, "CODE", "TEMPLATE_DESC");
                // A blank first entry means no code starts selected, so the user's first real
                // choice triggers SelectedIndexChanged.
                ddlClaimCode.Items.Insert(0, new ListItem(string.Empty, string.Empty));
            }
            catch (Lorrerex.Shared.Items.CustomException ce)
            {
                // Only the duplicate-row database message gets a prompt naming the scheme; other
                // CustomException cases leave the dropdown unfilled without a message.
                if (ce.Exception.Message.Contains("SELECT sub-query returned more than one row"))
                {
                    Prompt("Benefit Scheme of " + schemeType + " has duplicate entitlement. Please contact Administrator for further assistance.");
                }
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// An empty role hides the page. Otherwise logging context is set and the navigation links
        /// get the encrypted role.
        /// </summary>
        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Submit Claim";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
                btnApply.PostBackUrl = "ClaimSelect.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);
                btnView.PostBackUrl = "ClaimView.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);
            }
        }

        #endregion
    }
}

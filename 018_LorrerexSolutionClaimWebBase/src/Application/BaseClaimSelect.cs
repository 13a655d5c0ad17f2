/*
 * A page for starting a new claim, where the user picks an employee and a claim code and is then
 * sent to the claim input page. Page_Load first runs InitControls, then sets up the page by role.
 * Admin, hr and entry users choose an employee from a dropdown, while emp users are fixed to
 * themselves. The chosen employee number is kept in ViewState through EmpNo, so later postbacks
 * still know which employee's claim codes to load and submit. Picking a claim code checks the
 * setup and redirects to ClaimInput.aspx. The redirect carries a single AES-encrypted query string
 * that holds the role, the employee, the transaction number created on first load, and the claim
 * details.
 */
#region

using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Controls;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Claim.Business.Validate;

#endregion

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public class BaseClaimSelect : BasePage
    {
        #region Controls
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl divMainHeader;
        protected BaseEntryNavigation ucEntryNavigation;
        protected Label lblTransNo;
        protected Control trEmpNo;
        protected Label lblEmpNo;
        protected Control btnSearch;
        protected Control trEmp;
        protected DropDownList ddlEmployee;
        protected Button btnSelect;
        protected Label lblClaimCode;
        protected DropDownList ddlClaimCode;
        protected HtmlGenericControl divMainContent;
        protected HtmlGenericControl divMainFooter;
        #endregion

        #region Properties
        /// <summary>
        /// Holds the selected employee number in ViewState under "VsEmployee", so it survives
        /// postbacks. It stays null until btnSelect_Click runs or an emp-role user loads the page.
        /// Either setter branch leaves the value under that key.
        /// </summary>
        private string EmpNo
        {
            set
            {
                if (ViewState["VsEmployee"] == null)
                    ViewState["VsEmployee"] = value;
                else
                    ViewState.Add("VsEmployee", value);
            }

            get { return (string)ViewState["VsEmployee"]; }
        }
        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // A null or empty role falls to default and hides the page, in addition to what
            // InitControls does.
            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                case "entry":
                    // The selector rows are reset only while no employee is chosen, so a postback
                    // after btnSelect_Click keeps showing the chosen employee's label.
                    if (string.IsNullOrEmpty(EmpNo))
                    {
                        trEmp.Visible = true;
                        trEmpNo.Visible = false;
                        ddlClaimCode.Enabled = false;
                    }
                    btnSearch.Visible = true;

                    // The list is filled only on first load, and ViewState restores its items on
                    // postbacks. Refilling it would lose the user's selection before
                    // btnSelect_Click reads it.
                    if (!IsPostBack)
                        FillDdlEmployee();

                    break;

                case "emp":
                    // An emp-role user can only claim for themselves, so EmpNo is set to their own
                    // user id on every load.
                    EmpNo = SignInToken.UserId;
                    btnSearch.Visible = false;
                    lblEmpNo.Text = SignInToken.EmpName + " [" + SignInToken.UserId + "]";

                    if (!IsPostBack)
                        FillDdlClaimCode();

                    break;

                default:
                    Page.Visible = false;
                    break;
            }

            // The transaction number is created once, and the label's view state carries it
            // through postbacks until it is put into the redirect.
            if (!IsPostBack)
            {
                var claimManager = new ClaimManager(Credential, ClaimToken);

                this.lblTransNo.Text = claimManager.CreateTransNo();
                LogUtil.WriteLog(lblTransNo.Text);
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #endregion

        #region Event Handlers
        
        /// <summary>
        /// The image-button and plain-button overloads do the same thing: they reopen the employee
        /// selector and lock the claim codes until an employee is selected again.
        /// </summary>
        protected void btnSearch_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            trEmp.Visible = true;
            trEmpNo.Visible = false;
            ddlClaimCode.Enabled = false;
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            trEmp.Visible = true;
            trEmpNo.Visible = false;
            ddlClaimCode.Enabled = false;
        }

        /// <summary>
        /// Stores the chosen employee, replaces the selector with a name label, then enables the
        /// claim codes and reloads them for that employee's eligibility.
        /// </summary>
        protected void btnSelect_Click(object sender, EventArgs e)
        {
            trEmp.Visible = false;
            trEmpNo.Visible = true;

            var employeeHandler = new EmployeeHandler(Credential);
            EmpNo = ddlEmployee.SelectedValue;

            string empName = employeeHandler.GetField(EmpNo, "EMP_NAME");

            lblEmpNo.Text = WebUtil.GetDdlText(EmpNo, empName, SignInToken.DdlCodeLayout);
            ddlClaimCode.Enabled = true;
            FillDdlClaimCode();
        }

        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            var codeManager = new CodeManager(Credential);
            var employeeHandler = new EmployeeHandler(Credential);

            string empNo = EmpNo;
            string empName = employeeHandler.GetField(EmpNo, "EMP_NAME");
            string transNo = lblTransNo.Text;
            string claimCode = ddlClaimCode.SelectedValue;
            string claimDesc = codeManager.GetCodeDesc(claimCode);

            // The blank first item gives an empty code, so nothing happens, although the lookups
            // above have already run.
            if (string.IsNullOrEmpty(claimCode))
                return;

            // An & inside a value would be read as a separator between the key=value pairs built
            // below, so any value containing one is AES-encrypted first.
            if (empName.Contains("&"))
                empName = EncryptUtil.AesEncrypt(empName);

            if (claimDesc.Contains("&"))
                claimDesc = EncryptUtil.AesEncrypt(claimDesc);

            // A non-empty message means the setup is incomplete for this role, code and employee.
            // The message is shown and no redirect happens.
            string errorMessage = new Verification(Credential).IsCompleteSetup(Credential.Role, claimCode, empNo, false);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                MsgBox.Prompt(this.Page, errorMessage);
            }
            else
            {
                var responseSender = new StringBuilder();

                responseSender.Append("role=" + Credential.Role);
                responseSender.Append("&empno=" + empNo);
                responseSender.Append("&empname=" + empName);
                responseSender.Append("&transno=" + transNo);
                responseSender.Append("&claimcode=" + claimCode);
                responseSender.Append("&claimdesc=" + claimDesc);
                responseSender.Append("&action=Submit");
                responseSender.Append("&new=true");

                // The pairs, for example role=emp&empno=…&action=Submit&new=true, are encrypted as
                // a whole, so ClaimInput.aspx receives one opaque query string.
                Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(responseSender.ToString()));
            }
        }
        #endregion

        #region Methods
        private void FillDdlEmployee()
        {
            // The query code from the claim role settings limits which employees this role can
            // pick.
            string roleQueryCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");

            var dropDownListManager = new DropDownListManager(Credential, ClaimToken);
            DataTable dataTable = dropDownListManager.GetEmployee(roleQueryCode, SignInToken.ActiveDate, null, null, null, null, null, null, "TERMINATION_DATE",false, null);

            BindDdl(ddlEmployee, dataTable, true, "EMP_NO", "EMP_NAME");
        }

        private void FillDdlClaimCode()
        {
            var empManager = new EmpManager(Credential);
            var codeHandler = new CodeHandler(Credential);
            var employee = empManager.GetEmp(EmpNo, "COMPANY_CODE,DOB,HIRED_DATE");

            // Age, service and contract month are all measured at SignInToken.ActiveDate, not at
            // today's date, and are passed on to filter the eligible claim codes.
            int empAge = AppUtil.ReturnAge(employee.Dob.ToDateTime(), SignInToken.ActiveDate);
            // This is a plain difference of calendar years. Someone hired in December and checked
            // in the next January counts 1 year, unlike serviceFromHiredDate.
            int serviceYear = SignInToken.ActiveDate.Year - employee.HiredDate.ToDateTime().Year;
            int serviceFromHiredDate = AppUtil.ReturnAnniversary(employee.HiredDate.ToDateTime(), SignInToken.ActiveDate);

            // Stays -1 unless GetEmpPlacementPeriod fills both dates. If either date is still
            // MinValue, no contract month is computed.
            int contractMonth = -1;
            DateTime placementStartDate = DateTime.MinValue;
            DateTime placementEndDate = DateTime.MinValue;
            
            empManager.GetEmpPlacementPeriod(EmpNo, SignInToken.ActiveDate, ref placementStartDate, ref placementEndDate);

            if (placementStartDate != DateTime.MinValue && placementEndDate != DateTime.MinValue)
                contractMonth = AppUtil.ReturnContractMonth(placementStartDate, SignInToken.ActiveDate);

            string empBenefitScheme = empManager.GetEmpBenefitScheme(EmpNo, SignInToken.ActiveDate);
            // Hidden claim codes are filtered out only when the feature is enabled and the user's
            // role is not in the visible-role list.
            var claimCodeHidden = ClaimToken.EnableHiddenClaim && !ClaimToken.HiddenClaimVisibleRole.Contains(Credential.Role);

            try
            {
                var dataTable = codeHandler.GetClaimCodeSupport(EmpNo, empBenefitScheme, ClaimToken.IgnorePrefixCode,
                                                                ClaimToken.HideClaimCodePrefix, ClaimToken.EnableInActiveCode,
                                                                ClaimToken.EnableClaimCodeByCompany, employee.CompanyCode, ClaimToken.EnableRangeEntitlement,
                                                                claimCodeHidden, empAge, serviceYear, serviceFromHiredDate, contractMonth
                                                                );

                BindDdl(ddlClaimCode, dataTable, true, "CODE", "TEMPLATE_DESC");
                // The blank item at index 0 means no code starts selected, so SelectedIndexChanged
                // fires only on a real choice, and choosing the blank again hits the empty-code
                // return.
                ddlClaimCode.Items.Insert(0, new ListItem("", ""));
            }
            catch (CustomException ce)
            {
                // Only a duplicate-entitlement database error, detected by its message text, is
                // shown to the user. Every CustomException is logged, and the dropdown is left
                // unbound.
                if (ce.Exception.Message.Contains("SELECT sub-query returned more than one row"))
                    MsgBox.Prompt(this.Page, "Benefit Scheme of " + empBenefitScheme + " has duplicate entitlement. Please contact Administrator for further assistance.");

                LogUtil.WriteLog(ce.Message);
            }
        }

        /// <summary>
        /// Turns off caching and hides the page when the role is empty, otherwise sets the location
        /// and copies the sign-in log time onto Credential.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Submit Claim";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
        }
        #endregion
    }
}

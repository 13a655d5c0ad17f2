/*
 * Runs the change-password and reset-password page. The "module" request key picks which session
 * token and employee picker apply. Page_Init builds the module token and sets up the grouping
 * filter before Page_Load runs. Page_Load refuses payroll logins unless the page is in reset mode,
 * fills the controls on the first request and rebinds the employee lookup on grouping postbacks.
 * The request key trans = "Reset" switches both InitControls and btnSubmit_Click from changing the
 * signed-in user's own password to resetting selected employees' passwords or the admin password.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Solution.Web.Base.Core;
using Lorrerex.Solution.Web.Base.Controls;

namespace Lorrerex.Solution.Web.Base
{
    public abstract class BaseChangePassword : BasePage
    {
        protected Controls.BaseDataFilter ddlGrouping;
        protected CheckBox chkResetAdminPwd;
        protected DropDownList ddlPwdType;
        protected HtmlInputText txtNewPwd;
        protected HtmlInputText txtConfirmPwd;
        protected HtmlInputText txtOldPwd;
        protected HtmlContainerControl trOldPwd;
        protected HtmlContainerControl trPwdType;
        protected HtmlContainerControl trNewPwd;
        protected HtmlContainerControl trConfirmPwd;
        protected HtmlContainerControl trGrouping;
        protected Label lblMsg2;
        protected Label lblMsg3;
        protected Label lblResultMsg;
        protected Literal litMsg1;

        /// <summary>
        /// Employee multi-select inside the grouping filter. In change mode it supplies the
        /// employee number whose password is changed.
        /// </summary>
        private Lorrerex.Web.Controls.BaseUiMultiSelect DdlEmployee
        {
            get { return ddlGrouping.BaseEmployeeMultiSelect; }
        }

        #region < Fields & Properties >

        public string Module
        {
            get { return RequestKeys["module"]; }
        }

        /// <summary>
        ///     Get the current token
        /// </summary>
        public BaseToken Token
        {
            get
            {
                // Builds the session key from the module. For example, module "Leave" gives
                // "LeaveToken", and no module gives "SignInToken". A missing session entry gives
                // null.
                var strToken = !string.IsNullOrEmpty(Module) ? Module + "Token" : "SignInToken";

                if (System.Web.HttpContext.Current.Session[strToken] != null)
                {
                    return (BaseToken)
                    System.Web.HttpContext.Current.Session[strToken];
                }
                return null;
            }
        }

        protected string SelectedEmployee
        {
            get
            {
                string module;
                module = ddlGrouping.SelectedEmployee;
                return module;
            }
        }
        #endregion

        /// <summary>
        ///     Initialize page controls event handlers
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            // Module-specific setup runs only for a named module other than "System". Otherwise
            // the page uses the sign-in context.
            if (!string.IsNullOrEmpty(Module) && Module != "System")
            {
                var credential = Credential;
                var handler = new ModuleHandler(credential, false);
                // Credential.Module is set after the handler is built but before InitializeToken,
                // so the token is created for the requested module.
                credential.Module = Module;

                var moduleToken = (BaseToken)handler.InitializeToken(credential);

                // The new token is stored in session under its own Name. The next line reads it
                // back through Token, which looks under Module + "Token", so the filter gets this
                // token only when those keys match.
                WebReflectionUtilSingleton.Instance.SetSessionInstance(moduleToken.Name, moduleToken);

                ddlGrouping.ModuleToken = Token;
                ddlGrouping.FlowType = Module.ToLower();
                // Grouping settings always come from the System/changePassword entry, whichever
                // module is requested.
                ddlGrouping.MapFieldGroupingSetting = BaseHandler.GetGrouping(SignInToken, "System", "changePassword", true);

                // When employee numbers are hidden, the lookup shows only the first format
                // argument and sorting is turned off.
                if (moduleToken.HidEmpNo == "1")
                {
                    ddlGrouping.EmpLookUpTextFormat = "{0}";
                    ddlGrouping.EmpLookUpEnableSorting = false;
                }
                // The employee lookup is enabled only when the module allows resetting employee
                // passwords and the page is in reset mode.
                if (moduleToken.ResetPwdEmp == "1" && RequestKeys["trans"] == "Reset")
                    ddlGrouping.EmpLookUp = "1";
            }
            else
            {
                // Without a module, a cross-company sign-in hides the grouping filter.
                // btnSubmit_Click then uses the signed-in EmpNo instead of a selected employee.
                if (!string.IsNullOrEmpty(Credential.CrossCompany))
                {
                    ddlGrouping.Visible = false;
                }
            }
        }

        /// <summary>
        ///     Initialize page values
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Payroll logins may only use reset mode. Any other transaction throws before the
            // controls are touched.
            if (SignInToken.LoginMethod == "PayrollLogin")
            {
                if (RequestKeys["trans"] == "Reset")
                {
                }
                else
                    throw new Exception(Alert.UnauthorisedAccess);
            }

            if (!IsPostBack)
            {
                InitControls();
            }
            else
            {
                // On postback, the lookup is rebound only when the postback came from the grouping
                // filter, so other postbacks keep the current employee list.
                if (ddlGrouping.IsPostBackGrouping())
                    ddlGrouping.BindEmpLookUp();
            }

            BindTitle();
        }

        /// <summary>
        ///     Handle btnSubmit click event when save
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            var credential = Credential;

            var handler = new PasswordHandler(credential);

            handler.Param.PasswordType = ddlPwdType.SelectedValue;
            // Retry limits come from global configuration first. The next lines replace them with
            // company-prefixed keys such as "<company>-FailRetryMax" when those keys are
            // non-empty.
            handler.Param.FailRetryMax = ConfigUtil.Key("FailRetryMax");
            handler.Param.FailRetryInterval = ConfigUtil.Key("FailRetryInterval");
            handler.Param.LoginGraceDate = Credential.GraceTerminatedDate;

            if (ConfigUtil.Key(credential.Company + "-FailRetryMax") != "") handler.Param.FailRetryMax = ConfigUtil.Key(credential.Company + "-FailRetryMax");
            if (ConfigUtil.Key(credential.Company + "-FailRetryInterval") != "") handler.Param.FailRetryInterval = ConfigUtil.Key(credential.Company + "-FailRetryInterval");

            PasswordEntity.Result result;
            if (RequestKeys["trans"] == "Reset")
            {
                if (chkResetAdminPwd.Checked)
                {
                    // Admin reset decrypts a fixed embedded value and passes it as both old and
                    // new password. The third argument is false; in the change path the same
                    // argument carries whether the old-password row is shown.
                    string defPwd = EncryptUtil.AesDecrypt("Fs3ILifBjbz3PkekddavUQY7dRFPorwPW7V3vtAy9YE%3d");
                    result = handler.ChangeAdminPwd(defPwd, defPwd, false);
                    if (result.Ok)
                    {
                        MsgBox.Prompt(this, result.Message + "\\nPlease relogin with new password.", PromptTypes.Information, "/" + PathUtil.GetSolutionName() + "/Logout.aspx", PromptActions.Redirect);
                    }
                }
                else
                {
                    string msg = string.Empty;
                    // Resets each comma-separated selected employee in turn. An empty selection
                    // still yields one empty key.
                    foreach (var key in SelectedEmployee.Split(','))
                    {
                        result = handler.ResetPwd(key);
                        if (result.Ok)
                        {
                            // Only the last success message is kept for the final prompt.
                            msg = result.Message;
                        }
                        else if (!string.IsNullOrEmpty(result.Message))
                        {
                            // The first failure that has a message stops the loop, so employees
                            // after it are not reset. Failures without a message are skipped
                            // silently.
                            lblResultMsg.Text = result.Message;
                            return;
                        }
                    }

                    MsgBox.Prompt(this, msg, PromptTypes.Information, null);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(txtNewPwd.Value))
                {
                    MsgBox.Prompt(this, "Please input the new password.");
                }
                else if (string.IsNullOrEmpty(txtConfirmPwd.Value))
                {
                    MsgBox.Prompt(this, "Please input the confirm password.");
                }
                else if (!txtNewPwd.Value.Trim().Equals(txtConfirmPwd.Value.Trim()))
                {
                    MsgBox.Prompt(this, "The new and confirm password is not the same.");
                    txtNewPwd.Value = "";
                    txtConfirmPwd.Value = "";
                }
                else
                {
                    // A cross-company sign-in always changes its own EmpNo. Otherwise the employee
                    // chosen in the picker is used.
                    var empNo = !string.IsNullOrEmpty(SignInToken.CrossCompany) ? SignInToken.EmpNo : DdlEmployee.Value;
                    // The fail-retry state round-trips through ViewState. It is sent into
                    // ChangePwd and replaced with result.Details after each failed attempt.
                    var failRetry = ViewState["FailRetry"] == null ? string.Empty : ViewState["FailRetry"].ToString();
                    if (SignInToken.IsAdmin)
                        result = handler.ChangeAdminPwd(txtOldPwd.Value.Trim(), txtNewPwd.Value.Trim(), trOldPwd.Visible);
                    else
                        result = handler.ChangePwd(empNo, txtOldPwd.Value.Trim(), txtNewPwd.Value.Trim(), failRetry);
                    if (result.Ok)
                    {
                        // On success the user is sent to the solution's Logout.aspx so they sign
                        // in again with the new password.
                        MsgBox.Prompt(this, result.Message + "\\nPlease relogin with new password.", PromptTypes.Information, "/" + PathUtil.GetSolutionName() + "/Logout.aspx", PromptActions.Redirect);
                    }
                    else if (!string.IsNullOrEmpty(result.Message))
                    {
                        lblResultMsg.Text = result.Message;
                        ViewState["FailRetry"] = result.Details;
                    }

                }
            }
        }

        #region Event Handlers for Controls

        /// <summary>
        ///     Handle chkResetAdminPwd checked change event
        /// </summary>
        protected void chkResetAdminPwd_Changed(object sender, EventArgs e)
        {
            // Re-running InitControls refreshes row visibility and the message when the
            // admin-reset box is toggled.
            InitControls();
        }

        #endregion

        #region Initialize Methods

        private void InitControls()
        {
            lblMsg2.Text = "";
            // PwdChange "1" means first login and "2" means expired. For "2", a custom expiry
            // message takes priority over the built-in text with the last change date.
            if (SignInToken.PwdChange == "1" || SignInToken.PwdChange == "2")
            {
                switch (SignInToken.PwdChange)
                {
                    case "1":
                        lblMsg2.Text = "For first time login, you MUST change your password.<br>";
                        break;
                    case "2":
                        lblMsg2.Text = !string.IsNullOrEmpty(SignInToken.PwdExpiredMsg) ? SignInToken.PwdExpiredMsg : "Your password has expired, you MUST change your password. Last date of change password is " + SignInToken.PwdChangeDate + ".<br>";
                        break;
                }
            }

            // ComplexPwd "1" adds the four-character-class rule and "2" the three-class rule. The
            // text is appended to any first-login or expiry text.
            if (SignInToken.ComplexPwd == "1")
                lblMsg2.Text += "<br>The password must contain at least one lowercase, uppercase, numeric and special character.";
            else if (SignInToken.ComplexPwd == "2")
                lblMsg2.Text += "<br>The password must contain at least one lowercase, uppercase and numeric.";

            if (!string.IsNullOrEmpty(lblMsg2.Text))
                lblMsg2.Visible = true;

            if (SignInToken.ChangePwdMsg != "")
            {
                lblMsg3.Visible = true;
                lblMsg3.Text = SignInToken.ChangePwdMsg;
            }

            if (SignInToken.ChangeEPwd == "1")
                trPwdType.Visible = true;

            // For PwdChange "1", "2" or "3" the password type is left at its default. Otherwise,
            // unless pwdmtd is "0", index 1 is selected for the PaySlip module and index 0 for any
            // other.
            if (SignInToken.PwdChange == "1" || SignInToken.PwdChange == "2" || SignInToken.PwdChange == "3")
            {
            }
            else if (RequestKeys["pwdmtd"] != "0")
                ddlPwdType.SelectedIndex = RequestKeys["module"] == "PaySlip" ? 1 : 0;

            // Password Setting...
            if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginIdLength")))
            {
                // One configured length limits all three password boxes.
                var intMaxLen = ConfigUtil.Key("LoginIdLength").ToInt();
                txtOldPwd.MaxLength = intMaxLen;
                txtNewPwd.MaxLength = intMaxLen;
                txtConfirmPwd.MaxLength = intMaxLen;
            }

            //disable change password if reset password
            if (RequestKeys["trans"] == "Reset")
            {
                // Reset mode hides every password entry row and shows the employee grouping
                // instead.
                trOldPwd.Visible = false;
                trNewPwd.Visible = false;
                trConfirmPwd.Visible = false;
                trPwdType.Visible = false;
                trGrouping.Visible = true;

                litMsg1.Text = string.Format("This function reset employee's password to default password");
                // With random password creation on, the text names a random strong password.
                // Otherwise a hint is added for the default password form: date of birth when
                // DefaultPwd is "dob", ID number in every other case.
                if (SignInToken.CreateEPwd == "1")
                    litMsg1.Text = "This function reset employee's password to random strong password";
                else
                {
                    if (SignInToken.DefaultPwd == "dob")
                        litMsg1.Text += "(i.e.DOB-YYYYMMDD).";
                    else
                        litMsg1.Text += "(i.e.NRIC No).";
                }
                if (SignInToken.IsAdmin)
                    chkResetAdminPwd.Visible = true;

                // With the admin option ticked, the employee picker is hidden and the message
                // describes the admin reset instead.
                if (chkResetAdminPwd.Checked)
                {
                    trGrouping.Visible = false;
                    litMsg1.Text = string.Format("This function reset admin's password to default password <font color=red>Admin@123</font>");
                }
            }
            else
            {
                // In change mode an admin changes their own password, so the employee grouping is
                // hidden.
                if (SignInToken.IsAdmin)
                    trGrouping.Visible = false;
            }
        }

        private void BindTitle()
        {
            // Assumes the master page has a "smb" site map bar. The title follows the reset or
            // change mode.
            if (RequestKeys["trans"] == "Reset")
                (Master.FindControl("smb") as BaseSiteMapBar).PageTitle = "Reset Password";
            else
                (Master.FindControl("smb") as BaseSiteMapBar).PageTitle = "Change Password";
        }
        #endregion
    }
}

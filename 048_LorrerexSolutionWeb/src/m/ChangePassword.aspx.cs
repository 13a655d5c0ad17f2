/*
 * Lets a mobile user change a password in one of two modes, chosen by whether the 'c' request
 * value is present. With 'c' (first-time login), it builds a comma-separated auth string from 'c'
 * and the current token, turns it into a credential, and reloads the sign-in token from the System
 * parameters with the Employee role. Otherwise, on the first request it shows the password-type
 * row and the must-change messages taken from the token. Submit checks the new-password fields
 * locally, then sends them to PasswordHandler and either redirects to logout or shows the returned
 * message.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Web.Base;

namespace Lorrerex.Solution.Web.m
{
    public partial class ChangePassword : MobileBasePage
    {
        #region Property

        /// <summary>
        /// Read from the request keys; it goes last in the auth string built for first-time login.
        /// </summary>
        public string Module
        {
            get
            {
                return RequestKeys["module"];
            }
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {

            // Cleared on every request so that a message from an earlier submit does not linger.
            lblResultMsg.Text = "";             //clear message body

            //1st time login
            if (!String.IsNullOrEmpty(Request["c"]))
            {
                this.cboEmployee.Visible = false;
                this.txtEmployee.Visible = true;

                //set password type
                ddlPwdType.SelectedValue = "Secondary";

                // Six comma-separated fields in the order GetCredential expects: company (from
                // 'c'), login id, employee number, role, period and module. A comma inside any
                // value shifts every later field.
                var authToken = Request["c"].ToString(CultureInfo.InvariantCulture).Trim() + "," + SignInToken.LoginId + "," + SignInToken.EmpNo + "," + SignInToken.Role + "," + SignInToken.Period + "," + Module;
                ParamHandler handler = new ParamHandler(GetCredential(authToken));
                ParamParam param = new ParamParam
                {
                    Field = ParamParam.Fields.Param,
                    Query = { Module = "System" }
                };
                // Replaces the token with one built from the System-module parameter table, then
                // overrides its role and location.
                SignInToken = handler.Get(param).ToToken<SignInToken>();
                SignInToken.Role = "Employee";
                SignInToken.Location = "Change Password";
            }
            else //normal
            {
                if (!this.IsPostBack)
                {
                    if (SignInToken.ChangeEPwd == "1" || SignInToken.ChangeEPwd == "2") this.trPwdType.Visible = true;
                    this.ShowMsg();
                    // Index 1 when opened for the PaySlip module and 0 otherwise; this depends on
                    // the item order in the ddlPwdType markup.
                    ddlPwdType.SelectedIndex = (this.RequestKeys["module"] == "PaySlip") ? 1 : 0;
                }
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(txtNewPwd.Value))
            {
                lblResultMsg.Text = @"Please input the new password.";
                return;
            }
            if (String.IsNullOrEmpty(txtConfirmPwd.Value))
            {
                lblResultMsg.Text = @"Please input the confirm password.";
                return;
            }
            // Compared after trimming, and ChangePwd receives the trimmed values, so a
            // whitespace-only entry passes the empty checks above and arrives as an empty string.
            // On a mismatch both new-password fields are cleared.
            if (!txtNewPwd.Value.Trim().Equals(txtConfirmPwd.Value.Trim()))
            {
                lblResultMsg.Text = @"The new and confirm password is not the same.";
                txtConfirmPwd.Value = "";
                txtNewPwd.Value = "";
                return;
            }

            // Uses the page's AuthToken, not the string built in Page_Load; the password type
            // comes from the dropdown.
            PasswordHandler handler = new PasswordHandler(GetCredential(AuthToken)) { Param = { PasswordType = ddlPwdType.SelectedValue } };
            // Passed to ChangePwd as a string, and empty when the view state has no FailRetry
            // entry.
            string failRetry = (ViewState["FailRetry"] == null) ? string.Empty : ViewState["FailRetry"].ToString();

            Shared.Core.Entities.PasswordEntity.Result result = handler.ChangePwd(SignInToken.EmpNo, txtOldPwd.Value.Trim(), txtNewPwd.Value.Trim(), failRetry);

            // On success the prompt redirects to the solution's Logout page; the escaped "\\n"
            // puts a backslash-n sequence into the message text.
            if (result.Ok)
            {
                MsgBox.Prompt(this,
                              result.Message + "\\nPlease relogin with new password.",
                              PromptTypes.Information,
                             "/" + PathUtil.GetSolutionName() + "/Logout.aspx",
                             PromptActions.Redirect);
            }
            else if (!string.IsNullOrEmpty(result.Message))
            {
                lblResultMsg.Text = result.Message;
            }
            // Runs after either outcome so the token-based messages stay visible after the
            // postback.
            this.ShowMsg();
        }

        /// <summary>
        /// Splits on commas and reads six positions; fewer than six parts throws
        /// IndexOutOfRangeException, and extra parts are ignored.
        /// </summary>
        protected CredentialToken GetCredential(string authToken)
        {
            string[] authTokens = authToken.Split(',');
            return new CredentialToken()
            {
                Company = authTokens[0],
                LoginId = authTokens[1],
                EmpNo = authTokens[2],
                Role = authTokens[3],
                Period = authTokens[4],
                Module = authTokens[5],
            };
        }

        private void ShowMsg()
        {
            // '1' means first login and '2' means an expired password; any other value hides
            // lblMsg2.
            if (SignInToken.PwdChange == "1" || SignInToken.PwdChange == "2")
            {
                lblMsg2.Visible = true;
                if (SignInToken.PwdChange == "1")
                    lblMsg2.Text = "For first time login , you MUST change your password.";
                else if (SignInToken.PwdChange == "2")
                    lblMsg2.Text = "Your password has expired, you MUST change your password. The last change password date is " + SignInToken.PwdChangeDate;
            }
            else
            {
                lblMsg2.Visible = false;
            }
                       
            // lblMsg3 is shown here but never hidden, so with no message it keeps whatever
            // visibility it already had.
            if (SignInToken.ChangePwdMsg != "")
            {
                lblMsg3.Text = SignInToken.ChangePwdMsg;
                lblMsg3.Visible = true;
            }
        }
    }
}

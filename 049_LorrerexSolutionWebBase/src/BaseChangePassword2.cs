/*
 * Runs the password-reset form reached from an encrypted link. On load it decodes the link's query
 * string into key/value pairs. On submit it reads an expiry time for the employee and checks the
 * two password boxes. Only then does it ask the password handler to change the password. Page_Load
 * must fill RequestKeys before btnChange_Click runs, because the click handler relies only on the
 * "e", "c" and "trans" keys. The "trans" value picks both the expiry column to read and whether
 * the Primary or Secondary password is changed.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseChangePassword2 : Page
    {
        #region CONTROLS
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Label lblHeader;
        protected Label lblMessage;
        protected Label lblPwd;
        protected TextBox txtPwd;
        protected Label lblConfirmPwd;
        protected TextBox txtConfirmPwd;
        protected Button btnChange;
        protected Label lblResultMsg;
        protected System.Web.UI.HtmlControls.HtmlImage imgLogo;
		#endregion

        #region PAGE_PROPERTIES

        /// <summary>
        /// A fresh instance is created for each request and is filled only by GetRequestKeys, so it
        /// always reflects the current link.
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();

		protected void Page_Load(object sender, EventArgs e)
		{
			GetRequestKeys();
            // Links marked "temp" or "temp2" hide the logo.
            if (RequestKeys["trans"] == "temp" || RequestKeys["trans"] == "temp2")
                imgLogo.Visible = false;
		}
		#endregion

		protected void btnChange_Click(object sender, EventArgs e)
          {
            if (RequestKeys["e"] != null && RequestKeys["c"] != null)
            {
                string empNo = RequestKeys["e"];
                string company = RequestKeys["c"];
                string passType = "Primary";
                // "trans" maps as follows: "temp" uses TEMP_DATETIME with Primary, "temp2" uses
                // TEMP_DATETIME2 with Secondary, "type2" uses LINK_DATETIME with Secondary, and
                // any other value uses LINK_DATETIME with Primary.
                string dateField = RequestKeys["trans"] == "temp" ? "TEMP_DATETIME" : "LINK_DATETIME";
                if (RequestKeys["trans"] == "temp2")
                {
                    dateField = "TEMP_DATETIME2";
                    passType = "Secondary";
                }
                else if (RequestKeys["trans"] == "type2")
                {
                    passType = "Secondary";
                }

                CredentialToken credential = new CredentialToken
                {
                    Company = company,
                    EmpNo = empNo
                };
                var ms = new IntPassHandler(credential);
                var value = ms.Get(new IntPassParam() { Query = { EmpNo = empNo } });

                // This stays null when there is no row or the column is DBNull, and the branch
                // below then treats the link as expired.
                DateTime? validDateTime = null;

                if (value.Rows.Count > 0)
                {
                    if (value.Rows[0][dateField] != DBNull.Value)
                        validDateTime = Convert.ToDateTime(value.Rows[0][dateField]);
                }
                // The link is valid only while the stored time is later than the server's local
                // time. For example, a stored time of 10:30 checked at 10:15 proceeds, but the
                // same link checked at 10:45 is reported expired.
                if (validDateTime != null && validDateTime > DateTime.Now)
                {
                    if (String.IsNullOrEmpty(txtPwd.Text))
                    {
                        MsgBox.Prompt(this, "Please input the new password.");
                    }
                    else if (String.IsNullOrEmpty(txtConfirmPwd.Text))
                    {
                        MsgBox.Prompt(this, "Please input the confirm password.");
                    }
                    else if (!txtPwd.Text.Trim().Equals(txtConfirmPwd.Text.Trim()))
                    {
                        MsgBox.Prompt(this, "The new and confirm password is not the same.");
                        txtPwd.Text = "";
                        txtConfirmPwd.Text = "";
                    }
                    else
                    {
                        PasswordHandler passHandler = new PasswordHandler(credential) { Param = { PasswordType = passType } };
                        // When ViewState holds no "FailRetry" entry, an empty string is passed
                        // instead.
                        var failRetryStr = this.ViewState["FailRetry"] == null ? String.Empty : this.ViewState["FailRetry"].ToString();
                        var result = passHandler.ChangePwd2(empNo, txtPwd.Text.Trim(), failRetryStr, company);

                        if (result.Ok)
                        {
                            // On success the user is redirected to the solution's sign-in page,
                            // built from PathUtil.GetSolutionName(). For example, a solution named
                            // "Hr" gives "/Hr/SignIn.aspx".
                            MsgBox.Prompt(this, result.Message + "\\nPlease login with new password.", default(PromptTypes), "/" + PathUtil.GetSolutionName() + "/SignIn.aspx", PromptActions.Redirect);
                        }
                        else if (!String.IsNullOrEmpty(result.Message))
                        {
                            // A failed result with an empty message leaves the page unchanged.
                            lblResultMsg.Text = result.Message;
                        }
                    }
                }
                else
                    MsgBox.Prompt(this, "Requested link is expired. You may try to request forgot password again.");
            }
            else
            {
                MsgBox.Prompt(this, "Requested link is invalid. You may try to request forgot password again.");
            }
        }

		/// <summary>
		/// Treats the whole query string as one Base64 blob. The replacements restore the lowercase
		/// %2b, %2f and %3d escapes to "+", "/" and "=" before the Base64 check. A query that is
		/// not Base64 leaves RequestKeys empty, which the click handler reports as an invalid link.
		/// </summary>
		protected void GetRequestKeys()
		{
			String tempKeys = Request.QueryString.ToString();
			if (!string.IsNullOrEmpty(tempKeys))
			{
				tempKeys = tempKeys.Replace("%2b", "+"); tempKeys = tempKeys.Replace("%2f", "/"); tempKeys = tempKeys.Replace("%3d", "=");
				if (!tempKeys.IsBase64String()) return;
				tempKeys = tempKeys.AesDecrypt();
				// The decrypted text is split into "name=value" pairs, and each pair's first two
				// parts become a key and its value.
				String[] keys = tempKeys.Split('&');
				foreach (string key in keys)
				{
					String[] para = key.Split('=');
					RequestKeys[para[0]] = para[1];
				}
			}
		}
    }
}

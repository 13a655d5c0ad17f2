/*
 * Lets the signed-in employee change their password. Page_Load reads the LoginToken from session,
 * and btnSave_Click uses its EmpNo both to look up the stored password and to save the new one.
 * The click handler checks the three text boxes, then opens the database, checks the old password
 * against the stored one and writes the new password. Every exit after OpenDB calls CloseDB first.
 */
using System;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.Controls;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.eClaim
{
    public class ChangePassword : FrontEndBasePage
    {
        /// <summary>
        /// Set from Session on every request, including postbacks, so the click handler sees the
        /// current login's EmpNo and encryption setting.
        /// </summary>
        private LoginToken _tokenLogin;

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected TextBox txtOldPassword;
        protected TextBox txtNewPassword;
        protected TextBox txtNewPassword2;
        protected TSButton btnSave;

        #region Page Event

        /// <summary>
        /// Page Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            // Page_Load runs before control events such as btnSave_Click, so the token is in place
            // before the save logic reads it.
            _tokenLogin = Session["LoginToken"] as LoginToken;
        }

        #endregion

        #region Control Events

        /// <summary>
        /// Control Initializing Events Here
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Each check shows its prompt and returns before any database work. Trimming makes a
            // whitespace-only entry count as empty.
            if (string.IsNullOrEmpty(txtOldPassword.Text.Trim()))
            {
                MsgBox.MsgPrompt(Page, @"Old Password cannot be empty.");
                return;
            }

            if (string.IsNullOrEmpty(txtNewPassword.Text.Trim()))
            {
                MsgBox.MsgPrompt(Page, @"New Password cannot be empty.");
                return;
            }

            if (string.IsNullOrEmpty(txtNewPassword2.Text.Trim()))
            {
                MsgBox.MsgPrompt(Page, @"Confirm Password cannot be empty.");
                return;
            }

            // Compares the untrimmed text, so "abc " and "abc" are rejected as different even
            // though the saved value is trimmed.
            if (txtNewPassword.Text != txtNewPassword2.Text)
            {
                MsgBox.MsgPrompt(Page, @"Confirm password is not the same with your new password please re-enter your password again.");
                return;
            }

            //End Checking

            var adapter = new PasswordAdapter();
            {
                var password = new PasswordItem
                {
                    sEmpNo = _tokenLogin.EmpNo,
                    sPassword = txtNewPassword.Text.Trim()
                };

                OpenDB();

                // The old password must be the stored one, compared as sign-in compares it: as typed, or (pwd_encrypt
                // 1 or 2) Rijndael-encrypted, or (2) AES-encrypted.
                var prmPassword = new PasswordAdapter.Parameter();
                prmPassword.Query.Id = _tokenLogin.EmpNo;
                string sOldPassword = txtOldPassword.Text.Trim();
                // Null when Open fails or no INTPASS row exists for this EmpNo, and null ends in
                // the "incorrect" prompt below.
                string sStored = adapter.Open(ref DbConn, "INTPASS", prmPassword) && DbConn.dbDataSet.Tables["INTPASS"].Rows.Count > 0
                    ? DbConn.dbDataSet.Tables["INTPASS"].Rows[0]["PASSWORD"].ToString().Trim() : null;
                bool bRijndael = _tokenLogin.RijndaelPwdEncrypt == "1" || _tokenLogin.RijndaelPwdEncrypt == "2";
                // The setting decides which forms are accepted. With "2", plain, Rijndael or AES
                // matches; with "1", plain or Rijndael; with any other value, only the plain text.
                if (sStored == null || (sStored != sOldPassword && !(bRijndael && sStored == new RijndaelEncrypt().Encrypting(sOldPassword))
                    && !(_tokenLogin.RijndaelPwdEncrypt == "2" && sStored == EncryptUtil.AesEncrypt(sOldPassword))))
                {
                    MsgBox.MsgPrompt(Page, @"Old Password is incorrect.");

                    // Closes the connection opened above before returning, as the other exits do.
                    CloseDB();

                    return;
                }

                // Runs only after the old password matched.
                if (!adapter.Update(ref DbConn, password))
                {
                    MsgBox.MsgPrompt(Page, @"Error Caught : Update Record.");

                    CloseDB();

                    return;
                }

                MsgBox.MsgPrompt(Page, @"Record Updated Successfully.");

                CloseDB();
            }
        }

        #endregion
    }
}

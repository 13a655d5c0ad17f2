/*
 * Lets a signed-in scanner user change the password stored for their role, then signs them out.
 * The save handler checks the three inputs and maps Credential.Role to a fixed EmpNo. It then
 * looks up the password record for that EmpNo and company. If none exists it inserts one;
 * otherwise it checks the old password and updates the record. Passwords are stored and compared
 * only in their AesEncrypt form.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public class BaseChangePassword : ScannerBasePage
    {
        #region Controls

        protected Panel Panel1;
        protected TextBox txtOldPassword;
        protected TextBox txtNewPassword;
        protected TextBox txtConfirmPassword;
        protected Button btnSave;
        protected Label lblMessage;
        #endregion

        #region Event

        #region Page

        protected void Page_Load(object sender, EventArgs e)
        {
            // The location label is set only on the first request, not on postbacks.
            if (!Page.IsPostBack)
            {
                InitControls();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // All three fields are trimmed first, so leading or trailing spaces never count as
            // part of a password and a spaces-only entry counts as empty.
            string oldPass = txtOldPassword.Text.Trim();
            string newPass = txtNewPassword.Text.Trim();
            string confirmPass = txtConfirmPassword.Text.Trim();


            // Checks run in a fixed order: empty fields, then new versus confirm, then new versus
            // old. The first failure sets the message and returns before any database call.
            if (string.IsNullOrEmpty(oldPass) || string.IsNullOrEmpty(newPass) || string.IsNullOrEmpty(confirmPass))
            {
                lblMessage.Text = string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Password");
                return;
            }

            // string.Equals here is ordinal and case-sensitive, so 'Abc' and 'abc' do not match.
            if (!newPass.Equals(confirmPass))
            {
                lblMessage.Text = "Password is not matched!";
                return;
            }
            if (newPass.Equals(oldPass))
            {
                lblMessage.Text = "Password cannot same with old password!";
                return;
            }

            IntPassHandler xHandler = new IntPassHandler(Credential);

            IntPassEntity xIntPassEntity = new IntPassEntity
            {
                Company = Credential.Company,
            };

            IntPassParam xIntPassParam = new IntPassParam
            {
                Query =
                {
                    Company = Credential.Company
                }
            };
            // Only the roles admin and guard map to an EmpNo; any other role leaves EmpNo unset on
            // both the query and the entity.
            switch (Credential.Role)
            {
                case "admin":
                    xIntPassParam.Query.EmpNo = "SCANNERADMIN";
                    xIntPassEntity.EmpNo = "SCANNERADMIN";
                    break;
                case "guard":
                    xIntPassParam.Query.EmpNo = "SCANNERGUARD";
                    xIntPassEntity.EmpNo = "SCANNERGUARD";
                    break;
            }
            xIntPassEntity.Password = EncryptUtil.AesEncrypt(newPass);
            // The lookup uses the same EmpNo and company as the entity about to be saved.
            var entity = xHandler.GetEntity(xIntPassParam);

            // An empty EmpNo on the returned entity means no record exists yet; the new password
            // is then inserted without checking the old one.
            if (string.IsNullOrEmpty(entity.EmpNo))
            {
                xHandler.Insert(xIntPassEntity, false);
            }
            else
            {
                //check old password
                if (EncryptUtil.AesEncrypt(oldPass) != entity.Password)
                {
                    lblMessage.Text = string.Format(Lorrerex.Shared.Resource.Messages.Alert.Invalid, "Password");
                    return;
                }

                // These conditions limit the update to the row matching both EmpNo and Company,
                // the same key the lookup used.
                xIntPassEntity.Conditions = new[]
                {
                    new ConditionItem{
                        Name = "EmpNo",
                        Value = xIntPassEntity.EmpNo
                    },
                    new ConditionItem{
                        Name = "Company",
                        Value = xIntPassEntity.Company
                    }
                };
                xHandler.Update(xIntPassEntity, false);
            }

            // Both the insert and the update paths end here and sign the user out, so the next
            // sign-in uses the new password.
            lblMessage.Text = "Record has been saved. Please Sign In again.";
            SignOut();
        }
        #endregion
        #endregion

        #region Function

        private void InitControls()
        {
            SignInToken.Location = "Change Password";
        }

        #endregion
    }
}

/*
 * An ASP.NET Web Forms page for adding or editing one work-group code record (category "WGP")
 * inside a dialog hosted by a parent window. On first load, the "id" request key picks the mode:
 * with no id the code box stays editable for a new record; with an id the code box is locked and
 * the stored row is loaded. Saving checks both fields, then inserts after a duplicate check or
 * updates, depending on whether the code box is enabled. It then emits a script that hands the
 * code to the parent window and closes its dialogs.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseWorkGroupSetup: BasePage
    {
        /// <summary>
        /// Holds the record id across postbacks; empty means a new record.
        /// </summary>
        protected HtmlInputHidden hidId;
        protected TextBox txtWorkGroup;
        protected TextBox txtWorkGroupDescription;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                InitControls();
                BindData();
            }
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Work Group is checked before Description, so only the first missing field is
            // reported.
            if (string.IsNullOrEmpty(txtWorkGroup.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Work Group"), PromptTypes.Alert);
                return;
            }
            else if (string.IsNullOrEmpty(txtWorkGroupDescription.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Description"), PromptTypes.Alert);
                return;
            }

            CodeHandler ch = new CodeHandler(this.Credential);
            CodeEntity ce = new CodeEntity
            {
                Id = hidId.Value.ToIntNull(),
                Code = txtWorkGroup.Text.Trim(),
                Category = "WGP",
                Description = txtWorkGroupDescription.Text.Trim()
            };

            // The code box's enabled state, set once in InitControls, is what separates insert
            // from update.
            if (txtWorkGroup.Enabled)
            {
                Shared.Params.CodeParam cp = new Shared.Params.CodeParam
                {
                    Query = { Code = txtWorkGroup.Text.Trim(), Category = "WGP" }
                };

                DataTable dt = ch.Get(cp);
                // A matching code in the WGP category stops the insert, but the dialog is still
                // closed and the typed code is passed back.
                if (dt != null && dt.Rows.Count > 0)
                {
                    MsgBox.Prompt(this, "Same record exists.", PromptTypes.Alert);
                    CloseUiDialogBox();
                    return;
                }

                int intId = ch.Insert(ce, true);
                MsgBox.Prompt(this, "Record has been inserted.", PromptTypes.Alert);
                // Keeps the id returned by the insert in the hidden field.
                hidId.Value = intId.ToTrim();
            }
            else
            {
                ch.Update(ce, true);

                MsgBox.Prompt(this, "Record has been updated.", PromptTypes.Alert);
            }

            CloseUiDialogBox();
        }
        private void InitControls()
        {
            hidId.Value = RequestKeys["id"];
            if (string.IsNullOrEmpty(hidId.Value))
            {
                this.txtWorkGroup.Enabled = true;
                this.txtWorkGroup.Focus();
            }
            else
            {
                this.txtWorkGroup.Enabled = false;
                this.txtWorkGroupDescription.Focus();
            }
        }
        private void BindData()
        {
            Shared.Params.CodeParam cp;
            cp = new Shared.Params.CodeParam
            {
                Query = { Id = hidId.Value.ToIntNull() ?? -1 }
            };

            DataTable dt = new CodeHandler(this.Credential).Get(cp);
            if (dt.Rows.Count == 0)
                return;

            txtWorkGroup.Text = dt.Rows[0]["CODE"].ToTrim();
            txtWorkGroupDescription.Text = dt.Rows[0]["DESC"].ToTrim();
        }
        private void CloseUiDialogBox()
        {
            // The code is passed through Encode before it goes inside the quoted script string;
            // the 10 ms timeout runs the close call after the script has been registered.
            string strScript = "function Close(){ window.parent.SetValue('" + this.Encode(txtWorkGroup.Text.Trim()) + "'); window.parent.$CloseAllDialog();}\r\n";
            strScript += @"window.setTimeout('Close()', 10);" + "\r\n";
            // The fixed key "UiDialogBoxClose" means only one close script is registered per
            // request.
            this.Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "UiDialogBoxClose", "<script type='text/javascript'>" + strScript + "</script>");
        }
    }
}

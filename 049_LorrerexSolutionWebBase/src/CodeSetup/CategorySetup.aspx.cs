/*
 * Adds a category code from a dialog page after checking input and duplicates, then hands the new
 * id back to the parent window. The save handler checks that code and description are filled in,
 * looks for an existing "CTG" row with the same code in the current module, and only then inserts.
 * On success it stores the id in the hidden field and registers a script that closes the dialog.
 */
using System.Data;
using System.Web.UI;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Web.Base.Core;

namespace Lorrerex.Solution.Web.Base.CodeSetup
{
    public partial class BaseCategorySetup : Core.BasePage
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {

        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            // The code is checked before the description, so a form with both fields empty shows
            // only the code message.
            if (string.IsNullOrEmpty(txtCode.Text.Trim()))
            {
                lblErrMsg.Text = "Please enter code.";
                lblErrMsg.Visible = !string.IsNullOrEmpty(lblErrMsg.Text);
                return;
            }

            if (string.IsNullOrEmpty(txtDescription.Text.Trim()))
            {
                lblErrMsg.Text = "Please enter description.";
                lblErrMsg.Visible = !string.IsNullOrEmpty(lblErrMsg.Text);
                return;
            }

            CodeHandler handler = new CodeHandler(Credential);
            CodeEntity entity = new CodeEntity
            {
                Code = txtCode.Text.ToUpper().Trim(),
                Category = "CTG",
                Description = txtDescription.Text.Trim(),
                CategoryCode = SignInToken.Module
            };
            CodeParam param = new CodeParam();
            param.Query.Code = txtCode.Text.ToUpper().ToTrim();
            param.Query.Category = "CTG";
            param.Query.CategoryCode = SignInToken.Module.ToTrim();

            // A returned row with the same code, category and module means a duplicate, and the
            // insert is skipped.
            DataTable dataTable = handler.Get(param);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                lblErrMsg.Text = "Same record exists.";
                lblErrMsg.Visible = !string.IsNullOrEmpty(lblErrMsg.Text);
                return;
            }

            int nId = BaseHandler.Insert<CodeEntity>(entity, null, false);
            // A negative id is treated as a duplicate that the lookup above did not catch.
            if (nId < 0)
            {
                MsgBox.Prompt(this, "Same record exists.", PromptTypes.Error, title: "Error");
                return;
            }
            MsgBox.Prompt(this, "Record has been inserted.", PromptTypes.Completion, title: "New Record");
            // The hidden field must be set before CloseUiDialogBox, which builds its script from
            // this value.
            hidId.Value = nId.ToTrim();

            CloseUiDialogBox();
        }

        private void CloseUiDialogBox()
        {
            // After 10 ms the script passes the id to the parent page's SetValues and then closes
            // all of its dialogs.
            string script = "function Close(){ window.parent.SetValues('" + hidId.Value + "'); window.parent.$CloseAllDialog();}\r\n";
            script += "window.setTimeout('Close()', 10);\r\n";
            this.ClientScript.RegisterClientScriptBlock(typeof(Page), "UiDialogBoxClose", "<script type='text/javascript'>" + script + "</script>");
        }
    }
}

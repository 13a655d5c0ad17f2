/*
 * Adds or edits one code row in category "_AG", holding a code and a description. The "p" query
 * key switches to edit mode: the code is taken from it and locked, and its description is loaded.
 * Saving then updates DESC, and without "p" saving inserts a new row unless the code already
 * exists. After a successful save the code goes into hidId, and a script passes it to
 * window.parent.SetValues and closes the parent's dialogs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseApprovalProfileSetup : BasePage
    {
        protected HtmlForm form1;

        protected Label lblCode;
        protected TextBox txtCode;
        protected Label lblDesc;
        protected TextBox txtDesc;
        protected Label lblErrMsg;
        protected Button btnSave;
        protected HtmlInputHidden hidId;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                AssignEditMode();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only code stops the save before any lookup.
            if (txtCode.Text.ToTrim() == "")
            {
                MsgBox.Prompt(this.Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "profile code"), PromptTypes.Msg);
                return;
            }

            CodeHandler CodeHandler = new CodeHandler(Credential);
            CodeParam codeParam = new CodeParam();
            // The same code-and-"_AG" lookup serves both modes: editing requires the row to exist,
            // and adding requires it not to.
            codeParam.Query.Code = txtCode.Text.ToTrim();
            codeParam.Query.Category = "_AG";
            DataTable dtApproval = CodeHandler.Get(codeParam);

            if (!string.IsNullOrEmpty(Request.QueryString["p"]))
            {
                if (dtApproval.Rows.Count > 0)
                {
                    Dictionary<string, object> approvalDictionaryUpdate = new Dictionary<string, object>();
                    Dictionary<string, object> approvalWhereUpdate = new Dictionary<string, object>();
                    approvalDictionaryUpdate.Add("DESC", txtDesc.Text.ToTrim());
                    // The WHERE values restrict the update to this code within "_AG", so only its
                    // DESC changes.
                    approvalWhereUpdate.Add("CODE", txtCode.Text.ToTrim());
                    approvalWhereUpdate.Add("CATEGORY", "_AG");
                    int updateIsExe = new CodeHandler(Credential).Update(approvalDictionaryUpdate, approvalWhereUpdate);
                    MsgBox.Prompt(this,"Record has been updated.", PromptTypes.Msg, null, PromptActions.None, "Update Record");
                    hidId.Value = txtCode.Text.ToTrim();
                    CloseUiDialogBox();
                }
                else
                {
                    lblErrMsg.Text = "Record not found.";
                    lblErrMsg.Visible = !string.IsNullOrEmpty(lblErrMsg.Text);
                }
            }
            else
            {
                if (dtApproval.Rows.Count > 0)
                {
                    lblErrMsg.Text = "Same record exists.";
                    lblErrMsg.Visible = !string.IsNullOrEmpty(lblErrMsg.Text);
                }
                else
                {
                    Dictionary<string, object> flowTypeInsert = new Dictionary<string, object>{
                        {"CODE",txtCode.Text.ToTrim()},
                        {"DESC",txtDesc.Text.ToTrim()},
                        {"CATEGORY","_AG"}
                    };

                    int isExe = new CodeHandler(Credential).Insert(flowTypeInsert);
                    // An insert count of 0 is treated as failure, and the dialog stays open with
                    // the message.
                    if (isExe == 0)
                    {
                        lblErrMsg.Text = "Fail to insert record.";
                        lblErrMsg.Visible = !string.IsNullOrEmpty(lblErrMsg.Text);
                    }
                    else
                    {
                        MsgBox.Prompt(this,"Record has been inserted.", PromptTypes.Msg, null, PromptActions.None, "New Record");
                        hidId.Value = txtCode.Text.ToTrim();
                        CloseUiDialogBox();
                    }
                }
            }
        }

        private void AssignEditMode()
        {
            // Without "p" the form stays empty in add mode, and the button keeps its default text.
            if (!string.IsNullOrEmpty(Request.QueryString["p"]))
            {
                txtCode.Text = Request.QueryString["p"].ToTrim();
                txtCode.ReadOnly = true;
                btnSave.Text = "Update";

                CodeHandler CodeHandler = new CodeHandler(Credential);

                CodeParam codeParam = new CodeParam();
                codeParam.Query.Code = txtCode.Text.ToTrim();
                codeParam.Query.Category = "_AG";
                DataTable dt = CodeHandler.Get(codeParam);

                if (dt.Rows.Count > 0)
                {
                    txtDesc.Text = dt.Rows[0]["DESC"].ToTrim();
                }
                else
                {
                    lblErrMsg.Text = "Record not found.";
                    lblErrMsg.Visible = !string.IsNullOrEmpty(lblErrMsg.Text);
                }
            }
        }

        /// <summary>
        /// JavaScriptStringEncode escapes the code so it fits inside the single-quoted script
        /// string. The 10 ms timeout defers closing until the page has run the script. The fixed
        /// key means the block is registered at most once per response.
        /// </summary>
        private void CloseUiDialogBox()
        {
            string script = "function Close(){ window.parent.SetValues('" + HttpUtility.JavaScriptStringEncode(hidId.Value) + "'); window.parent.$CloseAllDialog();}\r\n";
            script += "window.setTimeout('Close()', 10);\r\n";
            Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "UiDialogBoxClose", "<script type='text/javascript'>" + script + "</script>");
        }
    }
}

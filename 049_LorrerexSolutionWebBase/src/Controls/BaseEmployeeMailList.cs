/*
 * Opens a mail-list dialog for a sibling text box named by ParentControl and writes the picked
 * address back into it. Page_Load registers a SetMailList script that sets the value of the
 * element with the given id and closes udDialog. The button click reads the box's current text and
 * encrypts it with the box's client id. It then registers a startup script that opens
 * EmployeeMailList.aspx in udDialog.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base.Controls
{
    public class BaseEmployeeMailList : BaseControl
    {
        protected BaseUiDialog udDialog;
        public string ParentControl { get; set; }
        /// <summary>
        /// Looks up ParentControl in the parent's naming container so the id matches the rendered
        /// box.
        /// </summary>
        public string ControlId { get { return this.Parent.FindControl(this.ParentControl).ClientID;} }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }


        protected void btnMailList_OnClick(object sender, EventArgs e)
        {
            Control ctrl = this.Parent.FindControl(this.ParentControl);
            var email = "";

            // A control that is not a TextBox sends an empty mail value.
            if (ctrl is TextBox)
            {
                email = ((TextBox) ctrl).Text;
            }

            var parameter = "mail=" + email +"&controlid=" + ControlId;

            // The whole "mail=...&controlid=..." string is AES-encrypted and sent as the query
            // string.
            parameter = EncryptUtil.AesEncrypt(parameter);
            var url = "/" + PathUtil.GetSolutionName() + "/EmployeeMailList.aspx?" + parameter;
            Page.ClientScript.RegisterStartupScript(typeof(BaseEmployeeMailList), "OpenMailListDialog", "this.$OpenDialog('" + this.udDialog.ClientID + "', { url: '" + url + "' });", true);
        }


        private void InitControls()
        {
            if (string.IsNullOrEmpty(this.Credential.Role))
            {
                // With no role the whole page is hidden, not just this control.
                Page.Visible = false;
            }
            else
            {
                var scriptString = @"function SetMailList(mail, controlid) {
                                $('#' + controlid).val(mail);
                                $CloseDialog(('" + this.udDialog.ClientID + @"'));
                            }";
               
                Page.ClientScript.RegisterStartupScript(typeof(BaseEmployeeMailList), "SetMailList", scriptString, true);
            }
        }
    }
}

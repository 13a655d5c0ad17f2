/*
 * Adds a link that opens a dialog on the code setup page for a sibling drop-down list named by
 * ParentControl. The list's current value and Category are passed in an encrypted query string.
 * Page_Load registers the dialog script and close callback first, then sets the link's client
 * click on every request. Closing the dialog, or picking a code through SetCodeList, posts back
 * with a target of CloseDialog plus the parent control ID, so the hosting page can refresh that
 * list. Users without a role get the whole page hidden instead.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Web.Controls;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Base.Controls
{
    public class BaseCodeList : BaseControl
    {
        protected BaseUiDialog uiDialog;

        protected LinkButton btnCodeList;

        /// <summary>
        /// Gets or sets the parent control.
        /// </summary>
        /// <value>The parent control.</value>
        public string ParentControl { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        public string Category { get; set; }

        public string ControlClient
        {
            get
            {
                // ParentControl must name a control inside this control's parent; otherwise
                // FindControl returns null and this throws.
                return this.Parent.FindControl(this.ParentControl).ClientID;
            }
        }

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Register Control
            this.InitControls();

            //Bind
            this.Bind();
        }

        protected void Bind()
        {
            // The cast requires the named control to be a DropDownList.
            string code = ((DropDownList)this.Parent.FindControl(this.ParentControl)).SelectedValue;
            // With ParentControl ddlType, Category TYPE and selected value 01, this is
            // code=01&controlid=ddlType&controlcid=<client ID>&category=TYPE before encryption.
            var param = string.Format("code={0}&controlid={1}&controlcid={2}&category={3}", code, this.ParentControl, this.ControlClient, this.Category);
            var url = "CodeSetup/CodeSetup.aspx?" + EncryptUtil.AesEncrypt(param);

            // Returning false stops the LinkButton's own postback; script errors surface in an
            // alert.
            this.btnCodeList.OnClientClick = "try { OpenCodeListDialog('" + this.uiDialog.ClientID + "','" + url + "'); } catch(e) { alert(e); } return false;";
        }

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitControls()
        {
            //Set Dialog CloseCallback
            if (!string.IsNullOrEmpty(Credential.Role))
            {
                // Closing the dialog posts back with target CloseDialog plus ParentControl and
                // argument UpdateDdl.
                this.uiDialog.CloseCallback = "__doPostBack('CloseDialog' + '" + this.ParentControl + "', 'UpdateDdl'); Close";

                // OpenCodeListDialog prefixes ../ once per folder below the first path segment, so
                // the relative URL resolves against that segment. For example,
                // /App/Folder/Page.aspx splits into 4 parts and gets one ../, while /App/Page.aspx
                // gets none. The fixed key registers the script once per page even with several
                // instances.
                string script =
                    @"function OpenCodeListDialog(dialogcid, params) {
                                var length = location.pathname.split('/').length;
                                var path = '';
                                if (length > 3) {
                                    var len = length - 3;
                                    for (var i = 0; i < len; i++) {
                                        path += '../';
                                    }
                                }

                                var url = path + params;
                                this.$OpenDialog(dialogcid, { url: url });
                            }

                            function SetCodeList(controlid, controlcid, code) {
                                $('#' + controlcid).val(code);
                                this.$CloseAllDialog();
                                __doPostBack('CloseDialog' + controlid, 'UpdateDdl' + code);
                            }

                            function Close(event, ui) {
                            }";
                //Register Script
                this.Page.ClientScript.RegisterStartupScript(typeof(BaseCodeList), "CodeList", script, true);
            }
            else
            {
                // This hides the entire page, not only this control.
                this.Page.Visible = false;
            }
        }
    }
}

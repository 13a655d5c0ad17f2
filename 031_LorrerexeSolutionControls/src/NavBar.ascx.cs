/*
 * Renders a page toolbar with a module and page breadcrumb, an optional back button and action
 * buttons that are switched on through properties. On each load it reads a returnUrl request value
 * and shows the back button only for a local URL. InitControl then fills the breadcrumb from the
 * login session, shows the chosen buttons and writes a jQuery script into a literal. That script
 * wires each button's click to a postback of its linked control ID, optionally guarded by a client
 * function. Extra markup supplied in NavTemplate is added to the button container during
 * initialisation.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

namespace Lorrerex.eSolution.Controls {
    public class NavBar : System.Web.UI.UserControl {

        protected HtmlAnchor lnkModuleUrl;
        protected HtmlAnchor lnkPageUrl;
        protected HtmlGenericControl dvButtonContainer;
        protected HtmlButton btnNavDisabled;
        protected HtmlButton btnNavCancel;
        protected HtmlButton btnNavReset;
        protected HtmlButton btnNavAdd;
        protected HtmlButton btnNavEdit;
        protected HtmlButton btnNavSave;
        protected HtmlButton btnNavApprove;
        protected HtmlButton btnNavReject;
        protected Button btnNavBack;
        protected HtmlInputHidden hidNavBackUrl;
        protected Literal litNavScript;

        #region Properties

        /// <summary>
        /// New Button
        /// </summary>
        public bool AddButton { get; set; }
        /// <summary>
        /// New Button Text
        /// </summary>
        public string AddButtonText { get; set; }
        /// <summary>
        /// Linked-ID for Add Button
        /// </summary>
        public string AddButton_LinkedID { get; set; }

        /// <summary>
        /// Save Button
        /// </summary>
        public bool SaveButton { get; set; }
        /// <summary>
        /// Save Button Text
        /// </summary>
        public string SaveButtonText { get; set; }

        /// <summary>
        /// Linked-ID for Save Button
        /// </summary>
        public string SaveButton_LinkedID { get; set; }

        /// <summary>
        /// Client Event for Save Button
        /// </summary>
        public string SaveButton_ClientEvent { get; set; }

        /// <summary>
        /// Cancel Button
        /// </summary>
        public bool CancelButton { get; set; }
        /// <summary>
        /// Cancel Button Text
        /// </summary>
        public string CancelButtonText { get; set; }

        /// <summary>
        /// Linked-ID for Cancel Button
        /// </summary>
        public string CancelButton_LinkedID { get; set; }

        /// <summary>
        /// Approve Button
        /// </summary>
        public bool ApproveButton { get; set; }
        /// <summary>
        /// Approve Button Text
        /// </summary>
        public string ApproveButtonText { get; set; }

        /// <summary>
        /// Linked-ID for Approve button
        /// </summary>
        public string ApproveButton_LinkedID { get; set; }

        /// <summary>
        /// Client Event for Approve Button
        /// </summary>
        public string ApproveButton_ClientEvent { get; set; }

        /// <summary>
        /// Reject Button
        /// </summary>
        public bool RejectButton { get; set; }
        /// <summary>
        /// Reject Button Text
        /// </summary>
        public string RejectButtonText { get; set; }

        /// <summary>
        /// Linked-ID for Reject button
        /// </summary>
        public string RejectButton_LinkedID { get; set; }

        /// <summary>
        /// Client Event for Reject Button
        /// </summary>
        public string RejectButton_ClientEvent { get; set; }

        /// <summary>
        /// Reset Button
        /// </summary>
        public bool ResetButton { get; set; }
        /// <summary>
        /// Reset Button Text
        /// </summary>
        public string ResetButtonText { get; set; }
        /// <summary>
        /// Linked-ID for Reset button
        /// </summary>
        public string ResetButton_LinkedID { get; set; }
        #endregion

        protected void Page_Load(object sender, EventArgs e) {
            // Request[...] looks the key up across query string, form, cookies and server
            // variables. The value is copied into the hidden field so the back click can read it
            // on postback.
            string isBackButton = Request["returnUrl"];
            if (IsLocalUrl(isBackButton)) {
                btnNavBack.Visible = true;
                hidNavBackUrl.Value = isBackButton;
            }

            InitControl();
        }

        #region Nav Button Template
        /// <summary>
        /// TemplateInstance.Single lets the page reach controls inside the template as ordinary
        /// fields.
        /// </summary>
        [
        PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(NavTemplateItem)),
        TemplateInstance(TemplateInstance.Single)
        ]
        public ITemplate NavTemplate {
            get { return navTemplate; }
            set { navTemplate = value; }
        }
        private ITemplate navTemplate;

        protected override void OnInit(EventArgs e) {
            // Instantiated during Init, so the template's controls exist before view state and
            // post data are loaded.
            AddTemplateAsControl(NavTemplate, null);
            base.OnInit(e);
        }

        /// <summary>
        /// Wraps the template's controls in a NavTemplateItem naming container inside
        /// dvButtonContainer; a null template adds nothing.
        /// </summary>
        private void AddTemplateAsControl(ITemplate anyTemplate, Object cuurentItem) {
            if (anyTemplate != null) {
                NavTemplateItem ti = new NavTemplateItem(cuurentItem);
                anyTemplate.InstantiateIn(ti);
                dvButtonContainer.Controls.Add(ti);
            }
        }
        #endregion

        public void InitControl() {
            string moduleName = Lorrerex.WebUtil.LoginSession.EApplication;
            string pageName = Lorrerex.WebUtil.LoginSession.Page;
            // The breadcrumb is filled only when a page name is present; otherwise the links keep
            // their markup text.
            if (!string.IsNullOrEmpty(pageName)) {
                lnkModuleUrl.InnerText = moduleName;
                lnkPageUrl.InnerText = pageName;
            }

            StringBuilder sbScript = new StringBuilder(512);
            // The script wrapper is opened when an add, save, approve or reject button is on with
            // a linked ID, or when cancel or reset is on.
            bool addAlObtnClick = (AddButton && !string.IsNullOrEmpty(AddButton_LinkedID)) || (SaveButton && !string.IsNullOrEmpty(SaveButton_LinkedID)) ||
                                  (ApproveButton && !string.IsNullOrEmpty(ApproveButton_LinkedID)) || (RejectButton && !string.IsNullOrEmpty(RejectButton_LinkedID)) || CancelButton || ResetButton;
            if (addAlObtnClick) {
                sbScript.AppendLine("<script type='text/javascript'>");
                sbScript.AppendLine("$(document).ready(function(){");
            }

            if (AddButton) {
                btnNavAdd.Visible = true;
                // __doPostBack with the linked ID as event target makes the server raise the
                // postback event of that control; .live attaches a delegated click handler.
                sbScript.AppendLine("$('#" + btnNavAdd.ClientID +
                                       "').live('click', function(){__doPostBack('" + AddButton_LinkedID + "', '');});");
            }
            if (SaveButton) {
                btnNavSave.Visible = true;
                string clientEvent = string.Empty;
                if (!string.IsNullOrEmpty(SaveButton_ClientEvent)) {
                    // The named client function is called first, and a falsy result returns false
                    // and stops the postback. With SaveButton_ClientEvent set to "validateForm",
                    // the handler begins "var client = validateForm(); if(!client){return
                    // false};". The name is inserted into the script as given.
                    clientEvent = "var client = " + SaveButton_ClientEvent + "(); if(!client){return false};";
                }
                sbScript.AppendLine("$('#" + btnNavSave.ClientID +
                                       "').live('click', function(){" + clientEvent + "__doPostBack('" + SaveButton_LinkedID + "', '');});");
            }
            if (ApproveButton) {
                btnNavApprove.Visible = true;
                string clientEvent = string.Empty;
                if (!string.IsNullOrEmpty(ApproveButton_ClientEvent)) {
                    clientEvent = "var client = " + ApproveButton_ClientEvent + "(); if(!client){return false};";
                }
                sbScript.AppendLine("$('#" + btnNavApprove.ClientID +
                                       "').live('click', function(){" + clientEvent + "__doPostBack('" + ApproveButton_LinkedID + "', '');});");
            }
            if (RejectButton) {
                btnNavReject.Visible = true;
                string clientEvent = string.Empty;
                if (!string.IsNullOrEmpty(RejectButton_ClientEvent)) {
                    clientEvent = "var client = " + RejectButton_ClientEvent + "(); if(!client){return false};";
                }
                sbScript.AppendLine("$('#" + btnNavReject.ClientID +
                                       "').live('click', function(){" + clientEvent + "__doPostBack('" + RejectButton_LinkedID + "', '');});");
            }
            // Cancel is only made visible; no click handler is written for it.
            if (CancelButton) {
                btnNavCancel.Visible = true;
            }
            if (ResetButton) {
                btnNavReset.Visible = true;
                // Reset returns the first form on the page to its initial values without posting
                // back.
                sbScript.AppendLine("$('#" + btnNavReset.ClientID + "').live('click', function(){$('form')[0].reset();});");
            }

            if (addAlObtnClick) {
                sbScript.AppendLine("});");
                sbScript.AppendLine("</script>");
            }
            // The literal is empty when neither the wrapper nor any button line was written.
            litNavScript.Text = sbScript.ToString();
        }

        protected void btnNavBack_Click(object sender, EventArgs e) {
            string isBackButton = hidNavBackUrl.Value;
            // The hidden field's value comes back from the browser, so it is checked again before
            // redirecting; a value that fails the check leaves the user on the page.
            if (IsLocalUrl(isBackButton)) {
                Response.Redirect(isBackButton);
            }
        }

        /// <summary>
        /// Accepts only a relative URL. Null, empty or control-character values fail, and a leading
        /// "~/" is checked as "/...". The prefixes "//", "/\" and "\" fail because browsers can
        /// read them as a host, and anything that parses as an absolute URI, such as one starting
        /// with "http:", fails. "Orders.aspx?id=5" passes.
        /// </summary>
        private static bool IsLocalUrl(string url) {
            if (string.IsNullOrEmpty(url) || url.Any(char.IsControl)) {
                return false;
            }
            string path = url.StartsWith("~/") ? url.Substring(1) : url;
            if (path.StartsWith("//") || path.StartsWith("/\\") || path.StartsWith("\\")) {
                return false;
            }
            Uri uri;
            return !Uri.TryCreate(path, UriKind.Absolute, out uri);
        }
    }

    /// <summary>
    /// Naming container that holds the NavTemplate's controls so their IDs stay unique inside this
    /// control; OnInit gives it a null item.
    /// </summary>
    public class NavTemplateItem : Control, INamingContainer {
        private Object _CurrentDataItem;

        public NavTemplateItem(Object currentItem) {
            _CurrentDataItem = currentItem;
        }
    }
}

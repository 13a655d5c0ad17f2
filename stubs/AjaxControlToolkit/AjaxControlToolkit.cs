// Stand-in for AjaxControlToolkit (not served by any registry): the extender leaves its target and popup
// markup on the page as they are, so the page works without script; the file upload is a plain file
// input that raises UploadedComplete when a file is posted. Only the members the project calls.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>The popup control (PopupControlID) stays part of the page; Show makes it visible.</summary>
    public class ModalPopupExtender : Control
    {
        public string PopupControlID { get; set; }
        public void Show() => NamingContainer.FindControl(PopupControlID).Visible = true;
    }

    public class AsyncFileUploadEventArgs : EventArgs { }

    public class AsyncFileUpload : FileUpload
    {
        public event EventHandler<AsyncFileUploadEventArgs> UploadedComplete;
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page.IsPostBack && HasFile) UploadedComplete?.Invoke(this, new AsyncFileUploadEventArgs());
        }
    }
}

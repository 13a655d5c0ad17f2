/*
 * Shows one previewed mail in the detail dialog. The index comes from the encrypted request key
 * set by the notification grid and selects an entry from the MAILITEM session list. When the mail
 * has no body but has a template, MailManager renders it before display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Notify;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseNotificationDetail : BasePage
    {
        public List<MailItem> DataItems { get {return (List<MailItem>) Session["MAILITEM"]; } }
        #region Event

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            if (!IsPostBack)
            {
                BindData();
            }
        }
        protected void Page_Unload(object sender, EventArgs e)
        {

        }
        #endregion

        #region Method
        private void BindData()
        {
            // The index must fall within the session list that BindData on the notification page
            // stored.
            var index = RequestKeys["index"].ToInt();
            var data = DataItems[index];
            

            lblSubject.Text = data.Subject;
            lblFrom.Text = data.From;
            // Semicolon-separated addresses are rejoined with "; " for readability, so "a;b" shows
            // as "a; b".
            lblTo.Text = !String.IsNullOrEmpty(data.To) ? String.Join("; ", data.To.Split(';')) : "";
            lblCC.Text = !String.IsNullOrEmpty(data.Cc) ? String.Join("; ", data.Cc.Split(';')) : "";
            lblBcc.Text = !String.IsNullOrEmpty(data.Bcc) ? String.Join("; ", data.Bcc.Split(';')) : "";
            
            if (String.IsNullOrEmpty(data.Body) && !String.IsNullOrEmpty(data.Template))
            {
                var mail = new MailManager(Credential);
                // Rendering fills Body from Template; a stored Body is shown as is.
                data = mail.RenderTemplate(data);
            }

            liBody.Text = data.Body;
        }
        private void InitControls()
        {
            SignInToken.Location = "Notification Detail";
        }
        #endregion
    }
}

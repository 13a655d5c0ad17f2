/*
 * Runs the migration of old leave attachments into the upload folder and reports how many
 * attachments remain. Both buttons open the base page's DbConn, pass it by reference to the leave
 * adapter, and close it afterwards.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave
{
    public class Migrate : Lorrerex.eSolution.eLeave.ELeaveBasePage
    {
        protected HtmlForm form1;
        protected Button btnCheckAttachment;
        protected Label lblAttachmentCount;
        protected Button btnMigrateAttachment;
        protected TextBox txtAttachmentMigrateCount;
        protected Label lblMigrateAttachmentMsg;

        private LeaveAdapter adpLeave = new LeaveAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {
           
            
        }

        protected void btnMigrateAttachment_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            string outfile = HttpContext.Current.Server.MapPath("~/eLeave/Upload/");
            // The requested count is passed as raw textbox text, together with the physical path
            // of ~/eLeave/Upload/ and the attachment password. The adapter's returned message is
            // shown as is.
            lblMigrateAttachmentMsg.Text = adpLeave.MigrateOldAttachment(ref DbConn, txtAttachmentMigrateCount.Text, outfile, FileAttachUtil.Password);
            // The count is re-read after migrating so the label reflects what the migration just
            // changed.
            lblAttachmentCount.Text = adpLeave.GetAttachmentCount(ref DbConn).ToString();
            this.CloseDB();
        
        }
        protected void btnCheckAttachment_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            lblAttachmentCount.Text = adpLeave.GetAttachmentCount(ref DbConn).ToString();
            this.CloseDB();
        }
    }
}

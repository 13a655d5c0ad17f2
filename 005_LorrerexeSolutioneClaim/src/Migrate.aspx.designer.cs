namespace Lorrerex.eSolution.eClaim
{
    public partial class Migrate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnMigrateAttachment;
        protected global::System.Web.UI.WebControls.TextBox txtAttachmentMigrateCount;
        protected global::System.Web.UI.WebControls.Label lblMigrateAttachmentMsg;
    }
}

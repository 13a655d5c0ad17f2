namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class MailRouteSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;

        protected global::System.Web.UI.WebControls.Label lblEvent;

        protected global::System.Web.UI.WebControls.DropDownList ddlEvent;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvMail;

        protected global::System.Web.UI.WebControls.Button btnCreate;
    }
}

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    public partial class BaseMailRouteSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;

        protected global::System.Web.UI.WebControls.Label lblEvent;

        protected global::System.Web.UI.WebControls.DropDownList ddlEvent;

        protected global::Lorrerex.Web.Controls.CustomTextBox CustomTextBox1;

        protected global::System.Web.UI.WebControls.GridView gvMail;

        protected global::System.Web.UI.WebControls.Button btnCreate;
    }
}

namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class SubClaimSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvSubClaim;
    }
}

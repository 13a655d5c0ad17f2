namespace Lorrerex.eSolution.eClaim
{
    public partial class ApplyStandard
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected ucEntryNavigation ucEntryNavigation1;

        protected global::Lorrerex.eSolution.eClaim.UserControl.ucClaimHeaderBar ClaimHeaderBar;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaims;
    }
}

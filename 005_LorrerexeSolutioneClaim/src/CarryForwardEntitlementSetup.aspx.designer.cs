namespace Lorrerex.eSolution.eClaim
{
    public partial class CarryForwardEntitlementSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        protected global::System.Web.UI.WebControls.Button btnProcess;

        protected global::System.Web.UI.WebControls.Button btnRecalculate;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvEntitlement;
    }
}

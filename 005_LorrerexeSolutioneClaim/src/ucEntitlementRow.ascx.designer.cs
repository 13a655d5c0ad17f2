namespace Lorrerex.eSolution.eClaim
{
    public partial class ucEntitlementRow
    {
        protected global::System.Web.UI.WebControls.GridView gvEnt;
    }
}

namespace Lorrerex.eSolution.eClaim
{
    public partial class ucInfoLegend
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.Panel pnlLegend;
    }
}

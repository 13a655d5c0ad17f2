namespace Lorrerex.eSolution.eCrew.UserControl
{
    public partial class CrewColorLegend
    {
        protected global::System.Web.UI.WebControls.Label lblLegend;

        protected global::System.Web.UI.WebControls.DataList dtlLegend;
    }
}

namespace Lorrerex.Solution.Web.Base
{
    public partial class BasePlacement
    {
        protected global::Lorrerex.Solution.Web.Base.Controls.BaseDataFilter ddlGrouping;

        protected global::System.Web.UI.WebControls.GridView gvPlacement;
    }
}

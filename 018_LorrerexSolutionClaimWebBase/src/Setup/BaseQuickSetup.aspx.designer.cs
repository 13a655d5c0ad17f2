namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    public partial class BaseQuickSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.GridView gvSetup;
    }
}

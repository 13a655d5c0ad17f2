namespace Lorrerex.eSolution.eClaim
{
    public partial class EmpCappingSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.TextBox txtFilter;
        protected global::System.Web.UI.WebControls.GridView gvCapping;
    }
}

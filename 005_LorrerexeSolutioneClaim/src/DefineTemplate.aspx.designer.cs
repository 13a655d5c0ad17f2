namespace Lorrerex.eSolution.eClaim
{
    public partial class DefineTemplate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.GridView gvClaimTemplate;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAdd;
    }
}

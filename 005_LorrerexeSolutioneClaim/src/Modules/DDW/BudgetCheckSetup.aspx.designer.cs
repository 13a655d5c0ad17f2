namespace Lorrerex.eSolution.eClaim.Modules.DDW
{
    public partial class BudgetCheckSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;

        protected global::System.Web.UI.WebControls.GridView gvCompanyCurrency;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
    }
}

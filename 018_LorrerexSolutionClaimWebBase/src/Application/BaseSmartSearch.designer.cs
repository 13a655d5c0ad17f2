namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseSmartSearch
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblSortBy;
        protected global::System.Web.UI.WebControls.RadioButtonList rbtnSortBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearch;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.GridView gvQuery;
        protected global::System.Web.UI.WebControls.Label lblCount;
        protected global::System.Web.UI.UserControl pager;
    }
}

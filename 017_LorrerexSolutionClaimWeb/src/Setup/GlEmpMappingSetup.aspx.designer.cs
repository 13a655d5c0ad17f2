namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class GlEmpMappingSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCreate;

        protected global::System.Web.UI.WebControls.Button btnCreate;

        protected global::System.Web.UI.WebControls.Label lblSortBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlSearch;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.GridView gvEmpMapping;

        protected global::System.Web.UI.UserControl pager;
    }
}

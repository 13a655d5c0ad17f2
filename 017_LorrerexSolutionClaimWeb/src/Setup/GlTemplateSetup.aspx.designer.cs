namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class GlTemplateSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblSortBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlSearch;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.GridView gvTemplate;

        protected global::System.Web.UI.UserControl pager;

        protected global::System.Web.UI.WebControls.Label lblMsg;
    }
}

namespace Lorrerex.eSolution.Setup
{
    public partial class RoleSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.Controls.SiteMapBar SiteMapBar1;

        protected global::System.Web.UI.WebControls.DropDownList ddlModule;

        protected global::System.Web.UI.WebControls.DropDownList ddlType;

        protected global::Lorrerex.eSolution.Controls.CustomGridView clGridView;

        protected global::System.Web.UI.WebControls.Button btnAdd;
    }
}

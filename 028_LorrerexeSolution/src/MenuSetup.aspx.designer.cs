namespace Lorrerex.eSolution
{
    public partial class MenuSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;

        protected global::System.Web.UI.WebControls.DropDownList ddlModule;

        protected global::Lorrerex.eSolution.Controls.CustomGridView clGridView;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidEditing;
    }
}

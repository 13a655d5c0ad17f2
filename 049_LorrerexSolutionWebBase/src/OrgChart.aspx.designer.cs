namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseOrgChart
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.Solution.Web.Base.Controls.BaseSiteMapBar SiteMapBar1;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trMod;
        protected global::System.Web.UI.WebControls.Label lblModule;
        protected global::System.Web.UI.WebControls.DropDownList ddlModule;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trCom;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.Label lblDepartment;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartment;
    }
}

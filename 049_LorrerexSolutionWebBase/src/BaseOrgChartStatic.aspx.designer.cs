namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseOrgChartStatic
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

        protected global::System.Web.UI.WebControls.CheckBox chkTopParent;

        protected global::System.Web.UI.WebControls.TreeView tvOrg;

        protected global::System.Web.UI.HtmlControls.HtmlContainerControl tblOrgChart;

        protected global::System.Web.UI.WebControls.Label lblDepartmentTitle;

        protected global::System.Web.UI.WebControls.Button btnExport;

        protected global::System.Web.UI.WebControls.Image imgOrgChart;
    }
}

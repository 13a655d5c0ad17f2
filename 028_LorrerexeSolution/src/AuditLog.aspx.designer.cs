namespace Lorrerex.eSolution
{
    public partial class AuditLog
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.DropDownList ddlModule;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlOperation;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;

        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.TextBox txtUserId;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.GridView gvAuditLog;
    }
}

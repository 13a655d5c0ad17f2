namespace Lorrerex.eSolution.eClaim
{
    public partial class GLInterface
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPath;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmp;

        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;

        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPayrollPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;

        protected global::Lorrerex.eSolution.Controls.TSButton btnExport;
    }
}

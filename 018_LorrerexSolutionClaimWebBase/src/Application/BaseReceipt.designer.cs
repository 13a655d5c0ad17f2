namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseReceipt
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblTransNo;
        protected global::System.Web.UI.WebControls.Label lblCreationDate;
        protected global::System.Web.UI.WebControls.Label lblEmp;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblDesignation;
        protected global::System.Web.UI.WebControls.Label lblDep;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.Label lblDivision;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::System.Web.UI.WebControls.Label lblPeriodTitle;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl printable;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl nonprintable;
        protected global::System.Web.UI.WebControls.Button btnPrint;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFooter;
    }
}

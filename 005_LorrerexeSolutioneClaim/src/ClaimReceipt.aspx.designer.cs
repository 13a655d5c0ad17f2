namespace Lorrerex.eSolution.eClaim
{
    public partial class ClaimReceipt
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.WebControls.Literal litTrans_No;

        protected global::System.Web.UI.WebControls.Literal litSubmission_Date_Time;

        protected global::System.Web.UI.WebControls.Literal litRequestor_Name;

        protected global::System.Web.UI.WebControls.Literal litCompany;

        protected global::System.Web.UI.WebControls.Literal litDepartment;

        protected global::System.Web.UI.WebControls.Literal litCostCentre;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDivision;

        protected global::System.Web.UI.WebControls.Literal litDesignation;

        protected global::System.Web.UI.WebControls.Literal litDivision;

        protected global::System.Web.UI.WebControls.Literal litClaimStatus;

        protected global::System.Web.UI.WebControls.Literal litClaimPeriod;

        protected global::System.Web.UI.WebControls.Label lblClaimPeriod;

        protected global::System.Web.UI.WebControls.Literal litClaimPeriodText;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl printable;

        protected global::System.Web.UI.WebControls.Button btnPrint;

        protected global::System.Web.UI.WebControls.Button btnExport;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFooter;
    }
}

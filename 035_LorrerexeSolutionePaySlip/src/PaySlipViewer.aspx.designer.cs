namespace Lorrerex.eSolution.ePaySlip
{
    public partial class PaySlipViewer
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl frPDF;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Image imgCompanyLogo;

        protected global::System.Web.UI.WebControls.Literal litPaySlip;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;

        protected global::System.Web.UI.WebControls.Label Label1;
    }
}

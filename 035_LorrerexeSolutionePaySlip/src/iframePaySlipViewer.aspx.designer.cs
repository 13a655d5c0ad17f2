namespace Lorrerex.eSolution.ePaySlip
{
    public partial class iframePaySlipViewer
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

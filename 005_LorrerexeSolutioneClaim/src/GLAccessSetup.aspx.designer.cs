namespace Lorrerex.eSolution.eClaim
{
    public partial class GLAccessSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPath;
        protected ucPageNavigation ucPageNavigation1;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSave;
    }
}

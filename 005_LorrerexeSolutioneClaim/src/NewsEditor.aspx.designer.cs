namespace Lorrerex.eSolution.eClaim
{
    public partial class NewsEditor
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::Lorrerex.eSolution.Controls.TSButton btnSave;

        protected global::FreeTextBoxControls.FreeTextBox FreeTextBox1;
    }
}

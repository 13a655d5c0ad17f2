namespace Lorrerex.eSolution.eClaim
{
    public partial class DefineClaimSetting
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvClaimSetting;

        protected global::Lorrerex.eSolution.Controls.TSButton btnExport;

        protected global::Lorrerex.eSolution.Controls.TSButton btnDeleteSetting;

        protected global::System.Web.UI.WebControls.RadioButtonList rblType;
    }
}

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ClaimImportTransLog
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainHeader;

        protected global::System.Web.UI.WebControls.Label lblDateFrom;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpDateFrom;

        protected global::System.Web.UI.WebControls.Label lblDateTo;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpDateTo;

        protected global::System.Web.UI.WebControls.Button btnQuery;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainContent;

        protected global::System.Web.UI.WebControls.GridView gvLog;

        protected global::Lorrerex.Web.Controls.UiDialog udMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainFooter;
    }
}

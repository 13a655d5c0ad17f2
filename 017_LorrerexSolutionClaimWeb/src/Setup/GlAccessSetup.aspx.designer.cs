namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class GlAccessSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trRange;

        protected global::System.Web.UI.WebControls.Label lblRange;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;

        protected global::System.Web.UI.WebControls.Label lblDateTo;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}

namespace Lorrerex.Solution.TimeSheet.Web
{
    public partial class TimeSheetView
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblEmployee;

        protected global::System.Web.UI.WebControls.TextBox txtEmpNo;

        protected global::System.Web.UI.WebControls.Label lblDateRange;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;

        protected global::System.Web.UI.WebControls.Button btnQuery;

        protected global::System.Web.UI.WebControls.Label lblDetails;

        protected global::Lorrerex.Web.Controls.CustomGridView gvTimeSheet;
    }
}

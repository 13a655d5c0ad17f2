namespace Lorrerex.Solution.TimeSheet.Web
{
    public partial class StaffMovementTracking
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.Timer Timer1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblDepartment;
        protected global::Lorrerex.Web.Controls.BaseUiMultiSelect ddlDepartment;
        protected global::System.Web.UI.WebControls.Label lblSection;
        protected global::Lorrerex.Web.Controls.BaseUiMultiSelect ddlSection;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::Lorrerex.Web.Controls.BaseUiMultiSelect ddlEmployee;
        protected global::System.Web.UI.WebControls.RadioButtonList rblOrderBy;
        protected global::System.Web.UI.WebControls.Label lblDate;
        protected global::System.Web.UI.UpdatePanel upDate;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpDate;
        protected global::System.Web.UI.WebControls.CheckBox chkAutoRefresh;
        protected global::System.Web.UI.WebControls.CheckBox chkIncludeNoClocking;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.UpdatePanel upTracking;
        protected global::System.Web.UI.WebControls.GridView gvTracking;
    }
}

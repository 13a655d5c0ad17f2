namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class OtReqDailyEdit
    {
        protected global::System.Web.UI.WebControls.Label lblAmendment;
        protected global::System.Web.UI.WebControls.Label lblDisplayEmp;
        protected global::System.Web.UI.WebControls.Label lblEmpInfo;
        protected global::System.Web.UI.WebControls.Label lblDisplayDate;
        protected global::System.Web.UI.WebControls.Label lblDate;
        protected global::System.Web.UI.WebControls.Label lblDisplayStatus;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.Label lblDisplayShiftHrs;
        protected global::System.Web.UI.WebControls.Label lblShiftIn;
        protected global::System.Web.UI.WebControls.Label lblShiftOut;
        protected global::System.Web.UI.WebControls.Label lblDay2Breakline;
        protected global::System.Web.UI.WebControls.Label lblIsCrossNightShift;
        protected global::System.Web.UI.WebControls.Label lblDisplayWorkHrs;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTimeIn;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTimeOut;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.WebControls.Label lblDisplayOtHrs;
        protected global::System.Web.UI.WebControls.Label lblOTHrs;
        protected global::System.Web.UI.WebControls.Label lblDisplayDeducted;
        protected global::System.Web.UI.WebControls.TextBox txtDeduction;
        protected global::System.Web.UI.WebControls.TextBox txtBreak;
        protected global::System.Web.UI.WebControls.Label lblDisplayRemark;
        protected global::System.Web.UI.WebControls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.Label lblDisplaySupRemark;
        protected global::System.Web.UI.WebControls.TextBox txtApprRemark;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnCancel;
    }
}

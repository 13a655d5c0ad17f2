namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class DailyInput
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAmendment;
        protected global::System.Web.UI.WebControls.Label lblAmendment;
        protected global::System.Web.UI.WebControls.Label lblEmpNo;
        protected global::System.Web.UI.WebControls.Label lblDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trActualShift;
        protected global::System.Web.UI.WebControls.Label lblActualShift;
        protected global::System.Web.UI.WebControls.DropDownList ddlActualShift;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trJobNo;
        protected global::System.Web.UI.WebControls.Label lblJobNo;
        protected global::System.Web.UI.WebControls.DropDownList ddlJobNo;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTimeIn;
        protected global::System.Web.UI.WebControls.Label lblTimeIn;
        protected global::System.Web.UI.WebControls.TextBox txtTimeIn;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTimeOut;
        protected global::System.Web.UI.WebControls.Label lblTimeOut;
        protected global::System.Web.UI.WebControls.TextBox txtTimeOut;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trBreakTimeIn;
        protected global::System.Web.UI.WebControls.Label lblBreakTimeIn;
        protected global::System.Web.UI.WebControls.TextBox txtBreakTimeIn;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trBreakTimeOut;
        protected global::System.Web.UI.WebControls.Label lblBreakTimeOut;
        protected global::System.Web.UI.WebControls.TextBox txtBreakTimeOut;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmpRemark;
        protected global::System.Web.UI.WebControls.Label lblRemark;
        protected global::System.Web.UI.WebControls.TextBox txtRemark;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSupRemark;
        protected global::System.Web.UI.WebControls.Label lblSupRemark;
        protected global::System.Web.UI.WebControls.TextBox txtSupRemark;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMsg;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnCancel;
    }
}

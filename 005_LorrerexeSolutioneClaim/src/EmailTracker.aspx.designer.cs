namespace Lorrerex.eSolution.eClaim
{
    public partial class EmailTracker
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;
        protected global::System.Web.UI.WebControls.TextBox txtTransNo;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmailFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmailTo;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divData;
        protected global::Lorrerex.eSolution.Controls.TSButton btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTable;
        protected global::System.Web.UI.WebControls.DataGrid dgEmailTracker;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDisplay;
        protected global::System.Web.UI.WebControls.Label lblMailId;
        protected global::System.Web.UI.WebControls.Literal litFrom;
        protected global::System.Web.UI.WebControls.TextBox txtTo;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmailCc;
        protected global::System.Web.UI.WebControls.TextBox txtCc;
        protected global::System.Web.UI.WebControls.Literal litQueueOn;
        protected global::System.Web.UI.WebControls.Literal litSendOn;
        protected global::System.Web.UI.WebControls.Literal litSubject;
        protected global::System.Web.UI.WebControls.Panel pnlContent;
    }
}

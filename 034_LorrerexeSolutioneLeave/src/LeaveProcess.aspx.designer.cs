namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveProcess
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.UserControl ucSiteMapBar;
        protected global::System.Web.UI.WebControls.Label lblOperation;
        protected global::System.Web.UI.WebControls.DropDownList ddlOperation;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup;
        protected global::System.Web.UI.WebControls.Label lblComp;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup2;
        protected global::System.Web.UI.WebControls.Label lblScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlScheme;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmployee;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::Lorrerex.eSolution.Controls.MultiSelectListBox MultiSelectListBox1;
        protected global::System.Web.UI.WebControls.Label lblLeaveCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlLeaveCode;
        protected global::System.Web.UI.WebControls.Label lblStartDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::System.Web.UI.WebControls.Label lblDay;
        protected global::System.Web.UI.WebControls.TextBox txtDays;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trExpired;
        protected global::System.Web.UI.WebControls.Label lblExpiredDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtExpiredDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcExpiredDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trType;
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
        protected global::System.Web.UI.WebControls.Label lblReason;
        protected global::System.Web.UI.WebControls.TextBox txtReason;
        protected global::System.Web.UI.WebControls.Label lblAMPM;
        protected global::System.Web.UI.WebControls.DropDownList ddlAMPM;
        protected global::System.Web.UI.WebControls.Button btnProcess;
    }
}

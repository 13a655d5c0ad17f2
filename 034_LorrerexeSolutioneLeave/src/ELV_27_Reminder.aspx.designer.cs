namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveReminder
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.UserControl ucSiteMapBar;
        protected global::System.Web.UI.WebControls.Label lblDept;
        protected global::System.Web.UI.WebControls.DropDownList ddlDept;
        protected global::System.Web.UI.WebControls.Label lblMethod;
        protected global::System.Web.UI.WebControls.DropDownList ddlMethod;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
        protected global::System.Web.UI.WebControls.DataGrid DataGrid1;
        protected global::System.Web.UI.WebControls.Label lblCC;
        protected global::System.Web.UI.WebControls.TextBox txtCC;
        protected global::System.Web.UI.WebControls.Button btnSendMail;
        protected global::System.Web.UI.WebControls.Label lblAction;
    }
}

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveCalendar
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm go;
        protected global::System.Web.UI.UserControl ucSiteMapBar;
        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlIndirect;
        protected global::System.Web.UI.WebControls.DropDownList ddlViewBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblDept;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected global::System.Web.UI.WebControls.Label lblSection;
        protected global::System.Web.UI.WebControls.DropDownList ddlSection;
        protected global::System.Web.UI.WebControls.Label lblPending;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdRecommendedColor;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdRecommendedText;
        protected global::System.Web.UI.WebControls.Label lblRecommended;
        protected global::System.Web.UI.WebControls.Label lblToday;
        protected global::Lorrerex.eSolution.Controls.WebCalendar Calendar2;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel;
        protected global::System.Web.UI.WebControls.Label lblQuery;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdPendingColor;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdPendingText;
    }
}

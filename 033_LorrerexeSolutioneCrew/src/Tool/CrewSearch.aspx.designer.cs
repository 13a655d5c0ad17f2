namespace Lorrerex.eSolution.eCrew.Tool
{
    public partial class CrewSearch
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManagerDtlSearch;
        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDetailsSearch;
        protected global::System.Web.UI.WebControls.HiddenField hidCallCodeControl;
        protected global::System.Web.UI.WebControls.Panel pnlDetailSearch;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCodes;
        protected global::System.Web.UI.WebControls.Label lblRig;
        protected global::System.Web.UI.WebControls.DropDownList ddlRig;
        protected global::System.Web.UI.WebControls.Label lblCrewGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlCrewGroup;
        protected global::System.Web.UI.WebControls.Label lblShift;
        protected global::System.Web.UI.WebControls.DropDownList ddlShift;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDateRange;
        protected global::System.Web.UI.WebControls.Label lblFromDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::System.Web.UI.WebControls.Label lblToDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected global::System.Web.UI.WebControls.Label lblCrew;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNo;
        protected global::System.Web.UI.WebControls.TextBox txtEmpName;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.UpdatePanel upnlGrid;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvGridDetails;
        protected global::System.Web.UI.WebControls.DataGrid grdEmployees;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPaging;
        protected global::System.Web.UI.WebControls.Label lblTotal;
        protected global::System.Web.UI.WebControls.Label valRecordMsg;
        protected global::System.Web.UI.WebControls.Label lblPageSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Label lblPage;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageIndex;
        protected global::System.Web.UI.WebControls.Label lblOf;
        protected global::System.Web.UI.WebControls.Label valPageCount;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
    }
}

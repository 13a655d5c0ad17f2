namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewBackupedInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UserControl SiteMapBar1;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Image imgLoading;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Lorrerex.eSolution.Controls.AjaxModelPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblSerachTitle1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::Lorrerex.eSolution.eCrew.UserControl.CrewList elCrew;
        protected global::System.Web.UI.WebControls.ImageButton ibtnEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblGridView;
        protected global::System.Web.UI.WebControls.GridView gvCrewBakInfo;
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

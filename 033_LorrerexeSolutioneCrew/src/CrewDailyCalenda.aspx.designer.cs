namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewDailyCalenda
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl SiteMapBar1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.HiddenField hidIsPostBack;
        protected global::Lorrerex.eSolution.Controls.AjaxModelPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlCrewSearch;
        protected global::System.Web.UI.WebControls.Label lblSerachTitle1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmCrewSearch;
        protected global::System.Web.UI.WebControls.Label lblEmpNo;
        protected global::Lorrerex.eSolution.eCrew.UserControl.CrewList elCrew;
        protected global::System.Web.UI.WebControls.ImageButton ibtnCrewSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Label lblDateFromTo;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected global::System.Web.UI.WebControls.Label lblViewScheduleBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlCldView;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.GridView gvCrewInfo;
        protected global::System.Web.UI.WebControls.Label lblEmpCld;
        protected global::Lorrerex.eSolution.Controls.UltraWebGrid ugCalendar;
        protected global::Lorrerex.eSolution.eCrew.UserControl.CrewColorLegend ColorLegend1;
    }
}

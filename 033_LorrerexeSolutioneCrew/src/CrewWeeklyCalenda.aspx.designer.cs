namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewWeeklyCalenda
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl SiteMapBar1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Image imgLoading;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.HiddenField hidIsPostBack;
        protected global::Lorrerex.eSolution.Controls.AjaxModelPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlCrewSearch;
        protected global::System.Web.UI.WebControls.Label lblSerachTitle1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmCrewSearch;
        protected global::System.Web.UI.WebControls.Label lblDateFromTo;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected global::System.Web.UI.WebControls.Button btnYear;
        protected global::System.Web.UI.WebControls.Label lblDayOfWeek;
        protected global::System.Web.UI.WebControls.DropDownList ddlDayOfWeek;
        protected global::System.Web.UI.WebControls.Label lblViewCldBy;
        protected global::System.Web.UI.WebControls.DropDownList rbtlCldView;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.Button btnExportXls;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fsMultiFilter;
        protected global::System.Web.UI.WebControls.RadioButton rbtnMultiFilter;
        protected global::System.Web.UI.WebControls.Label lblRig;
        protected global::System.Web.UI.WebControls.DropDownList ddlRig;
        protected global::System.Web.UI.WebControls.DropDownList ddlAllRig;
        protected global::System.Web.UI.WebControls.Label lblShift;
        protected global::Lorrerex.eSolution.Controls.MultiSelectDropDownList mddlShift;
        protected global::System.Web.UI.WebControls.DropDownList ddlShift;
        protected global::System.Web.UI.WebControls.Label lblCrewGroup;
        protected global::Lorrerex.eSolution.Controls.MultiSelectDropDownList mddlCrewGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlCrewGroup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fsEmpFilter;
        protected global::System.Web.UI.WebControls.RadioButton rbtnEmpFilter;
        protected global::System.Web.UI.WebControls.Label lblEmpNo;
        protected global::Lorrerex.eSolution.eCrew.UserControl.CrewList elCrew;
        protected global::System.Web.UI.WebControls.ImageButton ibtnCrewSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Label lblEmpCld;
        protected global::Lorrerex.eSolution.Controls.UltraWebGrid ugCalendar;
        protected global::Lorrerex.eSolution.eCrew.UserControl.CrewColorLegend ColorLegend1;
    }
}

namespace Lorrerex.eSolution.eCrew.Setup
{
    public partial class AccessSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UserControl SiteMapBar1;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Image imgLoading;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Lorrerex.eSolution.Controls.AjaxModelPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlCrewSearch;
        protected global::System.Web.UI.WebControls.Label lblSerachTitle1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmCrewSearch;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHiddenCtrls;
        protected global::System.Web.UI.WebControls.Button btnTemp;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployees;
        protected global::System.Web.UI.WebControls.DropDownList ddlSup2Role;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trGridView;
        protected global::System.Web.UI.WebControls.GridView gvAccessSetup;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Label lblFromToDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected global::System.Web.UI.WebControls.CheckBox chkIncludingPending;
        protected global::System.Web.UI.WebControls.Button btnRegenerateApprovers;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcToday;
    }
}

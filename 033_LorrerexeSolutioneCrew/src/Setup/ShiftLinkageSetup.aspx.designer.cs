namespace Lorrerex.eSolution.eCrew.Setup
{
    public partial class ShiftLinkageSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl SiteMapBar1;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Image imgLoading;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Lorrerex.eSolution.Controls.AjaxModelPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblSerachTitle1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmEmpSearch;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected global::System.Web.UI.WebControls.Label lblYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.Label lblPosition;
        protected global::System.Web.UI.WebControls.DropDownList ddlPositionFilter;
        protected global::System.Web.UI.WebControls.Label lblRig;
        protected global::System.Web.UI.WebControls.DropDownList ddlRigFilter;
        protected global::System.Web.UI.WebControls.Label lblShift;
        protected global::Lorrerex.eSolution.Controls.MultiSelectDropDownList mddlShift;
        protected global::System.Web.UI.WebControls.Label lblCrewGroup;
        protected global::Lorrerex.eSolution.Controls.MultiSelectDropDownList mddlCrewGroup;
        protected global::System.Web.UI.WebControls.Label lblCrewNo;
        protected global::Lorrerex.eSolution.Controls.EmployeeList elEmpFilter;
        protected global::System.Web.UI.WebControls.ImageButton ibtnEmpFilterSearch;
        protected global::System.Web.UI.WebControls.ImageButton ibtnClearEmpFilter;
        protected global::System.Web.UI.WebControls.HiddenField hidEmpNoCtrl;
        protected global::System.Web.UI.WebControls.HiddenField hidEmpNameCtrl;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.HiddenField hidStartDate;
        protected global::System.Web.UI.WebControls.HiddenField hidEndDate;
        protected global::EO.Web.ProgressBar prgbarMain;
        protected global::System.Web.UI.WebControls.ImageButton imgbtnEdit;
        protected global::System.Web.UI.WebControls.ImageButton imgbtnSave;
        protected global::System.Web.UI.WebControls.ImageButton imgbtnCancel;
        protected global::System.Web.UI.WebControls.DropDownList ddlOccupations;
        protected global::System.Web.UI.WebControls.DropDownList ddlCrews;
        protected global::System.Web.UI.WebControls.DropDownList ddlShifts;
        protected global::System.Web.UI.WebControls.DropDownList ddlRigs;
        protected global::System.Web.UI.WebControls.HiddenField hidMainRigDescCtrName;
        protected global::System.Web.UI.WebControls.HiddenField hidMainShiftDescCtrName;
        protected global::System.Web.UI.WebControls.HiddenField hidMainCrewGroupDescCtrName;
        protected global::System.Web.UI.WebControls.HiddenField hidMainRigCodeCtrName;
        protected global::System.Web.UI.WebControls.HiddenField hidMainShiftCodeCtrName;
        protected global::System.Web.UI.WebControls.HiddenField hidMainCrewGroupCodeCtrName;
        protected global::System.Web.UI.WebControls.HiddenField hidChangeAll;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divStatus;
        protected global::System.Web.UI.WebControls.GridView gvShiftLinkage;
        protected global::System.Web.UI.WebControls.CheckBox chkReplaceOldRecords;
        protected global::System.Web.UI.WebControls.Button btnPopulate;
        protected global::System.Web.UI.WebControls.Button btnClearEntries;
        protected global::System.Web.UI.WebControls.Button btnStopPopulate;
        protected global::System.Web.UI.WebControls.Button btnSaveAll;
    }
}

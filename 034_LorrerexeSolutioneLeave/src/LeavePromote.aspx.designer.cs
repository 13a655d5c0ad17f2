namespace Lorrerex.eSolution.eLeave
{
    public partial class LeavePromote
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.UserControl ucSiteMapBar;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.ImageButton ibtnEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnEmpList;
        protected global::System.Web.UI.WebControls.Label lblEmpName;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpLvSchm;
        protected global::System.Web.UI.WebControls.GridView clGridView;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.HiddenField hidEmpName;
        protected global::System.Web.UI.WebControls.HiddenField hidCompany;
        protected global::System.Web.UI.WebControls.HiddenField hidHireDate;
        protected global::System.Web.UI.WebControls.HiddenField hidCurLeaveSchm;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblSerachTitle1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmEmpSearch;
        protected global::Lorrerex.eSolution.Controls.EmployeeList EmployeeList1;
    }
}

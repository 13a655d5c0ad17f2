namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveAdjustment
    {
        protected global::Lorrerex.eSolution.Controls.EmployeeList EmployeeList1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl ucSiteMapBar;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup;
        protected global::System.Web.UI.WebControls.Label lblComp;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup2;
        protected global::System.Web.UI.WebControls.Label lblScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlScheme;
        protected global::System.Web.UI.WebControls.Label lblEmp;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmp;
        protected global::System.Web.UI.WebControls.ImageButton ibtnEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnEmpList;
        protected global::System.Web.UI.WebControls.Label lblCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlCode;
        protected global::System.Web.UI.WebControls.GridView clGridView;
        protected global::System.Web.UI.WebControls.Label lblErrorMsg;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblSerachTitle1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmEmpSearch;
    }
}

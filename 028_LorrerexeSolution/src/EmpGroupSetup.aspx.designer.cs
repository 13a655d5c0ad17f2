namespace Lorrerex.eSolution
{
    public partial class EmpGroupSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell trCompany;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.Label lblDepartment;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected global::System.Web.UI.WebControls.Label lblEmployeeGroup;
        protected global::System.Web.UI.WebControls.CustomValidator cvEmployeeGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployeeGroup;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeGroup;
        protected global::System.Web.UI.WebControls.Label lblDepartmentHeader1;
        protected global::System.Web.UI.WebControls.Label lblSelectEmployeeHeader1;
        protected global::System.Web.UI.WebControls.DataList dlistDepartmentDetail;
        protected global::System.Web.UI.WebControls.DataList dlistEmployeeDetail;
        protected global::System.Web.UI.WebControls.Button btnAddMember;
        protected global::System.Web.UI.WebControls.Button btnRemoveMember;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnNewGroup;
        protected global::System.Web.UI.WebControls.Button btnDeleteGroup;
        protected global::System.Web.UI.WebControls.Button btnSaveGroup;
    }
}

namespace Lorrerex.eSolution
{
    public partial class AdminSetupByCompany
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected global::System.Web.UI.WebControls.MultiView mvAdminSetup;
        protected global::System.Web.UI.WebControls.View vList;
        protected global::System.Web.UI.WebControls.GridView gvAdminList;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnEdit;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.View vInput;
        protected global::System.Web.UI.WebControls.Label lblAdmEmp;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.Label lblDepartment;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpList;
        protected global::System.Web.UI.WebControls.Label lblQuerySetup;
        protected global::System.Web.UI.WebControls.Label lblSubQuery;
        protected global::System.Web.UI.WebControls.Label lblHigh;
        protected global::System.Web.UI.WebControls.DropDownList ddlSubQuery;
        protected global::System.Web.UI.WebControls.DropDownList ddlSubQuery1;
        protected global::System.Web.UI.WebControls.TextBox txtQuery;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trUserAc;
        protected global::System.Web.UI.WebControls.Label lblUserAccount;
        protected global::System.Web.UI.WebControls.Label lblMed;
        protected global::System.Web.UI.WebControls.DropDownList ddlUserAccount;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAcsCompany;
        protected global::System.Web.UI.WebControls.Label lblAdminCompany;
        protected global::System.Web.UI.WebControls.Label lblLow;
        protected global::System.Web.UI.WebControls.Repeater rptCompanyList;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.HiddenField hidEmpNo;
        protected global::System.Web.UI.WebControls.HiddenField hidCompanyCode;
        protected global::System.Web.UI.WebControls.HiddenField hidSubQuery;
        protected global::System.Web.UI.WebControls.HiddenField hidUserAccount;
    }
}

namespace Lorrerex.Solution.Web
{
    public partial class ParamSetup
    {
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.TextBox txtParamPwd;
        protected global::System.Web.UI.WebControls.HiddenField hdnFsMode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fsSystem;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblSystem;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trMailServer;
        protected global::System.Web.UI.WebControls.Label lblSMTP;
        protected global::System.Web.UI.WebControls.TextBox txtSMTPAdd;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trWebRoot;
        protected global::System.Web.UI.WebControls.Label lblWebRoot;
        protected global::System.Web.UI.WebControls.TextBox txtDomain;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAdminPwd;
        protected global::System.Web.UI.WebControls.Label lblAdminPwd;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtMasterel;
        protected global::System.Web.UI.WebControls.CheckBox chkBlankPwd;
        protected global::System.Web.UI.WebControls.Label lblBlankPwd;
        protected global::System.Web.UI.WebControls.Label lblMsg;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trComplexPwd;
        protected global::System.Web.UI.WebControls.Label lblComplexPwd;
        protected global::System.Web.UI.WebControls.DropDownList ddlComplexPwd;
        protected global::System.Web.UI.WebControls.Label lblStopApplication;
        protected global::System.Web.UI.WebControls.CheckBox chkStopApplication;
        protected global::System.Web.UI.WebControls.Label lblMaintenanceMsg;
        protected global::System.Web.UI.WebControls.TextBox txtStopApplication;
        protected global::System.Web.UI.WebControls.DropDownList ddlApplication;
        protected global::System.Web.UI.WebControls.CheckBox chkUserAdmin;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divParam;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAddParam1;
        protected global::System.Web.UI.WebControls.Label lblParam;
        protected global::System.Web.UI.WebControls.TextBox txtParam;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Label lblResult;
        protected global::System.Web.UI.WebControls.Button btnImport;
        protected global::System.Web.UI.WebControls.DataGrid grdParam;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAddParam;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnTestMail;
    }
}

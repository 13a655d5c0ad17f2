namespace Lorrerex.eSolution
{
    public partial class ForgotPwd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblMsg2;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow ID;
        protected global::System.Web.UI.WebControls.Label lblEmpNo;
        protected global::System.Web.UI.WebControls.TextBox txtLoginId;
        protected global::System.Web.UI.WebControls.HiddenField txtEmpNo;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trIcNo;
        protected global::System.Web.UI.WebControls.Label lblIcNo;
        protected global::System.Web.UI.WebControls.TextBox txtIcNo;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPwdType;
        protected global::System.Web.UI.WebControls.Label lblPwdType;
        protected global::System.Web.UI.WebControls.DropDownList ddlPwdType;
        protected global::System.Web.UI.WebControls.Label lblMsg3;
        protected global::System.Web.UI.WebControls.Label lblMsg;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Label lblResult;
        protected global::System.Web.UI.WebControls.HiddenField hidEmpType;
        protected global::System.Web.UI.WebControls.HiddenField hidCompany;
        protected global::System.Web.UI.WebControls.HiddenField hidNRIC;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
    }
}

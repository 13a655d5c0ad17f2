namespace Lorrerex.Solution.Web.m
{
    public partial class ChangePassword
    {
        protected global::System.Web.UI.WebControls.Label lblMsg1;

        protected global::System.Web.UI.WebControls.Label lblMsg2;

        protected global::System.Web.UI.WebControls.Label lblMsg3;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmployee;

        protected global::System.Web.UI.WebControls.Label lblEmpNo;

        protected global::System.Web.UI.WebControls.DropDownList cboEmployee;

        protected global::System.Web.UI.WebControls.TextBox txtEmployee;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trOldPwd;

        protected global::System.Web.UI.WebControls.Label lblOldPwd;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtOldPwd;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trNewPwd;

        protected global::System.Web.UI.WebControls.Label lblNewPwd;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtNewPwd;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trConfirmPwd;

        protected global::System.Web.UI.WebControls.Label lblConfirmPwd;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtConfirmPwd;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPwdType;

        protected global::System.Web.UI.WebControls.Label lblPwdType;

        protected global::System.Web.UI.WebControls.DropDownList ddlPwdType;

        protected global::System.Web.UI.WebControls.Label lblResultMsg;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

namespace Lorrerex.Solution.Web
{
    public partial class ChangePasswordPayroll
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.Label lblReqInfo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divReqInfo;
        protected global::System.Web.UI.WebControls.Label lblMinCharReq;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUpper;
        protected global::System.Web.UI.WebControls.Label lblupper;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divLower;
        protected global::System.Web.UI.WebControls.Label lblLowerCase;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNum;
        protected global::System.Web.UI.WebControls.Label lblNumber;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSymbol;
        protected global::System.Web.UI.WebControls.Label lblSymbol;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNormalReq;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Label lblPwd;
        protected global::System.Web.UI.WebControls.TextBox txtPwd;
        protected global::System.Web.UI.WebControls.Label lblConfirmPwd;
        protected global::System.Web.UI.WebControls.TextBox txtConfirmPwd;
        protected global::System.Web.UI.WebControls.Button btnChange;
        protected global::System.Web.UI.WebControls.Label lblResultMsg;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidNumber;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUpper;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLower;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidSpecial;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidReUseCycle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPasswordLenght;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIsComplex;
    }
}

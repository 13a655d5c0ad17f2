namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public partial class BaseSignIn
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlAccess;
        protected global::System.Web.UI.WebControls.DropDownList ddlStation;
        protected global::System.Web.UI.WebControls.DropDownList ddlCardAction;
        protected global::System.Web.UI.WebControls.TextBox txtCompany;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.Button btnSignIn;
        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}

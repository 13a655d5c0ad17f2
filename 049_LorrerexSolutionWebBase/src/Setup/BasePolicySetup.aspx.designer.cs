namespace Lorrerex.Solution.Web.Base.Setup
{
    public partial class BasePolicySetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trMapCode;
        protected global::System.Web.UI.WebControls.Label lblMapCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlMapCode;
        protected global::System.Web.UI.WebControls.Label lblCode;
        protected global::System.Web.UI.WebControls.TextBox txtCode;
        protected global::System.Web.UI.WebControls.Label lblDesc;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.WebControls.TextBox txtPolicy;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.HiddenField hidId;
        protected global::System.Web.UI.WebControls.HiddenField hidMapCode;
        protected global::System.Web.UI.WebControls.HiddenField hidMapCategory;
        protected global::System.Web.UI.WebControls.HiddenField hidMapText;
    }
}

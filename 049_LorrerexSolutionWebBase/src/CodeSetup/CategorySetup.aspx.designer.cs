namespace Lorrerex.Solution.Web.Base.CodeSetup
{
    public partial class BaseCategorySetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblCode;

        protected global::System.Web.UI.WebControls.TextBox txtCode;

        protected global::System.Web.UI.WebControls.Label lblDescription;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::System.Web.UI.WebControls.Label lblErrMsg;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;
    }
}

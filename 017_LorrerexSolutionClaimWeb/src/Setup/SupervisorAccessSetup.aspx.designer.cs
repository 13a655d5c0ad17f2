namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class SupervisorAccessSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.RadioButtonList rblAccess;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainContent;

        protected global::System.Web.UI.WebControls.GridView gvAccess;

        protected global::System.Web.UI.WebControls.Button btnCreate;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}

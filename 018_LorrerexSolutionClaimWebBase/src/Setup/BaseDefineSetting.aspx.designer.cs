namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    public partial class BaseDefineSetting
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvClaimSetting;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl subFooter;

        protected global::System.Web.UI.WebControls.Button btnExport;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.RadioButtonList rblType;
    }
}

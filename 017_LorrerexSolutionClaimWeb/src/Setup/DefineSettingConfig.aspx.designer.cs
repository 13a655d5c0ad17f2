namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class DefineSettingConfig
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.WebControls.Label lblBenefitScheme;

        protected global::System.Web.UI.WebControls.DropDownList ddlBenefitScheme;

        protected global::System.Web.UI.WebControls.GridView gvSetting;

        protected global::System.Web.UI.WebControls.Button btnCreate;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnBack;
    }
}

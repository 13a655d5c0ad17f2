namespace Lorrerex.Solution.Claim.Web.Setup
{
    // The controls Migrate's code uses (its designer file is not in the first commit).
    public partial class Migrate
    {
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlTemplate;
        protected global::System.Web.UI.WebControls.HyperLink hplCreateTable;
        protected global::System.Web.UI.WebControls.HyperLink hplFirstInstall;
        protected global::System.Web.UI.WebControls.HyperLink hplMigrate;
    }
}

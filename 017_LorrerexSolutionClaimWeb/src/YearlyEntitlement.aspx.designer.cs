namespace Lorrerex.Solution.Claim.Web
{
    public partial class YearlyEntitlement
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UserControl dfMapping;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlClaimCode;
        protected global::System.Web.UI.WebControls.Label lblYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;
        protected global::System.Web.UI.WebControls.GridView gvEntitlement;
        protected global::System.Web.UI.UserControl pager;
    }
}

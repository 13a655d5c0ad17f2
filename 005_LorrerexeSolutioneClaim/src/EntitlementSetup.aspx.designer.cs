namespace Lorrerex.eSolution.eClaim
{
    public partial class EntitlementSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivTop;
        protected global::System.Web.UI.WebControls.DropDownList ddlBenefitScheme;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnEdit;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.GridView gvEntitlement;
        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSetup;
        protected global::System.Web.UI.WebControls.TextBox txtBenefitScheme;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::Lorrerex.eSolution.Controls.TSButton btnCommand;
        protected global::Lorrerex.eSolution.Controls.TSButton btnBack;
    }
}

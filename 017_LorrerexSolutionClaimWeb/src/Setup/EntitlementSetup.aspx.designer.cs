namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class EntitlementSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainHeader;
        protected global::System.Web.UI.WebControls.Label lblBenefitScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlBenefitScheme;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnEdit;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;
        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl subHeader;
        protected global::System.Web.UI.WebControls.Label lblCode;
        protected global::System.Web.UI.WebControls.TextBox txtCode;
        protected global::System.Web.UI.WebControls.Label lblDesc;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainContent;
        protected global::System.Web.UI.WebControls.GridView gvEntitlement;
        protected global::System.Web.UI.WebControls.GridView gvDetail;
        protected global::System.Web.UI.WebControls.Button btnBackHome;
    }
}

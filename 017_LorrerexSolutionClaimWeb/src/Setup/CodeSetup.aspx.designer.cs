namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class CodeSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainHeader;

        protected global::System.Web.UI.WebControls.Label lblCategory;

        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;

        protected global::System.Web.UI.WebControls.Button btnAddNew;

        protected global::System.Web.UI.WebControls.Button btnEditCategory;

        protected global::System.Web.UI.WebControls.Button btnDeleteCategory;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl subHeader;

        protected global::System.Web.UI.WebControls.Label lblCategoryCodeNew;

        protected global::System.Web.UI.WebControls.TextBox txtCategoryCodeNew;

        protected global::System.Web.UI.WebControls.Label lblCategoryDescNew;

        protected global::System.Web.UI.WebControls.TextBox txtCategoryDescNew;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::System.Web.UI.WebControls.Button btnConfirm;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainContent;

        protected global::System.Web.UI.WebControls.GridView gvCode;
    }
}

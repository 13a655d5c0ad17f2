namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    public partial class BaseTemplateSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainHeader;
        protected global::System.Web.UI.WebControls.Label lblTemplateFile;
        protected global::System.Web.UI.WebControls.DropDownList ddlTemplateFile;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl subHeader;
        protected global::System.Web.UI.WebControls.Label lblFileName1;
        protected global::System.Web.UI.WebControls.TextBox txtFileName;
        protected global::System.Web.UI.WebControls.Button btnCreate;
        protected global::System.Web.UI.WebControls.Label lblFileName2;
        protected global::System.Web.UI.WebControls.DropDownList ddlFileNameCopy;
        protected global::System.Web.UI.WebControls.Label lblTo;
        protected global::System.Web.UI.WebControls.TextBox txtFileNameCopy;
        protected global::System.Web.UI.WebControls.Button btnCopy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainContent;
        protected global::System.Web.UI.WebControls.GridView gvTemplate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainFooter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl subFooter;
        protected global::System.Web.UI.WebControls.Button btnBack;
    }
}

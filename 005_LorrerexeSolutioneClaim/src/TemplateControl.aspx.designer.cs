namespace Lorrerex.eSolution.eClaim
{
    public partial class TemplateControl
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;

        protected global::System.Web.UI.WebControls.DropDownList ddlTemplateFile;

        protected global::System.Web.UI.WebControls.Button btnAddTemplateFile;

        protected global::System.Web.UI.WebControls.Button btnDelTemplateFile;

        protected global::System.Web.UI.WebControls.GridView gvTemplate;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSetup;

        protected global::System.Web.UI.WebControls.TextBox txtTemplateName;

        protected global::System.Web.UI.WebControls.Button btnCommand;

        protected global::System.Web.UI.WebControls.DropDownList ddlCopyTemplate;

        protected global::System.Web.UI.WebControls.TextBox txtCopyFileName;

        protected global::System.Web.UI.WebControls.Button btnCopy;

        protected global::Lorrerex.eSolution.Controls.TSButton btnBack;
    }
}

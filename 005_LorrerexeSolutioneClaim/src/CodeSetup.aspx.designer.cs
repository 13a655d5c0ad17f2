namespace Lorrerex.eSolution.eClaim
{
    public partial class CodeSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;

        protected global::System.Web.UI.WebControls.DropDownList ddlCodeCategory;

        protected global::System.Web.UI.WebControls.Button btnAddCat;

        protected global::System.Web.UI.WebControls.Button btnEditCat;

        protected global::System.Web.UI.WebControls.Button btnDeleteCat;

        protected global::System.Web.UI.WebControls.GridView gvCode;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSetup;

        protected global::System.Web.UI.WebControls.TextBox txtCat;

        protected global::System.Web.UI.WebControls.TextBox txtCatDesc;

        protected global::Lorrerex.eSolution.Controls.TSButton btnCommand;

        protected global::Lorrerex.eSolution.Controls.TSButton btnBack;

        protected global::System.Web.UI.WebControls.CheckBox cbProcessExisting;

        protected global::System.Web.UI.WebControls.Label lbl;

        protected global::System.Web.UI.WebControls.Button btnConfirm;
    }
}

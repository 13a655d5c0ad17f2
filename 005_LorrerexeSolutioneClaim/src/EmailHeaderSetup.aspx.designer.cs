namespace Lorrerex.eSolution.eClaim
{
    public partial class EmailHeaderSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;

        protected global::System.Web.UI.WebControls.DropDownList ddlHeaderName;

        protected global::System.Web.UI.WebControls.Button btnAddHeader;

        protected global::System.Web.UI.WebControls.Button btnEditHeader;

        protected global::System.Web.UI.WebControls.Button btnDeleteHeader;

        protected global::System.Web.UI.WebControls.GridView gvEmailHeader;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSetup;

        protected global::System.Web.UI.WebControls.TextBox txtHeaderName;

        protected global::Lorrerex.eSolution.Controls.TSButton btnCommand;

        protected global::Lorrerex.eSolution.Controls.TSButton btnBack;
    }
}

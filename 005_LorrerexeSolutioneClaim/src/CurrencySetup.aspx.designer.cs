namespace Lorrerex.eSolution.eClaim
{
    public partial class CurrencySetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTableName;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;

        protected global::System.Web.UI.WebControls.DropDownList ddlCurrencyCode;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnEdit;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvCurrency;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSetup;

        protected global::System.Web.UI.WebControls.TextBox txtCurrencyCode;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::Lorrerex.eSolution.Controls.TSButton btnCommand;

        protected global::Lorrerex.eSolution.Controls.TSButton btnBack;
    }
}

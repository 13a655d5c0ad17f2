namespace Lorrerex.eSolution.eClaim
{
    public partial class FieldGrouping
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;
        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlSubClaim;
        protected global::System.Web.UI.WebControls.GridView gvGroupField;
        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
    }
}

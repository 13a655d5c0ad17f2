namespace Lorrerex.eSolution.eClaim
{
    public partial class AdjustEntitlement
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.HtmlControls.HtmlTable tbControl;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell trYear;

        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdEmp;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdClaimCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvEntitlement;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;

        protected global::Lorrerex.eSolution.Controls.TSButton btnCopy;

        protected global::Lorrerex.eSolution.Controls.TSButton btnUpload;
    }
}

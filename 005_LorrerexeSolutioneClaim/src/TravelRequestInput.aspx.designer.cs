namespace Lorrerex.eSolution.eClaim
{
    public partial class TravelRequestInput
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation2;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnSubCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidValue;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl accordionHeader;
        protected global::Lorrerex.eSolution.eClaim.Core.ClmHtmlTableControls vHtmlControls;
        protected global::Lorrerex.eSolution.eClaim.Core.VStyleHolder vExpenses;
        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
        protected global::System.Web.UI.WebControls.Button btnAddRowData;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSubmit;
        protected global::System.Web.UI.WebControls.TextBox txtReason;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Tr1;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSave;
        protected global::Lorrerex.eSolution.Controls.TSButton btnClose;
    }
}

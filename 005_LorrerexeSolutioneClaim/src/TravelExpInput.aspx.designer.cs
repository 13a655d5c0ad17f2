namespace Lorrerex.eSolution.eClaim
{
    public partial class TravelExpInput
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidValue;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl accordion;
        protected global::System.Web.UI.WebControls.DropDownList ddlTravelReq;
        protected global::System.Web.UI.WebControls.TextBox txtSearchTrvReq;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblTravelRequestDetail;
        protected global::System.Web.UI.WebControls.GridView gvTravel;
        protected global::Lorrerex.eSolution.Controls.TSButton btnCopy;
        protected global::System.Web.UI.WebControls.PlaceHolder phTravelRequestDetail;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divInput;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spMultiple1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spMultiple2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblMultipleTrvExpNo;
        protected global::System.Web.UI.WebControls.Label lblTransNo;
        protected global::Lorrerex.eSolution.eClaim.Core.VStyleHolder vExpenses;
        protected global::System.Web.UI.WebControls.Label lblTotal;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divButton;
        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSaveExpenses;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSubmit;
        protected global::System.Web.UI.WebControls.Button btnAddRowData;
        protected global::System.Web.UI.WebControls.TextBox txtReason;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Tr1;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSave;
        protected global::Lorrerex.eSolution.Controls.TSButton btnClose;
    }
}

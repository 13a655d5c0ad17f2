namespace Lorrerex.eSolution.eClaim
{
    public partial class TravelReqSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl accordion;

        protected global::System.Web.UI.WebControls.TextBox txtCode;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trApprovalFlow;

        protected global::System.Web.UI.WebControls.DropDownList ddlApprovalFlow;

        protected global::System.Web.UI.WebControls.DropDownList ddlTemplate;

        protected global::System.Web.UI.WebControls.Button btnSaveTravelReq;

        protected global::System.Web.UI.UpdatePanel UpdatePanel2;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.GridView gvRequestItem;

        protected global::System.Web.UI.WebControls.Button btn;

        protected global::System.Web.UI.UpdatePanel UpdatePanelExp;

        protected global::System.Web.UI.WebControls.TextBox txtExpCode;

        protected global::System.Web.UI.WebControls.TextBox txtExpDesc;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTravelExpAppFlow;

        protected global::System.Web.UI.WebControls.DropDownList ddlExpApprovalFlow;

        protected global::System.Web.UI.WebControls.DropDownList ddlExpTemplate;

        protected global::System.Web.UI.WebControls.Button btnSaveTravelExp;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.GridView gvExpenses;

        protected global::System.Web.UI.WebControls.Button btnAddExp;
    }
}

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ClaimViewApproved
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UserControl dfMapping;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlClaimCode;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodYear;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::Lorrerex.Web.Controls.CustomTextBox txtTransNo;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;
        protected global::System.Web.UI.WebControls.GridView gvClaim;
        protected global::System.Web.UI.UserControl pager;
        protected global::Lorrerex.Solution.Claim.Web.Controls.StatusLegend legend;
        protected global::Lorrerex.Solution.Claim.Web.Controls.PopupPanel popupPanel;
    }
}

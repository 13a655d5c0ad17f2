namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelRequestViewApproved
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UserControl dfMapping;
        protected global::System.Web.UI.WebControls.Label lblDeparture;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlDeparture;
        protected global::System.Web.UI.WebControls.Label lblDestination;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlDestination;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodYear;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::Lorrerex.Web.Controls.CustomTextBox txtTransNo;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;
        protected global::System.Web.UI.WebControls.GridView gvRequest;
        protected global::System.Web.UI.UserControl pager;
        protected global::Lorrerex.Solution.Claim.Web.Controls.StatusLegend legend;
        protected global::Lorrerex.Solution.Claim.Web.Controls.PopupPanel popupPanel;
    }
}

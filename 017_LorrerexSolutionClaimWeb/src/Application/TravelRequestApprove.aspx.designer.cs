namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelRequestApprove
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.HiddenField hidRejectReason;

        protected global::System.Web.UI.UserControl dfMapping;

        protected global::System.Web.UI.WebControls.Label lblDeparture;

        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlDeparture;

        protected global::System.Web.UI.WebControls.Label lblDestination;

        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlDestination;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtTransNo;

        protected global::System.Web.UI.WebControls.Button btnQuery;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvRequest;

        protected global::System.Web.UI.UserControl pager;

        protected global::System.Web.UI.WebControls.Button btnEdit;

        protected global::System.Web.UI.WebControls.Button btnApprove;

        protected global::System.Web.UI.WebControls.Button btnReject;

        protected global::Lorrerex.Solution.Claim.Web.Controls.PopupPanel popupPanel;

        protected global::Lorrerex.Web.Controls.UiDialog udRejectReason;

        protected global::System.Web.UI.WebControls.TextBox txtRejectReason;

        protected global::System.Web.UI.WebControls.Button btnConfirm;
    }
}

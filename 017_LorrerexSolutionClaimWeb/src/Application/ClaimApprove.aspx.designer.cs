namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ClaimApprove
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.HiddenField hidRejectReason;

        protected global::System.Web.UI.UserControl dfMapping;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlClaimCode;

        protected global::System.Web.UI.WebControls.Label lblLevel;

        protected global::System.Web.UI.WebControls.DropDownList ddlLevel;

        protected global::System.Web.UI.WebControls.Label lblRole;

        protected global::System.Web.UI.WebControls.DropDownList ddlRole;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtTransNo;

        protected global::System.Web.UI.WebControls.Button btnQuery;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvClaim;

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

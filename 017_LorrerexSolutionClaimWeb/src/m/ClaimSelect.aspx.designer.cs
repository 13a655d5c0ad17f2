namespace Lorrerex.Solution.Claim.Web.m
{
    public partial class ClaimSelect
    {
        protected global::System.Web.UI.WebControls.HiddenField hidRejectReason;

        protected global::System.Web.UI.WebControls.Button btnAction;

        protected global::System.Web.UI.WebControls.LinkButton btnApply;

        protected global::System.Web.UI.WebControls.LinkButton btnView;

        protected global::System.Web.UI.WebControls.Label lblTransNo;

        protected global::System.Web.UI.WebControls.TextBox txtTransNo;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmpNo;

        protected global::System.Web.UI.WebControls.Label lblEmpNo;

        protected global::System.Web.UI.WebControls.HiddenField hidEmpNo;

        protected global::System.Web.UI.WebControls.TextBox txtEmpNo;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl grpSearch;

        protected global::System.Web.UI.WebControls.LinkButton btnSearch;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmp;

        protected global::System.Web.UI.WebControls.Label lblEmp;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;

        protected global::System.Web.UI.WebControls.LinkButton btnSelect;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;
    }
}

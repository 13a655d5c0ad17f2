namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseApprovalModuleCopy
    {
        protected global::System.Web.UI.WebControls.Label lblEmp;

        protected global::System.Web.UI.WebControls.TextBox txtEmpNo;

        protected global::System.Web.UI.WebControls.Button btnCopyFlow;

        protected global::Lorrerex.Web.Controls.BaseCustomGridView gvEmp;

        protected global::System.Web.UI.WebControls.Label valEmpNo;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Label lblSearchEmp;

        protected global::System.Web.UI.WebControls.TextBox txtSearchEmp;
    }
}

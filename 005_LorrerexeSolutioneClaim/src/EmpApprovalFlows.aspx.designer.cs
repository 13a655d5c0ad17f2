namespace Lorrerex.eSolution.eClaim
{
    using Class;
    using WebUtil;

    public partial class EmpApprovalFlows
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmpNo;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvEmpApproval;

        protected Pager custPager;
    }
}

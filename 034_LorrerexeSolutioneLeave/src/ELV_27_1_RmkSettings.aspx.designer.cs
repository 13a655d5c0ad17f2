namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveRemarkSettings
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl ucSiteMapBar;
        protected global::System.Web.UI.WebControls.GridView clGridView;
        protected global::System.Web.UI.WebControls.Label lblErrorMsg;
        protected global::System.Web.UI.WebControls.Button btnAdd;
    }
}

namespace Lorrerex.eSolution
{
    public partial class UISetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblLayout;
        protected global::System.Web.UI.WebControls.Label lblGreetingMsg;
        protected global::System.Web.UI.WebControls.TextBox txtGreetingMsg;
        protected global::System.Web.UI.WebControls.Label lblTop;
        protected global::System.Web.UI.WebControls.TextBox txtTop1;
        protected global::System.Web.UI.WebControls.TextBox txtTop2;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.TextBox txtMessage;
        protected global::System.Web.UI.WebControls.Label lblNews;
        protected global::System.Web.UI.WebControls.TextBox txtNews;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblELeave;
        protected global::System.Web.UI.WebControls.Label lblLvMsg;
        protected global::System.Web.UI.WebControls.TextBox txtLvMsg;
    }
}

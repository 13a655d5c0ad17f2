namespace Lorrerex.eSolution.Setup
{
    public partial class EmpProfileSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.Controls.SiteMapBar SiteMapBar1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden keyID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtSNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtSName;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::Lorrerex.eSolution.Controls.CustomGridView clGridView;
    }
}

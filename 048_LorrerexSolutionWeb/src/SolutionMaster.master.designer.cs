namespace Lorrerex.Solution.Web
{
    public partial class SolutionMaster
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.Solution.Web.Controls.SiteMapBar smb;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder body;
    }
}

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseNotificationDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblFrom;
        protected global::System.Web.UI.WebControls.Label lblTo;
        protected global::System.Web.UI.WebControls.Label lblCC;
        protected global::System.Web.UI.WebControls.Label lblBcc;
        protected global::System.Web.UI.WebControls.Label lblSubject;
        protected global::System.Web.UI.WebControls.Literal liBody;
    }
}

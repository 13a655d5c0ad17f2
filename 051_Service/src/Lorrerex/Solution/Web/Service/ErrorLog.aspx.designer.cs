namespace Lorrerex.Solution.Web.Service
{
    public partial class ErrorLog
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblCompany;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;

        protected global::System.Web.UI.WebControls.DataList dlistErrLog;
    }
}

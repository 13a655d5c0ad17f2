namespace Lorrerex.eSolution
{
    public partial class ADMenu
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Literal litTitle;

        protected global::System.Web.UI.WebControls.Label lblErrMsg;

        protected global::System.Web.UI.WebControls.Literal litADLink;

        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
    }
}

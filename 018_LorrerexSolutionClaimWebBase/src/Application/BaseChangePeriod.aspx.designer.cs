namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseChangePeriod
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;

        protected global::System.Web.UI.WebControls.Button btnChangePeriod;

        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}

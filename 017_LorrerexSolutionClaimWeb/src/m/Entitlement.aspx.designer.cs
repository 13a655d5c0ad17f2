namespace Lorrerex.Solution.Claim.Web.m
{
    public partial class Entitlement
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmployee;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;
        protected global::System.Web.UI.WebControls.LinkButton btnSearch;
        protected global::System.Web.UI.WebControls.ListView lvEntitlement;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSubEntHeader;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSubEntContent;
        protected global::System.Web.UI.WebControls.ListView lvSubEntitlement;
    }
}

namespace Lorrerex.eSolution.eClaim {
    public partial class YTDEntitlementOld {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.DataGrid dgEntitlement;
    }
}

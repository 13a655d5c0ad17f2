namespace Lorrerex.eSolution.eClaim
{
    public partial class AddClaimSetting
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.Label lblCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlBenefitScheme;

        protected global::System.Web.UI.WebControls.GridView gvSetting;

        protected global::System.Web.UI.WebControls.Button btnCreate;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnBack;
    }
}

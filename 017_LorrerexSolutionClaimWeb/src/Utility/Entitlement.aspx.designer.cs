namespace Lorrerex.Solution.Claim.Web.Utility
{
    public partial class Entitlement
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainHeader;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmp;

        protected global::System.Web.UI.WebControls.Label lblEmployee;

        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlEmployee;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trClaimCode;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter2;

        protected global::System.Web.UI.WebControls.GridView gvEntitlement;

        protected global::System.Web.UI.WebControls.GridView gvSubEntitlement;
    }
}

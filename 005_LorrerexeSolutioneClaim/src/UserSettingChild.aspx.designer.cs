namespace Lorrerex.eSolution.eClaim
{
    public partial class UserSettingChild
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;
        protected global::System.Web.UI.WebControls.Label lblEmp;
        protected global::System.Web.UI.WebControls.Button btnRemove;
        protected global::System.Web.UI.WebControls.DropDownList ddlFlowGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlQuery;
        protected global::System.Web.UI.WebControls.Panel pnlData;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSave;
    }
}

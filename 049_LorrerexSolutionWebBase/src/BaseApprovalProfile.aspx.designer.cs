namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseApprovalProfile
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divList;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblType;

        protected global::System.Web.UI.WebControls.DropDownList ddlGroup;

        protected global::System.Web.UI.WebControls.LinkButton lbtnEdit;

        protected global::Lorrerex.Web.Controls.UiDialog uiCodeSetup;

        protected global::Lorrerex.Solution.Web.Base.Controls.BaseDataFilter ddlGrouping;

        protected global::System.Web.UI.WebControls.Label lbllevel;

        protected global::System.Web.UI.WebControls.TextBox txtLevel;

        protected global::System.Web.UI.WebControls.Label lblFlatType;

        protected global::System.Web.UI.WebControls.CheckBox chkFlatType;

        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFlatLevel1;

        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFlatLevel2;

        protected global::System.Web.UI.WebControls.Label lblFlatLevel;

        protected global::System.Web.UI.WebControls.TextBox txtFlatLevel;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.GridView gvApprovalGroup;
    }
}

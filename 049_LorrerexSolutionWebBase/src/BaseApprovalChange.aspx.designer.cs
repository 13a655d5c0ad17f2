namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseApprovalChange
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMain;
        protected global::System.Web.UI.WebControls.Label lblModule;
        protected global::System.Web.UI.WebControls.Label lblFrom;
        protected global::System.Web.UI.WebControls.Label lblTo;
        protected global::System.Web.UI.WebControls.Label lblFromSup;
        protected global::System.Web.UI.WebControls.TextBox txtFromSup;
        protected global::System.Web.UI.WebControls.Label lblToSup;
        protected global::System.Web.UI.WebControls.TextBox txtToSup;
        protected global::System.Web.UI.WebControls.Label lblFlowType;
        protected global::System.Web.UI.WebControls.DropDownList ddlFlow;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl tblCategory;
        protected global::System.Web.UI.WebControls.Label lblCategory;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.Label lblFilter1;
        protected global::System.Web.UI.WebControls.HiddenField hidFilter1;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilter1;
        protected global::System.Web.UI.WebControls.Label lblRole;
        protected global::System.Web.UI.WebControls.CheckBoxList chkRole;
        protected global::System.Web.UI.WebControls.CheckBox chkIncludeTransFlow;
        protected global::System.Web.UI.WebControls.CheckBox chkRawChangeFlow;
        protected global::System.Web.UI.WebControls.Button btnChange;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvError;
        protected global::System.Web.UI.WebControls.Label lblEmps;
        protected global::System.Web.UI.WebControls.TextBox txtEmps;
    }
}

namespace Lorrerex.Solution.Web.Base {
    public partial class BaseMaintainData {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScritpManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divInput;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.CheckBoxList chkblCompany;
        protected global::System.Web.UI.WebControls.Label lblDataLinkage;
        protected global::System.Web.UI.WebControls.DropDownList ddlDataLinkage;
        protected global::System.Web.UI.WebControls.DropDownList ddlDataLinkage2;
        protected global::System.Web.UI.WebControls.Button btnRunScript;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDisplay;
        protected global::System.Web.UI.UpdatePanel upDbScriptInfo;
        protected global::System.Web.UI.WebControls.HiddenField hidRowIndex;
        protected global::System.Web.UI.WebControls.Label lblDbScriptRunOn;
        protected global::System.Web.UI.WebControls.Label valSelectedCompany;
        protected global::System.Web.UI.WebControls.DataList dlDbScriptInfo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvErr;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvLog;
    }
}

namespace Lorrerex.eSolution
{
    public partial class DBMaintain
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScritpManager1;
        protected global::System.Web.UI.WebControls.Button btnGo;
        protected global::System.Web.UI.WebControls.TextBox txtPwd;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divInput;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.CheckBoxList chkblCompany;
        protected global::System.Web.UI.WebControls.Label lblEApplication;
        protected global::System.Web.UI.WebControls.CheckBoxList chkblApplication;
        protected global::System.Web.UI.WebControls.Button btnLoadScript;
        protected global::System.Web.UI.WebControls.Button btnRunScript;
        protected global::System.Web.UI.WebControls.Button btnForcePostBack;
        protected global::System.Web.UI.WebControls.Label lblErrorMessage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDisplay;
        protected global::System.Web.UI.UpdatePanel upDbScriptInfo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvProgressBar;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvProgress;
        protected global::System.Web.UI.WebControls.HiddenField hidRowIndex;
        protected global::System.Web.UI.WebControls.HiddenField hidTblName;
        protected global::System.Web.UI.WebControls.HiddenField hidAppName;
        protected global::System.Web.UI.WebControls.HiddenField hidCompanyIndex;
        protected global::System.Web.UI.WebControls.HiddenField hidProgressIndex;
        protected global::System.Web.UI.WebControls.HiddenField hidCompanyNextIndex;
        protected global::System.Web.UI.WebControls.Label lblDbScriptRunOn;
        protected global::System.Web.UI.WebControls.Label valSelectedCompany;
        protected global::System.Web.UI.WebControls.DataList dlDbScriptInfo;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeUpdateScript;
        protected global::System.Web.UI.WebControls.Panel pnlUpdateScript;
        protected global::System.Web.UI.UpdatePanel udpPopup;
        protected global::System.Web.UI.WebControls.Label lblUpdateScriptTitle;
        protected global::System.Web.UI.WebControls.Label ltlPopupScript;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}

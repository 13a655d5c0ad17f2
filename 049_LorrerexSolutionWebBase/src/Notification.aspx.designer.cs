namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseNotification
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label lblValue;
        protected global::System.Web.UI.WebControls.DropDownList ddlValue;
        protected global::System.Web.UI.WebControls.Label lblMode;
        protected global::System.Web.UI.WebControls.DropDownList ddlMode;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trUrl;
        protected global::System.Web.UI.WebControls.Label lblUrl;
        protected global::Lorrerex.Web.Controls.BaseCustomGridView gvMail;
        protected global::System.Web.UI.UpdatePanel upProgressBar;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divProgressBar;
        protected global::System.Web.UI.WebControls.Label lblProgressBar;
        protected global::System.Web.UI.WebControls.HiddenField hidProcess;
        protected global::System.Web.UI.WebControls.HiddenField hidNo;
        protected global::System.Web.UI.WebControls.HiddenField hidIndex;
        protected global::System.Web.UI.WebControls.Label lblErrorMsg;
        protected global::System.Web.UI.WebControls.Button btnSend;
        protected global::System.Web.UI.WebControls.Button btnProcess;
        protected global::Lorrerex.Web.Controls.BaseUiDialog udDetail;
    }
}

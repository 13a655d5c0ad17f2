namespace Lorrerex.eSolution.Setup
{
    public partial class PageSettingSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlViewType;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidColumns;
        protected global::Lorrerex.eSolution.Controls.CustomGridView gvSetting;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPage;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
    }
}

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseMaintainP
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScritpManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divInput;
        protected global::System.Web.UI.WebControls.CheckBox chkAll;
        protected global::System.Web.UI.WebControls.CheckBoxList cblCompany;
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::System.Web.UI.WebControls.CheckBoxList cblType;
        protected global::System.Web.UI.WebControls.Button btnCheck;
        protected global::System.Web.UI.WebControls.Button btnRunCheck;
        protected global::System.Web.UI.WebControls.Button btnEncrypt;
        protected global::System.Web.UI.WebControls.Button btnRunEncrypt;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDisplay;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.HiddenField hidRunCheck;
        protected global::System.Web.UI.WebControls.HiddenField hidIndexCheck;
        protected global::System.Web.UI.WebControls.HiddenField hidRunEncrypt;
        protected global::System.Web.UI.WebControls.HiddenField hidIndexEncrypt;
        protected global::System.Web.UI.WebControls.GridView gvCheck;
        protected global::System.Web.UI.WebControls.GridView gvEncrypt;
    }
}

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseMaintainIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.Button btnCheck;
        protected global::System.Web.UI.WebControls.Button btnOptimize;
        protected global::Lorrerex.Web.Controls.BaseCustomGridView gv;
    }
}

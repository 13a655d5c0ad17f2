namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public partial class BaseViewEntry
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::Lorrerex.Web.Controls.BaseCustomTextBox txtDate;
        protected global::System.Web.UI.WebControls.TextBox txtNric;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Button btnScan;
        protected global::System.Web.UI.WebControls.GridView gvEntry;
    }
}

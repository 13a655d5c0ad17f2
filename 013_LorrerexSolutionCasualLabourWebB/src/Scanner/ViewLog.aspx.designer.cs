namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public partial class BaseViewLog
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::Lorrerex.Web.Controls.BaseCustomTextBox txtStartDate;
        protected global::Lorrerex.Web.Controls.BaseCustomTextBox txtEndDate;
        protected global::System.Web.UI.WebControls.TextBox txtEmp;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmp;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.GridView gvLog;
    }
}

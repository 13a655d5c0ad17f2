namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveBFCutOff
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.UserControl ucSiteMapBar;
        protected global::System.Web.UI.WebControls.Label lblNote1;
        protected global::System.Web.UI.WebControls.Label lblNote2;
        protected global::System.Web.UI.WebControls.Label lblNote3;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup;
        protected global::System.Web.UI.WebControls.Label lblComp;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup2;
        protected global::System.Web.UI.WebControls.Label lblScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlScheme;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmployee;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::Lorrerex.eSolution.Controls.MultiSelectListBox MultiSelectListBox1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtMaxDay;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlCutOffMethod;
        protected global::System.Web.UI.WebControls.Button btnProcess;
    }
}

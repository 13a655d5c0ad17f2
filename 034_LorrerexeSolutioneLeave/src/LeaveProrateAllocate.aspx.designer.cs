namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveProrateAllocate
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form2;
        protected global::System.Web.UI.UserControl ucSiteMapBar;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup2;
        protected global::System.Web.UI.WebControls.Label lblLvSchm1;
        protected global::System.Web.UI.WebControls.DropDownList ddlLvSchm;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlLvCode;
        protected global::System.Web.UI.WebControls.GridView clGridView;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCopy;
        protected global::System.Web.UI.WebControls.DropDownList ddlNat;
    }
}

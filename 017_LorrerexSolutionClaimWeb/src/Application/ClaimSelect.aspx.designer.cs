namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ClaimSelect
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainHeader;

        protected global::Lorrerex.Solution.Claim.Web.Controls.EntryNavigation ucEntryNavigation;

        protected global::System.Web.UI.WebControls.Label lblTransNo;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmpNo;

        protected global::System.Web.UI.WebControls.Label lblEmpNo;

        protected global::System.Web.UI.WebControls.ImageButton btnSearch;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmp;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;

        protected global::System.Web.UI.WebControls.Button btnSelect;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainContent;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainFooter;
    }
}

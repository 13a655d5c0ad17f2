namespace Lorrerex.Solution.Web.Tools
{
    public partial class EmployeeDetailSearch
    {
        protected global::System.Web.UI.WebControls.Panel pnlSmartSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Panel pnlAdvacedSearch;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdCompany;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdFilter;
        protected global::System.Web.UI.WebControls.Label lblFilter1;
        protected global::System.Web.UI.WebControls.Label lblFilterBy;
    }
}

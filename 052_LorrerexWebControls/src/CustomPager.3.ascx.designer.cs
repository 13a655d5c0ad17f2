namespace Lorrerex.Web.Controls
{
  public partial class CustomPager
  {
    protected global::System.Web.UI.WebControls.Label lblShowPage;
    protected global::System.Web.UI.WebControls.DropDownList ddlPageNumber;
    protected global::System.Web.UI.WebControls.Label lblOf;
    protected global::System.Web.UI.WebControls.Label lblShowRecords;
    protected global::System.Web.UI.WebControls.Label lblPages;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl spTotalRecord;
    protected global::System.Web.UI.WebControls.Label valTotalRecord;
    protected global::System.Web.UI.WebControls.Label lblTotalRecord;
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tdPreviousNext;
    protected global::System.Web.UI.WebControls.LinkButton lnkFirstPage;
    protected global::System.Web.UI.WebControls.LinkButton lnkPreviousPage;
    protected global::System.Web.UI.WebControls.LinkButton lnkNextPage;
    protected global::System.Web.UI.WebControls.LinkButton lnkLastPage;
    protected global::System.Web.UI.WebControls.Label lblDisplay;
    protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
    protected global::System.Web.UI.WebControls.Label lblRecPerPage;
  }
}

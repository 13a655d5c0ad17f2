namespace Lorrerex.Web.Controls
{
  public partial class CustomReportGrid
  {
    protected global::System.Web.UI.WebControls.HiddenField hidEnableSearch;
    protected global::System.Web.UI.WebControls.HiddenField hidSumColIndexes;
    protected global::System.Web.UI.WebControls.HiddenField hidAvgColIndexes;
    protected global::System.Web.UI.WebControls.HiddenField hidEnableSorting;
    protected global::System.Web.UI.WebControls.HiddenField hidNoSortColIndex;
    protected global::System.Web.UI.WebControls.HiddenField hidGridViewHeight;
    protected global::System.Web.UI.WebControls.HiddenField hidGridViewWidth;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSearch;
    protected global::System.Web.UI.HtmlControls.HtmlSelect ddlFilterCols;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtSearch;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl startrecord;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl endrecord;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl totalrecords;
    protected global::System.Web.UI.HtmlControls.HtmlAnchor lkReset;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvGridView;
    protected global::System.Web.UI.WebControls.GridView gv;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl tablenav;
    protected global::System.Web.UI.HtmlControls.HtmlInputSubmit btnFirst;
    protected global::System.Web.UI.HtmlControls.HtmlInputSubmit btnPrevious;
    protected global::System.Web.UI.HtmlControls.HtmlInputSubmit btnNext;
    protected global::System.Web.UI.HtmlControls.HtmlInputSubmit btnLast;
    protected global::System.Web.UI.HtmlControls.HtmlSelect pagedropdown;
    protected global::System.Web.UI.HtmlControls.HtmlSelect ddlPageSize;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl currentpage;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl totalpages;
  }
}

/*
 * Turns a record count and a page size into a page count, fills a page-number drop-down with 1 to
 * that count, enables the first/previous/next/last links to fit the selected page, and sends a
 * bound GridView or DataGrid back to its first page when the row count changes. The derived
 * control must copy its UI controls into the fields here before base OnInit runs; SetPager quietly
 * does nothing while any of them is null. The last page size and record count are kept in
 * ViewState, and IsReloadNeeded compares against them to set Reload. Reload or Reset then make
 * SetPager rebuild the page list and the link states.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Web.Misc;

namespace Lorrerex.Web.Controls
{
  public class BaseCustomPager : BaseControl
  {
    #region Protected Members

    /// <summary>
    /// Holds the event arguments most recently built by the derived control's page-size and link
    /// handlers.
    /// </summary>
    public CustomPageChangeArgs _args;

    #region UI Controls

    /// <summary>
    /// Page-size choices; while Reset is false and it has items, its selected value parsed as an
    /// integer is the page size.
    /// </summary>
    public DropDownList ddlPageSize;
    /// <summary>
    /// Items are the texts 1 to TotalPages, so the zero-based SelectedIndex is one less than the
    /// page number shown.
    /// </summary>
    public DropDownList ddlPageNumber;
    public LinkButton lnkFirstPage;
    public LinkButton lnkPreviousPage;
    public LinkButton lnkLastPage;
    public LinkButton lnkNextPage;
    public Label lblShowRecords;
    public Label valTotalRecord;
    public HtmlGenericControl spTotalRecord;
    public HtmlTableCell tdPreviousNext;


    #endregion

    #endregion

    #region Public Members

    #region CustomPager Attributes

    /// <summary>
    /// Chooses which page sizes FillDdlPageSize keeps; only 5, 10, 20, 25, 50 and 100 remove
    /// anything.
    /// </summary>
    public int MaxPageSize { get; set; }
    public int CurrentPageNumber { get; set; }
    /// <summary>
    /// Set by SetPager from the count and page size, or read back from lblShowRecords by the link
    /// handler; ReCreatePageNumber sizes the page list from it.
    /// </summary>
    public int TotalPages { get; set; }
    public int CurrentPageSize { get; set; }

    /// <summary>
    /// IsReloadNeeded sets this when the saved page size or record count differs, and an empty
    /// count sets it too; SetPager then rebuilds the page list and links.
    /// </summary>
    public bool Reload { get; set; }
    /// <summary>
    /// Marks a page-size change: PageSize uses the stored value, the page list goes back to page 1,
    /// and SetPager clears it after one call.
    /// </summary>
    public bool Reset { get; set; }
    /// <summary>
    /// When true and a count is given, SetPager shows the total-record span with that count.
    /// </summary>
    public bool ShowTotalRecord { get; set; }
    public bool ShowLinkButtons { get; set; }

    #endregion      

    #endregion

    #region Private/Protected Members
    /// <summary>
    /// Returned by the getter while Reset is true or the size drop-down has no items.
    /// </summary>
    private int _pageSize = 10;
    /// <summary>
    /// Set when PageSize is assigned before ddlPageSize is wired up, so OnInit can select the value
    /// later.
    /// </summary>
    private bool NeedToSetPageSize = false;

    #region Default Page Size 

    /// <summary>
    /// ViewState key for the saved page size that IsReloadNeeded compares with the drop-down.
    /// </summary>
    public const string DefaultPageSize = "DefaultPageSize";

    #endregion
    #region Total Record Count

    /// <summary>
    /// ViewState key for the record count of the last SetPager call, used to spot a changed row
    /// count across postbacks.
    /// </summary>
    public const string TotalRecordCount = "TotalRecordCount";

    #endregion
    #region Set Default Page Size
    /// <summary>
    /// value = 10;
    /// </summary>
    public const int PageSize10Index = 1;

    /// <summary>
    /// value = 20;
    /// </summary>
    public const int PageSize20Index = 2;

    /// <summary>
    /// value = 25;
    /// </summary>
    public const int PageSize25Index = 3;

    /// <summary>
    /// value = 50;
    /// </summary>
    public const int PageSize50Index = 4;

    /// <summary>
    /// value = 100;
    /// </summary>
    public const int PageSize100Index = 5;

    /// <summary>
    /// value = 500;
    /// </summary>
    public const int PageSize500Index = 6;
    #endregion

    #region Etc
    /// <summary>
    /// Using For Page size 
    /// </summary>
    public int PageSize
    {
      get
      {
        // The stored value wins while Reset is true; otherwise a selected "25" gives 25.
        if (Reset)
          return _pageSize;
        else if (ddlPageSize.Items.Count > 0)
          return int.Parse(ddlPageSize.SelectedValue.Trim());
        else
          return _pageSize;
      }
      set
      {
        _pageSize = value;
        // Before the derived OnInit has copied its controls into the base fields the drop-down is
        // null, so the selection is put off until OnInit.
        if (ddlPageSize == null)
        {
          NeedToSetPageSize = true;
        }
        else
        {
          // A value with no matching item leaves the selection as it is, while _pageSize still
          // takes the new value.
          if (ddlPageSize.Items.FindByValue(value.ToString()) != null)
            ddlPageSize.SelectedValue = value.ToString();
        }
      }
    }


    public int PageIndex
    {
      get
      {
        // Zero-based, so the page shown as 3 gives 2.
        return ddlPageNumber.SelectedIndex;
      }
    }
    #endregion

    #endregion

    protected override void OnInit(System.EventArgs e)
    {
      base.OnInit(e);      
      // Runs after the derived OnInit has filled the control fields, so a page size assigned
      // earlier can now be selected; the flag is cleared so this happens once.
      if (NeedToSetPageSize)
      {
        NeedToSetPageSize = false;
        if (ddlPageSize.Items.FindByValue(_pageSize.ToString()) != null)
          ddlPageSize.SelectedValue = _pageSize.ToString();
      }
    }
    /// <summary>
    /// to check if controls is null or not
    /// </summary>
    private bool IsControlExist()
    {
      // SetPager uses every one of these controls and returns without changes if any is missing.
      if (ddlPageSize == null || ddlPageNumber == null || lnkFirstPage == null || lnkPreviousPage == null || lnkLastPage == null || lnkNextPage == null || lblShowRecords == null || valTotalRecord == null || spTotalRecord == null || tdPreviousNext == null)
      {
        return false;
      }
      return true;
    }
    /// <summary>
    /// Total Records count.
    /// </summary>
    /// <param name="count">Total Records count</param>
    public void SetPager(int? count, DataGrid dg, GridView gv)
    {
      if (!IsControlExist())
        return;

      // Hidden and centred by default; only a known count with ShowTotalRecord on shows the total
      // and left-aligns the navigation cell.
      spTotalRecord.Visible = false;

      tdPreviousNext.Attributes.Add("align", "center");

      if (count.HasValue && ShowTotalRecord)
      {
        // Adding the align key again replaces the centre value set above.
        tdPreviousNext.Attributes.Add("align", "left");
        spTotalRecord.Visible = true;
        valTotalRecord.Text = count.Value.ToString(CultureInfo.InvariantCulture);
      }
      // A null or zero count goes to the else branch, which empties the pager.
      if (count.HasValue && count > 0)
      {
        //(IsReloadNeeded(count)) ==> To Check if need to reload page sizes or not 
        IsReloadNeeded(count);
        // After a page-size or count change, or on a page-size change, the drop-down's value is
        // written back so _pageSize and the drop-down agree.
        if (Reload || Reset)
        {
          try
          {
            PageSize = Convert.ToInt32(ddlPageSize.SelectedValue.Trim());
          }
          catch
          {
            PageSize = 0;
          }
        }
        int pagesize;
        pagesize = Convert.ToInt32(PageSize);

        int recordcount;
        recordcount = Convert.ToInt32(count);

        // Rounds up: 45 records at 10 per page leave 45 % 10 = 5, so 45 / 10 + 1 = 5 pages, while
        // 40 records give exactly 4.
        TotalPages = recordcount % pagesize == 0 ? recordcount / pagesize : (recordcount / pagesize) + 1;
        //set only default value for total records and page size
        if (this.ViewState[DefaultPageSize] == null)
        {
          ddlPageSize.SelectedIndex = ddlPageSize.Items.IndexOf(
            ddlPageSize.Items.FindByValue(pagesize.ToString(CultureInfo.InvariantCulture)));
          this.ViewState.Add(DefaultPageSize, pagesize);
        }
        // The grids get their rows only after SetPager, so SetPages finds none to count; a row count
        // other than the one saved starts again from the first page.
        if (this.ViewState[TotalRecordCount] != null && Convert.ToInt32(this.ViewState[TotalRecordCount]) != recordcount)
        {
          if (gv != null) gv.PageIndex = 0;
          if (dg != null) dg.CurrentPageIndex = 0;
        }
        // The count is stored after the comparison above, so SetGvCurrentPageIndex and
        // SetDgCurrentPageIndex read this new value as their reference.
        if (this.ViewState[TotalRecordCount] == null)
        {
          this.ViewState.Add(TotalRecordCount, recordcount);
        }
        else
        {
          this.ViewState[TotalRecordCount] = recordcount;
        }
        //Set Page in grid view and data grid 
        if (gv != null || dg != null)
          SetPages(gv, dg, pagesize);

      }
      else
      {
        // No rows: zero pages, an empty page list, both grids on their first page, and Reload
        // forced so the links below are all disabled.
        TotalPages = 0;
        ddlPageNumber.Items.Clear();
        if (dg != null)
          dg.CurrentPageIndex = 0;
        if (gv != null)
          gv.PageIndex = 0;
        Reload = true;
      }
      // The page list is rebuilt only when something changed, which keeps the user's selected page
      // on an ordinary postback.
      if (Reload || Reset)
      {
        ReCreatePageNumber();
        SetUnsetLinkButtons();
      }
      // Cleared after one use so later calls read the page size from the drop-down again.
      Reset = false;
      // The label carries the page count between postbacks; the derived handlers parse it back,
      // and Convert.ToInt32 accepts the padding spaces.
      lblShowRecords.Text = string.Format(" {0} ", TotalPages.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Count from data table
    /// </summary>
    public void SetPager(DataTable dt, DataGrid dg, GridView gv)
    {
      // A null table counts as zero rows, which empties the pager.
      SetPager((dt != null ? dt.Rows.Count : 0), dg, gv);
    }

    public void SetPager(DataTable dt)
    {
      SetPager(dt, null, null);
    }


    /// <summary>
    /// To Set GridView Paging
    /// </summary>
    /// <param name="gv">GridView</param>
    /// <param name="pageSize">Page Size</param>
    protected void SetPages(GridView gv, DataGrid dg, int pageSize)
    {
      // The GridView wins when both grids are passed; the else branch expects a non-null DataGrid.
      if (gv != null)
      {
        gv.PageSize = pageSize;
        SetGvCurrentPageIndex(gv);
        //if Only One Page Then set 1.
        if (TotalPages == 1)
          gv.PageIndex = 0;
      }
      else
      {
        dg.PageSize = pageSize;
        SetDgCurrentPageIndex(dg);
        //if Only One Page Then set 1.
        if (TotalPages == 1)
          dg.CurrentPageIndex = 0;
      }
    }

    /// <summary>
    /// Remove Default Values of page size as per we setup in control
    /// </summary>
    public void FillDdlPageSize()
    {
      // Items are removed from the highest index down so each constant still names its original
      // position; MaxPageSize 20, for example, removes positions 6, 5, 4 and 3 and keeps positions
      // 0 to 2. Any value not listed keeps every item.
      switch (MaxPageSize)
      {
        case 5: //remove all above 5
          ddlPageSize.Items.RemoveAt(PageSize500Index);
          ddlPageSize.Items.RemoveAt(PageSize100Index);
          ddlPageSize.Items.RemoveAt(PageSize50Index);
          ddlPageSize.Items.RemoveAt(PageSize25Index);
          ddlPageSize.Items.RemoveAt(PageSize20Index);
          ddlPageSize.Items.RemoveAt(PageSize10Index);
          break;
        case 10://remove all above 10
          ddlPageSize.Items.RemoveAt(PageSize500Index);
          ddlPageSize.Items.RemoveAt(PageSize100Index);
          ddlPageSize.Items.RemoveAt(PageSize50Index);
          ddlPageSize.Items.RemoveAt(PageSize25Index);
          ddlPageSize.Items.RemoveAt(PageSize20Index);
          break;
        case 20://remove all above 20
          ddlPageSize.Items.RemoveAt(PageSize500Index);
          ddlPageSize.Items.RemoveAt(PageSize100Index);
          ddlPageSize.Items.RemoveAt(PageSize50Index);
          ddlPageSize.Items.RemoveAt(PageSize25Index);
          break;
        case 25://remove all above 25
          ddlPageSize.Items.RemoveAt(PageSize500Index);
          ddlPageSize.Items.RemoveAt(PageSize100Index);
          ddlPageSize.Items.RemoveAt(PageSize50Index);
          break;
        case 50://remove all above 50
          ddlPageSize.Items.RemoveAt(PageSize500Index);
          ddlPageSize.Items.RemoveAt(PageSize100Index);
          break;
        case 100://remove all above 100
          ddlPageSize.Items.RemoveAt(PageSize500Index);
          break;
      }
    }
    /// <summary>
    /// Active Link buttons
    /// </summary>
    public void SetUnsetLinkButtons()
    {
      //to check if need to remove link buttons
      if (ddlPageNumber.Items.Count <= 1)
      {
        // With zero or one page there is nowhere to move, so all four links are off.
        lnkFirstPage.Enabled = false;
        lnkPreviousPage.Enabled = false;
        lnkLastPage.Enabled = false;
        lnkNextPage.Enabled = false;
      }
      //to check if current page index = 0
      else if (ddlPageNumber.SelectedIndex == 0)
      {
        // On the first page only the forward links work.
        lnkFirstPage.Enabled = false;
        lnkPreviousPage.Enabled = false;
        lnkLastPage.Enabled = true;
        lnkNextPage.Enabled = true;
      }
      //to check if current page = last page
      else if (ddlPageNumber.SelectedIndex == (ddlPageNumber.Items.Count - 1))
      {
        // On the last page, e.g. index 4 of 5 items, only the backward links work.
        lnkFirstPage.Enabled = true;
        lnkPreviousPage.Enabled = true;
        lnkLastPage.Enabled = false;
        lnkNextPage.Enabled = false;
      }
      //to check if more than one page or not
      else
      {
        lnkFirstPage.Enabled = true;
        lnkPreviousPage.Enabled = true;
        lnkLastPage.Enabled = true;
        lnkNextPage.Enabled = true;
      }
    }
    /// <summary>
    /// To Regenerate Page Numbers after performing any action
    /// </summary>
    public void ReCreatePageNumber()
    {
      if (ddlPageNumber != null)
      {
        // The list is rebuilt only when its length differs from TotalPages, so an unchanged page
        // count keeps the selection; TotalPages 3 gives items 1, 2, 3 with 1 selected.
        if (TotalPages != ddlPageNumber.Items.Count)
        {
          ddlPageNumber.Items.Clear();
          for (int i = 1; i <= TotalPages; i++)
            ddlPageNumber.Items.Add(i.ToString(CultureInfo.InvariantCulture));
          if (ddlPageNumber.Items.Count > 0)
            ddlPageNumber.Items[0].Selected = true;
        }
      }
      // A page-size change always returns to the first page, even when the page count stays the
      // same.
      if (Reset)
      {
        if (ddlPageNumber.Items.Count > 0)
          ddlPageNumber.SelectedIndex = 0;
      }
    }
    /// <summary>
    /// Check Reload Is Needed or Not
    /// True : ddlPageNumber = 0;
    /// PageSize = 10; etc
    /// </summary>
    /// <param name="count">true | false</param>
    public void IsReloadNeeded(int? count)
    {
      int x, y;
      // The saved page size is compared with the drop-down; a difference saves the new size and
      // sets Reload, and an unparsable value counts as 0.
      if (this.ViewState[DefaultPageSize] != null)
      {
        if (!string.IsNullOrEmpty(ddlPageSize.SelectedValue.Trim()))
        {
          try
          {
            x = int.Parse(this.ViewState[DefaultPageSize].ToString());
          }
          catch
          {
            x = 0;
          }
          try
          {
            y = int.Parse(ddlPageSize.SelectedValue.Trim());
          }
          catch
          {
            y = 0;
          }
          if (x != y)
          {
            this.ViewState[DefaultPageSize] = y;
            Reload = true;
          }
        }
      }
      // On the first call with rows the count is seeded with 0, so the check below sees a change:
      // a first count of 45 stores 45 and sets Reload.
      if (this.ViewState[TotalRecordCount] == null && count.HasValue && count > 0)
      {
        this.ViewState[TotalRecordCount] = 0;
        if (this.ViewState[DefaultPageSize] == null)
        {
          int ps = PageSize;
          ddlPageSize.SelectedIndex =
            ddlPageSize.Items.IndexOf(ddlPageSize.Items.FindByValue(ps.ToString(CultureInfo.InvariantCulture)));

          this.ViewState.Add(DefaultPageSize, ps);
        }
      }
      if (this.ViewState[TotalRecordCount] != null)
      {
        try
        {
          x = int.Parse(this.ViewState[TotalRecordCount].ToString());

        }
        catch
        {
          x = 0;
        }
        // The parsed stored count is compared with the nullable count; any difference stores the
        // new count and sets Reload.
        if (x != count)
        {
          this.ViewState[TotalRecordCount] = count;
          Reload = true;
        }
      }
    }

    /// <summary>
    /// Check Reload Is Needed or Not
    /// True : ddlPageNumber = 0;
    /// PageSize = 10; etc
    /// </summary>
    /// <param name="dt">data Table</param>
    public void IsReloadNeeded(DataTable dt)
    {
      IsReloadNeeded((dt != null ? dt.Rows.Count : 0));
    }

    /// <summary>
    /// Set Current page Index of Data Grid
    /// </summary>
    public void SetDgCurrentPageIndex(DataGrid dg)
    {
      int rc;
      try
      {
        // Reads the count SetPager stored just before the call; a missing value counts as 0.
        rc = int.Parse(this.ViewState[TotalRecordCount].ToString());
      }
      catch
      {
        rc = 0;
      }

      // Only DataTable and DataView sources are counted; any other or absent source counts as 0
      // rows, so a non-zero stored count sends the grid back to page 0.
      int nrc = 0;
      object objDg = dg.DataSource;
      if (objDg is DataTable)
        nrc = ((DataTable)dg.DataSource).Rows.Count;
      else if (objDg is DataView)
        nrc = ((DataView)dg.DataSource).Count;

      if (rc != nrc)
        dg.CurrentPageIndex = 0;
    }

    /// <summary>
    /// Set Current page Index of Grid View
    /// </summary>
    public void SetGvCurrentPageIndex(GridView gv)
    {
      int rc;
      try
      {
        rc = int.Parse(this.ViewState[TotalRecordCount].ToString());
      }
      catch
      {
        rc = 0;
      }
      int nrc = 0;
      object objGv = gv.DataSource;
      // An unset data source counts as matching the stored count, so here only Reload then resets
      // the page.
      if (objGv == null)
        nrc = rc;
      else
      {
        if (objGv is DataTable)
          nrc = ((DataTable)gv.DataSource).Rows.Count;
        else if (objGv is DataView)
          nrc = ((DataView)gv.DataSource).Count;
      }
      if (rc != nrc)
        gv.PageIndex = 0;

      if (Reload && objGv == null)
        gv.PageIndex = 0;
    }



  }
}

/*
 * Provides a pager user control for a DataGrid or GridView bound to a DataTable, and a templated
 * Calendar subclass that shows table data per day. The host calls SetPager with the full table. It
 * works out the page count, keeps the default page size and row count in view state, sets the
 * grid's page size and index, and fills the page-number dropdown. The size dropdown, the page
 * dropdown and the First/Previous/Next/Last links each build a CustomPageChangeArgs, raise
 * PageChanged, then refresh the dropdown, the page-count label and link visibility. DataCalendar
 * filters its DataTable or DataSet on DayField for each day, fills the day with ItemTemplate or
 * NoDataTemplate, and can hide weekends and days outside a date range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.ComponentModel;

using ClassControlUtil = Lorrerex.eSolution.Class.ControlUtil;
using ConvertUtil = Lorrerex.DataUtil.ConvertUtil;
using DateFormatType = Lorrerex.Web.Controls.DateFormatType;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.Controls
{
    public class CustomPager : System.Web.UI.UserControl
    {
        /// <summary>
        /// Plain fields like this one are not kept in view state, so on each postback they start at
        /// their defaults until something sets them during the request.
        /// </summary>
        private int _currentPageNumber;
        private int _totalPages;
        private int _currentPageSize;
        /// <summary>
        /// Used when SetPager finds no reason to reload; Page_Load and SetPager replace it with the
        /// size dropdown's value when Reload is set.
        /// </summary>
        private int _PageSize = 20; //default

        /// <summary>
        /// Once set to true, nothing in this class sets it back to false during the request.
        /// </summary>
        private bool bReload;
        /// <summary>
        /// View-state key for the page size in effect when SetPager first ran; IsReloadNeeded
        /// compares the size dropdown against it.
        /// </summary>
        public const string sDefaultPageSize = "sDefaultPageSize";
        /// <summary>
        /// View-state key for the row count from the last SetPager call; IsReloadNeeded and the
        /// index reset methods compare against it.
        /// </summary>
        public const string sTotalRecordCount = "sTotalRecordCount";
        CustomPageChangeArgs args; // Decals args

        protected DropDownList ddlPageNumber;
        protected Label lblShowRecords;
        protected LinkButton lnkFirstPage;
        protected LinkButton lnkPreviousPage;
        protected LinkButton lnkNextPage;
        protected LinkButton lnkLastPage;
        protected DropDownList ddlPageSize;

        //declare event of type delegate
        public event CustomDelegateClass.PageChangedEventHandler PageChanged;

        //Properties
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
        public int CurrentPageNumber
        {
            get { return _currentPageNumber; }
            set { _currentPageNumber = value; }
        }
        public int TotalPages
        {
            get { return _totalPages; }
            set { _totalPages = value; }
        }
        public int CurrentPageSize
        {
            get { return _currentPageSize; }
            set { _currentPageSize = value; }
        }
        public bool Reload
        {
            get { return bReload; }
            set { bReload = value; }
        }

        /// <summary>
        /// Bind Data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on the first request, on a postback whose page list is empty, or whenever
            // Reload is already set; otherwise the dropdown items and link styles are left as they
            // came back from the previous request.
            if (!(Page.IsPostBack && ddlPageNumber.Items.Count >= 1) || Reload)
            {
                if (Reload)
                    PageSize = ConvertUtil.ConvertObjToInt(ddlPageSize.SelectedValue.Trim());

                ReCreatePageNumber();
                // The label holds the page count padded with spaces, for example " 3 ". The
                // handlers read it back with Convert.ToInt32, which accepts surrounding
                // whitespace, so the label is how the count reaches the next postback.
                lblShowRecords.Text = string.Format(" {0} ", TotalPages.ToString());
                SetUnsetLinkButtons(); // Check LinkButtons should be disable or visible on First page
            }
        }

        //------------------- Event Fired on Selecting Page Number/PageSize --------

        /// <summary>
        ///  Method to Call the Default Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            // Raises PageChanged with this control as sender, and does nothing when no handler is
            // attached.
            PageChanged?.Invoke(this, e);
        }

        /// <summary>
        ///  when the user changes the no. of rows by selecting different pagesize
        ///  from dropdown list then this method will call
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            args = new CustomPageChangeArgs();                       // object of Event Handlers Pagearguments Class

            args.CurrentPageSize = Convert.ToInt32(ddlPageSize.SelectedItem.Value);
            // Page 0 stands for the first page; SetUnsetLinkButtons treats any number up to 1 as
            // the first page.
            args.CurrentPageNumber = 0;
            // Taken from the label because TotalPages is not kept between requests.
            args.TotalPages = Convert.ToInt32(lblShowRecords.Text);             // Value that should be set in lblShowRecords

            CurrentPageNumber = args.CurrentPageNumber;
            // The handler is expected to rebind the grid, for instance by calling SetPager. The
            // dropdown rebuild below reads TotalPages afterwards, so it sees any value set during
            // the event.
            Pager_PageChanged(this, args);                          // Fire the Pagechanged Event

            ddlPageNumber.Items.Clear();
            // Unless TotalPages was set earlier in this request, it is 0 here and the page list
            // stays empty.
            for (int i = 1; i <= TotalPages; i++)
                ddlPageNumber.Items.Add(i.ToString());

            if (ddlPageNumber.Items.Count > 0)
                ddlPageNumber.Items[0].Selected = true;

            lblShowRecords.Text = string.Format(" {0} ", TotalPages.ToString());
            SetUnsetLinkButtons();                  // Set the Link Visible: Enable / Disable
        }

        /// <summary>
        /// When User changes the Page No. in Dropdown of CustPager Control
        /// Called to Page changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPageNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            CustomPageChangeArgs args = new CustomPageChangeArgs();                       // object of Event Handlers Pagearguments Class

            args.CurrentPageSize = Convert.ToInt32(ddlPageSize.SelectedItem.Value);      // set new page size

            // Items are added with the same string as text and value, so Text gives the page
            // number, for example "4" becomes 4.
            args.CurrentPageNumber = Convert.ToInt32(ddlPageNumber.SelectedItem.Text);

            args.TotalPages = Convert.ToInt32(lblShowRecords.Text);            // Value that should be set in lblShowRecords

            CurrentPageNumber = args.CurrentPageNumber;
            Pager_PageChanged(this, args);                          // Fire the Pagechanged Event
            // Uses the count parsed from the label before the event, not the TotalPages property.
            lblShowRecords.Text = string.Format(" {0} ", args.TotalPages.ToString());
            SetUnsetLinkButtons();                                  //Set the Link Visible: Enable / Disable
        }

        /// <summary>
        ///  Method to Set / Unset the Link Button
        /// </summary>
        private void SetUnsetLinkButtons()
        {
            // With 0 or 1 pages all four links are hidden. Otherwise the current page decides. For
            // example, with 5 pages, page 0 or 1 shows only Next and Last, page 5 shows only First
            // and Previous, and page 3 shows all four.
            if (TotalPages <= 1)
            {
                lnkFirstPage.Style[HtmlTextWriterStyle.Display] = "none";
                lnkPreviousPage.Style[HtmlTextWriterStyle.Display] = "none";
                lnkLastPage.Style[HtmlTextWriterStyle.Display] = "none";
                lnkNextPage.Style[HtmlTextWriterStyle.Display] = "none";
            }
            else if (CurrentPageNumber <= 1)
            {
                lnkFirstPage.Style[HtmlTextWriterStyle.Display] = "none";
                lnkPreviousPage.Style[HtmlTextWriterStyle.Display] = "none";
                lnkLastPage.Style[HtmlTextWriterStyle.Display] = "inline";
                lnkNextPage.Style[HtmlTextWriterStyle.Display] = "inline";
            }
            else if (CurrentPageNumber >= TotalPages)
            {
                lnkFirstPage.Style[HtmlTextWriterStyle.Display] = "inline";
                lnkPreviousPage.Style[HtmlTextWriterStyle.Display] = "inline";
                lnkLastPage.Style[HtmlTextWriterStyle.Display] = "none";
                lnkNextPage.Style[HtmlTextWriterStyle.Display] = "none";
            }
            else
            {
                lnkFirstPage.Style[HtmlTextWriterStyle.Display] = "inline";
                lnkPreviousPage.Style[HtmlTextWriterStyle.Display] = "inline";
                lnkLastPage.Style[HtmlTextWriterStyle.Display] = "inline";
                lnkNextPage.Style[HtmlTextWriterStyle.Display] = "inline";
            }
        }

        /// <summary>
        /// User Press on First / Next/Prev / Last Page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lnkGOFPage_Click(object sender, EventArgs e)
        {
            //Decals PageArguments class object
            args = new CustomPageChangeArgs();
            // An empty label gives 0 pages; " 3 " gives 3.
            TotalPages = String.IsNullOrEmpty(lblShowRecords.Text) ? 0 : Convert.ToInt32(lblShowRecords.Text);

            // The branch is chosen by the ID of the clicked link, so all four links share this
            // handler and their IDs must match these strings.
            switch (((LinkButton)sender).ID)
            {
                case "lnkFirstPage":
                    // Page 0 is what the size handler also uses for the first page.
                    args.CurrentPageNumber = 0;
                    break;
                case "lnkPreviousPage":
                    // From selected page 3 this gives 2; from page 1 it gives 0, which still
                    // counts as the first page.
                    args.CurrentPageNumber = Convert.ToInt32(ddlPageNumber.SelectedValue) - 1;
                    break;
                case "lnkNextPage":
                    //check any residual record is there to fill in page
                    if (Convert.ToInt32(lblShowRecords.Text) > TotalPages)
                        args.CurrentPageNumber = Convert.ToInt32(ddlPageNumber.SelectedValue);
                    else
                        args.CurrentPageNumber = Convert.ToInt32(ddlPageNumber.SelectedValue) + 1;
                    break;
                case "lnkLastPage":
                    // The last page is the number of dropdown items, for example 5 items gives
                    // page 5.
                    args.CurrentPageNumber = ddlPageNumber.Items.Count;
                    break;
            }

            // The number is passed as text; for the first page that text is "0", which no item
            // carries because items start at 1.
            ClassControlUtil.SelectByValue(ddlPageNumber, args.CurrentPageNumber.ToString());
            CurrentPageNumber = args.CurrentPageNumber;

            // The page size is read from the dropdown and passed on in the event, separately from
            // the PageSize property.
            args.CurrentPageSize = Convert.ToInt32(ddlPageSize.SelectedItem.Value);      // set new page size

            //fire paging event
            Pager_PageChanged(this, args);

            // Rewrites the label in the padded form the handlers parse.
            lblShowRecords.Text = string.Format(" {0} ", TotalPages.ToString());
            SetUnsetLinkButtons();                          //Set the Link Visible: Enable / Disable
        }

        /// <summary>
        /// Create and Bind Page Dropdown with numbers
        /// </summary>
        public void ReCreatePageNumber()
        {
            // The list is rebuilt only when its size differs from TotalPages. With 4 pages and 4
            // items it is left alone, so the current selection survives. On a rebuild the
            // selection returns to page 1.
            if (TotalPages != ddlPageNumber.Items.Count)
            {
                ddlPageNumber.Items.Clear();
                for (int i = 1; i <= TotalPages; i++)
                    ddlPageNumber.Items.Add(i.ToString());

                if (ddlPageNumber.Items.Count > 0)
                    ddlPageNumber.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// Call All others related to set pager
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dg"></param>
        public void SetPager(DataTable dt, DataGrid dg, GridView gv)
        {
            // An empty or null table takes the else branch, which resets paging to nothing.
            if (dt != null && dt.Rows.Count > 0)
            {
                // May set Reload when the chosen page size or the row count differ from those
                // stored in view state.
                IsReloadNeeded(dt);
                if (Reload)
                {
                    PageSize = ConvertUtil.ConvertObjToInt(ddlPageSize.SelectedValue.Trim());
                }

                int iPageSize = PageSize;
                int iCount = dt.Rows.Count;
                // Rounds the page count up. With 45 rows and size 20, the remainder is 5, so 45/20
                // + 1 = 3 pages; with 40 rows it is exactly 2. A page size of 0 makes the modulo
                // throw DivideByZeroException.
                TotalPages = (iCount % iPageSize == 0 ? iCount / iPageSize : iCount / iPageSize + 1);
                // Only the first call selects the page size in the dropdown and records it as the
                // default. Later calls keep that default for IsReloadNeeded to compare against.
                if (ViewState[sDefaultPageSize] == null)
                {
                    ClassControlUtil.SelectByValue(ddlPageSize, iPageSize.ToString());
                    ViewState.Add(sDefaultPageSize, iPageSize);
                }
                // The row count is stored before SetPages runs, so the index reset methods compare
                // the grid's data source with this table's row count.
                if (ViewState[sTotalRecordCount] == null)
                {
                    ViewState.Add(sTotalRecordCount, iCount);
                }
                else
                {
                    ViewState[sTotalRecordCount] = iCount;
                }

                // The argument order here is gv then dg, while SetPager takes dg then gv.
                SetPages(gv, dg, iPageSize);
            }
            else
            {
                // With no rows both grids go back to page 0 and Reload forces the dropdown and
                // links to be refreshed below.
                TotalPages = 0;
                ddlPageNumber.Items.Clear();
                if (dg != null)
                    dg.CurrentPageIndex = 0;

                if (gv != null)
                    gv.PageIndex = 0;
                Reload = true;
            }

            // The page list and link styles are refreshed only on reload; otherwise the label
            // alone is updated.
            if (Reload)
            {
                ReCreatePageNumber();
                SetUnsetLinkButtons();
            }
            lblShowRecords.Text = string.Format(" {0} ", TotalPages.ToString());
        }

        #region Common Methods
        /// <summary>
        /// Set Current Size and makes PageIndex = 0 if it differs
        /// </summary>
        /// <param name="dg"></param>
        /// <param name="iPageSize"></param>
        protected void SetPages(GridView gv, DataGrid dg, int iPageSize)
        {
            // The GridView takes priority when both grids are passed. When gv is null, dg must be
            // non-null or the DataGrid branch throws NullReferenceException.
            if (gv != null)
            {
                gv.PageSize = iPageSize;
                SetGvCurrentPageIndex(gv);
                // A single page forces index 0 even when the row counts matched.
                if (TotalPages == 1)
                    gv.PageIndex = 0;
            }
            else
            {
                dg.PageSize = iPageSize;
                SetDgCurrentPageIndex(dg);
                if (TotalPages == 1)
                    dg.CurrentPageIndex = 0;
            }
        }

        /// <summary>
        /// Reload
        /// </summary>
        /// <param name="dt"></param>
        public void IsReloadNeeded(DataTable dt)
        {
            // The stored default size is compared only when the dropdown has a non-blank
            // selection.
            if (ViewState[sDefaultPageSize] != null)
            {
                if (!string.IsNullOrEmpty(ddlPageSize.SelectedValue.Trim()))
                {
                    int iDefaultPageSize = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ViewState[sDefaultPageSize]);
                    int iSelectedPageSize = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ddlPageSize.SelectedValue.Trim());
                    if (iDefaultPageSize != iSelectedPageSize)
                    {
                        Reload = true;
                    }
                }
            }

            // Any change in row count since the last stored value also forces a reload, for
            // example 40 stored and 41 now.
            if (ViewState[sTotalRecordCount] != null)
            {
                int iTotalRecordCount = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ViewState[sTotalRecordCount]);
                if (iTotalRecordCount != dt.Rows.Count)
                {
                    Reload = true;
                }
            }
        }

        /// <summary>
        /// Datagrid
        /// </summary>
        /// <param name="dg"></param>
        public void SetDgCurrentPageIndex(DataGrid dg)
        {
            // For a DataGrid, a null data source or one that is neither DataTable nor DataView
            // counts as 0 rows, so the index resets whenever the stored count is nonzero.
            int iRow = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ViewState[sTotalRecordCount]);
            int iCurRow = 0;
            object o = dg.DataSource;

            if (o is DataTable)
                iCurRow = ((DataTable)dg.DataSource).Rows.Count;
            else if (o is DataView)
                iCurRow = ((DataView)dg.DataSource).Count;

            // The index goes back to 0 whenever the grid's data source row count differs from the
            // stored count.
            if (iRow != iCurRow)
                dg.CurrentPageIndex = 0;
        }

        /// <summary>
        /// Gridview
        /// </summary>
        /// <param name="gv"></param>
        public void SetGvCurrentPageIndex(GridView gv)
        {
            int iRow = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(ViewState[sTotalRecordCount]);
            int iCurRow = 0;

            object o = gv.DataSource;

            // Unlike the DataGrid version, a null data source counts as matching, so the GridView
            // keeps its page index.
            if (o == null)
                iCurRow = iRow;
            else
            {
                if (o is DataTable)
                    iCurRow = ((DataTable)gv.DataSource).Rows.Count;
                else if (o is DataView)
                    iCurRow = ((DataView)gv.DataSource).Count;
            }

            // A data source of any other type counts as 0 rows and resets the index when the
            // stored count is nonzero.
            if (iRow != iCurRow)
                gv.PageIndex = 0;
        }

        #endregion
    }

    /// <summary>
    /// Creating delegates and define the signature of the method
    /// </summary>
    public class CustomDelegateClass
    {
        /// <summary>
        /// Handlers receive the pager as sender and the page number, size and count in the
        /// arguments.
        /// </summary>
        public delegate void PageChangedEventHandler(object sender, CustomPageChangeArgs e);
    }

    /// <summary>
    /// Properties to inherit in the CustomPageChangeArgs class
    /// </summary>
    public class CustomPageChangeArgs : EventArgs
    {
        //private backup variables
        private int _currentPageNumber;
        private int _totalPages;
        private int _currentPageSize;

        //Public Properties..
        public int CurrentPageNumber
        {
            get { return _currentPageNumber; }
            set { _currentPageNumber = value; }
        }
        public int TotalPages
        {
            get { return _totalPages; }
            set { _totalPages = value; }
        }
        public int CurrentPageSize
        {
            get { return _currentPageSize; }
            set { _currentPageSize = value; }
        }
    }

    /// <summary>
    /// Exposes an ArrayList of table cells as a read-only collection; it keeps the list it was
    /// given, so later changes to that list show through.
    /// </summary>
    public class CalendarCellCollection : ICollection
    {
        private ArrayList _cells;

        public CalendarCellCollection(ArrayList cells)
        {
            _cells = cells;
        }
        public TableCell this[int index]
        {
            // Items that are not TableCell objects throw InvalidCastException when read through
            // this indexer.
            get { return (TableCell)_cells[index]; }
        }
        public IEnumerator GetEnumerator()
        {
            return _cells.GetEnumerator();
        }
        public int Count { get { return _cells.Count; } }
        public void CopyTo(Array array, int index) { _cells.CopyTo(array, index); }
        public bool IsSynchronized { get { return _cells.IsSynchronized; } }
        public object SyncRoot { get { return _cells.SyncRoot; } }
    }

    /// <summary>
    /// Binds a Calendar to a DataTable or DataSet, fills each day with a template built from that
    /// day's rows, and keeps a separate list of DataCalendarItem objects through IList.
    /// </summary>
    [Description("subclass of the ASP.NET Calendar control for displaying data from a DataTable with support for templates")]
    [ToolboxData("<{0}:DataCalendar runat=server></{0}:DataCalendar>")]
    [ParseChildren(true)]
    public class DataCalendar : Calendar, INamingContainer, IList<DataCalendarItem>
    {
        /// <summary>
        /// Rebuilt at the start of every Render from DataSource and read by OnDayRender for each
        /// day.
        /// </summary>
        private DataSet dsSource;
        private bool isShowWeekend = true;
        private bool isOtherMonthShow = true;
        // procedural style members

        private TableItemStyle itemStyle;
        private TableItemStyle dayWithDataStyle;
        private ITemplate itemTemplate;
        private ITemplate noDataTemplate;
        private object oDataSource;
        private string sDataMember;
        private string sDayField;
        private DateFormatType dateFormat;
        private TableItemStyle dateTextStyle;
        private DateTime dtRangeEnd;
        private DateTime dtRangeStart;

        /// <summary>
        /// Days between RangeEndDate and the end of its week; set by the RangeEndDate setter and
        /// used by OnDayRender to keep those cells visible but empty.
        /// </summary>
        private int iAdjustedWeekEndDays;
        /// <summary>
        /// Zero or negative count of days back from RangeStartDate to the start of its week, used
        /// the same way.
        /// </summary>
        private int iAdjustedWeekStartDays;

        /// <summary>
        /// Backs the IList members only; rendering does not read it.
        /// </summary>
        List<DataCalendarItem> list = new List<DataCalendarItem>();

        /// <summary>
        /// Handlers are kept in the control's Events list under a static key, so the event costs
        /// nothing until a handler is attached.
        /// </summary>
        [Description("")]
        [Category("Event")]
        public event GridViewRowEventHandler ItemDataBound
        {
            add { Events.AddHandler(EventRowDataBound, value); }
            remove { Events.RemoveHandler(EventRowDataBound, value); }
        }

        static readonly object EventRowDataBound = new object();
        /// <summary>
        /// This nested delegate type is the one the event uses, not the GridView delegate of the
        /// same name.
        /// </summary>
        public delegate void GridViewRowEventHandler(object sender, GridViewRowEventArgs e);
        protected virtual void OnItemDataBound(TableCell cell, GridViewRowEventArgs e)
        {
            // OnDayRender calls this once per day with the day's cell as sender and null event
            // arguments.
            GridViewRowEventHandler handler = (GridViewRowEventHandler)Events[EventRowDataBound];
            if (handler != null)
            {
                handler(cell, e);
            }
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
        }

        public DataCalendar()
        {
            this.isShowWeekend = true;
            this.iAdjustedWeekStartDays = 0;
            this.iAdjustedWeekEndDays = 0;
            this.dtRangeStart = DateTime.MinValue;
            this.dtRangeEnd = DateTime.MinValue;
            this.dateFormat = DateFormatType.Default;

            // Days cannot be selected by default.
            SelectionMode = CalendarSelectionMode.None;
            ShowGridLines = true;
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle ItemStyle
        {
            get { return itemStyle; }
            set { itemStyle = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle DayWithDataStyle
        {
            get { return dayWithDataStyle; }
            set { dayWithDataStyle = value; }
        }

        [TemplateContainer(typeof(DataCalendarItem))]
        [TemplateInstance(TemplateInstance.Single)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { itemTemplate = value; }
        }

        [TemplateContainer(typeof(DataCalendarItem))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        public ITemplate NoDataTemplate
        {
            get { return noDataTemplate; }
            set { noDataTemplate = value; }
        }

        public object DataSource
        {
            get { return oDataSource; }
            set
            {
                // Null is also rejected, because it is neither a DataTable nor a DataSet.
                if (value is System.Data.DataTable || value is System.Data.DataSet)
                    oDataSource = value;
                else
                    throw new Exception("The DataSource property of the DataCalendar control must be a DataTable or DataSet object");
            }
        }

        public string DataMember
        {
            get { return sDataMember; }
            set { sDataMember = value; }
        }

        public string DayField
        {
            get { return sDayField; }
            set { sDayField = value; }
        }

        public bool ShowWeekend
        {
            get { return isShowWeekend; }
            set { isShowWeekend = value; }
        }

        [Browsable(true)]
        public DateFormatType DateFormat
        {
            get { return dateFormat; }
            set { dateFormat = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle DateTextStyle
        {
            get { return dateTextStyle; }
            set { dateTextStyle = value; }
        }

        [Browsable(true)]
        public DateTime RangeEndDate
        {
            get { return dtRangeEnd; }
            set
            {
                // The setter reads ShowWeekend and FirstDayOfWeek, so those must be set first.
                // With weekends hidden, a Saturday or Sunday end date is stored without touching
                // the week-end padding.
                if (ShowWeekend == false && 
                    (value.DayOfWeek == DayOfWeek.Saturday || value.DayOfWeek == DayOfWeek.Sunday))
                {
                    this.dtRangeEnd = value;
                }
                else
                {
                    DayOfWeek d = LastDayOfWeek;
                    DayOfWeek d1 = value.DayOfWeek;
                    if (d != d1)
                    {
                        int i = 0;
                        // Counts days forward to the last day of the week. For example, with
                        // Sunday as first day the last is Saturday, and a Wednesday end date gives
                        // 3.
                        for (; d != d1; d1 = value.AddDays((double)i).DayOfWeek)
                        {
                            i++;
                            if (value.AddDays((double)i).DayOfWeek == d)
                                break;
                        }
                        // When the end date already falls on the last day of the week, this is
                        // skipped and the earlier value remains.
                        this.iAdjustedWeekEndDays = i;
                    }
                    this.dtRangeEnd = value;
                }
            }
        }

        [Browsable(true)]
        public DateTime RangeStartDate
        {
            get { return this.dtRangeStart; }
            set
            {
                if (this.ShowWeekend == false &&
                    (value.DayOfWeek == DayOfWeek.Saturday || value.DayOfWeek == DayOfWeek.Sunday))
                {
                    this.dtRangeStart = value;
                }
                else
                {
                    // This cast relies on FirstDayOfWeek Sunday..Saturday having the same numbers
                    // as DayOfWeek. Default is taken as Sunday, as in LastDayOfWeek.
                    DayOfWeek d = FirstDayOfWeek == FirstDayOfWeek.Default ? DayOfWeek.Sunday : (DayOfWeek)FirstDayOfWeek;
                    DayOfWeek d1 = value.DayOfWeek;
                    if (d != d1)
                    {
                        // Counts back to the first day of the week. For example, with a Sunday
                        // start a Wednesday start date gives -3, and a Monday gives -1.
                        int i = -1;
                        for (; d != d1; d1 = value.AddDays((double)i).DayOfWeek)
                        {
                            if (value.AddDays((double)i).DayOfWeek == d)
                                break;
                            i--;
                        }
                        // As with the end date, a start date already on the first day leaves the
                        // earlier value in place.
                        this.iAdjustedWeekStartDays = i;
                    }
                    this.dtRangeStart = value;
                }
            }
        }

        public bool OtherMonthShow 
        { 
            get { return this.isOtherMonthShow;} 
            set { this.isOtherMonthShow = value;} 
        }

        protected override void OnDayRender(TableCell cell, CalendarDay day)
        {
            // DateFormat values not listed below leave the label text empty.
            string date = String.Empty;
            if (DateFormat == DateFormatType.ddMMyyyy)
                date = day.Date.ToString("dd/MM/yyyy");
            else if (DateFormat == DateFormatType.yyyyMMdd)
                date = day.Date.ToString("yyyy-MM-dd");
            else if (DateFormat == DateFormatType.ddMMMyy)
                date = day.Date.ToString("dd MMM yy");
            else if (DateFormat == DateFormatType.Default)
                date = day.Date.ToString("dd");

            // Replaces whatever the cell already holds with a label carrying the formatted date,
            // for example "05" under the Default format.
            cell.Controls.Clear();
            Label l = new Label();
            l.Text = date;
            if (dateTextStyle != null)
            {
                l.ApplyStyle(DateTextStyle);
            }
            cell.Controls.Add(l);

            bool isOut = false;

            // A day counts as out only when other-month days are turned off and the day belongs to
            // a neighbouring month.
            if (!OtherMonthShow)
            {
                // Days outside the displayed month are treated as other-month days.
                if (day.IsOtherMonth)
                    isOut = true;
            }

            bool bFilter = true;
            // Range filtering applies only when both bounds are set. A day before the start or
            // after the end is treated like a day with no data source.
            if (RangeStartDate != DateTime.MinValue && RangeEndDate != DateTime.MinValue)
            {
                if (day.Date < RangeStartDate || day.Date > RangeEndDate)
                    bFilter = false;
            }

            // Both conditions must hold: the day is within range, and Render has built dsSource,
            // which needs DataSource and DayField.
            if (bFilter && dsSource != null)
            {
                bool isFind = false;
                DataSet ds = new DataSet(); 
                for(int i =0;i<dsSource.Tables.Count; i++)
                {
                    DataView dataView = new DataView(dsSource.Tables[i]);
                    // Matches rows whose DayField falls from midnight of this day up to midnight
                    // of the next. For example, a day of 2 March gives DayField >= #yyyy-MM-dd of
                    // 2 March# and DayField < #yyyy-MM-dd of 3 March#, so times within the day
                    // still match.
                    dataView.RowFilter = string.Format("{0} >= #{1}# and {0} < #{2}#", DayField, day.Date.ToString("yyyy-MM-dd"), day.Date.AddDays(1).ToString("yyyy-MM-dd"));
                    DataTable dataTable = dataView.ToTable();
                    // Only rows in the first table decide whether the day has data. Later tables
                    // are copied along for the template.
                    if (i == 0)
                    {
                        if(dataTable.Rows.Count>0)
                            isFind = true;
                    }
                    ds.Tables.Add(dataTable);
                }

                // The relation is rebuilt only when exactly two tables exist and the source has at
                // least one relation. It matches columns by name on the filtered copies and
                // creates no constraints, so child rows whose parent was filtered out do not fail.
                if (ds.Tables.Count == 2)
                {
                    if (dsSource.Relations.Count > 0)
                    {
                        DataColumn[] parentColumns = dsSource.Relations[0].ParentColumns;
                        DataColumn[] childColumns = dsSource.Relations[0].ChildColumns;
                        DataColumn[] parentColumns1 = new DataColumn[parentColumns.Length];
                        for (int j = 0; j < parentColumns.Length; j++)
                        {
                            parentColumns1[j] = ds.Tables[0].Columns[parentColumns[j].ColumnName];
                        }
                        DataColumn[] childColumns1 = new DataColumn[childColumns.Length];
                        for (int j = 0; j < childColumns.Length; j++)
                        {
                            childColumns1[j] = ds.Tables[1].Columns[childColumns[j].ColumnName];
                        }
                        DataRelation rel = new DataRelation(dsSource.Relations[0].RelationName, parentColumns1, childColumns1, false);
                        ds.Relations.Add(rel);
                    }
                }
                if (itemStyle != null)
                    cell.ApplyStyle(ItemStyle);

                // ItemStyle goes on every in-range day, and DayWithDataStyle is added on top for
                // days with rows in the first table.
                if (isFind)
                {
                    if (DayWithDataStyle != null) cell.ApplyStyle(DayWithDataStyle);
                    // A day with data but outside the displayed month gets NoDataTemplate with no
                    // data instead of ItemTemplate.
                    if (ItemTemplate != null)
                    {
                        if (!isOut)
                            SetupCalendarItem(cell, ds, ItemTemplate, day.Date);
                        else
                            SetupCalendarItem(cell, null, NoDataTemplate, day.Date);
                    }
                    else if (NoDataTemplate != null) // if the itemTemplate is null do we show the noDataTemplate?
                    {
                        SetupCalendarItem(cell, null, NoDataTemplate, day.Date);
                    }
                }
                else
                {
                    // For a day without data, nothing is added unless NoDataTemplate is set. Then
                    // the day gets NoDataTemplate with a null DataSet.
                    if (NoDataTemplate != null)
                    {
                        if (!isOut)
                            SetupCalendarItem(cell, null, NoDataTemplate, day.Date);
                        else
                            SetupCalendarItem(cell, null, NoDataTemplate, day.Date);
                    }
                }
            }
            else
            {
                // Days filtered out are hidden, except those in the week padding before
                // RangeStartDate or after RangeEndDate, which stay as empty cells so the first and
                // last weeks stay complete. With no DataSource, every day outside that padding is
                // hidden.
                bool b = false;
                if (iAdjustedWeekStartDays != 0)
                {
                    DateTime f = RangeStartDate.AddDays((double)iAdjustedWeekStartDays);
                    if (day.Date >= f && day.Date < RangeStartDate)
                    {
                        b = true;
                    }
                }
                if (iAdjustedWeekEndDays != 0)
                {
                    DateTime t = RangeEndDate.AddDays((double)iAdjustedWeekEndDays);
                    if (day.Date > RangeEndDate && day.Date <= t)
                    {
                        b = true;
                    }
                }
                if (b)
                {
                    cell.Controls.Clear();
                }
                else
                {
                    cell.Controls.Clear();
                    cell.Visible = false;
                }
            }

            // With weekends hidden, weekend cells are removed and each weekday cell gets 20% width
            // so five columns fill the row. This runs after the data branch, so it overrides
            // anything the cell received there.
            if (!ShowWeekend)
            {
                if (day.IsWeekend)
                {
                    cell.Controls.Clear();
                    cell.Visible = false;
                }
                else
                {
                    cell.Style.Add("width", "20%");
                }
            }
            // ItemDataBound fires for every rendered day, including hidden ones, before the base
            // DayRender event.
            this.OnItemDataBound(cell, null);
            base.OnDayRender(cell, day);
        }

        /// <summary>
        /// A null template adds nothing. Otherwise a new item wraps the day's DataSet (null for
        /// no-data days), carries the date as a short date string, is data-bound and appended to
        /// the cell.
        /// </summary>
        private void SetupCalendarItem(TableCell cell, DataSet ds, ITemplate t, DateTime dayDate)
        {
            if (t == null)
                return;
            DataCalendarItem calItem = new DataCalendarItem(ds);
            calItem.Date = dayDate.ToShortDateString();
            t.InstantiateIn(calItem);
            calItem.DataBind();
            cell.Controls.Add(calItem);
        }

        protected override void Render(HtmlTextWriter output)
        {
            // Cleared on each render so the day filtering always works on the current DataSource.
            dsSource = null;
            if (DataSource != null && dsSource == null && DayField !=null)
            {
                // A DataTable is copied into a new DataSet; a DataSet is used directly, so its own
                // relations are available for the two-table case.
                if (DataSource is System.Data.DataTable)
                {
                    DataSet ds = new DataSet();
                    ds.Tables.Add((DataSource as System.Data.DataTable).Copy());
                    dsSource = ds;
                }
                if (DataSource is DataSet)
                {
                    dsSource = (DataSet)DataSource;
                }
                if (dsSource == null)
                    throw new Exception("Error finding the DataSource.  Please check  the DataSource and DataMember properties.");
            }

            // The base calendar is rendered into a string first so its header markup can be edited
            // before output.
            System.IO.StringWriter sw = new System.IO.StringWriter();
            HtmlTextWriter w = new HtmlTextWriter(sw);
            base.Render(w);
            string sText = sw.ToString();
            if (!ShowWeekend)
            {
                // Header names come from fixed English strings, so only headers whose text equals
                // them are matched.
                String sDay = GetWeeekDayName(this.DayNameFormat, "Saturday");
                System.Text.RegularExpressions.Regex regexHtml
                = new System.Text.RegularExpressions.Regex("<th[^>]*>" + sDay + "</th>",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.Match m = regexHtml.Match(sText);
                if (m.Success)
                {
                    // Replace removes every occurrence of the matched header markup, not only the
                    // match found.
                    sText = sText.Replace(m.Value, "");                    
                }
                String sDay1 = GetWeeekDayName(this.DayNameFormat, "Sunday");
                m = new System.Text.RegularExpressions.Regex("<th[^>]*>" + sDay1 + "</th>",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase).Match(sText);
                if (m.Success)
                {
                    sText = sText.Replace(m.Value, "");
                }
                // Drops the base 14% column width and makes the title row span five columns
                // instead of seven.
                sText = sText.Replace("width:14%;", "").Replace("colspan=\"7\"","colspan=\"5\"");
            }

            output.Write(sText);
        }
       
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        public DayOfWeek LastDayOfWeek
        {
            get
            {
                // Returns the day before FirstDayOfWeek; Sunday and Default both map to Saturday.
                switch (this.FirstDayOfWeek)
                {
                    case FirstDayOfWeek.Monday:
                        return DayOfWeek.Sunday;

                    case FirstDayOfWeek.Tuesday:
                        return DayOfWeek.Monday;

                    case FirstDayOfWeek.Wednesday:
                        return DayOfWeek.Tuesday;

                    case FirstDayOfWeek.Thursday:
                        return DayOfWeek.Wednesday;

                    case FirstDayOfWeek.Friday:
                        return DayOfWeek.Thursday;

                    case FirstDayOfWeek.Saturday:
                        return DayOfWeek.Friday;                    
                }
                return DayOfWeek.Saturday;
            }
        }

        private string GetWeeekDayName(DayNameFormat format, string sDayName)
        {
            switch (format)
            {
                case DayNameFormat.Full:
                    if (sDayName.Equals("Saturday", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return "Saturday";
                    }
                    else
                    {
                        return "Sunday";
                    }
                case DayNameFormat.Short:
                    if (sDayName.Equals("Saturday", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return "Sat";
                    }
                    else
                    {
                        return "Sun";
                    } 
                // Saturday and Sunday both give "S" in this format.
                case DayNameFormat.FirstLetter:
                    return "S";
                case DayNameFormat.FirstTwoLetters:
                    if (sDayName.Equals("Saturday", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return "Sa";
                    }
                    else
                    {
                        return "Su";
                    }
            }
            // Any other DayNameFormat value gives an empty name, so the header pattern becomes an
            // empty th element.
            return String.Empty;
        }

        /// <summary>
        /// Each IList member forwards to the private list.
        /// </summary>
        public int IndexOf(DataCalendarItem item)
        {
            return list.IndexOf(item);
        }

        public void Insert(int index, DataCalendarItem item)
        {
            list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public DataCalendarItem this[int index]
        {
            get
            {
                return list[index];
            }
            set
            {
                list[index] = value;
            }
        }

        public void Add(DataCalendarItem item)
        {
            list.Add(item);
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Contains(DataCalendarItem item)
        {
            return list.Contains(item);
        }

        public void CopyTo(DataCalendarItem[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get {
                return list.Count;
            }
        }

        /// <summary>
        /// The list can always be changed through this interface.
        /// </summary>
        public bool IsReadOnly
        {
            get {
                return false;
            }
        }

        public bool Remove(DataCalendarItem item)
        {
            return list.Remove(item);
        }

        public IEnumerator<DataCalendarItem> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}

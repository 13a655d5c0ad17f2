/*
 * A paging bar that keeps a page-number dropdown, a page-size dropdown, First/Previous/Next/Last
 * links and a page-count label in step with a DataGrid or GridView. The host calls SetPager with
 * the bound DataTable. SetPager works out the page count and the grid's page size, and sends the
 * grid back to its first page when the row count changes. ViewState keeps the first page size and
 * the last row count between postbacks. Each user action builds a CustomPageChangeArgs, raises
 * PageChanged, then redraws the list, label and link visibility. Across postbacks the page count
 * survives only as text in lblShowRecords, which the handlers parse back.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim
{
    public class Pager : System.Web.UI.UserControl
    {

        /// <summary>
        /// Rows per page. It starts at 20 and is replaced by the page-size dropdown's value
        /// whenever Reload is set in Page_Load or SetPager.
        /// </summary>
        private int _PageSize = 20;
        /// <summary>
        /// Page number of the last move. Dropdown and Previous/Next moves store it 1-based, while
        /// the First link and page-size changes store 0; SetUnsetLinkButtons treats both 0 and 1 as
        /// the first page.
        /// </summary>
        private int _currentPageNumber = 0;
        /// <summary>
        /// A plain field, so it is not kept across postbacks. lblShowRecords carries the value,
        /// lnkGOFPage_Click parses it back, and SetPager recomputes it from the rows.
        /// </summary>
        private int _totalPages = 0;
        private int _currentPageSize = 0;
        /// <summary>
        /// Set by IsReloadNeeded or by an empty SetPager call. When true, the page size is reread
        /// from the dropdown and the page-number list and link visibility are rebuilt.
        /// </summary>
        private bool bReload = false;
        /// <summary>
        /// ViewState key for the page size used at the first SetPager call; it is written once and
        /// then compared with the dropdown.
        /// </summary>
        public const string sDefaultPageSize = "sDefaultPageSize";
        /// <summary>
        /// ViewState key for the row count seen at the last SetPager call, used to detect a changed
        /// result set.
        /// </summary>
        public const string sTotalRecordCount = "sTotalRecordCount";
        private CustomPageChangeArgs args;

        protected DropDownList ddlPageNumber;
        protected Label lblShowRecords;
        protected LinkButton lnkFirstPage;
        protected LinkButton lnkPreviousPage;
        protected LinkButton lnkNextPage;
        protected LinkButton lnkLastPage;
        protected DropDownList ddlPageSize;

        public int PageSize
        {
            get
            {
                return _PageSize;
            }
            set
            {
                _PageSize = value;
            }
        }

        public int CurrentPageNumber
        {
            get
            {
                return _currentPageNumber;
            }
            set
            {
                _currentPageNumber = value;
            }
        }

        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
            }
        }

        public int CurrentPageSize
        {
            get
            {
                return _currentPageSize;
            }
            set
            {
                _currentPageSize = value;
            }
        }

        public bool Reload
        {
            get
            {
                return bReload;
            }

            set
            {
                bReload = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Rebuilds on the first request, when the page-number list is empty, or when Reload
            // was set before this control loads; other postbacks keep the restored dropdown and
            // label.
            if (!this.Page.IsPostBack || ddlPageNumber.Items.Count < 1 || Reload)
            {
                if (Reload)
                {
                    PageSize = ConvertUtil.ConvertObjToInt(ddlPageSize.SelectedValue.Trim());
                }
                ReCreatePageNumber();

                // The label holds the page count padded with spaces. Convert.ToInt32 accepts
                // leading and trailing whitespace, so the handlers can parse it back as the total.
                lblShowRecords.Text = " " + TotalPages.ToString() + " ";

                SetUnsetLinkButtons();
            }
        }

        /// <summary>
        /// Raises the PageChange event.
        /// </summary>
        /// <param name="e">A CustomPageChangeArgs object that contains the event data.</param>
        private void Pager_PageChanged( object sender, CustomPageChangeArgs e )
        {
            // Raise the event
            PageChanged( this, e );
        }
        
        /// <summary>
        /// Subscribers run synchronously inside each handler below. Values they set, such as
        /// TotalPages through SetPager, are therefore in place when the handler goes on to redraw.
        /// </summary>
        public event CustomDelegateClass.PageChangedEventHandler PageChanged;

        /// <summary>
        /// This event is triggered when the "Page Change" event arises.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A page-size change always returns to the first page, sent as page 0. The total sent
            // is the count still shown in the label, from before the new size applies.
            args = new CustomPageChangeArgs();
            args.CurrentPageSize = System.Convert.ToInt32(ddlPageSize.SelectedItem.Value);
            args.CurrentPageNumber = 0;
            args.TotalPages = Convert.ToInt32(lblShowRecords.Text);
            CurrentPageNumber = args.CurrentPageNumber;
           
            Pager_PageChanged(this, args);
            // Set the pageindex combo box (if one exists)
            ddlPageNumber.Items.Clear();
            // TotalPages is not reread from the label here, so the list is rebuilt from the value
            // the PageChanged subscribers leave. For example, SetPager with 45 rows at size 20
            // leaves 3, giving items 1 to 3.
            for ( int i = 1; i <= TotalPages; i++ )
            {
                ddlPageNumber.Items.Add(i.ToString());
            }

            if (ddlPageNumber.Items.Count > 0)
                ddlPageNumber.Items[0].Selected = true;

            lblShowRecords.Text = " " + TotalPages.ToString() + " ";

            SetUnsetLinkButtons();
        }

        /// <summary>
        /// This event is triggered when the "Change PageIndex" event arises.
        /// </summary>
        protected void ddlPageNumber_SelectedIndexChanged( object sender, EventArgs e )
        {
            CustomPageChangeArgs args = new CustomPageChangeArgs();
            args.CurrentPageSize = System.Convert.ToInt32(ddlPageSize.SelectedItem.Value);
            // Item texts are 1-based page numbers, so choosing item 3 sends CurrentPageNumber 3.
            args.CurrentPageNumber = System.Convert.ToInt32(ddlPageNumber.SelectedItem.Text);
            args.TotalPages = Convert.ToInt32(lblShowRecords.Text);
            CurrentPageNumber = args.CurrentPageNumber;
            
            Pager_PageChanged(this, args);
            lblShowRecords.Text = " " + args.TotalPages.ToString() + " ";
            
            SetUnsetLinkButtons();
        }

        /// <summary>
        /// Shows or hides the links by position. With 5 pages, page 0 or 1 hides First and
        /// Previous, page 5 or more hides Next and Last, and page 3 shows all four. One page or
        /// none hides every link.
        /// </summary>
        private void SetUnsetLinkButtons()
        {
            if (TotalPages <= 1)
            {
                lnkFirstPage.Style[HtmlTextWriterStyle.Display] = "none";
                lnkPreviousPage.Style[HtmlTextWriterStyle.Display] = "none";
                lnkLastPage.Style[HtmlTextWriterStyle.Display] = "none";
                lnkNextPage.Style[HtmlTextWriterStyle.Display] = "none";
                return;
            }

            if (CurrentPageNumber <= 1)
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
        /// Shared click handler for the four navigation links, told apart by the sender's ID. The
        /// target comes from the selected page-number item, because CurrentPageNumber is a plain
        /// field and is 0 on each new request.
        /// </summary>
        protected void lnkGOFPage_Click( object sender, EventArgs e )
        {
            args = new CustomPageChangeArgs();
            
            // Restores the page count from the label; an empty label gives 0.
            TotalPages = !string.IsNullOrEmpty(lblShowRecords.Text) ? System.Convert.ToInt32(lblShowRecords.Text) : 0;

            // With item 3 selected, Previous sends 2 and Next sends 4. First sends 0 and Last
            // sends the number of list items.
            switch ( ( (LinkButton)sender ).ID )
            {
                case "lnkFirstPage":
                    args.CurrentPageNumber = 0;
                    break;
                case "lnkPreviousPage":
                    args.CurrentPageNumber = System.Convert.ToInt32(ddlPageNumber.SelectedValue) - 1;
                    break;
                case "lnkNextPage":
                    if (Convert.ToInt32(lblShowRecords.Text) <= TotalPages)
                        args.CurrentPageNumber = System.Convert.ToInt32(ddlPageNumber.SelectedValue) + 1;
                    else
                        args.CurrentPageNumber = System.Convert.ToInt32(ddlPageNumber.SelectedValue);
                    break;
                case "lnkLastPage":
                    args.CurrentPageNumber = ddlPageNumber.Items.Count;
                    break;
                default:
                    break;
            }
            
            // Math.Max maps page 0 from the First link onto item 1, the lowest item the list
            // holds.
            ControlUtil.SelectByValue(ddlPageNumber, Math.Max(args.CurrentPageNumber, 1).ToString());
                    
            CurrentPageNumber = args.CurrentPageNumber;
            args.CurrentPageSize =System.Convert.ToInt32(ddlPageSize.SelectedItem.Value);
            
            Pager_PageChanged(this, args);

            lblShowRecords.Text = " " + TotalPages.ToString() + " ";
            
            SetUnsetLinkButtons();
        }
        #region ReCreatePageNumber
        /// <summary>
        /// Rebuilds only when the item count differs from TotalPages, so a postback with the same
        /// page count keeps the user's selection. A rebuild selects page 1, and a TotalPages of 0
        /// leaves the list empty.
        /// </summary>
        public void ReCreatePageNumber()
        {
            if (TotalPages != ddlPageNumber.Items.Count)
            {
                ddlPageNumber.Items.Clear();
                for (int index = 1; index <= TotalPages; index++)
                {
                    ddlPageNumber.Items.Add(index.ToString());
                }

                if (ddlPageNumber.Items.Count > 0)
                    ddlPageNumber.Items[0].Selected = true;
            }
        }
        #endregion
        
        #region Paging
        /// <summary>
        /// Takes the bound table and the grid in use. When gv is non-null it is the one paged, and
        /// otherwise dg is used.
        /// </summary>
        public void SetPager(DataTable dt, DataGrid dg, GridView gv)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                IsReloadNeeded(dt);

                if (Reload)
                {
                    PageSize = ConvertUtil.ConvertObjToInt(ddlPageSize.SelectedValue.Trim());
                }

                int iPageSize = PageSize;
                int recordCount = dt.Rows.Count;

                // Ceiling division: 45 rows at 20 per page gives 45 / 20 = 2, plus 1 for the
                // remainder, so 3 pages. 40 rows gives exactly 2.
                TotalPages = recordCount % iPageSize == 0 ? recordCount / iPageSize : recordCount / iPageSize + 1;

                // Only the first bind selects the page-size item and saves the size.
                // IsReloadNeeded compares the dropdown with this saved size, so once another size
                // is picked, Reload is set on every later call.
                if (ViewState[sDefaultPageSize] == null)
                {
                    ControlUtil.SelectByValue(ddlPageSize, iPageSize.ToString());
                    ViewState.Add(sDefaultPageSize, iPageSize);
                }

                // SetPages reads the record count saved at the last bind, so it runs before the new
                // count is saved.
                SetPages(gv,dg, iPageSize);

                // The pages set the grid's DataSource only after SetPager, so SetPages finds none to count;
                // a row count other than the one saved starts again from the first page.
                if (ViewState[sTotalRecordCount] != null && ConvertUtil.ConvertObjToInt(ViewState[sTotalRecordCount]) != recordCount)
                {
                    if (gv != null) gv.PageIndex = 0; else dg.CurrentPageIndex = 0;
                }

                // The new count is saved only after SetPages and the reset check, because both
                // need the previous count.
                if (ViewState[sTotalRecordCount] == null)
                {
                    ViewState.Add(sTotalRecordCount, recordCount);
                }
                else
                    ViewState[sTotalRecordCount] = recordCount;
            }
            else
            {
                // With no rows, the list is emptied, the grid returns to its first page, and the
                // rebuild below is forced so all four links are hidden.
                TotalPages = 0;
                ddlPageNumber.Items.Clear();

                if (dg != null)
                    dg.CurrentPageIndex = 0;

                if (gv != null)
                    gv.PageIndex = 0;
                Reload = true;
            }

            if(Reload)
            {
                // Set the pageindex combo box (if one exists)
                ReCreatePageNumber();

                SetUnsetLinkButtons();
            }
            // Rewritten on every call so the click and dropdown handlers parse the current page
            // count.
            lblShowRecords.Text = " " + TotalPages.ToString() + " ";
        }

        /// <summary>
        /// Sets the grid's page size and may reset its page index; a single page always shows index
        /// 0.
        /// </summary>
        protected void SetPages(GridView gv, DataGrid dg, int iPageSize)
        {
             if (gv != null)
            {
                gv.PageSize = iPageSize;

                SetGvCurrentPageIndex(gv);

                if (TotalPages == 1) gv.PageIndex = 0;
            }
             else
             {
                 dg.PageSize = iPageSize;

                 SetDgCurrentPageIndex(dg);

                 if (TotalPages == 1) dg.CurrentPageIndex = 0;
             }
            
        }
        /// <summary>
        /// Sets Reload when the dropdown size differs from the size saved at the first bind, or
        /// when the row count differs from the last saved count. It never clears Reload, and on the
        /// first bind neither ViewState key exists, so it sets nothing.
        /// </summary>
        public void IsReloadNeeded(DataTable dt)
        {
            if (ViewState[sDefaultPageSize] != null && !string.IsNullOrEmpty(ddlPageSize.SelectedValue.Trim()))
            {
                int defaultPageSize = ConvertUtil.ConvertObjToInt(ViewState[sDefaultPageSize]);
                int currentPageSize = ConvertUtil.ConvertObjToInt(ddlPageSize.SelectedValue.Trim());

                if (defaultPageSize != currentPageSize)
                    Reload = true;
            }

            if (ViewState[sTotalRecordCount] != null)
            {
                int totalRecordCount = ConvertUtil.ConvertObjToInt(ViewState[sTotalRecordCount]);
                int totalRecordCount2 = dt.Rows.Count;

                if (totalRecordCount != totalRecordCount2)
                {
                    Reload = true;
                }
            }
        }

        /// <summary>
        /// A DataSource that is null, or neither a DataTable nor a DataView, counts as 0 rows. The
        /// index then returns to 0 whenever that differs from the saved count; a saved 45 with a
        /// 40-row DataView also resets it.
        /// </summary>
        public void SetDgCurrentPageIndex(DataGrid dg)
        {
            int totalRecordCount = ConvertUtil.ConvertObjToInt(ViewState[sTotalRecordCount]);
            int totalRecordCount2 = 0;
            object o = dg.DataSource;

            if (o is DataTable)
            {
                totalRecordCount2 = ((DataTable)dg.DataSource).Rows.Count;
            }
            else if(o is DataView)
            {
                totalRecordCount2 = ((DataView)dg.DataSource).Count;
            }

            if (totalRecordCount != totalRecordCount2)
            {
                dg.CurrentPageIndex = 0;
            }
        }

        /// <summary>
        /// A null DataSource counts as matching the saved count, so the page index is kept. A
        /// DataTable or DataView with a different row count resets it to 0.
        /// </summary>
        public void SetGvCurrentPageIndex(GridView gv)
        {
            int totalRecordCount = ConvertUtil.ConvertObjToInt(ViewState[sTotalRecordCount]);
            int totalRecordCount2 = 0;
            object o = gv.DataSource;
            if (o == null)
            {
                totalRecordCount2 = totalRecordCount;
            }
            else if (o is DataTable)
            {
                totalRecordCount2 = ((DataTable)gv.DataSource).Rows.Count;
            }
            else if (o is DataView)
            {
                totalRecordCount2 = ((DataView)gv.DataSource).Count;
            }

            if (totalRecordCount != totalRecordCount2)
            {
                gv.PageIndex = 0;
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds only the delegate type for Pager.PageChanged.
    /// </summary>
    public class CustomDelegateClass
    {
        public delegate void PageChangedEventHandler(object sender, CustomPageChangeArgs e);
    }

    /// <summary>
    /// Event data for PageChanged; each handler fills different fields. The link handler sets no
    /// TotalPages, so it stays 0.
    /// </summary>
    public class CustomPageChangeArgs : EventArgs
    {
        private int _currentPageNumber;
        private int _totalPages;
        private int _currentPageSize;


        public int CurrentPageNumber
        {
            get
            {
                return _currentPageNumber;
            }
            set
            {
                _currentPageNumber = value;
            }
        }

        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
            }
        }

        public int CurrentPageSize
        {
            get
            {
                return _currentPageSize;
            }
            set
            {
                _currentPageSize = value;
            }
        }
    }
}

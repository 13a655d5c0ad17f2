/*
 * Extends the ASP.NET Calendar so each day cell can show rows from a DataTable or DataSet through
 * templates. Render first turns DataSource into a DataSet held in _dsSource, then renders the base
 * calendar into a string, which calls OnDayRender for each day. Each call filters every table down
 * to that day by DayField, rebuilds the first relation on the filtered copies, and instantiates
 * ItemTemplate or NoDataTemplate inside a CustomCalendarItem, whose DataBind hands the day's
 * DataSet to child list controls. With ShowWeekend off, weekend cells are hidden and Render strips
 * the weekend headers from the finished HTML.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Lorrerex.Web.Controls
{
    /// <summary>
    /// Custom calendar class
    /// </summary>
    [ToolboxData("<{0}:CustomCalendar runat=server></{0}:CustomCalendar>"),
    ParseChildren(true),
    Description("subclass of the ASP.NET Calendar control for " +
"displaying data from a DataTable with support for templates")
    ]

    public class CustomCalendar : Calendar, INamingContainer, IList<CustomCalendarItem>
    {
        /// <summary>
        /// Working DataSet for the current render, reset and refilled at the start of Render;
        /// OnDayRender binds data only while it is non-null, so cells get data only when rendered
        /// through Render.
        /// </summary>
        DataSet _dsSource = null;
        object _oDataSource = null;
        TableItemStyle _dateTextStyle = null;
        /// <summary>
        /// MinValue means unset; the range limits which days are bound to data only when both this
        /// and _dtRangeStart are set.
        /// </summary>
        DateTime _dtRangeEnd = DateTime.MinValue;
        DateTime _dtRangeStart = DateTime.MinValue;

        /// <summary>
        /// Days from RangeEndDate forward to the last day of its displayed week, as a positive
        /// count; zero means no padding window after the range.
        /// </summary>
        int _iAdjustedWeekEndDays = 0;
        /// <summary>
        /// Days from RangeStartDate back to the first day of its displayed week, as a negative
        /// count; zero means no padding window before the range.
        /// </summary>
        int _iAdjustedWeekStartDays = 0;
       

        /// <summary>
        /// Sets day-number-only text, single-day selection and grid lines as defaults; ShowWeekend
        /// keeps the bool default of false, so weekends are hidden unless the page turns them on.
        /// </summary>
        public CustomCalendar()
        {
            _iAdjustedWeekStartDays = 0;
            _iAdjustedWeekEndDays = 0;
            _dtRangeStart = DateTime.MinValue;
            _dtRangeEnd = DateTime.MinValue;

         
            DateFormat = DateFormatType.Default;

            SelectionMode = System.Web.UI.WebControls.CalendarSelectionMode.Day;
            ShowGridLines = true;
        }

        /// <summary>
        /// Delegate function declaration
        /// </summary>
        public delegate void GridViewRowEventHandler(Object sender, GridViewRowEventArgs e);

        /// <summary>
        /// Event declaration
        /// </summary>
        private static readonly Object EventRowDataBound = new Object();
        /// <summary>
        /// Item Data Bound event
        /// </summary>
        [Description(""), Category("Event")]
        public event GridViewRowEventHandler ItemDataBound
        {
            // Handlers are kept in the control's Events list under the static key, so several can
            // be attached and each is removed by the same key.
            add { Events.AddHandler(EventRowDataBound, value); }
            remove { Events.RemoveHandler(EventRowDataBound, value); }
        }
        /// <summary>
        /// Raises ItemDataBound with the day's cell as sender rather than the calendar; OnDayRender
        /// passes null event args, so handlers must work from the cell alone.
        /// </summary>
        protected virtual void OnItemDataBound(TableCell cell, GridViewRowEventArgs e)
        {
            GridViewRowEventHandler handler =
                (GridViewRowEventHandler)Events[EventRowDataBound];
            if (handler != null)
            {
                handler(cell, e);
            }
        }

        /// <summary>
        /// ItemStyle
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle ItemStyle { get; set; }

        /// <summary>
        /// DayWithDataStyle
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle DayWithDataStyle { get; set; }


        /// <summary>
        /// ItemTemplate
        /// </summary>
        [TemplateContainer(typeof(CustomCalendarItem))]
        [TemplateInstance(TemplateInstance.Single)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate ItemTemplate { get; set; }


        /// <summary>
        /// NoDataTemplate
        /// </summary>
        [TemplateContainer(typeof(CustomCalendarItem))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        public ITemplate NoDataTemplate { get; set; }


        /// <summary>
        /// DataSource
        /// </summary>
        public object DataSource
        {
            get { return _oDataSource; }
            set
            {
                // Only DataTable or DataSet values are kept; anything else throws, null included
                // since it passes neither type test, so the property cannot be cleared once set.
                if (value is System.Data.DataTable || value is System.Data.DataSet)
                    _oDataSource = value;
                else
                    throw new System.Exception("The DataSource property of the DataCalendar control must be a DataTable or DataSet object");
            }
        }

        /// <summary>
        /// DataMember
        /// </summary>
        public string DataMember { get; set; }

        /// <summary>
        /// DayField
        /// </summary>
        public string DayField { get; set; }


        /// <summary>
        /// ShowWeekend
        /// </summary>
        public bool ShowWeekend { get; set; }

        /// <summary>
        /// DateFormat
        /// </summary>
        [Browsable(true)]
        public DateFormatType DateFormat { get; set; }

        /// <summary>
        /// WeekendCssClass
        /// </summary>
        [Browsable(true)]
        public string WeekendCssClass { get; set; }

        /// <summary>
        /// DateTextStyle
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle DateTextStyle
        {
            get { return _dateTextStyle; }
            set { _dateTextStyle = value; }
        }

        /// <summary>
        /// RangeEndDate
        /// </summary>
        [Browsable(true)]
        public DateTime RangeEndDate
        {
            get { return _dtRangeEnd; }
            set
            {
                // A weekend end date with weekends hidden is stored without recomputing the
                // padding offset, so the previous offset stays in place.
                if (!ShowWeekend && (value.DayOfWeek == DayOfWeek.Saturday || value.DayOfWeek == DayOfWeek.Sunday))
                {
                    _dtRangeEnd = value;
                    return;
                }
                // Counts days forward from the end date to LastDayOfWeek: with FirstDayOfWeek
                // Default the last day is Saturday, and a Wednesday end date steps Thursday (1),
                // Friday (2), Saturday (3), giving 3. When the end date already falls on that day
                // the offset is left unchanged.
                var weekEndDay = LastDayOfWeek;
                var day = value.DayOfWeek;

                if (weekEndDay != day)
                {
                    var iCount = 0;
                    while (weekEndDay != day)
                    {
                        iCount++;
                        if (value.AddDays(iCount).DayOfWeek == weekEndDay)
                        {
                            break;
                        }
                    }

                    _iAdjustedWeekEndDays = iCount;
                }

                _dtRangeEnd = value;
            }
        }




        /// <summary>
        /// RangeStartDate
        /// </summary>
        [Browsable(true)]
        public DateTime RangeStartDate
        {
            get { return _dtRangeStart; }
            set
            {
                if (!ShowWeekend && (value.DayOfWeek == DayOfWeek.Saturday || value.DayOfWeek == DayOfWeek.Sunday))
                {
                    _dtRangeStart = value;
                    return;
                }
                // FirstDayOfWeek.Default is mapped to Sunday rather than to a culture value; the
                // other members share DayOfWeek's numbering, so the cast yields the matching day.
                DayOfWeek wkDay = (DayOfWeek)((FirstDayOfWeek != System.Web.UI.WebControls.FirstDayOfWeek.Default) ? (int)FirstDayOfWeek : (int)DayOfWeek.Sunday);
                DayOfWeek day = value.DayOfWeek;
                if (wkDay != day)
                {
                    // Counts days backward to the week's first day, giving a negative offset: with
                    // Sunday first, a Wednesday start steps Tuesday (-1), Monday (-2), Sunday
                    // (-3), so the offset is -3 and the three days before the start form the
                    // padding window.
                    int iCount = -1;
                    while (wkDay != day)
                    {
                        if (value.AddDays(iCount).DayOfWeek == wkDay)
                        {
                            break;
                        }
                        iCount--;
                    }
                    _iAdjustedWeekStartDays = iCount;
                }
                _dtRangeStart = value;
            }
        }

        bool _isOtherMonthShow = true;
        /// <summary>
        /// OtherMonthShow
        /// </summary>
        public bool OtherMonthShow
        {
            get { return _isOtherMonthShow; }
            set { _isOtherMonthShow = value; }
        }

        ////Override Method////
        protected override void OnDayRender(TableCell cell, CalendarDay day)
        {
            // The cell text follows DateFormat; a value matching none of the four branches leaves
            // the label empty.
            string cellText = string.Empty;
            if (DateFormat == DateFormatType.ddMMyyyy)
                cellText = day.Date.ToString("dd/MM/yyyy");
            else if (DateFormat == DateFormatType.yyyyMMdd)
                cellText = day.Date.ToString("yyyy-MM-dd");
            else if (DateFormat == DateFormatType.ddMMMyy)
                cellText = day.Date.ToString("dd MMM yy");
            else if (DateFormat == DateFormatType.Default)
                cellText = day.Date.ToString("dd");

            // Removes whatever the base calendar already placed in the cell, so the label and any
            // template become the whole cell content.
            cell.Controls.Clear();
            Label lbCellText = new Label();
            lbCellText.Text = cellText;
            if (_dateTextStyle != null)
            {
                lbCellText.ApplyStyle(DateTextStyle);
            }
            cell.Controls.Add(lbCellText);


            bool IsOutsideMonth = false;
            if (!OtherMonthShow)
            {
                // Days outside the displayed month are treated as other-month days.
                if (day.IsOtherMonth)
                    IsOutsideMonth = true;
            }

            // Range filtering applies only when both ends are set; with either one at MinValue
            // every day counts as in range.
            bool IsbtwRngOfDates = true;
            if (RangeStartDate != DateTime.MinValue && RangeEndDate != DateTime.MinValue)
            {
                if (day.Date < RangeStartDate || day.Date > RangeEndDate)
                {
                    IsbtwRngOfDates = false;
                }
            }

            // Without a bound data source this branch is skipped, and the else branch below
            // decides the cell, hiding it unless it lies in a padding window.
            if (IsbtwRngOfDates && _dsSource != null)
            {
                bool iFlag = false;
                DataSet dtt = new DataSet();
                for (int iCount = 0; iCount < _dsSource.Tables.Count; iCount++)
                {
                    DataView dv = new DataView(_dsSource.Tables[iCount]);
                    // Keeps rows whose DayField falls on this day, from midnight up to but
                    // excluding the next midnight; the yyyy-MM-dd text inside # delimiters forms a
                    // date literal for the filter expression. ToTable returns a new table, so the
                    // source tables are not changed.
                    dv.RowFilter = string.Format("{0} >= #{1}# and {0} < #{2}#", DayField, day.Date.ToString("yyyy-MM-dd"), day.Date.AddDays(1).ToString("yyyy-MM-dd"));
                    DataTable dt = dv.ToTable();
                    // Only the first table decides whether the day has data; matching rows in
                    // later tables alone do not set the flag.
                    if (iCount == 0 && dt.Rows.Count > 0)
                        iFlag = true;
                    dtt.Tables.Add(dt);

                }
                // With exactly two tables, the source's first relation is recreated between the
                // filtered copies by looking its columns up by name, so a template can walk from a
                // parent row to its child rows for this day only. Passing false creates no
                // constraints, so child rows whose parent row was filtered out are still accepted.
                if (dtt.Tables.Count == 2)
                {
                    if (_dsSource.Relations.Count > 0)
                    {
                        var dcPrnt = _dsSource.Relations[0].ParentColumns;
                        var dcChld = _dsSource.Relations[0].ChildColumns;

                        var dcPrnts = new DataColumn[dcPrnt.Length];
                        for (int iCount = 0; iCount < dcPrnt.Length; iCount++)
                        {
                            dcPrnts[iCount] = dtt.Tables[0].Columns[dcPrnt[iCount].ColumnName];
                        }

                        var dcChlds = new DataColumn[dcChld.Length];
                        for (int iCount = 0; iCount < dcChld.Length; iCount++)
                        {
                            dcChlds[iCount] = dtt.Tables[1].Columns[dcChld[iCount].ColumnName];
                        }
                        var rel = new DataRelation(_dsSource.Relations[0].RelationName, dcPrnts, dcChlds, false);
                        dtt.Relations.Add(rel);
                    }
                }

                // ItemStyle goes on every in-range cell while data is bound; DayWithDataStyle is
                // applied after it, so the properties it sets take precedence on days with data.
                if (ItemStyle != null)
                    cell.ApplyStyle(ItemStyle);

                if (iFlag)
                {
                    if (DayWithDataStyle != null)
                        cell.ApplyStyle(DayWithDataStyle);

                    // Inside the month, a day with data gets ItemTemplate bound to its filtered
                    // DataSet; outside the month, or when there is no ItemTemplate, NoDataTemplate
                    // is used with a null DataItem.
                    if (ItemTemplate != null)
                    {
                        if (!IsOutsideMonth)
                            SetupCalendarItem(cell, dtt, ItemTemplate, day.Date);
                        else if (NoDataTemplate != null)
                            SetupCalendarItem(cell, null, NoDataTemplate, day.Date);
                    }
                    else if (NoDataTemplate != null)
                    {
                        SetupCalendarItem(cell, null, NoDataTemplate, day.Date);
                    }
                }
                else
                {
                    if (NoDataTemplate != null)
                    {
                        // For a day without rows, NoDataTemplate is used with a null DataItem.
                        // Without NoDataTemplate the cell keeps only its date label.
                        if (!IsOutsideMonth)
                            SetupCalendarItem(cell, null, NoDataTemplate, day.Date);
                        else
                            SetupCalendarItem(cell, null, NoDataTemplate, day.Date);
                    }
                }
            }
            else
            {
                // Out-of-range days, or every day when no data is bound, lose their content. Days
                // inside a padding window stay visible as blank cells and the rest are hidden;
                // with a start offset of -3, the three days before RangeStartDate remain as empty
                // cells.
                bool isHide = false;
                if (_iAdjustedWeekStartDays != 0)
                {
                    if ((day.Date >= RangeStartDate.AddDays(_iAdjustedWeekStartDays)) && (day.Date < RangeStartDate))
                    
                    {
                        isHide = true;
                    }
                }
                if (_iAdjustedWeekEndDays != 0)
                {
                    if ((day.Date > RangeEndDate) && (day.Date <= RangeEndDate.AddDays(_iAdjustedWeekEndDays)))
                    {
                        isHide = true;
                    }
                }
                if (isHide)
                {
                    cell.Controls.Clear();
                }
                else
                {
                    cell.Controls.Clear();
                    cell.Visible = false;
                }
            }

            // Hiding weekend cells here pairs with Render removing their header cells; each of the
            // five remaining columns takes 20% of the width.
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


            // The weekend class is appended after any existing class, separated by a space.
            if (!string.IsNullOrEmpty(WeekendCssClass))
            {
                if (day.IsWeekend)
                {
                    cell.CssClass = string.Format("{0} {1}", cell.CssClass, WeekendCssClass);
                }
            }

            // Raised for every cell, hidden ones included, before base.OnDayRender raises the
            // standard DayRender event.
            OnItemDataBound(cell, null);

            base.OnDayRender(cell, day);
        }
        /// <summary>
        /// Creates a new item for each cell, with Date as the current culture's short date text.
        /// The template is instantiated and bound before the item is added to the cell, so its
        /// child data controls receive the DataSet during DataBind.
        /// </summary>
        private void SetupCalendarItem(TableCell cell, DataSet ds, ITemplate t, DateTime dayDate)
        {
            CustomCalendarItem c = new CustomCalendarItem(ds);
            c.Date = dayDate.ToShortDateString();
            t.InstantiateIn(c);
            c.DataBind();
            cell.Controls.Add(c);
        }
        protected override void Render(HtmlTextWriter output)
        {
            // Cleared first so data from an earlier render is not reused; DataSource and DayField
            // must both be set for any cell to bind data.
            _dsSource = null;
            if (DataSource != null && DayField != null)
            {
                if (DataSource is DataTable)
                {
                    DataTable odt = DataSource as DataTable;
                    if (odt != null)
                    {
                        DataSet dds = new DataSet();
                        // A DataTable is copied into a new DataSet because a table that already
                        // belongs to a DataSet cannot be added to another. A DataSet source is
                        // used as it is, relations included.
                        dds.Tables.Add(odt.Copy());
                        _dsSource = dds;
                    }
                }
                if (DataSource is DataSet)
                {
                    DataSet ods = DataSource as DataSet;
                    if (ods != null)
                    {
                        DataSet oo = ods;
                        _dsSource = oo;
                    }
                }

                if (_dsSource == null)
                    throw new Exception("Error finding the DataSource.  Please check " +
                                        " the DataSource and DataMember properties.");
            }

            // The base calendar renders into a string writer so its HTML can be edited before it
            // reaches the page; OnDayRender runs for each day during this call.
            var sw = new StringWriter();
            var ox = new HtmlTextWriter(sw);
            base.Render(ox);

            var output1 = sw.ToString();

            if (!ShowWeekend)
            {
                // Finds a header cell whose entire text equals the weekend day name in the current
                // DayNameFormat, then removes every copy of that exact markup. The names come from
                // the DayOfWeek enum, so they match only English header text.
                var day = GetWeeekDayName(DayNameFormat, "Saturday");
                var rgx = new Regex("<th[^>]*>" + day + "</th>", RegexOptions.IgnoreCase);
                var m = rgx.Match(output1);
                if (m.Success)
                {
                    output1 = output1.Replace(m.Value, "");
                }


                day = GetWeeekDayName(DayNameFormat, "Sunday");
                rgx = new Regex("<th[^>]*>" + day + "</th>", RegexOptions.IgnoreCase);
                m = rgx.Match(output1);
                if (m.Success)
                {
                    output1 = output1.Replace(m.Value, "");
                }

                // Drops the base calendar's per-column 14% width and narrows seven-column spans to
                // five, so the title and navigation rows line up with the five weekday columns.
                output1 = output1.Replace("width:14%;", "").Replace("colspan=\"7\"", "colspan=\"5\"");
            }

            output.Write(output1);
        }


        /// <summary>
        /// Returns the day before FirstDayOfWeek; Default, like Sunday, reaches the default case
        /// and yields Saturday.
        /// </summary>
        public DayOfWeek LastDayOfWeek
        {
            get
            {
                switch (FirstDayOfWeek)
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

                    default:
                        return DayOfWeek.Saturday;
                }
            }
        }

        /// <summary>
        /// Gives the weekend header text for a name format: Full gives Saturday or Sunday, Short
        /// the first three letters and FirstTwoLetters the first two. Any name other than Saturday
        /// is treated as Sunday, and a format with no case returns an empty string.
        /// </summary>
        private string GetWeeekDayName(DayNameFormat format, string sDayName)
        {
            switch (format)
            {
                case DayNameFormat.Full:
                    return (!sDayName.Equals(DayOfWeek.Saturday.ToString(), StringComparison.CurrentCultureIgnoreCase) ? DayOfWeek.Sunday.ToString() : DayOfWeek.Saturday.ToString());
                case DayNameFormat.Short:
                    return (!sDayName.Equals(DayOfWeek.Saturday.ToString(), StringComparison.CurrentCultureIgnoreCase) ? DayOfWeek.Sunday.ToString().Substring(0, 3) : DayOfWeek.Saturday.ToString().Substring(0, 3));
                case DayNameFormat.FirstLetter:
                    return DayOfWeek.Saturday.ToString().Substring(0, 1);
                case DayNameFormat.FirstTwoLetters:
                    return (!sDayName.Equals(DayOfWeek.Saturday.ToString(), StringComparison.CurrentCultureIgnoreCase) ? DayOfWeek.Sunday.ToString().Substring(0, 2) : DayOfWeek.Saturday.ToString().Substring(0, 2));
                default:
                    return string.Empty;

            }
        }




        public int IndexOf(CustomCalendarItem item)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, CustomCalendarItem item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public CustomCalendarItem this[int index]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void Add(CustomCalendarItem item)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(CustomCalendarItem item)
        {
            throw new NotImplementedException();
        }

        public void CopyTo(CustomCalendarItem[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        public bool Remove(CustomCalendarItem item)
        {
            throw new NotImplementedException();
        }

        List<CustomCalendarItem> list = new List<CustomCalendarItem>();


        public IEnumerator<CustomCalendarItem> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// CustomCalendarCellCollection class
    /// </summary>
    public class CustomCalendarCellCollection : System.Collections.ICollection
    {
        /// <summary>
        /// Refers to the same ArrayList the caller passed in, so later changes to that list show
        /// through this collection.
        /// </summary>
        private System.Collections.ArrayList _cells;

        public CustomCalendarCellCollection(System.Collections.ArrayList cells)
        {
            _cells = cells;
        }

        public System.Web.UI.WebControls.TableCell this[int index]
        {
            // Casts on read, so an element that is not a TableCell throws InvalidCastException.
            get { return (System.Web.UI.WebControls.TableCell)_cells[index]; }
        }
        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return _cells.GetEnumerator();
        }

        #endregion

        #region ICollection Members

        public int Count
        {
            get { return _cells.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        public bool IsSynchronized
        {
            get { throw new NotImplementedException(); }
        }

        public object SyncRoot
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
    /// <summary>
    /// CustomCalendarItem class
    /// </summary>
    public class CustomCalendarItem : System.Web.UI.WebControls.WebControl, INamingContainer
    {
        /// <summary>
        /// The day's filtered DataSet, or null when the item was created for NoDataTemplate.
        /// </summary>
        private DataSet _itmData;

        public CustomCalendarItem()
        {
        }

        public CustomCalendarItem(DataSet ds)
        {
            _itmData = ds;
        }
        /// <summary>
        /// DataItem
        /// </summary>
        public DataSet DataItem
        {
            get { return _itmData; }
            set { _itmData = value; }
        }
        /// <summary>
        /// DATE PROPERTY
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// Sets DataSource only on direct child GridView, DataList and Repeater controls, giving
        /// them the day's DataSet or null. base.DataBind then binds the whole subtree, template
        /// expressions included, so deeper controls are bound without a source being assigned to
        /// them here.
        /// </summary>
        public override void DataBind()
        {
            if (Controls.Count > 0)
            {
                for (int iCount = 0; iCount < Controls.Count; iCount++)
                {
                    if (Controls[iCount] is GridView)
                    {
                        GridView grid = Controls[iCount] as GridView;
                        if (grid != null)
                        {
                            grid.DataSource = DataItem;
                            grid.DataBind();
                        }
                    }
                    else if (Controls[iCount] is DataList)
                    {
                        DataList dList = Controls[iCount] as DataList;
                        if (dList != null)
                        {
                            dList.DataSource = _itmData;
                            dList.DataBind();
                        }
                    }
                    else if (Controls[iCount] is Repeater)
                    {
                        Repeater repeater = Controls[iCount] as Repeater;
                        if (repeater != null)
                        {
                            repeater.DataSource = _itmData;
                            repeater.DataBind();
                        }
                    }
                    else if (Controls[iCount] is DropDownList)
                    {
                    }
                }
            }


            base.DataBind();
        }
    }
}

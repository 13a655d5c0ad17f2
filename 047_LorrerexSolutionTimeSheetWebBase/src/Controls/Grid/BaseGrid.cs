/*
 * Server control that emits an empty table and pager div for a client-side jqGrid and feeds it
 * data from a DataSet kept in ViewState. During Load it registers the script and stylesheet
 * includes, and during PreRender it calls the virtual RenderingGrid hook. The JSON and option
 * strings it builds (JsonDataSource, JsonColumns, generalEventsHandlers, GenerateMappingJson) are
 * protected and virtual, so a derived class can combine or replace them. GenerateMappingJson walks
 * each row and raises OnRowBinding, then OnCellBinding for each cell, before writing the row as a
 * global script array. GridCells, GridRow and the event-args types carry that per-row state to the
 * handlers.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid
{
    [ToolboxData("<{0}:BaseGrid runat=server></{0}:BaseGrid>"), ToolboxItem(false)]
    public class BaseGrid : WebControl
    {
        #region Delegate
        /// <summary>
        /// Raised once per data row in GenerateMappingJson, after the row's cells are filled and
        /// before anything for that row is written. A handler can set Row.Editable and
        /// Row.Selectable, which are false unless set, or change cell values.
        /// </summary>
        public delegate void RowBindingHandler(GridRowEventArgs e);
        public event RowBindingHandler OnRowBinding;

        /// <summary>
        /// Raised once per cell after the row handler. Cell.Editable already holds the cell flag
        /// ANDed with the row flag, and whatever the handler leaves in Editable, ColorHex and Value
        /// is what gets written.
        /// </summary>
        public delegate void CellBindingHandler(GridCellEventArgs e);
        public event CellBindingHandler OnCellBinding;
        #endregion

        #region Public Properties

        /// <summary>
        /// Id of the table element written by RenderContents and the first argument passed to each
        /// client event wrapper; for ClientID ctl_x it is ctl_x_Grid.
        /// </summary>
        public string GridClientId
        {
            get
            {
                return ClientID + "_Grid";
            }
        }

        /// <summary>
        /// Id of the pager div that RenderContents writes after the table.
        /// </summary>
        public string PagerClientId
        {
            get
            {
                return ClientID + "_Pager";
            }
        }

        /// <summary>
        /// These string Width and Height hide WebControl's Unit-typed properties of the same name.
        /// </summary>
        public string Width { get; set; }
        public string Height { get; set; }
        public string Access { get; set; }
        public string UserId { get; set; }

        /// <summary>
        /// Read from session on every access, and null when the session has no TimeSheetToken
        /// entry. GenerateMappingJson reads SplitAdjust and WeeklyAdjust from it for each row, so a
        /// token must be in session whenever the data source has rows.
        /// </summary>
        protected TimeSheetToken TimeSheetToken
        {
            get
            {
                return HttpContext.Current.Session["TimeSheetToken"] != null
                    ? (TimeSheetToken)HttpContext.Current.Session["TimeSheetToken"]
                    : null;
            }
        }
        /// <summary>
        /// Kept in ViewState, so the DataSet survives postbacks as part of the page's view state.
        /// JsonDataSource and GenerateMappingJson use only Tables[0].
        /// </summary>
        public DataSet DataSource
        {
            get
            {
                return (DataSet)ViewState["DataSource"];
            }
            set
            {
                ViewState["DataSource"] = value;
            }
        }

        /// <summary>
        /// Builds rows JSON with total and page fixed at 1 and records equal to the row count. Each
        /// row carries an id taken from the ID column, which must exist, and a cell object keyed by
        /// column name. Returns an empty string when DataSource is null.
        /// </summary>
        protected virtual string JsonDataSource
        {
            get
            {
                var builder = new StringBuilder();
                if (DataSource != null)
                {
                    var dt = DataSource.Tables[0];
                    builder.Append("{\"total\": \"1\",\"page\": \"1\",\"records\": \"" + dt.Rows.Count.ToTrim() + "\",\"rows\":[");
                    // Counts down so that a separator follows every row but the last. With 3 rows
                    // the counter reads 2, 1 and 0 after each decrement, so ",\n" follows only the
                    // first two rows.
                    var rowNumber = dt.Rows.Count;
                    foreach (DataRow dr in dt.Rows)
                    {
                        rowNumber--;
                        builder.Append("{");
                        builder.Append("\"id\": \"" + HttpUtility.JavaScriptStringEncode(dr["ID"].ToTrim()) + "\",");
                        builder.Append("\"cell\":{");

                        var columnNumber = dt.Columns.Count;
                        foreach (DataColumn dc in dt.Columns)
                        {
                            columnNumber--;
                            builder.Append("\"" + HttpUtility.JavaScriptStringEncode(dc.ColumnName) + "\":\"");

                            // A column named DATE is written as dd/MM/yyyy text, and a DBNull date
                            // as an empty string. Any other value in that column must convert with
                            // Convert.ToDateTime.
                            if (dc.ColumnName == "DATE")
                            {
                                builder.Append((dr[dc.ColumnName] == DBNull.Value
                                    ? ""
                                    : Convert.ToDateTime(dr[dc.ColumnName]).ToString("dd/MM/yyyy")) + "\"");
                            }
                            else
                            {
                                builder.Append(HttpUtility.JavaScriptStringEncode(dr[dc.ColumnName].ToTrim()) + "\"");
                            }

                            if (columnNumber > 0) builder.Append(",");
                        }
                        builder.Append("}}");
                        if (rowNumber > 0) builder.Append(",\n");
                    }
                    builder.Append("]}\n");
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Returns an empty string at this level; it is virtual so a derived grid can supply its
        /// own column model.
        /// </summary>
        protected virtual string JsonColumns
        {
            get
            {
                return string.Empty;
            }
        }

        public DataTable Layout
        {
            get
            {
                return (DataTable)ViewState["Layout"];
            }
            set
            {
                ViewState["Layout"] = value;
            }
        }

        public string PostbackTriggerId { get; set; }

        /// <summary>
        /// The getter creates and stores an empty ClientEvents when none is set, so callers never
        /// get null. Keeping it in ViewState is why ClientEvents is marked Serializable.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientEvents ClientEvents
        {
            get
            {
                if (ViewState["ClientEvents"] == null)
                    ViewState["ClientEvents"] = new ClientEvents();
                return (ClientEvents)ViewState["ClientEvents"];
            }
            set
            {
                ViewState["ClientEvents"] = value;
            }
        }

        /// <summary>
        /// Turns each non-empty name among six ClientEvents properties into a grid option whose
        /// wrapper calls that global function with the grid element id first. Every entry starts
        /// with a comma and a newline, so the string is appended after other options. Example:
        /// GridComplete set to onDone with ClientID ctl_x gives ",\ngridComplete :
        /// function(){onDone(ctl_x_Grid);}".
        /// </summary>
        protected virtual string generalEventsHandlers
        {
            get
            {
                string events = string.Empty;

                if (!string.IsNullOrEmpty(ClientEvents.BeforeInlineEditFormSubmit))
                {
                    events += ",\nserializeRowData : function(postdata){return " + ClientEvents.BeforeInlineEditFormSubmit + "(" + GridClientId + ",postdata);}";
                }
                if (!string.IsNullOrEmpty(ClientEvents.GridComplete))
                {
                    events += ",\ngridComplete : function(){" + ClientEvents.GridComplete + "(" + GridClientId + ");}";
                }
                if (!string.IsNullOrEmpty(ClientEvents.OnSelectAll))
                {
                    events += ",\nonSelectAll : function(aRowids,status){" + ClientEvents.OnSelectAll + "(" + GridClientId + ",aRowids,status);}";
                }
                if (!string.IsNullOrEmpty(ClientEvents.BeforeSelectRow))
                {
                    events += ",\nbeforeSelectRow :function(rowid, e){" + ClientEvents.BeforeSelectRow + "(" + GridClientId + ",rowid, e);}";
                }
                if (!string.IsNullOrEmpty(ClientEvents.OndblClickRow))
                {
                    events += ",\nondblClickRow :function(rowID){" + ClientEvents.OndblClickRow + "(" + GridClientId + ",rowID);}";
                }
                if (!string.IsNullOrEmpty(ClientEvents.OnSelectRow))
                {
                    events += ",\nonSelectRow :function(rowID, state){" + ClientEvents.OnSelectRow + "(" + GridClientId + ",rowID,state);}";
                }
                return events;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Generate Json Mapping.
        /// </summary>
        protected virtual void GenerateMappingJson(DataTable dt = null)
        {
            // Writes a global script array with one entry per row, holding the row flags and each
            // cell's editability, colour and value. It declares the variable as null when
            // DataSource is null or its first table has no rows. That emptiness check looks at
            // DataSource even when a dt argument is supplied.
            var varGridMapName = "GridControl_MapingData ";
            if (DataSource != null && DataSource.Tables[0].Rows.Count > 0)
            {
                var data = dt ?? DataSource.Tables[0];
                var builder = new StringBuilder();

                builder.Append("var " + varGridMapName + " =[");

                var rowNumber = data.Rows.Count;

                foreach (DataRow dr in data.Rows)
                {
                    var lastRow = false;
                    var sumRow = false;
                    var weekRow = false;

                    // Classifies rows whose SUM equals 1, taking the first test that matches: an
                    // empty EMP_NO marks the last row, a SHIFT starting with $ marks a sum row,
                    // and a non-empty PERIOD marks a week row. When the SUM column exists, the
                    // EMP_NO, SHIFT and PERIOD columns must exist too.
                    if (data.Columns.Contains("SUM") && dr["SUM"].ToTrim() == "1")
                    {
                        if (string.IsNullOrEmpty(dr["EMP_NO"].ToTrim()))
                            lastRow = true;
                        else if (dr["SHIFT"].ToTrim().StartsWith("$"))
                            sumRow = true;
                        else if (!string.IsNullOrEmpty(dr["PERIOD"].ToTrim()))
                            weekRow = true;
                    }

                    rowNumber--;
                    var gridRowEventArgs = new GridRowEventArgs();
                    foreach (DataColumn dc in data.Columns)
                    {
                        // Every column becomes a cell marked editable here. The row itself starts
                        // neither editable nor selectable, so without an OnRowBinding handler that
                        // sets Row.Editable, every cell is written as not editable.
                        gridRowEventArgs.Row.Cells.Add(new GridCell { Editable = true, Key = dc.ColumnName, Value = dr[dc.ColumnName] });
                    }
                    if (OnRowBinding != null)
                    {
                        OnRowBinding(gridRowEventArgs);
                    }

                    // A non-empty ID is written unquoted, so it must be valid as a JavaScript
                    // literal such as a number; an empty ID becomes an empty string.
                    builder.Append("{\"id\":" + (!string.IsNullOrEmpty(dr["ID"].ToTrim()) ? dr["ID"].ToTrim() : "\"\"") + ",");
                    builder.Append("\"rowEditable\":" + (gridRowEventArgs.Row.Editable ? "true" : "false") + ",");
                    builder.Append("\"rowSelectable\":" + (gridRowEventArgs.Row.Selectable ? "true" : "false") + ",");
                    builder.Append("\"isLastRow\":" + (lastRow ? "true" : "false") + ",");
                    builder.Append("\"isSumRow\":" + (sumRow ? "true" : "false") + ",");
                    builder.Append("\"isWeekRow\":" + (weekRow ? "true" : "false") + ",");
                    // These two flags repeat the session token's settings on every row, and each
                    // is true only when its setting equals 1.
                    builder.Append("\"splitAdjust\":" + (TimeSheetToken.SplitAdjust == "1" ? "true" : "false") + ",");
                    builder.Append("\"weeklyAdjust\":" + (TimeSheetToken.WeeklyAdjust == "1" ? "true" : "false") + ",");
                    builder.Append("\"access\":\"" + HttpUtility.JavaScriptStringEncode(Access) + "\",");
                    builder.Append("\"userId\":\"" + HttpUtility.JavaScriptStringEncode(UserId) + "\",");
                    builder.Append("\"columns\":{");

                    // The counter starts from the table's column count, but the loop walks the
                    // row's cells. The closing braces are written only when the counter reaches
                    // zero, so handlers must leave the number of cells equal to the column count.
                    var columnNumber = data.Columns.Count;
                    foreach (GridCell cell in gridRowEventArgs.Row.Cells)
                    {
                        columnNumber--;
                        var gridCellEventArgs = new GridCellEventArgs { Cell = cell };
                        // Computed before OnCellBinding runs, so a handler sees the combined flag
                        // and can still override it. For example, a row left non-editable turns an
                        // editable cell to false unless the handler sets it back.
                        gridCellEventArgs.Cell.Editable = cell.Editable && gridRowEventArgs.Row.Editable;
                        if (OnCellBinding != null)
                        {
                            OnCellBinding(gridCellEventArgs);
                        }

                        builder.Append("\"" + HttpUtility.JavaScriptStringEncode(gridCellEventArgs.Cell.Key) + "\":");
                        builder.Append("{\"editable\":" + (gridCellEventArgs.Cell.Editable ? "true" : "false") + ",");
                        builder.Append(!string.IsNullOrEmpty(gridCellEventArgs.Cell.ColorHex) ? "\"color\":\"" + HttpUtility.JavaScriptStringEncode(gridCellEventArgs.Cell.ColorHex) + "\"," : "");
                        if (gridCellEventArgs.Cell.Key == "DATE")
                        {
                            builder.Append("\"value\":\"" + ((gridCellEventArgs.Cell.Value != DBNull.Value ? Convert.ToDateTime(gridCellEventArgs.Cell.Value).ToString("dd/MM/yyyy") : "") + "\"}"));
                        }
                        else
                        {
                            // Non-date values go through ToString, so handlers must leave Value
                            // non-null; a DBNull value gives an empty string.
                            builder.Append("\"value\":\"" + HttpUtility.JavaScriptStringEncode(gridCellEventArgs.Cell.Value.ToString().Trim()) + "\"}");
                        }
                        if (columnNumber > 0)
                            builder.Append(",");
                        else
                            builder.Append("}}");
                    }
                    if (rowNumber > 0)
                        builder.Append(",");
                    else
                        builder.Append("];");
                }

                // The key includes ClientID, and both branches use the same key, so each grid
                // instance declares the variable once per page. Passing true makes ASP.NET wrap
                // the text in a script element.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "GridJsonMappingObject", builder.ToString(), true);
            }
            else
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "GridJsonMappingObject", "var " + varGridMapName + " = null;", true);
            }
        }

        protected virtual void GenerateGloablControlObject()
        {

        }

        /// <summary>
        /// Registers the masked-input, numeric, jqGrid locale and jqGrid source scripts plus the
        /// jqGrid stylesheet as raw blocks that carry their own tags. ResolveClientUrl turns each ~
        /// path into a URL relative to the current page.
        /// </summary>
        public virtual void RegisterJsFiles()
        {
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), ClientID + "maskedinput",
                        "\n<script src='" + ResolveClientUrl("~/js/jquery.maskedinput.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), ClientID + "numeric",
                        "\n<script src='" + ResolveClientUrl("~/js/jquery.numeric.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), ClientID + "jqgridLocale",
                        "\n<script src='" +
                        ResolveClientUrl("~/js/jQGrid/i18n/grid.locale-en.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), ClientID + "jqgridSrc",
                        "\n<script src='" +
                        ResolveClientUrl("~/js/jQGrid/jquery.jqGrid.src.js") + "'></script>");

            // The stylesheet key has no ClientID, so several grids on one page emit it only once.
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), "jqgrid-css",
                "\n<link rel='stylesheet' type='text/css' href='" +
                ResolveClientUrl("~/js/jQGrid/css/ui.jqgrid.css") + "'/>");
        }

        public virtual void RenderingGrid() { }

        /// <summary>
        /// No rows are written on the server; the table and div ids are the anchors that client
        /// script targets.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output)
        {
            output.AddAttribute(HtmlTextWriterAttribute.Id, GridClientId);
            output.RenderBeginTag(HtmlTextWriterTag.Table);
            output.RenderEndTag();

            output.AddAttribute(HtmlTextWriterAttribute.Id, PagerClientId);
            output.RenderBeginTag(HtmlTextWriterTag.Div);
            output.RenderEndTag();
        }

        /// <summary>
        /// Script includes are registered during Load, so they are in place before the
        /// RenderingGrid hook runs in PreRender.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RegisterJsFiles();
        }

        /// <summary>
        /// RenderingGrid runs after page event handlers, so a DataSource or Layout set during
        /// postback events is visible to it. It also runs before Render, the last point where
        /// client script blocks can still be registered.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RenderingGrid();
        }
        #endregion

        #region Private

        /// <summary>
        /// With a TextFormat, #VALUE and #TEXT are replaced by the row's values in the columns
        /// named by Value and Text. Example: format "#VALUE - #TEXT", Value CODE and Text NAME on a
        /// row holding A1 and Day gives "A1 - Day". An empty TextFormat returns the Text column
        /// name itself, and a null TextFormat throws at Replace.
        /// </summary>
        protected string GetDdlText(DropDownListMapping item, DataRow dr)
        {
            return item.TextFormat != ""
                       ? item.TextFormat.Replace("#VALUE", dr[item.Value].ToTrim()).
                             Replace("#TEXT", dr[item.Text].ToTrim())
                       : item.Text;
        }

        #endregion
    }

    /// <summary>
    /// Value and Text name the columns that GetDdlText reads, and TextFormat is its template.
    /// </summary>
    public class DropDownListMapping
    {
        public string Field { get; set; }
        public string Table { get; set; }
        public string Value { get; set; }
        public string Text { get; set; }
        public string Json { get; set; }
        public string TextFormat { get; set; }
    }

    #region Event

    [Serializable]
    public class GridCell
    {
        /// <summary>
        /// A new cell is not editable; GenerateMappingJson sets Editable to true on every cell it
        /// builds.
        /// </summary>
        public GridCell()
        {
            Editable = false;
        }

        public bool Editable { get; set; }
        public object Value { get; set; }
        public string Key { get; set; }
        public string ColorHex { get; set; }
    }
    /// <summary>
    /// A list of cells that can also look cells up by Key. Cells has a public setter, which is why
    /// the indexers check it for null while the other members use it directly.
    /// </summary>
    [Serializable]
    public class GridCells : System.Collections.Generic.IList<GridCell>
    {
        public GridCells()
        {
            Cells = new System.Collections.Generic.List<GridCell>();
        }

        public System.Collections.Generic.List<GridCell> Cells { get; set; }

        /// <summary>
        /// Get returns the first cell with the key, or null. Set stores the given GridCell object
        /// as the Value of every cell with that key, rather than replacing those cells.
        /// </summary>
        public GridCell this[string key]
        {
            get
            {
                if (Cells != null) return Cells.FirstOrDefault(cell => cell.Key == key);
                return null;
            }
            set
            {
                if (Cells != null)
                    foreach (
                        var gridCell in
                            Cells.Where(cell => cell.Key == key))
                    {
                        gridCell.Value = value;
                    }
            }
        }

        /// <summary>
        /// An index at or beyond Count gives null on get and is ignored on set. Set, like the key
        /// indexer, writes the given GridCell into the existing cell's Value.
        /// </summary>
        public GridCell this[int index]
        {
            get
            {
                if (Cells == null || Cells.Count <= index) return null;
                return Cells[index];
            }
            set
            {
                if (Cells != null && Cells.Count > index) Cells[index].Value = value;
            }
        }

        /// <summary>
        /// Cells match on Key and on Value compared with == on object, which is reference equality,
        /// so a separately boxed equal number does not match.
        /// </summary>
        public int IndexOf(GridCell item)
        {
            for (var i = 0; i < Cells.Count; i++)
            {
                if (Cells[i].Key == item.Key && Cells[i].Value == item.Value)
                    return i;
            }
            return -1;
        }

        public void Insert(int index, GridCell item)
        {
            Cells.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            Cells.RemoveAt(index);
        }

        public void Add(GridCell item)
        {
            Cells.Add(item);
        }

        public void Clear()
        {
            Cells.Clear();
        }

        public bool Contains(GridCell item)
        {
            return Cells.Any(cell => cell.Key == item.Key && cell.Value == item.Value);
        }

        public void CopyTo(GridCell[] array, int arrayIndex)
        {
            throw new Exception("Not support this method.");
        }

        public int Count
        {
            get { return Cells.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Returns right after removing the first match, which also ends the enumeration before the
        /// changed list would be iterated again.
        /// </summary>
        public bool Remove(GridCell item)
        {
            foreach (var gridCell in Cells.Where(cell => cell.Key == item.Key && cell.Value == item.Value))
            {
                Cells.Remove(gridCell);
                return true;
            }
            return false;
        }

        public System.Collections.Generic.IEnumerator<GridCell> GetEnumerator()
        {
            return Cells.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Cells.GetEnumerator();
        }
    }

    [Serializable]
    public class GridRow
    {
        public GridRow()
        {
            Cells = new GridCells();
        }
        public bool Editable { get; set; }
        public bool Selectable { get; set; }
        public GridCells Cells { get; set; }
    }
    [Serializable]
    public class GridRowEventArgs : EventArgs
    {

        /// <summary>
        /// Handlers start from a row that is neither editable nor selectable.
        /// </summary>
        public GridRowEventArgs()
        {
            Row = new GridRow { Editable = false, Selectable = false };
        }

        public GridRow Row { get; set; }
    }
    [Serializable]
    public class GridCellEventArgs : EventArgs
    {
        public GridCell Cell { get; set; }
    }

    /// <summary>
    /// Each property holds the name of a client function. Serializable lets the grid keep this
    /// object in ViewState, and InnerProperty persistence lets page markup set each property as a
    /// nested element.
    /// </summary>
    [Serializable]
    public class ClientEvents
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string GridComplete { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string OnSelectAll { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string BeforeSelectRow { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string OndblClickRow { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string OnSelectRow { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string BeforeShowEditForm { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string BeforeShowInsertForm { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string AfterShowForm { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string BeforeInlineEditFormSubmit { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string BeforeFormSubmit { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string BeforeSubmitDelete { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string AfterSubmitDelete { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string AfterFormEdtiComplete { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string FormSubmittedError { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string FormDeleteSubmittedError { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string BeforeShowColumnsForm { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string AfterShowColumnsForm { get; set; }


    }
    #endregion
}

/*
 * Extends GridView so that an empty grid still shows its column headers and a message row, and so
 * that a populated grid can be wrapped in a container div for frozen headers and columns. Render
 * picks one of three paths: a hand-built table for empty data, captured base markup with its first
 * bare div tag rewritten, or plain base rendering. OnInit registers the embedded fixedtable script
 * include, and OnPreRender emits a document-ready script that applies fixedTable inside each
 * container. Setting FreezeRows can turn on FreezeHeader, which can default GridHeight. Freeze
 * settings must be in place before OnInit for the include to be registered.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Lorrerex.eSolution.Controls
{
    [ThemeableAttribute(true)]
    public class CustomGridView : GridView
    {
        /// <summary>
        /// Read by Render, OnPreRender and OnInit to decide whether to wrap the output and emit the
        /// freeze scripts.
        /// </summary>
        private bool bFreezeHeader = false;
        /// <summary>
        /// When true, Render replaces the base output for an empty grid with RenderEmptyContent.
        /// </summary>
        private bool addEmptyHeaders = true;
        private string _EmptyDataCellCssClass;
        private string _DefaultHeaderStyle;
        /// <summary>
        /// Holds one character per column index, where '0' hides a header cell and '1' shows it,
        /// and is read only by RenderEmptyContent.
        /// </summary>
        private string _ColumnStatus;

        public bool AddEmptyHeaders
        {
            get { return addEmptyHeaders; }
            set { addEmptyHeaders = value; }
        }
        public string EmptyDataCellCssClass
        {
            get
            {
                return _EmptyDataCellCssClass;
            }

            set
            {
                _EmptyDataCellCssClass = value;
            }
        }
        public string DefaultHeaderStyle
        {
            get
            {
                return _DefaultHeaderStyle;
            }

            set
            {
                _DefaultHeaderStyle = value;
            }
        }
        public string ColumnStatus
        {
            get
            {
                return _ColumnStatus;
            }

            set
            {
                _ColumnStatus = value;
            }
        }

        public bool FreezeHeader
        {
            get
            {
                return bFreezeHeader;
            }

            // Turning this on sets GridHeight to 400px only while it is still empty, so a height
            // set earlier is kept and one set later wins; turning it off does not clear the
            // height.
            set
            {
                bFreezeHeader = value;
                if (bFreezeHeader)
                {
                    if (gridHeight == Unit.Empty)
                        gridHeight = Unit.Pixel(400);
                }
            }
        }

        private int freezeRows = 0;
        public int FreezeRows
        {
            get
            {
                return freezeRows;
            }
            // Any value of 1 or more also sets FreezeHeader, with its height default, while zero
            // or a negative value leaves FreezeHeader as it was.
            set
            {
                freezeRows = value;
                if (freezeRows >= 1)
                {
                    FreezeHeader = true;
                }
            }
        }

        private int freezeColumns = 0;
        public int FreezeColumns
        {
            get
            {
                return freezeColumns;
            }
            set
            {
                freezeColumns = value;
            }
        }

        /// <summary>
        /// Passed to the client script as fixedColumnWidth.
        /// </summary>
        private int iFreezeColumnWidth = 0;
        [Browsable(true)]
        [Category("Freeze")]
        [DefaultValue("0")]
        [Description("")]
        public int FreezeColumnWidth
        {
            get
            {
                return iFreezeColumnWidth;
            }
            set
            {
                iFreezeColumnWidth = value;
            }
        }

        /// <summary>
        /// The script receives only its numeric Value, so 400px becomes "var maintbheight = 400;".
        /// </summary>
        Unit gridHeight = Unit.Empty;
        [Browsable(true)]
        [Category("Freeze")]
        [Description("Grid height, this is actually height of <DIV> tag not of <table> which can be set through Height.")]
        public Unit GridHeight
        {
            get
            {
                return gridHeight;
            }
            set
            {
                gridHeight = value;
            }
        }

        Unit gridWidth = Unit.Empty;
        [Browsable(true)]
        [Category("Freeze")]
        [Description("Grid width, this is actually width of <DIV> tag not of <table> which can be set through Width.")]
        public Unit GridWidth
        {
            get
            {
                return gridWidth;
            }
            set
            {
                gridWidth = value;
            }
        }

        bool useFrame = false;
        [Browsable(false)]
        [Category("Freeze")]
        [Description(".")]
        public bool UseFrame
        {
            get
            {
                return useFrame;
            }
            set
            {
                useFrame = value;
            }
        }

        /// <summary>
        /// When true, Render wraps the output even without freezing, using inline height, width and
        /// overflow instead of FreezeContainerCss; it does not trigger the script.
        /// </summary>
        bool bShowInFrame = false;
        [Browsable(false)]
        [Category("Freeze")]
        [Description(".")]
        public bool ShowInFrame
        {
            get
            {
                return bShowInFrame;
            }
            set
            {
                bShowInFrame = value;
            }
        }

        string sFreezeTableCss = string.Empty;
        [Browsable(true)]
        [Category("Freeze")]
        [Description("Class of table.")]
        public string FreezeTableCss
        {
            get
            {
                return sFreezeTableCss;
            }
            set
            {
                sFreezeTableCss = value;
            }
        }

        string sFreezeHeaderCss = string.Empty;
        [Browsable(true)]
        [Category("Freeze")]
        [Description("Class of table header.")]
        public string FreezeHeaderCss
        {
            get
            {
                return sFreezeHeaderCss;
            }
            set
            {
                sFreezeHeaderCss = value;
            }
        }

        /// <summary>
        /// All three freeze classes must be non-empty for OnPreRender to emit the script; this one
        /// is also the wrapping div's class and the jQuery selector.
        /// </summary>
        string sFreezeContainerCss = string.Empty;
        [Browsable(true)]
        [Category("Freeze")]
        [Description("Class of table container.")]
        public string FreezeContainerCss
        {
            get
            {
                return sFreezeContainerCss;
            }
            set
            {
                sFreezeContainerCss = value;
            }
        }

        public SortDirection GridViewSortDirection
        {
            // Kept in ViewState so it survives postbacks; the first read stores and returns
            // Ascending.
            get
            {
                if (ViewState["sortDirection"] == null)
                    ViewState["sortDirection"] = SortDirection.Ascending;

                return (SortDirection)ViewState["sortDirection"];
            }
            set { ViewState["sortDirection"] = value; }
        }

        /// <summary>
        /// Keys are column indexes as decimal strings, and the values replace header text only when
        /// the empty-data table is rendered.
        /// </summary>
        Dictionary<string, string> dRenderHeaderText = null;
        public Dictionary<string, string> RenderHeaderText
        {
            get { return dRenderHeaderText; }
            set { dRenderHeaderText = value; }
        }

        /// <summary>
        /// Builds a standalone Table styled like the grid, with one header cell per column and one
        /// message row spanning every column, and renders it inside a scrolling div whose id is
        /// "div_" plus the grid ID.
        /// </summary>
        protected virtual void RenderEmptyContent(HtmlTextWriter writer)
        {
            //不佈下如果只有checkbox column会出错 
            Table ht = new Table();
            // The table takes the grid's own ID, so client code addressing the grid finds this
            // table while the grid is empty.
            ht.ID = ID;
            ht.CssClass = CssClass;
            ht.GridLines = GridLines;
            ht.BorderStyle = BorderStyle;
            ht.BorderWidth = BorderWidth;
            ht.CellPadding = CellPadding;
            ht.CellSpacing = CellSpacing;
            ht.HorizontalAlign = HorizontalAlign;
            ht.Width = Width;
            ht.CopyBaseAttributes(this);
            // Create the header
            TableRow ohr = new TableRow();
            ht.Rows.Add(ohr);
            // Create a header cell per column

            for (int k = 0; k < this.Columns.Count; k++)
            {
                TableHeaderCell hc = new TableHeaderCell();
                hc.Text = Columns[k].HeaderText;
                // For example, {"2": "Total"} replaces the header of the third column.
                if (RenderHeaderText != null && RenderHeaderText.Count > 0)
                {
                    if (RenderHeaderText.ContainsKey(k.ToString()))
                    {
                        hc.Text = RenderHeaderText[k.ToString()];
                    }
                }

                // With "10" and three columns, column 0 stays visible, column 1 gets display none,
                // and column 2 lies beyond the string and is also hidden; any character other than
                // '0' or '1' leaves the cell as it is.
                if(!string.IsNullOrEmpty(ColumnStatus))
                {
                    if (ColumnStatus.Length > k)
                    {
                        if (ColumnStatus[k] == '0')
                        {
                            hc.Style["display"] = "none";
                            hc.CssClass = "hidecolumn";
                        }
                        else if (ColumnStatus[k] == '1')
                        {
                            hc.Style["display"] = "";
                            hc.CssClass = "";
                        }
                    }
                    else
                    {
                        hc.Style["display"] = "none";
                    }
                }
                // Joins the default class with the column's header class, for example "hdr" and
                // "num" giving "hdr num"; this replaces any class set from ColumnStatus above.
                string HeaderStyle = DefaultHeaderStyle;
                if (!string.IsNullOrEmpty(Columns[k].HeaderStyle.CssClass))
                {
                    HeaderStyle = HeaderStyle+" "+ Columns[k].HeaderStyle.CssClass;
                }
                hc.CssClass = HeaderStyle;
                Unit tf = Columns[k].HeaderStyle.Width;
                hc.Width = Columns[k].HeaderStyle.Width;

                // Assigned after the header width, so the item width is the one the cell keeps.
                Unit te = Columns[k].ItemStyle.Width;
                hc.Width = Columns[k].ItemStyle.Width;
                ohr.Cells.Add(hc);
            }


            //Adding Second Row for Usual Emptydata text
            TableRow r = new TableRow();
            ht.Rows.Add(r);

            TableCell c = new TableCell();
            c.Height = Unit.Pixel(25);
            c.CssClass = _EmptyDataCellCssClass;
            // A template takes precedence; otherwise EmptyDataText is shown, or "No Record!" when
            // that is null or empty.
            if (EmptyDataTemplate != null)
            {
                EmptyDataTemplate.InstantiateIn(c);
            }
            else
            {
                c.Text = ((EmptyDataText != null) && EmptyDataText != "") ? EmptyDataText : "No Record!";
            }
            c.HorizontalAlign = HorizontalAlign.Center;
            // Spans all columns so the message sits under the whole header row.
            c.ColumnSpan = Columns.Count;
            r.Cells.Add(c);

            //Render the Empty List Content
            ht.Style["height"] = "60px";
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Style["overflow-y"] = "scroll";
            if (gridHeight != Unit.Empty)
            {
                div.Style["height"] = gridHeight.ToString();
            }
            div.Style["width"] = gridWidth.ToString();
            div.Style["border-width"] = "1px";
            div.Style["border-color"] = "black";
            div.ID = "div_" + ID;
            div.Controls.Add(ht);
            div.RenderControl(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Width = Width;
            // The grid counts as empty when it has no rows or when its first row is the empty-data
            // row.
            if (addEmptyHeaders &&
                   (Rows.Count == 0 || Rows[0].RowType == DataControlRowType.EmptyDataRow))
            {
                RenderEmptyContent(writer);
            }
            else
            {
                // FreezeRows alone leads to capture but not to the rewrite below, so in that case
                // the captured base markup is written out unchanged.
                if (freezeRows >= 1 || freezeColumns >= 1 || bFreezeHeader || ShowInFrame)
                {
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    HtmlTextWriter w = new HtmlTextWriter(new StringWriter(builder));
                    base.Render(w);

                    var html = builder.ToString();

                    if (freezeColumns >= 1 || bFreezeHeader || ShowInFrame)
                    {
                        int iMatches = 0;
                        // Only the first literal "<div>" (any case, no attributes) is replaced and
                        // later matches are returned as they are; if no bare div tag is present,
                        // nothing changes.
                        html = System.Text.RegularExpressions.Regex.Replace(html, "<div>",
                            match =>
                            {
                                var v = match.NextMatch().Index == 0;
                                iMatches++;
                                if (iMatches == 1)
                                {
                                    if (ShowInFrame)
                                    {
                                        // With ID "gv1", height 400px and width 100%, this yields
                                        // "<div id='divgv1'
                                        // style='height:400px;width:100%;OVERFLOW:auto;'>".
                                        return string.Format("<div id='{0}' style='height:{1};width:{2};OVERFLOW:auto;'>", "div" + this.ID, gridHeight, gridWidth);
                                    }
                                    else
                                    {
                                        // The id "div" plus ID lets the script's outerId find the
                                        // container.
                                        return string.Format("<div class='{0}' id='{1}'>", FreezeContainerCss, "div" + this.ID);
                                    }
                                }
                                else
                                    return match.Value;
                            }, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                    writer.Write(html);
                }
                else
                {
                    base.Render(writer);
                }
            }
        }

        /// <summary>
        /// Passes the call through to the base class unchanged, as do the three overrides below.
        /// </summary>
        protected override void InitializeRow(GridViewRow row, DataControlField[] fields)
        {
            base.InitializeRow(row, fields);
        }

        protected override void OnRowCreated(GridViewRowEventArgs e)
        {
            base.OnRowCreated(e);
        }

        protected override GridViewRow CreateRow(int rowIndex, int dataSourceIndex, DataControlRowType rowType, DataControlRowState rowState)
        {
            return base.CreateRow(rowIndex, dataSourceIndex, rowType, rowState);
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // When rows exist, the header row is rendered in a thead section and the footer row in
            // a tfoot section; pager rows are placed the same way.
            if (Rows.Count > 0)
            {
                UseAccessibleHeader = true;
                //if bind from dataset does not have header type
                HeaderRow.TableSection = TableRowSection.TableHeader;
                FooterRow.TableSection = TableRowSection.TableFooter;
            }
            if (TopPagerRow != null)
            {
                TopPagerRow.TableSection = TableRowSection.TableHeader;
            }
            if (BottomPagerRow != null)
            {
                BottomPagerRow.TableSection = TableRowSection.TableFooter;
            }
            // ShowInFrame on its own emits no script; freezing columns or the header, with all
            // three classes set, is required.
            if (FreezeColumns >= 1 || bFreezeHeader)
            {
                bool bCheck = true;
                if (string.IsNullOrEmpty(FreezeContainerCss) || string.IsNullOrEmpty(FreezeTableCss) || string.IsNullOrEmpty(FreezeHeaderCss))
                    bCheck = false;
                if (bCheck)
                {
                    System.Text.StringBuilder strJs = new System.Text.StringBuilder(1024);
                    strJs.AppendLine("<script type='text/javascript'>");
                    strJs.AppendLine("$(document).ready(function () {");
                    strJs.AppendLine(string.Format("$('.{0}').each(function () ", FreezeContainerCss));
                    strJs.AppendLine("{");
                    strJs.AppendLine("var Id = $(this).get(0).id;");
                    // Width uses the same Value rule: 80% becomes the string "80%", while 600px
                    // becomes the number 600.
                    strJs.AppendLine(string.Format("var maintbheight = {0};", GridHeight.Value));
                    string tableWidth = string.Empty;
                    if (GridWidth.Type == UnitType.Percentage)
                        strJs.AppendLine(string.Format("var maintbwidth = \"{0}%\";", GridWidth.Value));
                    else
                        strJs.AppendLine(string.Format("var maintbwidth = {0};", GridWidth.Value));

                    strJs.AppendLine(string.Format("$('#' + Id + ' .{0}').fixedTable(", FreezeTableCss));
                    strJs.AppendLine("{");
                    strJs.AppendLine(string.Format("width: maintbwidth, height: maintbheight, classHeader: '{0}', fixedColumns: {1}, classColumn: 'fixedColumn', fixedColumnWidth: {2}, outerId: Id", FreezeHeaderCss, FreezeColumns, FreezeColumnWidth));
                    strJs.AppendLine("});");
                    strJs.AppendLine("});");

                    strJs.AppendLine("});");
                    strJs.AppendLine("</script>");
                    // The type and key are fixed, so when several such grids share a page only the
                    // first registered block is emitted; it still visits every element with its
                    // container class, but uses that grid's sizes and column settings.
                    Page.ClientScript.RegisterClientScriptBlock(typeof(CustomDataGrid), "FreezeGridView", strJs.ToString());
                }
            }

            base.OnPreRender(e);
        }

        protected override void OnInit(EventArgs e)
        {
            // Checked at init time, and FreezeRows of 1 or more counts because its setter turns on
            // FreezeHeader; the script URL comes from an embedded web resource.
            if (FreezeColumns >= 1 || FreezeHeader)
            {
                Page.ClientScript.RegisterClientScriptInclude("Lorrerex.eSolution.Controls.js.jquery.fixedtable.js", Page.ClientScript.GetWebResourceUrl(typeof(CustomDataGrid), "Lorrerex.eSolution.Controls.js.jquery.fixedtable.js"));
            }
            base.OnInit(e);
        }
    }
}

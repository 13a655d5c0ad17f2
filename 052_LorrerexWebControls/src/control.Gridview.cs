/*
 * Extends GridView with freeze and live-filter options for the tinytbl and liveFilter jQuery
 * plugins, plus its own layout for empty results. When AddEmptyHeaders is on and there is no data,
 * Render replaces the grid with a hand-built table of header cells and one empty-data cell inside
 * a scrolling div; otherwise the base output is passed through. OnPreRender moves the header,
 * footer and pager rows into thead and tfoot sections, and GetRenderScript builds the client code
 * that attaches tinytbl and optional filtering. The two subclasses load the plugin files in OnInit
 * and register that script in OnPreRender, as script blocks or as startup scripts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

namespace Lorrerex.Web.Controls
{
    [Themeable(true)]
    public class BaseCustomGridView : System.Web.UI.WebControls.GridView
    {
        /// <summary>
        /// True by default, so an empty grid gets the custom empty layout unless this is turned
        /// off.
        /// </summary>
        private bool _addEmptyHeaders = true;
        private bool _freezeHeader;
        private Unit _gridHeight = Unit.Empty;
        private Unit _gridWidth = Unit.Empty;
        private int _freezeRows;
        private int _freezeColumns;
        /// <summary>
        /// Passed to liveFilter as its last argument in GetRenderScript.
        /// </summary>
        private const string LiveFilterDefaultText = "Type here to search...";

        public BaseCustomGridView()
        {
            this.CellPadding = 2;
            ShowInFrame = false;
        }

        public bool AddEmptyHeaders
        {
            get { return _addEmptyHeaders; }
            set { _addEmptyHeaders = value; }
        }

        private string _emptyDataCellCssClass;
        public string EmptyDataCellCssClass
        {
            get { return _emptyDataCellCssClass; }
            set { _emptyDataCellCssClass = value; }
        }

        public string DefaultHeaderStyle
        {
            get;
            set;
        }

        /// <summary>
        /// One character per column, read by RenderEmptyContent: '0' hides that column's header,
        /// '1' shows it, and columns past the end of the string are hidden.
        /// </summary>
        public string ColumnStatus
        {
            get;
            set;
        }

        /// <summary>
        /// When set, the first header cell of the empty layout gets an image button whose click
        /// script sets window.location to this value and returns false, so no postback follows.
        /// </summary>
        public string AddLink
        {
            get;
            set;
        }

        public bool FreezeHeader
        {
            get { return _freezeHeader; }
            // Turning it on fills in a 400 pixel GridHeight only if none was set.
            set
            {
                _freezeHeader = value;
                if (_freezeHeader)
                {
                    if (_gridHeight == Unit.Empty) _gridHeight = Unit.Pixel(400);
                }
            }
        }

        public bool FreezeFooter
        {
            get;
            set;
        }

        public int FreezeRows
        {
            get { return _freezeRows; }
            // Any count of one or more forces FreezeHeader on; zero does not switch it off again.
            set
            {
                _freezeRows = value;
                if (_freezeRows >= 1)
                {
                    FreezeHeader = true;
                }
            }
        }

        public int FreezeColumns
        {
            get { return _freezeColumns; }
            set
            {
                _freezeColumns = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.DefaultValue("0")]
        [System.ComponentModel.Description("")]
        public int FreezeColumnWidth
        {
            get;
            set;
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description("Grid height, this is actually height of <DIV> tag not of <table> which can be set through Height.")]
        [Obsolete("")]
        public Unit GridHeight
        {
            get { return _gridHeight; }
            set { _gridHeight = value; }
        }

        /// <summary>
        /// Its value sets the width style of the empty-layout div, and Unit.Empty gives an empty
        /// width string; the tinytbl script uses Width and Height instead.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description("Grid width, this is actually width of <DIV> tag not of <table> which can be set through Width.")]
        [Obsolete("")]
        public Unit GridWidth
        {
            get { return _gridWidth; }
            set { _gridWidth = value; }
        }


        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description(".")]
        public bool UseFrame
        {
            get;
            set;
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description(".")]
        public bool ShowInFrame
        {
            get;
            set;
        }
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Design")]
        [System.ComponentModel.Description(".")]
        public bool LiveFilter
        {
            set;
            get;
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Design")]
        [System.ComponentModel.Description(".")]
        public string LiveFilterText
        {
            get;
            set;
        }

        /// <summary>
        /// Kept in ViewState so it survives postbacks; when nothing was saved, the first read
        /// stores Ascending and returns it.
        /// </summary>
        public System.Web.UI.WebControls.SortDirection GridViewSortDirection
        {
            get
            {
                if (ViewState["sortDirection"] == null)
                    ViewState["sortDirection"] = System.Web.UI.WebControls.SortDirection.Ascending;

                return (System.Web.UI.WebControls.SortDirection)ViewState["sortDirection"];
            }
            set { ViewState["sortDirection"] = value; }
        }

        /// <summary>
        /// Header text overrides for the empty layout, keyed by column index as a string: an entry
        /// "2" replaces the third column's header text.
        /// </summary>
        private Dictionary<string, string> _renderHeaderText;

        public Dictionary<string, string> RenderHeaderText
        {
            get { return _renderHeaderText; }
            set { _renderHeaderText = value; }
        }

        /// <summary>
        /// Builds the empty view from server controls: a table that carries the grid's ID, class,
        /// borders, spacing and width; one header row with a cell per declared column; and one data
        /// row whose single cell spans them all. The table sits in a vertically scrolling div with
        /// the id "div_" plus ID and the grid's Height when set, and that div is rendered straight
        /// to the writer.
        /// </summary>
        private void RenderEmptyContent(HtmlTextWriter writer)
        {
            Table table = new Table()
            {
                ID = this.ID,
                CssClass = this.CssClass,
                GridLines = this.GridLines,
                BorderStyle = this.BorderStyle,
                BorderWidth = this.BorderWidth,
                CellPadding = this.CellPadding,
                CellSpacing = this.CellSpacing,
                HorizontalAlign = this.HorizontalAlign,
                Width = this.Width,
            };
            // CopyBaseAttributes brings over the grid's access key, tab index, tooltip, enabled
            // state and custom attributes.
            table.CopyBaseAttributes(this);
            System.Web.UI.WebControls.TableRow header = new System.Web.UI.WebControls.TableRow();
            table.Rows.Add(header);
            for (int i = 0; i < this.Columns.Count; i++)
            {
                TableHeaderCell head = new TableHeaderCell();
                head.Text = this.Columns[i].HeaderText;
                if (i == 0 && !string.IsNullOrEmpty(this.AddLink))
                {
                    ImageButton ibtnAdd = new ImageButton()
                    {
                        ID = "lbl_ADD",
                        ImageUrl = string.Format("/TimeSolution/Images/addrow.gif", new string[] { }),
                        OnClientClick = "javascript: try { window.location = '" + this.AddLink + "' } catch(e) { alert(e); } return false;"
                    };
                    head.Controls.Add(ibtnAdd);
                }
                if (_renderHeaderText != null && _renderHeaderText.Count > 0)
                {
                    if (_renderHeaderText.ContainsKey(i.ToString()))
                    {
                        head.Text = _renderHeaderText[i.ToString()];
                    }
                }
                // With ColumnStatus "101" and four columns, columns 0 and 2 stay visible, column 1
                // is hidden by its '0', and column 3 is hidden because it lies past the end of the
                // string. Only the display style outlives this block, since CssClass is reassigned
                // below.
                if (!string.IsNullOrEmpty(ColumnStatus))
                {
                    if (this.ColumnStatus.Length > i)
                    {
                        if (ColumnStatus[i] == '0')
                        {
                            head.Style["display"] = "none";
                            head.CssClass = "hidecolumn";
                        }
                        else if (ColumnStatus[i] == '1')
                        {
                            head.Style["display"] = "";
                            head.CssClass = "";
                        }
                    }
                    else
                    {
                        head.Style["display"] = "none";
                    }
                }
                // The header class is DefaultHeaderStyle followed by the column's own header
                // class, separated by a space; with DefaultHeaderStyle unset and a column class
                // "num", this gives " num".
                string tmp = this.DefaultHeaderStyle;
                if (!string.IsNullOrEmpty(this.Columns[i].HeaderStyle.CssClass))
                {
                    tmp += " " + this.Columns[i].HeaderStyle.CssClass;
                }
                head.CssClass = tmp;
                // The item-style width is assigned last, so it is the width the header cell keeps.
                head.Width = this.Columns[i].HeaderStyle.Width;
                head.Width = this.Columns[i].ItemStyle.Width;
                header.Cells.Add(head);
            }
            System.Web.UI.WebControls.TableRow tableRow = new System.Web.UI.WebControls.TableRow();
            table.Rows.Add(tableRow);
            System.Web.UI.WebControls.TableCell emptytableRow = new System.Web.UI.WebControls.TableCell()
            {
                Height = Unit.Pixel(25),
                CssClass = this._emptyDataCellCssClass,
            };
            // A template takes precedence; without one, the cell shows EmptyDataText, or "No
            // Record!" when that is null or empty.
            if (this.EmptyDataTemplate != null)
            {
                this.EmptyDataTemplate.InstantiateIn(emptytableRow);
            }
            else
            {
                emptytableRow.Text = !String.IsNullOrEmpty(this.EmptyDataText) ? this.EmptyDataText : "No Record!";
            }
            emptytableRow.HorizontalAlign = HorizontalAlign.Center;
            emptytableRow.ColumnSpan = this.Columns.Count;
            tableRow.Cells.Add(emptytableRow);
            table.Style["height"] = "60px";
            HtmlGenericControl dv = new HtmlGenericControl("div");
            dv.Style["overflow-y"] = "scroll";
            if (this.Height != Unit.Empty)
            {
                dv.Style["height"] = this.Height.ToString();
            }
            dv.Style["width"] = this._gridWidth.ToString();
            dv.Style["border-width"] = "1px";
            dv.Style["border-color"] = "black";
            dv.ID = "div_" + this.ID;
            dv.Controls.Add(table);
            dv.RenderControl(writer);
        }

        /// <summary>
        /// The empty layout replaces base rendering entirely; otherwise the base output is buffered
        /// into a string and written unchanged.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            this.Width = this.Width;
            this.Height = this.Height;
            if (_addEmptyHeaders && (this.Rows.Count == 0 || this.Rows[0].RowType == DataControlRowType.EmptyDataRow))
            {
                RenderEmptyContent(writer);
            }
            else
            {
                StringBuilder _webBuilder = new StringBuilder();
                StringWriter _stringLayoutWriter = new StringWriter(_webBuilder);
                HtmlTextWriter _layoutWriter = new HtmlTextWriter(_stringLayoutWriter);
                base.Render(_layoutWriter);
                string html = _webBuilder.ToString();

                writer.Write(html);
            }
        }

        /// <summary>
        /// The header row renders as th cells inside thead, and the footer row inside tfoot, only
        /// when data rows exist; pager rows are moved on their own null checks.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (this.Rows.Count > 0)
            {
                this.UseAccessibleHeader = true;
                this.HeaderRow.TableSection = System.Web.UI.WebControls.TableRowSection.TableHeader;
                this.FooterRow.TableSection = System.Web.UI.WebControls.TableRowSection.TableFooter;
            }
            if (this.TopPagerRow != null) this.TopPagerRow.TableSection = System.Web.UI.WebControls.TableRowSection.TableHeader;
            if (this.BottomPagerRow != null) this.BottomPagerRow.TableSection = System.Web.UI.WebControls.TableRowSection.TableFooter;
            base.OnPreRender(e);
        }

        /// <summary>
        /// Produces two pieces: a ready handler, and a named function AttachTinytbl followed by the
        /// server ID, which the handler calls first. The function name uses ID, while the tinytbl
        /// target uses ClientID.
        /// </summary>
        public string GetRenderScript()
        {
            StringBuilder script = new StringBuilder(1024);
            script.AppendLine("$(document).ready(function () {");
            script.AppendLine("    AttachTinytbl" + this.ID + "();");
            // With frozen columns, a checkbox with id chk plus ID switches between the plain and
            // the frozen view. Checked destroys tinytbl and enables the txtLF box; unchecked
            // disables the box and attaches tinytbl again. The page must provide both elements.
            if (FreezeColumns >= 1)
            {
                script.AppendLine("    $(\"#chk" + this.ID + "\").change(function () {\r\n" +
                                  "                                            if ($(\"#chk" + this.ID + "\").is(\":checked\")) {\r\n" +
                                  "                                                $(\"#" + this.ClientID + "\").tinytbl(\"destroy\");\r\n" +
                                  "                                                $(\"#txtLF" + this.ID + "\").prop(\"disabled\", false);\r\n" +
                                  "                                            } else {\r\n" +
                                  "                                                $(\"#txtLF" + this.ID + "\").prop(\"disabled\", true);\r\n" +
                                  "                                                AttachTinytbl" + this.ID + "();\r\n" +
                                  "                                            }\r\n" +
                                  "                                        });");
            }
            // Filtering applies to every table inside the element with id div plus ID, seeded with
            // the current text of the txtLF box.
            if (LiveFilter)
            {
                script.AppendLine("    $(\"#div" + this.ID + " table\").each(function(){");
                script.AppendLine("        $(this).liveFilter(\"basic\", { speed: \"2000\" }, $(\"#txtLF" + this.ID + "\").val(), \"" + LiveFilterDefaultText + "\");");
                script.AppendLine("    });");
            }
            script.AppendLine("});");

            script.AppendLine("function AttachTinytbl" + this.ID + "() {");
            // Checked checkboxes are tagged with a tempvalue attribute before tinytbl runs and get
            // their checked attribute back afterwards.
            script.AppendLine("    $('input:checkbox[checked=\"checked\"]').attr('tempvalue', 'checked'); ");
            script.AppendLine(string.Format("    $('#{0}').tinytbl(", this.ClientID));
            script.AppendLine("    {");
            script.AppendLine("        direction: 'ltr',      // text-direction (default: 'ltr')");
            if (this.FreezeHeader) script.AppendLine("        thead: true,       // fixed table thead");
            if (this.FreezeFooter) script.AppendLine("        tfoot: true,       // fixed table tfoot");
            if (this.FreezeColumns > 0) script.AppendLine(string.Format("        cols: {0},          // fixed number of columns", this.FreezeColumns.ToString()));
            // Percentage units keep their percent sign and other units become pixels: a Width of
            // 80% gives width '80%', and a Height of 300px gives height '300px'.
            if (this.Width != Unit.Empty)
                script.AppendLine(string.Format("        width: '{0}',     // table width (default: 'auto')", this.Width.Type == UnitType.Percentage ? this.Width.Value + "%" : this.Width.Value + "px"));
            if (this.Height != Unit.Empty)
                script.AppendLine(string.Format("        height: '{0}',    // table height (default: 'auto')", this.Height.Type == UnitType.Percentage ? this.Height.Value + "%" : this.Height.Value + "px"));
            script.AppendLine("    });");
            script.AppendLine("    $('input:checkbox[tempvalue=\"checked\"]').attr('checked', 'checked'); ");
            script.AppendLine("}");

            return script.ToString();
        }
    }

    [Themeable(true)]
    public sealed class CustomGridView : BaseCustomGridView
    {
        /// <summary>
        /// The base runs first to set the table sections, then the setup script is registered as a
        /// client script block keyed by ClientID.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            bool Render = this.FreezeHeader || this.FreezeColumns > 0 || this.FreezeFooter;
            if (Render)
            {
                this.Page.ClientScript.RegisterClientScriptBlock(typeof(CustomGridView), "FreezeGridView" + this.ClientID, this.GetRenderScript(), true);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The freeze flags and LiveFilter are read here in OnInit, so they must come from
            // markup. The plugin include uses one fixed key per page, while each grid adds its own
            // stylesheet link to Page.Header, which needs a head element marked runat=server.
            if (FreezeColumns >= 1 || FreezeHeader || FreezeFooter)
            {
                string jsURL = this.Page.ClientScript.GetWebResourceUrl(typeof(CustomGridView), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.js");
                this.Page.ClientScript.RegisterClientScriptBlock(typeof(CustomGridView), "jquery.ui.tinytbl", "\n<script src='" + HttpContext.Current.Server.HtmlEncode(jsURL) + "'></script>");

                string tableCSS = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.css");
                var cssLink = new System.Web.UI.LiteralControl(string.Format("<link rel='stylesheet' text='text/css' href='{0}' />", tableCSS));
                this.Page.Header.Controls.Add(cssLink);
            }
            // The liveFilter script is registered separately and only when LiveFilter is on; its
            // setup code comes from GetRenderScript, which is registered only when something is
            // frozen.
            if (this.LiveFilter)
            {
                string jsURL = this.Page.ClientScript.GetWebResourceUrl(typeof(CustomGridView), "Lorrerex.Web.Controls.js.jquery.livefilter.js");
                this.Page.ClientScript.RegisterClientScriptBlock(typeof(CustomGridView), "cGVjs.jquery.livefilter.js", "\n<script src='" + HttpContext.Current.Server.HtmlEncode(jsURL) + "'></script>");
            }
            base.OnInit(e);
        }
    }

    /// <summary>
    /// Same setup as CustomGridView, but every script goes through startup scripts, which are
    /// written at the end of the form after the grid markup.
    /// </summary>
    public class CustomGridView2 : BaseCustomGridView
    {
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            bool Render = this.FreezeHeader || this.FreezeColumns > 0 || this.FreezeFooter;
            if (Render)
            {
                // Registers under typeof(CustomGridView) rather than its own type, so it shares
                // the "FreezeGridView" key prefix with CustomGridView in the startup-script set.
                this.Page.ClientScript.RegisterStartupScript(typeof(CustomGridView), "FreezeGridView" + this.ClientID, this.GetRenderScript(), true);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The plugin include and the stylesheet link follow the same rules as in
            // CustomGridView, keyed under this type.
            if (FreezeColumns >= 1 || FreezeHeader || FreezeFooter)
            {
                string jsURL = this.Page.ClientScript.GetWebResourceUrl(typeof(CustomGridView2), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.js");
                this.Page.ClientScript.RegisterStartupScript(typeof(CustomGridView2), "jquery.ui.tinytbl", "\n<script src='" + HttpContext.Current.Server.HtmlEncode(jsURL) + "'></script>");

                string tableCSS = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.css");
                var cssLink = new System.Web.UI.LiteralControl(string.Format("<link rel='stylesheet' text='text/css' href='{0}' />", tableCSS));
                this.Page.Header.Controls.Add(cssLink);
            }
            if (this.LiveFilter)
            {
                string jsURL = this.Page.ClientScript.GetWebResourceUrl(typeof(CustomGridView2), "Lorrerex.Web.Controls.js.jquery.livefilter.js");
                this.Page.ClientScript.RegisterStartupScript(typeof(CustomGridView2), "cGVjs.jquery.livefilter.js", "\n<script src='" + HttpContext.Current.Server.HtmlEncode(jsURL) + "'></script>");
            }
            base.OnInit(e);
        }
    }
}

/*
 * Extends the DataGrid with styling defaults and options for frozen headers, rows and columns.
 * Render lets the base grid write its table into a string and then rewrites that markup. It adds
 * blank header rows, wraps the table in a div when freezing, and wraps the first row in thead and
 * the rest in tbody. FrozenScript turns the same freeze properties into a jQuery tinytbl call
 * aimed at the grid's ClientID, which subclasses register on the page. The setters cascade:
 * FreezeRows turns on FreezeHeader, which fills in default sizes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;

namespace Lorrerex.Web.Controls
{
    [System.ComponentModel.Editor("System.Web.UI.Design.WebControls.DataGridComponentEditor, System.Design, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.ComponentModel.ComponentEditor))]
    [System.ComponentModel.Designer("System.Web.UI.Design.WebControls.DataGridDesigner, System.Design, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class BaseCustomDataGrid : System.Web.UI.WebControls.DataGrid
    {
        /// <summary>
        /// Backing fields for the freeze options; sizes start as Unit.Empty, which FrozenScript
        /// treats as unset and leaves out of the script.
        /// </summary>
        private bool _freezeHeader = false;
        private string _emptyHeaderClass = "";
        private int _addEmptyHeaders = 0;
        private Unit _gridHeight = Unit.Empty;
        private Unit _gridWidth = Unit.Empty;
        private int _freezeRows = 0;
        private int _freezeColumns = 0;
        private string _browser = "IE";
        private string _freezeTableCss = string.Empty;
        private string _freezeHeaderCss = string.Empty;
        private string _freezeContainerCss = string.Empty;
        private Unit _adjustWidth = Unit.Empty;

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.DefaultValue("false")]
        [System.ComponentModel.Description("Fix Header.")]
        public bool FreezeHeader
        {
            get { return _freezeHeader; }
            // Turning the header freeze on also makes header cells render as th elements, and it
            // fills in a 400 by 920 pixel box only where GridHeight or GridWidth was still empty;
            // turning it off leaves those values in place.
            set
            {
                _freezeHeader = value;
                if (_freezeHeader)
                {
                    UseAccessibleHeader = true;
                    if (_gridHeight == Unit.Empty) _gridHeight = 400;
                    if (_gridWidth == Unit.Empty) _gridWidth = 920;
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.DefaultValue("false")]
        [System.ComponentModel.Description("Fix Footer.")]
        public bool FreezeFooter
        {
            get;
            set;
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.DefaultValue("0")]
        [System.ComponentModel.Description("Freeze Data Rows.")]
        public int FreezeRows
        {
            get { return _freezeRows; }
            set
            {
                // Any count of one or more forces FreezeHeader on; setting it back to zero does
                // not switch the header freeze off.
                _freezeRows = value;
                if (_freezeRows >= 1)
                {
                    FreezeHeader = true;
                }
            }
        }

        /// <summary>
        /// Read by Render to decide whether the table gets its wrapping div, and by FrozenScript as
        /// the cols option.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.DefaultValue("0")]
        [System.ComponentModel.Description("Specify no. of columns to freeze in the grid, it freeze columns from the left.")]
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

        /// <summary>
        /// Number of blank header rows Render inserts under the header row; zero or less adds none.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.DefaultValue("0")]
        [System.ComponentModel.Description("It will add empty rows.")]
        public int AddEmptyHeaders
        {
            get { return _addEmptyHeaders; }
            set { _addEmptyHeaders = value; }
        }

        /// <summary>
        /// Written as-is into the class attribute of each blank row Render adds.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description("Class of empty rows.")]
        public string EmptyHeaderClass
        {
            get { return _emptyHeaderClass; }
            set { _emptyHeaderClass = value; }
        }

        /// <summary>
        /// Only FrozenScript reads this, as the pixel height handed to tinytbl; the same holds for
        /// GridWidth below.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description("Grid height, this is actually height of <DIV> tag not of <table> which can be set through Height.")]
        public Unit GridHeight
        {
            get { return _gridHeight; }
            set { _gridHeight = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description("Grid width, this is actually width of <DIV> tag not of <table> which can be set through Width.")]
        public Unit GridWidth
        {
            get { return _gridWidth; }
            set { _gridWidth = value; }
        }

        public string Browser
        {
            get { return _browser; }
            set { _browser = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description("Class of table.")]
        public string FreezeTableCss
        {
            get { return _freezeTableCss; }
            set { _freezeTableCss = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description("Class of table header.")]
        public string FreezeHeaderCss
        {
            get { return _freezeHeaderCss; }
            set { _freezeHeaderCss = value; }
        }

        /// <summary>
        /// Class of the div that Render puts around the table when columns or the header are
        /// frozen.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description("Class of table container.")]
        public string FreezeContainerCss
        {
            get { return _freezeContainerCss; }
            set { _freezeContainerCss = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Freeze")]
        [System.ComponentModel.Description("")]
        public Unit AdjustWidth
        {
            get { return _adjustWidth; }
            set { _adjustWidth = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Sorting")]
        [System.ComponentModel.Description("")]
        public bool MultipleSorting
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the default look: CSS classes for the header, footer, rows and grid, a one-unit
        /// dark border with both grid lines, numeric paging centred at the bottom, and ten rows a
        /// page. Properties set in markup are applied after construction, so they override these.
        /// </summary>
        public BaseCustomDataGrid()
        {
            MultipleSorting = false;
            this.HeaderStyle.CssClass = "GridHeader";
            this.FooterStyle.CssClass = "GridHeader";
            this.ItemStyle.CssClass = "GridNormal";
            this.AlternatingItemStyle.CssClass = "GridAlternate";
            this.CssClass = "Grid";
            this.BorderColor = Color.FromArgb(47, 33, 98);
            this.BorderWidth = Unit.Parse("1");
            this.GridLines = System.Web.UI.WebControls.GridLines.Both;
            this.CellPadding = 2;
            this.CellSpacing = 0;
            this.PagerStyle.Mode = System.Web.UI.WebControls.PagerMode.NumericPages;
            this.PagerStyle.Position = System.Web.UI.WebControls.PagerPosition.Bottom;
            this.PagerStyle.HorizontalAlign = HorizontalAlign.Center;
            this.PagerStyle.ForeColor = Color.FromArgb(0, 0, 255);
            this.PageSize = 10;
        }

        /// <summary>
        /// Mono's DataGrid saves its ControlStyle (Width …) at [9] of its view state but restores it from [8]
        /// and reads [9] as columns, which fails on every postback once a style was set: move it where it is read.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            object[] state = savedState as object[];
            // Only an 11-slot array whose slot 9 holds something other than an object array is
            // rewritten, so state that is already in the expected shape passes to the base
            // untouched.
            if (state != null && state.Length == 11 && state[9] != null && !(state[9] is object[]))
            {
                state[8] = state[9];
                state[9] = null;
            }
            base.LoadViewState(savedState);
        }

        protected override void Render(HtmlTextWriter output)
        {
            // The base grid renders into a private buffer, so its HTML can be edited as a string
            // before anything reaches the real output.
            StringBuilder _webBuilder = new StringBuilder();

            StringWriter _stringLayoutWriter = new StringWriter(_webBuilder);
            HtmlTextWriter _layoutWriter = new HtmlTextWriter(_stringLayoutWriter);
            base.Render(_layoutWriter);
            string html = _webBuilder.ToString();

            StringBuilder sout = new StringBuilder(1024);
            // Any freeze option or any blank header rows take this branch; otherwise only the
            // thead and tbody wrapping in the else branch happens.
            if ((_freezeRows >= 1) || (_addEmptyHeaders >= 1) || (_freezeColumns >= 1) || _freezeHeader)
            {
                if (_addEmptyHeaders >= 1)
                {
                    // With one blank row and three columns, this builds a TR of three TH cells
                    // classed leftBorder, innerBorder and rightBorder; with one column the
                    // last-column check wins and the single cell is rightBorder. Columns holds
                    // only declared columns, so a grid without any gets empty TR elements.
                    string Headers = "";
                    for (int h = 1; h <= _addEmptyHeaders; h++)
                    {
                        Headers += "<TR class='" + this.EmptyHeaderClass + "' >";
                        for (int c = 0; c < Columns.Count; c++)
                        {
                            string _class = string.Empty; ;
                            if (c == 0) _class = "leftBorder";
                            if (c == Columns.Count - 1) _class = "rightBorder";
                            if ((c > 0) && (c < Columns.Count - 1)) _class = "innerBorder";
                            Headers += "<TH class='" + _class + "' >&nbsp;</TH>";
                        }
                        Headers += "</TR>";
                    }
                    // The blank rows go straight after the first closing tr, which is the header
                    // row; IndexOf is case-sensitive and returns -1 when no lowercase tag exists,
                    // and then no rows are added.
                    int index = html.IndexOf("</tr>");
                    if (_addEmptyHeaders >= 1 && index >= 0)
                    {
                        string first = html.Substring(0, index + 5);
                        string second = html.Substring(index + 5);
                        html = first + Headers + second;
                    }
                }
                // The wrapper's id is "div" followed by the server ID, not the ClientID.
                if ((_freezeColumns >= 1) || (_freezeHeader))
                {
                    html = string.Format("<div class='{0}' id='{1}'>{2}</div>", FreezeContainerCss, "div" + this.ID, html);
                }

                // The first opening tag gains a thead and the second one a tbody, so every data
                // row falls inside it.
                int matches = 0;
                // The blank rows are written with uppercase TR, but the match ignores case, so the
                // first blank row is the second match and tbody opens there; the blank rows
                // therefore sit inside tbody. A grid with only a header row gets thead and no
                // tbody.
                html = System.Text.RegularExpressions.Regex.Replace(
                    html,
                    @"<tr",
                    match =>
                      {
                          matches++;
                          if (matches == 1)
                          {
                              return "<thead><tr";
                          }
                          else if (matches == 2)
                          {
                              return "<tbody><tr";
                          }
                          else
                              return match.Value;
                      },
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                // The same pass over closing tags ends thead after the first row and tbody after
                // the last (NextMatch().Index is 0 only when there is no further match).
                matches = 0;
                // Example: a header plus two data rows gives three closing tags. The first closes
                // thead, the second stays as it is, and the third, which has no next match, also
                // closes tbody. With a single row, the first-match check runs before the last-row
                // check, so only thead is closed, which matches the opening pass.
                html = System.Text.RegularExpressions.Regex.Replace(
                    html,
                    @"</tr>",
                    match =>
                    {
                        bool last = (match.NextMatch().Index == 0);
                        matches++;
                        if (matches == 1)
                        {
                            return "</tr></thead>";
                        }
                        else if (last)
                        {
                            return "</tr></tbody>";
                        }
                        else
                            return match.Value;
                    },
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                output.Write(sout + html);
            }
            else
            {
                // The same thead and tbody pass as above, applied to the unaltered base markup
                // when no freeze option or blank rows are set.
                int matches = 0;
                html = System.Text.RegularExpressions.Regex.Replace(
                    html,
                    @"<tr",
                    match =>
                    {
                        matches++;
                        if (matches == 1)
                        {
                            return "<thead><tr";
                        }
                        if (matches == 2)
                        {
                            return "<tbody><tr";
                        }
                        else
                            return match.Value;
                    },
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                matches = 0;
                html = System.Text.RegularExpressions.Regex.Replace(
                    html,
                    @"</tr>",
                    match =>
                    {
                        bool last = (match.NextMatch().Index == 0);
                        matches++;
                        if (matches == 1)
                        {
                            return "</tr></thead>";
                        }
                        else if (last)
                        {
                            return "</tr></tbody>";
                        }
                        else
                            return match.Value;
                    },
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                output.Write(sout + html);
            }
        }

        /// <summary>
        /// Returns a jQuery ready handler that calls tinytbl on the grid's ClientID. Each option
        /// line is added only when its property is set, and the JavaScript comments travel inside
        /// the script text. Sizes are sent as the Unit's number plus px, so the default box from
        /// FreezeHeader becomes width '920px' and height '400px'. The text still has to be
        /// registered on the page, which the subclasses do in OnPreRender.
        /// </summary>
        public string FrozenScript()
        {
            StringBuilder script = new StringBuilder(1024);
            script.AppendLine("$(document).ready(function () {");
            script.AppendLine(string.Format("$('#{0}').tinytbl(", this.ClientID));
            script.AppendLine("{");
            script.AppendLine("direction: 'ltr',      // text-direction (default: 'ltr')");
            if (this.FreezeHeader) script.AppendLine("thead: true,       // fixed table thead");
            if (this.FreezeFooter) script.AppendLine("tfoot: true,       // fixed table tfoot");
                if (this.FreezeColumns > 0) script.AppendLine(string.Format("cols: {0},          // fixed number of columns", this.FreezeColumns.ToString()));
            if (this.GridWidth != Unit.Empty) script.AppendLine(string.Format("width: '{0}px',     // table width (default: 'auto')", this.GridWidth.Value));
            if (this.GridHeight != Unit.Empty) script.AppendLine(string.Format("height: '{0}px',     // table width (default: 'auto')", this.GridHeight.Value));
            script.AppendLine("});");
            script.AppendLine("});");
            return script.ToString();
        }
    }
}

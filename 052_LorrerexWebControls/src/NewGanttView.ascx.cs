/*
 * Shows a DataTable in a GridView where, within each data row, runs of adjacent cells with the
 * same text are merged into one spanning cell and empty cells get a hyperlink. InitGridView must
 * run first to add one template column per table column; BindData then binds the grid. The merging
 * happens in gv_RowDataBound as each row is bound. That handler first builds a CellItem per column
 * recording which later cells share its text. It then walks those items, widening and removing
 * cells while counting removals so that original column indexes still find the right cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Web.Controls.GridViewTemplate;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Web.Misc;
using System.Text.RegularExpressions;

namespace Lorrerex.Web.Controls
{
    public class GanttGridView : System.Web.UI.UserControl
    {
        protected GridView gv;

        /// <summary>
        /// Text and URL template for the links placed in empty cells; when null, empty cells still
        /// get a link, with no text or URL.
        /// </summary>
        public EmptyCellItem EmptyCellItem { get; set; }
        public DataTable DataSource { get; set; }

        /// <summary>
        /// CSS class given to merged cells; ignored when empty.
        /// </summary>
        public string MergeCellCss { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {
           

        }

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds a template column per table column, with header and item templates built from the
        /// column caption. options maps a caption to a width passed to the item template; captions
        /// not in options get no width. A null table adds nothing.
        /// </summary>
        public void InitGridView(DataTable dt, Dictionary<string, int> options = null)
        {
            if (dt == null) return;
            //add headers
            foreach (DataColumn dc in dt.Columns)
            {
                int? columnWidth = null;

                if (options != null && options.ContainsKey(dc.Caption))
                {
                    columnWidth = options[dc.Caption].ToIntNull();
                }

                TemplateField tff = new TemplateField() {
                    HeaderTemplate = new GvHeaderTemplate(dc.Caption, false),
                    ItemTemplate = new GvItemTemplate(dc.Caption, false,columnWidth) };
               

                gv.Columns.Add(tff);
            }
        }

        /// <summary>
        /// Expects InitGridView to have added the template columns, since the row handler reads a
        /// Label in every cell.
        /// </summary>
        public void BindData(DataTable dt)
        {

            //bind data
            gv.DataSource = dt;
            gv.DataBind();

        }

        /// <summary>
        /// Only data rows are handled. Cell 0 never starts or joins a merge, though its text is
        /// compared with cell 1. Example texts for cells 0 to 5: T, X, X, X, empty, Y. Cell 1
        /// gathers cells 1 to 3; cells 2 and 3 gather nothing because they repeat their left
        /// neighbour; cell 4 gathers only itself as an empty cell; cell 5 gathers only itself.
        /// </summary>
        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // With cell 0 excluded, the scanned columns run from 1 to Cells.Count - 1.
                int minHeaderIndex = 1;
                int maxHeaderIndex = e.Row.Cells.Count- minHeaderIndex;

                List<CellItem> groupCells = new List<CellItem>();

                #region build collections - this is not the actual merge

                for (int c = minHeaderIndex; c <= maxHeaderIndex; c++)
                {
                    //assumption is that a label is inside it
                    Label lb = e.Row.Cells[c].FindControlsOfType<Label>().FirstOrDefault();
                    string cellValue = lb.Text;
                    List<int> groupedCells = new List<int>();


                    int loopCellCountIndex = c;

                    //add the first one, it does not check for emptiness
                    if (c + 1 <= maxHeaderIndex + minHeaderIndex)
                    {
                        // A cell that repeats its left neighbour's text continues an earlier run
                        // and gets an empty Cells list, which the merge step skips.
                        int prev = c - 1;

                        bool isFirst = true;

                        if (prev >= 0)
                        {
                            Label lbPrev = e.Row.Cells[prev].FindControlsOfType<Label>().FirstOrDefault();
                            string prevCellValue = lbPrev.Text;

                            if (prevCellValue == cellValue) {
                                isFirst = false;
                            }
                        }


                        // An empty cell never starts a run, even when the next cell is also empty.
                        // Each is recorded alone so the merge step can give it a hyperlink.
                        if (String.IsNullOrEmpty(cellValue))
                        {
                            isFirst = false;
                            groupedCells.Add(c);
                        }

                        if (isFirst)
                        {
                            groupedCells.Add(c);

                            // Extends the run rightwards until the first cell with different text.
                            for (int i = c + 1; i <= maxHeaderIndex; i++)
                            {
                                Label lb1 = e.Row.Cells[i].FindControlsOfType<Label>().FirstOrDefault();
                                string cellValue1 = lb1.Text;

                                if (cellValue1 != cellValue)
                                {
                                    loopCellCountIndex = i - 1;
                                    break;
                                }
                                else {
                                    groupedCells.Add(i);
                                }

                            }
                        }



                    }

                    //get the header text of that index 
                    string hText = string.Empty;
                    // Header text comes from the header row's label in the same column, and stays
                    // empty when there is no header row or label.
                    if (gv.HeaderRow != null)
                    {
                        Label lbHeader = gv.HeaderRow.Cells[c].FindControlsOfType<Label>().FirstOrDefault();
                        if (lbHeader != null) hText = lbHeader.Text;
                       
                    }
                    //add the item into the collection
                    CellItem item = new CellItem();
                    item.Index = c;
                    item.HeaderText = hText;
                    item.Text = cellValue;
                    item.Cells = groupedCells;


                    groupCells.Add(item);

                }

                #endregion

                #region merge


                // counter is how many cells have been removed so far in this row, so item.Index -
                // counter is the item's current position. Continuing the example: cell 1 gets
                // ColumnSpan 3, the next cell is removed twice and counter becomes 2. The empty
                // cell 4 then sits at 4 - 2 = 2 and receives the link, while cell 5 has text and
                // is left as is.
                if (groupCells.Any())
                {

                    int columns_to_delete = minHeaderIndex;

                    int counter = 0;



                    //finally merge here

                    foreach (CellItem item in groupCells)
                    {

                        if (item.Cells.Count() > 1)
                        {


                            columns_to_delete = item.Index - counter;

                            // The merged cell keeps the first cell's content and spans the width
                            // of the run.
                            e.Row.Cells[columns_to_delete].ColumnSpan = item.Cells.Count();
                            if (!String.IsNullOrEmpty(MergeCellCss)) e.Row.Cells[columns_to_delete].CssClass = MergeCellCss;


                            //remove remaining cells in that row

                            foreach (int cell in item.Cells.Where(m => m != item.Index))
                            {
                                // Removing at the same position each time takes out the run's
                                // later cells, because each removal shifts the rest left.
                                e.Row.Cells.RemoveAt(columns_to_delete + 1);
                            }

                            //these are the actual cells to remove
                            counter += item.Cells.Count() - 1;

                        }
                        else
                        {

                            if (item.Cells.Count() == 1)
                            {

                                // Single cells with text are left unchanged; only empty ones get a
                                // link.
                                if (String.IsNullOrEmpty(item.Text))
                                {



                                    //setup hyperlinks here



                                    columns_to_delete = item.Index - counter;

                                    EmptyCellItem eCell = this.EmptyCellItem;

                                    HyperLink hy = new HyperLink();

                                    if (eCell != null)
                                    {
                                        hy.Text = eCell.Text;
                                        string url = eCell.Url;
                                        if (!String.IsNullOrEmpty(url))
                                        {
                                            // #HeaderText# becomes this column's header text. Only
                                            // an @n@ at the very end of the template is found. It
                                            // is replaced by the label text of cell n in the row
                                            // as it stands now, after earlier merges have removed
                                            // cells. It stays in place when n is out of range or
                                            // the cell has no label. With header Mon, cell 0 text
                                            // T1 and the template Edit?col=#HeaderText#&row=@0@,
                                            // the URL becomes Edit?col=Mon&row=T1.
                                            url = url.Replace("#HeaderText#", item.HeaderText);

                                            MatchCollection mc = Regex.Matches(url, "@([0-9]+)@$", RegexOptions.IgnoreCase);

                                            if (mc.Count > 0)
                                            {
                                                foreach (Match m in mc)
                                                {
                                                    int index = m.Groups[1].Value.ToInt();

                                                    if (index < e.Row.Cells.Count)
                                                    {
                                                        Label lb = e.Row.Cells[index].FindControlsOfType<Label>().FirstOrDefault();


                                                        if (lb != null)
                                                        {
                                                            url = url.Replace("@" + index + "@", lb.Text);
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                        hy.NavigateUrl = url;
                                    }


                                    // The link is appended to the cell's existing controls rather
                                    // than replacing them.
                                    e.Row.Cells[columns_to_delete].Controls.Add(hy);
                                }

                            }
                        }
                    }





                    
                }

                #endregion

            }
        }
    }

    /// <summary>
    /// Per-column result of the scan. Index is the original column index, Text the cell text,
    /// HeaderText the column header, and Cells the original indexes of the run starting here, empty
    /// for a cell that continues an earlier run.
    /// </summary>
    public struct CellItem
    {
        public int Index { get; set; }
        public string Text { get; set; }
        public string HeaderText { get; set; }
        public List<int> Cells { get; set; }
    }


    public class EmptyCellItem
    {
        public string Text { get; set; }
        public string Url { get; set; }
    }
}

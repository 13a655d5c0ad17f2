/*
 * Renders an editable grid of text boxes whose columns come from a template table kept in view
 * state. Each column of DataStructure becomes a text box column, and the first row of that table
 * holds comma-separated options such as [#MAXLENGTH:n], [#READONLY:b], [#SHOWBORDER:b], [#WIDTH:n]
 * and [#HEADERTEXT:s] for its column. PerformStructure reshapes a copy of the template, builds the
 * grid columns from it, binds blank rows and then sets the header texts; Page_Load repeats this on
 * each postback. PerformDataBind fills the built grid from DataSource while keeping those header
 * texts, and Value reads the typed text back into a new table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;

namespace Lorrerex.eSolution.Controls
{
    public class MultiTextBox : System.Web.UI.UserControl
    {
        protected GridView gvMTI;

        #region Changeable Properties of MultiTextBox
        public bool Vertical
        {
            get { return (bool)ViewState["Vertical"]; }
            set { ViewState["Vertical"] = value; }
        }

        public bool ShowHeader
        {
            get { return (bool)ViewState["ShowHeader"]; }
            set { ViewState["ShowHeader"] = value; }
        }
                
        /// <summary>
        /// Target row count, used only when FixRowNo is set. Like the other view-state properties
        /// here, it must be assigned before it is read, because casting a missing entry to a value
        /// type throws.
        /// </summary>
        public int RowNo
        {
            get { return (int)ViewState["RowNo"]; }
            set { ViewState["RowNo"] = value; }
        }

        public bool FixRowNo
        {
            get { return (bool)ViewState["FixRowNo"]; }
            set { ViewState["FixRowNo"] = value; }
        }
        
        public bool ShowRowID
        {
            get { return (bool)ViewState["ShowRowID"]; }
            set { ViewState["ShowRowID"] = value; }
        }

        /// <summary>
        /// Template table: its columns name the text box columns and row 0 holds each column's
        /// option string. PerformStructure needs at least one row and works only on copies, so the
        /// stored table itself is not reshaped.
        /// </summary>
        public DataTable DataStructure
        {
            get { return (DataTable)ViewState["DataStructure"]; }
            set { ViewState["DataStructure"] = value; }
        }

        /// <summary>
        /// Passes straight through to the grid; PerformDataBind casts it to DataTable.
        /// </summary>
        public object DataSource
        {
            get { return gvMTI.DataSource; }
            set { gvMTI.DataSource = value; }
        }
        #endregion

        #region Meta Variable of MultiTextBox
        /// <summary>
        /// Builds a fresh table with the template's column names, all string-typed, and one row per
        /// grid row. Each cell is read from the text box whose ID is "txt" plus the column name
        /// with spaces removed, matching the ID AddTemplateColumns gave it. A column with no
        /// matching text box stays DBNull.
        /// </summary>
        public DataTable Value
        {
            get
            {
                DataTable dt = new DataTable();
                foreach (DataColumn dc in DataStructure.Columns)
                {
                    dt.Columns.Add(dc.ColumnName);
                }
                foreach (GridViewRow gvr in gvMTI.Rows)
                {
                    DataRow dr = dt.NewRow();
                    foreach (DataColumn dc in DataStructure.Columns)
                    {
                        TextBox txt = (TextBox)gvr.FindControl("txt" + dc.ColumnName.Replace(" ", "").Trim());
                        if (txt != null) dr[dc.ColumnName] = txt.Text;
                    }
                    dt.Rows.Add(dr);
                }
                return dt;
            }
        }

        /// <summary>
        /// Exposes the inner GridView; assigning it replaces the grid that every method here builds
        /// and binds.
        /// </summary>
        public GridView CoreControl
        {
            get { return gvMTI; }
            set { gvMTI = value; }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // On postback the dynamically added columns and text boxes are built again from view
            // state; on the first request nothing is built here.
            if(IsPostBack) PerformStructure();
        }

        #region Perform Structure
        /// <summary>
        /// Rebuilds the grid's columns from the reshaped template: a 20-pixel bound field for RowID
        /// when ShowRowID is set, otherwise one text box template column per data column. A null or
        /// empty table leaves the existing columns in place.
        /// </summary>
        private void AddTemplateColumns(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                gvMTI.Columns.Clear();
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    DataColumn dc = dt.Columns[i];
                    if (ShowRowID && dc.ColumnName.Trim() == "RowID")
                    {
                        BoundField bf = new BoundField();
                        bf.DataField = "RowID";
                        bf.ItemStyle.Width = Unit.Pixel(20);
                        gvMTI.Columns.Add(bf);
                    }
                    else
                    {
                        TextBoxTemplate tmpTextBox = new TextBoxTemplate();
                        tmpTextBox.HeaderText = dc.ColumnName;
                        tmpTextBox.TextBoxID = "txt" + dc.ColumnName.Replace(" ", "").Trim();
                        tmpTextBox.DataField = dc.ColumnName;
                        // Defaults that apply when the column's option string does not override
                        // them.
                        tmpTextBox.MaxLength = 0;
                        tmpTextBox.ReadOnly = false;
                        tmpTextBox.ShowBorder = true;
                        tmpTextBox.Width = 150;

                        // Options come from row 0, which still holds the template text because
                        // CleanDataTable runs after this call. The text is upper-cased and
                        // stripped of all spaces before splitting, so "[#Width: 200],
                        // [#ReadOnly:true]" becomes "[#WIDTH:200]" and "[#READONLY:TRUE]", giving
                        // Width 200 and ReadOnly true. Values that do not convert make Convert
                        // throw.
                        string[] strOptions = dt.Rows[0][i].ToString().ToUpper().Replace(" ", "").Trim().Split(',');
                        foreach (string strOption in strOptions)
                        {
                            if (strOption.IndexOf("[#MAXLENGTH:") >= 0)
                            {
                                tmpTextBox.MaxLength = Convert.ToInt32(strOption.Replace("[#MAXLENGTH:", "").Replace("]", ""));
                            }
                            if (strOption.IndexOf("[#READONLY:") >= 0)
                            {
                                tmpTextBox.ReadOnly = Convert.ToBoolean(strOption.Replace("[#READONLY:", "").Replace("]", ""));
                            }
                            if (strOption.IndexOf("[#SHOWBORDER:") >= 0)
                            {
                                tmpTextBox.ShowBorder = Convert.ToBoolean(strOption.Replace("[#SHOWBORDER:", "").Replace("]", ""));
                            }
                            if (strOption.IndexOf("[#WIDTH:") >= 0)
                            {
                                tmpTextBox.Width = Convert.ToInt32(strOption.Replace("[#WIDTH:", "").Replace("]", ""));
                            }
                        }

                        // The column's header label gets HeaderText, and its data cells get the
                        // configured text box.
                        TemplateFieldEx tf = new TemplateFieldEx(tmpTextBox);
                        gvMTI.Columns.Add(tf);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a leading RowID column numbered from 1 when ShowRowID is set, then pads or trims to
        /// RowNo rows when FixRowNo is set. With 2 rows and RowNo 5, three rows are added, with
        /// RowID set to "3", "4" and "5" when ShowRowID is set.
        /// </summary>
        private DataTable ReformatDataTable(DataTable dt)
        {
            if (ShowRowID)
            {
                //Create new data table with an addition of RowID
                DataTable dtNew = new DataTable();
                dtNew.Columns.Add("RowID");
                foreach (DataColumn dc in dt.Columns)
                {
                    dtNew.Columns.Add(dc.ColumnName);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    DataRow drNew = dtNew.NewRow();
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // Values shift one column to the right because RowID takes index 0.
                        drNew[i + 1] = dr[i];
                    }
                    dtNew.Rows.Add(drNew);
                }
                // Clears the table passed in (the callers here pass copies) before switching to
                // the widened table.
                dt.Clear();
                dt = dtNew.Copy();

                //Assign RowID
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["RowID"] = (i + 1).ToString().Trim();
                }
            }

            if (FixRowNo)
            {
                //Adjust Data Rows as to specified number to display
                if (dt.Rows.Count > RowNo)
                {
                    //Shorten rows
                    for (int i = dt.Rows.Count - 1; i >= RowNo; i--)
                    {
                        // Removing rows from the end down to index RowNo keeps the first RowNo
                        // rows, including row 0 with the options; a RowNo of 0 removes every row.
                        DataRow dr = dt.Rows[i];
                        dt.Rows.Remove(dr);
                    }
                }
                else if (dt.Rows.Count < RowNo)
                {
                    int intRows = dt.Rows.Count;
                    //Extend rows
                    for (int i = 1; i <= RowNo - intRows; i++)
                    {
                        // Padded rows have null cells, which bind as empty text.
                        DataRow dr = dt.NewRow();
                        // Column 0 is RowID only when ShowRowID is set, so the number is written
                        // only then.
                        if (ShowRowID) dr[0] = ((intRows) + i).ToString().Trim();
                        dt.Rows.Add(dr);
                    }
                }
            }

            return dt;
        }
        
        /// <summary>
        /// Blanks every cell so the option strings in the template copy are not shown in the text
        /// boxes. With ShowRowID set, column 0 is kept, so only the row numbers stay visible.
        /// </summary>
        private DataTable CleanDataTable(DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    if (ShowRowID)
                    {
                        if(i > 0) dr[i] = String.Empty;
                    }
                    else dr[i] = String.Empty;
                }
            }
            return dt;
        }

        public void PerformStructure()
        {
            // Order matters here. The table is reshaped before the columns are built so column
            // indexes line up with grid cells. Options are read before CleanDataTable erases them,
            // and the header pass reloads a fresh copy because the bound copy has been blanked.
            DataTable dt = DataStructure.Copy();
            if (dt != null && dt.Rows.Count > 0)
            {
                dt = ReformatDataTable(dt);
                AddTemplateColumns(dt);
                dt = CleanDataTable(dt);
                gvMTI.ShowHeader = ShowHeader;
                gvMTI.DataSource = dt;
                gvMTI.DataBind();

                // A second pass over an unblanked copy, reshaped the same way, sets the header
                // cells; its column indexes match the grid columns.
                dt.Clear();
                dt = DataStructure.Copy();
                if (dt != null && dt.Rows.Count > 0)
                {
                    dt = ReformatDataTable(dt);
                    GridViewRow gvr = gvMTI.HeaderRow;
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // The RowID column keeps the bound field's empty header.
                        if (dt.Columns[i].ColumnName != "RowID")
                        {
                            DataRow dr = dt.Rows[0];
                            // Unlike AddTemplateColumns, this text is neither upper-cased nor
                            // stripped of inner spaces, so the marker must be written exactly as
                            // [#HEADERTEXT:. Both branches break, so only the first option counts:
                            // "[#HEADERTEXT:Qty],[#WIDTH:50]" gives "Qty", while
                            // "[#WIDTH:50],[#HEADERTEXT:Qty]" gives the column name.
                            string[] strOptions = dr[i].ToString().Trim().Split(',');
                            foreach (string strOption in strOptions)
                            {
                                if (strOption.IndexOf("[#HEADERTEXT:") >= 0)
                                {
                                    gvr.Cells[i].Text = strOption.Replace("[#HEADERTEXT:", "").Replace("]", "");
                                    break;
                                }
                                else
                                {
                                    gvr.Cells[i].Text = dt.Columns[i].ColumnName;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Perform Binding
        /// <summary>
        /// Fills the already structured grid with rows from DataSource, reshaped like the template
        /// so each text box's DataField finds its column. Rebinding recreates the header from the
        /// template labels, which carry the raw column names, so the texts set by PerformStructure
        /// are saved before binding and written back after. HeaderRow must already exist from
        /// PerformStructure; a null or empty table leaves the grid unchanged.
        /// </summary>
        public void PerformDataBind()
        {
            DataTable dt = (DataTable)DataSource;
            if (dt != null && dt.Rows.Count > 0)
            {
                dt = ReformatDataTable(dt.Copy());
                SaveCurrentHeader();
                gvMTI.DataSource = dt;
                gvMTI.DataBind();
                SetPreviousHeader();
            }
        }

        /// <summary>
        /// Stores each header cell's text in view state under ColumnNames0, ColumnNames1 and so on.
        /// </summary>
        private void SaveCurrentHeader()
        {
            GridViewRow gvr = gvMTI.HeaderRow;
            for (int i = 0; i < gvr.Cells.Count; i++)
            {
                ViewState["ColumnNames" + i.ToString().Trim()] = gvr.Cells[i].Text;
            }
        }

        /// <summary>
        /// Writes back saved texts by column index; an index with no saved entry keeps its template
        /// label.
        /// </summary>
        private void SetPreviousHeader()
        {
            for (int i = 0; i < gvMTI.Columns.Count; i++)
            {
                if (ViewState["ColumnNames" + i.ToString().Trim()] != null)
                {
                    gvMTI.HeaderRow.Cells[i].Text = (
                        ViewState["ColumnNames" + i.ToString().Trim()].ToString().Trim());
                }
            }
        }
        #endregion

        #region Textbox as Template
        /// <summary>
        /// Template column whose header and item templates are both GridViewItemTemplate instances,
        /// with the text box width applied through ControlStyle.
        /// </summary>
        public class TemplateFieldEx : TemplateField
        {
            public TemplateFieldEx()
            {
            }

            public TemplateFieldEx(TextBoxTemplate tmpTextBox)
            {
                //Create a TextBox in the TemplateField
                this.HeaderTemplate = new GridViewItemTemplate(tmpTextBox.HeaderText);
                this.ItemTemplate = new GridViewItemTemplate(tmpTextBox);
                this.ControlStyle.Width = Unit.Pixel(tmpTextBox.Width);
            }
        }

        /// <summary>
        /// One ITemplate type serves both header and data cells. The constructor used sets RowType,
        /// which decides whether InstantiateIn adds a label or a text box.
        /// </summary>
        public class GridViewItemTemplate : ITemplate
        {
            private DataControlRowType RowType;
            private string
              HeaderText,
              TextBoxID,
              DataField;
            private int MaxLength;
            private bool ReadOnly, ShowBorder;

            public GridViewItemTemplate()
            {
            }

            public GridViewItemTemplate(string sHeaderText)
            {
                RowType = DataControlRowType.Header;
                HeaderText = sHeaderText;
            }

            public GridViewItemTemplate(TextBoxTemplate tmpTextBox)
            {
                RowType = DataControlRowType.DataRow;
                TextBoxID = tmpTextBox.TextBoxID;
                DataField = tmpTextBox.DataField;
                MaxLength = tmpTextBox.MaxLength;
                ReadOnly = tmpTextBox.ReadOnly;
                ShowBorder = tmpTextBox.ShowBorder;
            }

            public void InstantiateIn(Control container)
            {
                switch (RowType)
                {
                    case DataControlRowType.Header:
                        //Create the label for the HeaderTemplate
                        Label lbl = new Label();
                        lbl.Text = HeaderText;
                        container.Controls.Add(lbl);
                        break;
                    case DataControlRowType.DataRow:
                        //Create the textbox for the ItemTemplate
                        TextBox tb = new TextBox();
                        tb.ID = TextBoxID;
                        // The text is filled at data-bind time, when the row's data item is
                        // available.
                        tb.DataBinding += new EventHandler(TextBox_DataBinding);
                        tb.MaxLength = MaxLength;
                        tb.ReadOnly = ReadOnly;
                        // NotSet leaves the text box's default or styled border; None removes the
                        // border.
                        if(ShowBorder) tb.BorderStyle = BorderStyle.NotSet; else tb.BorderStyle = BorderStyle.None;
                        container.Controls.Add(tb);
                        break;
                }
            }

            /// <summary>
            /// Reads DataField from the data item of the GridViewRow that is the text box's naming
            /// container. DBNull values, as in padded rows, become empty text.
            /// </summary>
            private void TextBox_DataBinding(object sender, EventArgs e)
            {
                TextBox tb = (TextBox)sender;
                GridViewRow row = tb.NamingContainer as GridViewRow;
                tb.Text = DataBinder.Eval(row.DataItem, DataField).ToString();
            }
        }
        #endregion
    }
}

// Stand-in for Infragistics.WebUI.UltraWebGrid (not served by any registry): a data grid that binds a
// DataTable/DataView/DataSet (band 1 = the child rows of the first relation), renders a plain HTML table,
// keeps its columns and rows in view state, posts edited cells back and raises the grid events the
// pages handle. Only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebGrid
{
    public enum AllowEditing { NotSet, No, Yes }
    public enum AllowUpdate { NotSet, No, Yes }
    public enum CellClickAction { NotSet, Edit }
    public enum ColumnType { NotSet, DropDownList, CheckBox, Button }
    public enum DataChanged { Unchanged, Added, Modified, Deleted }
    public enum ValueListDisplayStyle { DisplayText, DataValueAndText }

    public class LayoutEventArgs : EventArgs { public UltraGridLayout Layout { get; internal set; } }
    public class RowEventArgs : EventArgs { public UltraGridRow Row { get; internal set; } }
    public class CellEventArgs : EventArgs { public UltraGridCell Cell { get; internal set; } }
    public class PageEventArgs : EventArgs { public int NewPageIndex { get; internal set; } }
    public class ClickEventArgs : EventArgs { public UltraGridCell Cell { get; internal set; } }
    public delegate void InitializeLayoutEventHandler(object sender, LayoutEventArgs e);
    public delegate void InitializeRowEventHandler(object sender, RowEventArgs e);
    public delegate void ClickCellButtonEventHandler(object sender, CellEventArgs e);
    public delegate void PageIndexChangedEventHandler(object sender, PageEventArgs e);
    public delegate void ClickEventHandler(object sender, ClickEventArgs e);

    public class ColumnHeader { public string Caption { get; set; } public string Key { get; set; } public bool Fixed { get; set; } }
    public class ColumnFooter { public string Key { get; set; } }
    public class Pager { public bool AllowPaging { get; set; } public int CurrentPageIndex { get; set; } = 1; public int PageSize { get; set; } = 10; }

    public class ValueListItem { public object DataValue; public string DisplayText; }
    public class ValueList
    {
        public ValueListItemsCollection ValueListItems { get; } = new ValueListItemsCollection();
        public ValueListDisplayStyle DisplayStyle { get; set; }
        public Style Style { get; } = new Style();
    }
    public class ValueListItemsCollection : List<ValueListItem>
    {
        public void Add(object dataValue, string displayText) => Add(new ValueListItem { DataValue = dataValue, DisplayText = displayText });
    }

    /// <summary>A column; Key names the data column it shows.</summary>
    public class UltraGridColumn
    {
        public UltraGridColumn() { }
        internal ColumnsCollection Owner;
        public string Key { get; set; }
        /// <summary>
        /// In this stub BaseColumnName always equals Key, and binding matches data columns by Key;
        /// in Infragistics, BaseColumnName is set apart from Key and names the bound data column.
        /// </summary>
        public string BaseColumnName => Key;
        public ColumnHeader Header { get; } = new ColumnHeader();
        public ColumnFooter Footer { get; } = new ColumnFooter();
        public string HeaderText { get => Header.Caption; set => Header.Caption = value; }
        public bool Hidden { get; set; }
        public Unit Width { get; set; }
        public string Format { get; set; }
        public string NullText { get; set; }
        public ColumnType Type { get; set; }
        public ValueList ValueList { get; set; }
        public TableItemStyle CellStyle { get; } = new TableItemStyle();
        public int Index => Owner.IndexOf(this);
        public void Move(int index) { Owner.Remove(this); Owner.Insert(Math.Min(index, Owner.Count), this); }
    }

    /// <summary>A column whose cells are instances of CellTemplate (one CellItem per row, in row order).</summary>
    public class TemplatedColumn : UltraGridColumn
    {
        public TemplatedColumn() { }
        [TemplateContainer(typeof(CellItem))] public ITemplate CellTemplate { get; set; }
        public ArrayList CellItems { get; } = new ArrayList();
    }

    /// <summary>The container a TemplatedColumn cell's controls are instantiated in.</summary>
    public class CellItem : Control, INamingContainer, IDataItemContainer
    {
        public CellItem(UltraGridCell cell) { Cell = cell; }
        public UltraGridCell Cell { get; }
        public object DataItem => Cell.Row.DataItem;
        public int DataItemIndex => Cell.Row.Index;
        public int DisplayIndex => Cell.Row.Index;
    }

    public class ColumnsCollection : System.Collections.ObjectModel.Collection<UltraGridColumn>
    {
        public UltraGridColumn FromKey(string key) => this.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
        protected override void InsertItem(int i, UltraGridColumn c) { c.Owner = this; base.InsertItem(i, c); }
    }

    public class BandsCollection : System.Collections.ObjectModel.Collection<UltraGridBand>
    {
        protected override void InsertItem(int i, UltraGridBand b) { b.Index = i; base.InsertItem(i, b); }
    }

    public class UltraGridBand
    {
        public UltraGridBand() { }
        public ColumnsCollection Columns { get; } = new ColumnsCollection();
        public int Index { get; internal set; }
    }

    public class UltraGridLayout
    {
        public BandsCollection Bands { get; } = new BandsCollection { new UltraGridBand() };
        public Pager Pager { get; } = new Pager();
        public AllowUpdate AllowUpdateDefault { get; set; }
        public CellClickAction CellClickActionDefault { get; set; }
        public bool UseFixedHeaders { get; set; }
        public Style RowStyleDefault { get; } = new Style();
        internal UltraGridBand Band(int i) { while (Bands.Count <= i) Bands.Add(new UltraGridBand()); return Bands[i]; }
    }

    public class UltraGridCell
    {
        public UltraGridCell() { }
        public UltraGridRow Row { get; internal set; }
        public UltraGridColumn Column { get; internal set; }
        public string Key => Column.Key;
        public object Value { get; set; }
        public string Text { get => Convert.ToString(Value); set => Value = value; }
        public string GetText() => Text;
        public override string ToString() => Text;
        public AllowEditing AllowEditing { get; set; }
        public Style Style { get; } = new Style();
        internal CellItem Item;
    }

    public class CellsCollection : List<UltraGridCell>
    {
        public UltraGridCell FromKey(string key) => this.FirstOrDefault(c => string.Equals(c.Column.Key, key, StringComparison.OrdinalIgnoreCase));
    }

    public class UltraGridRow
    {
        public UltraGridRow() { }
        public UltraGridBand Band { get; internal set; }
        public int Index { get; internal set; }
        public CellsCollection Cells { get; } = new CellsCollection();
        public RowsCollection Rows { get; } = new RowsCollection();
        public bool HasChildRows => Rows.Count > 0;
        public bool Hidden { get; set; }
        public object DataKey { get; set; }
        public object DataItem { get; internal set; }
        public DataChanged DataChanged { get; internal set; }
        internal int Serial;
    }

    public class GroupByRow : UltraGridRow { public GroupByRow() { } }

    /// <summary>
    /// The argument is ignored, so rows leave only the grid; Infragistics also deletes them from
    /// the data source when it is true.
    /// </summary>
    public class RowsCollection : List<UltraGridRow> { public void Clear(bool bDeleteFromDataSource) => Clear(); }

    /// <summary>
    /// The grid. Columns come from the markup (Bands/Columns) or, on DataBind, from the data columns not
    /// already declared. InitializeLayout is raised once per DataBind, InitializeRow once per bound row.
    /// </summary>
    [ParseChildren(true)]
    public class UltraWebGrid : WebControl, INamingContainer, IPostBackEventHandler, IPostBackDataHandler
    {
        public UltraGridLayout DisplayLayout { get; } = new UltraGridLayout();
        public BandsCollection Bands => DisplayLayout.Bands;
        /// <summary>The first band's columns; the markup may declare them (&lt;Columns&gt;&lt;igtbl:UltraGridColumn Key=".." /&gt;).</summary>
        [PersistenceMode(PersistenceMode.InnerProperty)] public ColumnsCollection Columns => DisplayLayout.Band(0).Columns;
        public RowsCollection Rows { get; } = new RowsCollection();
        public object DataSource { get; set; }
        int serial;

        public event InitializeLayoutEventHandler InitializeLayout;
        public event InitializeRowEventHandler InitializeRow;
        public event ClickCellButtonEventHandler ClickCellButton;
        public event PageIndexChangedEventHandler PageIndexChanged;
        public event ClickEventHandler DblClick;

        public override void DataBind()
        {
            base.OnDataBinding(EventArgs.Empty);
            // Only the first table of a DataSet and its first child relation are bound, which
            // gives at most two bands; Infragistics adds a band for every relation.
            DataView view = DataSource as DataView ?? (DataSource as DataTable)?.DefaultView
                ?? (DataSource as DataSet)?.Tables[0].DefaultView;
            DataRelation rel = view?.Table.ChildRelations.Count > 0 ? view.Table.ChildRelations[0] : null;
            if (view != null) AddColumns(0, view.Table);
            if (rel != null) AddColumns(1, rel.ChildTable);
            InitializeLayout?.Invoke(this, new LayoutEventArgs { Layout = DisplayLayout });
            ClearRows();
            if (view == null) return;
            foreach (DataRowView drv in view)
            {
                UltraGridRow row = NewRow(Rows, 0, null, drv);
                if (view.Table.PrimaryKey.Length > 0) row.DataKey = drv.Row[view.Table.PrimaryKey[0]];
                if (rel != null) foreach (DataRowView child in drv.CreateChildView(rel)) NewRow(row.Rows, 1, null, child);
            }
        }

        void AddColumns(int band, DataTable t)
        {
            foreach (DataColumn dc in t.Columns)
                if (DisplayLayout.Band(band).Columns.FromKey(dc.ColumnName) == null)
                    DisplayLayout.Band(band).Columns.Add(new UltraGridColumn { Key = dc.ColumnName, Header = { Caption = dc.ColumnName } });
        }

        void ClearRows()
        {
            Rows.Clear();
            Controls.Clear();
            serial = 0;
            foreach (UltraGridBand b in Bands) foreach (TemplatedColumn tc in b.Columns.OfType<TemplatedColumn>()) tc.CellItems.Clear();
        }

        /// <summary>Builds a row from a bound DataRowView, or from values saved in view state (in column order).</summary>
        UltraGridRow NewRow(RowsCollection rows, int band, object[] values, DataRowView drv)
        {
            UltraGridBand b = DisplayLayout.Band(band);
            UltraGridRow row = new UltraGridRow { Band = b, Index = rows.Count, DataItem = drv, Serial = serial++ };
            rows.Add(row);
            for (int i = 0; i < b.Columns.Count; i++)
            {
                UltraGridColumn col = b.Columns[i];
                object v = drv != null ? (drv.Row.Table.Columns.Contains(col.Key ?? "") ? drv.Row[col.Key] : null) : (i < values.Length ? values[i] : null);
                UltraGridCell cell = new UltraGridCell { Row = row, Column = col, Value = v };
                row.Cells.Add(cell);
                if (col is TemplatedColumn tc)
                {
                    cell.Item = new CellItem(cell);
                    tc.CellTemplate?.InstantiateIn(cell.Item);
                    tc.CellItems.Add(cell.Item);
                    Controls.Add(cell.Item);
                    if (drv != null) cell.Item.DataBind();
                }
            }
            if (drv != null) InitializeRow?.Invoke(this, new RowEventArgs { Row = row });
            return row;
        }

        /// <summary>The band-0 rows of the current page (all rows without paging).</summary>
        IEnumerable<UltraGridRow> PageRows()
        {
            Pager p = DisplayLayout.Pager;
            return p.AllowPaging ? Rows.Skip((Math.Max(p.CurrentPageIndex, 1) - 1) * p.PageSize).Take(p.PageSize) : Rows;
        }

        protected override object SaveViewState()
        {
            object[] cols = Bands.Select(b => (object)b.Columns.Select(c => (object)new object[] { c.Key, c.Header.Caption, c.Hidden, c.Width.ToString(), c.Format, c.NullText, (int)c.Type,
                c.ValueList?.ValueListItems.Select(v => new[] { Convert.ToString(v.DataValue), v.DisplayText }).ToArray() }).ToArray()).ToArray();
            object[] rows = Rows.Select(r => (object)new object[] { Save(r), r.Rows.Select(Save).ToArray() }).ToArray();
            return new object[] { base.SaveViewState(), cols, rows, DisplayLayout.Pager.CurrentPageIndex, (int)DisplayLayout.AllowUpdateDefault };
        }

        static object Save(UltraGridRow r) => new object[] { r.Hidden, r.DataKey, r.Cells.Select(c => c.Value is DBNull ? null : c.Value).ToArray(), r.Cells.Select(c => (int)c.AllowEditing).ToArray() };

        protected override void LoadViewState(object state)
        {
            object[] s = (object[])state;
            base.LoadViewState(s[0]);
            object[] cols = (object[])s[1];
            for (int b = 0; b < cols.Length; b++)
            {
                ColumnsCollection columns = DisplayLayout.Band(b).Columns;
                List<UltraGridColumn> saved = new List<UltraGridColumn>();
                foreach (object[] c in (object[])cols[b])
                {
                    UltraGridColumn col = columns.FromKey((string)c[0]) ?? new UltraGridColumn { Key = (string)c[0] };
                    col.Header.Caption = (string)c[1]; col.Hidden = (bool)c[2]; col.Width = Unit.Parse((string)c[3]); col.Format = (string)c[4];
                    col.NullText = (string)c[5]; col.Type = (ColumnType)c[6];
                    if (c[7] != null) { col.ValueList = new ValueList(); foreach (string[] v in (string[][])c[7]) col.ValueList.ValueListItems.Add(v[0], v[1]); }
                    saved.Add(col);
                }
                List<UltraGridColumn> rest = columns.Except(saved).ToList();
                columns.Clear();
                foreach (UltraGridColumn col in saved.Concat(rest)) columns.Add(col);
            }
            DisplayLayout.Pager.CurrentPageIndex = (int)s[3];
            DisplayLayout.AllowUpdateDefault = (AllowUpdate)s[4];
            ClearRows();
            foreach (object[] r in (object[])s[2])
            {
                UltraGridRow row = Load(Rows, 0, (object[])r[0]);
                foreach (object[] child in (object[])r[1]) Load(row.Rows, 1, child);
            }
        }

        UltraGridRow Load(RowsCollection rows, int band, object[] r)
        {
            UltraGridRow row = NewRow(rows, band, (object[])r[2], null);
            row.Hidden = (bool)r[0]; row.DataKey = r[1];
            int[] edit = (int[])r[3];
            for (int i = 0; i < row.Cells.Count && i < edit.Length; i++) row.Cells[i].AllowEditing = (AllowEditing)edit[i];
            return row;
        }

        bool Editable(UltraGridCell c) => c.AllowEditing == AllowEditing.Yes || (c.AllowEditing != AllowEditing.No
            && (DisplayLayout.AllowUpdateDefault == AllowUpdate.Yes || c.Column.Type == ColumnType.CheckBox));

        string CellName(UltraGridCell c) => UniqueID + "$r" + c.Row.Serial + "_" + c.Column.Index;

        /// <summary>Reads the edited cells that were rendered back; a rendered grid posts a hidden field under its own name.</summary>
        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection post)
        {
            foreach (UltraGridRow row in PageRows().Where(r => !r.Hidden).SelectMany(r => new[] { r }.Concat(r.Rows.Where(c => !c.Hidden))))
                foreach (UltraGridCell c in row.Cells.Where(c => c.Item == null && !c.Column.Hidden && Editable(c)))
                {
                    string v = post[CellName(c)];
                    if (c.Column.Type == ColumnType.CheckBox) v = (v != null).ToString().ToLower();
                    if (v != null && v != Convert.ToString(c.Value)) { c.Value = v; row.DataChanged = DataChanged.Modified; }
                }
            // Changed cells only get their new values and mark their row Modified; none of the
            // real grid's UpdateCell or UpdateRow events is raised, and returning false keeps
            // ASP.NET from calling RaisePostDataChangedEvent.
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        /// <summary>Arguments: "page:N" from the pager, "cell:rowIndex:columnIndex" from a cell button, "dbl:rowIndex:columnIndex" from a double-clicked cell (band 0).</summary>
        void IPostBackEventHandler.RaisePostBackEvent(string arg)
        {
            string[] a = arg.Split(':');
            if (a[0] == "page") PageIndexChanged?.Invoke(this, new PageEventArgs { NewPageIndex = int.Parse(a[1]) });
            else if (a[0] == "dbl") DblClick?.Invoke(this, new ClickEventArgs { Cell = Rows[int.Parse(a[1])].Cells[int.Parse(a[2])] });
            else ClickCellButton?.Invoke(this, new CellEventArgs { Cell = Rows[int.Parse(a[1])].Cells[int.Parse(a[2])] });
        }

        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Div;

        protected override void RenderContents(HtmlTextWriter w)
        {
            w.Write("<input type=\"hidden\" name=\"" + UniqueID + "\" value=\"1\" />");
            Pager p = DisplayLayout.Pager;
            RenderTable(w, DisplayLayout.Band(0), PageRows());
            if (p.AllowPaging && Rows.Count > p.PageSize)
                for (int i = 1; i <= (Rows.Count + p.PageSize - 1) / p.PageSize; i++)
                    w.Write(i == p.CurrentPageIndex ? " " + i : " <a href=\"javascript:" + Page.ClientScript.GetPostBackEventReference(this, "page:" + i) + "\">" + i + "</a>");
        }

        void RenderTable(HtmlTextWriter w, UltraGridBand band, IEnumerable<UltraGridRow> rows)
        {
            List<UltraGridColumn> cols = band.Columns.Where(c => !c.Hidden).ToList();
            w.Write("<table border=\"1\" cellspacing=\"0\"><tr>");
            foreach (UltraGridColumn c in cols) w.Write("<th" + (c.Width.IsEmpty ? "" : " style=\"width:" + c.Width + "\"") + ">" + HttpUtility.HtmlEncode(c.Header.Caption ?? c.Key) + "</th>");
            w.Write("</tr>");
            foreach (UltraGridRow r in rows.Where(r => !r.Hidden))
            {
                w.Write(string.IsNullOrEmpty(DisplayLayout.RowStyleDefault.CssClass) ? "<tr>" : "<tr class=\"" + DisplayLayout.RowStyleDefault.CssClass + "\">");
                foreach (UltraGridCell c in r.Cells.Where(c => !c.Column.Hidden))
                {
                    c.Style.AddAttributesToRender(w);
                    if (DblClick != null && r.Band.Index == 0) w.AddAttribute("ondblclick", Page.ClientScript.GetPostBackEventReference(this, "dbl:" + r.Index + ":" + c.Column.Index));
                    if (c.Column.CellStyle.HorizontalAlign != HorizontalAlign.NotSet) w.AddAttribute(HtmlTextWriterAttribute.Align, c.Column.CellStyle.HorizontalAlign.ToString().ToLower());
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    RenderCell(w, c);
                    w.RenderEndTag();
                }
                w.Write("</tr>");
                // Child rows are always rendered open beneath their parent, while Infragistics
                // shows them collapsed behind an expansion indicator until they are expanded.
                if (r.HasChildRows) { w.Write("<tr><td colspan=\"" + cols.Count + "\">"); RenderTable(w, Bands[1], r.Rows); w.Write("</td></tr>"); }
            }
            w.Write("</table>");
        }

        void RenderCell(HtmlTextWriter w, UltraGridCell c)
        {
            UltraGridColumn col = c.Column;
            string value = Convert.ToString(c.Value);
            string text = c.Value == null || c.Value is DBNull ? col.NullText ?? "" : !string.IsNullOrEmpty(col.Format) && c.Value is IFormattable f ? f.ToString(col.Format, null) : value;
            if (c.Item != null) c.Item.RenderControl(w);
            else if (col.Type == ColumnType.Button && c.Row.Band.Index == 0)
                w.Write("<input type=\"button\" value=\"" + HttpUtility.HtmlAttributeEncode(text) + "\" onclick=\"" + Page.ClientScript.GetPostBackEventReference(this, "cell:" + c.Row.Index + ":" + col.Index) + "\" />");
            else if (col.Type == ColumnType.CheckBox)
                w.Write("<input type=\"checkbox\" name=\"" + CellName(c) + "\"" + (value.Equals("true", StringComparison.OrdinalIgnoreCase) ? " checked" : "") + (Editable(c) ? "" : " disabled") + " />");
            else if (!Editable(c)) w.Write(HttpUtility.HtmlEncode(text));
            else if (col.Type == ColumnType.DropDownList && col.ValueList != null)
            {
                // A value the list lacks stays the cell's own (first) option, so posting the form keeps it.
                w.Write("<select name=\"" + CellName(c) + "\"><option>" + (col.ValueList.ValueListItems.Any(v => Convert.ToString(v.DataValue) == value) ? "" : HttpUtility.HtmlEncode(value)) + "</option>");
                foreach (ValueListItem v in col.ValueList.ValueListItems)
                    w.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(v.DataValue)) + "\"" + (Convert.ToString(v.DataValue) == value ? " selected" : "") + ">"
                        + HttpUtility.HtmlEncode(col.ValueList.DisplayStyle == ValueListDisplayStyle.DataValueAndText ? v.DataValue + " - " + v.DisplayText : v.DisplayText) + "</option>");
                w.Write("</select>");
            }
            else w.Write("<input type=\"text\" name=\"" + CellName(c) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value) + "\" />");
        }
    }
}

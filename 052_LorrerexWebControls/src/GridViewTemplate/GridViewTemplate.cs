/*
 * Builds the cell contents of a GridView whose columns are created in code. Each class is an
 * ITemplate whose InstantiateIn adds one or more controls to the cell container, and the control
 * IDs come from a field name. Templates that show data hook the control's DataBinding event. The
 * handler reaches the row through NamingContainer, reads the column from the row's DataRowView (or
 * through DataBinder.Eval for headers), and writes trimmed text, with DateTime columns formatted
 * as dd/MM/yyyy. Most handlers swallow any error and leave the control's current value.
 */
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;

namespace Lorrerex.Web.Controls.GridViewTemplate
{
    /// <summary>
    /// Holds the field name for the templates that derive from it; that name is both the control ID
    /// and the column looked up in the bound row.
    /// </summary>
    public class GvBaseTemplate
    {
        public readonly string FieldName;
        public readonly string[] DataKeyNames;
        /// <summary>
        /// Trims and upper-cases the name through the Misc extensions, so ' name ' becomes 'NAME';
        /// DataKeyNames stays null with this constructor.
        /// </summary>
        public GvBaseTemplate(string fieldName)
        {
            FieldName = fieldName.ToTrim().ToUpper();
        }
        /// <summary>
        /// Keeps fieldName exactly as passed, with no trimming or upper-casing, and splits dataKeys
        /// on commas without trimming, so 'ID, CODE' yields 'ID' and ' CODE'; a null dataKeys
        /// throws on Split.
        /// </summary>
        public GvBaseTemplate(string fieldName, string dataKeys)
        {
            FieldName = fieldName;
            DataKeyNames = dataKeys.Split(',');
        }
    }
    /// <summary>
    /// Header cell for a checkbox column: one unbound checkbox with the fixed ID SelectAll.
    /// </summary>
    public class GvCheckBoxHeader : ITemplate
    {
        public void InstantiateIn(Control container)
        {
            var chkSelectAll = new CheckBox { ID = "SelectAll" };
            container.Controls.Add(chkSelectAll);
        }
    }

    /// <summary>
    /// Row cell holding a checkbox named after the field and a hidden field whose ID adds the
    /// prefix 'hid'; neither control is data-bound here.
    /// </summary>
    public class GvCheckBoxTemplate : GvBaseTemplate, ITemplate
    {
        public GvCheckBoxTemplate(string fieldName) : base(fieldName) { }

        public void InstantiateIn(Control container)
        {
            var chkSelect = new CheckBox { ID = FieldName, CssClass = "Select" };
            var hidSelect = new HiddenField { ID = "hid" + FieldName };
            container.Controls.Add(chkSelect);
            container.Controls.Add(hidSelect);
        }
    }

    /// <summary>
    /// Editable checkbox bound to column colName; unlike the other templates, its ID is given
    /// separately and colName is used as passed, without upper-casing.
    /// </summary>
    public class GvEditCheckBoxTemplate : ITemplate
    {
        private string colName;
        private string id;

        public GvEditCheckBoxTemplate(string sid, string prmColName)
        {
            colName = prmColName;
            id = sid;
        }
        public void InstantiateIn(Control container)
        {
            var ctl = new CheckBox();
            ctl.ID = id;
            ctl.DataBinding += OnDataBinding;
            ctl.CheckedChanged += OnCheckedChanged;
            container.Controls.Add(ctl);
        }

        public void OnCheckedChanged(object sender, System.EventArgs e)
        {
        }

        public void OnDataBinding(object sender, System.EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            try
            {
                // If a cast fails, the column is missing or DataItem is null, the empty catch
                // leaves Checked as it was.
                var row = (GridViewRow)chk.NamingContainer;
                // Example: ' 1 ' becomes '1' and checks the box; '0', 'True' or DBNull (which
                // gives an empty string) leave it unchecked.
                var val = ((DataRowView)row.DataItem)[colName].ToString().ToUpper().Trim();

                // After trimming and upper-casing, the box is checked when the stored value is "1".
                chk.Checked = (val == "1");
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Edit cell with a textbox named after the upper-cased field and, when isHidden is set, a
    /// hidden field 'hid' plus that name holding the same value.
    /// </summary>
    public class GvEditTemplate : ITemplate
    {
        private readonly string _fieldName;
        private readonly bool _isHidden;
        public GvEditTemplate(string fieldName, bool isHidden = false)
        {
            _isHidden = isHidden;
            _fieldName = fieldName.ToTrim().ToUpper();
        }
        public virtual void InstantiateIn(Control container)
        {
            var ctlTextBox = new TextBox();
            ctlTextBox.ID = _fieldName;
            ctlTextBox.DataBinding += OnTextBoxDataBinding;
            container.Controls.Add(ctlTextBox);
            if (_isHidden)
            {
                var ctlHiddenField = new HiddenField();
                ctlHiddenField.ID = "hid" + _fieldName;
                ctlHiddenField.DataBinding += OnHiddenFieldDataBinding;
                container.Controls.Add(ctlHiddenField);
            }
        }
        public void OnTextBoxDataBinding(object sender, System.EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // This cast is outside the try, so a container that is not a GridViewRow throws out of
            // the binding.
            var row = (GridViewRow)tb.NamingContainer;
            try
            {
                var value = ((DataRowView)row.DataItem)[_fieldName].ToTrim();
                // The column's Type is turned into text and compared with 'System.DateTime'; only
                // non-empty values of such columns take the date branch.
                var valueType = ((DataRowView)row.DataItem).DataView.Table.Columns[_fieldName].DataType.ToTrim();
                if (valueType == "System.DateTime" && !string.IsNullOrEmpty(value))
                {
                    try
                    {
                        var dtVal = ((DataRowView)row.DataItem)[_fieldName].ToDateTime();
                        // A value that converts to default(DateTime) shows as empty; the '/' in
                        // the format is replaced by the current culture's date separator, and if
                        // the conversion throws, the text stays empty.
                        tb.Text = dtVal != default(System.DateTime) ? dtVal.ToString("dd/MM/yyyy") : string.Empty;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Non-date columns, and date columns whose trimmed value is empty, get the
                    // trimmed text.
                    tb.Text = ((DataRowView)row.DataItem)[_fieldName].ToTrim();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Same steps as the textbox handler, but it writes Value, so the hidden copy matches the
        /// displayed text.
        /// </summary>
        public void OnHiddenFieldDataBinding(object sender, System.EventArgs e)
        {
            HiddenField hdn = (HiddenField)sender;
            var row = (GridViewRow)hdn.NamingContainer;
            try
            {
                var value = ((DataRowView)row.DataItem)[_fieldName].ToTrim();
                var valueType = ((DataRowView)row.DataItem).DataView.Table.Columns[_fieldName].DataType.ToTrim();
                if (valueType == "System.DateTime" && !string.IsNullOrEmpty(value))
                {
                    try
                    {
                        var dtVal = ((DataRowView)row.DataItem)[_fieldName].ToDateTime();
                        hdn.Value = dtVal != default(System.DateTime) ? dtVal.ToString("dd/MM/yyyy") : string.Empty;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    hdn.Value = ((DataRowView)row.DataItem)[_fieldName].ToTrim();
                }
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Header cell template with two modes, chosen by which constructor ran: a fixed caption with a
    /// responsive setting, or a label that starts with the field name.
    /// </summary>
    public class GvHeaderTemplate : GvBaseTemplate, ITemplate
    {
        private readonly bool _isHidden;
        public GvHeaderTemplate(string fieldName, bool isHidden = false) : base(fieldName)
        {
            _isHidden = isHidden;
        }
        private readonly string _displayName, _responsive;
        // A header from the layout tables: its display name, and the RESPONSIVE setting kept on the cell.
        public GvHeaderTemplate(string fieldName, string displayName, string responsive) : base(fieldName)
        {
            _displayName = displayName;
            _responsive = responsive;
        }
        public virtual void InstantiateIn(Control container)
        {
            // Only the three-argument constructor sets _displayName, so a non-null value means
            // caption mode; it returns before any binding handler is attached, and _isHidden is
            // never true here.
            if (_displayName != null)
            {
                container.Controls.Add(new Label { ID = FieldName, Text = _displayName });
                // The attribute goes on the container only when the container is a WebControl,
                // such as a TableCell; otherwise it is dropped.
                if (!string.IsNullOrEmpty(_responsive) && container is WebControl cell) cell.Attributes["data-responsive"] = _responsive;
                return;
            }
            // The field name is the default text; OnDataBinding replaces it only when the row
            // yields a value that is neither null nor DBNull.
            var ctlLabel = new Label { Text = FieldName };
            ctlLabel.DataBinding += OnDataBinding;
            container.Controls.Add(ctlLabel);
            if (_isHidden)
            {
                var hidden = new HiddenField { Value = FieldName };
                hidden.DataBinding += OnHiddenFieldDataBinding;
                container.Controls.Add(hidden);
            }
        }
        public void OnDataBinding(object sender, System.EventArgs e)
        {
            Label lbl = sender as Label;
            if (lbl != null)
            {
                var row = lbl.NamingContainer as GridViewRow;
                if (row != null)
                {
                    // DataBinder.Eval looks FieldName up on whatever DataItem is, so this handler
                    // does not need a DataRowView the way the other templates do.
                    var v = System.Web.UI.DataBinder.Eval(row.DataItem, FieldName);
                    if (v != System.DBNull.Value && v != null)
                    {
                        lbl.Text = v.ToString();
                    }
                }
            }
        }
        public void OnHiddenFieldDataBinding(object sender, System.EventArgs e)
        {
            HiddenField hdn = sender as HiddenField;
            if (hdn != null)
            {
                var row = hdn.NamingContainer as GridViewRow;
                if (row != null)
                {
                    var v = System.Web.UI.DataBinder.Eval(row.DataItem, FieldName);
                    if (v != System.DBNull.Value && v != null)
                    {
                        hdn.Value = v.ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Image button with its ID from the field name; no image URL or command is set here.
    /// </summary>
    public class GvImageButtonTemplate : GvBaseTemplate, ITemplate
    {
        public GvImageButtonTemplate(string fieldName) : base(fieldName)
        { }
        public void InstantiateIn(Control container)
        {
            var ctlImageButton = new ImageButton { ID = FieldName };
            container.Controls.Add(ctlImageButton);
        }
    }

    /// <summary>
    /// Read-only display cell: a label bound to the field, optionally given a width, plus an
    /// optional hidden copy of the value.
    /// </summary>
    public class GvItemTemplate : GvBaseTemplate, ITemplate
    {
        private readonly bool _isHidden;
        private readonly int? _width;
        public GvItemTemplate(string fieldName, bool isHidden = false, int? width = null) : base(fieldName)
        {
            _isHidden = isHidden;
            _width = width;
        }
        public virtual void InstantiateIn(Control container)
        {
            var ctlLabel = new Label { ID = FieldName };
            // An int converts implicitly to a pixel Unit, so 120 gives a 120px label.
            if (_width != null) ctlLabel.Width = _width.Value;
            ctlLabel.DataBinding += OnDataBinding;
            container.Controls.Add(ctlLabel);
            if (_isHidden)
            {
                var ctlHiddenField = new HiddenField();
                ctlHiddenField.ID = "hid" + FieldName;
                ctlHiddenField.DataBinding += OnHiddenFieldDataBinding;
                container.Controls.Add(ctlHiddenField);
            }
        }
        public void OnDataBinding(object sender, System.EventArgs e)
        {
            Label lbl = (Label)sender;
            var row = (GridViewRow)lbl.NamingContainer;
            try
            {
                // value only tests whether the field is empty; the text is read again further
                // down.
                var value = ((DataRowView)row.DataItem)[FieldName].ToTrim();
                var valueType = ((DataRowView)row.DataItem).DataView.Table.Columns[FieldName].DataType.ToTrim();
                if (valueType == "System.DateTime" && !string.IsNullOrEmpty(value))
                {
                    try
                    {
                        var dtVal = ((DataRowView)row.DataItem)[FieldName].ToDateTime();
                        // An unreadable date leaves the label text empty, because the inner catch
                        // swallows the conversion error.
                        lbl.Text = dtVal != default(System.DateTime) ? dtVal.ToString("dd/MM/yyyy") : string.Empty;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    lbl.Text = ((DataRowView)row.DataItem)[FieldName].ToTrim();
                }
            }
            catch { }
        }
        public void OnHiddenFieldDataBinding(object sender, System.EventArgs e)
        {
            HiddenField hdn = (HiddenField)sender;
            var row = (GridViewRow)hdn.NamingContainer;
            try
            {
                var value = ((DataRowView)row.DataItem)[FieldName].ToTrim();
                var valueType = ((DataRowView)row.DataItem).DataView.Table.Columns[FieldName].DataType.ToTrim();
                if (valueType == "System.DateTime" && !string.IsNullOrEmpty(value))
                {
                    try
                    {
                        var dtVal = ((DataRowView)row.DataItem)[FieldName].ToDateTime();
                        hdn.Value = dtVal != default(System.DateTime) ? dtVal.ToString("dd/MM/yyyy") : string.Empty;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    hdn.Value = ((DataRowView)row.DataItem)[FieldName].ToTrim();
                }
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Hyperlink with its ID from the field name; no URL or text is set here.
    /// </summary>
    public class GvLinkTemplate : GvBaseTemplate, ITemplate
    {
        public GvLinkTemplate(string fieldName) : base(fieldName)
        { }
        public void InstantiateIn(Control container)
        {
            var ctlLink = new HyperLink() { ID = FieldName };
            container.Controls.Add(ctlLink);
        }
    }

    /// <summary>
    /// Dropdown cell that posts back on change; the field name is trimmed and upper-cased, and the
    /// control ID is given separately.
    /// </summary>
    public class GvDropDownTemplate : ITemplate
    {
        /// <summary>
        /// Protected fields, visible to derived templates; FieldWidth is never assigned in this
        /// class.
        /// </summary>
        protected string FieldName, Id;
        protected int FieldWidth;
        public GvDropDownTemplate(string fieldName, string id)
        {
            FieldName = fieldName.ToTrim().ToUpper();
            Id = id;
        }
        public virtual void InstantiateIn(Control container)
        {
            var ddlCtl = new DropDownList() { ID = Id, AutoPostBack = true };
            // Starts with a single blank item, so a row value can only match items added before
            // binding, for example by an override of InstantiateIn.
            ddlCtl.Items.Add(new ListItem() { Text = "", Value = "" });
            ddlCtl.DataBinding += OnDataBinding;
            container.Controls.Add(ddlCtl);
        }

        public virtual void OnDataBinding(object sender, System.EventArgs e)
        {
            DropDownList ddl = (DropDownList)sender;
            var row = (GridViewRow)ddl.NamingContainer;
            try
            {
                var val1 = ((DataRowView)row.DataItem)[FieldName].ToTrim();
                var val2 = ((DataRowView)row.DataItem).DataView.Table.Columns[FieldName].DataType.ToTrim();

                // Only a value found among the current items gets selected; with just the blank
                // item, an empty value matches and any other value leaves the selection unchanged.
                if (ddl.Items.FindByValue(((DataRowView)row.DataItem)[FieldName].ToTrim()) != null)
                {
                    // Clears the earlier selection first, because a DropDownList throws at render
                    // when more than one item is marked Selected.
                    ddl.SelectedIndex = -1;
                    ddl.Items.FindByValue(((DataRowView)row.DataItem)[FieldName].ToTrim()).Selected = true;
                }
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Adds a fixed set of prebuilt control instances to the container; a null or empty array adds
    /// nothing.
    /// </summary>
    public class GvDynamicTemplate : ITemplate
    {
        private readonly Control[] _controls;
        public GvDynamicTemplate(Control[] controls)
        {
            if (controls != null)
            {
                _controls = controls;
            }
        }
        public void InstantiateIn(Control container)
        {
            if (_controls != null && _controls.Any())
            {
                foreach (var ctl in _controls)
                {
                    container.Controls.Add(ctl);
                }
            }
        }
    }

    /// <summary>
    /// Empty placeholder named after the field, into which further controls can be placed later.
    /// </summary>
    public class GvPlaceHolderTemplate : GvBaseTemplate, ITemplate
    {
        public GvPlaceHolderTemplate(string fieldName) : base(fieldName)
        { }
        public void InstantiateIn(Control container)
        {
            var ctlPlaceHolder = new PlaceHolder() { ID = FieldName };
            container.Controls.Add(ctlPlaceHolder);
        }
    }
}

/*
 * Builds a grid cell with a CustomTextBox for editing one column. The box can be numeric with a
 * set number of decimals, length-limited, read-only, or wired to page scripts. On data binding, it
 * formats the row value according to the column's .NET type and falls back to a default when the
 * value is empty or not positive.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultValue;
        private readonly int _colWidth;
        private readonly int _colLength;
        private readonly int _noOfDecimal;
        private readonly bool _isNumeric;
        private readonly bool _isReadOnly;
        private readonly bool _enableJavascript;
        private readonly bool _withDefaultValue;

        public ClmEditTemplate(string columnName, int columnWidth, int columnLength, bool isReadOnly, string defaultValue, bool enableJavascript, params object[] numeric)
        {
            _colName = columnName;
            _colWidth = columnWidth;
            _colLength = columnLength;
            _isReadOnly = isReadOnly;
            _enableJavascript = enableJavascript;
            // The optional numeric arguments are read only as a pair: [0] is the numeric flag and
            // [1] the decimal count. A single argument is ignored.
            if (numeric.Length > 1)
            {
                _noOfDecimal = numeric[1].ToInt();
                _isNumeric = numeric[0].ToBoolean();
            }

            if (!string.IsNullOrEmpty(defaultValue))
            {
                _withDefaultValue = true;
                _defaultValue = defaultValue;
            }
        }

        public void InstantiateIn(Control container)
        {
            var tb = new CustomTextBox
            {
                ID = _colName,
                BorderWidth = 1,
                Width = _colWidth,
                AutoPostBack = false,
                InputType = _isNumeric ? CustomTextBox.TextBoxType.Numeric : CustomTextBox.TextBoxType.None,
                DecimalPoint = _noOfDecimal,
                EnableViewState = true
            };
            if (_colLength > 0)
            {
                // A length of 0 or less sets no limit. The max length and its tooltip apply only
                // to plain text boxes, not numeric ones.
                if (tb.InputType.Equals(CustomTextBox.TextBoxType.None))
                {
                    tb.MaxLength = _colLength;
                    tb.ToolTip = "Max. Length: " + _colLength.ToString(CultureInfo.InvariantCulture);
                }
            }
            if (_isReadOnly)
            {
                tb.Attributes["readonly"] = "readonly";
                tb.BackColor = Color.LightGray;
            }
            tb.DataBinding += OnDataBinding;
            if (_enableJavascript)
            {
                // textBoxChanged and performKeyCode are page-level scripts that must exist
                // wherever this option is turned on.
                tb.Attributes.Add("onblur", "textBoxChanged(this)");
                tb.Attributes.Add("onkeydown", "performKeyCode(event)");
            }
            container.Controls.Add(tb);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            var tb = (CustomTextBox)sender;
            // The DataItem must be a DataRowView whose table has a column with this template's
            // name. Otherwise the exception propagates to the caller.
            var dgi = (DataGridItem)tb.NamingContainer;
            try
            {
                // The column's type name decides which path runs. EXCHANGE_RATE is treated as
                // numeric whatever its type.
                var dataType = ((DataRowView)dgi.DataItem).DataView.Table.Columns[_colName].DataType.ToTrim();
                if (dataType == "System.Int" || dataType == "System.Int32" || dataType == "System.Double" || _colName.ToTrimUp() == "EXCHANGE_RATE")
                {
                    var value = ((DataRowView)dgi.DataItem)[_colName].ToDouble();
                    // EXCHANGE_RATE and double columns with decimal input keep the configured decimals;
                    // other numeric columns show whole numbers, e.g. 12.6 is shown with 0 decimals.
                    tb.Text = (_colName.ToTrimUp() == "EXCHANGE_RATE" || (_isNumeric && dataType == "System.Double")) ? AppUtil.ReturnDecimal(value, _noOfDecimal) : AppUtil.ReturnDecimal(value, 0);
                    // For numeric columns, zero or a negative value counts as empty and is
                    // replaced by the default.
                    if (_withDefaultValue && value <= 0) tb.Text = _defaultValue;
                }
                else
                {
                    // A column named STRING10 ignores its data and shows today's weekday as three
                    // letters; for example, Monday gives "Mon".
                    tb.Text = _colName.EqualsIngoreCase("STRING10") ? DateTime.Today.DayOfWeek.ToString().Substring(0, 3) : ((DataRowView)dgi.DataItem)[_colName].ToTrim();
                    if (_withDefaultValue && string.IsNullOrEmpty(tb.Text)) tb.Text = _defaultValue;
                }
            }
            catch
            {
                throw;
            }
        }
    }
}

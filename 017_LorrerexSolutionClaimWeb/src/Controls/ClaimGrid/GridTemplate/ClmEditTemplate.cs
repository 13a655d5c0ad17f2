/*
 * Column template that puts an editable CustomTextBox, plain or numeric, in each DataGrid row and
 * loads it from the row's column during data binding. The constructor turns its options into
 * fields. InstantiateIn applies length limits, a read-only look and optional client script hooks.
 * OnDataBinding formats the value according to the column's data type and then applies the
 * default.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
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
        public ClmEditTemplate(string columnName, int columnWidth, int columnLength, bool enabled, string defaultValue, bool enableJavascript, params object[] numeric)
        {
            _colName = columnName;
            _colWidth = columnWidth;
            _colLength = columnLength;
            _isReadOnly = !enabled;
            _enableJavascript = enableJavascript;
            // Numeric mode needs both extra arguments, the numeric flag first and then the decimal
            // count; with fewer, the box stays plain text with 0 decimals.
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
                             InputType = _isNumeric ? BaseCustomTextBox.TextBoxType.Numeric : BaseCustomTextBox.TextBoxType.None,
                             DecimalPoint = _noOfDecimal
                         };
            tb.EnableViewState = true;
            if (_colLength > 0)
            {
                // MaxLength and its tooltip apply only to plain-text boxes with a positive length.
                if (tb.InputType.Equals(BaseCustomTextBox.TextBoxType.None))
                {
                    tb.MaxLength = _colLength;
                    tb.ToolTip = "Max. Length: " + _colLength;
                }
            }
            if (_isReadOnly)
            {
                // Unlike disabling the box, the readonly attribute keeps its value in the posted
                // form data while still blocking typing.
                tb.Attributes["readonly"] = "readonly";
                tb.BackColor = Color.LightGray;
            }

            tb.DataBinding += OnDataBinding;
            if (_enableJavascript)
            {
                // These call the client functions textBoxChanged and performKeyCode, which the
                // page has to define.
                tb.Attributes.Add("onblur", "textBoxChanged(this)");
                tb.Attributes.Add("onkeydown", "performKeyCode(event)");
            }
            container.Controls.Add(tb);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            CustomTextBox tb = (CustomTextBox) sender;
            DataGridItem container = (DataGridItem) tb.NamingContainer;
            
            try
            {
                // The type is compared by its full name, so Decimal or Int64 columns fall through
                // to the text branch and show their raw trimmed value.
                string type = ((DataRowView) container.DataItem).DataView.Table.Columns[_colName].DataType.ToTrim();

                if ((type == "System.Int") || (type == "System.Int32") || (type == "System.Double") || _colName.ToTrimUp() =="EXCHANGE_RATE")
                {

                    double value = ((DataRowView) container.DataItem)[_colName].ToDouble();

                    // EXCHANGE_RATE and double columns with numeric input keep their decimal places;
                    // other numeric columns are rounded to 0 places.
                    tb.Text = (_colName.ToTrimUp() == "EXCHANGE_RATE" || (_isNumeric && type == "System.Double")) ? AppUtil.ReturnDecimal(value, _noOfDecimal) : AppUtil.ReturnDecimal(value, 0);

                    // When a default is set, it replaces zero or negative numbers.
                    if ((_withDefaultValue) && (value <= 0)) tb.Text = _defaultValue;
                }
                else
                {
                    // STRING10 with default DAYOFWEEK shows the first three letters of today's
                    // English day name, such as "Wed"; the default-fill below then finds the text
                    // non-empty and leaves it.
                    tb.Text = _colName.EqualsIngoreCase("STRING10") && _defaultValue.EqualsIngoreCase("DAYOFWEEK") ?
                        DateTime.Today.DayOfWeek.ToString().Substring(0, 3) :
                        ((DataRowView)container.DataItem)[_colName].ToTrim();

                    if (_withDefaultValue && string.IsNullOrEmpty(tb.Text)) tb.Text = _defaultValue;
                }
            }
            catch
            {
                // The bare throw rethrows with the original stack trace, so binding failures reach
                // whoever called the grid's DataBind.
                throw;
            }
        }
    }
}

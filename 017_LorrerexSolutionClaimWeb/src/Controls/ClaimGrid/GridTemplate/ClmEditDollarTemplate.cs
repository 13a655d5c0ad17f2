/*
 * Column template that puts a currency-type CustomTextBox in each DataGrid row and fills it from
 * the row's column during data binding. An optional default replaces amounts that are zero or
 * below.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditDollarTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultValue;
        private readonly int _colWidth;
        private readonly int _noOfDecimal;
        private readonly bool _enabled;
        private readonly bool _withDefaultValue;
        public ClmEditDollarTemplate(string columnName, int columnWidth, bool enabled, int noOfDecimal, params object[] objParam)
        {
            _colName = columnName;
            _colWidth = columnWidth;
            _enabled = enabled;
            _noOfDecimal = noOfDecimal;
            // A default is set only when the first extra argument is non-blank; any further
            // arguments are ignored.
            if (objParam != null && objParam.Length >= 1)
            {
                if (!string.IsNullOrEmpty(objParam[0].ToTrim()))
                {
                    _withDefaultValue = true;
                    _defaultValue = objParam[0].ToTrim();
                }
            }
        }

        public void InstantiateIn(Control container)
        {
            // Width turns the int into a pixel Unit.
            var tb = new CustomTextBox
                         {
                             ID = _colName,
                             BorderWidth = 1,
                             Width = _colWidth,
                             AutoPostBack = false,
                             InputType = BaseCustomTextBox.TextBoxType.Currency,
                             DecimalPoint = _noOfDecimal,
                             Enabled = _enabled
                         };
            tb.DataBinding += OnDataBinding;
            container.Controls.Add(tb);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            CustomTextBox tb = (CustomTextBox) sender;
            DataGridItem container = (DataGridItem) tb.NamingContainer;
            double value = ((DataRowView) container.DataItem)[_colName].ToDouble();
            tb.Text = ((DataRowView) container.DataItem)[_colName].ToTrim() == string.Empty ? value.ToString("#,##0.00") : ((DataRowView) container.DataItem)[_colName].ToString();
            // The default also overrides zero and negative amounts: 0 with default "10.00" shows
            // "10.00".
            if ((_withDefaultValue) && (value <= 0)) tb.Text = _defaultValue;
            
        }        
    }
}

/*
 * Supplies a grid column template with a currency text box of set width and decimal places,
 * optionally read-only, filled from the row during binding. An optional first extra argument acts
 * as a default that replaces any amount of zero or less.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditDollarTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultValue;
        private readonly int _colWidth;
        private readonly int _noOfDecimal;
        private readonly bool _isReadOnly;
        private readonly bool _withDefaultValue  = false;

        /// <summary>
        /// Only objParam[0] is read; a null, empty or blank value leaves no default.
        /// </summary>
        public ClmEditDollarTemplate(string columnName, int columnWidth, bool isReadOnly, int noOfDecimal, params object[] objParam)
        {
            _colName = columnName;
            _colWidth = columnWidth;
            _isReadOnly = isReadOnly;
            _noOfDecimal = noOfDecimal;
            
            if (objParam != null && objParam.Length > 0)
            {
                if (!string.IsNullOrEmpty(Extensions.ToTrim(objParam[0])))
                {
                    _withDefaultValue = true;
                    _defaultValue = Extensions.ToTrim(objParam[0]);
                }
            }
        }

        public void InstantiateIn(Control container)
        {
            CustomTextBox ctrlTextBox = new CustomTextBox
            {
                ID = _colName,
                BorderWidth = 1,
                Width = _colWidth,
                InputType = CustomTextBox.TextBoxType.Currency,
                AutoPostBack = false,
                DecimalPoint = _noOfDecimal
            };

            if (_isReadOnly)
            {
                // A readonly input still posts its value back while blocking typing, which a
                // disabled one would not.
                ctrlTextBox.Attributes["readonly"] = "readonly"; //[LOCK]
                ctrlTextBox.BackColor = Color.LightGray;  //[LOCK]
            }
            ctrlTextBox.DataBinding += new EventHandler(OnDataBinding);
            container.Controls.Add(ctrlTextBox);
        }
        public void OnDataBinding(object sender, EventArgs e)
        {
            CustomTextBox ctrlTextBox = (CustomTextBox)sender;
            DataGridItem gridItem = (DataGridItem)ctrlTextBox.NamingContainer;

            // A non-blank column string is shown as stored. Only a blank value shows the parsed
            // number through #,##0.00, where 1234.5 would read 1,234.50.
            var colValue = ((DataRowView)gridItem.DataItem)[_colName].ToDouble();
            ctrlTextBox.Text = Extensions.ToTrim(((DataRowView)gridItem.DataItem)[_colName]) == "" ? colValue.ToString("#,##0.00") : ((DataRowView)gridItem.DataItem)[_colName].ToString();
            // This check runs after the text is set, so an amount of 0 or less shows the default
            // instead; for example, a default of 100 replaces 0.00.
            if (_withDefaultValue && colValue <= 0)
                ctrlTextBox.Text = _defaultValue;
        }
    }
}

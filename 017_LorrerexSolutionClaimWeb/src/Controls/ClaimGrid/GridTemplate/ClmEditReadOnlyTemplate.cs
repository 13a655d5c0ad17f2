/*
 * Column template that shows a fixed label in each DataGrid row, "Auto Calc" unless other text is
 * given, or a 1-based row number when the text is "AutoRN".
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditReadOnlyTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly int _indexValue;
        private readonly string _colText = "Auto Calc";

        /// <summary>
        /// Passing empty text keeps "Auto Calc", and a negative index turns off numbering.
        /// </summary>
        public ClmEditReadOnlyTemplate(string columnName, string text="", int index=0)
        {
            _colName = columnName;
            if(!string.IsNullOrEmpty(text)) _colText = text;
            _indexValue = index;
        }

        public void InstantiateIn(Control container)
        {
            var lblCtrl = new Label { ID = _colName, Text = _colText };
            lblCtrl.DataBinding += OnDataBinding;
            container.Controls.Add(lblCtrl);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            if (! string.IsNullOrEmpty(_colText))
            {
                // The "AutoRN" match ignores case. With a non-negative index, ItemIndex 0 shows
                // "1" and 4 shows "5"; any other text keeps the constructor's caption and ignores
                // the row data.
                if (_colText.Equals("AutoRN", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (_indexValue >= 0)
                    {
                        Label lbl = (Label) sender;
                        DataGridItem container = (DataGridItem) lbl.NamingContainer;
                        lbl.Text = (container.ItemIndex + 1).ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }
    }
}

/*
 * Builds a grid cell holding a label whose text is "Auto Calc" by default, or a caller-given text.
 * When that text is "AutoRN" in any case, the label shows the row's 1-based position on data
 * binding.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditReadOnlyTemplate :ITemplate
    {
        private readonly string _colName;
        private readonly int _indexValue;
        private readonly string _colText = "Auto Calc";
        public ClmEditReadOnlyTemplate(string columnName, string text = "", int index = 0)
        {
            _colName = columnName;
            if (!string.IsNullOrEmpty(text))  _colText = text;
            _indexValue = index;
        }

        public void InstantiateIn(Control container)
        {
            var l = new Label { ID = _colName, Text = _colText };
            l.DataBinding += OnDataBinding;
            container.Controls.Add(l);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_colText))
                return;

            if (_colText.Equals("AutoRN", StringComparison.CurrentCultureIgnoreCase))
            {
                // The default index 0 passes this check, so only a negative index turns numbering
                // off. For example, the third item (ItemIndex 2) shows "3".
                if (_indexValue >= 0)
                {
                    var l = (Label)sender;
                    var dgi = (DataGridItem)l.NamingContainer;
                    l.Text = (dgi.ItemIndex + 1).ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}

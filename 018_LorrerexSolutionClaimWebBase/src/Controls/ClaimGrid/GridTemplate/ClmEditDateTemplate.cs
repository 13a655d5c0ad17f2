/*
 * Supplies a grid column template with a UiDatePicker named after the column, which can post back
 * and can carry MaxDate and MinDate bounds. During binding, its text is filled from the row's
 * date. An empty row value falls back to a day offset from today, unless the default is the _Blank
 * marker.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditDateTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultDate;
        private readonly int _width;
        private readonly bool _autoPost;
        private readonly bool _disabledFutureDate;
        private readonly bool _showToday;

        public ClmEditDateTemplate(string columnName, int width, string defaultDate, bool autoPost,bool showToday, bool disabledFutureDate=false)
        {
            _colName = columnName;
            _width = width;
            _defaultDate = defaultDate;
            _autoPost = autoPost;
            _disabledFutureDate = disabledFutureDate;
            _showToday = showToday;
        }
        public void InstantiateIn(Control container)
        {
            UiDatePicker ctrlDate = new UiDatePicker
            {
                ID = _colName,
                AutoPostBack = _autoPost,
                Width = _width
            };

            // The flag swaps the CSS class and sets relative bounds on the picker; otherwise no
            // bounds are set.
            if (_disabledFutureDate)
            {
                ctrlDate.CssClass = "zkpicker_MEDICAL_DATE";
                ctrlDate.MaxDate = "+0D";
                ctrlDate.MinDate = "-1Y";
            }
            else
                ctrlDate.CssClass = "zkpicker";

            ctrlDate.DataBinding += new EventHandler(OnDataBinding);
            container.Controls.Add(ctrlDate);
        }
        public void OnDataBinding(object sender, EventArgs e)
        {
            UiDatePicker uiDate = (UiDatePicker)sender;
            DataGridItem gridItem = (DataGridItem)uiDate.NamingContainer;

            string textDate = ((DataRowView)gridItem.DataItem)[_colName].ToString();
            DateTime dtSource = DateTime.MinValue;
            // For an empty value, _Blank leaves the box empty. Any other default is read with
            // ToInt as days from today, so 3 gives today plus three days; that date is shown only
            // when showToday is set.
            if (string.IsNullOrEmpty(textDate))
            {
                if (_defaultDate != "_Blank")
                {
                    dtSource = DateTime.Today.AddDays(_defaultDate.ToInt());
                    uiDate.Text = _showToday ? dtSource.ToString("dd/MM/yyyy") : "";
                }
            }
            else
            {
                // A whitespace-only value skips parsing, so dtSource stays DateTime.MinValue and
                // the box shows 01/01/0001.
                if (!string.IsNullOrEmpty(textDate.Trim()))
                {
                    dtSource = textDate.ToDateTime();
                }
                // The day comes first, then month, then four-digit year.
                uiDate.Text = dtSource.ToString("dd/MM/yyyy");
            }
        }
    }
    
}

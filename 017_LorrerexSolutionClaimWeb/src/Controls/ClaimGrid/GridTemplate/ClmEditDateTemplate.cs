/*
 * Column template that puts a UiDatePicker in each DataGrid row and fills it from the row's column
 * during data binding. InstantiateIn builds the picker, optionally with a narrower date range and
 * its own CSS class. OnDataBinding then writes a day-first date string, or a default worked out
 * from today's date.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditDateTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultDate;
        private readonly bool _autoPost;
        private readonly bool _disabledFutureDate;
        private readonly bool _showToday;

        public ClmEditDateTemplate(string columnName, string defaultDate, bool autoPost, bool showToday, bool disabledFutureDate = false)
        {
            _colName = columnName;
            _defaultDate = defaultDate;
            _autoPost = autoPost;
            _disabledFutureDate = disabledFutureDate;
            _showToday = showToday;
        }

        public void InstantiateIn(Control container)
        {
            var dtPicker = new UiDatePicker {ID = _colName, AutoPostBack = _autoPost};
            if (_disabledFutureDate)
            {
                dtPicker.CssClass = "zkpicker_MEDICAL_DATE";
                dtPicker.MaxDate = "+0D";
                dtPicker.MinDate = "-1Y";
            }
            else
                dtPicker.CssClass = "zkpicker";

            dtPicker.DataBinding += OnDataBinding;
            container.Controls.Add(dtPicker);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            UiDatePicker td = (UiDatePicker) sender;
            var container = (DataGridItem) td.NamingContainer;

            string val = ((DataRowView) container.DataItem)[_colName].ToString();
            DateTime dt = DateTime.MinValue;
            // With an empty column and the "_Blank" marker as default, the text is left unset. Any
            // other default is a day offset from today, so "-1" gives yesterday, and it is shown
            // only when _showToday is true.
            if (string.IsNullOrEmpty(val))
            {
                if (_defaultDate != "_Blank")
                {
                    dt = DateTime.Today.AddDays(_defaultDate.ToInt());
                    td.Text = _showToday ? dt.ToString("dd/MM/yyyy") : string.Empty;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(val.Trim()))
                {
                    dt = val.ToDateTime();
                }
                // In "dd/MM/yyyy" the slashes take the current culture's date separator.
                td.Text = dt.ToString("dd/MM/yyyy");
            }
        }
    }
}

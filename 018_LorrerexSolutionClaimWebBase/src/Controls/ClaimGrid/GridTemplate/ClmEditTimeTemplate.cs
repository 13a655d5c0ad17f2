/*
 * Builds a grid cell with a CustomTextBox in time mode. It shows the row's value as hh:mm,
 * substituting an optional default for blank or zero times.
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
    public class ClmEditTimeTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultValue;
        private readonly int _colWidth;
        private readonly bool _isReadOnly;
        private readonly bool _withDefaultValue;

        public ClmEditTimeTemplate(string columnName, int columnWidth, bool isReadOnly, params object[] objParam)
        {
            _colName = columnName;
            _colWidth = columnWidth;
            _isReadOnly = isReadOnly;

            // Any first trailing argument, even an empty string, turns the default on.
            if (objParam != null && objParam.Length != 0)
            {
                _withDefaultValue = true;
                _defaultValue = objParam[0].ToString();
            }
        }

        public void InstantiateIn(Control container)
        {
            var tb = new CustomTextBox { ID = _colName, BorderWidth = 1, Width = _colWidth, AutoPostBack = false, InputType = CustomTextBox.TextBoxType.Time, ToolTip = "e.g. 13:59" };

            if (_isReadOnly)
            {
                tb.ReadOnly = _isReadOnly;
                tb.BackColor = Color.LightGray;
            }

            tb.DataBinding += OnDataBinding;
            container.Controls.Add(tb);

        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            var tb = (CustomTextBox)sender;
            var dgi = (DataGridItem)tb.NamingContainer;
            var value = ((DataRowView)dgi.DataItem)[_colName].ToTrim();
            // "", ":", "##:##" and "00:00" all count as no time and show the default, or nothing
            // when there is none. Any other value goes through ToTime and is formatted with hours
            // and minutes.
            tb.Text = value == "" || value == ":" || value == "##:##" || value == "00:00" ? (_withDefaultValue ? _defaultValue : "") : value.ToTime().ToString("hh\\:mm");
        }
    }
}

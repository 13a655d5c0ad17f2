/*
 * Column template that puts a time-type CustomTextBox in each DataGrid row. During data binding it
 * shows the row's time as hours and minutes, or a default when the value counts as empty.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditTimeTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultValue;
        private readonly int _colWidth;
        private readonly bool _enabled;
        private readonly bool _withDefaultValue;

        public ClmEditTimeTemplate(string columnName, int columnWidth, bool enabled, params object[] objParam)
        {
            _colName = columnName;
            _colWidth = columnWidth;
            _enabled = enabled;
            // Any extra argument sets the default, even an empty string, and only the first one is
            // used.
            if (objParam != null && objParam.Length > 0)
            {
                _withDefaultValue = true;
                _defaultValue = objParam[0].ToString();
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
                InputType = BaseCustomTextBox.TextBoxType.Time,
                ToolTip = "e.g. 13:59",
                Enabled = _enabled
            };
            tb.DataBinding += OnDataBinding;
            container.Controls.Add(tb);

        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            CustomTextBox tb = (CustomTextBox) sender;
            DataGridItem container = (DataGridItem) tb.NamingContainer;
            var val = ((DataRowView) container.DataItem)[_colName].ToTrim();
            // Blank, a lone colon, the "##:##" placeholder and "00:00" all count as unset, so a
            // stored midnight shows the default or nothing.
            if (val == "" || val == ":" || val == "##:##" || val == "00:00")
            {
                tb.Text = _withDefaultValue ? _defaultValue : "";
            }
            else
            {
                // The backslash escapes the colon so that a literal ':' separates hours and
                // minutes.
                tb.Text = val.ToTime().ToString("hh\\:mm");
            }
        }
        
    }
}

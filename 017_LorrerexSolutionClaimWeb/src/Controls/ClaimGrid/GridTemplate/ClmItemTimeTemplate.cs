/*
 * Column template that shows a row's time value as read-only label text in each DataGrid row, with
 * an optional default for unset times.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmItemTimeTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultValue;
        private readonly int _colWidth;
        private readonly bool _enabled;
        private readonly bool _withDefaultValue;

        public ClmItemTimeTemplate(string columnName, int columnWidth, bool enabled, params object[] objParam)
        {
            _colName = columnName;
            _colWidth = columnWidth;
            _enabled = enabled;
            // Any extra argument becomes the default, even an empty string.
            if (objParam != null && objParam.Length > 0)
            {
                _withDefaultValue = true;
                _defaultValue = objParam[0].ToString();
            }
        }

        public void InstantiateIn(Control container)
        {
            var tb = new Label {ID = _colName, Width = _colWidth, ToolTip = "e.g. 13:59"};
            tb.DataBinding += OnDataBinding;
            container.Controls.Add(tb);
        }

        /// <summary>
        /// There is no try/catch here, so anything thrown while reading or converting the value
        /// reaches the grid's DataBind call.
        /// </summary>
        public void OnDataBinding(object sender, EventArgs e)
        {
            Label tb = (Label) sender;
            DataGridItem container = (DataGridItem) tb.NamingContainer;
            var val = ((DataRowView) container.DataItem)[_colName].ToTrim();
            // Blank, ":", "##:##" and "00:00" count as unset and show the default or nothing.
            if (val == "" || val == ":" || val == "##:##" || val == "00:00")
            {
                tb.Text = _withDefaultValue ? _defaultValue : "";
            }
            else
            {
                tb.Text = val.ToTime().ToString("hh\\:mm");
            }
        }
    }
}

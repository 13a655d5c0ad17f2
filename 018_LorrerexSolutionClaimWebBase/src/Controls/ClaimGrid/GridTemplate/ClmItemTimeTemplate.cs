/*
 * Builds a grid cell with a label that shows the row's time as hh:mm. An optional default replaces
 * blank or zero times, following the same rules as the editable time template.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmItemTimeTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultValue;
        private readonly int _colWidth;
        private readonly bool _isReadOnly;
        private readonly bool _withDefaultValue;

        public ClmItemTimeTemplate(string columnName, int columnWidth, bool isReadOnly, params object[] objParam)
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
            var l = new Label { ID = _colName, Width = _colWidth, ToolTip = "e.g. 13:59" };
            l.DataBinding += OnDataBinding;
            container.Controls.Add(l);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            var l = (Label)sender;
            var dgi = (DataGridItem)l.NamingContainer;
            // A row without a DataItem, or a missing column, throws out of this handler.
            var value = ((DataRowView)dgi.DataItem)[_colName].ToTrim();
            // "", ":", "##:##" and "00:00" count as no time and show the default, or nothing when
            // there is none.
            l.Text = value == "" || value == ":" || value == "##:##" || value == "00:00" ? (_withDefaultValue ? _defaultValue : "") : value.ToTime().ToString("hh\\:mm");
        }
    }
}

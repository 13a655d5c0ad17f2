/*
 * Builds a read-only grid cell whose label text comes from AppUtil.ReturnLabelText. It uses the
 * row's value, the column's type and an optional lookup DataView given at construction.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmItemTemplate : ITemplate
    {
        private readonly string _fieldType;
        private readonly string _colName;
        private readonly string _alignment;
        private readonly int _noOfDecimal;
        private readonly System.Data.DataView _dvData;

        public ClmItemTemplate(string columnName, string fieldType, string align, int noOfDecimal, params object[] dv)
        {
            _alignment = align;
            _colName = columnName;
            _fieldType = fieldType;
            _noOfDecimal = noOfDecimal;
            // Only the first optional argument is used, and it must be a DataView. Without one,
            // ReturnLabelText receives null.
            if (dv.Length != 0) _dvData = (System.Data.DataView)dv[0];
        }

        public void InstantiateIn(Control container)
        {
            var l = new Label { ID = _colName };
            l.DataBinding += OnDataBinding;
            container.Controls.Add(l);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            var l = (Label)sender;
            var dgi = (DataGridItem)l.NamingContainer;

            // Any exception, including one raised for rows that have no DataItem, is swallowed and
            // the label stays empty.
            try
            {
                var code = ((DataRowView)dgi.DataItem)[_colName].ToTrim();
                var dataType = ((DataRowView)dgi.DataItem).DataView.Table.Columns[_colName].DataType.ToTrim();
                l.Text = AppUtil.ReturnLabelText(_dvData, code, _fieldType, dataType, _colName, _alignment, _noOfDecimal);
            }
            catch
            {
            }
        }
    }
}

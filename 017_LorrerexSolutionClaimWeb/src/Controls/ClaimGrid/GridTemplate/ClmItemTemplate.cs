/*
 * Column template that shows a row's column value as label text, formatted by
 * AppUtil.ReturnLabelText and optionally using a lookup DataView passed to the constructor.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmItemTemplate : ITemplate
    {
        private readonly string _fieldType;
        private readonly string _colName;
        private readonly string _alignment;
        private readonly int _noOfDecimal;
        private readonly DataView _dvData;

        public ClmItemTemplate(string columnName, string fieldType, string align, int noOfDecimal, params object[] dv)
        {
            _alignment = align;
            _colName = columnName;
            _fieldType = fieldType;
            _noOfDecimal = noOfDecimal;
            // An optional first extra argument must be a DataView, or the cast throws; without
            // one, _dvData stays null.
            if (dv.Length > 0) _dvData = (DataView) dv[0];
        }

        public void InstantiateIn(Control container)
        {
            var lblCtrl = new Label { ID = _colName};
            lblCtrl.DataBinding += OnDataBinding;
            container.Controls.Add(lblCtrl);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            Label lbl = (Label) sender;
            DataGridItem container = (DataGridItem) lbl.NamingContainer;

            try
            {
                string val = ((DataRowView) container.DataItem)[_colName].ToTrim();

                string type = ((DataRowView) container.DataItem).DataView.Table.Columns[_colName].DataType.ToTrim();

                // The column's full type name, such as "System.Int32", is passed along, and any
                // exception leaves the label empty.
                lbl.Text = AppUtil.ReturnLabelText(_dvData, val, _fieldType, type, _colName, _alignment, _noOfDecimal);
            }
            catch
            {
            }
        }
    }
}

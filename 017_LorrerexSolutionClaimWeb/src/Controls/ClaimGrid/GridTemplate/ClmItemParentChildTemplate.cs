/*
 * Column template that shows a row's code as label text, looked up through IDropDownListManager
 * using parent columns of the same row. OnDataBinding collects the parent values and the row's own
 * value and asks the manager for matching codes for that row. AppUtil.ReturnLabelText then formats
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmItemParentChildTemplate : ITemplate
    {
        private readonly string _fieldType;
        private readonly string _colName;
        private readonly string _alignment;
        private readonly int _noOfDecimal;
        private readonly string _empNo;
        private readonly string _category;
        private readonly string _parentFields;
        private readonly string _childField;
        private readonly string _childCategory;
        private readonly IDropDownListManager _mgr;
        public ClmItemParentChildTemplate(IDropDownListManager mgr, string empNo, string columnName, string fieldType, string align, int noOfDecimal, string category, string parentFields, string childField, string childCategory)
        {
            _alignment = align;
            _colName = columnName;
            _fieldType = fieldType;
            _noOfDecimal = noOfDecimal;
            _mgr = mgr;
            _empNo = empNo;
            _category = category;
            _parentFields = parentFields;
            _childField = childField;
            _childCategory = childCategory;
        }

        public void InstantiateIn(Control container)
        {

            var lblCtrl = new Label { ID = _colName};
            lblCtrl.DataBinding += OnDataBinding;
            container.Controls.Add(lblCtrl);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            Label lbl = (Label)sender;
            DataGridItem container = (DataGridItem)lbl.NamingContainer;

            try
            {
                var dependFields = new List<string>();

                if (!string.IsNullOrEmpty(_parentFields))
                {
                    // Parent names are split on commas only, so each name must match a column name
                    // exactly.
                    var parentFields = _parentFields.Split(',');
                    foreach (var parentField in parentFields)
                    {
                        var parentValue = ((DataRowView)container.DataItem)[parentField].ToTrim();
                        dependFields.Add(parentValue);
                    }
                }
                var val = ((DataRowView)container.DataItem)[_colName].ToTrim();                
                // The row's own value goes last: parents "P1,P2" holding "10" and "20", with own
                // value "30", send "10,20,30".
                dependFields.Add(val);
                // The manager is called once for every bound row.
                var dv = _mgr.GetParentChildCode(_category, string.Join(",", dependFields), _empNo, false);
                var type = ((DataRowView)container.DataItem).DataView.Table.Columns[_colName].DataType.ToTrim();
                // Any failure, including a missing column or a null result, leaves the label with
                // no text.
                lbl.Text = AppUtil.ReturnLabelText(dv.DefaultView, val, _fieldType, type, _colName, _alignment, _noOfDecimal);
            }
            catch
            {
            }
        }
    }
}

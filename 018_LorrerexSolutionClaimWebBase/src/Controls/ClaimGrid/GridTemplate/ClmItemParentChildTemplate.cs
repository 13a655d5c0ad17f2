/*
 * Builds a read-only grid cell for a code that depends on other fields of the row. On data
 * binding, it looks up the code list from IDropDownListManager.GetParentChildCode, keyed by the
 * parent field values followed by the row's own code. AppUtil.ReturnLabelText then turns the code
 * into label text using the field type, column type, alignment and decimals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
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
            // The label takes the column name as its ID, so code can find it in the row with
            // FindControl.
            var l = new Label { ID = _colName };
            l.DataBinding += OnDataBinding;
            container.Controls.Add(l);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            var l = (Label)sender;
            var dgi = (DataGridItem)l.NamingContainer;

            // Any exception is swallowed and the label keeps its empty text. This includes a
            // missing column, or a null DataItem on rows that carry no data.
            try
            {
                var parentValues = new List<string>();
                if (!string.IsNullOrEmpty(_parentFields))
                {
                    // _parentFields is a comma-separated list of column names in the bound row.
                    // For example, "DEPT,SECTION" with row values D1 and S2 and code C3 yields the
                    // key "D1,S2,C3".
                    var parentFields = _parentFields.Split(',');
                    foreach (var parentField in parentFields)
                    {
                        var value = ((DataRowView)dgi.DataItem)[parentField].ToTrim();
                        parentValues.Add(value);
                    }
                }

                var code = ((DataRowView)dgi.DataItem)[_colName].ToTrim();
                parentValues.Add(code);
                var dt = _mgr.GetParentChildCode(_category, string.Join(",", parentValues), _empNo, false);
                var dataType = ((DataRowView)dgi.DataItem).DataView.Table.Columns[_colName].DataType.ToTrim();
                l.Text = AppUtil.ReturnLabelText(dt.DefaultView, code, _fieldType, dataType, _colName, _alignment, _noOfDecimal);
            }
            catch
            {
            }
        }
    }
}

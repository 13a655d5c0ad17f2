/*
 * Column template that gives each DataGrid row a drop-down list built from a shared DataView of
 * codes, then selects the row's stored code when the grid binds. InstantiateIn fills the list,
 * picking the value and text columns by which columns the view's table contains. OnDataBinding
 * chooses the selection from the row value, then the constructor default, then the first row of an
 * optional expression table.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Web.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditDropDownTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _expression;
        private readonly string _defaultValue;
        private readonly string _ddlCodeLayout;
        private readonly bool _enabled;
        private readonly bool _autoPostBack;
        private readonly bool _withDefaultValue;
        private readonly DataView _dvCategory;
        private readonly DataTable _dtExpression;

        public ClmEditDropDownTemplate(string columnName, DataView dvCategory, bool autoPostBack, bool enabled, string defaultValue, string ddlCodeLayout, params object[] objParam)
        {
            _colName = columnName;
            _dvCategory = dvCategory;
            _enabled = enabled;
            _autoPostBack = autoPostBack;
            _ddlCodeLayout = ddlCodeLayout;

            // The default is ignored for the column named exactly "SUBCODE", and that comparison
            // is case-sensitive.
            if ((!string.IsNullOrEmpty(defaultValue)) && (! columnName.Equals("SUBCODE")))
            {
                _withDefaultValue = true;
                _defaultValue = defaultValue;
            }
            // A non-blank first extra argument needs a DataTable as the second one; if only one
            // argument is passed, indexing [1] throws.
            if (objParam != null && objParam.Length > 0)
            {
                if (!string.IsNullOrEmpty(objParam[0].ToTrim()))
                {
                    _expression = objParam[0].ToString().Trim();
                    _dtExpression = (DataTable)objParam[1];                
                }
            }
        }

        public void InstantiateIn(Control container)
        {
            var dropDownList = new DropDownList {ID = _colName, Enabled = _enabled};
            if (_autoPostBack) dropDownList.AutoPostBack = true;
            // Every list starts with an empty item whose value is "", placed ahead of the sorted
            // codes.
            var blank = new ListItem("", "");
            dropDownList.Items.Add(blank);
            string v = "CODE";
            string v2 = "DESC";
            if (_dvCategory != null && _dvCategory.Count > 0)
            {

                // Columns default to CODE/DESC, and sField/sHeading takes priority over
                // sEmpID/sEmpName when a table has both.
                if (_dvCategory.Table.Columns.IndexOf("sField") != -1)
                {
                    v = "sField";
                    v2 = "sHeading";
                }
                else if (_dvCategory.Table.Columns.IndexOf("sEmpID") != -1)
                {
                    v = "sEmpID";
                    v2 = "sEmpName";
                }

                // Setting Sort changes the shared view itself, so the order stays for every other
                // user of the same DataView. InstantiateIn runs for every row and rebuilds the
                // items each time.
                _dvCategory.Sort = v2;
                for (int i = 0; i < _dvCategory.Count; i++)
                {
                    var str = WebUtil.GetDdlText(_dvCategory[i].Row[v].ToTrim(), _dvCategory[i].Row[v2].ToTrim(), _ddlCodeLayout);
                    var item = new ListItem(str, _dvCategory[i].Row[v].ToTrim());
                    dropDownList.Items.Add(item);
                }
            }
            dropDownList.DataBinding += OnDataBinding;
            container.Controls.Add(dropDownList);

        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            DropDownList ddl = (DropDownList) sender;
            DataGridItem container = (DataGridItem) ddl.NamingContainer;
            // Items without a data row are left exactly as they were built.
            if (container.DataItem == null) return;
            string val = ((DataRowView) container.DataItem)[_colName].ToTrim();
            try
            {
                if ((string.IsNullOrEmpty(val)) && (_withDefaultValue)) val = _defaultValue.Trim();
                if (!string.IsNullOrEmpty(_expression) && _dtExpression != null)
                {
                    if (string.IsNullOrEmpty(val))
                    {
                        // The fallback column is the part after the first dot: "X.CODE" reads
                        // column CODE from the first row. An expression with no dot throws here,
                        // and the catch then leaves nothing selected.
                        if (_dtExpression.Rows.Count > 0) val = _dtExpression.Rows[0][_expression.Split('.')[1].Trim()].ToTrim();
                    }
                }
                WebUtil.SelectByValue(ddl,val);
            }
            catch
            {
            }
        }
    }
}

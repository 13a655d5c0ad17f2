/*
 * Supplies a grid column template with a drop-down list of codes from a category DataView, headed
 * by an empty item, and selects each row's value during binding. InstantiateIn picks the code and
 * description columns by which columns the view has, sorts by description and builds the items.
 * OnDataBinding takes the value from the row, else a default, else the first row of an extra
 * expression table. Any failure while selecting is swallowed, so the selection is left untouched.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditDropDownTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _expression; 
        private readonly string _defaultValue;
        private readonly string _ddlCodeLayout;
        private readonly bool _isReadOnly;
        private readonly bool _autoPostBack;
        private readonly bool _withDefaultValue = false;
        private readonly DataView _dvCategory;
        private readonly DataTable _dtExpression;

        /// <summary>
        /// The default is ignored for the SUBCODE column. When objParam[0] is non-blank it becomes
        /// the expression, and objParam[1] must then be the DataTable it reads from.
        /// </summary>
        public ClmEditDropDownTemplate(string columnName, DataView dvCategory, bool autoPostBack, bool isReadOnly,string defaultValue, string ddlCodeLayout, params object[] objParam)
        {
            _colName = columnName;
            _dvCategory = dvCategory;
            _isReadOnly = isReadOnly;
            _autoPostBack = autoPostBack;
            _ddlCodeLayout = ddlCodeLayout;

            if (!string.IsNullOrEmpty(defaultValue) && !columnName.Equals("SUBCODE"))
            {
                _withDefaultValue = true;
                _defaultValue = defaultValue;
            }

            if (objParam != null && objParam.Length > 0)
            {
                if (!string.IsNullOrEmpty(Extensions.ToTrim(objParam[0])))
                {
                    _expression = objParam[0].ToString().Trim();
                    _dtExpression = (DataTable) objParam[1];
                }
            }
        }

        public void InstantiateIn(Control container)
        {
            DropDownList ddlist = new DropDownList
            {
                ID = _colName
            };

            if (_autoPostBack)
                ddlist.AutoPostBack = true;

            if (_isReadOnly)
            {
                ddlist.Attributes["readonly"] = "readonly"; //[LOCK]
                // Enabled=false renders the list disabled, and browsers do not post disabled
                // fields back.
                ddlist.Enabled = false; //[LOCK]
                ddlist.BackColor = Color.LightGray;  //[LOCK]
            }

            //----------------------------------------
            // Setup First Item
            //----------------------------------------
            ListItem li = new ListItem("", "");
            // The leading empty item lets a row with no value show blank.
            ddlist.Items.Add(li);

            // The pair is sField/sHeading if that column exists, else sEmpID/sEmpName, else
            // CODE/DESC.
            string codeField = "CODE", descField = "DESC";
            if (_dvCategory != null && _dvCategory.Count > 0)
            {
                if (_dvCategory.Table.Columns.IndexOf("sField") != -1)
                {
                    codeField = "sField";
                    descField = "sHeading";
                }
                else if (_dvCategory.Table.Columns.IndexOf("sEmpID") != -1)
                {
                    codeField = "sEmpID";
                    descField = "sEmpName";
                }

                // Sort is set on the shared view itself, so it stays in force for anything that
                // reads the view later.
                _dvCategory.Sort = descField;

                // The items are rebuilt for every row that instantiates the template.
                for (int i = 0; i < _dvCategory.Count; i++)
                {
                    string text = WebUtil.GetDdlText(Extensions.ToTrim(_dvCategory[i].Row[codeField]), Extensions.ToTrim(_dvCategory[i].Row[descField]), _ddlCodeLayout);
                    li = new ListItem(text, Extensions.ToTrim(_dvCategory[i].Row[codeField]));
                    ddlist.Items.Add(li);
                }
            }

            ddlist.DataBinding += new EventHandler(OnDataBinding);
            container.Controls.Add(ddlist);
        }
        public void OnDataBinding(object sender, EventArgs e)
        {
            DropDownList ddlist = (DropDownList)sender;
            DataGridItem gridItem = (DataGridItem)ddlist.NamingContainer;
            // Rows without a data item keep the default selection.
            if (gridItem.DataItem == null) return;

            var textToSelect = Extensions.ToTrim(((DataRowView)gridItem.DataItem)[_colName]);
            try
            {
                if (string.IsNullOrEmpty(textToSelect) && _withDefaultValue)
                    textToSelect = _defaultValue.Trim();

                if (!string.IsNullOrEmpty(_expression) && _dtExpression != null && string.IsNullOrEmpty(textToSelect))
                {
                    // The expression is split on dots and its second part names the column, so
                    // A.CODE reads Rows[0]["CODE"]. An expression without a dot throws, and the
                    // catch skips the selection.
                    if (_dtExpression.Rows.Count > 0)
                        textToSelect = Extensions.ToTrim(_dtExpression.Rows[0][_expression.Split('.')[1].Trim()]);
                }
                //---------------------------------------
                // Set dropdown list value.
                //---------------------------------------
                WebUtil.SelectByValue(ddlist, textToSelect);
            }
            catch
            {
                //[DO NOTHING]
            }
        }
    }
}

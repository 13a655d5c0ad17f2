/*
 * Builds a grid cell for editing a code that depends on other codes in the same row: a drop-down
 * plus a hidden field that client script keeps in step with it. On data binding, the list comes
 * from IDropDownListManager.GetParentChildCode, keyed by the row's parent values followed by its
 * own code. A default or expression value picks the item when the row has no code. On a
 * server-side selection change, each child drop-down is reloaded and its earlier value is
 * reselected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditParentChildTemplate : ITemplate
    {
        private readonly string _empNo;
        private readonly string _colName;
        private readonly string _expression;
        private readonly string _defaultValue;
        private readonly string _ddlCodeLayout;
        private readonly string _category;
        /// <summary>
        /// Parent and child fields are comma-separated control IDs that are also column names in
        /// the bound row. Child categories are matched to child fields by position.
        /// </summary>
        private readonly string _parentFields;
        private readonly string _childFields;
        private readonly string _childCategories;
        private readonly bool _isReadOnly;
        private readonly bool _withDefaultValue;
        private readonly DataTable _dtExpression;
        private readonly IDropDownListManager _mgr;

        public ClmEditParentChildTemplate(IDropDownListManager mgr, string empNo, string columnName, bool isReadOnly, string category, string parentFields, string childFields, string childCategories, string defaultValue, string ddlCodeLayout, params object[] objExpression)
        {
            _mgr = mgr;
            _empNo = empNo;
            _colName = columnName;
            _category = category;
            _parentFields = parentFields;
            _childFields = childFields;
            _childCategories = childCategories;
            _isReadOnly = isReadOnly;
            _ddlCodeLayout = ddlCodeLayout;

            // SUBCODE never gets a default; for that column _withDefaultValue stays false.
            if (!string.IsNullOrEmpty(defaultValue) && !columnName.Equals("SUBCODE"))
            {
                _withDefaultValue = true;
                _defaultValue = defaultValue;
            }

            // The optional trailing arguments are an expression such as Prefix.Column and a
            // DataTable. Both are kept only when the first is non-blank, and then the second must
            // be a DataTable.
            if (objExpression != null && objExpression.Length != 0 && !string.IsNullOrEmpty(objExpression[0].ToTrim()))
            {
                _expression = objExpression[0].ToString().Trim();
                _dtExpression = (DataTable)objExpression[1];
            }
        }

        public void InstantiateIn(Control container)
        {
            var hid = new HiddenField { ID = "hid" + _colName };
            container.Controls.Add(hid);

            var ddl = new DropDownList { ID = _colName };
            if (_isReadOnly)
            {
                ddl.Attributes["readonly"] = "readonly";
                ddl.BackColor = Color.LightGray;
            }

            ddl.DataBinding += OnDataBinding;
            ddl.SelectedIndexChanged += OnSelectedIndexChanged;

            container.Controls.Add(ddl);
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var ddl = (DropDownList)sender;
            var dgi = (DataGridItem)ddl.NamingContainer;
            var hid = (HiddenField)dgi.FindControl("hid" + _colName);

            // If the posted selection is empty but the hidden field holds the value copied by the
            // onchange script, that value is restored before the children are rebuilt.
            if (!string.IsNullOrEmpty(hid.Value) && string.IsNullOrEmpty(ddl.SelectedValue))
                ddl.SelectedValue = hid.Value;

            if (string.IsNullOrEmpty(_childCategories)) return;

            var parentValues = new List<string>();
            if (!string.IsNullOrEmpty(_parentFields))
            {
                var parentFields = _parentFields.Split(',');
                foreach (var parentField in parentFields)
                {
                    var ddlParent = (DropDownList)dgi.FindControl(parentField);
                    parentValues.Add(ddlParent.SelectedItem.Value);
                }
            }
            parentValues.Add(ddl.SelectedValue);

            if (!string.IsNullOrEmpty(_childFields))
            {
                var childFields = _childFields.Split(',');
                var childCategories = _childCategories.Split(',');
                // Each child is filtered by every value gathered so far; for example, parents A,B
                // and selection C load the first child with "A,B,C". That child's old value is
                // then appended for the next child, so there must be at least as many categories
                // as child fields.
                for (int i = 0; i < childFields.Length; i++)
                {
                    var dt = _mgr.GetParentChildCode(childCategories[i], string.Join(",", parentValues), _empNo, false);
                    if (dt.Columns.Contains("DESC")) dt.DefaultView.Sort = "DESC";
                    var ddlChild = (DropDownList)dgi.FindControl(childFields[i]);
                    // The value is read before BindDdl clears the items, so the old choice can be
                    // selected again.
                    var code = ddlChild.SelectedItem.Value;
                    parentValues.Add(code);

                    BindDdl(ddlChild, dt);
                    WebUtil.SelectByValue(ddlChild, code);
                }
            }
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            var ddl = (DropDownList)sender;
            var dgi = (DataGridItem)ddl.NamingContainer;
            if (dgi.DataItem == null) return;

            var parent = new List<string>();
            var child = new List<string>();

            if (!string.IsNullOrEmpty(_parentFields))
            {
                var parentFields = _parentFields.Split(',');
                foreach (var parentField in parentFields)
                {
                    var value = ((DataRowView)dgi.DataItem)[parentField].ToTrim();
                    parent.Add(value);
                }
            }

            var code = ((DataRowView)dgi.DataItem)[_colName].ToTrim();
            parent.Add(code);
            var dt = _mgr.GetParentChildCode(_category, string.Join(",", parent), _empNo, true);
            if (dt.Columns.Contains("DESC")) dt.DefaultView.Sort = "DESC";
            BindDdl(ddl, dt);
            // parent[0] is the first parent field's value, or the row's own code when no parent
            // fields are set. The final selection is made again further down.
            WebUtil.SelectByValue(ddl, parent[0]);

            var hid = (HiddenField)dgi.FindControl("hid" + _colName);
            var js = "";
            // Only a column whose name equals the whole parent field string calls bindSubControl
            // in the browser. Postback is turned off so the cascade runs client-side.
            if (_colName == _parentFields)
            {
                ddl.AutoPostBack = false;
                js = "bindSubControl('" + ddl.ClientID + "', '" + _parentFields + "', '" + _childFields + "');";
            }

            // Every change copies the value into the hidden field, which OnSelectedIndexChanged
            // falls back on.
            ddl.Attributes.Add("onchange", "$('#" + hid.ClientID + "').val($(this).val());" + js);

            // This runs only when the child field string is exactly this column. The list is
            // rebound with false as the last argument, and the row's value for the first child
            // field is selected.
            if (!string.IsNullOrEmpty(_childFields) && _colName == _childFields)
            {
                var fields = _childFields.Split(',');
                foreach (var f in fields)
                {
                    var value = ((DataRowView)dgi.DataItem)[f].ToTrim();
                    child.Add(value);
                }

                var c = ((DataRowView)dgi.DataItem)[_colName].ToTrim();
                child.Add(c);
                var dtChild = _mgr.GetParentChildCode(_category, string.Join(",", parent), _empNo, false);
                if (dtChild.Columns.Contains("DESC")) dtChild.DefaultView.Sort = "DESC";
                BindDdl(ddl, dtChild);
                WebUtil.SelectByValue(ddl, child[0]);
            }

            try
            {
                // Selection precedence is the row's code, then the default, then the expression
                // column from the first row of _dtExpression; for example, "T.CODE" reads column
                // CODE. Any exception here is swallowed.
                if (string.IsNullOrEmpty(code) && _withDefaultValue) code = _defaultValue.Trim();

                if (!string.IsNullOrEmpty(_expression) && _dtExpression != null && string.IsNullOrEmpty(code))
                {
                    if (_dtExpression.Rows.Count > 0)
                        code = _dtExpression.Rows[0][_expression.Split('.')[1].Trim()].ToTrim();
                }
                WebUtil.SelectByValue(ddl, code);
            }
            catch
            {
            }
        }

        private void BindDdl(DropDownList ddl, DataTable dt)
        {
            ddl.Items.Clear();
            // A blank first item allows no selection. Item text comes from WebUtil.GetDdlText with
            // the code layout, and the value is the trimmed CODE.
            ddl.Items.Add(new ListItem("", ""));
            foreach (DataRow row in dt.Rows)
            {
                var text = WebUtil.GetDdlText(row["CODE"].ToTrim(), row["DESC"].ToTrim(), _ddlCodeLayout);
                ddl.Items.Add(new ListItem(text, row["CODE"].ToTrim()));
            }
        }
    }
}

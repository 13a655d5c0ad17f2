/*
 * Grid column template that puts a check box in each DataGrid row and ticks it from that row's
 * column value. The grid calls InstantiateIn once for each item. When the grid is data-bound, the
 * box's DataBinding handler reads the bound DataRowView, and it falls back to the configured
 * default when the value is empty.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Core;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditCheckBoxTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _defaultValue;

        public ClmEditCheckBoxTemplate(string prmColName, string defaultValue = "")
        {
            _colName = prmColName;
            _defaultValue = defaultValue;
        }

        public void InstantiateIn(Control container)
        {
            var chkBox = new CheckBox { ID = _colName };
            chkBox.DataBinding += OnDataBinding;
            chkBox.CheckedChanged += OnCheckedChanged;
            container.Controls.Add(chkBox);
        }

        /// <summary>
        /// After a postback change, the box's displayed Text becomes the literal "true" or "false".
        /// </summary>
        public void OnCheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkBox = (CheckBox) sender;
            chkBox.Text = chkBox.Checked ? "true" : "false";
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            CheckBox chkBox = (CheckBox) sender;
            DataGridItem container = (DataGridItem) chkBox.NamingContainer;

            try
            {
                var val = ((DataRowView) container.DataItem)[_colName].ToTrimUp();

                // The default is used only when the row's value is empty: empty with default "yes"
                // gives a ticked box, while a value of "NO" ignores the default. Any exception
                // leaves the box unticked.
                if (string.IsNullOrEmpty(val) && !string.IsNullOrEmpty(_defaultValue))
                {
                    chkBox.Checked = _defaultValue.ToUpper() == "TRUE" || _defaultValue.ToUpper() == "YES";
                }
                else
                {
                    chkBox.Checked = val == "TRUE" || val == "YES";
                }
            }
            catch
            {
            }
        }
    }
}

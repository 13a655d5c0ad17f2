/*
 * Builds a grid cell with a label that shows the row's value for one column, trimmed, when the
 * grid binds.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmItemAttachFileTemplate : ITemplate
    {
        private readonly string _colName;

        public ClmItemAttachFileTemplate(string columnName)
        {
            _colName = columnName;
        }

        public void InstantiateIn(Control container)
        {
            var l = new Label { ID = _colName };
            l.DataBinding += OnDataBinding;
            container.Controls.Add(l);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            try
            {
                var l = (Label)sender;
                var dgi = (DataGridItem)l.NamingContainer;
                // A DBNull value gives an empty string through ToString. Any failure, such as a
                // missing column, is swallowed and leaves the label empty.
                if (((DataRowView)dgi.DataItem)[_colName] != null) l.Text = ((DataRowView)dgi.DataItem)[_colName].ToString();
                if (l.Text.ToTrim() != "") l.Text = l.Text.Trim();
            }
            catch
            {
            }
        }
    }
}

/*
 * Column template that shows a row's column value as plain label text in each DataGrid row.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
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
            var lblCtrl = new Label { ID = _colName };
            lblCtrl.DataBinding += OnDataBinding;
            container.Controls.Add(lblCtrl);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            try
            {
                Label lbl = (Label)sender;
                DataGridItem container = (DataGridItem)lbl.NamingContainer;
                object obj = ((DataRowView)container.DataItem)[_colName];
                // DBNull converts to an empty string, and surrounding whitespace is trimmed. A
                // missing column or an item that isn't a DataRowView is swallowed by the catch,
                // which leaves the label empty.
                if (obj != null) lbl.Text = ((DataRowView) container.DataItem)[_colName].ToString();
                if (lbl.Text.Trim() != "") lbl.Text = lbl.Text.Trim();
            }
            catch
            {
            }
        }
    }
}

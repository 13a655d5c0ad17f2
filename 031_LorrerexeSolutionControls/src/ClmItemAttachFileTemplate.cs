/*
 * Grid column template that shows one column of the bound row as an HTML-encoded label. Any error
 * during binding, such as a missing column or an item that is not a DataRowView, leaves the label
 * empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.Controls
{
    public class ClmItemAttachFileTemplate : ITemplate
    {
        private string colName;

        public ClmItemAttachFileTemplate(string prmColName)
        {
            this.colName = prmColName;
        }
        public void InstantiateIn(System.Web.UI.Control container)
        {
            Label lbl = new Label();
            lbl.CssClass = "SegoeUiLabel";
            lbl.DataBinding += new EventHandler(this.OnDataBinding);
            container.Controls.Add(lbl);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            try
            {
                Label lbl = (Label)sender;
                DataGridItem container = (DataGridItem)lbl.NamingContainer;
                // A database null is not a C# null, so it passes this check and encodes to an
                // empty string.
                if (((System.Data.DataRowView)(container.DataItem))[this.colName] != null)
                    lbl.Text = HttpUtility.HtmlEncode(((System.Data.DataRowView)(container.DataItem))[this.colName].ToString());
                // Trimming runs after encoding and removes leading and trailing spaces from the
                // shown text.
                if (lbl.Text.Trim() != "")
                    lbl.Text = lbl.Text.Trim();
            }
            catch { }
        }
    }
}

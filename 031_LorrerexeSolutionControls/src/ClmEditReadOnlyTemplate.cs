/*
 * Grid column template that shows a fixed label text, "Auto Calc" unless another text is given. In
 * the "AutoRN" mode, data binding replaces that text with a row number that starts at one.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditReadOnlyTemplate : ITemplate
    {
        private string colName;
        private string colText = "Auto Calc";
        private int indexValue = 0;

        public ClmEditReadOnlyTemplate(string prmColName, string sText = "", int index = 0)
        {
            this.colName = prmColName;
            // A null or empty text keeps the "Auto Calc" caption.
            if (!String.IsNullOrEmpty(sText)) this.colText = sText;
            indexValue = index;
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            Label lbl = new Label();
            lbl.Text = colText;
            lbl.CssClass = "SegoeUiLabel";
            lbl.DataBinding += new EventHandler(this.OnDataBinding);
            container.Controls.Add(lbl);

        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            // Numbering applies only when the text is "AutoRN" in any case and the index is not
            // negative. Item index 0 shows "1", and index 4 shows "5".
            if (!String.IsNullOrEmpty(colText) && colText.Equals("AutoRN", StringComparison.CurrentCultureIgnoreCase) && indexValue >= 0) 
            {
                Label lbl = (Label)sender;
                DataGridItem container = (DataGridItem)lbl.NamingContainer;
                lbl.Text = (container.ItemIndex + 1).ToString();
            }
        }
    }
}

/*
 * Grid column template that shows the same constructor-supplied text as a label in every cell,
 * assigned during data binding without reading the row.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.Controls
{
    public class ClmFreeItemTemplate : ITemplate
    {
        private string sText;

        public ClmFreeItemTemplate(string prmText)
        {
            this.sText = prmText;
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
            Label lbl = (Label)sender;
            DataGridItem container = (DataGridItem)lbl.NamingContainer;
            // Label.Text is rendered without HTML encoding, so markup in sText reaches the page as
            // is.
            lbl.Text = sText;

        }
    }
}

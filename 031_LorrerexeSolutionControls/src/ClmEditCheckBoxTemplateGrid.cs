/*
 * Grid column template that adds one check box to each cell it is instantiated in. Every box gets
 * the ID passed to the constructor, so within each grid item the box can be found again under that
 * same ID.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditCheckBoxTemplateGrid : ITemplate
    {
        private string idName;

        public ClmEditCheckBoxTemplateGrid(string id)
        {
            this.idName = id;
        }
        public void InstantiateIn(System.Web.UI.Control container)
        {
            CheckBox txt = new CheckBox();
            txt.ID = this.idName;
            txt.CssClass = "SegoeUiLabel";
            container.Controls.Add(txt);

        }

        private void BindCheckBox(object sender, EventArgs e)
        {
            CheckBox txt = (CheckBox)sender;
            DataGridItem container = (DataGridItem)txt.NamingContainer;

        }

    }
}

/*
 * Column template that adds an unbound check box with the given ID to each grid item; nothing here
 * sets its ticked state from the row.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditCheckBoxTemplateGrid : ITemplate
    {
        private readonly string _idName;

        public ClmEditCheckBoxTemplateGrid(string id)
        {
            _idName = id;
        }

        public void InstantiateIn(Control container)
        {
            var chkBox = new CheckBox { ID = _idName };
            container.Controls.Add(chkBox);
        }
    }
}

/*
 * Supplies a grid column template holding one check box with the given ID and no data binding,
 * left for the page to read or set.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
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
            CheckBox cb = new CheckBox
            {
                ID = _idName
            };

            container.Controls.Add(cb);
        }
    }
}

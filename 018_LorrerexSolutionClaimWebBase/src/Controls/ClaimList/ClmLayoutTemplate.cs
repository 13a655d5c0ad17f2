/*
 * Supplies the ListView layout template: a list-group ul whose child placeholder has the ID
 * itemPlaceholder, which ListView looks for by default and replaces with the rendered items.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimList
{
    public class ClmLayoutTemplate : ITemplate
    {
        public void InstantiateIn(Control container)
        {
            HtmlGenericControl ul = new HtmlGenericControl("ul");
            ul.Attributes.Add("class", "list-group");

            PlaceHolder holder = new PlaceHolder { ID = "itemPlaceholder" };
            ul.Controls.Add(holder);

            container.Controls.Add(ul);
        }
    }
}

/*
 * Supplies the ListView empty-data template: a list-group ul with one li reading No records.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimList
{
    public class ClmEmptyDataTemplate : ITemplate
    {
        public void InstantiateIn(Control container)
        {
            PlaceHolder holder = new PlaceHolder { ID = "itemPlaceholder" };

            HtmlGenericControl ul = new HtmlGenericControl("ul");
            ul.Attributes.Add("class", "list-group");

            HtmlGenericControl li = new HtmlGenericControl("li");
            li.Attributes.Add("class", "list-group-item");
            li.InnerText = "No records.";

            ul.Controls.Add(li);
            holder.Controls.Add(ul);
            container.Controls.Add(holder);
        }
    }
}

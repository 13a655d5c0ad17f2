using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// The hidden detail popup of the list pages; PopupMethod names the page method (e.g.
    /// "PageMethods.GetPopupClaimCardDetail") whose HTML the page's script shows in it.
    /// </summary>
    public class TSPopupPanel : Panel
    {
        public string PopupMethod { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute("data-popup-method", PopupMethod ?? string.Empty);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }
    }
}

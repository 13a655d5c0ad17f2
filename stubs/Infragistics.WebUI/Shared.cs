// Stand-in for Infragistics.WebUI.Shared (not served by any registry): the cursor names and the style
// pieces (padding, per-side borders) the other stand-in controls share. Only the members the project calls.
using System.Drawing;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.Shared
{
    public enum Cursors { Default, Hand }

    public class Padding { public Unit Left { get; set; } public Unit Top { get; set; } public Unit Right { get; set; } public Unit Bottom { get; set; } }

    public class BorderDetails
    {
        public Color ColorBottom { get; set; }
        public Unit WidthLeft { get; set; } public Unit WidthTop { get; set; } public Unit WidthRight { get; set; } public Unit WidthBottom { get; set; }
        public BorderStyle StyleLeft { get; set; } public BorderStyle StyleTop { get; set; } public BorderStyle StyleRight { get; set; } public BorderStyle StyleBottom { get; set; }
    }

    /// <summary>A web style with per-side padding and borders, written out as CSS by the controls.</summary>
    public class Style : System.Web.UI.WebControls.Style
    {
        public Padding Padding { get; } = new Padding();
        public BorderDetails BorderDetails { get; } = new BorderDetails();
        public string BackgroundImage { get; set; }

        protected override void FillStyleAttributes(System.Web.UI.CssStyleCollection css, System.Web.UI.IUrlResolutionService r)
        {
            base.FillStyleAttributes(css, r);
            if (!Padding.Left.IsEmpty) css["padding-left"] = Padding.Left.ToString();
            if (!Padding.Top.IsEmpty) css["padding-top"] = Padding.Top.ToString();
            if (!string.IsNullOrEmpty(BackgroundImage)) css["background-image"] = "url(" + (r == null ? BackgroundImage : r.ResolveClientUrl(BackgroundImage)) + ")";
        }
    }
}

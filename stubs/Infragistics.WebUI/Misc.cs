// Stand-in for Infragistics.WebUI.Misc (not served by any registry): WebPanel, a titled panel rendered as
// an HTML <details>/<summary> block, so it opens and closes without script. Only the members the project calls.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.Misc
{
    public enum TextAlignment { Left }

    /// <summary>Style and Styles are the same style.</summary>
    public class HeaderAppearance { public Shared.Style Style { get; } = new Shared.Style(); public Shared.Style Styles => Style; }

    /// <summary>Only the expanded look is rendered (a details summary has no hover or collapsed style of its own).</summary>
    public class PanelHeader
    {
        public HeaderAppearance ExpandedAppearance { get; } = new HeaderAppearance();
        public HeaderAppearance CollapsedAppearance { get; } = new HeaderAppearance();
        public HeaderAppearance HoverAppearance { get; } = new HeaderAppearance();
        public System.Drawing.Color BorderColor { get; set; }
        public TextAlignment TextAlignment { get; set; }
    }

    [ParseChildren(false)]
    public class WebPanel : WebControl
    {
        public WebPanel() : base("details") { }
        public string Text { get => (string)ViewState["Text"] ?? ""; set => ViewState["Text"] = value; }
        public bool Expanded { get => (bool?)ViewState["Expanded"] ?? true; set => ViewState["Expanded"] = value; }
        public PanelHeader Header { get; } = new PanelHeader();
        public Shared.Style PanelStyle { get; } = new Shared.Style();

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            base.AddAttributesToRender(w);
            if (Expanded) w.AddAttribute("open", "open");
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            Header.ExpandedAppearance.Style.AddAttributesToRender(w);
            w.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, Header.TextAlignment.ToString().ToLower());
            w.RenderBeginTag("summary");
            w.WriteEncodedText(Text);
            w.RenderEndTag();
            PanelStyle.AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            base.RenderContents(w);
            w.RenderEndTag();
        }
    }
}

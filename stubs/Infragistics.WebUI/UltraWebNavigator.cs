// Stand-in for Infragistics.WebUI.UltraWebNavigator (not served by any registry): UltraWebTree renders its
// nodes as a list of links (TargetUrl in TargetFrame), each with its image when ImageUrl names a file ("~/" names
// none); hidden nodes are left out. Only the members the project calls.
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebNavigator
{
    public enum WebTreeTarget { ClassicTree }

    public class Style : Shared.Style { }
    public class TreeClientSideEvents { }
    public class Level { }
    public class Item { }
    public class UltraWebMenu : WebControl { }

    public class Node
    {
        public string Text { get; set; }
        public string DataKey { get; set; }
        public object Tag { get; set; }
        public string TargetUrl { get; set; }
        public string TargetFrame { get; set; }
        public string ImageUrl { get; set; }
        public bool Hidden { get; set; }
        public Style Style { get; } = new Style();
    }

    public class UltraWebTree : WebControl
    {
        public UltraWebTree() : base(HtmlTextWriterTag.Div) { }
        public List<Node> Nodes { get; } = new List<Node>();
        public bool AutoPostBack { get; set; }
        public bool Expandable { get; set; }
        public string ExpandImage { get; set; }
        public string CollapseImage { get; set; }
        public string ImageDirectory { get; set; }
        public Unit Indentation { get; set; }
        public Shared.Padding NodePaddings { get; } = new Shared.Padding();
        public Style SelectedNodeStyle { get; } = new Style();
        public WebTreeTarget WebTreeTarget { get; set; }
        public Shared.Cursors Cursor { get; set; }

        /// <summary>The node whose Tag equals tag.</summary>
        public Node Find(object tag) => Nodes.Find(n => Equals(n.Tag, tag));

        /// <summary>
        /// ExpandImage, CollapseImage, Indentation, NodePaddings, SelectedNodeStyle and
        /// AutoPostBack are only stored and never read here, while the library's UltraWebTree uses
        /// them to draw and drive the tree.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter w)
        {
            w.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (Node n in Nodes)
            {
                if (n.Hidden) continue;
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                if (!string.IsNullOrEmpty(n.ImageUrl) && !n.ImageUrl.EndsWith("/")) { w.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(n.ImageUrl)); w.RenderBeginTag(HtmlTextWriterTag.Img); w.RenderEndTag(); }
                if (!string.IsNullOrEmpty(n.TargetUrl)) w.AddAttribute(HtmlTextWriterAttribute.Href, ResolveClientUrl(n.TargetUrl));
                if (!string.IsNullOrEmpty(n.TargetFrame)) w.AddAttribute(HtmlTextWriterAttribute.Target, n.TargetFrame);
                n.Style.AddAttributesToRender(w);
                w.RenderBeginTag(HtmlTextWriterTag.A);
                w.WriteEncodedText(n.Text ?? "");
                w.RenderEndTag();
                w.RenderEndTag();
            }
            w.RenderEndTag();
        }
    }
}

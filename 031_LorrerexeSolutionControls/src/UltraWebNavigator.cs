/*
 * Re-declares the tree, the menu and their node, level, item, style and client-event types under
 * this namespace; each adds only a parameterless constructor to its Infragistics base.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.Controls
{
    public class UltraWebTree : Infragistics.WebUI.UltraWebNavigator.UltraWebTree
    {
        public UltraWebTree() { }
    }
    public class UltraWebMenu : Infragistics.WebUI.UltraWebNavigator.UltraWebMenu
    {
        public UltraWebMenu() { }
    }
    public class TreeClientSideEvents : Infragistics.WebUI.UltraWebNavigator.TreeClientSideEvents
    {
        public TreeClientSideEvents() { }
    }
    public class Node : Infragistics.WebUI.UltraWebNavigator.Node
    {
        public Node() { }
    }
    public class Level : Infragistics.WebUI.UltraWebNavigator.Level
    {
        public Level() { }
    }
    /// <summary>
    /// Named UWNStyle because the toolbar wrappers already declare a Style class in this same
    /// namespace.
    /// </summary>
    public class UWNStyle : Infragistics.WebUI.UltraWebNavigator.Style
    {
        public UWNStyle() { }
    }
    public class Item : Infragistics.WebUI.UltraWebNavigator.Item 
    {
        public Item() { }
    }

}

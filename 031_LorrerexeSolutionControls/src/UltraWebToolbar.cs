/*
 * Re-declares the toolbar and its button, label, text box, group, custom, separator, style, event
 * and item-collection types under this namespace. Apart from the two constructors noted below,
 * each adds only a parameterless constructor to its Infragistics base.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebToolbar;

namespace Lorrerex.eSolution.Controls
{
    public class UltraWebToolbar :  Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar 
    {
        public UltraWebToolbar() { }
    }
    public class TBarButton : Infragistics.WebUI.UltraWebToolbar.TBarButton
    {
        /// <summary>
        /// Passes the caption to the base constructor and then sets Text again.
        /// </summary>
        public TBarButton(string text) : base(text) { base.Text = text; }
        public TBarButton() { }
    }
    public class TBLabel : Infragistics.WebUI.UltraWebToolbar.TBLabel
    {
        public TBLabel() { }
    }
    public class TBTextBox : Infragistics.WebUI.UltraWebToolbar.TBTextBox
    {
        public TBTextBox() { }
    }
    public class TBButtonGroup : Infragistics.WebUI.UltraWebToolbar.TBButtonGroup
    {
        public TBButtonGroup() { }
    }
    public class TBCustom : Infragistics.WebUI.UltraWebToolbar.TBCustom
    {
        public TBCustom() { }
    }
    public class ClientSideEvents : Infragistics.WebUI.UltraWebToolbar.ClientSideEvents
    {
        public ClientSideEvents() { }
    }
    public class Style : Infragistics.WebUI.UltraWebToolbar.Style
    {
        public Style() { }
    }
    public class TBSeparator : Infragistics.WebUI.UltraWebToolbar.TBSeparator
    {
        public TBSeparator() { }
    }
    public class Items : Infragistics.WebUI.UltraWebToolbar.Items
    {
        /// <summary>
        /// No parameterless form exists, so an item collection is always built for a given toolbar.
        /// </summary>
        public Items(Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar tbar) :base(tbar){}
    }
}

// Stand-in for Infragistics.WebUI.UltraWebToolbar (not served by any registry). Only the members the project calls.
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebToolbar
{
    public class UltraWebToolbar : WebControl { }
    public class TBarButton { public TBarButton() { } public TBarButton(string text) { Text = text; } public string Text { get; set; } }
    public class TBLabel { }
    public class TBTextBox { }
    public class TBButtonGroup { }
    public class TBCustom { }
    public class ClientSideEvents { }
    public class Style : Shared.Style { }
    public class TBSeparator { }
    public class Items { public Items(UltraWebToolbar toolbar) { } }
}

namespace Lorrerex.Web.Controls
{
    /// <summary>
    /// Project-namespace subclasses of the vendor panel and tree; they add no behaviour.
    /// </summary>
    public class WebPanel : Infragistics.WebUI.Misc.WebPanel
    {
    }

    public class UltraWebTree : Infragistics.WebUI.UltraWebNavigator.UltraWebTree
    {
    }
}

using Lorrerex.Solution.Claim.Web.Base.Controls;

namespace Lorrerex.Solution.Claim.Web.Controls
{
    public class PopupPanel : BasePopupPanel
    {
    }

    public class TravelPopupPanel : BaseTravelPopupPanel
    {
    }

    /// <summary>Legend of the claim status colours (markup in StatusLegend.ascx).</summary>
    public class StatusLegend : BaseStatusLegend
    {
    }

    /// <summary>The information legend of the claim input page (markup in ucInfoLegend.ascx).</summary>
    public class WebUserControl1 : ControlBagePage
    {
    }
}

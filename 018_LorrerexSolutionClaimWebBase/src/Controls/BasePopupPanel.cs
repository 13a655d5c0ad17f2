namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    /// <summary>Pop-up panel of the claim lists: the same layer and script as the travel pop-up panel.</summary>
    public class BasePopupPanel : BaseTravelPopupPanel
    {
    }
}

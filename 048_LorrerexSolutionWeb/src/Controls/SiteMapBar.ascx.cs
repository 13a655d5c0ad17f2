namespace Lorrerex.Solution.Web.Controls
{
    /// <summary>
    /// The application's site map bar (BaseSiteMapBar).
    /// </summary>
    public partial class SiteMapBar : Lorrerex.Solution.Web.Base.Controls.BaseSiteMapBar
    {
    }
}

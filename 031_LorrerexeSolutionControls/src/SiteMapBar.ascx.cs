namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// The bar at the top of each eSolution page that shows where the page sits in the site map;
    /// its markup does the showing, so the class adds nothing to the user control.
    /// </summary>
    public class SiteMapBar : System.Web.UI.UserControl
    {
    }
}

/*
 * Navigation entry with display text, target URL and icon.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class NavItem
    {
        public string Text { get; set; }
        public string Url { get; set; }
        public string Icon { get; set; }
    }
}

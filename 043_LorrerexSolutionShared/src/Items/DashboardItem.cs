/*
 * Dashboard entry for one role holding an array of content entries, each made of content, text and
 * argument strings. The array is null until set.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class DashboardItem
    {
        public string Role { get; set; }
        public string RoleText { get; set; }
        public DashboardItemContent[] DashboardItemContent { get; set; }
    }

    public class DashboardItemContent
    {

        public string Content { get; set; }
        public string Text { get; set; }
        public string Argument { get; set; }
    }
}

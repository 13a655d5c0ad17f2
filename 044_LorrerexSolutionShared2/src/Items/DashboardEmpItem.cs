/*
 * Holds one dashboard entry's top, left, width and height as strings, identified by UniqueKey.
 */
namespace Lorrerex.Solution.Shared2.Items
{
    public class DashboardEmpItem
    {
        public string Top { get; set; }
        public string Left { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public string UniqueKey { get; set; }
    }
}

/*
 * Serializable pair of strings naming an action and a sort key.
 */
namespace Lorrerex.Solution.Shared.Items
{
    [System.Serializable()]
    public class ActionItem
    {
        public string Action { get; set; }
        public string SortBy { get; set; }
    }
}

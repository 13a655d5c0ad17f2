/*
 * Search entry with search text, name, URL and description, all strings that start null.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class SearchItem
    {
        // filter parameter
        public string SearchText { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string Description { get; set; }
    }
}

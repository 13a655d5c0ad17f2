/*
 * Two free-form filter strings with no defaults or checks.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class FilterItem
    {
        public string Filter1 { get; set; }
        public string Filter2 { get; set; }
    }
}

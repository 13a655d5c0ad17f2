/*
 * Two header strings, both null until set.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class HeaderItem
    {
        public string Header1 { get; set; }
        public string Header2 { get; set; }
    }
}

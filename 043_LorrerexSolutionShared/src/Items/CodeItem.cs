/*
 * Holds one public Category string, which is null on a new instance.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class CodeItem
    {
        public string Category;
    }
}

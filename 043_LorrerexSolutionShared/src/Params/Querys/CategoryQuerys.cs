/*
 * Holds filter values for a category lookup: an optional Id and a Module text.
 */
namespace Lorrerex.Solution.Shared.Params.Querys
{
   public class CategoryQuerys
    {
        public int? Id = null;
        public string Module = string.Empty;
    }
}

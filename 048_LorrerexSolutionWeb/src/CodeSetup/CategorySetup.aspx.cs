using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Web.CodeSetup
{
    public partial class CategorySetup : Base.CodeSetup.BaseCategorySetup
    {
    }
}

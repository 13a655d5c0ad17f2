using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Web.CodeSetup
{
    [Role("admin,hr")]
    public partial class CodeSetup : Base.CodeSetup.BaseCodeSetup
    {
    }
}

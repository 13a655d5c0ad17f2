/*
 * Empty subclass that exposes Base.CodeSetup.CodeSetup unchanged in this namespace.
 */
namespace Lorrerex.Solution.Claim.Web.CodeSetup
{
    public class CodeSetup : Base.CodeSetup.CodeSetup
    {

    }
}

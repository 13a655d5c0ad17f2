/*
 * Exposes the Base code setup page here, with no added behaviour.
 */
namespace Lorrerex.Solution.TimeSheet.Web.CodeSetup
{
    public class CodeSetup : Base.CodeSetup.CodeSetup
    {

    }
}

/*
 * Exposes the Base solution process here, with no added behaviour.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Core
{
    public class SolutionProcess : Base.Core.SolutionProcess
    {
    }
}

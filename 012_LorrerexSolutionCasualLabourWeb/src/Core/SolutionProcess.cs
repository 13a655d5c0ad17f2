/*
 * Re-exposes the base SolutionProcess class here, adding no members of its own.
 */
using System.Web;

namespace Lorrerex.Solution.CasualLabour.Web.Core
{
    public class SolutionProcess : Lorrerex.Solution.CasualLabour.Web.Base.Core.SolutionProcess
    {
        public SolutionProcess()
        {
        }
    }
}

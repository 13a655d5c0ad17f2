/*
 * Re-exposes the base CodeSetup class in this namespace; all its behaviour is inherited.
 */
using Lorrerex.Solution.CasualLabour.Web.Core;

namespace Lorrerex.Solution.CasualLabour.Web.CodeSetup
{
    public class CodeSetup : Lorrerex.Solution.CasualLabour.Web.Base.CodeSetup.CodeSetup
    {
        public CodeSetup()
        {
        }
    }
}

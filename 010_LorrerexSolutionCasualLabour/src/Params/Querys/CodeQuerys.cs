/*
 * Extends the shared code queries with an Mcode field, empty by default.
 */
using Lorrerex.Solution.Shared;

namespace Lorrerex.Solution.CasualLabour.Params.Querys
{
    public class CodeQuerys : Shared.Params.Querys.CodeQuerys
    {
        public string Mcode = string.Empty;
    }
}

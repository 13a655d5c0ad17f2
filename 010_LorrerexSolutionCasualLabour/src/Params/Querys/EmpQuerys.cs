/*
 * Extends the shared employee queries with an EmpNoOrIcNo field, null by default.
 */
using Lorrerex.Solution.Shared;

namespace Lorrerex.Solution.CasualLabour.Params.Querys
{
    public class EmpQuerys : Shared.Params.Querys.EmpQuerys
    {
        public string EmpNoOrIcNo = null;
    }
}

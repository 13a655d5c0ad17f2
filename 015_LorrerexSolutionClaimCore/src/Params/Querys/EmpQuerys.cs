/*
 * Extends the shared employee filters with hire and last payment dates, a supervisor, an excluded
 * employee and a travel request flag.
 */
using System;

namespace Lorrerex.Solution.Claim.Core.Params.Querys
{
    public class EmpQuerys : Lorrerex.Solution.Shared.Params.Querys.EmpQuerys
    {
        public DateTime? LessEqualHiredDate = null;
        public DateTime? LastPaymentDate = null;
        public string SupNo = string.Empty;
        public string NotEmpNo = string.Empty;
        public bool IsTravelRequest = false;
    }
}

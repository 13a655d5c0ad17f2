/*
 * Mirrors the adapter contract for queries joined on an employee table. It adds JoinTableWithEmp
 * to set up the join from a param.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Shared.Interfaces
{
    public interface IJoinEmp
    {
        string JoinFieldWithEmp(IParam iparam);
        void JoinQueryWithEmp(IParam param, ref List<string> queries, ref Dictionary<string, object> conditions);
        string JoinGroupByWithEmp(IParam iparam);
        string JoinOrderByWithEmp(IParam iparam);

        void JoinTableWithEmp(IParam param);
    }
}

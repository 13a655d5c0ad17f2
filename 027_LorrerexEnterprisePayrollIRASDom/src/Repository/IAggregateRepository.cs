/*
 * A generic query contract that takes SQL text and a name-to-value parameter dictionary and
 * returns a list of T.
 */
using System.Collections.Generic;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public interface IAggregateRepository<T>
    {
        List<T> GetQueryParameter(string sql, Dictionary<string, object> Params);
    }
}

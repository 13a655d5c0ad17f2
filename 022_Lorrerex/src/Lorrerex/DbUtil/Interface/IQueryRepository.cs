/*
 * Declares a read contract over a list of models that is loaded from keyed query parameters, then
 * filtered by delegate predicates or reduced to a decimal value.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Lorrerex.DbUtil.Interface
{
    public interface IQueryRepository<TModel> where TModel : class
    {
        List<TModel> QueryModels { get; }

        List<TModel> GetQuery(Dictionary<string, object> keyValuePairs);

        List<TModel> Gets(Func<TModel, bool> predicate);

        TModel Get(Func<TModel, bool> predicate);

        decimal GetValue(Func<TModel, bool> predicate, Func<TModel, decimal> predicateValue);
    }
}

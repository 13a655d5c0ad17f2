/*
 * Defines a generic contract for class types: filtered list reads, an existence check, and a
 * wrapper that runs a caller-supplied asynchronous operation. Filters are expression trees, so an
 * implementation can translate them into a query.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Interface
{
    public  interface IRepo<T> where T : class
    {
        Task ExecuteWithRetryAsync(Func<Task> operation);
        Task<IEnumerable<T>> GetListAsync(Expression<Func<T, bool>> predicate);
        Task<bool> HasListAsync(Expression<Func<T, bool>> predicate);

    }
}

/*
 * Declares reads for type T: one item matched by an expression filter, or an IQueryable built from
 * a raw SQL string with positional parameters that callers can compose further.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Interface
{
    public  interface IAggregateRepository<T>
    {      
        Task<T> GetAsync(Expression<Func<T, bool>> expression);
        IQueryable<T> GetQueryParameter(string sql, params object[] parameters);
    }
}

/*
 * Generic read-only access to one entity set of the IRAS context. It offers a predicate lookup
 * that never returns null and a raw-SQL entry point for composing further queries.
 */
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Model
{
    /// <summary>
    /// A generic repository class that provides common database operations for aggregate entities.
    /// </summary>
    /// <typeparam name="T">The type of aggregate entity.</typeparam>
    public class AggregateRepository<T> : IAggregateRepository<T> where T : class
    {
        private readonly IRASDbcontext _context;

        public AggregateRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        public async Task<T> GetAsync(System.Linq.Expressions.Expression<Func<T, bool>> expression)
        {
            var result = await _context.Set<T>().AsNoTracking().FirstOrDefaultAsync(expression);
            // No match yields a freshly constructed T instead of null, so T needs a public
            // parameterless constructor or Activator throws.
            if (result == null)
                result = (T)System.Activator.CreateInstance(typeof(T));
            return result;
        }

        public virtual IQueryable<T> GetQueryParameter(string sql, params object[] parameters)
        {
            // The result is composable; filters the caller adds are applied around the SQL.
            var users = _context.Set<T>().FromSqlRaw(sql, parameters).AsQueryable();
            return users;
        }
    }
}

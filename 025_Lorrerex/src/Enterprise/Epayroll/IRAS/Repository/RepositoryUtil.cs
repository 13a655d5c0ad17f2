using Enterprise.PayrollApp.Common.Helpers;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    /// <summary>
    /// A generic repository class that provides common database operations for any entity type.
    /// </summary>
    /// <typeparam name="T">The type of the entity.</typeparam>
	public class RepositoryUtil<T> : IRepo<T> where T : class
    {
        private readonly IRASDbcontext _DBContext;
        /// <summary>
        /// Resolved lazily on first use and cached; the setter can replace the set used by every
        /// method below.
        /// </summary>
        private DbSet<T> _Model;
        /// <summary>
        /// Gets the DbSet for the specified entity type. If null, it initializes it.
        /// </summary>
        public DbSet<T> Model
        {
            get
            {
                if (_Model == null)
                {
                    _Model = _DBContext.Set<T>();
                }
                return _Model;
            }
            set { _Model = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryUtil{T}"/> class with the specified DbContext.
        /// </summary>
        /// <param name="DBContext">The database context.</param>
        public RepositoryUtil(IRASDbcontext DBContext)
        {
            _DBContext = DBContext;
        }

        /// <summary>
        /// Adds a new entity asynchronously.
        /// </summary>
        /// <param name="data">The entity to add.</param>
        public async Task Add(T data)
        {
            await Model.AddAsync(data);
        }

        /// <summary>
        /// Updates an existing entity asynchronously.
        /// </summary>
        /// <param name="data">The entity to update.</param>
        public async Task Update(T data)
        {
            // FindAsync receives the primary key values read from the entity; when nothing is
            // found the update is silently skipped.
            var keyValues = Model.EntityType.FindPrimaryKey()!.Properties
                .Select(p => _DBContext.Entry(data).Property(p.Name).CurrentValue)
                .ToArray();
            var result = await Model.FindAsync(keyValues);
            if (result != null)
            {
                // Values are copied onto the tracked instance so the tracked row, not the detached
                // argument, is what gets saved.
                DataSet<T>.CopyProperties(data, result);
                Model.Update(result);
                await _DBContext.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Checks if any entity matches the specified predicate asynchronously.
        /// </summary>
        /// <param name="predicate">The filter expression.</param>
        /// <returns>True if any entity matches, otherwise false.</returns>
        public async Task<bool> Any(System.Linq.Expressions.Expression<Func<T, bool>> predicate)
        {
            return await Model.AnyAsync(predicate);
        }

        /// <summary>
        /// Adds a collection of entities asynchronously and saves changes.
        /// </summary>
        /// <param name="Datas">The collection of entities to add.</param>
        public async Task SaveAll(IEnumerable<T> Datas)
        {
            await Model.AddRangeAsync(Datas);
            await _DBContext.SaveChangesAsync();
        }

        /// <summary>
        /// Removes a collection of entities and saves changes.
        /// </summary>
        /// <param name="List">The collection of entities to remove.</param>
        /// <returns>The number of state entries affected.</returns>
        public async Task<int> DeleteAll(IEnumerable<T> List)
        {
            Model.RemoveRange(List);
            return await _DBContext.SaveChangesAsync();
        }

        /// <summary>
        /// Deletes a single entity asynchronously.
        /// </summary>
        /// <param name="TModel">The entity to delete.</param>
        public async Task Delete(T TModel)
        {
            Model.Remove(TModel);
            await _DBContext.SaveChangesAsync();
        }

        /// <summary>
        /// Removes a list of entities synchronously.
        /// </summary>
        /// <param name="entities">The list of entities to remove.</param>
        public void Delete(List<T> entities)
        {
            foreach (var entity in entities)
            {
                _DBContext.Set<T>().Attach(entity);
                _DBContext.Set<T>().Remove(entity);
            }
        }

        /// <summary>
        /// Retrieves the first entity matching the predicate, optionally ordered.
        /// </summary>
        /// <typeparam name="TKey">The type of the key used for ordering.</typeparam>
        /// <param name="predicate">The filter expression.</param>
        /// <param name="orderBy">The key selector for ordering.</param>
        /// <param name="descending">Whether to order descending.</param>
        /// <returns>The first matching entity or null.</returns>
        public async Task<T> FirstOrDefaultAsync<TKey>(System.Linq.Expressions.Expression<Func<T, bool>> predicate,
                                                        System.Linq.Expressions.Expression<Func<T, TKey>>? orderBy,
                                                        bool descending = false)
        {
            // No tracking, so results cannot be modified and saved through this context without
            // attaching them first.
            IQueryable<T> query = Model.AsNoTracking().Where(predicate);

            if (orderBy != null)
            {
                // Without orderBy the row returned by FirstOrDefaultAsync is whatever order the
                // database yields.
                query = descending ? query.OrderByDescending(orderBy) : query.OrderBy(orderBy);
            }

            return await query.FirstOrDefaultAsync();
        }

        /// <summary>
        /// Retrieves a list of entities matching the predicate, optionally ordered.
        /// </summary>
        /// <typeparam name="TKey">The type of the key used for ordering.</typeparam>
        /// <param name="predicate">The filter expression.</param>
        /// <param name="orderBy">The key selector for ordering.</param>
        /// <param name="descending">Whether to order descending.</param>
        /// <returns>A list of matching entities.</returns>
        public async Task<IEnumerable<T>> GetListAsync<TKey>(System.Linq.Expressions.Expression<Func<T, bool>> predicate,
                                                             System.Linq.Expressions.Expression<Func<T, TKey>>? orderBy,
                                                             bool descending = false)
        {
            IQueryable<T> query = Model.AsNoTracking().Where(predicate);

            if (orderBy != null)
            {
                query = descending ? query.OrderByDescending(orderBy) : query.OrderBy(orderBy);
            }

            return await query.ToListAsync();
        }

        /// <summary>
        /// Retrieves a list of entities matching the predicate.
        /// </summary>
        /// <param name="predicate">The filter expression.</param>
        /// <returns>A list of matching entities.</returns>
        public async Task<IEnumerable<T>> GetListAsync(System.Linq.Expressions.Expression<Func<T, bool>> predicate)
        {
            return await Model.AsNoTracking().Where(predicate).ToListAsync();
        }

        /// <summary>
        /// Checks if any entities match the specified predicate.
        /// </summary>
        /// <param name="predicate">The filter expression.</param>
        /// <returns>True if any entity matches, otherwise false.</returns>
        public async Task<bool> HasListAsync(System.Linq.Expressions.Expression<Func<T, bool>> predicate)
        {
            return await Model.AnyAsync(predicate);
        }

        /// <summary>
        /// Executes an operation within a transaction with a retry strategy.
        /// </summary>
        /// <param name="operation">The operation to execute.</param>
        /// <exception cref="Exception">Rethrows any exception that occurs.</exception>
        public async Task ExecuteWithRetryAsync(Func<Task> operation)
        {
            try
            {
                var executionStrategy = _DBContext.Database.CreateExecutionStrategy();
                await executionStrategy.ExecuteAsync(async () =>
                {
                    // Disposing without commit rolls the transaction back when operation throws.
                    using (var transaction = await _DBContext.Database.BeginTransactionAsync())
                    {
                        await operation();
                        await transaction.CommitAsync();
                    }
                });
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Not implemented in this generic repository.
        /// </summary>
        public Task<IEnumerable<T>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotImplementedException();
        }
    }
}

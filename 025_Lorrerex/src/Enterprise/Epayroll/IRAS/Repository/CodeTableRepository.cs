/*
 * Fetches one row of the general code table by category and code through IRASDbcontext. A
 * CODETABLE instance serves as the query parameter. Every other repository operation throws
 * NotSupportedException.
 */
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    /// <summary>
    /// The general code table (occupations and other coded lists).
    /// </summary>
    public class CodeTableRepository : IRepository<CODETABLE>
    {
        private readonly IRASDbcontext _context;

        public CodeTableRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        /// <summary>
        /// The first row of the category and code; null when there is none.
        /// </summary>
        public async Task<CODETABLE> GetAsync<TModel>(TModel Param) where TModel : class
        {
            // The caller passes a CODETABLE that only needs CATEGORY and CODE filled in; a
            // parameter of any other type gives null.
            if (Param is not CODETABLE p) return null;
            // There is no ordering, so when several rows share a category and code, the database
            // decides which one comes back.
            return await _context.CodeTables.AsNoTracking().FirstOrDefaultAsync(x => x.CATEGORY == p.CATEGORY && x.CODE == p.CODE);
        }

        public Task<int> AddAsync(CODETABLE entity) => throw new NotSupportedException();
        public Task DeleteAsync(int id) => throw new NotSupportedException();
        public Task<CODETABLE> GetByIdAsync(int id) => throw new NotSupportedException();
        public Task<IEnumerable<CODETABLE>> GetsAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public Task<int> UpdateAsync(CODETABLE entity) => throw new NotSupportedException();
    }
}

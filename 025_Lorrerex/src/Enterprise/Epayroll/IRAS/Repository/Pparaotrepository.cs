/*
 * Returns PPARAOTEf rows that share a profile code, read through the IRAS context. Only the list
 * read is implemented, and every other repository operation throws NotSupportedException.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    public class PparaOTRepository : IRepository<PPARAOTEf>
    {
        private readonly IRASDbcontext _context;

        public PparaOTRepository(IRASDbcontext dbcontext)
        {
            // A null context is rejected here, so the error surfaces at construction rather than
            // at the first query.
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        public Task<int> AddAsync(PPARAOTEf entity)
        {
            throw new NotSupportedException();
        }

        public Task DeleteAsync(int id)
        {
            throw new NotSupportedException();
        }

        public Task<PPARAOTEf> GetAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotSupportedException();
        }

        public Task<PPARAOTEf> GetByIdAsync(int id)
        {
            throw new NotSupportedException();
        }

        public async Task<IEnumerable<PPARAOTEf>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            var result = new List<PPARAOTEf>();
            // The parameter must itself be a PPARAOTEf that serves as the filter; any other type
            // yields an empty list.
            if (Param is PPARAOTEf)
            {
                var model = Param as PPARAOTEf;
                if (model != null)
                {
                    Expression<Func<PPARAOTEf, bool>> predicate = x => x.PROFILECODE == model.PROFILECODE;
                    // Matches on PROFILECODE alone, and unlike the IRDX8A reads, no AsNoTracking
                    // is applied.
                    result = await _context.PARAOTEfs.Where(predicate).ToListAsync();
                }
            }
            return result;
        }

        public Task<int> UpdateAsync(PPARAOTEf entity)
        {
            throw new NotSupportedException();
        }
    }
}

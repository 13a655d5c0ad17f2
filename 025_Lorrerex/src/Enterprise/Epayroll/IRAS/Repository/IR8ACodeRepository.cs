/*
 * Finds a nationality code row through IRASDbcontext, matched either by national code or by
 * description, and returns the first hit. The other IRepository members throw
 * NotSupportedException.
 */
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    /// <summary>
    /// Nationality codes and their tax-authority codes.
    /// </summary>
    public class IR8ACodeRepository : IRepository<IR8ACODE>
    {
        private readonly IRASDbcontext _context;

        public IR8ACodeRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        /// <summary>
        /// Looks up by NATIONAL_CODE when it is given, otherwise by DESC; null when nothing matches.
        /// </summary>
        public async Task<IR8ACODE> GetAsync<TModel>(TModel Param) where TModel : class
        {
            // Anything other than an IR8ACODE parameter, null included, gives null.
            if (Param is not IR8ACODE p) return null;
            var query = _context.IR8ACODEs.AsNoTracking();
            // A null or empty NATIONAL_CODE switches the match to DESC, so a caller with only a
            // description fills DESC and leaves NATIONAL_CODE blank. When NATIONAL_CODE is set,
            // DESC is ignored.
            query = string.IsNullOrEmpty(p.NATIONAL_CODE) ? query.Where(x => x.DESC == p.DESC) : query.Where(x => x.NATIONAL_CODE == p.NATIONAL_CODE);
            // There is no ordering, so duplicate matches resolve to whichever row the database
            // returns first.
            return await query.FirstOrDefaultAsync();
        }

        public Task<int> AddAsync(IR8ACODE entity) => throw new NotSupportedException();
        public Task DeleteAsync(int id) => throw new NotSupportedException();
        public Task<IR8ACODE> GetByIdAsync(int id) => throw new NotSupportedException();
        public Task<IEnumerable<IR8ACODE>> GetsAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public Task<int> UpdateAsync(IR8ACODE entity) => throw new NotSupportedException();
    }
}

/*
 * Reads and writes IRDX8A rows through the IRAS EF Core context. Lookups by id, and the single-row
 * parameter lookup, return a new empty IRDX8A rather than null when nothing matches. Both
 * parameter-based reads run only for an Ir8aParameter whose IR8AType is "C" or "L"; any other
 * input gives an empty list or an empty entity. An update copies only RECORDID and SUB_DATE onto
 * every row that shares the given entity's employee, year, submission type, revision and company
 * code.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    public class IRDX8ARepository : IRepository<IRDX8A>
    {
        private readonly IRASDbcontext _context;


        /// <summary>
        /// Holds the latest GetAsync result and is cleared to null at the start of each GetAsync
        /// call.
        /// </summary>
        private IRDX8A _IRDX8A;
        public IRDX8ARepository(IRASDbcontext context)
        {
            _context = context;
        }
        public async Task<IRDX8A> GetByIdAsync(int id)
        {
            IRDX8A? c = await _context.IRDX8As.FindAsync(id);
            // An unknown id gives a default entity, so callers cannot detect absence by checking
            // for null.
            return c != null ? c : new IRDX8A();
        }
        public async Task<IEnumerable<IRDX8A>> GetAllAsync()
        {
            return await _context.IRDX8As.ToListAsync();
        }

        public async Task<int> AddAsync(IRDX8A entity)
        {
            await _context.IRDX8As.AddAsync(entity);
            await _context.SaveChangesAsync();
            // Id is read after SaveChangesAsync so that a database-generated key is returned.
            return entity.Id;
        }
        public async Task<int> UpdateAsync(IRDX8A entity)
        {
            // Several rows can match; if none match, nothing changes and the method returns 0.
            var model = await _context.IRDX8As.Where(x => x.EmpCode == entity.EmpCode && x.Year == entity.Year && x.SubmissionType == entity.SubmissionType &&
                    x.Revision == entity.Revision && x.CompanyCode == entity.CompanyCode).ToListAsync();
            foreach (var item in model)
            {
                item.RECORDID = entity.RECORDID;
                item.SUB_DATE = entity.SUB_DATE;
                _context.IRDX8As.Update(item);
            }
            // The returned count is the rows EF Core wrote, not the rows matched.
            return await _context.SaveChangesAsync();
        }
        public async Task DeleteAsync(int id)
        {
            IRDX8A? x = await _context.IRDX8As.FindAsync(id);
            // An unknown id removes nothing, skips the save and raises no error.
            if (x != null)
            {
                _context.IRDX8As.Remove(x);
                await _context.SaveChangesAsync();
            }
        }

        public async Task<IEnumerable<IRDX8A>> GetsAsync<T>(T Param) where T : class
        {
            List<IRDX8A> result = [];
            if (Param is Ir8aParameter)
            {
                var model = Param as Ir8aParameter;
                // Any other IR8AType, or a null parameter, leaves the result as an empty list.
                if (model != null && (model.IR8AType == "C" || model.IR8AType == "L"))
                {
                    Expression<Func<IRDX8A, bool>> predicate = x => x.EmpCode == model.EmpNo && x.Year == model.IrasYear.ToString()
                   && x.Revision == model.Revision && x.SubmissionType == model.Document;

                    result = await _context.IRDX8As.AsNoTracking()
                        .Where(predicate).OrderBy(x => x.Id).ToListAsync();
                    if (model.CompanyCodes?.Count > 0)
                    {
                        // Filtering happens in memory after the query: stored codes are trimmed,
                        // so " A01 " matches "A01" in the list, and rows with a null CompanyCode
                        // are dropped.
                        result = [.. result.Where(x => x.CompanyCode != null && model.CompanyCodes.Contains(x.CompanyCode.Trim()))];
                    }

                }
            }


            return result;
        }

        public async Task<IRDX8A> GetAsync<TModel>(TModel Param) where TModel : class
        {
            _IRDX8A = null;
            if (Param is Ir8aParameter)
            {
                var model = Param as Ir8aParameter;
                if (model != null && (model.IR8AType == "C" || model.IR8AType == "L"))
                {
                    Expression<Func<IRDX8A, bool>> predicate = x => x.EmpCode == model.EmpNo && x.Year == model.IrasYear.ToString()
                    && x.RecordIndicator == model.Document && x.Revision == model.Revision;

                    // Without an OrderBy, the first row is whichever the database returns first
                    // when several match.
                    var irda = await _context.IRDX8As.AsNoTracking().Where(predicate).FirstOrDefaultAsync();
                    _IRDX8A = irda;
                }
            }
            return _IRDX8A ?? new();
        }
    }
}

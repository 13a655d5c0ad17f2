/*
 * Reads an employee's career history through the shared IRASDbcontext and returns the one row in
 * force on a given date. Only GetAsync is implemented. Every other IRepository member throws
 * NotSupportedException, so callers can use this repository only for that lookup.
 */
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    /// <summary>
    /// Career (progression) rows of an employee.
    /// </summary>
    public class CareerRepository : IRepository<EMP_PROS>
    {
        private readonly IRASDbcontext _context;

        public CareerRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        /// <summary>
        /// The latest career row effective on or before EffectiveDate; null when there is none.
        /// </summary>
        public async Task<EMP_PROS> GetAsync<TModel>(TModel Param) where TModel : class
        {
            // Any parameter other than an Ir8aParameter, null included, returns null rather than
            // throwing.
            if (Param is not Ir8aParameter p) return null;
            // Rows with a future effective date are excluded. When two rows share the latest
            // qualifying date, the one with the higher ID wins. AsNoTracking returns a detached
            // row, so the context will not save edits made to it.
            return await _context.EmpCareers.AsNoTracking()
                .Where(x => x.EMP_NO == p.EmpNo && x.PAY_EFFECTIVE_DATE <= p.EffectiveDate)
                .OrderByDescending(x => x.PAY_EFFECTIVE_DATE).ThenByDescending(x => x.ID).FirstOrDefaultAsync();
        }

        public Task<int> AddAsync(EMP_PROS entity) => throw new NotSupportedException();
        public Task DeleteAsync(int id) => throw new NotSupportedException();
        public Task<EMP_PROS> GetByIdAsync(int id) => throw new NotSupportedException();
        public Task<IEnumerable<EMP_PROS>> GetsAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public Task<int> UpdateAsync(EMP_PROS entity) => throw new NotSupportedException();
    }
}

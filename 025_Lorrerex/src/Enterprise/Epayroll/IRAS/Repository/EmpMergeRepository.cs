/*
 * Returns an employee's merge records for one company and one tax year through IRASDbcontext, with
 * the filter values taken from an Ir8aParameter. The write members and the single-row members
 * throw NotSupportedException.
 */
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    /// <summary>
    /// Merged employee records, which carry the hire date with an earlier company.
    /// </summary>
    public class EmpMergeRepository : IRepository<EmpMerge>
    {
        private readonly IRASDbcontext _context;

        public EmpMergeRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        /// <summary>
        /// The employee's merge rows of the company and year; empty when none.
        /// </summary>
        public async Task<IEnumerable<EmpMerge>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            if (Param is not Ir8aParameter p) return new List<EmpMerge>();
            // Year is a string property, so IrasYear is turned into text before the comparison.
            // Doing this outside the lambda keeps ToString out of the translated query.
            string year = p.IrasYear.ToString();
            // All three conditions must match. With no matching rows the result is an empty list,
            // never null.
            return await _context.EmpMerges.AsNoTracking().Where(x => x.EmpNo == p.EmpNo && x.CompanyCode == p.CompanyCode && x.Year == year).ToListAsync();
        }

        public Task<int> AddAsync(EmpMerge entity) => throw new NotSupportedException();
        public Task DeleteAsync(int id) => throw new NotSupportedException();
        public Task<EmpMerge> GetByIdAsync(int id) => throw new NotSupportedException();
        public Task<EmpMerge> GetAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public Task<int> UpdateAsync(EmpMerge entity) => throw new NotSupportedException();
    }
}

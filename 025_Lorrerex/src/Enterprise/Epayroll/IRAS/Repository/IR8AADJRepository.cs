using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    /// <summary>
    /// Adjustments to the yearly figures (IR8A_ADJ).
    /// </summary>
    public class IR8AADJRepository : IRepository<IR8AADJ>
    {
        private readonly IRASDbcontext _context;

        public IR8AADJRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        /// <summary>
        /// Stamps RecordId and SubDate on the employee's adjustments of the year, submission type
        /// and revision, within the company when one is given; returns the rows saved.
        /// </summary>
        public async Task<int> UpdateAsync(IR8AADJ entity)
        {
            var rows = await _context.IR8AADJs.Where(x => x.EmpCode == entity.EmpCode && x.IRYear == entity.IRYear && x.BatchInd == entity.BatchInd && x.Revision == entity.Revision
                && (string.IsNullOrEmpty(entity.CompanyCode) || x.CompanyCode == entity.CompanyCode)).ToListAsync();
            foreach (var item in rows)
            {
                item.RecordId = entity.RecordId;
                item.SubDate = entity.SubDate;
            }
            return await _context.SaveChangesAsync();
        }

        public Task<int> AddAsync(IR8AADJ entity) => throw new NotSupportedException();
        public Task DeleteAsync(int id) => throw new NotSupportedException();
        public Task<IR8AADJ> GetByIdAsync(int id) => throw new NotSupportedException();
        public Task<IEnumerable<IR8AADJ>> GetsAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public Task<IR8AADJ> GetAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
    }
}

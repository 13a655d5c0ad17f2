/*
 * Read-only repository that loads the detail rows belonging to one report through the generic
 * repository contract. Only GetsAsync does any work, and each other member throws
 * NotSupportedException. The report id is read from the payload's IntParam1, so callers must pass
 * an ApiPayload.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    public class ReportDetailRepository : IRepository<ReportDetail>
    {
        private readonly IRASDbcontext _context;

        public ReportDetailRepository(IRASDbcontext dbcontext)
        {
            // A null context is rejected here, so later queries can use _context without checks.
            _context = dbcontext ?? throw new ArgumentNullException("dbcontext");
        }

        public Task<int> AddAsync(ReportDetail entity)
        {
            throw new NotSupportedException();
        }

        public Task DeleteAsync(int id)
        {
            throw new NotSupportedException();
        }

        public Task<ReportDetail> GetAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotSupportedException();
        }

        public Task<ReportDetail> GetByIdAsync(int id)
        {
            throw new NotSupportedException();
        }

        public async Task<IEnumerable<ReportDetail>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            // When Param is not an ApiPayload, Id becomes null and that null goes into the filter
            // unchanged.
            int? Id = (Param as global::Enterprise.PayrollApp.Common.Dto.ApiPayload)?.IntParam1;

            var response =
                await _context.ReportDetails.Where(x => x.ReportId == Id).ToListAsync();
            return response;
        }

        public Task<int> UpdateAsync(ReportDetail entity)
        {
            throw new NotSupportedException();
        }
    }
}

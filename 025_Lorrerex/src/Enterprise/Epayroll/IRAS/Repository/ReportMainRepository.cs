/*
 * Read-only repository that looks up report header rows by user id and report name, both taken
 * from an ApiPayload's Userid and UserQuery. GetAsync returns a single row and GetsAsync returns
 * every matching row, using the same filter. The other members throw NotSupportedException.
 */
using Microsoft.EntityFrameworkCore;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.Intrinsics.Arm;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    public class ReportMainRepository : IRepository<ReportMain>
    {
        private readonly IRASDbcontext _context;

        public ReportMainRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException("dbcontext");
        }

        public Task<int> AddAsync(ReportMain entity)
        {
            throw new NotSupportedException();
        }

        public Task DeleteAsync(int id)
        {
            throw new NotSupportedException();
        }

        public async Task<ReportMain> GetAsync<TModel>(TModel Param) where TModel : class
        {
            // Both values are null when Param is not an ApiPayload, and they go into the filter as
            // null.
            string? UID = (Param as global::Enterprise.PayrollApp.Common.Dto.ApiPayload)?.Userid;
            string? UQuery = (Param as global::Enterprise.PayrollApp.Common.Dto.ApiPayload)?.UserQuery;
            // No ordering is applied, so when several rows share a user and report name, the row
            // returned is whichever the query yields first.
            var main = await _context.ReportMains.Where(x => x.UserId == UID && x.ReportName == UQuery).FirstOrDefaultAsync();
            // Callers never receive null: a miss gives a new, default ReportMain, so they must
            // inspect its fields to detect "not found".
            return main!=null ? (main): new ReportMain();
        }

        public Task<ReportMain> GetByIdAsync(int id)
        {
            throw new NotSupportedException();
        }

        public async Task<IEnumerable<ReportMain>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            string? UID = (Param as global::Enterprise.PayrollApp.Common.Dto.ApiPayload)?.Userid;
            string? UQuery = (Param as global::Enterprise.PayrollApp.Common.Dto.ApiPayload)?.UserQuery;
            // The result is an empty list when nothing matches.
            return await _context.ReportMains.Where(x => x.UserId == UID && x.ReportName == UQuery).ToListAsync();
        }

        public Task<int> UpdateAsync(ReportMain entity)
        {
            throw new NotSupportedException();
        }
    }
}

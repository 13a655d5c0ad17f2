using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    /// <summary>
    /// The user's prepared yearly figures (IR8AR), by user and return type.
    /// </summary>
    public class IR8ARRepository : IRepository<IR8AR>
    {
        private readonly IRASDbcontext _context;

        public IR8ARRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        /// <summary>
        /// Type "S" reads nothing and gives one all-default row; other types give every row of the
        /// user and type.
        /// </summary>
        public async Task<IEnumerable<IR8AR>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            if (Param is not Ir8aParameter p) return new List<IR8AR>();
            if (p.IR8AType == "S") return new List<IR8AR>() { new IR8AR() };
            return await _context.IR8ARs.AsNoTracking().Where(x => x.UserId == p.UID && x.Type == p.IR8AType).ToListAsync();
        }

        /// <summary>
        /// The first row of the user, employee and type; null when there is none.
        /// </summary>
        public async Task<IR8AR> GetAsync<TModel>(TModel Param) where TModel : class
        {
            if (Param is not Ir8aParameter p) return null;
            return await _context.IR8ARs.AsNoTracking().FirstOrDefaultAsync(x => x.UserId == p.UID && x.EmpCode == p.EmpNo && x.Type == p.IR8AType);
        }

        public Task<int> AddAsync(IR8AR entity) => throw new NotSupportedException();
        public Task DeleteAsync(int id) => throw new NotSupportedException();
        public Task<IR8AR> GetByIdAsync(int id) => throw new NotSupportedException();
        public Task<int> UpdateAsync(IR8AR entity) => throw new NotSupportedException();
    }
}

/*
 * Lists the companies that share an employer registration number, reading PAYPARA2 through
 * IRASDbcontext with the column names set in CompanyConfiguration. Only the list lookup GetsAsync
 * works. The single-row GetAsync and the write members throw NotSupportedException.
 */
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    /// <summary>
    /// Companies (PAYPARA2), found by the employer's registration number.
    /// </summary>
    public class CompanyRepository : IRepository<Company>
    {
        private readonly IRASDbcontext _context;

        public CompanyRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        /// <summary>
        /// Every company registered under the parameter's RegistrationNumber; empty when none.
        /// </summary>
        public async Task<IEnumerable<Company>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            // A parameter of another type gives an empty list, so callers can enumerate the result
            // without checking for null.
            if (Param is not Ir8aParameter p) return new List<Company>();
            // RegistrationNumber maps to CO_REG, so this filters on that column. Several companies
            // may share one number, which is why a list comes back.
            return await _context.Companys.AsNoTracking().Where(x => x.RegistrationNumber == p.RegistrationNumber).ToListAsync();
        }

        public Task<int> AddAsync(Company entity) => throw new NotSupportedException();
        public Task DeleteAsync(int id) => throw new NotSupportedException();
        public Task<Company> GetByIdAsync(int id) => throw new NotSupportedException();
        public Task<Company> GetAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public Task<int> UpdateAsync(Company entity) => throw new NotSupportedException();
    }
}

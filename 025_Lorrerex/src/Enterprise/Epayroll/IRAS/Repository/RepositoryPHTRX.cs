/*
 * Reads P_HTRX rows for the repository interface; only the filtered list lookup does any work, and
 * the other members throw NotImplementedException. GetsAsync accepts an Ir8aParameter and loads
 * untracked CPFEMP rows with TRIAL_RUN "F" for one employee within one year. It then narrows them
 * by company in memory. Any other parameter type yields an empty list.
 */
using System.Linq.Expressions;
using Enterprise.PayrollApp.Common.Dto;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    internal class RepositoryPHTRX : IRepository<P_HTRX>
    {
        private readonly IRASDbcontext _context;

        public Task<int> AddAsync(P_HTRX entity)
        {
            throw new NotImplementedException();
        }

        public Task DeleteAsync(int id)
        {
            throw new NotImplementedException();
        }

        public Task<P_HTRX> GetAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotImplementedException();
        }

        public Task<P_HTRX> GetByIdAsync(int id)
        {
            throw new NotImplementedException();
        }

        public async Task<IEnumerable<P_HTRX>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            string FromPeriod = "";
            string ToPeriod = "";
            var q = new List<P_HTRX>();

            if (Param is Ir8aParameter)
            {
                var model = Param as Ir8aParameter;
                if (model != null)
                {
                    // Initialize the From and To Period Strings
                    FromPeriod = model.IrasYear.ToString() + "01";
                    ToPeriod = model.IrasYear.ToString() + "12";

                    // Initialize the Expression for the Employee Number and Period
                    Expression<Func<P_HTRX, bool>> expression = x => x.EMPCODE == model.EmpNo && string.Compare(x.PERIOD, FromPeriod) >= 0 && string.Compare(x.PERIOD, ToPeriod) <= 0
                    && !string.IsNullOrEmpty(x.PAYCODE) && x.PAYCODE == "CPFEMP" && x.TRIAL_RUN == "F";
                    q = await _context.P_HTRXes
                                        .AsNoTracking()
                                        .Where(expression)
                                        .ToListAsync();
                    // The company filter runs after the database fetch, on trimmed COMPANY values.
                    // An empty CompanyCodes list keeps every row, and rows with a null COMPANY are
                    // dropped only when filtering.
                    if (model.CompanyCodes.Count > 0)
                    {
                        q = q.Where(x => x.COMPANY != null && (model.CompanyCodes.Contains(x.COMPANY.Trim()))).ToList();
                    }
                }
            }

            return q;
        }

        public Task<int> UpdateAsync(P_HTRX entity)
        {
            throw new NotImplementedException();
        }

        public RepositoryPHTRX(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }
    }
}

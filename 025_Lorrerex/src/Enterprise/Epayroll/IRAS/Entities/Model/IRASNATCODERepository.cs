/*
 * Looks up IRAS_NAT_2007 records by COUNTRY in IRASDbcontext behind the generic IRepository
 * contract. Only GetAsync does work: it takes an IRAS_NAT_2007 whose COUNTRY is the search key and
 * returns the first matching row. Every other member throws NotImplementedException.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model
{
    #nullable disable
    public class IRASNATCODERepository : IRepository<IRAS_NAT_2007>
    {

        private readonly IRASDbcontext _context;
        private IRAS_NAT_2007 _IRAS_NAT_2007;
        public IRASNATCODERepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new
            ArgumentNullException(nameof(dbcontext));
        }

        public Task<int> AddAsync(IRAS_NAT_2007 entity)
        {
            throw new NotImplementedException();
        }

        public Task DeleteAsync(int id)
        {
            throw new NotImplementedException();
        }

        public async Task<IRAS_NAT_2007> GetAsync<TModel>(TModel Param) where TModel : class
        {
            // The field is reset on every call, so a parameter of another type, or a null, yields
            // an empty IRAS_NAT_2007 rather than an earlier result.
            _IRAS_NAT_2007 = new IRAS_NAT_2007();
            if (Param is IRAS_NAT_2007)
            {
                IRAS_NAT_2007 model= Param as IRAS_NAT_2007;
                if (model != null)
                {
                    // Without AsNoTracking the found row stays attached to the context, so later
                    // changes to it would be written by a SaveChanges on the same context.
                    var item =await _context.IRAS_NAT_2007s.Where(x => x.COUNTRY == model.COUNTRY).FirstOrDefaultAsync();
                    // No match also gives an empty object, so the method never returns null.
                    _IRAS_NAT_2007 = item ?? new IRAS_NAT_2007();
                }
            }
            return _IRAS_NAT_2007;
        }

        public Task<IRAS_NAT_2007> GetByIdAsync(int id)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<IRAS_NAT_2007>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotImplementedException();
        }

        public Task<int> UpdateAsync(IRAS_NAT_2007 entity)
        {
            throw new NotImplementedException();
        }
    }
    #nullable restore
}

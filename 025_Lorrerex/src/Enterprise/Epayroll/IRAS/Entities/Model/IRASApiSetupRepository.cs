/*
 * Reads IRAS API setup records from IRASDbcontext behind the generic IRepository contract.
 * GetAsync finds one record by the Code carried in an IRASApiSetup passed as the query parameter,
 * and GetsAsync loads the whole set. The add, delete, update and by-id members throw
 * NotImplementedException.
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
    public class IRASApiSetupRepository : IRepository<IRASApiSetup>
    {

        private readonly IRASDbcontext _context;
        private IRASApiSetup _IRASApiSetups;
        /// <summary>
        /// A null context is rejected at construction, so the query methods can use _context
        /// without checking it.
        /// </summary>
        public IRASApiSetupRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new
            ArgumentNullException(nameof(dbcontext));
        }
    
        public Task<int> AddAsync(IRASApiSetup entity)
        {
            throw new NotImplementedException();
        }

        public Task DeleteAsync(int id)
        {
            throw new NotImplementedException();
        }

        public async Task<IRASApiSetup> GetAsync<TModel>(TModel Param) where TModel : class
        {
            if (Param is IRASApiSetup)
            {
                IRASApiSetup model= Param as IRASApiSetup;
                if (model != null)
                {
                    // AsNoTracking returns a detached copy. When several rows share the Code,
                    // FirstOrDefaultAsync takes whichever the database returns first; no match
                    // gives null.
                    var item = await _context.IRASApiSetups.AsNoTracking().Where(x => x.Code == model.Code).FirstOrDefaultAsync();
                    _IRASApiSetups = item;
                }
            }
            // A null result is replaced by a new empty IRASApiSetup, so callers never receive
            // null.
            return _IRASApiSetups ?? new IRASApiSetup();
        }

        public Task<IRASApiSetup> GetByIdAsync(int id)
        {
            throw new NotImplementedException();
        }

        public async Task<IEnumerable<IRASApiSetup>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            // Loads every row of the set as a list tracked by the context.
            return await _context.IRASApiSetups.ToListAsync();
        }

        public Task<int> UpdateAsync(IRASApiSetup entity)
        {
            throw new NotImplementedException();
        }
    }
    #nullable restore
}

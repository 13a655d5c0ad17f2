/*
 * Stores and reads IRASApiDtl rows through the IRASApiDtls set of IRASDbcontext, saving after each
 * write. A read by key returns an empty IRASApiDtl when nothing is found. GetsAsync returns every
 * row that shares the RecordId of an IRASApiDtl probe. GetAsync is not supported and throws.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    public class IRASAPIDTLRepository(IRASDbcontext context) : IRepository<IRASApiDtl>
    {
        private readonly IRASDbcontext _context = context;

        public async Task<IRASApiDtl> GetByIdAsync(int id)
        {
            var data = await _context.IRASApiDtls.FindAsync(id);

            return data ?? new IRASApiDtl();
        }

        public async Task<IEnumerable<IRASApiDtl>> GetAllAsync()
        {
            return await _context.IRASApiDtls.ToListAsync();
        }

        /// <summary>
        /// The returned key is AutoInc, read after the save so any value the database assigns is
        /// present.
        /// </summary>
        public async Task<int> AddAsync(IRASApiDtl entity)
        {
            await _context.IRASApiDtls.AddAsync(entity);

            await _context.SaveChangesAsync();

            return entity.AutoInc;
        }

        public async Task<int> UpdateAsync(IRASApiDtl entity)
        {
            _context.IRASApiDtls.Update(entity);
            return await _context.SaveChangesAsync();
        }

        /// <summary>
        /// An id with no row does nothing.
        /// </summary>
        public async Task DeleteAsync(int id)
        {
            var entity = await _context.IRASApiDtls.FindAsync(id);
            if (entity != null)
            {
                _context.IRASApiDtls.Remove(entity);
                await _context.SaveChangesAsync();
            }
        }

        public async Task<IEnumerable<IRASApiDtl>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            List<IRASApiDtl> Lists = [];
            switch (Param)
            {
                // Only an IRASApiDtl argument is handled; any other type returns the empty list.
                case IRASApiDtl:
                    {
                        var model = Param as IRASApiDtl;

                        if (model != null)
                        {
                            // Only RecordId on the probe is used, so its other properties do not
                            // narrow the result.
                            Expression<Func<IRASApiDtl, bool>> Whereclause = (IRASApiDtl x) => x.RecordId == model.RecordId;
                            Lists = await _context.IRASApiDtls.AsNoTracking().Where(Whereclause).ToListAsync();
                        }

                        break;
                    }
            }

            return Lists;
        }

        /// <summary>
        /// Callers must use GetsAsync or GetByIdAsync instead; this always throws
        /// NotSupportedException.
        /// </summary>
        public Task<IRASApiDtl> GetAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotSupportedException();
        }
    }
}

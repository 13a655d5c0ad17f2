/*
 * Stores and reads IrasApiLog rows through the IRASDbcontext given to the constructor. Each add,
 * delete and update calls SaveChangesAsync at once, so every call is its own save. Reads that find
 * nothing return a new empty IrasApiLog instead of null.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{

    public class IrasApiLogRepository : IRepository<IrasApiLog>
    {
        private readonly IRASDbcontext _context;
        /// <summary>
        /// Holds the last GetAsync result between calls and is not cleared before a new lookup.
        /// </summary>
        IrasApiLog _IrasApiLog;

        public IrasApiLogRepository(IRASDbcontext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context), "Database context cannot be null.");
            }

            _context = context;
        }


        public async Task<int> AddAsync(IrasApiLog entity)
        {
            _context.irasApiLog.Add(entity);
            await _context.SaveChangesAsync();
            // Reading Id after SaveChangesAsync returns any key EF Core set on insert.
            return entity.Id;
        }

        public async Task DeleteAsync(int id)
        {
            // FindAsync checks entities the context already tracks before querying; a missing id
            // throws KeyNotFoundException instead of returning quietly.
            var entity = await _context.irasApiLog.FindAsync(id);
            if (entity == null)
                throw new KeyNotFoundException($"Entity with ID {id} not found.");

            _context.irasApiLog.Remove(entity);
            await _context.SaveChangesAsync();
        }

        public async Task<IrasApiLog> GetAsync<TModel>(TModel Param) where TModel : class
        {
            // Only an IrasApiLog argument triggers a lookup, matched on its Id; for any other
            // TModel the method returns the field's current value, or an empty log.
            if (Param is IrasApiLog)
            {
                IrasApiLog model = Param as IrasApiLog;

                if (model != null)
                {
                    _IrasApiLog = await _context.irasApiLog.AsNoTracking().Where(x => x.Id == model.Id).FirstOrDefaultAsync();
                }
            }
            return _IrasApiLog ?? new IrasApiLog();
        }

        public async Task<IrasApiLog> GetByIdAsync(int id)
        {
            return await _context.irasApiLog.FindAsync(id) ?? new IrasApiLog();
        }

        public async Task<IEnumerable<IrasApiLog>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            // Param is ignored; the whole table comes back untracked and not yet executed, so the
            // query runs when the caller enumerates it.
            return _context.irasApiLog.AsNoTracking();
        }

        public async Task<int> UpdateAsync(IrasApiLog entity)
        {
            int RetVal = 0;
            // Copies six fields onto the tracked row and returns the count from SaveChangesAsync;
            // an unknown Id leaves RetVal at 0 and nothing is saved.
            var existingEntity = await _context.irasApiLog.FindAsync(entity.Id);
            if (existingEntity != null)
            {
                existingEntity.Status = entity.Status;
                existingEntity.UserId = entity.UserId;
                existingEntity.Argument = entity.Argument;
                existingEntity.RunDateTime = entity.RunDateTime;
                existingEntity.CompleteDateTime = entity.CompleteDateTime;
                existingEntity.Msg = entity.Msg;
                _context.Update(existingEntity);
                RetVal = await _context.SaveChangesAsync();
            }
            return RetVal;
        }
    }
}

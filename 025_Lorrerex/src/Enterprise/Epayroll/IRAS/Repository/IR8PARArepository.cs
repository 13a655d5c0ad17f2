/*
 * Stores and reads IR8APARA rows through the IR8APARAs set of IRASDbcontext, as an IRepository
 * implementation. Each write saves to the database as soon as it is called. Reads by key, and the
 * single-row GetAsync, return a new empty IR8APARA rather than null when no row is found.
 * GetsAsync picks its filter from the runtime type of its argument and handles only Ir8aParameter;
 * any other type gives an empty list.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    public class IR8PARArepository(IRASDbcontext context) : IRepository<IR8APARA>
    {
        private readonly IRASDbcontext _context = context;
        private IR8APARA _IR8APARA;
        /// <summary>
        /// FindAsync returns an entity the context already tracks before it queries the database.
        /// </summary>
        public async Task<IR8APARA> GetByIdAsync(int id)
        {
            var data = await _context.IR8APARAs.FindAsync(id);

            return data ?? new IR8APARA();
        }

        public async Task<IEnumerable<IR8APARA>> GetAllAsync()
        {
            return await _context.IR8APARAs.ToListAsync();
        }

        /// <summary>
        /// Id is read only after SaveChangesAsync, so any key the database assigns is already on
        /// the entity.
        /// </summary>
        public async Task<int> AddAsync(IR8APARA entity)
        {
            await _context.IR8APARAs.AddAsync(entity);

            await _context.SaveChangesAsync();

            return entity.Id;
        }

        /// <summary>
        /// Update marks every property of the entity as modified; the result is the number of rows
        /// written.
        /// </summary>
        public async Task<int> UpdateAsync(IR8APARA entity)
        {
            _context.IR8APARAs.Update(entity);
            return await _context.SaveChangesAsync();
        }

        /// <summary>
        /// An unknown id does nothing and saves nothing.
        /// </summary>
        public async Task DeleteAsync(int id)
        {
            var entity = await _context.IR8APARAs.FindAsync(id);
            if (entity != null)
            {
                _context.IR8APARAs.Remove(entity);
                await _context.SaveChangesAsync();
            }
        }

        public async Task<IEnumerable<IR8APARA>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            List<IR8APARA> Lists = [];
            switch (Param)
            {
                case Ir8aParameter:
                    {
                        var model = Param as Ir8aParameter;

                        if (model != null)
                        {
                            // Year is stored as text, so IrasYear is compared through its ToString
                            // form.
                            Expression<Func<IR8APARA, bool>> Whereclause = (IR8APARA x) => x.CoReg == model.RegistrationNumber && x.Year == model.IrasYear.ToString();

                            // AsNoTracking means the returned rows are not tracked, so changing
                            // them does nothing until they are passed to UpdateAsync.
                            Lists = await _context.IR8APARAs.AsNoTracking().Where(Whereclause).ToListAsync();
                        }

                        break;
                    }

            }
            return Lists;
        }

        public async Task<IR8APARA> GetAsync<TModel>(TModel Param) where TModel : class
        {
            switch (Param)
            {
                case IR8APARA:
                    {
                        var model = Param as IR8APARA;

                        if (model != null)
                        {
                            Expression<Func<IR8APARA, bool>> Whereclause;

                            // If both CoReg and Year are filled, both are matched. If CoReg is
                            // empty, only Year is matched, so a row for any company in that year
                            // can come back.
                            if (!string.IsNullOrEmpty(model.CoReg) && !string.IsNullOrEmpty(model.Year))
                            {
                                Whereclause = (IR8APARA x) => x.CoReg == model.CoReg && x.Year == model.Year;
                            }
                            else
                            {
                                Whereclause = (IR8APARA x) => x.Year == model.Year;
                            }

                            // There is no ordering, so when several rows match, which one comes
                            // back is not defined.
                            var dat = await _context.IR8APARAs.AsNoTracking().Where(Whereclause).FirstOrDefaultAsync();

                            _IR8APARA = dat;
                        }

                        break;
                    }


            }

            return _IR8APARA ?? new IR8APARA();

        }
    }
}

/*
 * Reads the address rows of one employee through an Entity Framework Core context. Only the two
 * query methods of the repository contract are supported; add, delete, update and lookup by id
 * throw NotSupportedException. Both queries accept any class as the parameter but act only on an
 * Ir8aParameter, filtering Addresses where EMP_NO equals its EmpNo.
 */
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model
{
    public class AddressesRepository : IRepository<Addresses>
    {
        private readonly IRASDbcontext? _context;
        /// <summary>
        /// Holds the result of the most recent single-row lookup. A later call whose parameter is
        /// not an Ir8aParameter returns this value unchanged.
        /// </summary>
        private Addresses? _Addresses;

        public AddressesRepository(IRASDbcontext? dbcontext)
        {
            _context = dbcontext;

            if (dbcontext == null)
            {
                throw new ArgumentNullException(nameof(dbcontext));
            }
        }

        public Task<int> AddAsync(Addresses entity)
        {
            throw new NotSupportedException();
        }

        public Task DeleteAsync(int id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the first matching row, or a new empty Addresses when none matches, so callers
        /// always get a non-null object.
        /// </summary>
        public async Task<Addresses> GetAsync<TModel>(TModel Param) where TModel : class
        {
            if (Param is Ir8aParameter)
            {
                var model = Param as Ir8aParameter;

                if (model != null)
                {
                    var data = _context.Addresses
                         .Where(x => x.EMP_NO == model.EmpNo);

                    var p = await data.FirstOrDefaultAsync();
                    _Addresses = p;
                }
            }

            return _Addresses != null ? _Addresses : new Addresses();
        }

        public Task<Addresses> GetByIdAsync(int id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns an untracked list of every matching row. Any other parameter type yields an
        /// empty list rather than null.
        /// </summary>
        public async Task<IEnumerable<Addresses>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            var list = new List<Addresses>();

            if (Param is Ir8aParameter)
            {
                var model = Param as Ir8aParameter;
                if (model != null)
                {
                    var data = _context.Addresses
                         .AsNoTracking()
                         .Where(x => x.EMP_NO == model.EmpNo);

                    list = await data.ToListAsync();
                }
            }


            return list;
        }

        public Task<int> UpdateAsync(Addresses entity)
        {
            throw new NotSupportedException();
        }
    }
}

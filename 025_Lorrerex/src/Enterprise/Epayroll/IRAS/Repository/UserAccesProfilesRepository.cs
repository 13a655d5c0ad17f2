using Enterprise.PayrollApp.Common.Dto;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    /// <summary>
    /// Repository implementation for managing and retrieving user access profiles.
    /// </summary>
    public class UserAccesProfilesRepository : IRepository<UserAccesProfiles>
    {
        private readonly IRASDbcontext _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAccesProfilesRepository"/> class.
        /// </summary>
        /// <param name="dbcontext">The database context used for data persistence.</param>
        public UserAccesProfilesRepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
        }

        public Task<int> AddAsync(UserAccesProfiles entity)
        {
            throw new NotImplementedException();
        }

        public Task DeleteAsync(int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Retrieves a user access profile based on a filtering criteria object.
        /// </summary>
        /// <typeparam name="TModel">The filter type, expected to contain user identification.</typeparam>
        /// <param name="Param">The filter object containing the user identifier.</param>
        /// <returns>A task representing the asynchronous operation, containing the retrieved <see cref="UserAccesProfiles"/>. Returns a new instance if not found.</returns>
        public async Task<UserAccesProfiles> GetAsync<TModel>(TModel Param) where TModel : class
        {
            string UID = (Param as ApiPayload)?.Userid;
            if (await _context.userAccessProfiles.Where(x => x.USERID == UID).FirstOrDefaultAsync() is UserAccesProfiles q) return q;
            else return new UserAccesProfiles();
        }

        public Task<UserAccesProfiles> GetByIdAsync(int id)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<UserAccesProfiles>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotImplementedException();
        }

        public Task<int> UpdateAsync(UserAccesProfiles entity)
        {
            throw new NotImplementedException();
        }
    }
}

using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// Handler over the payroll user profiles (USER_PROFILE).
    /// </summary>
    public class UserProfileHandler : BaseHandler
    {
        public UserProfileHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// Sets the user's lock flag (ISLOCK "T" or "F").
        /// </summary>
        public int Update(string loginId, string isLock)
        {
            return new UserAdapter(DbPointer).Update(loginId, isLock);
        }
    }
}

/*
 * Declares one login attempt that takes a failRetry string and returns a SignInEntity.Result.
 */
using Lorrerex.Solution.Shared.Core.Entities;

namespace Lorrerex.Solution.Shared.Interfaces
{
    public interface ISignInHandler
    {
        SignInEntity.Result TryLogin(string failRetry);
    }
}

/*
 * Defines the two-factor contract: check a user, send a one-time password, then match the entered
 * code.
 */
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.eSolution.Interfaces
{
    public interface ITwoFa
    {
        ResultItem Check(string userId);
        ResultItem Send(string userId, bool postBack = false);
        ResultItem Match(string userId, string otp);
    }
}

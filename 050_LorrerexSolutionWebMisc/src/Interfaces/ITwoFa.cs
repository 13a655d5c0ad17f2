/*
 * Contract for two-factor helpers that check a user's contact, send a code or access request, and
 * verify a submitted code.
 */
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Web.Misc.Interfaces
{
    public interface ITwoFa
    {
        ResultItem Check(string userId, string method);
        ResultItem Send(string userId, string method, bool postBack = false);
        ResultItem Send2(string userId);
        ResultItem Match(string userId, string otp);
    }
}

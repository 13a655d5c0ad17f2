/*
 * Adds one parameterless SendEmail operation to IBase's members.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    public interface IEmail : IBase
    {
        void SendEmail();
    }
}

using System.ServiceModel;
using Lorrerex.Solution.Shared.Notify;

namespace Lorrerex.Solution.Shared.Service
{
    /// <summary>
    /// The WCF contract of Service.svc: sign-in check and mail sending for a caller's token.
    /// </summary>
    [ServiceContract]
    public interface IService
    {
        [OperationContract]
        bool TryLogin(string authToken, string empNo, string password);

        [OperationContract]
        bool Send(string authToken, MailItem mail);
    }
}

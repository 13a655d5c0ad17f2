/*
 * Declares two WCF service contracts: one receives import data, checks a SecurityItem and returns
 * database and module lists as DataTables; the other has one operation that takes a JSON string
 * and returns a string.
 */
using System.ServiceModel;
using System.Data;
using Lorrerex.Solution.Shared.Items.Service;

namespace Lorrerex.Solution.Web.Service
{
    [ServiceContract]
    public interface IImport
    {
        [OperationContract]
        bool ReceiveData(ReceiverItem ent, SecurityItem security);

        [OperationContract]
        bool Authenticate(SecurityItem ent);

        [OperationContract]
        DataTable GetAuthorizedDbList(SecurityItem ent);

        [OperationContract]
        DataTable GetRegisteredModules(string companyName, SecurityItem ent);
    }

    [ServiceContract]
    public interface ISession
    {
        [OperationContract]
        string SetSignInToken(string json);
    }

}

/*
 * Declares a WCF service contract of four operations: two login validations, a login message
 * returned as JsonResult, and a service validity check returned as SettingItem.
 */
using System.ServiceModel;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution
{
    [ServiceContract]
    public interface IeSolutionService
    {
        [OperationContract]
        ValidateLoginItem ValidateLogin(string itmEmp, string module);

        [OperationContract]
        MEmpItem ValidateLogin1(string EmpNo, string Password);

        [OperationContract]
        JsonResult LoginMessage();

        [OperationContract]
        SettingItem IsServiceValid();
    }
}

/*
 * Fetches approval rows as a DataTable through an ApprovalAdapter built on the base handler's
 * DbPointer, picking the query from the filters the parameter carries.
 */
using System.Data;
using Lorrerex.Shared;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class ApprovalHandler : Lorrerex.Solution.Shared.Handlers.ApprovalHandler
    {
        public ApprovalHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(ApprovalParam param)
        {
            ApprovalAdapter adapter = new ApprovalAdapter(DbPointer);

            DataTable dataTable;

            // Code only counts when Emp is also set: a param with Code but no Emp falls through to
            // the plain Open call.
            if (param.Emp != null && param.Code != null)
                dataTable = adapter.OpenWithCodeAndEmp(param, null);
            else if (param.Emp != null)
                dataTable = adapter.OpenWithEmp(param, null);
            else
                dataTable = adapter.Open(param, null);

            return dataTable;
        }
    }
}

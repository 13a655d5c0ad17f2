/*
 * Queries approvals for a time-sheet item: builds an ApprovalParam from it, adds its batch number
 * and the credential's termination date, and returns the handler's table.
 */
using System.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    public class ApprovalManager : Shared.Managers.Approval.ApprovalManager
    {
        public ApprovalManager(CredentialToken credentialToken, BaseToken token) : base(credentialToken, token)
        {
            Token = token;
        }

        public DataTable Get(QueryItem itm)
        {
            var param = GetParam<ApprovalParam>(itm);
            param.Query.BatchNo = itm.BatchNo;
            // Emp can be null, so the termination date is set only when an employee filter exists.
            if (param.Emp != null)
            {
                param.Emp.TerminationDate = CredentialToken.TerminatedDate;
            }

            var def = new ApprovalHandler(CredentialToken);
            return def.Get(param);
        }
    }
}

/*
 * Rejects an item that lists no approvers, writing a failure status of -1 and the require-approval
 * alert into the shared Validate result.
 */
#region Explorer.Explorer

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using static Lorrerex.Shared.Resource;

namespace Lorrerex.Solution.TimeSheet.Managers.Validate
{
    public class Approvers : BaseValidate
    {
        public Approvers(CredentialToken credentialToken, TimeSheetToken timesheetToken)
            : base(credentialToken, timesheetToken)
        { }

        public bool Check(BaseDataItem itm)
        {
            // A null list and an empty one fail alike; a count of one or more passes.
            if (itm.Approvers == null || itm.Approvers.Count == 0)
            {
                Validate.Status = -1;
                Validate.Message = Messages.Alert.RequireApproval;
                return false;
            }

            return true;
        }
    }
}
#endregion

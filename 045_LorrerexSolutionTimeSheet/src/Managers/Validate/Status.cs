/*
 * Allows approval only for requests whose status is P or R; any other value writes Status -1 and
 * the select-pending-or-reject alert into Validate.
 */
#region Explorer.Explorer

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using static Lorrerex.Shared.Resource;

namespace Lorrerex.Solution.TimeSheet.Managers.Validate
{
    public class Status : BaseValidate
    {
        public Status(CredentialToken credentialToken, TimeSheetToken timesheetToken)
            : base(credentialToken, timesheetToken)
        { }

        public bool TryApprove(OtReq2Item itm)
        {
            var isValid = false;

            // A null status matches no case, so it fails like any other code.
            switch (itm.OtReq.Status)
            {
                case "P":
                case "R":
                    isValid = true;
                    break;
            }

            if (!isValid)
            {
                Validate.Status = -1;
                Validate.Message = Messages.Alert.SelectPendingReject;
                return false;
            }

            return true;
        }
    }
}
#endregion

/*
 * Checks overtime request items before they are saved, applied, approved, rejected or withdrawn,
 * and returns a ResultItem. Each method builds a checker from the inherited credential and
 * timesheet tokens, runs its test, and on failure returns that checker's Validate result. Checks
 * run in a fixed order and stop at the first failure. Apart from Mandatory, every action ends with
 * the pay-period-cycle check, and success is a new ResultItem with Status 1.
 */
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers.Validate;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    public class ValidateManager: BaseHandler
    {
        public ValidateManager(CredentialToken credentialToken) : base(credentialToken)
        { }

        public ValidateManager(CredentialToken credentialToken, TimeSheetToken timesheetToken) : base(credentialToken, timesheetToken)
        { }

        public ResultItem Mandatory(OtReq2Item itm)
        {
            Mandatory mdt = new Mandatory(CredentialToken, TimeSheetToken);
            if (!mdt.CheckTime(itm)) return mdt.Validate;
            // The remark is checked only when the time check passes, so a remark error is reported
            // only for an item whose time is accepted.
            if (!mdt.CheckRemark(itm)) return mdt.Validate;
            return new ResultItem() { Status = 1 };
        }

        public ResultItem TryApprove(OtReq2Item itm)
        {
            Status sta = new Status(CredentialToken, TimeSheetToken);

            // The status check runs first, so an item that fails it never reaches the pay-period
            // check.
            if (!sta.TryApprove(itm)) return sta.Validate;
            return ValidatePayPeriodCycle("Approve", itm);
        }

        public ResultItem TryReject(OtReq2Item itm)
        {
            return ValidatePayPeriodCycle("Reject", itm);
        }

        public ResultItem ValidateAdd(OtReq2Item itm)
        {
            return ValidatePayPeriodCycle("Save", itm);
        }
        public ResultItem ValidateApply(OtReq2Item itm)
        {
            Approvers app = new Approvers(CredentialToken, TimeSheetToken);
            if (!app.Check(itm)) return app.Validate;
            // Apply passes the same "Save" action as ValidateAdd, so both follow the same
            // pay-period rules; Apply adds the approvers check in front.
            return ValidatePayPeriodCycle("Save", itm);
        }

        public ResultItem ValidateDelete(OtReq2Item itm)
        {
            return ValidatePayPeriodCycle("Withdraw", itm);
        }

        public ResultItem ValidatePayPeriodCycle(string action, OtReq2Item itm)
        { 
            TimeSheetValidate tsv = new TimeSheetValidate(CredentialToken, TimeSheetToken);
            if (!tsv.CheckPayPeriodCycle(action, itm)) return tsv.Validate;
            return new ResultItem() { Status = 1 };
        }
    }
}

/*
 * Blocks an action on an overtime request once the matching timesheet has reached payroll. It
 * loads timesheet rows for the request's date and employee through TimeSheetManager, and fails
 * when a row for the same shift carries a pay period or pay cycle.
 */
#region Explorer.Explorer

using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers.Validate
{
    public class TimeSheetValidate : BaseValidate
    {
        public TimeSheetValidate(CredentialToken credentialToken, TimeSheetToken timesheetToken)
            : base(credentialToken, timesheetToken)
        { }

        public bool CheckPayPeriodCycle(string action, OtReq2Item itm)
        {
            var param = new TimeSheetParam
            {
                Query =
                {
                    Date = itm.OtReq.Date,
                    EmpNo = itm.OtReq.EmpNo
                }
            };

            // Only rows whose trimmed SHIFT equals the request's trimmed shift code count; with no
            // such row the check passes.
            foreach (DataRow item in new TimeSheetManager(CredentialToken, TimeSheetToken).Get(param).Rows)
            {
                if (item["SHIFT"].ToTrim() == itm.OtReq.ShiftCode.ToTrim())
                {
                    // Either field alone being non-empty is enough; the message lower-cases
                    // action, so "Edit" reads "Not allowed to edit".
                    if (!string.IsNullOrEmpty(item["PAY_PERIOD"].ToTrim()) || !string.IsNullOrEmpty(item["PAY_CYCLE"].ToTrim()))
                    {
                        Validate.Status = -1;
                        Validate.Message = "Not allowed to " + action.ToLower() + ". TimeSheet records has been transferred to Payroll.";
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
#endregion

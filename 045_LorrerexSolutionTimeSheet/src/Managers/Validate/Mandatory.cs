/*
 * Checks an overtime request's required inputs, returning false at the first failure after writing
 * Status -1 and a message into the shared Validate result. CheckTime checks either clock times or
 * an hours figure, depending on the OtReqHour token; CheckRemark requires remarks by role.
 */
#region Explorer.Explorer

using System;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using static Lorrerex.Shared.Resource;

namespace Lorrerex.Solution.TimeSheet.Managers.Validate
{
    public class Mandatory : BaseValidate
    {
        public Mandatory(CredentialToken credentialToken, TimeSheetToken timesheetToken)
            : base(credentialToken, timesheetToken)
        { }

        public bool CheckTime(OtReq2Item itm)
        {
            if (string.IsNullOrEmpty(TimeSheetToken.OtReqHour))
            {
                if (!itm.OtReq.TimeIn.HasValue)
                {
                    Validate.Status = -1;
                    Validate.Message = string.Format(Messages.Alert.RequireInput, "Work Hrs (Time In)");
                    return false;
                }

                if (!itm.OtReq.TimeOut.HasValue)
                {
                    Validate.Status = -1;
                    Validate.Message = string.Format(Messages.Alert.RequireInput, "Work Hrs (Time Out)");
                    return false;
                }

                // Without both shift times the range check is skipped, and the request passes once
                // its own two times exist.
                if (itm.Shift.TimeIn.HasValue && itm.Shift.TimeOut.HasValue)
                {
                    var timeIn = itm.OtReq.TimeIn.Value;
                    var timeOut = itm.OtReq.TimeOut.Value;

                    var shiftIn = itm.Shift.TimeIn.Value;
                    // A shift that starts after it ends crosses midnight, so its end moves one day
                    // later; a 22:00–06:00 shift ends at 06:00 the next day.
                    var shiftOut =
                        (itm.Shift.TimeIn > itm.Shift.TimeOut) ?
                        itm.Shift.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) :
                        itm.Shift.TimeOut.Value;

                    // A request crossing midnight is placed on one side of it: if Day2Breakline is
                    // later than the shift start, the start moves back a day; otherwise the end
                    // moves forward a day.
                    if (itm.OtReq.TimeIn > itm.OtReq.TimeOut)
                    {
                        if (itm.Shift.Day2Breakline > itm.Shift.TimeIn)
                        {
                            timeIn = timeIn.Add(new TimeSpan(-1, 0, 0, 0));
                        }
                        else
                        {
                            timeOut = timeOut.Add(new TimeSpan(1, 0, 0, 0));
                        }
                    }

                    // The request must cover the shift, starting no later and ending no earlier;
                    // 21:00–07:00, with its end moved a day, covers 22:00–06:00.
                    if (timeIn > shiftIn || timeOut < shiftOut)
                    {
                        Validate.Status = -1;
                        Validate.Message = "Invalid timing.";
                        return false;
                    }
                }
            }
            else
            {
                // Fails only when both hour figures are zero; either one being non-zero passes.
                if (itm.OtReq.ReqHrs == 0 && itm.OtReq.ReqTiHrs == 0)
                {
                    Validate.Status = -1;
                    Validate.Message = "Invalid hours.";
                    return false;
                }
            }

            return true;
        }

        public bool CheckRemark(OtReq2Item itm)
        {
            if (TimeSheetToken.OtReqNeedRemark == "1")
            {
                if (CredentialToken.Role == "emp" || CredentialToken.Role == "entry")
                {
                    if (string.IsNullOrEmpty(itm.OtReq.Remark))
                    {
                        Validate.Status = -1;
                        Validate.Message = string.Format(Messages.Alert.RequireInput, "Remark");
                        return false;
                    }
                }
            }

            // The supervisor remark is checked apart from the first rule, and only for the sup
            // role.
            if (TimeSheetToken.OtReqNeedSupRemark == "1" && CredentialToken.Role == "sup" && string.IsNullOrEmpty(itm.OtReq.SupRemark))
            {
                Validate.Status = -1;
                Validate.Message = string.Format(Messages.Alert.RequireInput, "Supervisor Remark");
                return false;
            }

            return true;
        }
    }
}
#endregion

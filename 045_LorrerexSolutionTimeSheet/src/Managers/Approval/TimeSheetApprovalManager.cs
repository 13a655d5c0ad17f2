/*
 * Handles submit, approve and reject for a timesheet through TimeSheetRouteManager. Submission
 * puts the employee number in Key1, the timesheet date in Key2 and the item's approver list on the
 * route item; TimeSheetRouteManager.GetValue adds the keys as KEY1 and KEY2 entries. The
 * submit-type rules match the overtime flow: rebuild on "v", insert and draft on "v" or "",
 * otherwise redraft only for the pending user. No push notifications are sent. Approval lets the
 * pending user act, and also an hr-credentialed caller acting in the hr role, then copies the
 * resulting status and stage onto the item.
 */
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers.Approval
{
    public class TimeSheetApprovalManager : Handlers.BaseHandler
    {
        public TimeSheetApprovalManager(CredentialToken credentialToken) : base(credentialToken) { }

        public ResultItem Submit(string role, TimeSheetItem itm)
        {
            return Submission(role, itm);
        }
        private ResultItem Submission(string role, TimeSheetItem itm)
        {
            RouteItem routeItem = new RouteItem()
            {
                Role = role,
                TransId = itm.TimeSheet.Id,
                EmpNo = itm.TimeSheet.EmpNo,
                Key1 = itm.TimeSheet.EmpNo,
                Key2 = itm.TimeSheet.Date.ToDateTime().ToString("yyyyMMdd"),
                Approvers = itm.Approvers,
            };

            // This route item sets no FlowType, unlike the overtime flow.
            TimeSheetRouteManager rm = new TimeSheetRouteManager(CredentialToken, TimeSheetToken, routeItem);
            ResultItem result = new ResultItem();
            // Submit type "v" clears, rebuilds and sets the pending level before the insert below
            // runs.
            if (itm.Status.SubmitType == "v")
            {
                rm.DeleteApprovers(itm.TimeSheet.Id.Value);
                rm.InitMasterApprovers();
                rm.SetPendingLevel();
            }

            // A null SubmitType matches neither literal and falls through to the redraft-only
            // branch.
            if (itm.Status.SubmitType == @"" || itm.Status.SubmitType == "v")
            {
                rm.RouteItem.TransId = itm.TimeSheet.Id;
                rm.InsertApprovers();
                rm.Draft();
                itm.Approver = rm.PendingApprover;
                StatusItem statusItem = new StatusItem()
                {
                    SubmitType = itm.Status.SubmitType,
                    Status = rm.GetStatus(),
                    Stage = rm.GetStage(),
                };

                itm.Status = statusItem;
            }
            else
            {
                if (rm.IsPendingByUser())
                {
                    rm.RouteItem.TransId = itm.TimeSheet.Id;
                    rm.Draft();
                }
                else
                {
                    result.Message = "Not allowed to perform this action.";
                    result.Status = -1;
                    return result;
                }
            }

            result.Status = 1;
            return result;
        }

        public ResultItem Approve(string role, TimeSheetItem itm)
        {
            return Approval(role, itm, "Approve");
        }
        public ResultItem Reject(string role, TimeSheetItem itm)
        {
            return Approval(role, itm, "Reject");

        }
        private ResultItem Approval(string role, TimeSheetItem itm, string action)
        {
            ResultItem result = new ResultItem();
            // This route item has no Key1 or Key2, so GetValue adds no key entries during
            // approval.
            RouteItem routeItem = new RouteItem()
            {
                Role = role,
                TransId = itm.TimeSheet.Id,
                EmpNo = itm.TimeSheet.EmpNo,
            };

            TimeSheetRouteManager rm = new TimeSheetRouteManager(CredentialToken, TimeSheetToken, routeItem);
            // IsPendingByUser is evaluated first. The bypass needs both the role argument and the
            // credential role to equal "hr".
            if (rm.IsPendingByUser() || (role == "hr" && CredentialToken.Role == "hr"))
            {
                switch (action)
                {
                    case "Approve":
                        {
                            rm.Approve();
                            // For the hr role, AdhocApprove("hr") runs after the normal approve
                            // step.
                            if (role == "hr")
                            {
                                rm.AdhocApprove("hr");
                            }
                            break;
                        }
                    case "Reject":
                        {
                            rm.Reject();
                            if (role == "hr")
                            {
                                rm.AdhocReject("hr");
                            }
                            break;
                        }
                }
                // SubmitType is copied from the incoming item, so itm.Status must be non-null.
                // Status and Stage are read after the action has been applied.
                StatusItem statusItem = new StatusItem()
                {
                    SubmitType = itm.Status.SubmitType,
                    Status = rm.GetStatus(),
                    Stage = rm.GetStage(),
                };

                itm.Status = statusItem;
            }
            else
            {
                result.Message = "Not allowed to perform this action.";
                result.Status = -1;
                return result;
            }

            result.Status = 1;
            return result;
        }

    }
}

/*
 * Runs approve, reject, submit and resubmit for overtime requests. Each builds an "otreq" route
 * item from the request's first entity and hands the steps to a RouteManager. Approval checks that
 * the caller is the pending approver, applies the action plus an extra ad hoc step for the hr
 * role, then reads the route status to pick the approver stored on the item and the push message
 * sent. Submission either rebuilds and inserts the approver list or only redrafts, depending on
 * the submit type. Results carry Status 1, or -1 with a message when the caller may not act.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Interface;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers.Approval
{
    [Handler("OtReqApprovalManager")]
    public class OtReqApprovalManager : Handlers.BaseHandler, IOtReqApprovalManager
    {
        public OtReqApprovalManager(CredentialToken credentialToken) : base(credentialToken) { }

        public ResultItem Approve(string role, OtReq2Item itm)
        {
            return Approval(role, itm, "Approve");
        }
        public ResultItem Reject(string role, OtReq2Item itm)
        {
            return Approval(role, itm, "Reject");

        }
        /// <summary>
        /// Only the literals "Approve" and "Reject" trigger a route step; the public methods pass
        /// exactly one of these.
        /// </summary>
        private ResultItem Approval(string role, OtReq2Item itm, string action)
        {
            ResultItem result = new ResultItem();
            RouteItem routeItem = new RouteItem()
            {
                Role = role,
                TransId = itm.OtReq.Id,
                EmpNo = itm.OtReq.EmpNo,
                FlowType = "otreq",
            };

            RouteManager rm = new RouteManager(CredentialToken, TimeSheetToken, routeItem);
            // Only the pending approver may act here; unlike the timesheet flow, the hr role gets
            // no bypass.
            if (rm.IsPendingByUser())
            {
                switch (action)
                {
                    case "Approve":
                        {
                            rm.Approve();
                            // An hr caller gets the normal approve step first, followed by
                            // AdhocApprove under "hr".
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
                //Check if reach the last level.
                StatusItem statusItem = new StatusItem();
                // Status is read after the action. "A" after an approval or "R" after a rejection
                // counts as the final outcome; "P" after an approval means another level is still
                // waiting.
                statusItem.Status = rm.GetStatus();
                if ((action == "Approve" && statusItem.Status == "A") || (action == "Reject" && statusItem.Status == "R"))
                {
                    // This checks the credential's role, not the role argument. So a caller who
                    // passes "hr" without an hr credential is recorded as rm.CurrentApprover
                    // instead of an ad hoc hr approver.
                    if (CredentialToken.Role == "hr")
                    {
                        // Builds an approver record for the signed-in user, flagged as ad hoc and
                        // stamped with the current local date and time.
                        Approver approver = new Approver()
                        {
                            EmpNo = CredentialToken.UserId,
                            Role = role,
                            Status = statusItem.Status,
                            IsAdhocApprover = true,
                            Date = DateTime.Now.ToDateTimeNull(),
                            Time = DateTime.Now.ToTimeNull(),
                        };
                        itm.Approver = approver;
                        itm.Approver.IsAdhocApprover = true;
                    }
                    else
                    {
                        itm.Approver = rm.CurrentApprover;
                    }

                    // The push message name follows the action: ApproveOtReq or RejectOtReq.
                    switch (action)
                    {
                        case "Approve":
                            {
                                //Push Notification
                                Push(itm, "ApproveOtReq");
                                break;
                            }
                        case "Reject":
                            {
                                //Push Notification
                                Push(itm, "RejectOtReq");
                                break;
                            }
                    }
                }
                else
                {
                    // Only an approval that leaves status "P" fills Stage and notifies the next
                    // approver. Any other outcome records the status without a push, and Stage is
                    // left unset.
                    if (action == "Approve" && statusItem.Status == "P")
                    {
                        statusItem.Stage = rm.GetStage();
                        itm.Approver = rm.GetNextApprover();
                        //Push Notification
                        Push(itm, "PendingOtReq");
                    }
                }
                // Replaces the item's status on every permitted path, including actions that send
                // no notification.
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

        public ResultItem Submit(string role, OtReq2Item itm)
        {
            return Submission(role, itm, false);
        }

        /// <summary>
        /// Takes the same path as Submit; the submit type on itm.Status decides the result.
        /// </summary>
        public ResultItem ReSubmit(string role, OtReq2Item itm)
        {
            return Submission(role, itm, false);
        }

        public ResultItem Submission(string role, OtReq2Item itm, bool isCancel)
        {
            RouteItem routeItem = new RouteItem()
            {
                Role = role,
                TransId = itm.OtReq.Id,
                EmpNo = itm.OtReq.EmpNo,
                FlowType = "otreq",
            };
            // When an approval group is configured, the group code comes from the employee field
            // that Shared.Resource.EmpCodes maps that group name to, so itm.Employee must be set.
            if (!string.IsNullOrEmpty(TimeSheetToken.ApprovalGroup))
            {
                routeItem.GroupCode = itm.Employee.EmpField[Shared.Resource.EmpCodes[TimeSheetToken.ApprovalGroup]];
            }

            RouteManager rm = new RouteManager(CredentialToken, TimeSheetToken, routeItem);
            ResultItem result = new ResultItem();
            // Submit type "v" deletes this request's stored approvers, rebuilds the master list
            // and sets the pending level, in that order, before the insert below.
            if (itm.Status.SubmitType == "v")
            {
                rm.DeleteApprovers(itm.OtReq.Id.Value);
                rm.InitMasterApprovers();
                rm.SetPendingLevel();
            }

            // For "v" or "", the code inserts approvers, drafts, stores the pending approver,
            // recaptures stage and status, and sends SubmitOtReq. Any other value, null included,
            // only redrafts, and only for the pending user.
            if (itm.Status.SubmitType == @"v" || itm.Status.SubmitType == "")
            {
                rm.RouteItem.TransId = itm.OtReq.Id;
                rm.InsertApprovers();
                rm.Draft();
                itm.Approver = rm.PendingApprover;
                StatusItem statusItem = new StatusItem()
                {
                    SubmitType = itm.Status.SubmitType,
                    Stage = rm.GetStage(),
                    Status = rm.GetStatus(),
                };

                itm.Status = statusItem;
                this.Push(itm, "SubmitOtReq");
            }
            else
            {
                if (rm.IsPendingByUser())
                {
                    rm.RouteItem.TransId = itm.OtReq.Id;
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

    }
}

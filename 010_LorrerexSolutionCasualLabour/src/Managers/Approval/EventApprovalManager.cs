/*
 * Drives an event through the CL_APPROVAL route by building a RouteItem for the event id and cost
 * centre with flow type event. Submit, ReSubmit and Cancel all go through Submission, which either
 * rebuilds the approver chain or only redrafts. Approve and Reject go through Approval, which acts
 * only when the current user is a pending approver. Both paths write the resulting approver and a
 * new StatusItem back onto the EventItem and return status 1, or -1 with a message when refused.
 */
using System;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Managers.Approval
{
    public class EventApprovalManager : Handlers.BaseHandler
    {
        public EventApprovalManager(CredentialToken credentialToken) : base(credentialToken)
        {

        }

        public EventApprovalManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken) : base(credentialToken, casualLabourToken)
        {

        }

        /// <summary>
        /// All three entry points behave the same way. What actually happens depends on
        /// itm.Status.SubmitType, not on which method was called.
        /// </summary>
        public ResultItem Submit(string role, EventItem itm)
        {
            return this.Submission(role, itm);
        }

        public ResultItem ReSubmit(string role, EventItem itm)
        {
            return this.Submission(role, itm);
        }

        public ResultItem Cancel(string role, EventItem itm)
        {
            return this.Submission(role, itm);
        }

        /// <summary>
        /// Requires itm.Event and itm.Status to be set, since both are read before any check.
        /// </summary>
        public ResultItem Submission(string role, EventItem itm)
        {
            RouteItem routeItem = new RouteItem
            {
                Role = role,
                TransId = itm.Event.Id,
                GroupCode = itm.Event.CostCentreCode,
                FlowType = "event"
            };


            RouteManager rtm = new RouteManager(CredentialToken, CasualLabourToken, routeItem);

            ResultItem result = new ResultItem();

            // SubmitType v rebuilds the chain from scratch: old event approvers are deleted when
            // the event has an id, master approvers are reloaded, and the pending level is reset
            // before the steps below insert them.
            if (itm.Status.SubmitType == "v")
            {
                if (itm.Event.Id != null)
                    rtm.DeleteApprovers(itm.Event.Id.Value, "event");
                rtm.InitMasterApprovers();
                rtm.SetPendingLevel();
            }
            // For SubmitType v or an empty string, approvers are inserted and drafted, and
            // itm.Status is replaced. The new status keeps SubmitType and takes stage and status
            // from the route manager.
            if (itm.Status.SubmitType == "" || itm.Status.SubmitType == "v")
            {
                rtm.RouteItem.TransId = itm.Event.Id;
                rtm.InsertApprovers();
                rtm.Draft();
                itm.Approver = rtm.PendingApprover;
                StatusItem statusItem = new StatusItem
                {
                    SubmitType = itm.Status.SubmitType,
                    Stage = rtm.GetStage(),
                    Status = rtm.GetStatus(),
                };

                itm.Status = statusItem;

            }
            else if (rtm.IsPendingByUser())
            {
                // Any other SubmitType only redrafts, and only when the user is currently pending.
                // The status and approver on the item are left unchanged.
                rtm.RouteItem.TransId = itm.Event.Id;
                rtm.Draft();
            }
            else
            {
                // The item is left unchanged on refusal, and the caller must check for Status -1.
                result.Message = "Not allowed to perform this action.";
                result.Status = -1;
                return result;
            }

            result.Status = 1;
            return result;
        }

        public ResultItem Approve(string role, EventItem itm)
        {
            return this.Approval(role, itm, "Approve");
        }

        public ResultItem Reject(string role, EventItem itm)
        {
            return this.Approval(role, itm, "Reject");
        }


        /// <summary>
        /// The action string is only ever Approve or Reject from the two public methods, so the
        /// switch needs no default case.
        /// </summary>
        private ResultItem Approval(string role, EventItem itm, string action)
        {
            ResultItem result = new ResultItem();

            RouteItem routeItem = new RouteItem
            {
                Role = role,
                TransId = itm.Event.Id,
                GroupCode = itm.Event.CostCentreCode,
                FlowType = "event"
            };

            RouteManager rtm = new RouteManager(CredentialToken, CasualLabourToken, routeItem);
            if (rtm.IsPendingByUser())
            {
                switch (action)
                {
                    case "Approve":
                        rtm.Approve();
                        // An hr caller also gets the ad hoc hr step after the normal approve or
                        // reject.
                        if (role == "hr")
                            rtm.AdhocApprove("hr");
                        break;
                    case "Reject":
                        rtm.Reject();
                        if (role == "hr")
                            rtm.AdhocReject("hr");
                        break;
                }


                StatusItem statusItem = new StatusItem
                {
                    Status = rtm.GetStatus()
                };
                // A fresh StatusItem holds only the status unless one of these branches fills it
                // further. Still pending (P) after approval fills stage and next approver.
                // Approved (A) on an event of type C also sets SubmitType to C and fills stage and
                // next approver.
                if (action == "Approve" && statusItem.Status == "P")
                {
                    statusItem.Stage = rtm.GetStage();
                    itm.Approver = rtm.GetNextApprover();
                }
                else if (action == "Approve" && statusItem.Status == "A" && itm.Event.Type == "C")
                {
                    statusItem.SubmitType = itm.Event.Type;
                    statusItem.Stage = rtm.GetStage();
                    itm.Approver = rtm.GetNextApprover();
                }
                // Reject and other outcomes still replace itm.Status, so its previous SubmitType
                // and Stage are dropped.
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

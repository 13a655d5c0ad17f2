/*
 * Runs the casual labour approval route for one record. Each call builds a new RouteManager from
 * the caller's role, the record Id and its cost centre code, with the flow type "casualLabour".
 * Submission either rebuilds the approver list or lets the current pending approver draft again.
 * Approval lets only the pending approver approve or reject. Both write the resulting stage,
 * status and approver back onto the item passed in, and return a ResultItem: Status 1 on success,
 * or -1 with a message.
 */
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Managers.Approval
{
    public class CasualLabourApprovalManager : BaseHandler
    {
        //constructure
        public CasualLabourApprovalManager(CredentialToken credentialToken) : base(credentialToken) { }
        public CasualLabourApprovalManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken) : base(credentialToken, casualLabourToken) { }

        /// <summary>
        /// Save, Submit, ReSubmit and Cancel all run the same Submission path, so what happens
        /// depends on itm.Status.SubmitType and not on which method is called.
        /// </summary>
        public ResultItem Save(string role, CasualLabourItem itm)
        {
            return Submission(role, itm);
        }

        public ResultItem Submit(string role, CasualLabourItem itm)
        {
            return Submission(role, itm);
        }

        public ResultItem ReSubmit(string role, CasualLabourItem itm)
        {
            return Submission(role, itm);
        }

        public ResultItem Cancel(string role, CasualLabourItem itm)
        {
            return Submission(role, itm);
        }

        public ResultItem Submission(string role, CasualLabourItem itm)
        {
            //for cl
            RouteItem routeItem = new RouteItem { Role = role, TransId = itm.CasualLabour.Id, GroupCode = itm.CasualLabour.CostCentreCode };
            routeItem.FlowType = "casualLabour";
            RouteManager clRouteManger = new RouteManager(CredentialToken, CasualLabourToken, routeItem);

            ResultItem ret = new ResultItem();

            // An empty or "v" SubmitType rebuilds the route from scratch: approver rows for an
            // existing Id are deleted first so the insert below does not add to them, then the
            // master list is loaded and its pending level set.
            if (itm.Status.SubmitType == "" || itm.Status.SubmitType == "v")
            {
                //delete 
                if (itm.CasualLabour.Id.HasValue) clRouteManger.DeleteApprovers((int)itm.CasualLabour.Id, "casualLabour");

                //load approver
                clRouteManger.InitMasterApprovers();
                clRouteManger.SetPendingLevel();
            }

            if (itm.Status.SubmitType == "" || itm.Status.SubmitType == "v")
            {
                clRouteManger.RouteItem.TransId = itm.CasualLabour.Id;
                // The insert writes the list prepared by InitMasterApprovers and SetPendingLevel
                // above, so those calls must run first; Draft then runs on that route.
                clRouteManger.InsertApprovers(null);
                clRouteManger.Draft();
                itm.Approver = clRouteManger.PendingApprover;
                // The item's status is replaced, not merged: only SubmitType is kept, and Stage
                // and Status come from the route just built.
                StatusItem status = new StatusItem
                {
                    SubmitType = itm.Status.SubmitType,
                    Stage = clRouteManger.GetStage(),
                    Status = clRouteManger.GetStatus()
                };
                itm.Status = status;
            }
            else if (clRouteManger.IsPendingByUser())
            {
                clRouteManger.RouteItem.TransId = itm.CasualLabour.Id;
                clRouteManger.Draft();
            }
            else
            {
                // Any other SubmitType from a user who is not the pending approver leaves the
                // route unchanged and returns -1.
                ret.Message = "Not allowed to perform this action."; ret.Status = -1;
                return ret;
            }

            ret.Status = 1;
            return ret;
        }

        public ResultItem Approve(string role, CasualLabourItem itm)
        {
            return Approval(role, itm, "Approve");
        }

        public ResultItem Reject(string role, CasualLabourItem itm)
        {
            return Approval(role, itm, "Reject");
        }

        /// <summary>
        /// An action other than "Approve" or "Reject" runs neither route step, but itm.Status is
        /// still replaced for a pending approver.
        /// </summary>
        private ResultItem Approval(string role, CasualLabourItem itm, string action)
        {
            ResultItem ret = new ResultItem();

            //for cl
            RouteItem routeItem = new RouteItem { Role = role, TransId = itm.CasualLabour.Id, GroupCode = itm.CasualLabour.CostCentreCode };
            routeItem.FlowType = "casualLabour";
            RouteManager clRouteManger = new RouteManager(CredentialToken, CasualLabourToken, routeItem);

            // Only the current pending approver may act; anyone else gets -1 and the item is left
            // unchanged.
            if (clRouteManger.IsPendingByUser())
            {
                switch (action)
                {
                    case "Approve": clRouteManger.Approve(); break; //[role mgr or sr mgr]
                    case "Reject": clRouteManger.Reject(); break;  //[role mgr or sr mgr]
                }
                // For the hr role, the ad hoc approve or reject runs after the ordinary step, on
                // the same route manager.
                if (role == "hr")
                {
                    if (action == "Approve") clRouteManger.AdhocApprove(role);
                    if (action == "Reject") clRouteManger.AdhocReject(role);
                }
                // On reject, the item's Approver stays as it was, and the new StatusItem holds
                // only Status, not Stage.
                StatusItem status = new StatusItem
                {
                    Status = clRouteManger.GetStatus()
                };

                // A resulting status of "A" records the approver who just acted; "P" records the
                // new stage and the next approver in line.
                if (action == "Approve" && status.Status == "A")
                {
                    itm.Approver = clRouteManger.CurrentApprover;
                }
                else if (action == "Approve" && status.Status == "P")
                {
                    status.Stage = clRouteManger.GetStage();
                    itm.Approver = clRouteManger.GetNextApprover();
                }
                itm.Status = status;
            }
            else
            {
                ret.Message = "Not allowed to perform this action."; ret.Status = -1;
                return ret;
            }

            ret.Status = 1;
            return ret;
        }
    }
}

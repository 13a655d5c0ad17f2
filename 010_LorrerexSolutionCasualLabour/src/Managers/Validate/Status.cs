/*
 * Decides whether a casual labour or event action may go ahead, from the record's status code, its
 * stage and the caller's role. Each Try method sets a flag in a switch over the status code. On
 * refusal it sets Validate.Status to -1 with a message and returns false. Casual labour and event
 * records have separate overloads with similar rules. Rejecting an event can also be blocked by
 * existing requisitions, depending on a token setting.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Managers.Validate
{
    public class Status : BaseValidate
    {
        public Status(CredentialToken credentialToken) : base(credentialToken)
        {

        }

        //for casualLabour

        public bool TryDraft(CasualLabourItem itm)
        {
            //allow admin & hr
            if (CredentialToken.IsAdmin || CredentialToken.Role == "hr") return true;

            // Admins and the hr role have already returned true above, so this status check
            // applies only to other users, who may draft only a record whose status is empty.
            bool ok = false;
            switch (itm.CasualLabour.Status)
            {
                case "": ok = true; break;   //draft
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectBlank;
                return false;
            }
            return true;
        }

        public bool TrySubmit(CasualLabourItem itm)
        {
            // Submitting needs an empty status, and unlike TryDraft no role skips this.
            bool ok = false;
            switch (itm.CasualLabour.Status)
            {
                case "": ok = true; break;   //draft
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectBlank;
                return false;
            }
            return true;
        }

        public bool TryReSubmit(CasualLabourItem itm)
        {
            bool ok = false;
            switch (itm.CasualLabour.Status)
            {
                case "P":
                    // A pending record may be resubmitted only at stage 1; this reads the labour
                    // record's own stage.
                    if (itm.CasualLabour.Stage == 1) ok = true; //pending hr
                    break;
                // A rejected record can be resubmitted at any stage.
                case "R": ok = true; break;   //reject
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectPendingReject;
                return false;
            }
            return true;
        }

        public bool TryWithdraw(CasualLabourItem itm)
        {
            bool ok = false;
            switch (itm.CasualLabour.Status)
            {
                case "P":
                    // Withdrawal is allowed only while the record is pending at stage 0; at stage
                    // 1 it can be resubmitted but not withdrawn.
                    if (itm.CasualLabour.Stage == 0) ok = true; //pending ccm
                    break;
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectPending;
                return false;
            }
            return true;
        }

        public bool TryApprove(CasualLabourItem itm)
        {
            bool ok = false;
            switch (itm.CasualLabour.Status)
            {
                // Any pending record passes whatever its stage or the caller's role; this check
                // does not look at who the pending approver is.
                case "P": ok = true; break;  //pending
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectPending;
                return false;
            }
            return true;
        }

        //for event

        public bool TryDraft(EventItem itm)
        {
            bool ok = false;
            // Unlike the casual labour overload, an event can be drafted again after rejection.
            // TryReDraft accepts exactly the same codes.
            switch (itm.Event.Status)
            {
                case "": ok = true; break;   //draft
                case "R": ok = true; break;   //reject
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectBlank;
                return false;
            }
            return true;
        }

        public bool TryReDraft(EventItem itm)
        {
            bool ok = false;
            switch (itm.Event.Status)
            {
                case "": ok = true; break;   //draft
                case "R": ok = true; break;   //reject
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectBlank;
                return false;
            }
            return true;
        }

        public bool TrySubmit(EventItem itm)
        {
            bool ok = false;
            switch (itm.Event.Status)
            {
                case "": ok = true; break;   //draft
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectBlank;
                return false;
            }
            return true;
        }

        public bool TryReSubmit(EventItem itm)
        {
            bool ok = false;
            switch (itm.Event.Status)
            {
                case "P":
                    // Same stage rule as the casual labour resubmit, but a refusal reports
                    // SelectBlank instead of SelectPendingReject.
                    if (itm.Event.Stage == 1) ok = true; //pending hr
                    break;
                case "R": ok = true; break;   //reject
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectBlank;
                return false;
            }
            return true;
        }

        public bool TryWithdraw(EventItem itm)
        {
            bool ok = false;
            switch (itm.Event.Status)
            {
                case "P":
                    // Event withdrawal follows the casual labour rule: pending at stage 0 only.
                    if (itm.Event.Stage == 0) ok = true; //pending ccm
                    break;
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectPending;
                return false;
            }
            return true;
        }

        public bool TryApprove(EventItem itm)
        {
            bool ok = false;
            switch (itm.Event.Status)
            {
                // The hr role may also approve an event that is still a draft or already approved;
                // other roles need a pending status.
                case "": if (CredentialToken.Role == "hr") ok = true; break; //draft [admin approve]
                case "A": if (CredentialToken.Role == "hr") ok = true; break;   //approve [admin approve]
                case "P": ok = true; break;  //pending
            }
            if (!ok)
            {
                Validate.Status = -1; Validate.Message = Lorrerex.Shared.Resource.Messages.Alert.SelectPending;
                return false;
            }
            return true;
        }

        public bool TryReject(EventItem itm)
        {
            bool ok = false;
            // Same status rules as TryApprove, but the flag set here can still be overturned by
            // the requisition check below.
            switch (itm.Event.Status)
            {
                case "": if (CredentialToken.Role == "hr") ok = true; break; //draft [admin approve]
                case "A": if (CredentialToken.Role == "hr") ok = true; break;   //approve [admin approve]
                case "P": ok = true; break;  //pending
            }

            //check requisitions
            if (CasualLabourToken.RejectEventReq == "1")
            {
                // This lookup runs only when the token's RejectEventReq is "1". Then any
                // requisition under the event refuses the reject, even for hr on a status that
                // passed above; any other value skips the lookup.
                RequisitionHandler rHandler = new RequisitionHandler(CredentialToken);
                RequisitionParam param = new RequisitionParam
                {
                    Field = RequisitionParam.Fields.Basic,
                    Query =
                    {
                        EventId = itm.Event.Id
                    }
                };
                IEnumerable<RequisitionEntity> requisitions = rHandler.GetEntities(param);
                if (requisitions.Any()) ok = false;
            }

            if (!ok)
            {
                // Unlike the other checks, the refusal message here is a fixed string and not a
                // resource message.
                Validate.Status = -1; Validate.Message = "Not allowed to reject current record.";
                return false;
            }
            return true;
        }
    }
}

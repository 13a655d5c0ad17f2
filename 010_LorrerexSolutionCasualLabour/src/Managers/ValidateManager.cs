/*
 * Validates casual labour, event and requisition items for callers. Each method builds a new
 * validator from the caller's credential token and runs its checks in a fixed order. It returns
 * the validator's Validate result at the first failure, and otherwise returns a new ResultItem
 * with Status 1. Because every call creates its own validator, no result state carries over
 * between calls.
 */
using Lorrerex.Misc.Attributes;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Interfaces;
using Lorrerex.Solution.CasualLabour.Managers.Validate;

namespace Lorrerex.Solution.CasualLabour.Managers
{
    [Handler("ValidateManager")]
    public class ValidateManager : BaseHandler, IValidateManager
    {
        #region CONSTRUCTOR

        public ValidateManager(CredentialToken credentialToken) : base(credentialToken) { }
        /// <summary>
        /// This overload also passes a CasualLabourToken to BaseHandler, but the validators created
        /// below receive only CredentialToken.
        /// </summary>
        public ValidateManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken) : base(credentialToken, casualLabourToken) { }

        #endregion

        #region PUBLIC METHODS

        public ResultItem Mandatory(CasualLabourItem itm)
        {
            Mandatory validate = new Mandatory(this.CredentialToken);
            // The time rules run before the remark rule, so a time error is reported ahead of a
            // missing adjustment remark.
            if (!validate.CheckTime(itm)) return validate.Validate;
            if (!validate.CheckRemark2(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem ValidateSave(CasualLabourItem itm)
        {
            Rate validate = new Rate(this.CredentialToken);
            // Saving checks only that rate details exist for the item's employee.
            if (!validate.Check(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem ValidateAdd(CasualLabourItem itm)
        {
            Mandatory validate = new Mandatory(this.CredentialToken);

            return new ResultItem { Status = 1 };
        }

        public ResultItem ValidateApply(CasualLabourItem itm)
        {
            Approvers validate = new Approvers(this.CredentialToken);
            // This order is required: CheckSupSubmit loops over Approvers without a null test, so
            // Check must first reject a null or empty list.
            if (!validate.Check(itm)) return validate.Validate;
            if (!validate.CheckSupSubmit(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        // submit
        public ResultItem TryDraft(CasualLabourItem itm)
        {
            // Delegates the draft check to Status and passes its Validate result through on
            // failure; the submit, resubmit, withdraw and approve methods below follow the same
            // pattern.
            Status validate = new Status(this.CredentialToken);
            if (!validate.TryDraft(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TrySubmit(CasualLabourItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TrySubmit(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TryReSubmit(CasualLabourItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TryReSubmit(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TryWithdraw(CasualLabourItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TryWithdraw(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TryApprove(CasualLabourItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TryApprove(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem Mandatory(EventItem itm)
        {
            Mandatory validate = new Mandatory(this.CredentialToken);
            // Cost centre and event code are the only fields required for an event.
            if (!validate.CheckEvent(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem ValidateAdd(EventItem itm)
        {
            Mandatory validate = new Mandatory(this.CredentialToken);

            return new ResultItem { Status = 1 };
        }

        public ResultItem ValidateApply(EventItem itm)
        {
            Approvers validate = new Approvers(this.CredentialToken);
            // Events need only a non-empty approver list; unlike casual labour, no submit-level
            // check runs.
            if (!validate.Check(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        // submit
        public ResultItem TryDraft(EventItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TryDraft(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TryReDraft(EventItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            // Events also have redraft and reject checks that the casual labour methods here do
            // not expose.
            if (!validate.TryReDraft(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TrySubmit(EventItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TrySubmit(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TryReSubmit(EventItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TryReSubmit(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TryWithdraw(EventItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TryWithdraw(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TryApprove(EventItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TryApprove(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        public ResultItem TryReject(EventItem itm)
        {
            Status validate = new Status(this.CredentialToken);
            if (!validate.TryReject(itm)) return validate.Validate;

            return new ResultItem { Status = 1 };
        }

        /// <summary>
        /// Being virtual, this method can be replaced by a subclass. It runs the Requisition checks
        /// for rate, pax, cross timing and maximum hours in that order, and the first failure stops
        /// the rest.
        /// </summary>
        public virtual ResultItem ValidateAdd(RequisitionItem itm)
        {
            Requisition validate = new Requisition(this.CredentialToken);
            if (!validate.CheckRate(itm)) return validate.Validate;
            if (!validate.CheckPax(itm)) return validate.Validate;
            if (!validate.CheckCrossTiming(itm)) return validate.Validate;
            if (!validate.CheckReqMaxHrs(itm)) return validate.Validate;
 

            return new ResultItem { Status = 1 };
        }
        #endregion
    }
}

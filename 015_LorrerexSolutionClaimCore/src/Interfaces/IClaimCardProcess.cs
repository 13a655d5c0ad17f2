/*
 * Declares the contract for processing claim cards, covering submitting, approving, rejecting,
 * withdrawing and removing transactions, plus saving drafts and imported rows. Shared state
 * travels as properties: the actor, claim token, credential, cycle, two domains, error message and
 * post transaction number. Flags mark the work as a travel request, a travel request detail or a
 * travel expense. PreSave and PostSave take the same data view, row index and card.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Core.Interfaces
{
    public interface IClaimCardProcess : IBase
    {
        Actor Actor { get; set; }
        /// <summary>
        /// One Approve overload works by transaction number, supervisor and level, and the other by
        /// record ids and supervisor only.
        /// </summary>
        bool Approve(string transNo, string supNo, int level);
        bool Approve(string[] recordIds, string supNo);
        bool ProcessAndApprove(string transNo, string[] recordIds, string supNo);
        bool ProcessAndApproveClaimCard(string transNo, string[] recordIds, string supNo);
        bool ProcessSubmitDraftClaim(ClaimCardItem card, string recordId);
        bool ProcessSubmitDraftTransportClaim(ClaimCardItem card, string recordId);
        bool ProcessImportClaim(ClaimCardBatchItem cardBatch, DataView dv, int index);
        ClaimToken ClaimToken { get; set; }
        CredentialToken Credential { get; set; }
        string Cycle { get; set; }
        bool CancelSubmitEventNotification { get; set; }
        string Domain { get; set; }
        string Domain2 { get; set; }
        /// <summary>
        /// Insert/Update process before perform next action.
        /// </summary>
        bool PreSave(DataView dv, int index, ClaimCardItem card, string action = null);
        /// <summary>
        /// Insert process after performed action.
        /// </summary>
        void PostSave(DataView dv, int index, ClaimCardItem card);
        string ErrorMessage { get; set; }
        bool IsTravelRequest { get; set; }
        bool IsTravelRequestDetail { get; set; }
        bool IsTravelExpense { get; set; }
        string PostTransNo { get; set; }


        bool Remove(string transNo);
        bool Reject(string transNo, string supNo, string reason);
        bool RejectClaimCard(string transNo, string[] recordIds, string supNo, string reason);
        bool Submit(string transNo, List<Approver> approvers);
        /// <summary>
        /// The ref parameter lets the implementation hand a transaction number back to the caller,
        /// whereas the other Submit overload takes it by value.
        /// </summary>
        bool Submit(ref string transNo, String[] recordIds, List<Approver> approvers);
        bool Withdraw(string transNo, string supNo, string reason);
        bool SubmitEdit(string transNo, string[] recordIds, List<Approver> approvers);
    }
}

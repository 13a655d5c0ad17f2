/*
 * Front door for claim actions: it picks a claim-card processor from the claim code's process
 * method and forwards submit, edit, remove, reject, withdraw, approve, draft and import calls to
 * it. The processor is created in one of two ways: by SetClaimCard, or lazily on the first action
 * from the first card of the transaction's batch. Once created, it is kept for later calls. Actor
 * and the travel and notification flags are copied into the processor only when it is created, so
 * set them first. The two BeforeUpdate hooks run the processor's PreSave on one grid row.
 */
namespace Lorrerex.Solution.Claim.Business
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using DbUtil;
    using Shared;
    using Core;
    using Core.Items;
    using Core.Tokens;
    using Data;
    using Handlers;
    using Managers;
    using Misc;
    using Misc.Attributes;
    using Shared.Entities;
    using Shared.Interfaces;
    using Shared.Managers.Approval;
    using Shared.Tokens;
    using Shared.Items;
    using Validate;
    using Core.Interfaces;
    using Core.Utils; 

    public class ClaimProvider : BaseHandler
    {
        /// <summary>
        /// Built from the same tokens as this provider. It loads claim code details and card
        /// batches, binds values into the processor before PreSave, and updates resubmit records.
        /// </summary>
        private readonly ClaimDataProvider _claimDataProvider;

        public ClaimProvider(CredentialToken credentialToken)
            : base(credentialToken)
        {
            _claimDataProvider = new ClaimDataProvider(CredentialToken);
        }

        public ClaimProvider(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
            _claimDataProvider = new ClaimDataProvider(CredentialToken, claimToken);
        }

        public IClaimCardProcess ClaimCardProcessor { get; set; }

        public Actor Actor { get; set; }

        public string RgsMainTransNo { get; set; }

        public bool IsTravelRequest { get; set; }

        public bool IsTravelExpense { get; set; }

        public bool IsTravelRequestDetail { get; set; }

        #region public methods

        public bool CancelSubmitEventNotification { get; set; }

        public DataTable SelfSelectApprovers { get; set; }

        public ClaimCardItem ClaimCard { get; set; }

        /// <summary>
        /// Loads the claim code detail only when the card lacks one, then builds the processor from
        /// it. The card is not stored in ClaimCard here, yet ClaimCard is what the grid hooks later
        /// hand to PreSave.
        /// </summary>
        public void SetClaimCard(ClaimCardItem card)
        { 
            if (card.ClaimCodeDetail == null)
            {
                card.ClaimCodeDetail = _claimDataProvider.GetClaimCodeDetail(card.ClaimCode);
            }
            InitializeClaimCardProcessor(card);
        }

        /// <summary>
        /// Builds a new card with a fresh record id from ClaimManager and the detail for claimCode,
        /// then stores it as ClaimCard and creates the processor. The detail is already set, so the
        /// other overload does not fetch it again.
        /// </summary>
        public void SetClaimCard(string empNo,string  claimCode, string transNo, string amendedBy)
        {
            var claimManager = new ClaimManager(CredentialToken, ClaimToken);
            ClaimCard = new ClaimCardItem { EmpNo = empNo, ClaimCode = claimCode, TransNo = transNo, RecordId = claimManager.CreateRecordId(),ClaimCodeDetail = _claimDataProvider.GetClaimCodeDetail(claimCode), AmendedBy = amendedBy };
            SetClaimCard(ClaimCard);
        }

        /// <summary>
        /// The factory picks the implementation from the card's process method and this class's
        /// namespace. The state copied below is a snapshot, so changing Actor or a flag on this
        /// provider afterwards does not reach an existing processor.
        /// </summary>
        private void InitializeClaimCardProcessor(ClaimCardItem card)
        {
            ClaimCardProcessor = Core.Factory.Provider<IClaimCardProcess>.Provide(CredentialToken, ClaimToken, GetType().Namespace, card.ClaimCodeDetail.ProcessMethod);
            ClaimCardProcessor.Actor = Actor;
            ClaimCardProcessor.ClaimToken = ClaimToken;
            ClaimCardProcessor.Credential = CredentialToken;
            ClaimCardProcessor.IsTravelRequest = IsTravelRequest;
            ClaimCardProcessor.IsTravelRequestDetail = IsTravelRequestDetail;
            ClaimCardProcessor.IsTravelExpense = IsTravelExpense;
            ClaimCardProcessor.CancelSubmitEventNotification = CancelSubmitEventNotification;
        }

        /// <summary>
        /// Loads the transaction's batch for the actor's role and takes its first card, so Actor
        /// must be set. First throws if the batch holds no cards.
        /// </summary>
        private void InitializeClaimCardProcessor(string transNo)
        {
            ClaimCardItem item = _claimDataProvider.GetClaimCardBatch(transNo, "", Actor.Role, IsTravelRequest, IsTravelRequestDetail).ClaimCards.First();
            InitializeClaimCardProcessor(item);
        }

        /// <summary>
        /// All action methods share this pattern: the processor is created on first use and reused
        /// afterwards. A provider therefore keeps working with the processor that the first
        /// transaction's card chose. If there is still no processor, the result is false.
        /// </summary>
        public bool SubmitClaim(string transNo, List<Approver> approvers)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(transNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.Submit(transNo, approvers);
        }

        public bool SubmitClaim(string transNo)
        {
            return SubmitClaim(transNo, null);
        }

        /// <summary>
        /// transNo goes to the processor by reference, so the caller sees any change it makes to
        /// the transaction number.
        /// </summary>
        public bool SubmitClaim(ref string transNo, string[] recordIds, List<Approver> approvers)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(transNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.Submit(ref transNo, recordIds, approvers);
        }

        public bool SubmitClaimEdit(string transNo, string[] recordIds, List<Approver> approvers)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(transNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.SubmitEdit(transNo, recordIds, approvers);
        }

        public bool RemoveClaim(string transNo)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(transNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.Remove(transNo);
        }

        public bool RejectClaim(string transNo, string[] recordIds, string supNo, string reason)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(transNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.Reject(transNo, supNo, reason);
        }

        public bool RejectClaimCard(string transNo, string[] recordIds, string supNo, string reason)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(transNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.RejectClaimCard(transNo, recordIds, supNo, reason);
        }

        public bool WithdrawClaim(string transNo, string[] recordIds, string supNo, string reason)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(transNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.Withdraw(transNo, supNo, reason);
        }

        public bool ProcessAndApproveClaimCard(string transNo, string[] recordIds, string supNo)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(transNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.ProcessAndApproveClaimCard(transNo, recordIds, supNo);
        }

        public bool ProcessSubmitDraftClaim(ClaimCardItem card, string recordId)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(card.TransNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.ProcessSubmitDraftClaim(card, recordId);
        }

        public bool ProcessSubmitDraftTransportClaim(ClaimCardItem card, string recordId)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(card.TransNo);
            return ClaimCardProcessor != null && ClaimCardProcessor.ProcessSubmitDraftTransportClaim(card, recordId);
        }

        /// <summary>
        /// Takes the processor from the batch's first card as loaded. Unlike SetClaimCard, it does
        /// not fetch a missing claim code detail. index picks the row in dv.
        /// </summary>
        public bool ProcessImportClaim(ClaimCardBatchItem cardBatch,DataView dv, int index)
        {
            if (ClaimCardProcessor == null) InitializeClaimCardProcessor(cardBatch.ClaimCards.First());
            return ClaimCardProcessor != null && ClaimCardProcessor.ProcessImportClaim(cardBatch, dv, index);
        }

        public int UpdateResubmitRecord(bool isTravelRequest, string recordId, string approved, string status, DateTime creationDate)
        {
            return _claimDataProvider.UpdateResubmitRecord(isTravelRequest, recordId, approved, status, creationDate);
        }

        /// <summary>
        /// Needs a processor from SetClaimCard or an earlier action, because none is created here.
        /// After binding values, PreSave checks and fills the row at index. On failure its message
        /// goes both to message and to the shared Core.Resource.Variable.ErrorMessage. On success,
        /// message still receives whatever the processor left in ErrorMessage.
        /// </summary>
        public bool DataGrid_BeforeUpdate(DataView dv, int index, ref string message, DbUtil.IAdapter dataAdapter)
        {
            _claimDataProvider.ValueBind(ClaimCardProcessor);
            if (!ClaimCardProcessor.PreSave(dv, index, ClaimCard))
            {
                message = ClaimCardProcessor.ErrorMessage;
                Core.Resource.Variable.ErrorMessage = ClaimCardProcessor.ErrorMessage;
                return false;
            }
            message = ClaimCardProcessor.ErrorMessage;
            return true;
        }

        /// <summary>
        /// Same steps as DataGrid_BeforeUpdate, used for list-view editing.
        /// </summary>
        public bool ListView_BeforeUpdate(DataView dv, int index, ref string message, DbUtil.IAdapter dataAdapter)
        { 
            _claimDataProvider.ValueBind(ClaimCardProcessor);
            if (!ClaimCardProcessor.PreSave(dv, index, ClaimCard))
            {
                message = ClaimCardProcessor.ErrorMessage;
                Core.Resource.Variable.ErrorMessage = ClaimCardProcessor.ErrorMessage;
                return false;
            }
            message = ClaimCardProcessor.ErrorMessage;
            return true;
        }
        #endregion
    }
}

/*
 * Runs the claim workflow over batches of claim card records: loading them, attaching claim-code
 * detail and approvers, and then submitting, approving, rejecting, withdrawing or removing them.
 * Most workflows follow the same path. They read the batch through MedicalHandler, get a per-card
 * IClaimCardProcess from a factory keyed by the claim code's ProcessMethod, and copy the caller's
 * Actor and travel flags onto it with ValueBind. They then run PreSave over rows loaded through a
 * database adapter, record state changes through TransManager, and route the card with
 * ClaimRouteManager. Finally they log the action and send a notification. Most public methods read
 * ClaimCardProcessor and ClaimToken without null checks, so both must be set before calling them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Business.Notify;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Misc;
using Lorrerex.Shared.Tokens;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Business
{
    /// <summary>
    /// Inherits CredentialToken, ClaimToken, DbConn and the OpenDb, CloseDb, SwitchDbType, Update
    /// and GetToken helpers from BaseHandler, and uses them directly throughout.
    /// </summary>
    public class ClaimDataProvider : Handlers.BaseHandler
    {
        /// <summary>
        /// Created once per instance and reused for transaction reads, approver lookups and state
        /// transitions; logging and LoadDll lookups build a separate TransManager each time.
        /// </summary>
        private readonly TransManager _mgrTrans;

        /// <summary>
        /// Passes no claim token to the base or to the TransManager, while most workflow methods
        /// here read ClaimToken flags; those methods expect the two-argument constructor.
        /// </summary>
        public ClaimDataProvider(Shared.Tokens.CredentialToken credentialToken)
            : base(credentialToken)
        {
            this._mgrTrans = new TransManager(CredentialToken);
        }

        /// <summary>
        /// Passes both tokens to the base and to the shared TransManager, which is the form the
        /// submit, approve, reject and withdraw workflows rely on.
        /// </summary>
        public ClaimDataProvider(Shared.Tokens.CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
            this._mgrTrans = new TransManager(CredentialToken, ClaimToken);
        }

        /// <summary>
        /// Caller-supplied processor whose Actor, travel flags and CancelSubmitEventNotification
        /// steer every workflow. GetProcessor copies these onto each factory-made processor.
        /// Methods that dereference it do so without a null check.
        /// </summary>
        public IClaimCardProcess ClaimCardProcessor { get; set; }

        public ClaimCodeItem GetClaimCodeDetail(string claimCode)
        {
            return this._mgrTrans.GetClaimCodeDetail(claimCode);
        }

        public double GetClaimableAmount(string transNo)
        {
            return this._mgrTrans.GetClaimableAmount(transNo);
        }

        /// <summary>
        /// The factory chooses the implementation from this type's namespace and
        /// card.ClaimCodeDetail.ProcessMethod, so ClaimCodeDetail must already be bound
        /// (BindClaimCardReload does this). ValueBind then assigns ClaimCardProcessor.Actor by
        /// reference. Any change made through the returned processor's Actor, such as OnSubmit, is
        /// therefore also seen through ClaimCardProcessor.
        /// </summary>
        private IClaimCardProcess GetProcessor(ClaimCardItem card)
        {
            var processor = Lorrerex.Solution.Claim.Core.Factory.Provider<IClaimCardProcess>.Provide(CredentialToken, ClaimToken, GetType().Namespace,
                card.ClaimCodeDetail.ProcessMethod);
            ValueBind(processor);
            return processor;
        }

        /// <summary>
        /// Loads the batch rows through MedicalHandler, then reloads each card with its claim-code
        /// detail and approvers. Either travel flag being true makes the reload use travel-request
        /// approvers. The returned batch item is built only with ClaimCards set here.
        /// </summary>
        public ClaimCardBatchItem GetClaimCardBatch(string transNo, string status, string role, bool isTravelRequest = false, bool isTravelRequestDetail = false, List<Approver> approvers = null)
        {
            // Null and empty status both become an empty string, so the handler always receives a
            // non-null status.
            var statusCode = !string.IsNullOrEmpty(status) ? status : string.Empty;

            List<ClaimCardItem> claimCards;

            claimCards = new MedicalHandler(CredentialToken).GetClaimCardBatch(transNo, statusCode, isTravelRequest, isTravelRequestDetail).ToList();

            foreach (ClaimCardItem c in claimCards)
                BindClaimCardReload(role, c, (isTravelRequest || isTravelRequestDetail), approvers);

            var batchItem = new ClaimCardBatchItem()
            {
                ClaimCards = claimCards
            };

            return batchItem;

        }

        /// <summary>
        /// First() throws when the batch is empty, so the transaction must hold at least one card.
        /// The first card decides which processor, and so which Actor, governs the removal rules
        /// below.
        /// </summary>
        public bool RemoveClaimCardBatch(string transNo, string role)
        {
            var cardBatch = GetClaimCardBatch(transNo, "", role, ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelRequestDetail);
            var card = cardBatch.ClaimCards.First();
            var processor = GetProcessor(card);

            // Admins are blocked unless ClaimToken.EnableEditDeleteClaim is on or the batch is
            // still a draft ("D").
            if (processor.Actor.IsAdmin && !ClaimToken.EnableEditDeleteClaim && cardBatch.Status != "D")
            {
                ClaimCardProcessor.ErrorMessage = "Claim(s) cannot be deleted. There was a transaction already processed.";
                return false;
            }

            // Non-admins may remove pending ("P") or draft batches when EnableDeletePendingRecord
            // is on, and rejected ("R") batches when EnableDeleteRejectedRecord is on. A draft is
            // always removable. For example, status "R" with EnableDeleteRejectedRecord off gives
            // canRemove false, and since the status is not "D" the error is returned.
            if (!processor.Actor.IsAdmin)
            {
                var canRemove = false;

                if (ClaimToken.EnableDeletePendingRecord && (cardBatch.Status == "P" || cardBatch.Status == "D"))
                    canRemove = true;
                else if (ClaimToken.EnableDeleteRejectedRecord && cardBatch.Status == "R")
                    canRemove = true;

                if (!canRemove && cardBatch.Status != "D")
                {
                    ClaimCardProcessor.ErrorMessage = "Claim(s) cannot be deleted. There was a transaction already processed.";

                    return false;
                }


            }

            var isTravelRequest = processor.IsTravelRequest;


            // Removes each card's transaction and then its batch entry, stopping at the first
            // failure. Cards handled before that failure stay removed.
            foreach (ClaimCardItem c in cardBatch.ClaimCards)
            {
                if (!this._mgrTrans.RemoveClaimTrans(processor.Actor.Role, c, processor.IsTravelRequest))
                    return false;

                if (this._mgrTrans.RemoveClaimCardBatch(c.TransNo, isTravelRequest) < 0)
                    return false;
            }


            return true;
        }


        /// <summary>
        /// Resubmits edited records while keeping the original submission stamp when the
        /// transaction already exists. Returns true once every record has been processed.
        /// </summary>
        public bool SubmitClaimCardEdit(string transNo, string[] recordIds, string role, List<Approver> approvers)
        {
            var cardBatch = _mgrTrans.GetTrans(transNo);

            foreach (var recordId in recordIds)
            {
                var card = GetClaimCard(recordId, role, null, approvers);

                var processor = GetProcessor(card);

                if (cardBatch.Rows.Count > 0)
                {
                    // Only the first transaction row is read, so every record in the loop gets the
                    // same submitted date and submitter.
                    card.SubmittedDate = cardBatch.Rows[0]["SUBMITTED_DATETIME"].ToDateTime();
                    card.SubmittedBy = cardBatch.Rows[0]["SUBMITTED_BY"].ToTrim();
                }
                else
                {
                    // When no transaction row exists yet, the current time and user become the
                    // submission stamp.
                    card.SubmittedDate = DateTime.Now;
                    card.SubmittedBy = CredentialToken.UserId;
                }

                // Resubmission is recorded before UpdateClaimCard writes the card, so the card
                // update sees the refreshed transaction state.
                this._mgrTrans.ResubmitClaimTrans(processor.Actor.Role, card, processor.IsTravelRequest);
                UpdateClaimCard(card);

            }

            new TransManager(CredentialToken, ClaimToken).LogAction("SubmitEdit", transNo, recordIds.ToList(), ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelExpense);

            return true;
        }

        /// <summary>
        /// Submits every card in a batch. For draft submit or import it first runs PreSave over all
        /// batch rows and writes them back. Each card is then submitted and routed, the transaction
        /// number may be renumbered, and the action is logged and notified with event "0". First()
        /// throws on an empty batch.
        /// </summary>
        public bool SubmitClaimCardBatch(string transNo, string role, List<Approver> approvers)
        {
            var cardBatch = GetClaimCardBatch(transNo, "", role, ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelRequestDetail, approvers);
            var card = cardBatch.ClaimCards.First();
            var processor = GetProcessor(card);

            var importIds = string.Empty;
            var processSuccess = true;

            // Only draft submission or draft import reprocesses the stored rows; other actors skip
            // straight to per-card submission.
            if (ClaimCardProcessor.Actor.DoSubmitDraft || ClaimCardProcessor.Actor.DoImportDraft)
            {
                ClaimCardItem card_;
                card_ = null;

                foreach (var item in cardBatch.ClaimCards)
                {
                    // Builds a quoted, comma-separated id list for an IN condition. For record ids
                    // 10 and 11 the loop gives "'10','11',", and the Substring below trims the
                    // trailing comma to "'10','11'".
                    importIds += "'" + item.RecordId + "',";
                    card_ = item;
                }

                importIds = importIds.Substring(0, importIds.Length - 1);
               
                // card_ ends as the last card of the batch, so the last card alone decides between
                // transport and regular draft processing.
                if (card_ != null && card_.ClaimCodeDetail.IsTransportClaim)
                    processSuccess = ProcessSubmitDraftTransportClaim(card_, importIds);
                else
                    processSuccess = ProcessSubmitDraftClaim(card_, importIds);

                // Travel requests also reprocess their detail rows, looked up by the first card's
                // transaction number.
                if (processSuccess && ClaimCardProcessor.IsTravelRequest)
                    processSuccess = ProcessSubmitDraftTravelRequestDetail(card, card.TransNo);

            }
            if (!processSuccess) return false;

            // Any stops at the first card whose submission returns a negative count. Cards
            // submitted before it keep their new state and nothing is logged.
            if (cardBatch.ClaimCards.Any(item => SubmitClaimCard(item) < 0))
                return false;

            

            // A hyphen in the number triggers replacement by a post-generated transaction number.
            // The replaced value is the one used for logging and the notification below.
            if (ClaimToken.PostGenerateTransNo && transNo.IndexOf('-') > -1)
            {
                PostGenerateTransNo(ref transNo);
            }


            // When the draft branch was skipped, importIds is still empty, so Replace and Split
            // yield a list holding one empty string rather than an empty list.
            if (!ClaimCardProcessor.Actor.DoImport)
                new TransManager(CredentialToken, ClaimToken).LogAction("Submit", transNo, importIds.Replace("'", "").Split(',').ToList(), ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelExpense);

            if (!processor.CancelSubmitEventNotification)
            {
                // Non-admin submissions always notify; admin submissions notify only when
                // EnableAdminMail is on.
                if (!ClaimCardProcessor.Actor.IsAdmin || ClaimToken.EnableAdminMail)
                {
                    var item = new ClaimItem()
                    {
                        TransNo = transNo,
                        RecordIds = importIds.Replace("'", "").Split(',').ToList(),
                        EventId = "0",
                        IsResubmit = false,
                        IsApproved = ClaimCardProcessor.Actor.Approved.ToBoolean()
                    };

                    // Copies domain, credential, role and travel flags from ClaimCardProcessor
                    // onto the notification item before sending.
                    AssignVariable(ClaimCardProcessor, item);

                    new NotifyManager(CredentialToken, ClaimToken).Notify(item);
                }
            }
            return true;
        }

        /// <summary>
        /// For user submission (resubmit and new)
        /// </summary>
        public bool SubmitClaimCard(ref string transNo, string[] recordIds, string role, List<Approver> selfSelectApprovers)
        {
            // Submits the selected records for a user, either new or resubmitted. transNo is
            // updated by reference to the last record's transaction number and then possibly to a
            // post-generated number. First() throws when the batch is empty.
            var cardBatch = GetClaimCardBatch(transNo, "", role, ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelRequestDetail);
            var card = cardBatch.ClaimCards.First();
            

            var processSuccess = true;

            // Resubmit and edit both reprocess the stored rows before submission. The last card of
            // the batch decides between transport and regular processing.
            if (ClaimCardProcessor.Actor.DoResubmit || ClaimCardProcessor.Actor.DoEdit)
            {
                ClaimCardItem card_ = null;
                foreach (var item in cardBatch.ClaimCards)
                {
                    card_ = item;
                }

                // Quotes each id and doubles embedded single quotes, turning null ids into empty
                // strings. For ids "7" and "O'1" the result is "'7','O''1'".
                var inCondition = "'" + string.Join("','", recordIds.Select(id => (id ?? "").Replace("'", "''"))) + "'";

                if (card_ != null && card_.ClaimCodeDetail.IsTransportClaim)
                    processSuccess = ProcessSubmitDraftTransportClaim(card_, inCondition);
                else
                    processSuccess = ProcessSubmitDraftClaim(card_, inCondition);

                if (processSuccess && ClaimCardProcessor.IsTravelRequest)
                    processSuccess = ProcessSubmitDraftTravelRequestDetail(card, card.TransNo);
            }

            if (!processSuccess) return false;

            foreach (var recordId in recordIds)
            {
                ClaimCardItem card_;
                card_ = GetClaimCard(recordId, role, null, selfSelectApprovers);
                transNo = card_.TransNo;

                // Clearing Level and IsApproved makes the routing in SubmitClaimCard evaluate the
                // record from the start of its approval flow.
                card_.Level = "";
                card_.IsApproved = null;

                // Approvers are looked up for the batch's first card, not for the record being
                // processed, so all records share the first card's approver check.
                var approvers = _mgrTrans.GetApprovers(ClaimCardProcessor.Actor.Role, card, ClaimCardProcessor.IsTravelRequest);

                // On resubmit with approvers configured, the existing approval trail is removed
                // and the card's approvers are reloaded before it is submitted again.
                if (ClaimCardProcessor.Actor.DoResubmit && approvers.Any())
                {
                    _mgrTrans.RemoveClaimTrans(ClaimCardProcessor.Actor.Role, card_, ClaimCardProcessor.IsTravelRequest);
                    BindClaimCardReload(ClaimCardProcessor.Actor.Role, card_, ClaimCardProcessor.IsTravelRequest, selfSelectApprovers);
                }

                // Stops at the first record whose submission returns a negative count, leaving
                // earlier records submitted and the action unlogged.
                if (SubmitClaimCard(card_) < 0)
                    return false;
            }

            if (!string.IsNullOrEmpty(transNo))
            {
                if (ClaimToken.PostGenerateTransNo && transNo.IndexOf('-') > -1)
                {
                    PostGenerateTransNo(ref transNo);
                }
            }

            // Resubmit is logged separately from a first submission so the two stay
            // distinguishable in the action log.
            var actionCode = ClaimCardProcessor.Actor.DoResubmit ? "Resubmit" : "Submit";
            new TransManager(CredentialToken, ClaimToken).LogAction(actionCode, transNo, recordIds.ToList(), ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelExpense);


            return true;

        }

        /// <summary>
        /// For Approver (approve action)
        /// </summary>
        public bool ApproveClaimCardBatch(string transNo, string supNo, string role, int status)
        {
            // The integer status is formatted with the invariant culture to filter the batch. All
            // stops at the first card that fails approval, so later cards stay unapproved.
            var cardBatch = GetClaimCardBatch(transNo, status.ToString(CultureInfo.InvariantCulture), role);

            return cardBatch.ClaimCards.All(item => ApproveClaimCard(item, supNo));
        }

        /// <summary>
        /// Uses &amp;= so every record is attempted even after one fails; the result is false if
        /// any failed. An empty array returns true.
        /// </summary>
        public bool ApproveClaimCard(string[] recordIds, string supNo, string role)
        {
            var success = true;

            if (recordIds.Length > 0)
            {
                foreach (var recordId in recordIds)
                {
                    var card = GetClaimCard(recordId, role, null);

                    success &= ApproveClaimCard(card, supNo);
                }
            }

            return success;
        }



        /// <summary>
        /// Reprocesses the selected rows, approves each record, logs the action and sends the
        /// approval notification with event "1". An empty id array returns true at once, with no
        /// processing, log or notification.
        /// </summary>
        public bool ProcessAndApproveClaimCard(string transNo, string[] recordIds, string supNo, string role)
        {
            if (recordIds.Length == 0) return true;
            
            // The first record, trimmed, decides whether the transport or regular draft path
            // processes all selected rows.
            var card = GetClaimCard(recordIds[0].Trim(), role, null);
            var importIds = FormatUtil.FormatInCondString(recordIds);
            // Rebinds ClaimCardProcessor itself so its Credential and ClaimToken are set before
            // the draft processing reads them.
            ValueBind(ClaimCardProcessor);

            var processSuccess =  card.ClaimCodeDetail.IsTransportClaim ? 
                ProcessSubmitDraftTransportClaim(card, importIds) : ProcessSubmitDraftClaim(card, importIds);
			if (!processSuccess)
                return false;

            var processor = GetProcessor(card);

            // The Where predicate ignores the id, so it passes either every id or none. Non-admin
            // approvers approve each reloaded record in turn, stopping at the first failure.
            if (recordIds.Where(id => !processor.Actor.IsAdminApprove).Any
                (id => !ApproveClaimCard(GetClaimCard(id, processor.Actor.Role, null), supNo)))
				return false;
            
            // Admin approval forces each reloaded record onto the given transaction number,
            // approved, at level "1" when no level was set, before running the normal approval.
            if (processor.Actor.IsAdminApprove)
            {
                foreach (var item in recordIds.Select(id => GetClaimCard(id, processor.Actor.Role, null)))
                {
                    if (item != null)
                    {
                        item.TransNo = transNo;
                        item.Level = string.IsNullOrEmpty(item.Level) ? "1" : item.Level;
                        item.IsApproved = true;
                    }

                    if (!ApproveClaimCard(item, supNo))
                        return false;
                }
            }

            new TransManager(CredentialToken, ClaimToken).LogAction("Approve", transNo, importIds.Replace("'", "").Split(',').ToList(), ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelExpense);

			// Notification is skipped for admin approval without EnableAdminMail, for supervisor
			// edits, and when the processor cancels event notifications.
			if ((!processor.Actor.IsAdminApprove || ClaimToken.EnableAdminMail) && !processor.Actor.IsSupEdit && !processor.CancelSubmitEventNotification)
			{
				var item = new ClaimItem()
				{
					TransNo = transNo,
					RecordIds = recordIds.ToList(),
					EventId = "1",
					IsApproved = ClaimCardProcessor.Actor.Approved.ToBoolean()
				};

				// Marked as a resubmission when the card was earlier rejected at a level above its
				// current one. For example, RejectedLevel "3" and Level "2" gives true. card holds
				// the levels read before this approval ran.
				if (!string.IsNullOrEmpty(card.RejectedLevel) && card.RejectedLevel.ToInt() > card.Level.ToInt())
					item.IsResubmit = true;
				else
					item.IsResubmit = false;

				AssignVariable(ClaimCardProcessor, item);

				new NotifyManager(CredentialToken, ClaimToken).Notify(item);
			}

            return true;
        }

        /// <summary>
        /// For Admin or Approver (reject action)
        /// </summary>
        public bool RejectClaimCard(string transNo, string[] recordIds, string supNo, string reason, string role)
        {
            // Rejects each selected record with the same reason, continuing after failures through
            // &=. It then logs the rejection regardless of success and notifies with event "2"
            // only when every record succeeded. An empty array returns true with no log.
            var success = true;

            if (recordIds.Length > 0)
            {
                ClaimCardItem card = null;

                foreach (var recordId in recordIds)
                {
                    card = GetClaimCard(recordId, role, null);
                    card.ReasonRejection = reason;
                    success &= RejectClaimCard(card, supNo);
                }

                // card is the last record of the loop, so its processor's Actor decides the
                // notification rules below.
                var processor = GetProcessor(card);

                new TransManager(CredentialToken, ClaimToken).LogAction("Reject", transNo, recordIds.ToList(), ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelExpense);

                if (success && (!processor.Actor.IsAdminReject || ClaimToken.EnableAdminMail) && !processor.Actor.IsSupEdit && !processor.CancelSubmitEventNotification)
                {
                    var item = new ClaimItem()
                    {
                        TransNo = transNo,
                        RecordIds = recordIds.ToList(),
                        EventId = "2",
                        IsResubmit = false,
                        IsApproved = ClaimCardProcessor.Actor.Approved.ToBoolean()
                    };

                    AssignVariable(ClaimCardProcessor, item);

                    // The notify manager is resolved through LoadDll and cast to INotifyManager,
                    // unlike the submit path, which calls NotifyManager directly.
                    var n = new NotifyManager(CredentialToken, ClaimToken).LoadDll(ClaimToken) as INotifyManager;
                    n.Notify(item);
                }
            }

            return success;
        }

        /// <summary>
        /// Checks run in order, and the first one that fails sets ClaimCardProcessor.ErrorMessage
        /// and returns false. With EnableRejectApprovedClaim on, only approved ("A") batches can be
        /// rejected at all.
        /// </summary>
        public bool RejectClaimCardBatch(string transNo, string supNo, string reason, string role, bool isTravelRequest = false)
        {

            var cardBatch = GetClaimCardBatch(transNo, "", role, isTravelRequest);

            if (ClaimToken.EnableRejectApprovedClaim && cardBatch.Status != "A")
            {
                ClaimCardProcessor.ErrorMessage = "Claim(s) cannot be rejected. There was a transaction which has not been approved yet.";
                return false;
            }
            // A travel request already referenced by a travel expense cannot be rejected. The
            // first referencing row's TRANS_NO is reported in the message.
            if (isTravelRequest)
            {
                DataTable dtMedical = new MedicalHandler(CredentialToken).GetByRequestId(transNo);
                bool isUsedInTravelExpense = (dtMedical != null) && (dtMedical.Rows.Count > 0);
                if (isUsedInTravelExpense)
                {
                    String travelExpenseTransNo = dtMedical.Rows[0]["TRANS_NO"].ToTrim();
                    ClaimCardProcessor.ErrorMessage = "This travel request is already in used in travel expense [" + travelExpenseTransNo + "]";
                    return false;
                }
            }
            // With EnableRejectApprovedClaim on, a batch marked as transferred cannot be rejected.
            if (ClaimToken.EnableRejectApprovedClaim && cardBatch.IsTransfered)
            {
                ClaimCardProcessor.ErrorMessage = "Claim(s) cannot be rejected. There was a transaction which has been transfer to payroll.";
                return false;
            }

            // For an approved batch, rejection is blocked when any travel expense row linked to
            // the transaction has CLAIM_APPROVED false.
            if (ClaimToken.EnableRejectApprovedClaim && cardBatch.Status == "A")
            {
                DataTable expenseIdStatus = this._mgrTrans.GetTravelExpenseIdStatus(transNo);

                if (expenseIdStatus != null && expenseIdStatus.Rows.Count > 0)
                    if (expenseIdStatus.Rows.Cast<DataRow>().Any(row => !row["CLAIM_APPROVED"].ToBoolean()))
                    {
                        ClaimCardProcessor.ErrorMessage = "Claim(s) cannot be rejected. There was a travel expense which has not been rejected yet.";
                        return false;
                    }

            }

            // Each card gets the trimmed reason. The loop stops at the first failed rejection;
            // earlier cards stay rejected and nothing is logged.
            foreach (var card in cardBatch.ClaimCards)
            {
                card.ReasonRejection = reason.Trim();


                if (!RejectClaimCard(card, supNo))
                    return false;
            }

            new TransManager(CredentialToken, ClaimToken).LogAction("Reject", transNo, cardBatch.ClaimCards.Select(c => c.RecordId).ToList(), ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelExpense);

            return true;
        }
        /// <summary>
        /// Withdraws every card of a batch, marks each as "W", logs the action and always sends a
        /// notification with event "3". First() throws on an empty batch, and the first card's
        /// level is used for the guard.
        /// </summary>
        public bool WithdrawClaimCardBatch(string transNo, string supNo, string reason, string role, bool isTravelRequest = false)
        {

            var cardBatch = GetClaimCardBatch(transNo, "", role, isTravelRequest);
            var card = cardBatch.ClaimCards.First();
            var processor = GetProcessor(card);
            var recordIds = string.Empty;

            // With EnableWithdrawPendingClaim on, a batch can be withdrawn only while it is
            // unapproved and at level 1 or below. For example, Level "2" blocks it.
            if (ClaimToken.EnableWithdrawPendingClaim && (cardBatch.Status == "A" || card.Level.ToInt() > 1))
            {
                ClaimCardProcessor.ErrorMessage = "Claim(s) cannot be withdrawn";
                return false;
            }



            foreach (var c in cardBatch.ClaimCards)
            {
                c.ReasonRejection = reason.Trim();
                // Builds the same quoted list as the submit path; the trailing comma is removed
                // after the loop and the quotes are stripped again for the notification's record
                // ids.
                recordIds += "'" + c.RecordId + "',";
                if (!WithdrawClaimCard(c, supNo)) return false;
            }

            new TransManager(CredentialToken, ClaimToken).LogAction("Withdraw", transNo, cardBatch.ClaimCards.Select(c => c.RecordId).ToList(), ClaimCardProcessor.IsTravelRequest, ClaimCardProcessor.IsTravelExpense);

            recordIds = recordIds.Substring(0, recordIds.Length - 1);

            var item = new ClaimItem()
            {
                TransNo = transNo,
                RecordIds = recordIds.Replace("'", "").Split(',').ToList(),
                EventId = "3",
                IsResubmit = false,
                IsApproved = ClaimCardProcessor.Actor.Approved.ToBoolean()
            };

            AssignVariable(ClaimCardProcessor, item);

            var n = new NotifyManager(CredentialToken, ClaimToken).LoadDll(ClaimToken) as INotifyManager;
            n.Notify(item);

            return true;
        }

        /// <summary>
        /// Loads the stored rows of one record, or of a pre-quoted id list, into an adapter chosen
        /// by the connection's database source. Each row goes through the processor's PreSave, and
        /// the changes are written back. On a PreSave failure the processor's message is copied to
        /// the shared Variable.ErrorMessage and false is returned before Update runs.
        /// </summary>
        public bool ProcessSubmitDraftClaim(ClaimCardItem card, string recordId = "")
        {
            IAdapter adapter = null;
            OpenDb();
            SwitchDbType(ref DbConn, ref adapter, DbConn.DbSource);
            // Travel requests live in TRV_TRANS and claims in MEDICAL. The columns come from the
            // claim code's template file, using the travel-expense column list when
            // IsTravelExpense is set.
            var tableInfo = new TableInfo()
            {
                TableName = ClaimCardProcessor.IsTravelRequest ? "TRV_TRANS" : "MEDICAL",
                Columns = ClaimCardProcessor.IsTravelExpense
                    ? TemplateUtil.GetColumnsTravelExpense(card.ClaimCodeDetail.TemplateFileName, ClaimCardProcessor.IsTravelRequest).ToArray()
                    : TemplateUtil.GetColumns(card.ClaimCodeDetail.TemplateFileName, ClaimCardProcessor.IsTravelRequest).ToArray()
            };
            // Primary columns are attached so the adapter can map changed rows back to their table
            // when Update runs.
            tableInfo.PrimaryColumns = _mgrTrans.GetPrimaryColumns(tableInfo.TableName).ToArray();

            // A single quote-escaped REC_ID is used by default. A non-empty recordId replaces it
            // and must already be a quoted list such as "'10','11'".
            string condition = "REC_ID = '" + (card.RecordId ?? "").Replace("'", "''") + "' ";
            if (!string.IsNullOrEmpty(recordId))
                condition = "REC_ID in (" + recordId + ") ";

            adapter.SetAdapter(DataUtil.GetSelectCommand(tableInfo.Columns, tableInfo.TableName, condition), tableInfo);
            var dv = adapter.DS.Tables[0].DefaultView;

            IClaimCardProcess processor = GetProcessor(card);
            // Because Actor is shared with ClaimCardProcessor, OnSubmit stays true for later steps
            // in the same workflow.
            processor.Actor.OnSubmit = true;

            // Approvers only run PreSave on the first row, index 0; every other actor runs it on
            // each row.
            if (processor.Actor.DoApprove)
            {
                if (!processor.PreSave(dv, 0, card))
                {
                    Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage = processor.ErrorMessage;
                    return false;
                }
            }
            else
            {
                // Where supplies each row's position as i. Any stops at the first row whose
                // PreSave fails, so later rows are not processed.
                if (dv.Cast<object>().Where((t, i) => !processor.PreSave(dv, i, card)).Any())
                {
                    Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage = processor.ErrorMessage;
                    return false;
                }
            }

            // Writes every row modified by PreSave back to the table in one adapter update.
            adapter.Update(adapter.DS);

            CloseDb();
            return true;
        }
        /// <summary>
        /// Same flow as ProcessSubmitDraftClaim, but always against MEDICAL with the regular
        /// template columns. recordId is required and must be a pre-quoted id list.
        /// </summary>
        public bool ProcessSubmitDraftTransportClaim(ClaimCardItem card, string recordId)
        {
            IAdapter adapter = null;
            OpenDb();
            SwitchDbType(ref DbConn, ref adapter, DbConn.DbSource);
            var tableInfo = new TableInfo()
            {
                TableName = "MEDICAL"
            };
            tableInfo.PrimaryColumns = _mgrTrans.GetPrimaryColumns(tableInfo.TableName).ToArray();
            tableInfo.Columns = TemplateUtil.GetColumns(card.ClaimCodeDetail.TemplateFileName, ClaimCardProcessor.IsTravelRequest).ToArray();
            string condition = "REC_ID in (" + recordId + ") ";
            adapter.SetAdapter(DataUtil.GetSelectCommand(tableInfo.Columns, tableInfo.TableName, condition), tableInfo);
            var dv = adapter.DS.Tables[0].DefaultView;
            
            IClaimCardProcess processor = GetProcessor(card);
            processor.Actor.OnSubmit = true;

            if (processor.Actor.DoApprove)
            {
                if (!processor.PreSave(dv, 0, card))
                {
                    Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage = processor.ErrorMessage;
                    return false;
                }
            }
            else
            {
                if (dv.Cast<object>().Where((t, i) => !processor.PreSave(dv, i, card)).Any())
                {
                    Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage = processor.ErrorMessage;
                    return false;
                }
            }

            adapter.Update(adapter.DS);

            CloseDb();
            return true;
        }
        /// <summary>
        /// Same flow over TRV_TRANS_DTL, selecting every detail row of the transaction. Columns
        /// come from the token's travel expense template rather than the card's claim code.
        /// </summary>
        public bool ProcessSubmitDraftTravelRequestDetail(ClaimCardItem card, string transNo)
        {
            IAdapter adapter = null;
            OpenDb();
            SwitchDbType(ref DbConn, ref adapter, DbConn.DbSource);
            var tableInfo = new TableInfo()
            {
                TableName = "TRV_TRANS_DTL",
                Columns = TemplateUtil.GetColumns(this.ClaimToken.TravelExpenseTemplateName, false).ToArray()
            };
            tableInfo.PrimaryColumns = _mgrTrans.GetPrimaryColumns(tableInfo.TableName).ToArray();

            // The transaction number is quote-escaped, and null becomes an empty string.
            string condition = "TRANS_NO='" + (transNo ?? "").Replace("'", "''") + "' ";
            adapter.SetAdapter(DataUtil.GetSelectCommand(tableInfo.Columns, tableInfo.TableName, condition), tableInfo);
            var dv = adapter.DS.Tables[0].DefaultView;

            IClaimCardProcess processor = GetProcessor(card);
            processor.Actor.OnSubmit = true;

            if (processor.Actor.DoApprove)
            {
                if (!processor.PreSave(dv, 0, card))
                {
                    Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage = processor.ErrorMessage;
                    return false;
                }
            }
            else
            {
                if (dv.Cast<object>().Where((t, i) => !processor.PreSave(dv, i, card)).Any())
                {
                    Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage = processor.ErrorMessage;
                    return false;
                }
            }

            adapter.Update(adapter.DS);
            CloseDb();
            return true;
        }

        /// <summary>
        /// Runs PreSave on a single imported row using the processor of the batch's first card. No
        /// data is written here.
        /// </summary>
        public bool ProcessImportClaim(ClaimCardBatchItem cardBatch, DataView dv, int index)
        {
            var card = cardBatch.ClaimCards.First();


            var processor = GetProcessor(card);
            if (!processor.PreSave(dv, index, card))
            {
                Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage = processor.ErrorMessage;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Refreshes the card's claim-code detail and approvers, then returns the same card
        /// instance. Approver lookup goes through a TransManager loaded via LoadDll and cast to
        /// ITransManager.
        /// </summary>
        public ClaimCardItem BindClaimCardReload(string role, ClaimCardItem card, bool isTravelRequest, List<Approver> approvers = null)
        {
            ITransManager tm = new TransManager(CredentialToken, ClaimToken).LoadDll(ClaimToken) as ITransManager;

            card.ClaimCodeDetail = GetClaimCodeDetail(card.ClaimCode);
            // Static approvers are used for self-selected approvers, approval profile "1", or
            // RangeApproval. Range approvers are used when only RangeApproval2 is on.
            if (ClaimToken.SelfSelectApprover || ClaimToken.ApprovalProfile.Equals("1") || ClaimToken.RangeApproval)
                card.Approvers = tm.GetStaticApprovers(role, card, isTravelRequest, approvers);
            else if (ClaimToken.RangeApproval2)
                card.Approvers = tm.GetRangeApprovers(role, card, isTravelRequest, approvers);
            // Falls back to the default approver lookup whenever the branches above left Approvers
            // null.
            if (card.Approvers == null)
                card.Approvers = tm.GetApprovers(role, card, isTravelRequest, approvers);

            return card;
        }

        public ClaimCardItem GetClaimCard(string recordId, string role, bool? isTravelRequest, List<Approver> approvers = null)
        {
            // A null isTravelRequest falls back to ClaimCardProcessor's flag, so
            // ClaimCardProcessor must be set in that case.
            var isTravelRequest_ = (isTravelRequest.HasValue) ? (bool) isTravelRequest : ClaimCardProcessor.IsTravelRequest;

            var card = new MedicalHandler(CredentialToken).GetClaimCard(recordId, isTravelRequest_);

            card = BindClaimCardReload(role, card, isTravelRequest_, approvers);

            return card;
        }

        public int UpdateClaimCard(ClaimCardItem card)
        {
            var processor = GetProcessor(card);

            var transQueryItem = new TransQueryItem()
            {
                IsTravelRequest = processor.IsTravelRequest,
                IsAdminApprove = processor.Actor.IsAdminApprove,
                IsEnableStandIn = ClaimToken.EnableStandIn
            };

            return this._mgrTrans.UpdateClaimCard(transQueryItem, card);
        }

        public int SubmitClaimCard(ClaimCardItem card)
        {
            // Approved or rejected cards are skipped with 0, which callers treat as success
            // because they only check for negative results.
            if (card.Status == "A" || card.Status == "R") return 0;

            var processor = GetProcessor(card);
            
            card.SubmittedDate = DateTime.Now;
            card.SubmittedBy = CredentialToken.UserId;
            // Admin submission approves directly at level "100", optionally stamping the pay
            // period or running the after-approval batch update, and bypasses routing.
            if (processor.Actor.IsAdmin)
            {
                _mgrTrans.ApproveClaimTrans(processor.Actor.Role, card, processor.IsTravelRequest);
                card.Level = "100";
                card.IsApproved = true;

                if (ClaimToken.StampPeriod)
                {
                    ITransManager tm = new TransManager(CredentialToken, ClaimToken).LoadDll(ClaimToken) as ITransManager;
                    tm.UpdatePayPeriod(card.TransNo, CredentialToken.Period, "");
                }

                if (ClaimToken.GarvovanUpdateAfterApproved)
                {
                    ITransManager tm = new TransManager(CredentialToken, ClaimToken).LoadDll(ClaimToken) as ITransManager;
                    tm.UpdateBatchAfterApproved(card);
                }

                return UpdateClaimCard(card);
            }

            if (card.Status == "D")
            {
                if (processor.Actor.DoResubmit || processor.Actor.DoEdit) 
                {
                    card.CurrentSupNo = "";
                    card.CurrentStandIn = "";
                }
                _mgrTrans.SubmitClaimTrans(processor.Actor.Role, card, processor.IsTravelRequest);
            }

            return ProcessClaimCard(card);
        }

        /// <summary>
        /// Evaluates the approval route for the card, sets its level, approval state and current
        /// approver, mirrors the state onto ClaimCardProcessor.Actor.Approved, and saves the card.
        /// </summary>
        private int ProcessClaimCard(ClaimCardItem card)
        {
            // When ApprovalGroup is set, the employee field it maps to in EmpCodes becomes the
            // route's group code; otherwise the group code is empty.
            var groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup) ? new Handlers.EmployeeHandler(CredentialToken).GetField(card.EmpNo,
            Lorrerex.Solution.Shared.Resource.EmpCodes[ClaimToken.ApprovalGroup]) : "";
            var routeManager = new Managers.Approval.ClaimRouteManager(CredentialToken, ClaimToken, new RouteItem()
            {
                Role = ClaimCardProcessor.Actor.Role,
                TransId = card.Id,
                EmpNo = card.EmpNo,
                Category = card.ClaimCode,
                FlowType = ClaimCardProcessor.IsTravelRequest ? "travelrequest" : "claim",
                Global = ClaimToken.GlobalFlow == "1",
                GroupCode = groupCode
            });

            // A rejected route records the level at which rejection happened in RejectedLevel.
            if (routeManager.IsRejected())
            {
                card.IsApproved = false;
                card.RejectedLevel = card.Level;
            }

            else if (routeManager.IsApproved())
            {
                // A fully approved route keeps the existing level, or sets "1" when none was set.
                card.Level = string.IsNullOrEmpty(card.Level) ? "1" : card.Level;
                card.IsApproved = true;
            }

            else if (routeManager.IsPending())
            {
                card.IsApproved = null;
                card.Level = routeManager.PendingLevel.ToTrim();
                card.CurrentSupNo = routeManager.PendingApprover.EmpNo;
                card.CurrentStandIn = (routeManager.PendingApprover.StandIn != null && routeManager.PendingApprover.StandIn.Count > 0)
                                                              ? routeManager.PendingApprover.StandIn[0].EmpNo : null;
            }

            // Submit, approve and reject notifications read this value back as IsApproved.
            ClaimCardProcessor.Actor.Approved = card.IsApproved;
            return UpdateClaimCard(card);
        }

        /// <summary>
        /// Records the approval first, then checks the route when period stamping or the
        /// after-approval update is enabled, and finally reroutes the card. Returns false only when
        /// the card update count is negative.
        /// </summary>
        public bool ApproveClaimCard(ClaimCardItem card, string supNo)
        {
            this._mgrTrans.ApproveClaimTrans(ClaimCardProcessor.Actor.Role, card, ClaimCardProcessor.IsTravelRequest);

            if (ClaimToken.StampPeriod || ClaimToken.GarvovanUpdateAfterApproved)
            {
                var groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup) ? new Handlers.EmployeeHandler(CredentialToken).GetField(card.EmpNo,
                Lorrerex.Solution.Shared.Resource.EmpCodes[ClaimToken.ApprovalGroup]) : "";
                var routeManager = new Managers.Approval.ClaimRouteManager(CredentialToken, ClaimToken, new RouteItem()
                {
                    Role = ClaimCardProcessor.Actor.Role,
                    TransId = card.Id,
                    EmpNo = card.EmpNo,
                    Category = card.ClaimCode,
                    FlowType = ClaimCardProcessor.IsTravelRequest ? "travelrequest" : "claim",
                    Global = ClaimToken.GlobalFlow == "1",
                    GroupCode = groupCode
                });
                // Pay period stamping and the batch update happen only once the route reports the
                // whole flow as approved.
                if (routeManager.IsApproved() && ClaimToken.StampPeriod)
                {
                    ITransManager tm = new TransManager(CredentialToken, ClaimToken).LoadDll(ClaimToken) as ITransManager;
                    tm.UpdatePayPeriod(card.TransNo, CredentialToken.Period, "");
                }

                if (routeManager.IsApproved() && ClaimToken.GarvovanUpdateAfterApproved)
                {
                    ITransManager tm = new TransManager(CredentialToken, ClaimToken).LoadDll(ClaimToken) as ITransManager;
                    tm.UpdateBatchAfterApproved(card);
                }
            }

            // Set before routing; a still-pending route overwrites it with the next approver.
            card.CurrentSupNo = supNo;
           
           
            return ProcessClaimCard(card) > -1;
        }

        /// <summary>
        /// Records the rejection, then reroutes so the card picks up its rejected state and
        /// RejectedLevel.
        /// </summary>
        public bool RejectClaimCard(ClaimCardItem card, string supNo)
        {
            _mgrTrans.RejectClaimTrans(ClaimCardProcessor.Actor.Role, card, ClaimCardProcessor.IsTravelRequest);
            return ProcessClaimCard(card) > -1;
        }

        /// <summary>
        /// Sets status "W" on the record matched by RecordId through the base Update. A rejection
        /// reason is attached only when one was given, and the update result is converted to a
        /// boolean.
        /// </summary>
        public bool WithdrawClaimCard(ClaimCardItem card, string supNo)
        {
            MedicalEntity entity;


            entity = new MedicalEntity()
            {
                StatusCode = "W",
                Conditions = new[]
                                 {
                                     new ConditionItem()
                                         {
                                             Name = "RecordId", Value = card.RecordId
                                         }
                                 }
            };

            if (!string.IsNullOrEmpty(card.ReasonRejection)) entity.ReasonRejection = card.ReasonRejection;



            return Update<MedicalEntity>(entity).ToBoolean();
        }

        /// <summary>
        /// Forwards the record id, status, travel flag and creation date to TransManager and
        /// returns its count.
        /// </summary>
        public int UpdateResubmitRecord(bool isTravelRequest, string recordId, string approved, string status, DateTime creationDate)
        {
            return _mgrTrans.UpdateResubmitRecord(recordId, status, isTravelRequest, creationDate);
        }

        /// <summary>
        /// Always sets the credential and claim token. The actor and flags are copied only when
        /// ClaimCardProcessor is set; otherwise the processor keeps the ones the factory gave it.
        /// </summary>
        public void ValueBind(IClaimCardProcess processor)
        {
            processor.Credential = CredentialToken;
            processor.ClaimToken = ClaimToken;

            if (ClaimCardProcessor != null)
            {
                processor.Actor = ClaimCardProcessor.Actor;
                processor.IsTravelRequest = ClaimCardProcessor.IsTravelRequest;
                processor.IsTravelRequestDetail = ClaimCardProcessor.IsTravelRequestDetail;
                processor.IsTravelExpense = ClaimCardProcessor.IsTravelExpense;
                processor.CancelSubmitEventNotification = ClaimCardProcessor.CancelSubmitEventNotification;
            }
        }

        /// <summary>
        /// Fills the notification item with the token's domains, the processor's credential, role,
        /// cycle, admin flag and travel flags.
        /// </summary>
        public void AssignVariable(IClaimCardProcess processor, ClaimItem item)
        {
            var token = GetToken();

            item.Domain = token.Domain;
            item.Domain2 = token.Domain2;
            item.AttachmentPass = EncryptUtil.AesDecrypt("<ENCRYPTED_ATTACHMENT_PASSWORD>");
            item.EmpNo = processor.Credential.EmpNo;
            item.LoginId = processor.Credential.LoginId;
            item.Role = processor.Actor.Role;
            item.Cycle = processor.Cycle;
            item.IsAdmin = processor.Actor.IsAdmin;
            item.IsTravelRequest = processor.IsTravelRequest;
            item.IsTravelExpense = processor.IsTravelExpense;
        }

        /// <summary>
        /// Asks TransManager for a post-generated number. transNo and
        /// ClaimCardProcessor.PostTransNo change only when that number is non-empty and the stored
        /// data was moved to it; otherwise transNo is left as it was.
        /// </summary>
        public void PostGenerateTransNo(ref string transNo)
        {
            var postTransNo = _mgrTrans.CreatePostTransNo(transNo);
            if (!string.IsNullOrEmpty(postTransNo))
            {
                var success = _mgrTrans.UpdatePostData(transNo, postTransNo, ClaimCardProcessor.IsTravelRequest);
                if (success)
                {
                    ClaimCardProcessor.PostTransNo = postTransNo;
                    transNo = postTransNo;
                }
            }
        }
    }
}

/*
 * Runs the claim lifecycle (submit, approve, reject, delete and draft processing) over claim
 * batches keyed by transaction number. Storage goes through ClaimDataAdapter, and claim-type rules
 * go through IClaimCardProcess instances chosen by each claim code's process method. Callers set
 * ClmCardProcessor first. GetProcessor builds a per-card processor, and ValueBind fills it from
 * session settings and copies the request flags from ClmCardProcessor. Batch methods load cards
 * with code and flow info, then call the single-card submit, approve or reject, which create or
 * update approval-flow rows and move the card on through ProcessClaimCard. Final approval can
 * trigger GL posting, where ChargedCompany and NonChargedCompany build documents that SapPosting
 * stores and sends, and submit, approve and reject can end by building an email through
 * EmailBuilder.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business.Customization;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Core.DataObject;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using Lorrerex.WebUtil;
using AdapterParameter = Lorrerex.eSolution.eClaim.Data.ClaimDataAdapter.Parameter;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// Holds no state besides the adapter and ClmCardProcessor. The DbConnect is passed by ref into
    /// every method and handed on by ref to the adapters, so all reads and writes of one operation
    /// go through the caller's connection.
    /// </summary>
    public class ClaimDataProvider
    {
        /// <summary>
        /// Single adapter for most reads and writes of claim cards, claim codes and approval-flow
        /// rows. Other adapters are created locally where auditing, travel expenses, GL posting or
        /// trans-number updates need them.
        /// </summary>
        private readonly ClaimDataAdapter _clmDataAdapter = new ClaimDataAdapter();

        /// <summary>
        /// Request-level processor supplied by the caller. Many methods read its flags directly,
        /// such as travel request, submit draft and approve by admin, and ValueBind copies its
        /// request flags onto each per-card processor. It must therefore be assigned before calling
        /// anything that reaches the batch methods or GetClaimCard with a null flag. Error text
        /// meant for the caller is also written to its ErrorMessage.
        /// </summary>
        public IClaimCardProcess ClmCardProcessor { get; set; }

        #region ClaimDataProvider
        /// <summary>
        /// Looks up the claim-code definition for one code. BindClaimCardReload uses the same
        /// adapter call to attach it to cards, and later steps read its Process_Method,
        /// Template_FileName, Flow_Group and Is_Transport_Claim.
        /// </summary>
        public ClaimCodeItem GetClaimCodeInfo(ref DbConnect dbConn, string sClaimCode)
        {
            return _clmDataAdapter.GetClaimCodeInfo(ref dbConn, sClaimCode);
        }

        #endregion

        #region ClaimDataManager

        /// <summary>
        /// Returns the amount the adapter computes for the parameter's query. SubmitClaimCard fills
        /// only TransNo and IsTravelRequest before calling it when it chooses a limit-based
        /// approval flow.
        /// </summary>
        public double GetClaimableAmount(ref DbConnect dbConn, AdapterParameter prmClmData)
        {
            return _clmDataAdapter.GetClaimableAmount(ref dbConn, prmClmData);
        }

        /// <summary>
        /// Each card gets its own processor. The implementation comes from Provider, keyed by this
        /// class's namespace and the card's claim-code Process_Method, so cards with different
        /// process methods can get different rules. ValueBind then loads session settings and the
        /// current request flags into it before it is returned.
        /// </summary>
        private IClaimCardProcess GetProcessor(ClaimCardItem cards)
        {
            var processor = Provider<IClaimCardProcess>.Provide(GetType().Namespace, cards.ClaimCodeInfo.Process_Method);
            ValueBind(processor);
            return processor;
        }

        [Obsolete]
        public ClaimCardBatchItem ClaimCardBatchReload(ClaimCardBatchItem cardBatchInfo)
        {
            return cardBatchInfo;
        }

        /// <summary>
        /// Loads every card under one transaction number and attaches claim-code and flow info to
        /// each, which later steps need: GetProcessor reads ClaimCodeInfo and approval reads
        /// FlowInfo. sStatus must not be null because it is trimmed, and a blank or whitespace
        /// value becomes an empty filter. ApproveClaimCardBatch passes the approval level here, so
        /// level 2 arrives as "2".
        /// </summary>
        public ClaimCardBatchItem GetClaimCardBatch(ref DbConnect dbConn, string sTransNo, string sStatus = "", bool bIsTravelRequest = false,bool bIsTravelRequestDetail = false)
        {
            var status = !string.IsNullOrEmpty(sStatus.Trim())
                             ? sStatus
                             : string.Empty;

            var cardBatchInfos = _clmDataAdapter.GetClaimCardBatch(ref dbConn, sTransNo, status, bIsTravelRequest,bIsTravelRequestDetail);

            // Enrichment costs two adapter calls per card, one for the claim code and one for the
            // flow rows.
            foreach (var info in cardBatchInfos)
            {
                BindClaimCardReload(ref dbConn, info);
            }

            // Only ClaimCards is assigned here. Batch properties such as Status and IsTransfered,
            // which the delete and reject checks read, are not set by this method.
            return new ClaimCardBatchItem { ClaimCards = cardBatchInfos };
        }

        /// <summary>
        /// Deletes a whole transaction in three steps: a permission check, an audit entry per
        /// stored row, then each card's approval-flow rows and card rows. It returns false with
        /// nothing deleted when the check fails. It stops at the first adapter call that reports
        /// failure, and any cards handled before that point stay removed.
        /// </summary>
        public bool RemoveClaimCardBatch(ref DbConnect dbConn, string sTransNo)
        {
            // The travel flags of ClmCardProcessor decide which kind of batch is loaded, so the
            // property must be set before this call.
            var cardBatchInfo = GetClaimCardBatch(ref dbConn, sTransNo, "",ClmCardProcessor.IsTravelRequest,ClmCardProcessor.IsTravelRequestDetail);

            //To detect current user is administrator
            var role = new SecurityRole();

            // The first card decides which processor, and so which delete permissions, apply to
            // the whole batch. An empty batch makes First throw.
            var cardInfo = cardBatchInfo.ClaimCards.First();
            var processor = GetProcessor(cardInfo);
            // The nested checks reduce to this: deletion goes ahead when entry-by-admin and
            // edit/delete are both enabled, or when the user is an eClaim administrator entering
            // as admin. It also goes ahead when pending deletes are allowed and the batch status
            // is 0 or 1, when rejected deletes are allowed and the status is 3, or when the status
            // is 0. For example, a non-admin user with no delete options on a status-1 batch fails
            // every test and gets the error message.
            if (!processor.IsEntryByAdmin || !EClaimSession.EnabledEditDeleteClaim)
            {
                if (!role.IsAdministrator(processor.IsProfileAdminOfeClaim) || !processor.IsEntryByAdmin)
                {
                    if (!(processor.IsAllowedDeletePendingRecord &&
                          (cardBatchInfo.Status == 1 || cardBatchInfo.Status == 0)))
                    {
                        if (!(processor.IsAllowedDeleteRejectedRecord && cardBatchInfo.Status == 3))
                        {
                            if (cardBatchInfo.Status != 0)
                            {
                                ClmCardProcessor.ErrorMessage = "Claim(s) cannot be deleted. There was a transaction already processed.";
                                return false;
                            }
                        }
                    }
                }
            }
            //Audit Log
            var bIsTravelRequest = processor.IsTravelRequest;
            // The audit pass reads the stored rows before any removal, so the deleted values can
            // still be written to the audit.
            var adapterCard = new ClaimCardAdapter();
            var arg = new ClaimCardAdapter.Parameter();
            arg.Query.TransNo = sTransNo;
            arg.Query.IsTravelRequest = bIsTravelRequest;
            // Both the row data and the claim template for the audit are looked up by trans number
            // and the travel-request flag.
            var dtClm = adapterCard.GetClaimData(ref dbConn, arg);
            var dtClmTemplate = adapterCard.GetClaimTemplate(ref dbConn, arg);
            // No audit is written when no rows come back, but the deletion loop below still runs.
            if (dtClm != null && dtClm.Rows.Count > 0)
            {
                // Travel requests and ordinary claims differ here only in the audit operation
                // text, category, module and table name.
                string sOps = bIsTravelRequest ? "Delete Travel Request - " : "Delete Claim Record - ";
                string sModual = bIsTravelRequest ? "Travel Request List" : "Claim List";
                string sTableName = bIsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";

                AuditDETItem clmAudit = new AuditDETItem
                {
                    Operation = sOps,
                    Category = bIsTravelRequest ? "eTravel" : "eClaim",
                    TableName = sTableName,
                    Module = sModual
                };

                // AuditDelete is called once per row index with the same data and template tables,
                // so each stored row gets its own audit entry.
                for (int iRow = 0; iRow < dtClm.Rows.Count; iRow++)
                {
                    UserControlsHelper.AuditDelete(ref dbConn, processor.LoginUser, bIsTravelRequest ? "eTravel" : "eClaim", dtClm,
                                                   dtClmTemplate,
                                                   clmAudit, iRow,true);
                }
            }

            foreach (var cardInfoT in cardBatchInfo.ClaimCards)
            {

                // Flow rows are removed first, by Rec_ID, and the card rows afterwards, by
                // Trans_No. A false from either call ends the method with false.
                if (!_clmDataAdapter.RemoveApprovalFlow(ref dbConn, cardInfoT.Rec_ID))
                {
                    return false;
                }

                if (!_clmDataAdapter.RemoveClaimCardBatch(ref dbConn, cardInfoT.Trans_No, bIsTravelRequest))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Submits every card of a transaction. For a draft submit, the draft rows first go through
        /// the processor's PreSave and are written back. Each card then goes through
        /// SubmitClaimCard, and on success the trans number may be regenerated and a notification
        /// email built. The first failure stops the loop and returns false, and cards submitted
        /// before it stay submitted.
        /// </summary>
        public bool SubmitClaimCardBatch(ref DbConnect dbConn, string sTransNo)
        {
            // As in RemoveClaimCardBatch, the batch kind comes from ClmCardProcessor's travel
            // flags, and an empty batch makes First throw.
            var cardBatchInfo = GetClaimCardBatch(ref dbConn, sTransNo, "",ClmCardProcessor.IsTravelRequest, ClmCardProcessor.IsTravelRequestDetail);

            var cardInfo = cardBatchInfo.ClaimCards.First();
            var processor = GetProcessor(cardInfo);

            var recId = string.Empty;
            var postResult = true;
            if (ClmCardProcessor.IsSubmitDraftRecord)
            {
                ClaimCardItem first = null;
                foreach (ClaimCardItem info in cardBatchInfo.ClaimCards)
                {
                    // Builds a quoted IN list for the draft update, with quotes doubled by
                    // EscapeSqlValue. For example, ids A1 and O'K give 'A1','O''K', once the
                    // trailing comma is cut below.
                    recId += "'" + EscapeSqlValue(info.Rec_ID) + "',";
                    first = info;
                }
                // Cutting the last character drops the trailing comma. First has already thrown
                // for an empty batch, so the string is never empty here.
                recId = recId.Substring(0, recId.Length - 1);
                // The loop leaves the last card in first, so the transport-or-not choice follows
                // the last card's claim code.
                if (first != null && first.ClaimCodeInfo.Is_Transport_Claim)
                {
                    postResult = ProcessSubmitDraftTransportClaim(ref dbConn, first, recId);//Process Total to Accomodate and TOTAL to Transport
                }
                else
                {
                    postResult = ProcessSubmitDraftClaim(ref dbConn, first, recId);
                }
            }

            if (!postResult)
            {
                return false;
            }

            // A non-draft submit reaches this loop directly, with postResult still true.
            foreach (ClaimCardItem info in cardBatchInfo.ClaimCards)
            {
                if (!SubmitClaimCard(ref dbConn, info))
                {
                    // A message already set deeper in the call, for example by PreSave or by the
                    // flow check in SubmitClaimCard, is kept. The connection's error text is used
                    // only when no message exists yet.
                    if (eClaimContext.Current["ErrorMsg"] == null)
                    {
                        eClaimContext.Current["ErrorMsg"] = "Submit Batch Claim - " + dbConn.ErrMsg;
                    }
                    return false;
                }
            }

            //To detect current user is administrator
            var role = new SecurityRole();

            // Trans-number regeneration and the email happen only after the whole batch has
            // succeeded, and not at all when an approver is editing.
            if (!processor.IsApproverEdit)
            {
                // Only a number containing a dash is regenerated. PostGenerateTransNo updates the
                // local sTransNo by ref, so the email below carries the new number.
                if (processor.PostGenerateTransNo && sTransNo.IndexOf('-') > -1)
                {
                    PostGenerateTransNo(ref dbConn, ref sTransNo);
                }
                // Because && binds tighter than ||, the condition below sends the email when the
                // user is neither an eClaim administrator nor entering as admin, or whenever admin
                // email notification is enabled.
                if (!processor.CancelSubmitEventNotification)
                {
                    // For self register claim, send email notification to administrator.
                    if (!role.IsAdministrator(processor.IsProfileAdminOfeClaim) && !processor.IsEntryByAdmin ||
                        EClaimSession.EnableAdminEmailNotification)
                    {
                        var eb = new EmailBuilder();
                        // AssignVariable copies mail and travel settings from the per-card
                        // processor, while the approved state passed to BuildEmail comes from
                        // ClmCardProcessor. recId is still empty unless this was a draft submit.
                        AssignVariable(processor, eb);
                        // prepare parameter for email building
                        eb.BuildEmail(ref dbConn, sTransNo, recId, string.Empty, false, ClmCardProcessor.ClaimApproved);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Resubmits selected records by Rec_ID. The batch for the incoming sTransNo is loaded only
        /// to get a processor from its first card. Each record is then reloaded on its own, its
        /// approval fields are cleared, and it is submitted. On return, sTransNo holds the last
        /// record's Trans_No, regenerated if the option applies.
        /// </summary>
        public bool SubmitClaimCard(ref DbConnect dbConn, string[] sRecId, ref string sTransNo)
        {
            var cardInfo = GetClaimCardBatch(ref dbConn, sTransNo, "", ClmCardProcessor.IsTravelRequest, ClmCardProcessor.IsTravelRequestDetail).ClaimCards.First();
            var processor = GetProcessor(cardInfo);

            foreach (var sId in sRecId)
            {
                //because card in parameter is found by tran_no. There have a rejected info. Do not lookup card again.
                var cardInfoT = GetClaimCard(ref dbConn, sId, null);
                // Resets the approval fields in memory only. SubmitClaimCard later writes whatever
                // state its flow handling assigns.
                cardInfoT.IsApproved = null;
                cardInfoT.Claim_Status = string.Empty;
                sTransNo = cardInfoT.Trans_No;

                var flowInfo = GetClaimFlowInfo(ref dbConn, sId);
                // When an admin re-enters a record that already has flow rows, those rows are
                // removed before the submit.
                if (ClmCardProcessor.IsEntryByAdmin && flowInfo.Any())
                {
                    RemoveApprovalFlow(ref dbConn, sId);
                }

                if (!SubmitClaimCard(ref dbConn, cardInfoT))
                {
                    if (eClaimContext.Current["ErrorMsg"] == null)
                    {
                        eClaimContext.Current["ErrorMsg"] = "Submit Batch Claim - " + dbConn.ErrMsg;
                    }
                    return false;
                }
            }

            // Regeneration needs a non-empty number containing a dash and the processor's
            // PostGenerateTransNo option. It uses the trans number of the last record handled in
            // the loop.
            if (!string.IsNullOrEmpty(sTransNo) && processor.PostGenerateTransNo && sTransNo.IndexOf('-') > -1)
            {
                PostGenerateTransNo(ref dbConn, ref sTransNo);
            }

            return true;
        }

        /// <summary>
        /// Approves every card of a transaction at the given level by passing the level as the
        /// status filter, and stops at the first failure. The batch query here always runs with the
        /// travel-request flag false.
        /// </summary>
        public bool ApproveClaimCardBatch(ref DbConnect dbConn, string sTransNo, string sSupCode,int iLevel)
        {
            var cardBatchInfo = GetClaimCardBatch(ref dbConn, sTransNo, iLevel.ToString(CultureInfo.InvariantCulture),false);

            foreach (var info in cardBatchInfo.ClaimCards)
            {
                if (!ApproveClaimCard(ref dbConn, info, sSupCode))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Approves each listed record on its own. Ids are trimmed, and each card is reloaded with
        /// code and flow info. An empty array returns true.
        /// </summary>
        public bool ApproveClaimCard(ref DbConnect dbConn, string[] sRecId, string sSupCode)
        {
            var ret = true;
            if (sRecId.Length != 0)
            {
                for (var i = 0; i < sRecId.Length; i++)
                {
                    var cardInfo = GetClaimCard(ref dbConn, sRecId[i].Trim(), null);
                    // The call comes before && ret, so a failed record does not stop the rest. The
                    // result is false if any record failed.
                    ret = ApproveClaimCard(ref dbConn, cardInfo, sSupCode) && ret;
                }
            }
            return ret;
        } 

        /// <summary>
        /// Approves straight from a draft. The listed records are first pushed through the
        /// processor's PreSave and written back, then approved, and then an email is built. An
        /// empty list returns true with nothing done. The method returns false as soon as draft
        /// processing or an approval fails.
        /// </summary>
        public bool ProcessAndApproveClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode)
        {
            if (sRecId.Length != 0)
            {
                // The first listed record decides the draft handling and the processor for all the
                // records.
                var card = GetClaimCard(ref dbConn, sRecId[0].Trim(), null);
                var recId = Helper.FormatInCondString(sRecId);

                var first = true;
                //To detect current user is administrator
                var role = new SecurityRole();

                // ValueBind refreshes the shared processor from the session first, because the
                // draft methods below read ClmCardProcessor flags such as IsTravelRequest and
                // IsTravelExpenses.
                ValueBind(ClmCardProcessor);
                if (card.ClaimCodeInfo.Is_Transport_Claim)
                {
                    first = ProcessSubmitDraftTransportClaim(ref dbConn, card, recId); //Process Total to Accomodate and TOTAL to Transport
                }
                else
                {
                    first = ProcessSubmitDraftClaim(ref dbConn, card, recId);
                }

                if (!first)
                {
                    return false;
                }

                var processor = GetProcessor(card);
                // Approval and the email are skipped entirely for an eClaim administrator entering
                // as admin, yet the method still returns true.
                if (!role.IsAdministrator(processor.IsProfileAdminOfeClaim) || !processor.IsEntryByAdmin)
                {
                    foreach (var sId in sRecId)
                    {
                        // Without admin approval, each record is reloaded and approved on its own,
                        // stopping at the first failure.
                        if (!processor.IsApproveByAdmin)
                        {
                            if (!ApproveClaimCard(ref dbConn, GetClaimCard(ref dbConn, sId, null), sSupCode))
                            {
                                return false;
                            }
                        }
                    }

                    // With admin approval, only the first record goes through ApproveClaimCard,
                    // after its Trans_No is replaced by the caller's sTransNo.
                    if (processor.IsApproveByAdmin && sRecId.Length != 0)
                    {
                        var approveInfo = GetClaimCard(ref dbConn, sRecId[0], null);
                        if (approveInfo != null) approveInfo.Trans_No = sTransNo;
                        if (!ApproveClaimCard(ref dbConn, approveInfo, sSupCode))
                        {
                            return false;
                        }
                    }

                    if (!processor.IsApproverEdit)
                    {
                        if (!processor.CancelSubmitEventNotification)
                        {
                            if (!processor.IsApproveByAdmin || EClaimSession.EnableAdminEmailNotification)
                            {
                                // For self register claim, send email notification to administrator.
                                var eb = new EmailBuilder();
                                AssignVariable(processor, eb);
                                // The fourth argument is "1" on this path. RejectClaimCard passes
                                // "2" and the batch submit passes an empty string.
                                eb.BuildEmail(ref dbConn, sTransNo, recId, "1", false,processor.ClaimApproved);
                            }
                        }
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Rejects each listed record with the same reason, then builds one email covering all of
        /// them. Every record is attempted even after a failure. The email is built only when all
        /// of them succeeded.
        /// </summary>
        public bool RejectClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode, string sReason)
        {
            var ret = true;
            var recId = string.Empty;

            if (sRecId.Length != 0)
            {
                ClaimCardItem cardInfo = null;

                for (var i = 0; i < sRecId.Length; i++)
                {
                    // Each card is reloaded and given the reason before its reject runs.
                    cardInfo = GetClaimCard(ref dbConn, sRecId[i].Trim(), null);
                    cardInfo.Reason = sReason;
                    ret = RejectClaimCard(ref dbConn, cardInfo, sSupCode) && ret;
                }
                // This is the same quoted list as in SubmitClaimCardBatch. For example, ids 7 and
                // 8 give '7','8'.
                recId = sRecId.Aggregate(recId, (current, sId) => current + ("'" + EscapeSqlValue(sId) + "',"));
                recId = recId.Substring(0, recId.Length - 1);
                // cardInfo holds the last card of the loop, so that card's processor decides the
                // email settings.
                var processor = GetProcessor(cardInfo);//get the first of last card
                if (ret && !processor.IsApproverEdit)
                {
                    if (!processor.CancelSubmitEventNotification)
                    {
                        if (!processor.IsApproveByAdmin || EClaimSession.EnableAdminEmailNotification)
                        {
                            // For self register claim, send email notification to administrator.
                            var eb = new EmailBuilder();
                            AssignVariable(processor, eb);
                            eb.BuildEmail(ref dbConn, sTransNo, recId, "2", false, processor.ClaimApproved);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Rejects a whole transaction. With RejectApprovedClaim on, three gates apply first: the
        /// batch status must be 2, the batch must not be transferred, and every travel-expense row
        /// for the trans number must have CLAIM_APPROVED true. Any failing gate sets ErrorMessage
        /// and rejects nothing. Otherwise the cards are rejected in order until one fails.
        /// </summary>
        public bool RejectClaimCardBatch(ref DbConnect dbConn, string sTransNo, string sSupCode, string sReason,bool bIsTravelRequest =false)
        {
            var cardBatchInfo = GetClaimCardBatch(ref dbConn, sTransNo,"", bIsTravelRequest, false);

            //Check if reject can be only perform on approved only
            if (EClaimSession.RejectApprovedClaim && cardBatchInfo.Status != 2)
            {
                ClmCardProcessor.ErrorMessage = "Claim(s) cannot be rejected. There was a transaction which has not been approved yet.";
                return false;
            }

            if (EClaimSession.RejectApprovedClaim && cardBatchInfo.IsTransfered)
            {
                ClmCardProcessor.ErrorMessage = "Claim(s) cannot be rejected. There was a transaction which has been transfer to payroll.";
                return false;
            }

            if (EClaimSession.RejectApprovedClaim && cardBatchInfo.Status == 2)
            {
                var adap = new ClaimCardAdapter();
                DataTable dataTableResult = adap.GetTravelExpIdStatus(ref dbConn, sTransNo);

                if (dataTableResult != null)
                {
                    if (dataTableResult.Rows.Count > 0)
                    {
                        // For example, two linked rows with CLAIM_APPROVED true and false make Any
                        // true, so the reject is refused.
                        if (dataTableResult.Rows.Cast<DataRow>().Any(row => !row["CLAIM_APPROVED"].ToBoolean()))
                        {
                            ClmCardProcessor.ErrorMessage =
                                "Claim(s) cannot be rejected. There was a travel expenses which has not been rejected yet.";
                            return false;
                        }
                    }
                }
            }

            // sReason must not be null because it is trimmed. The same trimmed reason goes on
            // every card.
            foreach (var info in cardBatchInfo.ClaimCards)
            {
                info.Reason = sReason.Trim();
                if (!RejectClaimCard(ref dbConn, info, sSupCode))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the draft rows for one card, or for the Rec_ID list in sRecId, into a dataset. The
        /// card's processor then runs PreSave on them, and the dataset is written back. Nothing is
        /// written when PreSave fails; its message goes into eClaimContext instead. The table,
        /// columns and travel mode come from ClmCardProcessor, not from the card.
        /// </summary>
        public bool ProcessSubmitDraftClaim(ref DbConnect dbConn, ClaimCardItem card, string sRecId = "")
        {
            //Prepare temp.
            //In this way, combine with ProcessImportClaim()

            IAdapter iAd = null;
            // SwitchDbType sets iAd to an adapter for the connection's DbSource. The select and
            // the update below both run through it.
            AdapterHelper.SwitchDbType(ref dbConn, ref iAd, dbConn.DbSource);
            var helper = new GridHelper();

            //Important
            //1. When process draft, may change table dynamically (e.g back date draft claim to MEDICAL_BAK
            //2. Because process DRAFT is via browsing mechanism between pages & same page, sometime the initial employee no is incorrect
            //*** In fact, we use first record may trigger many issue. So better if provide ClmCardProcessor.
            //*** Draft must be same card type, else must use ProcessAndApproveClaimCard()

            //SELECT TABLE STRUCTURE
            var tableInfo = new TableInfo
            {
                TableName = ClmCardProcessor.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL"
            };

            // Primary columns come from the live table, while data columns come from the claim
            // template or, for travel expenses, from the travel-expense template.
            tableInfo.PrimaryColumns = helper.GetPrimaryColumns(dbConn, tableInfo.TableName).ToArray();

            tableInfo.Columns = !ClmCardProcessor.IsTravelExpenses
                                    ? Helper.GetColumns(card.ClaimCodeInfo.Template_FileName, ClmCardProcessor.IsTravelRequest).ToArray()
                                    : GetTravelExpensesCol(ref dbConn, ClmCardProcessor.TravelExpTemplateFileName);

            //Update query
            var strCondition = "REC_ID = '" + EscapeSqlValue(card.Rec_ID) + "' ";
            // sRecId is placed verbatim inside IN(...), so callers pass a list that is already
            // quoted and escaped, as SubmitClaimCardBatch builds it. An empty value falls back to
            // the card's own escaped Rec_ID.
            if (!string.IsNullOrEmpty(sRecId))
            {
                strCondition = "REC_ID IN(" + sRecId + ") ";
            }

            iAd.SetAdapter(helper.AssembleSelectCommand(tableInfo.Columns, tableInfo.TableName, strCondition, false, null),tableInfo);
            // PreSave receives the DataView over the first loaded table. Edits made through it
            // change that table in iAd.DS, which Update then writes.
            var dv = iAd.DS.Tables[0].DefaultView;

            var processor = GetProcessor(card);
            // PreSave gets row index 0 and the card here, while ProcessImportClaim calls it with a
            // caller-chosen index.
            if (!processor.PreSave(ref dbConn, dv, 0, card))
            {
                eClaimContext.Current["ErrorMsg"] = processor.ErrorMessage;
                //user defined function: if error =>rollback auditTrail
                return false;
            }

            iAd.Update(iAd.DS);
            return true;
        }

        /// <summary>
        /// Transport version of the draft step. It always reads MEDICAL with the card's template
        /// columns. It needs a non-empty sRecId list, because it has no single-record fallback.
        /// </summary>
        public bool ProcessSubmitDraftTransportClaim(ref DbConnect dbConn, ClaimCardItem card, string sRecId)
        {
            //Prepare temp.
            //In this way, combine with ProcessImportClaim()

            IAdapter iAd = null;
            AdapterHelper.SwitchDbType(ref dbConn, ref iAd, dbConn.DbSource);
            var helper = new GridHelper();

            //Important
            //1. When process draft, may change table dynamically (e.g back date draft claim to MEDICAL_BAK
            //2. Because process DRAFT is via browsing mechanism between pages & same page, sometime the initial employee no is incorrect
            //*** In fact, we use first record may trigger many issue. So better if provide ClmCardProcessor.
            //*** Draft must be same card type, else must use ProcessAndApproveClaimCard()

            //SELECT TABLE STRUCTURE
            var tableInfo = new TableInfo
            {
                TableName = "MEDICAL"
            };

            tableInfo.PrimaryColumns = helper.GetPrimaryColumns(dbConn, tableInfo.TableName).ToArray();

            tableInfo.Columns = Helper.GetColumns(card.ClaimCodeInfo.Template_FileName, ClmCardProcessor.IsTravelRequest).ToArray();
            
            //Update query
            var strCondition = "REC_ID IN (" + sRecId + ") ";

            iAd.SetAdapter(helper.AssembleSelectCommand(tableInfo.Columns, "MEDICAL", strCondition, false, null),tableInfo);
            var dv = iAd.DS.Tables[0].DefaultView;

            var processor = GetProcessor(card);
            if (!processor.PreSave(ref dbConn, dv, 0, card))
            {
                eClaimContext.Current["ErrorMsg"] = processor.ErrorMessage;
                //user defined function: if error =>rollback auditTrail
                return false;
            }

            // As in the non-transport version, this write happens only after PreSave has accepted
            // the rows.
            iAd.Update(iAd.DS);
            return true;
        }

        /// <summary>
        /// Runs PreSave for an imported row, at index in the caller's DataView, using the first
        /// card's processor. Unlike the draft methods, it writes nothing back itself. An empty
        /// batch makes First throw.
        /// </summary>
        public bool ProcessImportClaim(ref DbConnect dbConn, ClaimCardBatchItem cardBatch, DataView dv, int index)
        {
            var processor = GetProcessor(cardBatch.ClaimCards.First());

            if (!processor.PreSave(ref dbConn, dv, index, cardBatch.ClaimCards.First()))
            {
                eClaimContext.Current["ErrorMsg"] = processor.ErrorMessage;
                //user defined function: if error =>rollback auditTrail
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces only the card's claim-code info and returns the same instance.
        /// </summary>
        public ClaimCardItem ClaimCardCodeReload(ref DbConnect dbConn, ClaimCardItem cardInfo)
        {
            cardInfo.ClaimCodeInfo = _clmDataAdapter.GetClaimCodeInfo(ref dbConn, cardInfo.Claim_Code);
            return cardInfo;
        }

        /// <summary>
        /// Replaces only the card's flow rows and returns the same instance.
        /// </summary>
        public ClaimCardItem ClaimCardFlowReload(ref DbConnect dbConn, ClaimCardItem cardInfo)
        {
            cardInfo.FlowInfo = _clmDataAdapter.GetClaimFlowInfo(ref dbConn, cardInfo.Rec_ID);
            return cardInfo;
        }

        /// <summary>
        /// Refreshes both the code info and the flow info on the card passed in. The returned
        /// object is that same card.
        /// </summary>
        public ClaimCardItem BindClaimCardReload(ref DbConnect dbConn, ClaimCardItem cardInfo)
        {
            cardInfo.ClaimCodeInfo = _clmDataAdapter.GetClaimCodeInfo(ref dbConn, cardInfo.Claim_Code);
            cardInfo.FlowInfo = _clmDataAdapter.GetClaimFlowInfo(ref dbConn, cardInfo.Rec_ID);
            return cardInfo;
        }

        /// <summary>
        /// A null flag means ClmCardProcessor.IsTravelRequest is used, so that property must then
        /// be set. The card comes back with code and flow info attached, which GetProcessor and the
        /// approval methods need.
        /// </summary>
        public ClaimCardItem GetClaimCard(ref DbConnect dbConn, string sRecId,bool? bIsTravelRequest)
        {
            var cardInfo = _clmDataAdapter.GetClaimCard(ref dbConn, sRecId, bIsTravelRequest.HasValue ? bIsTravelRequest.Value : ClmCardProcessor.IsTravelRequest);
            cardInfo = BindClaimCardReload(ref dbConn, cardInfo);
            return cardInfo;
        }

        public bool UpdateClaimCard(ref DbConnect dbConn, ClaimCardItem cardInfo)
        {
            var processor = GetProcessor(cardInfo);

            var parameter = new ClaimDataAdapter.Parameter
                            {
                                Query =
                                    {
                                        IsTravelRequest = processor.IsTravelRequest,
                                        IsAdminApprove = processor.IsApproveByAdmin,
                                        IsEnabledStandIn = processor.IsEnabledStandIn, // [Task #234] When enabled Stand-in function
                                    }
                            };

            return _clmDataAdapter.UpdateClaimCard(ref dbConn, cardInfo, parameter);
        }

        /// <summary>
        /// Submits one card. Status 2 or 3 returns true with no change. An eClaim administrator or
        /// an admin entry skips the flow: GL posting runs, then the card is marked approved with
        /// Claim_Status "100". Everyone else gets approval-flow rows created for status 0 or 1, and
        /// the card then moves through ProcessClaimCard to its first pending level.
        /// </summary>
        public bool SubmitClaimCard(ref DbConnect dbConn, ClaimCardItem cardInfo)
        {
            if (cardInfo.Status == 2 || cardInfo.Status ==3)
            {
                return true;
            }

            var processor = GetProcessor(cardInfo);

            // to detect current user is administrator 
            var role = new SecurityRole();

            // The level passed to GlPosting is the card's own highest pending level, so
            // GlPosting's final-approval test always matches here. For example, a card with no
            // pending rows gives 0 on both sides.
            if (role.IsAdministrator(processor.IsProfileAdminOfeClaim) || processor.IsEntryByAdmin)
            {
                //Post GL
                var strMessage = string.Empty;
                if (!GlPosting(ref dbConn, cardInfo, new ClaimFlowItem { Level = GetMaxApprovalLevel(cardInfo.FlowInfo.ToArray()) },
                    ref strMessage))
                {
                    // On GL failure, the returned text is appended to the stored message and saved
                    // before returning, and dbConn.ErrMsg tells batch callers what failed.
                    _clmDataAdapter.UpdateClaimCardMessage(ref dbConn,
                                                          new ClaimCardItem
                                                          {
                                                              Rec_ID = cardInfo.Rec_ID,
                                                              Message = cardInfo.Message + strMessage
                                                          });
                    dbConn.ErrMsg = "GL Posting Fail";
                    return false;
                }
                // On success, the posting text stays on the card and is written by the update
                // below.
                cardInfo.Message += strMessage;

                cardInfo.IsApproved = true;
                cardInfo.Claim_Status = "100";

                // With StampPeriod on, the whole trans number is stamped with the login period
                // before the card is updated.
                if (EClaimSession.StampPeriod)
                {
                    var approvalAdapter = new ClmStdGlAdapter();
                    approvalAdapter.StampRecordWithPayrollPeriod(ref dbConn, cardInfo.Trans_No,
                                                                 LoginSession.Period,
                                                                 string.Empty);
                }

                return UpdateClaimCard(ref dbConn, cardInfo);
            }

            // Only status 0 or 1 creates flow rows. Any other status goes straight to the flow
            // check below with the rows already stored.
            if (cardInfo.Status == 0 || cardInfo.Status == 1)
            {
                //When enabled RE-SUBMIT EVENT - Flow info need to remove
                //When enabled EDIT RECORD EVENT -  Flow info need to remove
                if (processor.IsReSubmitEvent || processor.IsEditRecordEvent)
                {
                    RemoveApprovalFlow(ref dbConn, cardInfo.Rec_ID);
                    cardInfo.Current_Supervisor_Code = "";
                    cardInfo.Current_Stin_Code = ""; // [Task #234] When enabled Stand-in function
                }

                var apprParameter = new ClaimDataAdapter.Parameter
                                            {
                                                Query =
                                                    {
                                                        IsEnabledLeaveApprover = processor.IsEnabledLeaveApprover
                                                    }
                                            };

                // The new flow row carries only identity fields taken from the card and its code;
                // levels and supervisors are not set here.
                var flowInfo = CreateClaimFlow(cardInfo);
                // Three flow strategies apply in priority order. Self-selected approvers are used
                // when a list is present. Limit-based routing is used when that option and an
                // employee category code are set. Otherwise the default flow is used, optionally
                // following a main record's flow group.
                if (processor.IsSelfSelectApproval && processor.SelfSelectApproverList != null)
                {
                    apprParameter.Query.IsSelfSelectApproval = processor.IsSelfSelectApproval;
                    apprParameter.Query.DtSelfSelectApproverList = processor.SelfSelectApproverList;
                    InsertApprovalFlow(ref dbConn, flowInfo, apprParameter);

                }
                else if (processor.IsLimitApprovalFlowApproach && !string.IsNullOrEmpty(processor.EmpCategoryCode))
                {
                    // A fresh parameter is used here, so the leave-approver flag set above does
                    // not reach the limit-based path.
                    apprParameter = new ClaimDataAdapter.Parameter();

                    apprParameter.Query.IsTravelRequest = ClmCardProcessor.IsTravelRequest;
                    apprParameter.Query.TransNo = cardInfo.Trans_No; 
                    // The claimable amount covers the whole trans number, and it goes with the
                    // category column and code to InsertLimitApprovalFlow. A false result fails
                    // the submit with a message.
                    var claimAmount = GetClaimableAmount(ref dbConn, apprParameter);

                    var approvalCatColumn = Helper.GetApprovalCategory(processor.NewApprovalCategory, "CODE");

                    // The category code comes from the employee's own record or from the
                    // transaction, depending on IsRouteToSelfCategory.
                    var approvalCatCode = GetApprovalCategoryCode(ref dbConn, cardInfo.Trans_No, cardInfo.Emp_No, approvalCatColumn);

                    if (!InsertLimitApprovalFlow(ref dbConn, flowInfo, claimAmount, approvalCatColumn, approvalCatCode))
                    {
                        eClaimContext.Current["ErrorMsg"] = "Your approval flow is not found. Please contact Administrator for further assistance.";
                        return false;
                    }
                }
                else
                {
                    // When a main trans number is given, its flow group is looked up and passed
                    // on, so this record follows the same group.
                    if (!string.IsNullOrEmpty(processor.RgsMainTransNo))
                    {
                        //Just copy for navigate purpose only
                        var parentTransNo = processor.RgsMainTransNo;
                        var claimFlowAdapter = new ClaimFlowAdapter();

                        apprParameter.Query.FollowMainRecordFlowGroup =
                            claimFlowAdapter.GetClaimFlowGroupBasedOnTransNo(ref dbConn,
                                                                             parentTransNo);
                    }

                    InsertApprovalFlow(ref dbConn, flowInfo, apprParameter);
                    
                }
            }

            // Whichever strategy ran, the card must now have flow rows. With none, the submit
            // fails with a message and the card is not updated.
            var flowInfo1 = GetClaimFlowInfo(ref dbConn, cardInfo.Rec_ID);
            if (flowInfo1 == null || !flowInfo1.Any())
            {
                eClaimContext.Current["ErrorMsg"] = "Failed to capture approval flow. Please resubmit again.";
                return false;
            }

            // With reject false, ProcessClaimCard moves the card to its first pending level, or
            // approves it when no level is pending.
            return ProcessClaimCard(ref dbConn, cardInfo, false);
        }

        /// <summary>
        /// Recomputes a card's approval state from the stored flow rows and writes the card. On
        /// reject, it either sends the card back to the first level (revert flow) or marks it
        /// rejected. Otherwise it marks the card approved when no level is pending, or points it at
        /// the next pending level. When the same supervisor holds that level, it approves one extra
        /// level in the same call.
        /// </summary>
        private bool ProcessClaimCard(ref DbConnect dbConn, ClaimCardItem cardInfo, bool bIsReject)
        {
            // Flow rows are reloaded here, so the changes UpdateApprovalFlow wrote just before are
            // seen.
            cardInfo.FlowInfo = GetClaimFlowInfo(ref dbConn, cardInfo.Rec_ID);
            var flowInfo = GetNextFlowInfoForApproval(cardInfo.FlowInfo.ToArray());

            // In the reject case, with RevertFlow on and RevertFlowClaimCode containing the card's
            // code, a rejection that leaves no pending level resets the flow and reopens the card
            // at the lowest level. The code match is a substring test on the configured string.
            if (bIsReject)
            {
                //INTERCEPT FOR REJECT EVENT - CLM015 and CLM019
                if (EClaimSession.RevertFlow
                    && !string.IsNullOrEmpty(EClaimSession.RevertFlowClaimCode)
                    && EClaimSession.RevertFlowClaimCode.Contains(cardInfo.Claim_Code)
                        && flowInfo == null
                    )
                {
                    // GetFirstFlowInfoForApproval takes the lowest level whether or not it already
                    // has an approver.
                    flowInfo = GetFirstFlowInfoForApproval(cardInfo.FlowInfo.ToArray());
                    ResetApprovalFlow(ref dbConn, flowInfo, ClmCardProcessor.IsApproveByAdmin);

                    cardInfo.Claim_Status = flowInfo.Level.ToString(CultureInfo.InvariantCulture);
                    cardInfo.Current_Supervisor_Code = flowInfo.Supervisor_Code;
                    cardInfo.Current_Stin_Code = flowInfo.StandIn; // [Task #234] When enabled Stand-in function
                    cardInfo.IsApproved = null;
                }
                else
                {
                    // In every other reject case the card is simply marked not approved, even when
                    // later levels are still pending.
                    cardInfo.IsApproved = false;
                }
            }
            else
            {
                // No pending level after approval means the card is fully approved, and
                // Claim_Status is left as it was.
                if (flowInfo == null)
                {                    
                    cardInfo.IsApproved = true;
                }
                else
                {
                    // This branch handles the same supervisor on consecutive levels. When the
                    // supervisor recorded on the card also holds the next pending level, that
                    // level counts as approved by them in the same call.
                    if (cardInfo.Current_Supervisor_Code == flowInfo.Supervisor_Code)
                    {
                        cardInfo.Claim_Status = flowInfo.Level.ToString();
                        cardInfo.Current_Supervisor_Code = flowInfo.Supervisor_Code;
                        cardInfo.Current_Stin_Code = flowInfo.StandIn; // [Task #234] When enabled Stand-in function
                        // Setting Approver in memory is what lets the next lookup move past this
                        // level, as long as cardInfo.FlowInfo holds this same item.
                        flowInfo.Approver = cardInfo.Current_Supervisor_Code;

                        // For example, say levels 1 and 2 are held by A and level 3 by B. After A
                        // approves level 1, level 2 is approved here too, and the card moves to
                        // level 3 with B as current supervisor and IsApproved null.
                        var flowInfoSame = GetNextFlowInfoForApproval(cardInfo.FlowInfo.ToArray());
                        if (flowInfoSame == null)
                        {
                            cardInfo.IsApproved = true;
                        }
                        else
                        {
                            cardInfo.IsApproved = null;
                            cardInfo.Claim_Status = flowInfoSame.Level.ToString();
                            cardInfo.Current_Supervisor_Code = flowInfoSame.Supervisor_Code;
                            cardInfo.Current_Stin_Code = flowInfoSame.StandIn;
                        }

                        // Both the level approved here and the card are written before returning.
                        UpdateApprovalFlow(ref dbConn, flowInfo, ClmCardProcessor.IsApproveByAdmin);
                        UpdateClaimCard(ref dbConn, cardInfo);
                        return true;
                    }

                    cardInfo.Claim_Status = flowInfo.Level.ToString();
                    cardInfo.Current_Supervisor_Code = flowInfo.Supervisor_Code;
                    cardInfo.Current_Stin_Code = flowInfo.StandIn; // [Task #234] When enabled Stand-in function

                    cardInfo.IsApproved = null;
                }
            }

            return UpdateClaimCard(ref dbConn, cardInfo);
        }

        /// <summary>
        /// Approves the lowest pending level of a card for sSupCode. GL posting runs first, and a
        /// failure stops the approval with the message saved. With no pending level, the method
        /// returns true after the GL step without changing the flow or the card. Otherwise the
        /// level is marked approved and written, payroll-period stamping may run, and
        /// ProcessClaimCard advances the card.
        /// </summary>
        public bool ApproveClaimCard(ref DbConnect dbConn, ClaimCardItem cardInfo, string sSupCode)
        {
            var flowInfo = GetNextFlowInfoForApproval(cardInfo.FlowInfo.ToArray());

            //Post GL
            var strMessage = string.Empty;
            // GlPosting posts only when this level is the highest pending one, so approvals at
            // earlier levels pass through it without posting.
            if (!GlPosting(ref dbConn, cardInfo, flowInfo, ref strMessage))
            {
                _clmDataAdapter.UpdateClaimCardMessage(ref dbConn,
                                                      new ClaimCardItem
                                                      {
                                                          Rec_ID = cardInfo.Rec_ID,
                                                          Message = cardInfo.Message + strMessage
                                                      });
                dbConn.ErrMsg = "GL Posting Fail";
                return false;
            }
            cardInfo.Message += strMessage;

            // The approver becomes the card's current supervisor, which ProcessClaimCard compares
            // against the next level to detect the same person.
            if (flowInfo != null)
            {
                flowInfo.IsApproved = true;
                flowInfo.Approver = sSupCode;
                flowInfo.Trans_No = cardInfo.Trans_No;
                cardInfo.Current_Supervisor_Code = sSupCode;

                UpdateApprovalFlow(ref dbConn, flowInfo, ClmCardProcessor.IsApproveByAdmin);
                if (EClaimSession.StampPeriod)
                {
                    var approvalAdapter = new ClmStdGlAdapter();

                    // nextFlowInfo is read from the card's in-memory flow list after this level
                    // was marked. It gives the following level only when that list holds the
                    // marked item.
                    var nextFlowInfo = GetNextFlowInfoForApproval(cardInfo.FlowInfo.ToArray());
                    // The trans number is stamped when admin approval is on or no level remains.
                    // When the same supervisor holds the next level, it is stamped only if nothing
                    // remains after that level, matching the extra approval that ProcessClaimCard
                    // makes.
                    if (ClmCardProcessor.IsApproveByAdmin || nextFlowInfo == null)
                    {
                        approvalAdapter.StampRecordWithPayrollPeriod(ref dbConn, cardInfo.Trans_No,
                                                                     LoginSession.Period,
                                                                     string.Empty);
                    }
                    else if (cardInfo.Current_Supervisor_Code == nextFlowInfo.Supervisor_Code)
                    {
                        cardInfo.Claim_Status = nextFlowInfo.Level.ToString(CultureInfo.InvariantCulture);
                        cardInfo.Current_Supervisor_Code = nextFlowInfo.Supervisor_Code;
                        cardInfo.Current_Stin_Code = nextFlowInfo.StandIn;
                        nextFlowInfo.Approver = cardInfo.Current_Supervisor_Code;

                        //STAMP IF CONSECUTIVE PERSONS. Else stamp same period again
                        var nextNextFlowInfo = GetNextFlowInfoForApproval(cardInfo.FlowInfo.ToArray());
                        if (nextNextFlowInfo == null)
                        {
                            approvalAdapter.StampRecordWithPayrollPeriod(ref dbConn, cardInfo.Trans_No,
                                                                LoginSession.Period,
                                                                string.Empty);
                        }
                    }
                }

                // ProcessClaimCard reloads the flow rows and writes the card's new level or its
                // approval.
                return ProcessClaimCard(ref dbConn, cardInfo, false);
            }
            return true;
        }

        /// <summary>
        /// Marks the lowest pending level as rejected by sSupCode, then lets ProcessClaimCard
        /// choose between revert and reject. With no pending level, no flow row changes, but the
        /// card still goes through reject handling.
        /// </summary>
        public bool RejectClaimCard(ref DbConnect dbConn, ClaimCardItem cardInfo, string sSupCode)
        {
            var flowInfo = GetNextFlowInfoForApproval(cardInfo.FlowInfo.ToArray());
            
            if (flowInfo != null)
            {
                flowInfo.Claim_Type = cardInfo.Claim_Code;
                flowInfo.Trans_No = cardInfo.Trans_No;
                flowInfo.IsApproved = false;
                flowInfo.Approver = sSupCode;

                UpdateApprovalFlow(ref dbConn, flowInfo, ClmCardProcessor.IsApproveByAdmin);
            }
            return ProcessClaimCard(ref dbConn, cardInfo, true);
        }

        public bool RemoveApprovalFlow(ref DbConnect dbConn, string sRecId)
        {
            return _clmDataAdapter.RemoveApprovalFlow(ref dbConn, sRecId);
        }

        [Obsolete]
        public void SubmitClaimCards(ref DbConnect dbConn, ClaimCardItem[] cardInfoes)
        {
            foreach (var cardInfo in cardInfoes)
            {
                SubmitClaimCard(ref dbConn, cardInfo);
            }
        }

        /// <summary>
        /// Passes the resubmit values straight to the adapter; no processor or session data is
        /// involved.
        /// </summary>
        public bool UpdateResubmitRecord(ref DbConnect dbConn, bool bIsTravelRequest, string sRecId, string sClaimApproved,string sStatus, DateTime dtApplyDate)
        {
            return _clmDataAdapter.UpdateResubmitRecord(ref dbConn, bIsTravelRequest, sRecId,sClaimApproved,sStatus,dtApplyDate);
        }

        /// <summary>
        /// A row is pending when Approver equals the empty string; a null Approver does not count
        /// as pending. Returns the pending row with the lowest Level, or null when there is none.
        /// For example, level 1 with approver A plus levels 2 and 3 empty gives level 2.
        /// </summary>
        public ClaimFlowItem GetNextFlowInfoForApproval(ClaimFlowItem[] flowInfoes)
        {
            return flowInfoes.Count(o => o.Approver == "") == 0
                       ? null
                       : flowInfoes.Where(m => m.Approver == "").OrderBy(m => m.Level).First();
        }

        /// <summary>
        /// Returns the highest pending Level, or 0 when there is none; the example above gives 3.
        /// GlPosting treats a match with this value as the final approval.
        /// </summary>
        public int GetMaxApprovalLevel(ClaimFlowItem[] flowInfoes)
        {
            return flowInfoes.Count(o => o.Approver == "") == 0
                       ? 0
                       : flowInfoes.Where(m => m.Approver == "").OrderByDescending(m => m.Level).Select(m=>m.Level).First();
        }

        /// <summary>
        /// Returns the lowest Level among all rows, approved or not. An empty array makes First
        /// throw.
        /// </summary>
        public ClaimFlowItem GetFirstFlowInfoForApproval(ClaimFlowItem[] flowInfoes)
        {
            return flowInfoes.OrderBy(m => m.Level).First();
        }

        public IEnumerable<ClaimFlowItem> GetClaimFlowInfo(ref DbConnect dbConn, string sRecId)
        {
            return _clmDataAdapter.GetClaimFlowInfo(ref dbConn, sRecId);
        }

        /// <summary>
        /// Needs card.ClaimCodeInfo loaded, because the claim type and flow group come from it
        /// rather than from the card's Claim_Code.
        /// </summary>
        public ClaimFlowItem CreateClaimFlow(ClaimCardItem card)
        {
            return new ClaimFlowItem
                   {
                       Emp_No = card.Emp_No,
                       Rec_ID = card.Rec_ID,
                       Claim_Type = card.ClaimCodeInfo.Claim_Code,
                       Flow_Group = card.ClaimCodeInfo.Flow_Group,
                       Trans_No = card.Trans_No
                   };
        }

        public void InsertApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo, AdapterParameter prmClmData) //approval limit condition
        {
            _clmDataAdapter.InsertApprovalFlow(ref dbConn, flowInfo, prmClmData);
        }

        public void InsertExistingApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo) 
        {
            _clmDataAdapter.InsertExistingApprovalFlow(ref dbConn, flowInfo);
        }

        public void UpdateApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo, bool bIsAdminApprove)
        {
            _clmDataAdapter.UpdateApprovalFlow(ref dbConn, flowInfo, bIsAdminApprove);
        }

        public void ResetApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo, bool bIsAdminApprove)
        {
            _clmDataAdapter.ResetApprovalFlow(ref dbConn, flowInfo, bIsAdminApprove);
        }

        public bool InsertLimitApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo, double dClaimAmount, string sLimitApprovalCatColumnName, string sApprovalCatCode)
        {
            return _clmDataAdapter.InsertLimitApprovalFlow(ref dbConn, flowInfo, dClaimAmount, sLimitApprovalCatColumnName, sApprovalCatCode);
        }

        /// <summary>
        /// Chooses the source of the approval category code. It uses the employee's own category
        /// column when routing to self category is configured, and otherwise the code stored for
        /// the trans number.
        /// </summary>
        public string GetApprovalCategoryCode(ref DbConnect dbConn, string sTransNo, string sEmpNo,string sColName)
        {
            var isRouteToSelfCate = IsRouteToSelfCategory(ref dbConn);
            if (isRouteToSelfCate)
            {
                return GetEmployeeAppCategory(ref dbConn, sColName, sEmpNo);
            }
            return GetCategoryCode(ref dbConn, sTransNo);
        }

        public bool IsRouteToSelfCategory(ref DbConnect dbConn)
        {
            return _clmDataAdapter.IsRouteToSelfCategory(ref dbConn);
        }
        public string GetEmployeeAppCategory(ref DbConnect dbConn, string sColName,string sEmpNo)
        {
            return _clmDataAdapter.GetEmployeeAppCategory(ref dbConn, sColName, sEmpNo);
        }
        public string GetCategoryCode(ref DbConnect dbConn, string sTransNo)
        {
            return _clmDataAdapter.GetCategoryCode(ref dbConn, sTransNo);
        }

        /// <summary>
        /// Loads a processor with every setting it may need. Configuration comes first, from the
        /// login token, LoginSession and EClaimSession. Then, when ClmCardProcessor is set, the
        /// request flags of the current operation are copied. It must run inside a web request
        /// whose session holds a LoginToken, because the token is cast directly.
        /// </summary>
        public void ValueBind(IClaimCardProcess clmCardProcessor)
        {
            clmCardProcessor.IsProfileAdminOfeClaim = ((LoginToken)HttpContext.Current.Session["LoginToken"]).IsProfileAdminOfeClaim;
            clmCardProcessor.IsEnabledLeaveApprover = EClaimSession.EnableLvAppr;
            clmCardProcessor.EnableEntitlementAdjustment = EClaimSession.EnableEntitlementAdjustment;
            clmCardProcessor.EmpYearlyEntitlement =
                EClaimSession.EmpYearlyEntitlement;           
            clmCardProcessor.ProratedYearlyEnt =
                EClaimSession.ProratedYearlyEnt;                             
            clmCardProcessor.LoginDate = LoginSession.LoginDate.ToDateTime();
            clmCardProcessor.LoginCompany = LoginSession.Company;
            clmCardProcessor.EmpNo = LoginSession.EmpNo; //AdministratorDataProvider        
            clmCardProcessor.BlockYearDateType = EClaimSession.BlockYearDateType;//APDENTCARD
            clmCardProcessor.ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint;// FOREIGN EXCHANGE
            clmCardProcessor.IsShowCurrentMonthTaken = EClaimSession.ShowCurrentMonthTaken;//TRANSPT
            clmCardProcessor.IsMileageDeduction = EClaimSession.IsMileageDeduction; // TRANSPT
            //IF NULL or EMPTY = FARE or MILE
            clmCardProcessor.MileageDectionForFareMethod = EClaimSession.MileageDectionForFareMethod ?? ""; // TRANSPT
            clmCardProcessor.MileageDectionForMileMethod = EClaimSession.MileageDectionForMileMethod ?? ""; // TRANSPT
            clmCardProcessor.CyvemexBirthdayClaimRange = EClaimSession.BirthdayClaimRange; // APBIRTHDAYDT
            clmCardProcessor.TelratraServiceMonthForDental = EClaimSession.ServiceMonthForDental; //APDENTSERVICE
            clmCardProcessor.TelratraOtLunchHour = EClaimSession.OtLunchHour; //APOTHOUR
            clmCardProcessor.TelratraOtDinnerHour = EClaimSession.OtDinnerHour;   // APOTHOUR
            clmCardProcessor.TelratraLimitOtSalary = EClaimSession.LimitOTSalary;//APOTHOUR
            clmCardProcessor.DbGarvovanTransCode = EClaimSession.DbGarvovan_TransCode; // APUPL_T35, APDOWNLD_T35
            clmCardProcessor.RgsLdsDeductionCode = EClaimSession.RgsLdsDeductionCode;
            clmCardProcessor.RgsFlexiDeductionCode = EClaimSession.RgsFlexiDeductionCode;
            clmCardProcessor.FinancialYearStartMonth = EClaimSession.FinancialYearStartMonth;
            clmCardProcessor.TravelExpensesCode = EClaimSession.TravelExpCode;
            clmCardProcessor.IsEnabledStandIn = EClaimSession.EnabledStandIn;
            clmCardProcessor.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;
            clmCardProcessor.DisableOnSubmitEmailAlert = EClaimSession.DisableOnSubmitEmailAlert;

            //Email
            clmCardProcessor.EnabledEmailCc = EClaimSession.EnabledEmailCc;
            clmCardProcessor.AdministratorEmail = EClaimSession.AdminEmail;
            clmCardProcessor.AdminUserEmailAddress = EClaimSession.AdminUserEmailAddress;
            clmCardProcessor.HrEmailAddress = EClaimSession.HrEmailAddress;
            clmCardProcessor.SmtpAddr = EClaimSession.SMTPAddr;
            clmCardProcessor.MailQlink = EClaimSession.MailQlink;
            clmCardProcessor.MailQlink2 = EClaimSession.MailQlink2;
            clmCardProcessor.SmtpAuth = EClaimSession.SMTPAuth;
            clmCardProcessor.EnableSsl = EClaimSession.EnableSSL;
            clmCardProcessor.SmtpPort = EClaimSession.SMTP_Port;
            clmCardProcessor.SmtpAuthId = EClaimSession.SMTP_AuthId;
            clmCardProcessor.SmtpAuthPwd = EClaimSession.SMTP_AuthPwd;
            clmCardProcessor.ApplySender = EClaimSession.ApplySender;
            clmCardProcessor.ApproveSender = EClaimSession.ApproveSender;
            clmCardProcessor.IsSelfSelectApproval = EClaimSession.SelfSelectApproval;
            clmCardProcessor.PostGenerateTransNo = EClaimSession.PostGenerateTransNo;
            clmCardProcessor.EmpCategoryCode = EClaimSession.EmpCategoryCode;
            clmCardProcessor.NewApprovalCategory = EClaimSession.NewApprovalCategory;

            clmCardProcessor.TravelExpTemplateFileName = EClaimSession.TravelExpTemplateFileName;

            clmCardProcessor.IsAllowedZeroMileage = EClaimSession.IsAllowedZeroMileage;
            clmCardProcessor.IsAllowedDeletePendingRecord = EClaimSession.AllowDeletePendingRecord;

            clmCardProcessor.SlfFlexHlscCode = EClaimSession.SlfFlexHlscCode;
            clmCardProcessor.SlfFlexSyGrt10 = EClaimSession.SlfFlexSyGrt10;
            clmCardProcessor.SlfFlexSyLesser10 = EClaimSession.SlfFlexSyLesser10;
            clmCardProcessor.SlfHlscAgeGrt40 = EClaimSession.SlfHlscAgeGrt40;
            clmCardProcessor.SlfHlscAgeLesser40 = EClaimSession.SlfHlscAgeLesser40;

            clmCardProcessor.IsShowClaimRow = EClaimSession.ShowClaimRow;
            clmCardProcessor.IsHideStatusFlowEmpNo = EClaimSession.HideStatusFlowEmpNo;
            clmCardProcessor.IsShowInfoLegend = EClaimSession.ShowInfoLegend;

            clmCardProcessor.ValrobexOtClaim = EClaimSession.OtClaim;

            clmCardProcessor.IsAllowedDeleteRejectedRecord = EClaimSession.AllowDeleteRejectedRecord;

            clmCardProcessor.MailAppr = EClaimSession.MailAppr;
            clmCardProcessor.MailApprMth = EClaimSession.MailApprMth;
            clmCardProcessor.MailRjct = EClaimSession.MailRjct;
            clmCardProcessor.MailRjctMth = EClaimSession.MailRjctMth;
            clmCardProcessor.MailAlink = EClaimSession.MailAlink;
            clmCardProcessor.MailAlink2 = EClaimSession.MailAlink2;
            // Request flags are copied only from a set ClmCardProcessor; otherwise the processor
            // keeps the values it already had. When ValueBind is called on ClmCardProcessor
            // itself, these copies leave its values unchanged.
            if (ClmCardProcessor != null)
            {
                clmCardProcessor.ClaimApproved = ClmCardProcessor.ClaimApproved;
                // IsRejectedClaim is derived rather than copied. It is true only when
                // ClaimApproved is non-empty and EqualsIgnoreCase matches "0"; for example, "0"
                // gives true, while "1" or null gives false.
                clmCardProcessor.IsRejectedClaim = !string.IsNullOrEmpty(clmCardProcessor.ClaimApproved) &&
                                                   clmCardProcessor.ClaimApproved.EqualsIgnoreCase("0");
                clmCardProcessor.IsReSubmitEvent = ClmCardProcessor.IsReSubmitEvent;
                clmCardProcessor.IsTravelRequest = ClmCardProcessor.IsTravelRequest;
                clmCardProcessor.IsTravelRequestDetail = ClmCardProcessor.IsTravelRequestDetail;
                clmCardProcessor.IsTravelExpenses = ClmCardProcessor.IsTravelExpenses;
                clmCardProcessor.IsApproveByAdmin = ClmCardProcessor.IsApproveByAdmin;
                clmCardProcessor.IsEntryByAdmin = ClmCardProcessor.IsEntryByAdmin;
                clmCardProcessor.IsApprovingClaim = ClmCardProcessor.IsApprovingClaim;
                clmCardProcessor.IsApproverEdit = ClmCardProcessor.IsApproverEdit;
                clmCardProcessor.IsEditRecordEvent = ClmCardProcessor.IsEditRecordEvent;
                clmCardProcessor.IsSubmitDraftRecord = ClmCardProcessor.IsSubmitDraftRecord;
                clmCardProcessor.SelfSelectApproverList = ClmCardProcessor.SelfSelectApproverList;
                clmCardProcessor.CancelSubmitEventNotification = ClmCardProcessor.CancelSubmitEventNotification;
                clmCardProcessor.RgsMainTransNo = ClmCardProcessor.RgsMainTransNo;

                clmCardProcessor.LoginUser = ClmCardProcessor.LoginUser;

                clmCardProcessor.IsAllowedDeletePendingRecord = clmCardProcessor.IsAllowedDeletePendingRecord;
                clmCardProcessor.IsAllowedDeleteRejectedRecord = clmCardProcessor.IsAllowedDeleteRejectedRecord;
            }
        }

        /// <summary>
        /// Copies the travel, approval-mode and mail settings a processor holds onto an
        /// EmailBuilder before BuildEmail runs. The login token is taken from the current session.
        /// </summary>
        public void AssignVariable(IClaimCardProcess clmCardProcessor, EmailBuilder vEmailBuilder)
        {
            // prepare parameter for email building
            vEmailBuilder.IsTravelRequest = clmCardProcessor.IsTravelRequest;
            vEmailBuilder.IsTravelExpenses = clmCardProcessor.IsTravelExpenses;
            vEmailBuilder.TravelExpCode = clmCardProcessor.TravelExpensesCode;
            vEmailBuilder.ExgRateDecimalPoint = clmCardProcessor.ExgRateDecimalPoint;
            vEmailBuilder.IsLimitApprovalFlowApproach = clmCardProcessor.IsLimitApprovalFlowApproach;
            vEmailBuilder.DisableOnSubmitEmailAlert = clmCardProcessor.DisableOnSubmitEmailAlert;

            //Assign system config
            //USE AT ClaimDataProvider.SubmitClaimCardBatch()
            vEmailBuilder.EnabledStandIn = clmCardProcessor.IsEnabledStandIn;
            vEmailBuilder.EnabledEmailCc = clmCardProcessor.EnabledEmailCc;
            vEmailBuilder.AdminEmail = clmCardProcessor.AdministratorEmail;
            vEmailBuilder.AdminUserEmailAddress = clmCardProcessor.AdminUserEmailAddress;
            vEmailBuilder.HrEmailAddress = clmCardProcessor.HrEmailAddress;
            vEmailBuilder.SmtpAddr = clmCardProcessor.SmtpAddr;
            vEmailBuilder.MailQlink = clmCardProcessor.MailQlink;
            vEmailBuilder.MailQlink2 = clmCardProcessor.MailQlink2;
            vEmailBuilder.SmtpAuth = clmCardProcessor.SmtpAuth;
            vEmailBuilder.EnabledSsl = clmCardProcessor.EnableSsl;
            vEmailBuilder.SmtpPort = clmCardProcessor.SmtpPort;
            vEmailBuilder.SmtpAuthId = clmCardProcessor.SmtpAuthId;
            vEmailBuilder.SmtpAuthPwd = clmCardProcessor.SmtpAuthPwd;
            vEmailBuilder.ApplySender = clmCardProcessor.ApplySender;
            vEmailBuilder.ApproveSender = clmCardProcessor.ApproveSender;
            vEmailBuilder.MailAppr = clmCardProcessor.MailAppr;
            vEmailBuilder.MailApprMth = clmCardProcessor.MailApprMth;
            vEmailBuilder.MailRjct = clmCardProcessor.MailRjct;
            vEmailBuilder.MailRjctMth = clmCardProcessor.MailRjctMth;
            vEmailBuilder.MailAlink = clmCardProcessor.MailAlink;
            vEmailBuilder.MailAlink2 = clmCardProcessor.MailAlink2;

            // The email treats the sender as admin when either admin flag is set.
            vEmailBuilder.IsAdmin = clmCardProcessor.IsApproveByAdmin || clmCardProcessor.IsEntryByAdmin;

            vEmailBuilder.TokenLogin = HttpContext.Current.Session["LoginToken"] as LoginToken;
        }

        /// <summary>
        /// Returns the level a card has reached. With no pending level, it is Claim_Status
        /// converted with ToInt. With pending levels, it is the highest level that has an approver,
        /// or 1 when no level has one. For example, level 1 approved with levels 2 and 3 pending
        /// gives 1, and all levels pending also gives 1.
        /// </summary>
        public int GetCurrentApproverLevel(ref DbConnect dbConn, string sRecId,bool bIsTravelRequest)
        {
            var cardInfo = GetClaimCard(ref dbConn, sRecId, bIsTravelRequest);

            var flowInfo = GetNextFlowInfoForApproval(cardInfo.FlowInfo.ToArray());

            var level = 1;

            if (flowInfo == null)
            {
                level = cardInfo.Claim_Status.ToInt();
            }
            else
            {
                var flowInfoes = cardInfo.FlowInfo.ToArray();
                // A null Approver counts as approved here, the opposite of the pending test in
                // GetNextFlowInfoForApproval.
                if (flowInfoes.Count(o => o.Approver != "") == 0)
                {
                    return 1;
                }

                var fInfo = flowInfoes.Where(m => m.Approver != "").OrderByDescending(m => m.Level).First();
                if (fInfo != null)
                {
                    return fInfo.Level;
                }
            }

            return level;
        }

        /// <summary>
        /// Builds a display text. The reject flag takes priority; otherwise no pending level gives
        /// Approved, and a pending level gives its number, e.g. "Pending For Level 2".
        /// </summary>
        public string GetCurrentStatus(ref DbConnect dbConn, string sRecId, bool bIsRejectClaim, bool bIsTravelRequest)
        {
            var cardInfo = GetClaimCard(ref dbConn, sRecId, bIsTravelRequest);
            var flowInfo = GetNextFlowInfoForApproval(cardInfo.FlowInfo.ToArray());

            string sRet;
            if (bIsRejectClaim)
            {
                sRet = "Rejected";
            }
            else if (flowInfo == null)
            {
                sRet = "Approved";
            }
            else
            {
                sRet = "Pending For Level " + flowInfo.Level;
            }
            return sRet;
        }

        /// <summary>
        /// Builds the column list for a travel-expense draft from the template XML. It takes each
        /// non-blank UseField of the first table, trimmed and upper-cased in row order, and adds
        /// SUBCODE if missing; Helper.GeteClaimColumns may then extend the list. Returns null when
        /// the template has no table or no rows.
        /// </summary>
        public string[] GetTravelExpensesCol(ref DbConnect dbConn, string sTravelExpTemplateFileName)
        {
            TemplateHelper templateHelper = new TemplateHelper();
            DataSet templateDs = templateHelper.GetXml(sTravelExpTemplateFileName);

            DataTable teDt = templateDs.Tables.Count > 0 ? templateDs.Tables[0] : null;

            if (teDt != null && teDt.Rows.Count > 0)
            {
                List<string> colList = new List<string>();
                foreach (DataRow row in teDt.Rows)
                {
                    // For example, UseField values " amount ", "" and "date" give AMOUNT and DATE.
                    // Duplicates are kept.
                    if (!string.IsNullOrEmpty(row["UseField"].ToString().Trim()))
                    {
                        colList.Add(row["UseField"].ToString().Trim().ToUpper());
                    }
                }

                // SUBCODE is in the result even when the template does not list it.
                if (!colList.Contains("SUBCODE"))
                {
                    //substitution for subcode,
                    colList.Add("SUBCODE");
                }

                Helper.GeteClaimColumns(ref colList, ClmCardProcessor.IsTravelRequest);

                return colList.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Asks ClaimCardDataManager for a new number derived from sTransNo and moves the stored
        /// data to it. Only then does it replace sTransNo and record the number on
        /// ClmCardProcessor.NewTransNo. An empty new number or a failed update leaves sTransNo
        /// unchanged.
        /// </summary>
        public void PostGenerateTransNo(ref DbConnect dbConn, ref string sTransNo)
        {
            var cdm = new ClaimCardDataManager();
            var sNewTransNo = cdm.CreatePostTransNo(ref dbConn, sTransNo);

            if (!string.IsNullOrEmpty(sNewTransNo))
            {
                //return trans no

                var miscAd = new ClmMiscHelperAdapter();

                if (miscAd.UpdatePostData(ref dbConn, sTransNo, sNewTransNo))
                {
                    ClmCardProcessor.NewTransNo = sNewTransNo;
                    sTransNo = sNewTransNo;
                }
            }
        }

        /// <summary>
        /// Posts a claim to the general ledger at final approval only. It returns true without
        /// posting unless EClaimSession.SapConn is set, the level being approved equals the highest
        /// pending level, the claim code is not MISC, and the employee's company is not in the
        /// exclusion setting, which is checked by a substring test. Otherwise it reads the
        /// transaction rows, and the first row decides between one posting and a pair of
        /// intercompany postings.
        /// </summary>
        public bool GlPosting(ref DbConnect dbConn, ClaimCardItem cardInfo, ClaimFlowItem currentFlowForApproval,
                              ref string sReturnMsg)
        {
            if (EClaimSession.SapConn)
            {
                //if current approving is max approval
                if (currentFlowForApproval.Level.Equals(
                    GetMaxApprovalLevel(cardInfo.FlowInfo.ToArray())) &&
                    !cardInfo.Claim_Code.Equals("MISC"))
                {
                    // The employee's company is the posting company, compared both against the
                    // exclusion setting and against the row's STRING2.
                    var empAdapter = new ClmEmployeeAdapter();
                    var posting =
                        empAdapter
                            .GetEmpCompany(ref dbConn,
                                           cardInfo
                                               .Emp_No)
                            .Trim();
                    if (
                        !(EClaimSession.DdwExcludeGlPostingCompany
                              .Contains(
                                  posting)))
                    {
                        var postAdap = new GlPostingAdapter();

                        // GL mappings, intercompany codes, tax GL codes and the tax dropdown table
                        // are loaded once and passed to both posting builders.
                        var dt = postAdap.GetTrans(ref dbConn, cardInfo.Trans_No);

                        var glCodeAdap = new GLAcctCodeAdapter();

                        var gl = glCodeAdap.GetGLAccCode(ref dbConn, "").ToList();

                        var interAdap = new GlIntercoAccCodeAdapter();

                        var intercoCode = interAdap.Get(ref dbConn);

                        var taxAdap = new GlTaxAccCodeAdapter();

                        var taxGl = taxAdap.Get(ref dbConn);

                        var dorpDownAdapter = new DropDownListDataManager();

                        var tax =
                            dorpDownAdapter.GetDropDownListCat(ref dbConn,
                                                               EClaimSession
                                                                   .DdwTaxCode, string.Empty).
                                ToTable();

                        //is 1st row of 2 rows in the query result
                        foreach (DataRow row in dt.Rows)
                        {
                            //charged one company to target company.
                            if (row["STRING2"] != null &&
                                !string.IsNullOrEmpty(row["STRING2"].ToString().Trim()) &&
                                !row["STRING2"].ToString().Trim().Equals(posting))
                            {
                                // This is the cross-company case, for example posting company C1
                                // and STRING2 C2. ChargedCompany posts in C2 against the
                                // intercompany account, then NonChargedCompany posts in C1. The
                                // second posting runs even when the first failed, and either
                                // failure makes the result false.
                                bool success = ChargedCompany(ref dbConn, row,
                                                              gl,
                                                              intercoCode,
                                                              taxGl,
                                                              tax,
                                                              ref sReturnMsg, true);

                                if (!NonChargedCompany(ref dbConn, row,
                                                       gl,
                                                       intercoCode,
                                                       taxGl,
                                                       tax, ref sReturnMsg))
                                {
                                    success = false;
                                }
                                return success;
                            }

                            // This is the same-company case: one document in the STRING1 company.
                            // Both branches return, so only the first transaction row is posted,
                            // and an empty result falls through to true below.
                            return ChargedCompany(ref dbConn, row,
                                                  gl,
                                                  intercoCode,
                                                  taxGl,
                                                  tax, ref sReturnMsg, false);
                        }
                    }
                }
            }


            return true;
        }

        public bool ChargedCompany(ref DbConnect dbConn, DataRow row,
                                   List<GLMappingItem> gl,
                                   DataTable interco,
                                   DataTable taxGl,
                                   DataTable tax, ref string sReturnMsg, bool cost)
        {
            var header = new DocumentHeader();
            var accList = new List<AccountGl>();
            var currList = new List<CurrencyAmount>();
            var accListTax = new List<AccountTax>();

            header.Comp = cost
                              ? row["STRING2"].ToString().Trim()
                              : row["STRING1"].ToString().Trim();
            header.DocDate = row["MEDICAL_DATE"].ToDateTime();
            header.DoType = "I2";
            header.RefDocNo = row["TRANS_NO"].ToString().Trim();
            header.HeaderTxt = row["EMPCODE"].ToString().Trim() + "_" +
                               row["EMP_NAME"].ToString().Trim();
            header.BusAct = "RFBU";

            // For the debit account, NON-PROJ rows take six characters starting at index 8 of
            // REF_NO, and other rows use the GL mapping. Only PROJECT rows carry REF_NO as the WBS
            // element.
            accList.Add(new AccountGl
                            {
                                ItmNoAcc = 1,
                                GlAcc = row["MEDICAL_CODE"].ToString().Trim().Equals("NON-PROJ") ? (row["REF_NO"] != null ? row["REF_NO"].ToString().Trim().Substring(8,6) : "") : Helper.GetAccCodeDebit(row, gl),
                                ItmTxt = "E-Claim - " +
                                         row["STRING5"].
                                             ToString().Trim(),
                                CsrCtr = row["COST_CENTRE"].
                                                ToString().Trim(),//Permanent Code
                                WbsElement = row["MEDICAL_CODE"].ToString().Trim().Equals("PROJECT") && row["REF_NO"] != null ? row["REF_NO"].ToString().Trim() : string.Empty,//Project_no
                                TaxCode = row["STRING6"].ToString().Trim()
                            });
            accList.Add(new AccountGl
                            {
                                ItmNoAcc = 2,
                                GlAcc = cost ? Helper.GetIntercoCode(interco, row["STRING2"].ToString().Trim()) : Helper.GetAccCodeCredit(row, gl),
                                ItmTxt = "E-Claim - " +
                                         row["STRING5"].
                                             ToString().Trim(),
                                ProfitCtr = (cost ? row["STRING2"].ToString().Trim() : row["STRING1"].ToString().Trim()) +
                                "OH"
                            });

            currList.Add(new CurrencyAmount
                             {
                                 ItmNoAcc = 1,
                                 CurrType = "00",
                                 Currency =
                                     EClaimSession.DdwCountryCurrency,
                                 AmtDoccur = Math.Round(
                                     (row["EMPLOYER_AMOUNT"].
                                          ToDouble() -
                                      row["GST_AMOUNT"].
                                          ToDouble()), 4, MidpointRounding.AwayFromZero)
                             });
            currList.Add(new CurrencyAmount
                             {
                                 ItmNoAcc = 2,
                                 CurrType = "00",
                                 Currency =
                                     EClaimSession.DdwCountryCurrency,
                                 AmtDoccur = -(row["EMPLOYER_AMOUNT"].
                                                   ToDouble())
                             });

            // The tax GL lookup runs twice with the same code, once as this test and once to fill
            // the tax account.
            if (!string.IsNullOrEmpty(
                Helper.GetTaxGlCode(taxGl,
                                    row["STRING6"].
                                        ToString().Trim())))
            {
                
                currList.Add(new CurrencyAmount
                             {
                                 ItmNoAcc = 3,
                                 CurrType = "00",
                                 Currency =
                                     EClaimSession.DdwCountryCurrency,
                                 AmtDoccur = Math.Round(
                                     row[
                                         "GST_AMOUNT"]
                                         .ToDouble(), 4, MidpointRounding.AwayFromZero),
                                 AmtBase = Math.Round((row["EMPLOYER_AMOUNT"].ToDouble() -
                                      row["GST_AMOUNT"].ToDouble()),4, MidpointRounding.AwayFromZero)
                             }); //input into eclaim for STOX reporting

                accListTax.Add(new AccountTax
                                   {
                                       ItmNoAcc = 3,
                                       GlAcc = Helper.GetTaxGlCode(taxGl, row["STRING6"].ToString().Trim())
                                       //input into eclaim for STOX reporting
                                       ,
                                       TaxCode = row["STRING6"].ToString().Trim()
                                   });
            }



            return SapPosting(ref dbConn, header, accList, currList, accListTax, ref sReturnMsg);
        }


        /// <summary>
        /// Builds the counterpart document in the STRING1 company for a cross-company claim. It
        /// debits the intercompany account for STRING2 and credits the mapped account, for example
        /// 107 and -107, with no tax lines.
        /// </summary>
        public bool NonChargedCompany(ref DbConnect dbConn, DataRow row,
                                      List<GLMappingItem> gl,
                                      DataTable interco,
                                      DataTable taxGl,
                                      DataTable tax, ref string sReturnMsg)
        {
            var header = new DocumentHeader();
            var accList = new List<AccountGl>();
            var currList = new List<CurrencyAmount>();
            var accListTax = new List<AccountTax>();

            header.Comp = row["STRING1"].ToString().Trim();
            header.DocDate = row["MEDICAL_DATE"].ToDateTime();
            header.DoType = "I2";
            header.RefDocNo = row["TRANS_NO"].ToString().Trim();
            header.HeaderTxt = row["EMPCODE"].ToString().Trim() + "_" +
                               row["EMP_NAME"].ToString().Trim();
            header.BusAct = "RFBU";

            accList.Add(new AccountGl
            {
                ItmNoAcc = 1,
                GlAcc = Helper.GetIntercoCode(interco, row["STRING2"].ToString().Trim()),
                ItmTxt = "E-Claim - " +
                         row["STRING5"].
                             ToString().Trim(),
                ProfitCtr = row["STRING1"].
                                ToString().Trim() +
                "OH"
            });
            accList.Add(new AccountGl
            {
                ItmNoAcc = 2,
                GlAcc = Helper.GetAccCodeCredit(row, gl),
                ItmTxt = "E-Claim - " +
                         row["STRING5"].
                             ToString().Trim(),
                ProfitCtr = row["STRING1"].ToString().Trim() + "OH"
            });

            currList.Add(new CurrencyAmount
            {
                ItmNoAcc = 1,
                CurrType = "00",
                Currency =
                    EClaimSession.DdwCountryCurrency,
                AmtDoccur = (row["EMPLOYER_AMOUNT"].ToDouble())
            });
            currList.Add(new CurrencyAmount
            {
                ItmNoAcc = 2,
                CurrType = "00",
                Currency =
                    EClaimSession.DdwCountryCurrency,
                AmtDoccur = -(row["EMPLOYER_AMOUNT"].ToDouble())
            });

            return SapPosting(ref dbConn, header, accList, currList, accListTax, ref sReturnMsg);
        }

        /// <summary>
        /// Stores the header, then every GL, currency and tax line linked to the header's id. It
        /// then sends the document through SapBapiProvider and records the time and the returned
        /// message on the header. The result is the provider's answer; the local inserts do not
        /// change it.
        /// </summary>
        public bool SapPosting(ref DbConnect dbConn,
                               DocumentHeader itmDocHeader,
                               List<AccountGl> lstAccGl,
                               List<CurrencyAmount> lstCurAmt,
                               List<AccountTax> lstAccTax, ref string sReturnMsg)
        {
            //Insert Header

            int id = 0;
            var glPostingAdapter = new GlPostingAdapter();
            // Every header and line row written here gets the category eClaim.
            itmDocHeader.Category = "eClaim";

            // The id is assigned only when the insert reports success, and every line uses it as
            // its LinkId.
            if (glPostingAdapter.Insert(ref dbConn, itmDocHeader, ref id))
            {
                itmDocHeader.Id = id;
            }

            foreach (var glItem in lstAccGl)
            {
                int iAccId = 0;

                glItem.LinkId = itmDocHeader.Id;
                glItem.Category = "eClaim";
                if (glPostingAdapter.Insert(ref dbConn, glItem, ref iAccId))
                {
                    glItem.Id = iAccId;
                }
            }

            foreach (var curItem in lstCurAmt)
            {
                int iCurId = 0;

                curItem.LinkId = itmDocHeader.Id;
                curItem.Category = "eClaim";
                if (glPostingAdapter.Insert(ref dbConn, curItem, ref iCurId))
                {
                    curItem.Id = iCurId;
                }
            }

            foreach (var taxItem in lstAccTax)
            {
                int id1 = 0;

                taxItem.LinkId = itmDocHeader.Id;
                taxItem.Category = "eClaim";
                if (glPostingAdapter.Insert(ref dbConn, taxItem, ref id1))
                {
                    taxItem.Id = id1;
                }
            }

            // The provider fills sReturnMsg, which is also the text callers append to the card's
            // message.
            var sapBapiProvider = new SapBapiProvider();
            var bRet = sapBapiProvider.GlPosting(itmDocHeader, lstAccGl, lstCurAmt, lstAccTax, ref sReturnMsg);

            //Insert Message
            glPostingAdapter.Update(ref dbConn, new DocumentHeader
            {
                Id = itmDocHeader.Id,
                PostingDate = DateTime.Now,
                Message = sReturnMsg
            });

            return bRet;
        }

        /// <summary>
        /// Doubles single quotes for values placed inside SQL string literals; for example, O'Neil
        /// becomes O''Neil. Null stays null.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }
        #endregion
    }
}

/*
 * Holds the settings and flags for claim card processing and exposes virtual claim events that
 * hand the work to a ClaimDataProvider. Callers fill in the settings properties and then call an
 * event such as Submit, Approve, Remove or ProcessImportClaim. Each method that forwards to the
 * provider first stores this instance in the provider's ClmCardProcessor, then passes its
 * arguments on and returns the provider's bool unchanged. The provider field is created once per
 * instance and reused across calls. It holds a reference to this object, not a copy, so it sees
 * the properties as they stand when it reads them. PreSave, PostSave, Reject and RejectClaimCard
 * call no provider method here.
 */
using System;
using System.Data;
using System.Web.Configuration;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// Every event is virtual, so a subclass can replace it. Because the forwarding events pass
    /// this, the provider receives the subclass instance together with its settings.
    /// </summary>
    public class ClaimCardProcess:IClaimCardProcess
    {
        #region "Settings"
        /// <summary>
        /// All settings below are plain auto-properties with no validation. Until a caller assigns
        /// them, strings are null, bools are false, ints are 0 and LoginDate is DateTime.MinValue.
        /// </summary>
        public string ReturnInfo
        {
            get;
            set;
        }
        public string LoginUser
        {
            get;
            set;
        }
        public string IsProfileAdminOfeClaim 
        { 
           get;
           set; 
        }
        public string PopupMessage { get; set; }
        public string ErrorMessage
        {
            get;
            set;
        }
        public bool IsApprovingClaim
        {
            get;
            set;
        }
        public bool IsApproverEdit
        {
            get;
            set;
        }
        public bool IsEditRecordEvent
        {
            get;
            set;
        }
        public bool IsSubmitDraftRecord
        {
            get;
            set;
        }
        public bool IsReSubmitEvent
        {
            get;
            set; 
        }
        public bool IsRejectedClaim
        {
            get;
            set;
        }
        public bool IsEntryByAdmin
        {
            get;
            set;
        }
        public bool EnableEntitlementAdjustment
        {
            get;
            set;
        }
        public bool EmpYearlyEntitlement
        {
            get;
            set;
        }
        public bool ProratedYearlyEnt
        { 
            get; 
            set;
        }
        /// <summary>
        /// The mileage deduction values are held as strings, so no parsing or range check happens
        /// in this class.
        /// </summary>
        public bool IsMileageDeduction
        { get; set; }
        public string MileageDectionForFareMethod
        {
            get; 
            set;
        }
        public string MileageDectionForMileMethod
        {
            get; 
            set;
        }
        public DateTime LoginDate
        {
            get; 
            set;
        }
        public string LoginCompany
        {
            get; 
            set;
        }
        public string EmpNo
        {
            get; 
            set;
        }
        public string BlockYearDateType
        {
            get;
            set;
        }
        /// <summary>
        /// A plain int with no range check; it reads 0 until it is set.
        /// </summary>
        public int ExgRateDecimalPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Used to allow claim to be created for the whole year instead of for the specific month
        /// </summary>
        public bool IsShowCurrentMonthTaken
        { get; set; }

        public string CyvemexBirthdayClaimRange
        { get; set; }

        public string TelratraServiceMonthForDental
        {
            get;
            set;
        }

        public string TelratraOtLunchHour
        {
            get; 
            set;
        }
        public string TelratraOtDinnerHour
        {
            get;
            set;
        }
        public string TelratraLimitOtSalary
        {
            get; 
            set;
        }

        /// <summary>
        /// To Get Transcode for DashBord >> Claim Pending
        /// </summary>
        public string DbGarvovanTransCode
        {
            get;
            set;
        }

        /// <summary>
        /// Just give warning message(1 day) when draft record is already exists, and allow entry
        /// </summary>
        public bool PostGenerateTransNo
        {
            get;
            set;
        }
        /// <summary>
        /// This class never writes this property, so it holds only what outside code assigns,
        /// including the provider through its ClmCardProcessor reference.
        /// </summary>
        public string NewTransNo
        {
            get;
            set;
        }
        /// <summary>
        /// Being nullable, it has three states: null when never assigned, which is distinct from an
        /// explicit false.
        /// </summary>
        public bool? RgsPromptBeforeSubmit
        { get; set; }
        public string RgsPromptBeforeSubmitUrl
        { get; set; }
        public string RgsLdsDeductionCode
        {
            get;
            set; 
        }
        public string RgsFlexiDeductionCode
        {
            get;
            set;
        }
        public string RgsMainTransNo
        {
            get;
            set;
        }

        #region 'Travel Expenses -ESS
        public bool IsSelfSelectApproval
        {
            get;
            set;
        }
        /// <summary>
        /// Null until assigned. The class neither creates nor copies the table, so it shares the
        /// caller's DataTable instance by reference.
        /// </summary>
        public DataTable SelfSelectApproverList
        {
           get;
           set; 
        }
        public bool IsTravelRequest
        {
            get;
            set;
        }
        public bool IsTravelRequestDetail
        {
            get;
            set;
        }
        public bool IsTravelExpenses
        {
            get;
            set;
        }
        /// <summary>
        /// A plain int with no check that it lies between 1 and 12; it stays 0 unless set.
        /// </summary>
        public int FinancialYearStartMonth
        { get; set; }
        public string TravelExpensesCode
        { get; set; }

        #endregion

        public bool IsApproveByAdmin
        { get; set; }

        public bool IsEnabledStandIn
        {
            get;
            set;
        }
        public bool IsEnabledLeaveApprover
        { get; set; }
        public string ClaimApproved
        { get; set; }
        public string EmpCategoryCode
        {
            get;
            set;
        }
        public string NewApprovalCategory
        {
            get;
            set;
        }
        public string TravelExpTemplateFileName
        { get; set; }
        public bool IsLimitApprovalFlowApproach
        {
            get;
            set;
        }

        public bool DisableOnSubmitEmailAlert
        {
            get;
            set;
        }      
        public bool EnabledEmailCc
        {
            get;
            set;
        }      
        public string AdministratorEmail
        {
            get;
            set;
        }
        public string AdminUserEmailAddress
        {
            get;
            set; 
        }
        public string HrEmailAddress
        {
            get;
            set;
        }
        public string SmtpAddr
        {
            get;
            set;
        }
        public string MailQlink
        {
            get;
            set;
        }
        public string MailQlink2
        {
            get;
            set;
        }

        /// <summary>
        /// SmtpAuth and EnableSsl are independent flags, and nothing here requires SmtpAuthId or
        /// SmtpAuthPwd to be set when SmtpAuth is true.
        /// </summary>
        public bool SmtpAuth
        {
            get;
            set;
        }
        public bool EnableSsl
        {
            get;
            set;
        }
        /// <summary>
        /// The port is kept as a string, so converting it to a number is left to the code that
        /// reads it.
        /// </summary>
        public string SmtpPort
        {
            get;
            set;
        }
        public string SmtpAuthId
        {
            get;
            set;
        }
        public string SmtpAuthPwd
        {
            get;
            set;
        }
        public string ApplySender
        {
            get;
            set;
        }
        public string ApproveSender
        {
            get;
            set;
        }

        public bool CancelSubmitEventNotification
        {
            get;
            set;
        }
        public bool IsAllowedZeroMileage
        {
            get;
            set;
        }
        public bool IsAllowedDeletePendingRecord
        {
            get;
            set;
        }
        public string MailAppr
        {
            get;
            set;
        }
        public string MailApprMth
        {
            get;
            set;
        }
        public string MailRjct
        {
            get;
            set;
        }
        public string MailRjctMth
        {
            get;
            set;
        }

        public string MailAlink
        {
            get;
            set;
        }
        public string MailAlink2
        {
            get;
            set;
        }
        public string SlfFlexHlscCode
        {
            get;
            set;
        }
        public string SlfFlexSyGrt10
        {
            get;
            set; 
        }
        public string SlfFlexSyLesser10
        {
            get;
            set;
        }
        public string SlfHlscAgeGrt40
        {
            get;
            set;
        }
        public string SlfHlscAgeLesser40
        {
            get;
            set;
        }
        public bool IsShowClaimRow
        {
            get;
            set;
        }
        public bool IsHideStatusFlowEmpNo
        {
            get;
            set;
        }
        public bool IsShowInfoLegend
        {
            get;
            set;
        }
        public bool ValrobexOtClaim
        { 
           get; 
           set;
        }
        public bool IsAllowedDeleteRejectedRecord
        {
            get;
            set;
        }
        #endregion 

        #region "Claim Events"

        /// <summary>
        /// Initialize the processor instance 
        /// </summary>
        public ClaimDataProvider ClmDataProvider = new ClaimDataProvider();

        /// <summary>
        /// This event is invoked before saving the card into database.
        /// Changes can be made to the claim card before saving
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dv"></param>
        /// <param name="index"></param>
        /// <param name="claimCard"></param>
        /// <returns></returns>
        public virtual bool PreSave(ref DbConnect dbConn, DataView dv, int index, ClaimCardItem claimCard)
        {
            // The base hook leaves claimCard, dv and dbConn untouched and returns true for any
            // index. Without an override, the pre-save step changes nothing.
            return true;
        }

        /// <summary>
        /// This event is invoked after the claim is save into database.
        /// </summary>
        /// <param name="dv"></param>
        /// <param name="index"></param>
        /// <param name="card"></param>
        public virtual void PostSave(DataView dv, int index, ClaimCardItem card)
        {
        }

        /// <summary>
        /// This event is invoked when the customer press on the "Submit" button
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTransNo"></param>
        /// <returns></returns>
        public virtual bool Submit(ref DbConnect dbConn, string sTransNo)
        {
            // This line must come before the provider call. It hands the provider a reference to
            // this instance, so the provider works with this object's settings and any overrides.
            ClmDataProvider.ClmCardProcessor = this;
            // This is a batch-level submit keyed by transaction number. dbConn is passed by ref,
            // so the caller's connection variable may come back holding a different connection.
            return ClmDataProvider.SubmitClaimCardBatch(ref dbConn, sTransNo);
        }

        /// <summary>
        /// This event is invoked when the customer press on the "Submit" button
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sRecId"></param>
        /// <param name="sTransNo"></param>
        /// <returns></returns>
        public virtual bool Submit(ref DbConnect dbConn, string[] sRecId, ref string sTransNo)
        {
            ClmDataProvider.ClmCardProcessor = this;
            // sTransNo is passed by ref, so after the call the caller's variable holds whatever
            // transaction number the provider left in it.
            return ClmDataProvider.SubmitClaimCard(ref dbConn, sRecId, ref sTransNo);
        }

        /// <summary>
        /// This event is invoked to process and approve the claim card
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTransNo"></param>
        /// <param name="sRecId"></param>
        /// <param name="sSupCode"></param>
        /// <returns></returns>
        public virtual bool ProcessAndApprove(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode)
        {
            ClmDataProvider.ClmCardProcessor = this;
            // This calls the same provider method as ProcessAndApproveClaimCard. Overriding one of
            // the two events does not change the other.
            return ClmDataProvider.ProcessAndApproveClaimCard(ref dbConn, sTransNo, sRecId, sSupCode);
        }

        /// <summary>
        /// This event is invoked when the customer press on the "Remove" or "Void" button
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTransNo"></param>
        public virtual bool Remove(ref DbConnect dbConn, string sTransNo)
        {
            ClmDataProvider.ClmCardProcessor = this;
            // Removal works on the whole batch identified by sTransNo, not on individual record
            // ids.
            return ClmDataProvider.RemoveClaimCardBatch(ref dbConn, sTransNo);
        }

        /// <summary>
        /// This event is invoked when the admin press on the "approve" button
        /// </summary>
        public virtual bool Approve(ref DbConnect dbConn, string sTransNo, string sSupCode, int iLevel)
        {
            ClmDataProvider.ClmCardProcessor = this;
            // iLevel is passed on unchanged; any meaning of the approval level is decided in the
            // provider.
            return ClmDataProvider.ApproveClaimCardBatch(ref dbConn, sTransNo, sSupCode, iLevel);
        }

        /// <summary>
        /// This event is invoked when the admin press on the "approve" button
        /// </summary>
        public virtual bool Approve(ref DbConnect dbConn, string[] sRecId, string sSupCode)
        {
            ClmDataProvider.ClmCardProcessor = this;
            // This overload approves by a list of record ids, with no transaction number or level,
            // and uses the provider's per-card method rather than the batch one.
            return ClmDataProvider.ApproveClaimCard(ref dbConn, sRecId, sSupCode);
        }

        /// <summary>
        /// This event is invoked when the admin press on the "reject" button
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTransNo"></param>
        public virtual bool Reject(ref DbConnect dbConn, string sTransNo, string sSupCode, string sReason)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return true;
        }

        /// <summary>
        /// This event is invoked when the admin press on the "reject" button
        /// </summary>
        public virtual bool RejectClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode, string sReason)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return true;
        }

        /// <summary>
        /// This event is invoked to process and approve the claim card
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTransNo"></param>
        public virtual bool ProcessAndApproveClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.ProcessAndApproveClaimCard(ref dbConn, sTransNo, sRecId, sSupCode);
        }

        public virtual bool ProcessSubmitDraftClaim(ref DbConnect dbConn, ClaimCardItem claimCard, string sRecId)
        {
            ClmDataProvider.ClmCardProcessor = this;
            // Submits one draft card identified by sRecId, passing the ClaimCardItem itself so the
            // provider works with its current values.
            return ClmDataProvider.ProcessSubmitDraftClaim(ref dbConn, claimCard, sRecId);
        }

        public virtual bool ProcessSubmitDraftTransportClaim(ref DbConnect dbConn, ClaimCardItem claimCard, string sRecId)
        {
            ClmDataProvider.ClmCardProcessor = this;
            // Transport variant of the draft submit. It takes the same arguments but calls a
            // separate provider method, so a change to one path does not reach the other.
            return ClmDataProvider.ProcessSubmitDraftTransportClaim(ref dbConn, claimCard, sRecId);
        }

        public virtual bool ProcessImportClaim(ref DbConnect dbConn, ClaimCardBatchItem cardBatch, DataView dv, int index)
        {
            ClmDataProvider.ClmCardProcessor = this;
            // dv and index are passed on as a pair along with cardBatch, matching the dv and index
            // parameters of PreSave and PostSave.
            return ClmDataProvider.ProcessImportClaim(ref dbConn, cardBatch, dv, index);
        }
        #endregion
    }

    
}

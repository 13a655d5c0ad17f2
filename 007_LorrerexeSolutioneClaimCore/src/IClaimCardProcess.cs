/*
 * Contract for the object that holds a claim card's settings and state and runs each claim action:
 * save, submit, approve, reject, remove, draft submission and import. Its properties carry login
 * identity, feature switches, mail settings and flags for the current event, and the interface
 * sets no order between filling them and calling the actions. Every action except PostSave
 * receives the caller's DbConnect by ref, so an implementation may replace the caller's connection
 * object, and returns a bool as its only outcome.
 */
using System;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.eClaim.Core
{
    public interface IClaimCardProcess : IBase
    {
        string LoginUser { get; set; }
        string ReturnInfo { get; set; }
        /// <summary>
        /// Typed as string, not bool, like the same-named LoginToken property that PathHelper tests
        /// against "1".
        /// </summary>
        string IsProfileAdminOfeClaim { get; set; }
        string ErrorMessage { get; set; }
        string PopupMessage { get; set; }
        bool IsApprovingClaim { get; set; }
        bool IsApproverEdit { get; set; }
        bool IsEditRecordEvent { get; set; }
        bool IsSubmitDraftRecord { get; set; }
        bool IsReSubmitEvent { get; set; }
        bool IsRejectedClaim { get; set; }
        bool EnableEntitlementAdjustment { get; set; }
        bool EmpYearlyEntitlement { get; set; }
        bool ProratedYearlyEnt { get; set; }
        bool IsMileageDeduction { get; set; }
        bool IsShowCurrentMonthTaken { get; set; }
        string MileageDectionForFareMethod { get; set; }
        string MileageDectionForMileMethod { get; set; }
        /// <summary>
        /// Nullable, so readers have three states to handle: true, false and null.
        /// </summary>
        bool? RgsPromptBeforeSubmit { get; set; }
        string RgsPromptBeforeSubmitUrl { get; set; }
        string RgsLdsDeductionCode { get; set; }
        string RgsFlexiDeductionCode { get; set; }
        string RgsMainTransNo { get; set; }
        DateTime LoginDate { get; set; }
        string LoginCompany { get; set; }
        string EmpNo { get; set; }
        string BlockYearDateType { get; set; }
        int ExgRateDecimalPoint { get; set; }
        int FinancialYearStartMonth { get; set; }
        string CyvemexBirthdayClaimRange { get; set; }
        string TelratraServiceMonthForDental { get; set; }
        string TelratraOtLunchHour { get; set; }
        string TelratraOtDinnerHour { get; set; }
        string TelratraLimitOtSalary { get; set; }
        string DbGarvovanTransCode { get; set; }
        bool IsTravelRequest { get; set; }
        bool IsTravelRequestDetail { get; set; }
        bool IsTravelExpenses { get; set; }
        string TravelExpensesCode { get; set; }
        bool IsApproveByAdmin { get; set; }
        bool IsEnabledStandIn { get; set; }
        bool IsEnabledLeaveApprover { get; set; }
        bool IsEntryByAdmin { get; set; }
        bool IsLimitApprovalFlowApproach { get; set; }
        bool IsSelfSelectApproval { get; set; }
        /// <summary>
        /// Holds a reference to a whole DataTable; whoever sets it shares that table with every
        /// reader, and changes to its rows are seen on both sides.
        /// </summary>
        System.Data.DataTable SelfSelectApproverList { get; set; }
        bool PostGenerateTransNo { get; set; }
        string NewTransNo { get; set; }
        string ClaimApproved { get; set; }
        string EmpCategoryCode { get; set; }
        string NewApprovalCategory { get; set; }
        string TravelExpTemplateFileName { get; set; }
        bool DisableOnSubmitEmailAlert { get; set; }
        bool EnabledEmailCc { get; set; }
        string AdministratorEmail { get; set; }
        string AdminUserEmailAddress { get; set; }
        string HrEmailAddress { get; set; }
        string SmtpAddr { get; set; }
        string MailQlink { get; set; }
        string MailQlink2 { get; set; }
        bool SmtpAuth { get; set; }
        bool EnableSsl { get; set; }
        /// <summary>
        /// Port kept as text, so any code that opens a mail connection has to convert it to a
        /// number.
        /// </summary>
        string SmtpPort { get; set; }
        string SmtpAuthId { get; set; }
        string SmtpAuthPwd { get; set; }
        string ApplySender { get; set; }
        string ApproveSender { get; set; }
        bool CancelSubmitEventNotification { get; set; }
        bool IsAllowedZeroMileage { get; set; }
        bool IsAllowedDeletePendingRecord { get; set; }
        string MailAppr { get; set; }
        string MailApprMth { get; set; }
        string MailRjct { get; set; }
        string MailRjctMth { get; set; }
        string MailAlink { get; set; }
        string MailAlink2 { get; set; }
        string SlfFlexHlscCode { get; set; }
        string SlfFlexSyGrt10 { get; set; }
        string SlfFlexSyLesser10 { get; set; }
        string SlfHlscAgeGrt40 { get; set; }
        string SlfHlscAgeLesser40 { get; set; }
        bool IsShowClaimRow { get; set; }
        bool IsHideStatusFlowEmpNo { get; set; }
        bool IsShowInfoLegend { get; set; }
        bool ValrobexOtClaim { get; set; }
        bool IsAllowedDeleteRejectedRecord { get; set; }

        /// <summary>
        /// dv and index together name one row of the view; PostSave receives the same pair, so both
        /// hooks can address the same row.
        /// </summary>
        bool PreSave(ref Lorrerex.DbUtil.DbConnect dbConn, System.Data.DataView dv, int index, ClaimCardItem claimCard);
        /// <summary>
        /// The only action with no DbConnect and no bool result, so its signature gives it no way
        /// to report failure.
        /// </summary>
        void PostSave(System.Data.DataView dv, int index, ClaimCardItem card);
        bool Submit(ref Lorrerex.DbUtil.DbConnect dbConn, string sTransNo);
        /// <summary>
        /// Unlike the overload above, this takes record ids and passes sTransNo by ref so the
        /// implementation can hand a transaction number back; C# requires the caller's variable to
        /// be assigned before the call.
        /// </summary>
        bool Submit(ref Lorrerex.DbUtil.DbConnect dbConn, string[] sRecId, ref string sTransNo);
        bool ProcessAndApprove(ref Lorrerex.DbUtil.DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode);
        bool Remove(ref Lorrerex.DbUtil.DbConnect dbConn, string sTransNo);
        /// <summary>
        /// Approving by transaction number carries an approval level, while the record-id overload
        /// below has none.
        /// </summary>
        bool Approve(ref Lorrerex.DbUtil.DbConnect dbConn, string sTransNo, string sSupCode, int iLevel);
        bool Approve(ref Lorrerex.DbUtil.DbConnect dbConn, string[] sRecId, string sSupCode);
        bool Reject(ref Lorrerex.DbUtil.DbConnect dbConn, string sTransNo, string sSupCode, string sReason);
        /// <summary>
        /// Adds record ids to what Reject takes, as ProcessAndApproveClaimCard does for
        /// ProcessAndApprove.
        /// </summary>
        bool RejectClaimCard(ref Lorrerex.DbUtil.DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode, string sReason);
        bool ProcessAndApproveClaimCard(ref Lorrerex.DbUtil.DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode);
        #region Submit Draft
        /// <summary>
        /// Both draft methods take one record id as a single string, where Submit and Approve take
        /// an array.
        /// </summary>
        bool ProcessSubmitDraftClaim(ref Lorrerex.DbUtil.DbConnect dbConn, ClaimCardItem claimCard, string sRecId);
        bool ProcessSubmitDraftTransportClaim(ref Lorrerex.DbUtil.DbConnect dbConn, ClaimCardItem claimCard, string sRecId);
        #endregion
        /// <summary>
        /// Import works from a batch item plus one DataView row named by index, the same row
        /// addressing PreSave uses.
        /// </summary>
        bool ProcessImportClaim(ref Lorrerex.DbUtil.DbConnect dbConn, ClaimCardBatchItem cardBatch, System.Data.DataView dv, int index);
    }
}

/*
 * Holds one user's eClaim context together with the module's settings, which come from rows of the
 * E_SETUP0 table. The database constructor reads all eClaim rows and maps each PARAM name onto a
 * property. It then runs separate queries for the SMTP address, for mail settings that System or
 * eLeave rows override, for the limit-approval category, and for the user's approver and admin
 * roles. CheckUserRole, IsDesignatedApprover and CheckLvAppr form a chain of fallbacks behind
 * IsApprover. The parameterless constructor touches no database and keeps every declared default,
 * and Clean resets only the per-request context fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Core {
    /// <summary>
    /// Each property is a plain get/set with no validation. Any initializer below is therefore the
    /// value a token keeps when no matching setup row is read, or when the database constructor
    /// returns early.
    /// </summary>
    public class EClaimToken {
        /// <summary>
        /// The fields from here down to strSort hold request context. Neither constructor fills
        /// them. Clean empties seven of them: ckTransNo, ckEmpNo, ckEmpNoInApproval, logcompany,
        /// emp, p and logperiod.
        /// </summary>
        protected string sCkTransNo = string.Empty;
        public string ckTransNo {
            get { return this.sCkTransNo; }
            set { this.sCkTransNo = value; }
        }

        /// <summary>
        /// Neither constructor nor Clean writes this, so it stays empty until a caller assigns it.
        /// </summary>
        protected string sMainPasword = string.Empty;
        public string mainPasword {
            get { return this.sMainPasword; }
            set { this.sMainPasword = value; }
        }

        /// <summary>
        /// Cleared by Clean. The constructor's role checks take their employee number from the
        /// sEmployeeNo argument, not from this field.
        /// </summary>
        protected string sCkEmpNo = string.Empty;
        public string ckEmpNo {
            get { return this.sCkEmpNo; }
            set { this.sCkEmpNo = value; }
        }

        /// <summary>
        /// Cleared by Clean together with ckEmpNo. It is kept apart from ckEmpNo so that both
        /// values can be held at once.
        /// </summary>
        protected string sCkEmpNoInApproval = string.Empty;
        public string ckEmpNoInApproval {
            get { return this.sCkEmpNoInApproval; }
            set { this.sCkEmpNoInApproval = value; }
        }
        /// <summary>
        /// Unlike the neighbouring context strings, this one survives a call to Clean.
        /// </summary>
        protected string sWho = string.Empty;
        public string who {
            get { return this.sWho; }
            set { this.sWho = value; }
        }

        protected string sClaimModule = string.Empty;
        public string claimModule {
            get { return this.sClaimModule; }
            set { this.sClaimModule = value; }
        }

        /// <summary>
        /// Typed as object, so callers must cast it themselves. It starts as null and nothing here
        /// assigns it.
        /// </summary>
        protected object oUploadProgress;
        public object uploadProgress {
            get { return this.oUploadProgress; }
            set { this.oUploadProgress = value; }
        }

        protected string sUrlUserControl = string.Empty;
        public string urlUserControl {
            get { return this.sUrlUserControl; }
            set { this.sUrlUserControl = value; }
        }

        /// <summary>
        /// Starts as null and is not reset by Clean. Callers need to null-check it before reading
        /// tables.
        /// </summary>
        protected System.Data.DataSet oUserDataSet;
        public System.Data.DataSet userDataSet {
            get { return this.oUserDataSet; }
            set { this.oUserDataSet = value; }
        }

        /// <summary>
        /// One of the seven fields that Clean sets back to empty.
        /// </summary>
        protected string sLogcompany = string.Empty;
        public string logcompany {
            get { return this.sLogcompany; }
            set { this.sLogcompany = value; }
        }

        /// <summary>
        /// Cleared by Clean.
        /// </summary>
        protected string sEmp = string.Empty;
        public string emp {
            get { return this.sEmp; }
            set { this.sEmp = value; }
        }

        /// <summary>
        /// Cleared by Clean.
        /// </summary>
        protected string sLogperiod = string.Empty;
        public string logperiod {
            get { return this.sLogperiod; }
            set { this.sLogperiod = value; }
        }

        /// <summary>
        /// Cleared by Clean together with the other context strings.
        /// </summary>
        protected string sP = string.Empty;
        public string p {
            get { return this.sP; }
            set { this.sP = value; }
        }

        protected string sActionId = string.Empty;
        public string actionId {
            get { return this.sActionId; }
            set { this.sActionId = value; }
        }

        /// <summary>
        /// Typed as object and null until a caller assigns it. It is not touched by Clean.
        /// </summary>
        protected object oUserInformation;
        public object userInformation {
            get { return this.oUserInformation; }
            set { this.oUserInformation = value; }
        }

        protected string sAgileMode = string.Empty;
        public string agileMode {
            get { return this.sAgileMode; }
            set { this.sAgileMode = value; }
        }

        protected string sParam1 = string.Empty;
        public string param1 {
            get { return this.sParam1; }
            set { this.sParam1 = value; }
        }

        /// <summary>
        /// Starts as null. Neither constructor fills it.
        /// </summary>
        protected DataView oDvApprGroup;
        public DataView DataViewApprGroup {
            get { return this.oDvApprGroup; }
            set { this.oDvApprGroup = value; }
        }

        protected string sLastPageToVisit = string.Empty;
        public string lastPageToVisit {
            get { return this.sLastPageToVisit; }
            set { this.sLastPageToVisit = value; }
        }

        protected string sSort = string.Empty;
        public string strSort {
            get { return this.sSort; }
            set { this.sSort = value; }
        }

        #region Claim Setting
        /// <summary>
        /// Default 5, which is kept when no approval_level_count row exists or its VALUE is empty.
        /// Otherwise the constructor parses it with Convert.ToInt16, so "3" gives 3, and a
        /// non-numeric value throws a FormatException out of the constructor.
        /// </summary>
        protected int iApprovalLevelCount = 5;

        public int ApprovalLevelCount {
            get { return this.iApprovalLevelCount; }
            set { this.iApprovalLevelCount = value; }
        }

        /// <summary>
        /// Set from the "stin" row. Like most flags here, it is true only when the trimmed VALUE is
        /// exactly "1", so "1" and " 1 " enable it while "true", "Y" and "2" leave it false.
        /// </summary>
        protected bool bEnabledStandIn = false;
        public bool EnabledStandIn {
            get { return this.bEnabledStandIn; }
            set { this.bEnabledStandIn = value; }
        }

        /// <summary>
        /// Set from the "lvappr" row, true only for VALUE "1".
        /// </summary>
        protected bool bEnableLeaveApprover = false;
        public bool EnableLeaveApprover {
            get { return this.bEnableLeaveApprover; }
            set { this.bEnableLeaveApprover = value; }
        }

        /// <summary>
        /// Set from the "entry_officer" row, true only for VALUE "1".
        /// </summary>
        protected bool bEnableEntryOfficer = false;
        public bool EnableEntryOfficer {
            get { return this.bEnableEntryOfficer; }
            set { this.bEnableEntryOfficer = value; }
        }

        protected bool bShowHelpGuide = false;
        public bool ShowHelpGuide {
            get { return this.bShowHelpGuide; }
            set { this.bShowHelpGuide = value; }
        }

        /// <summary>
        /// Set from "show_claim_period". ShowClaimPeriod2 further down is filled by its own
        /// separate row.
        /// </summary>
        protected bool bShowClaimPeriod = false;
        public bool ShowClaimPeriod {
            get { return this.bShowClaimPeriod; }
            set { this.bShowClaimPeriod = value; }
        }

        protected bool bReportCategory = false;
        public bool ReportCategory {
            get { return this.bReportCategory; }
            set { this.bReportCategory = value; }
        }

        protected bool bEntitlementSetup = false;
        public bool EntitlementSetup {
            get { return this.bEntitlementSetup; }
            set { this.bEntitlementSetup = value; }
        }

        /// <summary>
        /// Set from the "reportcompany" row. The key differs from the property name.
        /// </summary>
        protected bool bReportCompanyList = false;
        public bool ReportCompanyList {
            get { return this.bReportCompanyList; }
            set { this.bReportCompanyList = value; }
        }

        protected string sFinanceUserCompanyList = string.Empty;
        public string FinanceUserCompanyList {
            get { return this.sFinanceUserCompanyList; }
            set { this.sFinanceUserCompanyList = value; }
        }

        /// <summary>
        /// Set from "dental_svc_mth" as raw text. No number conversion happens here.
        /// </summary>
        protected string sServiceMonthForDental = string.Empty;
        public string ServiceMonthForDental {
            get { return this.sServiceMonthForDental; }
            set { this.sServiceMonthForDental = value; }
        }

        /// <summary>
        /// Set from "medical_svc_mth" as raw text, like the dental value.
        /// </summary>
        protected string sServiceMonthForMedical = string.Empty;
        public string ServiceMonthForMedical {
            get { return this.sServiceMonthForMedical; }
            set { this.sServiceMonthForMedical = value; }
        }

        /// <summary>
        /// Set from "ot_salary_limit" as a string, not as a number.
        /// </summary>
        protected string sLimitOTSalary = string.Empty;
        public string LimitOTSalary {
            get { return this.sLimitOTSalary; }
            set { this.sLimitOTSalary = value; }
        }

        /// <summary>
        /// Set from "ot_lunch_hour"; OTDinnerHour comes from "ot_dinner_hour" the same way.
        /// </summary>
        protected string sOTLunchHour = string.Empty;
        public string OTLunchHour {
            get { return this.sOTLunchHour; }
            set { this.sOTLunchHour = value; }
        }

        protected string sClaim_using_leave_code = string.Empty;
        public string Claim_using_leave_code {
            get { return this.sClaim_using_leave_code; }
            set { this.sClaim_using_leave_code = value; }
        }

        protected string sOTDinnerHour = string.Empty;
        public string OTDinnerHour {
            get { return this.sOTDinnerHour; }
            set { this.sOTDinnerHour = value; }
        }

        /// <summary>
        /// Set from "birthday_claimrange" as unparsed text.
        /// </summary>
        protected string sBirthdayClaimRange = string.Empty;
        public string BirthdayClaimRange {
            get { return this.sBirthdayClaimRange; }
            set { this.sBirthdayClaimRange = value; }
        }

        /// <summary>
        /// Set from "mail_qlink"; MailQlink2 comes from the separate "mail_qlink2" row.
        /// </summary>
        protected string sMailQlink = string.Empty;
        public string MailQlink {
            get { return this.sMailQlink; }
            set { this.sMailQlink = value; }
        }

        protected string sMailQlink2 = string.Empty;
        public string MailQlink2 {
            get { return this.sMailQlink2; }
            set { this.sMailQlink2 = value; }
        }

        /// <summary>
        /// Only the PRIMARYCOLUMNS probe after the setup loop sets this, and only to true. When the
        /// probe finds no rows, the default false stays.
        /// </summary>
        protected bool bPrimaryColExist = false;
        public bool PrimaryColExist {
            get { return this.bPrimaryColExist; }
            set { this.bPrimaryColExist = value; }
        }

        /// <summary>
        /// Filled from the first "smtp_add" row of any category. That query has no CATEGORY filter,
        /// unlike the eClaim loop.
        /// </summary>
        protected string sSMTPAddr = string.Empty;
        public string SMTPAddr {
            get { return this.sSMTPAddr; }
            set { this.sSMTPAddr = value; }
        }

        /// <summary>
        /// The default text is replaced by the submission_msg VALUE even when that VALUE is empty.
        /// A row present with a blank VALUE therefore yields an empty message rather than this
        /// default.
        /// </summary>
        protected string sSubmissionMsg = "The claim application has been submitted for approval. Please submit the actual receipt for claim verification. ";
        public string SubmissionMsg {
            get { return this.sSubmissionMsg; }
            set { this.sSubmissionMsg = value; }
        }

        /// <summary>
        /// Replaced by the ytd_text VALUE whenever that row exists, including with an empty string.
        /// </summary>
        protected string sYTDText = "No Limit";
        public string YTDText {
            get { return this.sYTDText; }
            set { this.sYTDText = value; }
        }

        /// <summary>
        /// Resolved by the smtp_* override loop at index 0. It is true only when the chosen value
        /// trims to "1".
        /// </summary>
        protected bool bSMTPAuth;
        public bool SMTPAuth {
            get { return this.bSMTPAuth; }
            set { this.bSMTPAuth = value; }
        }

        /// <summary>
        /// Resolved by the override loop at index 1, so a System or eLeave row wins over an eClaim
        /// row of the same name.
        /// </summary>
        protected string sSMTP_AuthId = string.Empty;
        public string SMTP_AuthId {
            get { return this.sSMTP_AuthId; }
            set { this.sSMTP_AuthId = value; }
        }

        /// <summary>
        /// Resolved by the override loop at index 2, trimmed.
        /// </summary>
        protected string sSMTP_AuthPwd = string.Empty;
        public string SMTP_AuthPwd {
            get { return this.sSMTP_AuthPwd; }
            set { this.sSMTP_AuthPwd = value; }
        }

        /// <summary>
        /// Resolved by the override loop at index 3, true only for "1".
        /// </summary>
        protected bool bEnableSSL;
        public bool EnableSSL {
            get { return this.bEnableSSL; }
            set { this.bEnableSSL = value; }
        }

        /// <summary>
        /// Held as a string. The override loop at index 4 falls back to "25" whenever the resolved
        /// value is empty, so this is never left blank by the constructor.
        /// </summary>
        protected string sSMTPPort = "25";
        public string SMTP_Port {
            get { return this.sSMTPPort; }
            set { this.sSMTPPort = value; }
        }

        /// <summary>
        /// Default 7. It is kept when exgrate_dp is missing or empty; otherwise the value is parsed
        /// with Convert.ToInt16, which throws on non-numeric text.
        /// </summary>
        protected int iExgRateDecimalPoint = 7;
        public int ExgRateDecimalPoint {
            get { return this.iExgRateDecimalPoint; }
            set { this.iExgRateDecimalPoint = value; }
        }

        protected bool bSupervisorRptExclude;
        public bool SupervisorRptExclude {
            get { return this.bSupervisorRptExclude; }
            set { this.bSupervisorRptExclude = value; }
        }

        /// <summary>
        /// Default true, and the reverse of most flags. Only a VALUE of exactly "0" turns it off,
        /// so "" and "no" both keep paging on.
        /// </summary>
        protected bool bShowPaging = true;
        public bool ShowPaging {
            get { return this.bShowPaging; }
            set { this.bShowPaging = value; }
        }

        /// <summary>
        /// Set from "emp_yearly_entitlement". The _BF variant below has its own row.
        /// </summary>
        protected bool bEmpYearlyEntitlement;
        public bool EmpYearlyEntitlement {
            get { return this.bEmpYearlyEntitlement; }
            set { this.bEmpYearlyEntitlement = value; }
        }

        protected bool bEmpYearlyEntitlement_BF;
        public bool EmpYearlyEntitlement_BF {
            get { return this.bEmpYearlyEntitlement_BF; }
            set { this.bEmpYearlyEntitlement_BF = value; }
        }

        protected bool bEnabledEmailCc;
        public bool EnabledEmailCc {
            get { return this.bEnabledEmailCc; }
            set { this.bEnabledEmailCc = value; }
        }

        protected bool bShowReceiptFooter;
        public bool ShowReceiptFooter {
            get { return this.bShowReceiptFooter; }
            set { this.bShowReceiptFooter = value; }
        }

        /// <summary>
        /// Set from "self_select_approval". CheckUserRole's designated-approver fallback reads
        /// EClaimSession.SelfSelectApproval, not this instance's value.
        /// </summary>
        protected bool bSelfSelectApproval;
        public bool SelfSelectApproval {
            get { return this.bSelfSelectApproval; }
            set { this.bSelfSelectApproval = value; }
        }

        /// <summary>
        /// Set from "financial_start_month" through the ToInt extension when the VALUE is
        /// non-empty. An empty VALUE gives 0, which is also the value when no row exists.
        /// </summary>
        protected int iFinancialYearStartMonth;
        public int FinancialYearStartMonth {
            get { return iFinancialYearStartMonth; }
            set { this.iFinancialYearStartMonth = value; }
        }

        /// <summary>
        /// Set from "new_approval_flow". When true, the constructor's category block runs after the
        /// setup loop, so this flag must be read before that block.
        /// </summary>
        protected bool bIsLimitApprovalFlowApproach;
        public bool IsLimitApprovalFlowApproach {
            get { return bIsLimitApprovalFlowApproach; }
            set { this.bIsLimitApprovalFlowApproach = value; }
        }

        /// <summary>
        /// The limit-approval block writes this backing field directly through ExecuteScalar's out
        /// parameter. It stays empty when the flag is off, when the user is "Admin", or when the
        /// category code is not CST, DEP or SEC.
        /// </summary>
        protected string sEmpCategoryCode = string.Empty;
        public string EmpCategoryCode {
            get { return this.sEmpCategoryCode; }
            set { this.sEmpCategoryCode = value; }
        }

        /// <summary>
        /// Resolved by the override loop at index 7, the final else branch. An empty result is
        /// stored as "".
        /// </summary>
        protected string sAdminEmail = string.Empty;
        public string AdminEmail {
            get { return this.sAdminEmail; }
            set { this.sAdminEmail = value; }
        }

        protected bool bEnabledTravelReqClaim;
        public bool EnabledTravelReqClaim {
            get { return this.bEnabledTravelReqClaim; }
            set { this.bEnabledTravelReqClaim = value; }
        }

        /// <summary>
        /// Comes from the VALUE of the "disable_on_submit_email" row. The same row's MEMO fills
        /// DisableOnSubmitEmailAlertFlowQuery.
        /// </summary>
        protected bool bDisableOnSubmitEmailAlert;
        public bool DisableOnSubmitEmailAlert {
            get { return this.bDisableOnSubmitEmailAlert; }
            set { this.bDisableOnSubmitEmailAlert = value; }
        }

        protected string sDisableOnSubmitEmailAlertFlowQuery = "";
        public string DisableOnSubmitEmailAlertFlowQuery {
            get { return this.sDisableOnSubmitEmailAlertFlowQuery; }
            set { this.sDisableOnSubmitEmailAlertFlowQuery = value; }
        }

    /// <summary>
    /// Set from "gst_formula" as raw text. It is unrelated to GstCode and GstField, which come from
    /// the "gst_field" row.
    /// </summary>
    protected string sGstFormula = string.Empty;
    public string GSTFormula {
      get { return this.sGstFormula; }
      set { this.sGstFormula = value; }
    }

    protected string sOTHour = string.Empty;
    public string OTHour {
      get { return this.sOTHour; }
      set { this.sOTHour = value; }
    }

        /// <summary>
        /// Receives the trimmed CATEGORY_CODE with its original case. It is set even for codes that
        /// map to no EMPLOYEE column.
        /// </summary>
        protected string sNewApprovalCategory = string.Empty;
        public string NewApprovalCategory {
            get { return this.sNewApprovalCategory; }
            set { this.sNewApprovalCategory = value; }
        }

        /// <summary>
        /// Set from the "ignore_prefix_code" row, kept as text.
        /// </summary>
        protected string sIgnorePrefixCode = string.Empty;

        public string IgnorePrefixCode
        {
            get { return sIgnorePrefixCode; }
            set { sIgnorePrefixCode = value; }
        }


        /// <summary>
        /// Set from "show_current_month_taken", true only for "1".
        /// </summary>
        protected bool bShowCurrentMonthTaken = false;
        public bool ShowCurrentMonthTaken {
            get { return this.bShowCurrentMonthTaken; }
            set { this.bShowCurrentMonthTaken = value; }
        }

        /// <summary>
        /// No setup key in the constructor fills this or TravelExpTemplateFileName, so both stay
        /// empty unless a caller assigns them.
        /// </summary>
        protected string sTravelExpCode = string.Empty;
        public string TravelExpCode {
            get { return this.sTravelExpCode; }
            set { this.sTravelExpCode = value; }
        }

        protected string sTravelExpTemplateFileName = string.Empty;
        public string TravelExpTemplateFileName {
            get { return this.sTravelExpTemplateFileName; }
            set { this.sTravelExpTemplateFileName = value; }
        }

        protected bool bIsAdminUser = false;
        public bool IsAdminUser {
            get { return this.bIsAdminUser; }
            set { this.bIsAdminUser = value; }
        }

        /// <summary>
        /// Set by the database constructor from CheckUserRole using the sEmployeeNo argument. It
        /// stays false if the constructor returns early.
        /// </summary>
        protected bool bIsApprover = false;
        public bool IsApprover {
            get { return this.bIsApprover; }
            set { this.bIsApprover = value; }
        }

        /// <summary>
        /// Set from the "claim_gl" row. The key differs from the property name.
        /// </summary>
        protected bool bIsEnableGl = false;
        public bool IsEnableGl {
            get { return bIsEnableGl; }
            set { this.bIsEnableGl = value; }
        }

        /// <summary>
        /// Set from "dbgarvovan_transcode". The related approval flag comes from
        /// "dbgarvovan_update_approved".
        /// </summary>
        protected string sDbGarvovan_TransCode = string.Empty;
        public string DbGarvovan_TransCode{
            get { return this.sDbGarvovan_TransCode; }
            set { this.sDbGarvovan_TransCode = value; }
        }

        protected bool bGarvovanUpdateAfterApproved = false;
        public bool GarvovanUpdateAfterApproved {
            get { return this.bGarvovanUpdateAfterApproved; }
            set { this.bGarvovanUpdateAfterApproved = value; }
        }

        /// <summary>
        /// Set from "post_generate_trans_no", true only for "1".
        /// </summary>
        protected bool bPostGenerateTransNo = false;
        public bool PostGenerateTransNo {
            get { return bPostGenerateTransNo; }
            set { this.bPostGenerateTransNo = value; }
        }

        protected bool bAllowExceeded = false;
        public bool AllowExceeded {
            get { return bAllowExceeded; }
            set { this.bAllowExceeded = value; }
        }

        /// <summary>
        /// Set from "gl_company_code" as text.
        /// </summary>
        protected string sGlCompanyCode = string.Empty;
        public string GlCompanyCode {
            get { return sGlCompanyCode; }
            set { this.sGlCompanyCode = value; }
        }

        protected bool bEnableEntitlementAdjustment = false;
        public bool EnableEntitlementAdjustment {
            get { return this.bEnableEntitlementAdjustment; }
            set { this.bEnableEntitlementAdjustment = value; }
        }

        protected bool bEnableEmpEditClaim = false;
        public bool EnableEmpEditClaim {
            get { return this.bEnableEmpEditClaim; }
            set { this.bEnableEmpEditClaim = value; }
        }

        /// <summary>
        /// Set from "disable_receipt_future_date". The key names receipts, while the property names
        /// claims.
        /// </summary>
        protected bool bDisabledClaimFutureDate = false;
        public bool DisabledClaimFutureDate {
            get { return this.bDisabledClaimFutureDate; }
            set { this.bDisabledClaimFutureDate = value; }
        }

        /// <summary>
        /// Set from "mileage_deduction". The two method strings below come from
        /// "mileage_deduction_fare_method" and "mileage_deduction_mile_method".
        /// </summary>
        public bool IsMileageDeduction { get; set; }

        private string _mileageDectionForFareMethod = string.Empty;

        public string MileageDectionForFareMethod
        {
            get { return _mileageDectionForFareMethod; }
            set { _mileageDectionForFareMethod = value; }
        }

        private string _mileageDectionForMileMethod = string.Empty;

        public string MileageDectionForMileMethod
        {
            get { return _mileageDectionForMileMethod; }
            set { _mileageDectionForMileMethod = value; }
        }

        /// <summary>
        /// Unlike most string settings, this default is replaced only when block_year_date_type has
        /// a non-empty VALUE, so a blank row keeps "EMPLOYEE.HIRED_DATE".
        /// </summary>
        protected string sBlockYearDateType = "EMPLOYEE.HIRED_DATE";
        public string BlockYearDateType {
            get { return this.sBlockYearDateType; }
            set { this.sBlockYearDateType = value; }
        }
        
        /// <summary>
        /// Set from "flexi_deduction_code"; the special and LDS codes come from their own rows.
        /// </summary>
        protected string sRgsFlexiDeductionCode = string.Empty;
        public string RgsFlexiDeductionCode {
            get { return this.sRgsFlexiDeductionCode; }
            set { this.sRgsFlexiDeductionCode = value; }
        }

        protected string sRgsFlexiSpecialDeductionCode = string.Empty;
        public string RgsFlexiSpecialDeductionCode {
            get { return this.sRgsFlexiSpecialDeductionCode; }
            set { this.sRgsFlexiSpecialDeductionCode = value; }
        }

        protected string sRgsLdsDeductionCode = string.Empty;
        public string RgsLdsDeductionCode {
            get { return this.sRgsLdsDeductionCode; }
            set { this.sRgsLdsDeductionCode = value; }
        }
        
        /// <summary>
        /// These caption and code defaults ("CPST", "LDS", "Flexi Credits") are overwritten
        /// whenever their row exists, so a row with an empty VALUE blanks the caption.
        /// </summary>
        protected string sRgsCpstCaption = "CPST";
        public string RgsCpstCaption {
            get { return this.sRgsCpstCaption; }
            set { this.sRgsCpstCaption = value; }
        }

        protected string sRgsCpstCode = "CPST";
        public string RgsCpstCode {
            get { return this.sRgsCpstCode; }
            set { this.sRgsCpstCode = value; }
        }
        protected string sRgsLdsCaption = "LDS";
        public string RgsLdsCaption {
            get { return this.sRgsLdsCaption; }
            set { this.sRgsLdsCaption = value; }
        }

        protected string sRgsFlexiCaption = "Flexi Credits";
        public string RgsFlexiCaption {
            get { return this.sRgsFlexiCaption; }
            set { this.sRgsFlexiCaption = value; }
        }

        protected string sRgsFlexiSpecialCaption = "Flexi Credits (Special)";
        public string RgsFlexiSpecialCaption {
            get { return this.sRgsFlexiSpecialCaption; }
            set { this.sRgsFlexiSpecialCaption = value; }
        }

        /// <summary>
        /// Overwritten by "offset_cpst_remark" whenever that row exists, even with an empty VALUE.
        /// </summary>
        protected string sRgsOffsetCpstRemark = "OFFSET BY COMPUTER PURCHASE SCHEME";
        public string RgsOffsetCpstRemark {
            get { return this.sRgsOffsetCpstRemark; }
            set { this.sRgsOffsetCpstRemark = value; }
        }

        /// <summary>
        /// Overwritten by "offset_lds_remark" whenever that row exists.
        /// </summary>
        protected string sRgsOffsetLdsRemark = "OFFSET BY LDS";
        public string RgsOffsetLdsRemark {
            get { return this.sRgsOffsetLdsRemark; }
            set { this.sRgsOffsetLdsRemark = value; }

        }

        /// <summary>
        /// Set from "disable_resubmit_rejected", true only for "1".
        /// </summary>
        protected bool bDisabledResubmitRejected = false;
        public bool DisabledResubmitRejected {
            get { return this.bDisabledResubmitRejected; }
            set { this.bDisabledResubmitRejected = value; }
        }

        /// <summary>
        /// Set from the "enable_prorate_yearly_ent" row.
        /// </summary>
        protected bool bProratedYearlyEnt = false;
        public bool ProratedYearlyEnt {
            get { return this.bProratedYearlyEnt; }
            set { this.bProratedYearlyEnt = value; }
        }

        /// <summary>
        /// Set from the "enable_inactive_code" row.
        /// </summary>
        protected bool bEnabledInActiveCode = false;
        public bool EnabledInActiveCode {
            get { return this.bEnabledInActiveCode; }
            set { this.bEnabledInActiveCode = value; }
        }

        protected bool bEntitlementReport = false;
        public bool EntitlementReport {
            get { return this.bEntitlementReport; }
            set { this.bEntitlementReport = value; }
        }

        /// <summary>
        /// Default true only while no enable_per_diem row exists. Once the row is read, anything
        /// but "1" switches it off.
        /// </summary>
        protected bool bEnablePerDiem = true;
        public bool EnablePerDiem {
            get { return this.bEnablePerDiem; }
            set { this.bEnablePerDiem = value; }
        }

        protected bool bEnableExportSetting;
        public bool EnableExportSetting {
            get { return this.bEnableExportSetting; }
            set { this.bEnableExportSetting = value; }
        }

        /// <summary>
        /// Set from "enable_report_trans_cst". The key is shorter than the property name.
        /// </summary>
        protected bool bEnableReportTransCostCentre;
        public bool EnableReportTransCostCentre {
            get { return this.bEnableReportTransCostCentre; }
            set { this.bEnableReportTransCostCentre = value; }
        }

        /// <summary>
        /// Set from "singapore_country_code" as text.
        /// </summary>
        private string _singaporeCountryCode = string.Empty;
        public string SingaporeCountryCode
        {
            get { return _singaporeCountryCode; }
            set { _singaporeCountryCode = value; }
        }

        private string _hrEmailAddress = string.Empty;
        public string HrEmailAddress
        {
            get { return _hrEmailAddress; }
            set { _hrEmailAddress = value; }
        }

        private string _adminUserEmailAddress = string.Empty;
        public string AdminUserEmailAddress {
            get { return _adminUserEmailAddress; }
            set { _adminUserEmailAddress = value; }
        }

        private string _finalApproverEmailTemplate = string.Empty;
        public string FinalApproverEmailTemplate {
            get { return _finalApproverEmailTemplate; }
            set { _finalApproverEmailTemplate = value; }
        }

        /// <summary>
        /// Set from the "travel_leave_code" row.
        /// </summary>
        private string _eTravelLeaveCode = String.Empty;
        public string ETravelLeaveCode {
            get { return _eTravelLeaveCode; }
            set { _eTravelLeaveCode = value; }
        }

        /// <summary>
        /// Set from "show_ent_row". ShowEntBonus and ShowEntCarryForward follow from
        /// "show_ent_bonus" and "show_ent_cf".
        /// </summary>
        private bool _showEntitlementRow = false;
        public bool ShowEntitlementRow {
            get { return _showEntitlementRow; }
            set { _showEntitlementRow = value; }
        }

        private bool _showEntBonus;
        public bool ShowEntBonus {
            get { return _showEntBonus; }
            set { _showEntBonus = value; }
        }

        private bool _showEntCarryForward;
        public bool ShowEntCarryForward {
            get { return _showEntCarryForward; }
            set { _showEntCarryForward = value; }
        }

        /// <summary>
        /// Set from "mileage_allowed_zero". The next property comes from
        /// "allow_delete_pending_record".
        /// </summary>
        public bool IsAllowedZeroMileage { get; set; }
        public bool AllowDeletePendingRecord { get; set; }

        /// <summary>
        /// Resolved by the override loop at index 5, so a System or eLeave "apply_sender" row wins
        /// over an eClaim one.
        /// </summary>
        private string _applySender = String.Empty;
        public string ApplySender {
            get { return _applySender; }
            set { _applySender = value; }
        }

        /// <summary>
        /// Resolved by the override loop at index 6 from "approve_sender".
        /// </summary>
        private string _approveSender = String.Empty;
        public string ApproveSender {
            get { return _approveSender; }
            set { _approveSender = value; }
        }

        /// <summary>
        /// This and the four Slf values below are plain text copied from their slf_* rows.
        /// </summary>
        private string _slfFlexHlscCode = String.Empty;
        public string SlfFlexHlscCode {
            get { return _slfFlexHlscCode; }
            set { _slfFlexHlscCode = value; }
        }

        private string _slfFlexSyGrt10 = String.Empty;
        public string SlfFlexSyGrt10 {
            get { return _slfFlexSyGrt10; }
            set { _slfFlexSyGrt10 = value; }
        }

        private string _slfFlexSyLesser10 = String.Empty;
        public string SlfFlexSyLesser10 {
            get { return _slfFlexSyLesser10; }
            set { _slfFlexSyLesser10 = value; }
        }

        private string _slfHlscAgeGrt40 = String.Empty;
        public string SlfHlscAgeGrt40 {
            get { return _slfHlscAgeGrt40; }
            set { _slfHlscAgeGrt40 = value; }
        }

        private string _slfHlscAgeLesser40 = String.Empty;
        public string SlfHlscAgeLesser40 {
            get { return _slfHlscAgeLesser40; }
            set { _slfHlscAgeLesser40 = value; }
        }

        /// <summary>
        /// Default true. Like ShowPaging, only a VALUE of exactly "0" hides the row.
        /// </summary>
        private bool _bShowClaimRow = true;
        public bool ShowClaimRow
        {
            get { return _bShowClaimRow; }
            set { _bShowClaimRow = value; }
        }

        /// <summary>
        /// Set from "hide_status_flow_emp_no", true only for "1".
        /// </summary>
        private bool _bHideStatusFlowEmpNo = false;
        public bool HideStatusFlowEmpNo {
            get { return _bHideStatusFlowEmpNo; }
            set { _bHideStatusFlowEmpNo = value; }
        }

        private bool _bShowInfoLegend = false;
        public bool ShowInfoLegend {
            get { return _bShowInfoLegend; }
            set { _bShowInfoLegend = value; }
        }

        /// <summary>
        /// Keeps "Legend" unless the show_info_legend row has a non-empty MEMO.
        /// </summary>
        private string _sShowInfoLegendDesc = "Legend";
        public string ShowInfoLegendDesc {
            get { return _sShowInfoLegendDesc; }
            set { _sShowInfoLegendDesc = value; }
        }

        /// <summary>
        /// Takes the data_dump_report VALUE even when it is empty. The description comes from the
        /// same row's MEMO.
        /// </summary>
        private string _sDataDumpReportName = string.Empty;
        public string DataDumpReportName {
            get { return _sDataDumpReportName; }
            set { _sDataDumpReportName = value; }
        }

        private string _sDataDumpReportDesc = string.Empty;
        public string DataDumpReportDesc {
            get { return _sDataDumpReportDesc; }
            set { _sDataDumpReportDesc = value; }
        }

        private bool _bOtClaim = false;
        public bool OtClaim {
            get { return _bOtClaim; }
            set { _bOtClaim = value; }
        }

        private bool _bAllowDeleteRejectedRecord = false;
        public bool AllowDeleteRejectedRecord {
            get { return _bAllowDeleteRejectedRecord; }
            set { _bAllowDeleteRejectedRecord = value; }
        }

        /// <summary>
        /// Filled from the VALUE of the "gst_field" row; GstField below takes that row's MEMO.
        /// </summary>
        private string _sGstCode = string.Empty;
        public string GstCode {
            get { return _sGstCode; }
            set { _sGstCode = value; }
        }

        private string _sGstField = string.Empty;
        public string GstField {
            get { return _sGstField; }
            set { _sGstField = value; }
        }

        /// <summary>
        /// Filled from the VALUE of "sub_category_code"; SubCategoryField takes the MEMO when it is
        /// non-empty.
        /// </summary>
        private string _sSubCategory = string.Empty;
        public string SubCategory {
            get { return _sSubCategory; }
            set { _sSubCategory = value; }
        }

        private string _sSubCategoryField = string.Empty;

        public string SubCategoryField
        {
            get { return _sSubCategoryField; }
            set { _sSubCategoryField = value; }
        }


        /// <summary>
        /// Set from the "test_process_time" row. The key name and the property name differ.
        /// </summary>
        private bool _bLogPageEvent;
        public bool LogPageEvent {
            get { return _bLogPageEvent; }
            set { _bLogPageEvent = value; }
        }

        protected string sGlUser = string.Empty;
        public string GlUser { 
            get { return this.sGlUser; } 
            set { this.sGlUser = value; }
        }

        private bool _bRangeEntitlement;
        public bool RangeEntitlement {
            get { return _bRangeEntitlement; }
            set { _bRangeEntitlement = value; }
        }

        /// <summary>
        /// Set from the VALUE of "revert_flow"; RevertFlowClaimCode takes that row's MEMO.
        /// </summary>
        private bool _bRevertFlow;
        public bool RevertFlow {
            get { return _bRevertFlow; }
            set { _bRevertFlow = value; }
        }

        private bool _bValrobex;
        public bool IsValrobex {
            get { return _bValrobex; }
            set { _bValrobex = value; }
        }

        /// <summary>
        /// Filled from the MEMO of the "enable_per_diem" row, and only when that MEMO is non-empty.
        /// </summary>
        private string _sPerDiemCode = string.Empty;
        public string PerDiemCode {
            get { return _sPerDiemCode; }
            set { _sPerDiemCode = value; }
        }

        //ParentChild
        private string _sParentChildCode = string.Empty;
        /// <summary>
        /// The VALUE of "parent_child_code"; ParentChildField takes the MEMO when non-empty.
        /// </summary>
        public string ParentChildCode
        {
            get { return _sParentChildCode; }
            set { _sParentChildCode = value; }
        }

        private string _sParentChildField = string.Empty;
        public string ParentChildField
        {
            get { return _sParentChildField; }
            set { _sParentChildField = value; }
        }

        //CopyClaimRow
        private bool _bCopyClaimRow = false;
        public bool CopyClaimRow
        {
            get { return _bCopyClaimRow; }
            set { _bCopyClaimRow = value; }
        }

        //Entitlement
        private bool _bTotalEnt = false;
        public bool TotalEnt
        {
            get { return _bTotalEnt; }
            set { _bTotalEnt = value; }
        }

        private bool _bSubClaimDefaultValue = false;
        public bool SubClaimDefaultValue
        {
            get { return _bSubClaimDefaultValue; }
            set { _bSubClaimDefaultValue = value; }
        }

        //SAPConnector
        private bool _bSapConn = false;
        public bool SapConn
        {
            get { return _bSapConn; }
            set { _bSapConn = value; }
        }

        /// <summary>
        /// Taken from the MEMO of the "sap_conn" row when non-empty.
        /// </summary>
        private string _sSapConnName = string.Empty;
        public string SapConnName
        {
            get { return _sSapConnName; }
            set { _sSapConnName = value; }
        }

        //DdwChangeText
        private bool _bDropDownChangeText = false;
        public bool DropDownChangeText
        {
            get { return _bDropDownChangeText; }
            set { _bDropDownChangeText = value; }
        }

        /// <summary>
        /// Taken from the MEMO of "dropdown_change_text" when non-empty.
        /// </summary>
        private string _sDropDownChangeTextField = string.Empty;
        public string DropDownChangeTextField
        {
            get { return _sDropDownChangeTextField; }
            set { _sDropDownChangeTextField = value; }
        }

        //Exclude company
        private string _sDdwExcludeBudgetCheckCompany = string.Empty;
        /// <summary>
        /// Set from "ddw_exclude_budgetcheck". The glPosting sibling below matches its key
        /// "ddw_exclude_glPosting" with that exact casing, because key comparison is
        /// case-sensitive.
        /// </summary>
        public string DdwExcludeBudgetCheckCompany
        {
            get { return _sDdwExcludeBudgetCheckCompany; }
            set { _sDdwExcludeBudgetCheckCompany = value; }
        }

        private string _sDdwExcludeGlPostingCompany = string.Empty;
        public string DdwExcludeGlPostingCompany
        {
            get { return _sDdwExcludeGlPostingCompany; }
            set { _sDdwExcludeGlPostingCompany = value; }
        }

        /// <summary>
        /// No setup key in the constructor fills this, so it remains empty unless assigned
        /// elsewhere.
        /// </summary>
        private string _sDdwProjectAccount = string.Empty;
        public string DdwProjectAccount
        {
            get { return _sDdwProjectAccount; }
            set { _sDdwProjectAccount = value; }
        }

        private string _sDdwCountryCurrency = string.Empty;
        public string DdwCountryCurrency
        {
            get { return _sDdwCountryCurrency; }
            set { _sDdwCountryCurrency = value; }
        }

        //RejectApprovedClaim
        private bool _bRejectApprovedClaim = false;
        public bool RejectApprovedClaim
        {
            get { return _bRejectApprovedClaim; }
            set { _bRejectApprovedClaim = value; }
        }

        /// <summary>
        /// Set from "hide_claim_code_prefix" as text.
        /// </summary>
        private string _sHideClaimCodePrefix = string.Empty;

        public string HideClaimCodePrefix
        {
            get { return _sHideClaimCodePrefix; }
            set { _sHideClaimCodePrefix = value; }
        }

        private bool _bSubCodeDefaultValue = false;

        public bool SubCodeDefaultValue
        {
            get { return _bSubCodeDefaultValue; }
            set { _bSubCodeDefaultValue = value; }
        }

        private string _sDdwTaxCode = string.Empty;

        public string DdwTaxCode
        {
            get { return _sDdwTaxCode; }
            set { _sDdwTaxCode = value; }
        }

        /// <summary>
        /// Set from "block_year_by_year". It is separate from BlockYearDateType.
        /// </summary>
        protected bool bBlockYearByYear = false;

        public bool BlockYearByYear
        {
            get { return this.bBlockYearByYear; }
            set { this.bBlockYearByYear = value; }
        }

        /// <summary>
        /// Holds the VALUE of the "mail_appr" row. The reason and month strings below come from
        /// that row's MEMO and SUB_CATEGORY.
        /// </summary>
        protected string sMailAppr = string.Empty;
        public string MailAppr {
            get { return this.sMailAppr; }
            set { this.sMailAppr = value; }
        }

        /// <summary>
        /// Taken from the MEMO of "mail_appr" when non-empty.
        /// </summary>
        protected string sMailApprRsn = string.Empty;
        public string MailApprRsn {
            get { return this.sMailApprRsn; }
            set { this.sMailApprRsn = value; }
        }

        /// <summary>
        /// Taken from the SUB_CATEGORY of "mail_appr" when non-empty.
        /// </summary>
        protected string sMailApprMth = string.Empty;
        public string MailApprMth {
            get { return this.sMailApprMth; }
            set { this.sMailApprMth = value; }
        }

        /// <summary>
        /// The VALUE of "mail_rjct". Its MEMO and SUB_CATEGORY fill MailRjctRsn and MailRjctMth,
        /// mirroring the approval trio.
        /// </summary>
        protected string sMailRjct = string.Empty;
        public string MailRjct {
            get { return this.sMailRjct; }
            set { this.sMailRjct = value; }
        }

        protected string sMailRjctRsn = string.Empty;
        public string MailRjctRsn {
            get { return this.sMailRjctRsn; }
            set { this.sMailRjctRsn = value; }
        }

        protected string sMailRjctMth = string.Empty;
        public string MailRjctMth {
            get { return this.sMailRjctMth; }
            set { this.sMailRjctMth = value; }
        }

        /// <summary>
        /// The VALUE of "travel_request_report"; the access string comes from that row's
        /// SUB_CATEGORY.
        /// </summary>
        protected string sTravelRequestReport = string.Empty;
        public string TravelRequestReport {
            get { return this.sTravelRequestReport; }
            set { this.sTravelRequestReport = value; }
        }

        protected string sTravelRequestReportAccess = string.Empty;
        public string TravelRequestReportAccess {
            get { return this.sTravelRequestReportAccess; }
            set { this.sTravelRequestReportAccess = value; }
        }

        /// <summary>
        /// Set from the "allow_edit_delete_code" row.
        /// </summary>
        protected bool bEnabledEditDeleteCode;

        public bool EnabledEditDeleteCode {
            get { return this.bEnabledEditDeleteCode; }
            set { this.bEnabledEditDeleteCode = value; }
        }

        /// <summary>
        /// Set from "mail_alink"; MailAlink2 has its own row.
        /// </summary>
        protected string sMailAlink = string.Empty;
        public string MailAlink {
            get { return this.sMailAlink; }
            set { this.sMailAlink = value; }
        }

        protected string sMailAlink2 = string.Empty;
        public string MailAlink2 {
            get { return this.sMailAlink2; }
            set { this.sMailAlink2 = value; }
        }

        private bool _showEntitlementEmail = false;
        public bool ShowEntitlementEmail {
            get { return _showEntitlementEmail; }
            set { _showEntitlementEmail = value; }
        }
        
        private bool _filterByStartYear = false;
        public bool FilterByStartYear {
            get { return _filterByStartYear; }
            set { _filterByStartYear = value; }
        }

        /// <summary>
        /// Set from "allow_edit_delete_claim", true only for "1".
        /// </summary>
        protected bool bEnabledEditDeleteClaim;

        public bool EnabledEditDeleteClaim
        {
            get { return this.bEnabledEditDeleteClaim; }
            set { this.bEnabledEditDeleteClaim = value; }
        }

        protected bool bEnabledPreEmploymentClaim;

        public bool EnabledPreEmploymentClaim
        {
            get { return this.bEnabledPreEmploymentClaim; }
            set { this.bEnabledPreEmploymentClaim = value; }
        }

        /// <summary>
        /// Taken from the MEMO of "allow_preemployment_claim" when non-empty.
        /// </summary>
        protected string sPreEmploymentClaim = "";

        public string PreEmploymentClaim
        {
            get { return this.sPreEmploymentClaim; }
            set { this.sPreEmploymentClaim = value; }
        }

        private bool _bShowTerminatedEmp = false;

        public bool ShowTerminatedEmp
        {
            get { return _bShowTerminatedEmp; }
            set { _bShowTerminatedEmp = value; }
        }

        /// <summary>
        /// Set from the "mail_by_adm" row. The key name is much shorter than the property.
        /// </summary>
        private bool _bEnableAdminEmailNotification = false;

        public bool EnableAdminEmailNotification
        {
            get { return _bEnableAdminEmailNotification; }
            set { _bEnableAdminEmailNotification = value; }
        }

        private bool _bHideBlockUi = false;

        public bool HideBlockUi
        {
            get { return _bHideBlockUi; }
            set { _bHideBlockUi = value; }
        }

        private bool _bEnableSelfDependant = false;

        public bool EnableSelfDependant
        {
            get { return _bEnableSelfDependant; }
            set { _bEnableSelfDependant = value; }
        }

        /// <summary>
        /// Comes from the SUB_CATEGORY of "enable_self_dependant", while SelfDependantDesc comes
        /// from its MEMO.
        /// </summary>
        protected string sSelfDependantCode = string.Empty;
        public string SelfDependantCode {
            get { return this.sSelfDependantCode; }
            set { this.sSelfDependantCode = value; }
        }

        protected string sSelfDependantDesc = string.Empty;
        public string SelfDependantDesc {
            get { return this.sSelfDependantDesc; }
            set { this.sSelfDependantDesc = value; }
        }

        /// <summary>
        /// Set from "enable_claim_by_company", true only for "1".
        /// </summary>
        private bool _bEnableClaimCodeByCompany = false;

        public bool EnableClaimCodeByCompany
        {
            get { return _bEnableClaimCodeByCompany; }
            set { _bEnableClaimCodeByCompany = value; }
        }

        protected string sEvratoFlexiClaimCode = string.Empty;
        public string EvratoFlexiClaimCode
        {
            get { return this.sEvratoFlexiClaimCode; }
            set { this.sEvratoFlexiClaimCode = value; }
        }

        /// <summary>
        /// The VALUE of "receipt_no_repeat_year"; ReceiptNoRepeatFull takes that row's
        /// SUB_CATEGORY.
        /// </summary>
        protected string sReceiptNoRepeatYear = string.Empty;
        public string ReceiptNoRepeatYear
        {
            get { return this.sReceiptNoRepeatYear; }
            set { this.sReceiptNoRepeatYear = value; }
        }

        protected string sReceiptNoRepeatFull = string.Empty;
        public string ReceiptNoRepeatFull
        {
            get { return this.sReceiptNoRepeatFull; }
            set { this.sReceiptNoRepeatFull = value; }
        }

        private bool _bStampPeriod = false;
        public bool StampPeriod {
            get { return _bStampPeriod; }
            set { this._bStampPeriod = value; }
        }

        protected string sGarvovanMobileFieldCode = string.Empty;
        public string GarvovanMobileFieldCode {
            get { return this.sGarvovanMobileFieldCode; }
            set { this.sGarvovanMobileFieldCode = value; }
        }

        /// <summary>
        /// Set from "approval_report"; ApprovalReportFields takes its MEMO when non-empty.
        /// </summary>
        protected bool bApprovalReport = false;
        public bool ApprovalReport
        {
            get { return this.bApprovalReport; }
            set { this.bApprovalReport = value; }
        }

        protected string sApprovalReportFields = string.Empty;
        public string ApprovalReportFields
        {
            get { return this.sApprovalReportFields; }
            set { this.sApprovalReportFields = value; }
        }

        protected bool bShowSubEntitlement = false;
        public bool ShowSubEntitlement
        {
            get { return this.bShowSubEntitlement; }
            set { this.bShowSubEntitlement = value; }
        }

        private bool _bEnableImportClaim = false;
        public bool EnableImportClaim {
            get { return _bEnableImportClaim; }
            set { this._bEnableImportClaim = value; }
        }

        /// <summary>
        /// The MEMO of "import_claim" when non-empty.
        /// </summary>
        protected string sImportRow = string.Empty;
        public string ImportRow {
            get { return this.sImportRow; }
            set { this.sImportRow = value; }
        }

        /// <summary>
        /// The VALUE of the "bankfile" row; its MEMO becomes BankFileTemplate.
        /// </summary>
        protected string sBankFileCompany = string.Empty;
        public string BankFileCompany
        {
            get { return this.sBankFileCompany; }
            set { this.sBankFileCompany = value; }
        }

        protected string sBankFileTemplate = string.Empty;
        public string BankFileTemplate
        {
            get { return this.sBankFileTemplate; }
            set { this.sBankFileTemplate = value; }
        }

        /// <summary>
        /// Set from "oce_vat_field". OceVatCode and DbsRecordCode come from "clm_vat_code" and
        /// "clm_dbs_rec_code".
        /// </summary>
        protected string sOceVatField = string.Empty;
        public string OceVatField {
            get { return this.sOceVatField; }
            set { this.sOceVatField = value; }
        }

        protected string sDbsRecordCode = string.Empty;
        public string DbsRecordCode {
            get { return this.sDbsRecordCode; }
            set { this.sDbsRecordCode = value; }
        }
        protected string sOceVatCode = string.Empty;
        public string OceVatCode {
            get { return this.sOceVatCode; }
            set { this.sOceVatCode = value; }
        }

        private bool _bEnableWeekendFriday;

        public bool EnableWeekendFriday
        {
            get { return _bEnableWeekendFriday; }
            set { _bEnableWeekendFriday = value; }
        }

        /// <summary>
        /// Set from "show_claim_period2", which is independent of ShowClaimPeriod.
        /// </summary>
        protected bool bShowClaimPeriod2 = false;
        public bool ShowClaimPeriod2
        {
            get { return this.bShowClaimPeriod2; }
            set { this.bShowClaimPeriod2 = value; }
        }

        /// <summary>
        /// Set from "export_receipt". The same row's MEMO and SUB_CATEGORY fill ReceiptTemplate and
        /// ReceiptLogo.
        /// </summary>
        protected bool bEnableExportReceipt = false;
        public bool EnableExportReceipt {
            get { return this.bEnableExportReceipt; }
            set { this.bEnableExportReceipt = value; }
        }

        protected string sReceiptTemplate = string.Empty;
        public string ReceiptTemplate {
            get { return this.sReceiptTemplate; }
            set { this.sReceiptTemplate = value; }
        }

        protected string sReceiptLogo = string.Empty;
        public string ReceiptLogo {
            get { return this.sReceiptLogo; }
            set { this.sReceiptLogo = value; }
        }

        /// <summary>
        /// The MEMO of the "revert_flow" row when non-empty.
        /// </summary>
        protected string sRevertFlowClaimCode = string.Empty;
        public string RevertFlowClaimCode
        {
            get { return this.sRevertFlowClaimCode; }
            set { this.sRevertFlowClaimCode = value; }
        }

        protected bool bEntitlementClaimReport = false;

        public bool EntitlementClaimReport
        {
            get { return this.bEntitlementClaimReport; }
            set { this.bEntitlementClaimReport = value; }
        }

        /// <summary>
        /// Set from "search_default" as text.
        /// </summary>
        protected string sSearchDefault = string.Empty;
        public string SearchDefault
        {
            get { return this.sSearchDefault; }
            set { this.sSearchDefault = value; }
        }

        protected bool bFilterSupervisorReportByFlow = false;
        public bool FilterSupervisorReportByFlow
        {
            get { return this.bFilterSupervisorReportByFlow; }
            set { this.bFilterSupervisorReportByFlow = value; }
        }
        /// <summary>
        /// The VALUE of "ot_transfer"; TransferTableName and TransferField take that row's MEMO and
        /// SUB_CATEGORY.
        /// </summary>
        protected string sTransferClaim = string.Empty;
        public string TransferClaim
        {
            get { return this.sTransferClaim; }
            set { this.sTransferClaim = value; }
        }

        protected string sTransferTableName = string.Empty;
        public string TransferTableName {
            get { return this.sTransferTableName; }
            set { this.sTransferTableName = value; }
        }

        protected string sTransferField = string.Empty;
        public string TransferField {
            get { return this.sTransferField; }
            set { this.sTransferField = value; }
        }

        private bool _bShowTerminatedSup = false;
        public bool ShowTerminatedSup {
            get { return _bShowTerminatedSup; }
            set { this._bShowTerminatedSup = value; }
        }

        /// <summary>
        /// The VALUE of "beltazo_cost_element"; its MEMO fills BeltazoMappingFields.
        /// </summary>
        private string _sBeltazoCostElementField = string.Empty;
        public string BeltazoCostElementField {
            get { return _sBeltazoCostElementField; }
            set { _sBeltazoCostElementField = value; }
        }

        private string _sBeltazoMappingFields = string.Empty;
        public string BeltazoMappingFields {
            get { return _sBeltazoMappingFields; }
            set { _sBeltazoMappingFields = value; }
        }

        /// <summary>
        /// Set from "template_detail_report" as text.
        /// </summary>
        private string _sTemplateDetailReportName = string.Empty;
        public string TemplateDetailReportName {
            get { return _sTemplateDetailReportName; }
            set { _sTemplateDetailReportName = value; }
        }

        #endregion

        /// <summary>
        /// Builds a token without touching the database, so every setting keeps its declared
        /// default: ApprovalLevelCount 5, SMTP_Port "25", ShowPaging true, and IsApprover and
        /// IsAdminUser false.
        /// </summary>
        public EClaimToken() { 
        }

        /// <summary>
        /// Resets only the seven per-request context strings. Every setting, both role flags and
        /// the other context fields keep their values, so the same token can be reused for a new
        /// transaction without reloading its configuration.
        /// </summary>
        public void Clean() {
            this.ckEmpNo = string.Empty;
            this.ckTransNo = string.Empty;
            this.logcompany = string.Empty;
            this.emp = string.Empty;
            this.p = string.Empty;
            this.logperiod = string.Empty;
            this.ckEmpNoInApproval = string.Empty;
        }

        public EClaimToken(ref DbConnect DbConn, string sEmployeeNo) {
            // The as-cast gives null instead of throwing when the session has no LoginToken entry
            // or holds another type.
            LoginToken loginToken = System.Web.HttpContext.Current.Session["LoginToken"] as LoginToken;
            // The reads below go by column position: 0 is PARAM, 1 is VALUE, 2 is MEMO and 4 is
            // SUB_CATEGORY. DESCR at position 3 is not read. Reordering this select list shifts
            // every value.
            string strSQL = "select PARAM,VALUE,MEMO,DESCR,SUB_CATEGORY from E_SETUP0 where CATEGORY = 'eClaim'";
            IDataReader dr = null;

            // When the reader cannot be filled, the connection is closed and the constructor
            // returns at once. The token then keeps every default, and no role checks run.
            if (!DbConn.FillReader(strSQL, false, out dr)) {
                DbConn.CloseConnection(); return;
            };
            // Each row is matched against the else-if chain by its trimmed PARAM, with an exact,
            // case-sensitive comparison. The first matching branch wins and unknown names are
            // ignored. When two rows share a PARAM, whichever is read last wins, and the query has
            // no ORDER BY to fix that order.
            while (dr.Read()) {
                // DBNull.ToString returns an empty string, so a NULL VALUE, MEMO or SUB_CATEGORY
                // behaves exactly like an empty one in every branch.
                string sValue = dr.GetValue(1).ToString().Trim();
                string sMemo = dr.GetValue(2).ToString().Trim();
                string sSub = dr.GetValue(4).ToString().Trim();
                // Integer settings fall back to their default when the VALUE is empty. Boolean
                // settings mostly use the test "not empty and equals 1" after trimming.
                // show_paging and show_claim_row are the reverse and stay true unless the VALUE is
                // "0".
                if (dr.GetValue(0).ToString().Trim() == "approval_level_count") this.ApprovalLevelCount = string.IsNullOrEmpty(sValue) ? 5 : Convert.ToInt16(sValue);
                else if (dr.GetValue(0).ToString().Trim() == "stin") this.EnabledStandIn = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "lvappr") this.EnableLeaveApprover = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "entry_officer") this.EnableEntryOfficer = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "show_help_guide") this.ShowHelpGuide = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "show_claim_period") this.ShowClaimPeriod = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "reportcategory") this.ReportCategory = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "entitlementsetup") this.EntitlementSetup = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "reportcompany") this.ReportCompanyList = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == loginToken.EmpNo + "@fin") this.FinanceUserCompanyList = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "dental_svc_mth") this.ServiceMonthForDental = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "medical_svc_mth") this.ServiceMonthForMedical = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "ot_salary_limit") this.LimitOTSalary = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "ot_lunch_hour") this.OTLunchHour = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "claim_using_leave_code") this.Claim_using_leave_code = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "ot_dinner_hour") this.OTDinnerHour = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "birthday_claimrange") this.BirthdayClaimRange = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "mail_qlink") this.MailQlink = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "mail_qlink2") this.MailQlink2 = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "submission_msg") this.SubmissionMsg = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "ytd_text") this.YTDText = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "exgrate_dp") this.ExgRateDecimalPoint = string.IsNullOrEmpty(sValue) ? 7 : Convert.ToInt16(sValue);
                else if (dr.GetValue(0).ToString().Trim() == "sup_rpt_exclude") this.SupervisorRptExclude = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "show_paging") this.ShowPaging = (string.IsNullOrEmpty(sValue) || !sValue.Equals("0")) ? true : false;
                else if (dr.GetValue(0).ToString().Trim() == "emp_yearly_entitlement") this.EmpYearlyEntitlement = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "emp_yearly_entitlement_bf") this.EmpYearlyEntitlement_BF = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "email_cc") this.EnabledEmailCc = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "show_receipt_footer") this.ShowReceiptFooter = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "self_select_approval") this.SelfSelectApproval = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));

                else if (dr.GetValue(0).ToString().Trim() == "gst_formula") this.GSTFormula = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "ot_hour") this.OTHour = sValue;

                else if (dr.GetValue(0).ToString().Trim() == "financial_start_month") this.FinancialYearStartMonth = !string.IsNullOrEmpty(sValue) ? sValue.ToInt() : 0;

                else if (dr.GetValue(0).ToString().Trim() == "new_approval_flow") this.IsLimitApprovalFlowApproach = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "travel_request") this.EnabledTravelReqClaim = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));

                else if (dr.GetValue(0).ToString().Trim() == "disable_on_submit_email")
                {
                    // The flag comes from VALUE, and the flow query comes from MEMO of the same
                    // row.
                    this.DisableOnSubmitEmailAlert = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    // An empty MEMO stores "" explicitly, so a later row with the same PARAM and a
                    // blank MEMO clears an earlier query.
                    this.DisableOnSubmitEmailAlertFlowQuery = (!string.IsNullOrEmpty(sMemo) ? sMemo : "");
                }
                else if (dr.GetValue(0).ToString().Trim() == "ignore_prefix_code") this.IgnorePrefixCode = sValue;


                else if (dr.GetValue(0).ToString().Trim() == "show_current_month_taken") this.ShowCurrentMonthTaken = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "claim_gl") this.IsEnableGl = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "dbgarvovan_transcode") this.DbGarvovan_TransCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "dbgarvovan_update_approved") this.GarvovanUpdateAfterApproved = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "post_generate_trans_no") this.PostGenerateTransNo = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "allow_exceeded") this.AllowExceeded = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "gl_company_code") this.GlCompanyCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "mileage_deduction") this.IsMileageDeduction = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "mileage_deduction_fare_method") this.MileageDectionForFareMethod = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "mileage_deduction_mile_method") this.MileageDectionForMileMethod = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "mileage_allowed_zero") this.IsAllowedZeroMileage = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "enable_entitlement_adjustment") this.EnableEntitlementAdjustment = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "enable_emp_edit_claim") this.EnableEmpEditClaim = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "disable_receipt_future_date") this.DisabledClaimFutureDate = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "block_year_date_type") { if (!string.IsNullOrEmpty(sValue)) this.BlockYearDateType = sValue; }
                else if (dr.GetValue(0).ToString().Trim() == "flexi_deduction_code") this.RgsFlexiDeductionCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "flexi_special_deduction_code") this.RgsFlexiSpecialDeductionCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "lds_deduction_code") this.RgsLdsDeductionCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "lds_caption") this.RgsLdsCaption = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "cpst_caption") this.RgsCpstCaption = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "cpst_code") this.RgsCpstCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "flexi_caption") this.RgsFlexiCaption = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "flexi_special_caption") this.RgsFlexiSpecialCaption = sValue;



                else if (dr.GetValue(0).ToString().Trim() == "disable_resubmit_rejected") this.DisabledResubmitRejected = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "offset_lds_remark") this.RgsOffsetLdsRemark = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "offset_cpst_remark") this.RgsOffsetCpstRemark = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "enable_inactive_code") this.EnabledInActiveCode = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "enable_prorate_yearly_ent") this.ProratedYearlyEnt = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "entitlement_report") this.EntitlementReport = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "enable_per_diem")
                {
                    // Once this row exists the declared default of true no longer applies: any
                    // VALUE other than "1" disables per diem.
                    this.EnablePerDiem = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    // A blank MEMO leaves PerDiemCode unchanged rather than clearing it.
                    if (!string.IsNullOrEmpty(sMemo.Trim())) PerDiemCode = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "enable_export_setting") this.EnableExportSetting = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "enable_report_trans_cst") this.EnableReportTransCostCentre = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "singapore_country_code") this.SingaporeCountryCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "hr_email_address") this.HrEmailAddress = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "admin_user_email_address") this.AdminUserEmailAddress = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "travel_leave_code") this.ETravelLeaveCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "show_ent_row") this.ShowEntitlementRow = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "show_ent_bonus") this.ShowEntBonus =(!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "show_ent_cf") this.ShowEntCarryForward = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "allow_delete_pending_record") this.AllowDeletePendingRecord = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "slf_flex_hlsc_code") this.SlfFlexHlscCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "slf_flex_sy_grt_10") this.SlfFlexSyGrt10 = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "slf_flex_sy_lesser_10") this.SlfFlexSyLesser10 = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "slf_hlsc_age_grt_40") this.SlfHlscAgeGrt40 = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "slf_hlsc_age_lesser_40") this.SlfHlscAgeLesser40 = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "show_claim_row") this.ShowClaimRow = (string.IsNullOrEmpty(sValue) || !sValue.Equals("0")) ? true : false;
                else if (dr.GetValue(0).ToString().Trim() == "hide_status_flow_emp_no") this.HideStatusFlowEmpNo = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "show_info_legend") {
                    // The flag follows VALUE, while the legend caption follows MEMO.
                    this.ShowInfoLegend = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    // Only a non-empty MEMO replaces the "Legend" default.
                    if (!string.IsNullOrEmpty(sMemo.Trim())) ShowInfoLegendDesc = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "data_dump_report") {
                    // The name is copied even when empty, unlike the description below, which
                    // needs a non-empty MEMO.
                    this.DataDumpReportName = sValue;
                    if (!string.IsNullOrEmpty(sMemo.Trim())) DataDumpReportDesc = sMemo;
                } 
                else if (dr.GetValue(0).ToString().Trim() == "ot_claim") this.OtClaim = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "allow_delete_rejected_record") this.AllowDeleteRejectedRecord =
                    (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "gst_field") {
                    // VALUE fills GstCode; MEMO, when present, names the field.
                    this.GstCode = sValue;
                    if (!string.IsNullOrEmpty(sMemo.Trim())) GstField = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "sub_category_code") {
                    // VALUE fills SubCategory; a non-empty MEMO sets SubCategoryField.
                    this.SubCategory = sValue;
                    if (!string.IsNullOrEmpty(sMemo.Trim())) SubCategoryField = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "test_process_time") this.LogPageEvent =
                    (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == loginToken.EmpNo + "@gl") this.GlUser = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "range_entitlement") this.RangeEntitlement =
                    (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "revert_flow") {
                    // RevertFlow follows VALUE "1". RevertFlowClaimCode keeps its previous text
                    // when MEMO is blank.
                    this.RevertFlow = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    if (!string.IsNullOrEmpty(sMemo.Trim()))
                        this.RevertFlowClaimCode = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "is_valrobex") this.IsValrobex = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "parent_child_code") {
                    // VALUE is the code. The field name comes from MEMO and is left unchanged when
                    // MEMO is blank.
                    this.ParentChildCode = sValue;
                    if (!string.IsNullOrEmpty(sMemo.Trim()))
                        this.ParentChildField = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "copy_claim_row") this.CopyClaimRow = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "show_total_ent") this.TotalEnt = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "subclaim_default_value") this.SubClaimDefaultValue = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "sap_conn"){
                    // SapConn follows VALUE "1". SapConnName is taken from MEMO only when that is
                    // non-empty.
                    this.SapConn = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    if (!string.IsNullOrEmpty(sMemo.Trim()))
                        SapConnName = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "dropdown_change_text"){
                    // The flag follows VALUE, and the affected field list comes from MEMO.
                    this.DropDownChangeText = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    if (!string.IsNullOrEmpty(sMemo.Trim())) DropDownChangeTextField = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "ddw_exclude_budgetcheck") this.DdwExcludeBudgetCheckCompany = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "ddw_exclude_glPosting") this.DdwExcludeGlPostingCompany = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "ddw_country_currency") this.DdwCountryCurrency = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "reject_approved_claim") this.RejectApprovedClaim = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "hide_claim_code_prefix") this.HideClaimCodePrefix = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "subcode_default_value") this.SubCodeDefaultValue = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "ddw_tax_code") this.DdwTaxCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "block_year_by_year") this.BlockYearByYear = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "mail_appr"){
                    // One row carries three settings: VALUE, MEMO for the reason text and
                    // SUB_CATEGORY for the month text.
                    this.MailAppr = sValue;
                    if (!string.IsNullOrEmpty(sMemo.Trim())) this.MailApprRsn = sMemo;
                    if (!string.IsNullOrEmpty(sSub.Trim())) this.MailApprMth = sSub;
                }else if (dr.GetValue(0).ToString().Trim() == "mail_rjct"){
                    // Mirrors the mail_appr branch for rejection mail.
                    this.MailRjct = sValue;
                    if (!string.IsNullOrEmpty(sMemo.Trim())) this.MailRjctRsn = sMemo;
                    if (!string.IsNullOrEmpty(sSub.Trim())) this.MailRjctMth = sSub;
                } else if (dr.GetValue(0).ToString().Trim() == "travel_request_report") {
                    // VALUE names the report, and SUB_CATEGORY, when set, holds its access
                    // setting.
                    this.TravelRequestReport = sValue;
                    if (!string.IsNullOrEmpty(sSub.Trim())) this.TravelRequestReportAccess = sSub;
                }
                else if (dr.GetValue(0).ToString().Trim() == "allow_edit_delete_code") this.EnabledEditDeleteCode = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "mail_alink") this.MailAlink = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "mail_alink2") this.MailAlink2 = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "show_ent_email") this.ShowEntitlementEmail = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "filter_by_start_year") this.FilterByStartYear = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "allow_edit_delete_claim") this.EnabledEditDeleteClaim = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "allow_preemployment_claim") {
                    // Enabled only for VALUE "1". The claim text from MEMO is stored regardless of
                    // the flag.
                    this.EnabledPreEmploymentClaim = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    if (!string.IsNullOrEmpty(sMemo.Trim())) this.PreEmploymentClaim = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "show_terminated_emp") this.ShowTerminatedEmp = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "mail_by_adm") this.EnableAdminEmailNotification = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "hide_blockui") this.HideBlockUi = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "enable_self_dependant")
                {
                    // Here SUB_CATEGORY supplies the code and MEMO the description. Each is
                    // replaced only when its column is non-empty.
                    this.EnableSelfDependant = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    if (!string.IsNullOrEmpty(sSub.Trim())) this.SelfDependantCode = sSub;
                    if (!string.IsNullOrEmpty(sMemo.Trim())) this.SelfDependantDesc = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "enable_claim_by_company") this.EnableClaimCodeByCompany = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "evrato_flexi_claim_code") this.EvratoFlexiClaimCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "receipt_no_repeat_year")
                {
                    // sSub is already trimmed when read, so the plain IsNullOrEmpty check below
                    // matches the Trim-based checks used elsewhere.
                    this.ReceiptNoRepeatYear = sValue;
                    if (!string.IsNullOrEmpty(sSub)) this.ReceiptNoRepeatFull = sSub;
                }
                else if (dr.GetValue(0).ToString().Trim() == "stamp_period") this.StampPeriod = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "dbgarvovan_mobile_field_code") this.GarvovanMobileFieldCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "approval_report")
                {
                    // Enabled by VALUE "1". The field list comes from MEMO when non-empty.
                    this.ApprovalReport = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    if (!string.IsNullOrEmpty(sMemo.Trim())) ApprovalReportFields = sMemo;
                }
                else if (dr.GetValue(0).ToString().Trim() == "show_sub_ent")
                {
                    this.ShowSubEntitlement = ((!string.IsNullOrEmpty(sValue) && sValue.Equals("1")));
                }
                else if (dr.GetValue(0).ToString().Trim() == "import_claim")
                {
                    // The flag comes from VALUE, and ImportRow from a non-empty MEMO.
                    this.EnableImportClaim = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                    if (!string.IsNullOrEmpty(sMemo.Trim()))
                    {
                        ImportRow = sMemo;
                    }
                }
                else if (dr.GetValue(0).ToString().Trim() == "bankfile") {
                    // VALUE is the company, and MEMO, when non-empty, is the template.
                    this.BankFileCompany = sValue;
                    if (!string.IsNullOrEmpty(sMemo.Trim()))
                    {
                        BankFileTemplate = sMemo;
                    }
                }
                else if (dr.GetValue(0).ToString().Trim() == "oce_vat_field") this.OceVatField = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "clm_vat_code") this.OceVatCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "clm_dbs_rec_code") this.DbsRecordCode = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "weekend_friday") EnableWeekendFriday = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1")) ? true : false;
                else if (dr.GetValue(0).ToString().Trim() == "show_claim_period2") this.ShowClaimPeriod2 = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1")) ? true : false;
                else if (dr.GetValue(0).ToString().Trim() == "export_receipt")
                {
                    // One row sets three things: the flag from VALUE, the template from MEMO and
                    // the logo from SUB_CATEGORY.
                    this.EnableExportReceipt = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1")) ? true : false;
                    if (!string.IsNullOrEmpty(sMemo.Trim())) ReceiptTemplate = sMemo;
                    if (!string.IsNullOrEmpty(sSub.Trim())) ReceiptLogo = sSub;
                }
                else if (dr.GetValue(0).ToString().Trim() == "entitlement_claim_report") this.EntitlementClaimReport = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1")) ? true : false;
                else if (dr.GetValue(0).ToString().Trim() == "search_default") this.SearchDefault = sValue;
                else if (dr.GetValue(0).ToString().Trim() == "filter_sup_report_by_flow") this.FilterSupervisorReportByFlow = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1")) ? true : false;
                else if (dr.GetValue(0).ToString().Trim() == "ot_transfer")
                {
                    // VALUE, MEMO and SUB_CATEGORY fill TransferClaim, TransferTableName and
                    // TransferField.
                    this.TransferClaim = sValue;
                    if (!string.IsNullOrEmpty(sMemo.Trim())) TransferTableName = sMemo;
                    if (!string.IsNullOrEmpty(sSub.Trim())) TransferField = sSub;
                }
                else if (dr.GetValue(0).ToString().Trim() == "show_terminated_sup") this.ShowTerminatedSup = (!string.IsNullOrEmpty(sValue) && sValue.Equals("1"));
                else if (dr.GetValue(0).ToString().Trim() == "beltazo_cost_element")
                {
                    // The mapping list is stored trimmed, and only when MEMO is non-empty.
                    this.BeltazoCostElementField = sValue;
                    if (!string.IsNullOrEmpty(sMemo.Trim())) BeltazoMappingFields = sMemo.Trim();
                }
                else if (dr.GetValue(0).ToString().Trim() == "template_detail_report") this.TemplateDetailReportName = sValue;
            }
            // The reader is closed before any further query runs on this connection. Many ADO.NET
            // providers refuse a new command while a reader is still open on the same connection.
            dr.Close();

            // The CASE turns the row count into 1 or 0. Any row in PRIMARYCOLUMNS therefore yields
            // 1.
            int iCount = 0;
            strSQL = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END AS RESULT " +
                    "FROM PRIMARYCOLUMNS";
            DbConn.ExecuteScalar(strSQL, false, out iCount);
            // Only a positive result changes the flag, so a failed or empty probe leaves
            // PrimaryColExist false.
            if (iCount > 0) this.PrimaryColExist = true;

            string sRes = string.Empty;
            // The address is read from whichever smtp_add row comes first, with no CATEGORY
            // filter. It is trimmed both in SQL and again in C#.
            strSQL = "SELECT TOP 1 RTRIM(LTRIM(VALUE)) AS SMTP_ADD " +
                    "FROM E_SETUP0 WHERE PARAM = 'smtp_add'";
            DbConn.ExecuteScalar(strSQL, false, out sRes);
            this.SMTPAddr = sRes.Trim();

            // The position of each name fixes which property its value lands in, through the index
            // checks below. Reordering or inserting names requires changing those checks to match.
            string[] arrElement = new string[] { "smtp_auth", "smtp_auth_id", "smtp_auth_pwd", "smtp_ssl", "smtp_port", "apply_sender", "approve_sender", "adm_email" };
            string sValue1 = string.Empty;
            for (int i = 0; i < arrElement.Length; i++) {
                sValue1 = string.Empty;
                // If no System or eLeave row has this PARAM, the eClaim value is used; otherwise
                // the System or eLeave value wins. For example, smtp_port of "587" in eClaim only
                // gives "587", but an additional System row of "465" gives "465".
                strSQL = @"SELECT CASE WHEN COUNT(*) < 1 THEN 
                                (SELECT TOP 1 VALUE FROM E_SETUP0 WHERE CATEGORY ='eClaim' AND PARAM ='{0}') 
                                ELSE (SELECT TOP 1 VALUE FROM E_SETUP0 WHERE CATEGORY IN('System','eLeave') AND PARAM ='{1}') END AS RESULT
                                FROM E_SETUP0 WHERE CATEGORY IN('System','eLeave') AND PARAM ='{2}'";
                // Each placeholder receives the same fixed name from arrElement, so only these
                // constant strings enter the SQL text.
                strSQL = string.Format(strSQL, arrElement[i], arrElement[i], arrElement[i]);
                DbConn.ExecuteScalar(strSQL, false, out sValue1);
                // Index 0 sets SMTPAuth, 1 the id, 2 the password, 3 SSL, 4 the port (falling back
                // to "25"), 5 and 6 the sender addresses, and the final else, index 7, AdminEmail.
                if (i == 0) SMTPAuth = (!string.IsNullOrEmpty(sValue1.Trim()) && sValue1.Trim().Equals("1"));
                else if (i == 1) SMTP_AuthId = sValue1.Trim();
                else if (i == 2) SMTP_AuthPwd = sValue1.Trim();
                else if (i == 3) EnableSSL = (!string.IsNullOrEmpty(sValue1.Trim()) && sValue1.Trim().Equals("1"));
                else if (i == 4) SMTP_Port = (!string.IsNullOrEmpty(sValue1.Trim()) ? sValue1.Trim() : "25");
                else if (i == 5) this.ApplySender = sValue1.Trim();
                else if (i == 6) this.ApproveSender = sValue1.Trim();
                else this.AdminEmail = (!string.IsNullOrEmpty(sValue1.Trim()) ? sValue1.Trim() : "");
            }

            // This flag was set by the "new_approval_flow" branch of the loop above, so this block
            // depends on that loop having completed.
            if (IsLimitApprovalFlowApproach)
            {
                // The probe checks that CLM_APP_FLOW_MISC has columns in SYSTEM.COLUMNS before
                // selecting from it. A database without that table skips the block instead of
                // running a query against it.
                int iCountTbl = 0;
                DbConn.ExecuteScalar("SELECT CASE WHEN COUNT(*)> 0 THEN 1 ELSE 0 END " +
                                     "FROM SYSTEM.COLUMNS WHERE PARENT = 'CLM_APP_FLOW_MISC'", false, out iCountTbl);
                
                if (iCountTbl > 0) {
                    string sCategoryCode = string.Empty;
                    // TOP 1 without an ORDER BY takes whichever row the database returns first.
                    DbConn.ExecuteScalar("SELECT TOP 1 CATEGORY_CODE FROM CLM_APP_FLOW_MISC",
                                    false, out sCategoryCode);

                    if (!string.IsNullOrEmpty(sCategoryCode)) {
                        string EmpCategoryCodeColumn = string.Empty;
                        // The code is trimmed and upper-cased before matching, so " dep " maps to
                        // DEPARTMENT_CODE. Any other code leaves the column name empty.
                        switch (sCategoryCode.Trim().ToUpper())
                        {
                            case "CST":
                                EmpCategoryCodeColumn = "COST_CENTRE_CODE";
                                break;
                            case "DEP":
                                EmpCategoryCodeColumn = "DEPARTMENT_CODE";
                                break;
                            case "SEC":
                                EmpCategoryCodeColumn = "SECTION_CODE";
                                break;
                        }

                        // The stored category keeps its original case, so "dep" stays "dep" even
                        // though it matched "DEP" above.
                        NewApprovalCategory = sCategoryCode.Trim();

                        // The employee lookup is skipped for the user "Admin" in any letter case,
                        // and for categories that map to no column.
                        if (!sEmployeeNo.Equals("Admin", StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(EmpCategoryCodeColumn)) {
                            // The column name cannot be a bound parameter, so it is formatted into
                            // the text. It comes only from the three switch constants, while the
                            // employee number is bound through DbConn.ParamSyntax.
                            strSQL = "SELECT trim({0}) FROM EMPLOYEE WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
                            // After formatting, a DEP category, for example, gives a query for
                            // trim(DEPARTMENT_CODE).
                            strSQL = string.Format(strSQL, EmpCategoryCodeColumn);
                            Dictionary<string, object> empObjs = new Dictionary<string, object>() { {"EMP_NO", sEmployeeNo} };
                            // The result is written straight into the field behind
                            // EmpCategoryCode.
                            DbConn.ExecuteScalar(strSQL, false, out sEmpCategoryCode, empObjs);
                        }
                    }
                }
            }

            #region create eClaim session
            // The approver check runs only after the settings have loaded. It uses the sEmployeeNo
            // argument, not the session's employee number.
            IsApprover = CheckUserRole(ref DbConn, sEmployeeNo);

            #region Check Admin User
            // Counts eClaim rows whose PARAM equals the bound key. The CASE reduces the count to 1
            // or 0.
            strSQL = @"SELECT CASE WHEN COUNT(*)>0 THEN 1 ELSE 0 END AS RESULT FROM E_SETUP0 WHERE CATEGORY = 'eClaim' 
                    AND PARAM = " + DbConn.ParamSyntax + "PARAM";

            int iCountPARAM = 0;
            // The key is the session employee number with "@dm" appended, for example "E100@dm".
            // It is bound as a parameter rather than concatenated into the SQL.
            Dictionary<string, object> objs = new Dictionary<string, object>() { {"PARAM", LoginSession.EmpNo + "@dm"} };

            DbConn.ExecuteScalar(strSQL, false, out iCountPARAM, objs);
          
            IsAdminUser = iCountPARAM > 0 ? true : false;

            // Only a non-null LoginToken whose IsProfileAdminOfeClaim is exactly "1" gets
            // EClaimAccess set to "admin". This changes the token obtained from the session, not
            // this object.
            if (loginToken != null && !string.IsNullOrEmpty(loginToken.IsProfileAdminOfeClaim) && loginToken.IsProfileAdminOfeClaim == "1") 
                loginToken.EClaimAccess = "admin";
            #endregion
            #endregion
        }

        /// <summary>
        /// Returns true when sEmpNo can approve claims. It tries the approval-flow tables first,
        /// then, if enabled, the designated-approver check, then, if enabled, the leave-approver
        /// check. Each fallback runs only while the result is still false.
        /// </summary>
        public bool CheckUserRole(ref DbConnect DbConn, string sEmpNo) {
            Dictionary<string, object> objs = new Dictionary<string, object>();
            
            string strSQL = string.Empty;
            // The branch is chosen by EClaimSession.IsLimitApprovalFlowApproach, not by this
            // instance's property of the same name.
            if (!EClaimSession.IsLimitApprovalFlowApproach) {
                #region Approval Flow Supervisor level
                strSQL = " SELECT TOP 1 CASE WHEN ";
                strSQL += " (SELECT COUNT(*) FROM EMP_APPROVAL_FLOW WHERE ";
                strSQL +=  " (SUPERVISOR_CODE = " + DbConn.ParamSyntax + "SUPERVISOR_CODE OR STANDIN = " + DbConn.ParamSyntax + "STANDIN))>0 ";
                strSQL += " THEN 1 ELSE 0 END ";
                strSQL += " FROM EMP_APPROVAL_FLOW ";

                // The same trimmed number is bound under both names, so one match in either column
                // counts.
                objs.Add("SUPERVISOR_CODE", sEmpNo.Trim());
                objs.Add("STANDIN", sEmpNo.Trim());
                #endregion
            } else {
                #region Limit Approval Flow level
                // In the limit-approval scheme, an approver is anyone listed in CLM_APP_APPROVER.
                strSQL = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM CLM_APP_APPROVER WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";

                objs.Add("EMP_NO", sEmpNo.Trim());
                #endregion
            }

            // The scalar is read into a double, and 1 from the CASE becomes 1.0.
            double iCount = 0;
            DbConn.ExecuteScalar(strSQL, false, out iCount, objs);

            bool bResult = iCount > 0 ? true : false;

            // This fallback runs only when the flow check failed and EClaimSession allows
            // self-selected approvers. It updates bResult through its ref parameter.
            if (!bResult && EClaimSession.SelfSelectApproval) IsDesignatedApprover(ref DbConn, ref bResult, sEmpNo.Trim());
            // When still not an approver and leave approvers are enabled, the leave-approver
            // result is returned directly as the final answer.
            if (!bResult && EClaimSession.EnableLvAppr) return CheckLvAppr(ref DbConn, sEmpNo);

            return bResult;
        }

        /// <summary>
        /// Returns true when sEmpNo appears as SUPERVISOR_CODE on EMPLOYEE, checked directly and
        /// through the EMP_TRANS_FLOW subquery.
        /// </summary>
        public bool CheckLvAppr(ref DbConnect DbConn, string sEmpNo) {
            // One dictionary entry serves both SUPERVISOR_CODE placeholders in the query, because
            // they share the same name.
            Dictionary<string, object> objs = new Dictionary<string, object>() { 
                {"SUPERVISOR_CODE", sEmpNo.Trim()}
            };
            // As in CheckUserRole, the count sits inside a TOP 1 select over EMPLOYEE. It turns
            // into 1 or 0 only when EMPLOYEE has rows.
            string strSQL = "SELECT TOP 1 CASE WHEN (SELECT COUNT(*) FROM EMPLOYEE WHERE SUPERVISOR_CODE = " + DbConn.ParamSyntax + "SUPERVISOR_CODE ";
            strSQL += "OR SUPERVISOR_CODE IN (SELECT SUPERVISOR_CODE FROM EMP_TRANS_FLOW WHERE SUPERVISOR_CODE =" + DbConn.ParamSyntax + "SUPERVISOR_CODE)) > 0 THEN 1 ELSE 0 END ";
            strSQL += "FROM EMPLOYEE";

            double iCount = 0;
            DbConn.ExecuteScalar(strSQL, false, out iCount, objs);

            return (iCount > 0);
        }

        /// <summary>
        /// Treats the employee as an approver when any MEDICAL row names them as
        /// CURR_SUPERVISOR_CODE. It writes the answer into the caller's bResult and also returns
        /// it.
        /// </summary>
        public bool IsDesignatedApprover(ref DbConnect DbConn, ref bool bResult, string sEmpNo) {

            // sEmpNo is bound as received. CheckUserRole trims it before the call, but other
            // callers need to trim it themselves.
            Dictionary<string, object> objs = new Dictionary<string, object>() { 
                {"CURR_SUPERVISOR_CODE", sEmpNo}
            };
            string strSQL = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END
                            FROM MEDICAL WHERE CURR_SUPERVISOR_CODE =" + DbConn.ParamSyntax + "CURR_SUPERVISOR_CODE";

            double iCount = 0;
            DbConn.ExecuteScalar(strSQL, false, out iCount, objs);

            // This overwrites bResult in both directions, so a caller's earlier true becomes false
            // when no MEDICAL row matches.
            bResult = (iCount > 0);
            return bResult;
        }

    }
}

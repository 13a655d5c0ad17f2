/*
 * Holds one mutable set of named values as a plain in-memory object: a long list of strings, two
 * booleans, a string-to-string dictionary and a PayrollEntityProperty instance. There are no
 * methods and no constructor logic. Field initializers give each member its starting value, and
 * each public property reads or writes its own storage directly, with no parsing, validation or
 * events. Two getters are derived rather than stored: DateFormatEval wraps DateFormat in a format
 * placeholder, and LoginDate is built from Year and Month, so both reflect what those properties
 * hold when read. Numbers and switches are held as text that callers must interpret themselves.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// The class is not sealed and every backing field is protected, so a derived class can read or
    /// overwrite a value without going through its property; anything later added to a setter would
    /// be skipped on that path. No constructor is declared, so the implicit parameterless one runs
    /// the field initializers below, and a fresh instance already carries the literal starting
    /// values.
    /// </summary>
    public class LoginToken
    {
        /// <summary>
        /// This field has no initializer, so Params returns null on a new instance until something
        /// assigns a dictionary, and any lookup through Params before then throws
        /// NullReferenceException. The token keeps the reference it is given rather than building
        /// its own, so later changes made through either reference are seen through both.
        /// </summary>
        protected Dictionary<string, string> dnParams;

        /// <summary>
        /// Every string field here has an initializer, so none is null on a fresh token and an
        /// unassigned value reads back as empty text. A setter still accepts null and stores it, so
        /// a test meant to detect an unset value is only complete with string.IsNullOrEmpty, not a
        /// comparison with the empty string.
        /// </summary>
        protected string sAccessColHide = string.Empty;
        protected string sAccessUISetup = string.Empty;
        protected string sADChangePwd = string.Empty;
        protected string sEClaimAccess = string.Empty;
        protected string sADInterface = string.Empty;
        protected string sAdmDeptView = string.Empty;
        protected string sApprovalSetup = string.Empty;
        protected string sAppWebRoot = string.Empty;
        protected string sAuditTrail = string.Empty;
        protected string sAuthByWinId = string.Empty;
        protected string sBatchUpdate = string.Empty;
        protected string sChangeEPwd = string.Empty;
        protected string sChgPwdLinkCom = string.Empty;
        protected string sChgPwdMsg = string.Empty;
        protected string sChgPwdPrompt = string.Empty;
        protected string sCmdPrompt = string.Empty;
        /// <summary>
        /// Company, CompanyCode, OCompany and LogCompany each have their own field. Assigning one
        /// leaves the others untouched, so code that needs them to agree has to set each one
        /// itself.
        /// </summary>
        protected string sCompany = string.Empty;
        protected string sCompanyCode = string.Empty;
        protected string sComplexPwd = string.Empty;
        protected string sCoVersion = string.Empty;
        protected string sCrossDatabase = string.Empty;
        protected string sCrossEApplication = string.Empty;
        /// <summary>
        /// CurrentEmpNo, EmpNo and LogEmpNo are three independent stores that all start empty.
        /// Nothing in this class copies one into another, so a reader gets only what was written to
        /// that same member.
        /// </summary>
        protected string sCurrentEmpNo = string.Empty;
        protected string sCycle = string.Empty;
        /// <summary>
        /// The DateFormatEval getter reads this field on every call, with no caching, so a change
        /// to DateFormat shows in DateFormatEval at its next read.
        /// </summary>
        protected string sDateFormat = string.Empty;
        protected string sDateFormatEval = string.Empty;
        protected string sDateOrder = string.Empty;
        protected string sDateType = string.Empty;
        protected string sDefaultPwd = string.Empty;
        protected string sDept2MapField = string.Empty;
        /// <summary>
        /// The department mapping values start empty, while the matching section values further
        /// down (SectMapDesc, SectMapField, SectMapKey) start with literal text. On an unconfigured
        /// token, a caller reading both sets gets empty text for one and the literals for the
        /// other.
        /// </summary>
        protected string sDeptMapDesc = string.Empty;
        protected string sDeptMapField = string.Empty;
        protected string sDeptMapKey = string.Empty;
        /// <summary>
        /// Domain and Domain2 are separate strings that both start empty; neither falls back to the
        /// other when read.
        /// </summary>
        protected string sDomain = string.Empty;
        protected string sDomain2 = string.Empty;
        protected string sEApplication = string.Empty;
        protected string sEAppraisalAccess = string.Empty;
        protected string sEAttendanceAccess = string.Empty;
        /// <summary>
        /// ETimeSheetAccess and the TimeSheetAccess field a few lines down are separate values with
        /// near-identical names. The same holds for IsHROfTimeSheet, IsUserAdminOfTimeSheet,
        /// IsSupOfTimeSheet and IsEntryOfTimeSheet against IsHROfeTimeSheet,
        /// IsUserAdminOfeTimeSheet, IsSupOfeTimeSheet and IsEntryOfeTimeSheet. Writing one member
        /// of a pair does not update its partner.
        /// </summary>
        protected string sETimeSheetAccess = string.Empty;
        protected string sEBookingAccess = string.Empty;
        protected string sECasualLaborAccess = string.Empty;
        protected string sECrewAccess = string.Empty;
        protected string sECertAccess = string.Empty;
        protected string sEHRAccess = string.Empty;
        protected string sEIRASAccess = string.Empty;
        protected string sEJobAccess = string.Empty;
        protected string sELeaveAccess = string.Empty;
        protected string sTimeSheetAccess = string.Empty;
        protected string sAllocationAccess = string.Empty;
        protected string sIsHROfTimeSheet = string.Empty;
        protected string sIsUserAdminOfTimeSheet = string.Empty;
        protected string sIsSupOfTimeSheet = string.Empty;
        protected string sIsEntryOfTimeSheet = string.Empty;
        protected string sHrisAccess = string.Empty;
        protected string sEmpAlias = string.Empty;
        /// <summary>
        /// Unlike most fields, this one is not empty on a new token: EmpBranchCode reads back as
        /// "SECOND" until assigned, so a test for empty text will not show that no branch was ever
        /// set.
        /// </summary>
        protected string sEmpBranchCode = "SECOND"; //default value
        protected string sEmpCategory = string.Empty;
        protected string sEmpCostCentre = string.Empty;
        protected string sEmpDepartment = string.Empty;
        protected string sEmpDetailsSearch = string.Empty;
        protected string sEmpDivision = string.Empty;
        protected string sEmpEmail = string.Empty;
        protected string sEmpGroup = string.Empty;
        protected string sEmpHiredDate = string.Empty;
        protected string sEmpName = string.Empty;
        protected string sEmpNo = string.Empty;
        protected string sEmpOccupation = string.Empty;
        protected string sEmpSection = string.Empty;
        protected string sEmpSupGrp = string.Empty;
        protected string sEnterprise = string.Empty;
        protected string sEPayrollAccess = string.Empty;
        protected string sEPaySlipAccess = string.Empty;
        protected string sERecruitAccess = string.Empty;
        protected string sESharingAccess = string.Empty;
        protected string sETrainingAccess = string.Empty;
        protected string sExitText = string.Empty;
        protected string sGoTo = string.Empty;
        protected string sGreetingMsg = string.Empty;
        protected string sGroupId = string.Empty;
        protected string sHexPwdEncrypt = string.Empty;
        /// <summary>
        /// HighlightMenu starts as the text "1", not a boolean. Readers compare or parse the string
        /// themselves, and the setter stores any other text, such as "true" or "0", exactly as
        /// given.
        /// </summary>
        protected string sHighlightMenu = "1"; //default value
        protected string sHgtPendingEmp = string.Empty;
        protected string sHgtPendingSubEmp = string.Empty;
        protected string sHidCrossCom = string.Empty;
        protected string sHidResetPwd = string.Empty;
        /// <summary>
        /// IndexPage starts as a bare page name with no path. A value assigned through the setter
        /// replaces this literal outright rather than being combined with it.
        /// </summary>
        protected string sIndexPage = "Index.aspx"; //default value
        protected string sIndirectView = string.Empty;
        protected string sIsAssignSup = string.Empty;
        protected string sIsAuthenticateFromPortal = string.Empty;
        protected string sIsAuthoriser = string.Empty;
        protected string sIsCoverDutyOfficer = string.Empty;
        protected string sIsEntry = string.Empty;
        protected string sIsEntryOfeAttendance = string.Empty;
        protected string sIsEntryOfeTimeSheet = string.Empty;
        protected string sIsEntryQuery = string.Empty;
        /// <summary>
        /// The role values from here on share no storage. Setting IsHR leaves each IsHROf... value
        /// as it was, and setting an area-specific value does not change IsHR.
        /// </summary>
        protected string sIsHR = string.Empty;
        protected string sIsHROfeAppraisal = string.Empty;
        protected string sIsHROfeAttendance = string.Empty;
        protected string sIsHROfeHR = string.Empty;
        protected string sIsHROfeTimeSheet = string.Empty;
        protected string sIsHROfeTraining = string.Empty;
        protected string sIsHRSelSup = string.Empty;
        protected string sIsLeaveSup = string.Empty;
        protected string sIsPayrollSup = string.Empty;
        protected string sIsProfileAdmin = string.Empty;
        /// <summary>
        /// IsProfileAdminOfeClaim and IsProfileAdminOfClaim differ by one letter yet back onto two
        /// fields, so a search for one spelling misses the other, and setting one does not set the
        /// other.
        /// </summary>
        protected string sIsProfileAdminOfeClaim = string.Empty;
        protected string sIsProfileAdminOfClaim = string.Empty;
        protected string sIsProfileAdminOfeHR = string.Empty;
        protected string sIsProfileAdminOfHris = string.Empty;
        protected string sIsProfileAdminOfTimeSheet = string.Empty;
        protected string sIsProfileAdminOfAllocation = string.Empty;
        protected string sIsProfileAdminOfRecruit = string.Empty;
        protected string sIsProfileAdminOfJobSheet = string.Empty;
        protected string sIsProfileAdminOfeTransfer = string.Empty;
        protected string sIsRijndaelP = string.Empty;
        protected string sIsSA = string.Empty;
        protected string sIsSelfSupOfeAppraisal = string.Empty;
        protected string sIsSelfSupOfeHR = string.Empty;
        protected string sIsSup = string.Empty;
        protected string sIsSupOfeAppraisal = string.Empty;
        protected string sIsSupOfeAttendance = string.Empty;
        protected string sIsSupOfeHR = string.Empty;
        protected string sIsSupOfeRecruit = string.Empty;
        protected string sIsSupOfeTimeSheet = string.Empty;
        protected string sIsSupOfeTraining = string.Empty;
        protected string sIsSupOfeTransfer = string.Empty;
        protected string sIsEntryOfficerOfeTransfer = string.Empty;
        protected string sIsSwapSup = string.Empty;
        protected string sIsUserAdmin = string.Empty;
        protected string sIsUserAdminOfeAttendance = string.Empty;
        protected string sIsUserAdminOfeTimeSheet = string.Empty;
        /// <summary>
        /// Time-related values such as these are kept as text. The class does no parsing, so the
        /// format is whatever the writer supplied, and a reader must parse it with the same
        /// convention.
        /// </summary>
        protected string sLastChangePwd = string.Empty;
        protected string sLastLoginDateTime = string.Empty;
        protected string sLeftFrameWidth = string.Empty;
        protected string sLogCategory = string.Empty;
        protected string sLogCompany = string.Empty;
        protected string sLogDateTime = string.Empty;
        protected string sLogEmpNo = string.Empty;
        protected string sLoginDate = string.Empty;
        protected string sLoginGraceDay = string.Empty;
        protected string sLogoutMsg = string.Empty;
        protected string sLogoutURL = string.Empty;
        protected string sMailSender = string.Empty;
        protected string sMainGroupId = string.Empty;
        protected string sMenuText = string.Empty;
        protected string sMobileTheme = string.Empty;
        protected string sModule = string.Empty;
        /// <summary>
        /// Month and Year (sYear below) are the two inputs of the LoginDate getter. Both start
        /// empty, so LoginDate has no month or year part until they are assigned.
        /// </summary>
        protected string sMonth = string.Empty;
        /// <summary>
        /// NeedChangePwd and NoChangePwd are stored separately. Nothing in this class keeps them
        /// consistent, so both can hold non-empty text at once.
        /// </summary>
        protected string sNeedChangePwd = string.Empty;
        protected string sNoChangePwd = string.Empty;
        protected string sNoRedirect = string.Empty;
        protected string sOCompany = string.Empty;
        protected string sOldLogin = string.Empty;
        /// <summary>
        /// The org chart sizes are kept as text and start empty. A reader that converts them to
        /// numbers has to handle the empty case, since int.Parse throws FormatException on empty
        /// text.
        /// </summary>
        protected string sOrgChartHeight = string.Empty;
        protected string sOrgChartJobSummary = string.Empty;
        protected string sOrgChartWidth = string.Empty;
        protected string sP = string.Empty;
        protected string sPage = string.Empty;
        /// <summary>
        /// Param, QueryString and the Params dictionary are three separate stores. Writing an entry
        /// into Params does not change Param or QueryString, and the reverse.
        /// </summary>
        protected string sParam = string.Empty;
        protected string sPayrollLogin = string.Empty;
        protected string sPeriod = string.Empty;
        protected string sPhotoPath = string.Empty;
        protected string sPhysicalPath = string.Empty;
        protected string sProfileId = string.Empty;
        protected string sProfileName = string.Empty;
        protected string sPwdChangeDay = string.Empty;
        protected string sPwdHistory = string.Empty;
        protected string sPwdHistoryMsg = string.Empty;
        /// <summary>
        /// PwdLength holds the text "8". Nothing here turns it into a number, and the setter
        /// accepts non-numeric text, so callers that convert it should use int.TryParse or expect a
        /// FormatException.
        /// </summary>
        protected string sPwdLength = "8"; //default value
        protected string sPwdLock = string.Empty;
        protected string sPwdRemindDay = string.Empty;
        protected string sPwdRemindMsg = string.Empty;
        protected string sQuerySetup = string.Empty;
        protected string sQueryString = string.Empty;
        protected string sRandSendPwd = string.Empty;
        protected string sRijndaelPwdEncrypt = string.Empty;
        protected string sRoleSetup = string.Empty;
        protected string sRoot = string.Empty;
        protected string sRunASPeAppraisal = string.Empty;
        protected string sRunASPeBooking = string.Empty;
        protected string sRunASPeBulletin = string.Empty;
        protected string sRunASPeHR = string.Empty;
        protected string sRunASPeTransfer = string.Empty;
        protected string sRunCGIeAddress = string.Empty;
        protected string sRunCGIeIRAS = string.Empty;
        protected string sRunCGIePaySlip = string.Empty;
        protected string sRunCGIeTraining = string.Empty;
        protected string sRuneAppraisal = string.Empty;
        protected string sRuneAttendance = string.Empty;
        protected string sRuneTimeSheet = string.Empty;
        protected string sRuneCasualLabor = string.Empty;
        protected string sRuneClaim = string.Empty;
        protected string sRuneCustomer = string.Empty;
        protected string sRuneCrew = string.Empty;
        protected string sRuneCert = string.Empty;
        protected string sRuneDutyRoster = string.Empty;
        protected string sRuneEmployee = string.Empty;
        protected string sRuneFAQ = string.Empty;
        protected string sRuneHR = string.Empty;
        protected string sRuneInvoice = string.Empty;
        protected string sRuneIRAS = string.Empty;
        protected string sRuneJob = string.Empty;
        protected string sRuneLeave = string.Empty;
        protected string sRuneMeal = string.Empty;
        protected string sRuneOrgChart = string.Empty;
        protected string sRunePayroll = string.Empty;
        protected string sRunePaySlip = string.Empty;
        protected string sRuneProject = string.Empty;
        protected string sRuneRecruit = string.Empty;
        protected string sRuneSampleProject = string.Empty;
        protected string sRuneSharing = string.Empty;
        protected string sRuneTicket = string.Empty;
        protected string sRuneTimeClock = string.Empty;
        protected string sRuneTraining = string.Empty;
        protected string sRuneBooking = string.Empty;
        protected string sRuneUniform = string.Empty;
        protected string sRunRPeAppraisal = string.Empty;
        protected string sRuneTransfer = string.Empty;
        protected string sRunTimeSheet = string.Empty;
        protected string sRunAllocation = string.Empty;
        protected string sRunLeave = string.Empty;
        protected string sRunHris = string.Empty;
        protected string sSearchLike = string.Empty;
        protected string sSectAccSetup = string.Empty;
        /// <summary>
        /// Section mapping starts pre-filled with three literals, so SectMapDesc, SectMapField and
        /// SectMapKey are non-empty even on a token no caller has touched. Assigning empty text
        /// through the setters is the only way to clear them.
        /// </summary>
        protected string sSectMapDesc = "Section"; //default value
        protected string sSectMapField = "SECTION_CODE"; //default value
        protected string sSectMapKey = "SEC"; //default value
        protected string sSelectLanguage = string.Empty;
        protected string sSendPwd = string.Empty;
        protected string sShowEmpAlias = string.Empty;
        protected string sShowEmpDept = string.Empty;
        protected string sShowEmpOccup = string.Empty;
        protected string sShowLastLogin = string.Empty;
        protected string sShowLoginCom = string.Empty;
        protected string sShowResolution = string.Empty;
        protected string sSMTPAuth = string.Empty;
        protected string sSMTPAuthID = string.Empty;
        protected string sSMTPAuthName = string.Empty;
        protected string sSMTPAuthPwd = string.Empty;
        /// <summary>
        /// SMTPPort and SMTPSSL are text like the rest. Converting SMTPPort to a number is left to
        /// the reader, and its starting value, empty text, cannot be parsed as an integer.
        /// </summary>
        protected string sSMTPPort = string.Empty;
        protected string sSMTPServer = string.Empty;
        protected string sSMTPSSL = string.Empty;
        protected string sSQLUtility = string.Empty;
        /// <summary>
        /// StopLogout starts as "", which equals string.Empty, while StopLogoutSec beside it starts
        /// as the text "5". A fresh token therefore carries a seconds value while StopLogout itself
        /// is empty.
        /// </summary>
        protected string sStopLogout = "";
        protected string sStopLogoutSec = "5"; //default value
        protected string sStyle = string.Empty;
        protected string sSummaryList = string.Empty;
        protected string sSwitchApplication = string.Empty;
        protected string sSwitchCompany = string.Empty;
        protected string sTheme = string.Empty;
        protected string sThemeEnable = string.Empty;
        /// <summary>
        /// TimeoutKick, TimeoutMin and TimeoutText all start non-empty, while TimeoutLogout between
        /// them starts empty. TimeoutMin is the text "10", so arithmetic on it needs a parse first:
        /// "10" only becomes 10 after int.Parse or TryParse.
        /// </summary>
        protected string sTimeoutKick = "1"; //default value
        protected string sTimeoutLogout = string.Empty;
        protected string sTimeoutMin = "10"; //default value
        protected string sTimeoutText = "Sorry, web site is currently under maintenance."; //default value
        protected string sTopLinkExe = string.Empty;
        protected string sTopLinkImg = string.Empty;
        protected string sTopLinkUrl = string.Empty;
        protected string sTopMenu = string.Empty;
        protected string sTopMsg = string.Empty;
        protected string sUploadPwd = string.Empty;
        protected string sUserAdmSetup = string.Empty;
        protected string sViewEPwd = string.Empty;
        protected string sViewPwd = string.Empty;
        protected string sViewPwdSort = string.Empty;
        protected string sVirtualBoss = string.Empty;
        protected string sWinId = string.Empty;
        protected string sYear = string.Empty;

        protected string sPageSetup = string.Empty;
        protected string sPageSetupLink = string.Empty;
        /// <summary>
        /// PagingPageSize starts as "10" and DDLEmptyText as "ALL", while DDLDescWithCode between
        /// them starts empty. All three are plain text, so a page size must be parsed before use,
        /// and "0" or a negative number is stored without complaint.
        /// </summary>
        protected string sPagingPageSize = "10"; //default value
        protected string sDDLDescWithCode = ""; //default value
        protected string sDDLEmptyText = "ALL"; // default;
        protected string sRuneCRM = string.Empty;
        protected string sECrmAccess = string.Empty;
        protected string sRuneFlow = string.Empty;
        protected string sLeftAutoHide = string.Empty;
        protected string sLeftAutoHideSec = string.Empty;
        /// <summary>
        /// This field is exposed under the property name IsViewerOfeAppraisal, not a name matching
        /// the field. A search for IsOfficerOfeAppraisal finds only this storage, while callers use
        /// the other name.
        /// </summary>
        protected string sIsOfficerOfeAppraisal = string.Empty;
        protected string sSmtpType = string.Empty;
        protected string sIndexNew = string.Empty;
        /// <summary>
        /// ASPeHRVirtualPath starts as "webhr" rather than empty and returns it verbatim, with no
        /// leading or trailing slash added.
        /// </summary>
        protected string sASPeHRVirtualPath = "webhr";
        /// <summary>
        /// Each new token gets its own PayrollEntityProperty from this initializer instead of
        /// starting empty. The only code here that touches it is the PayrollEntity property pair.
        /// </summary>
        protected PayrollEntityProperty iPayrollEntity = new PayrollEntityProperty();
        protected string sTabWindow = string.Empty;
        /// <summary>
        /// This field starts as "1" even though it has no starting-value note, so
        /// InstantEmpDetailSearch is non-empty on a new token. EmpDetailsSearch, by contrast,
        /// starts empty.
        /// </summary>
        protected string sInstantEmpDetailSearch = "1";

        /// <summary>
        /// Each property from here reads and writes its one backing field directly. The getter
        /// returns the field and the setter stores value unchanged, with no trimming, null check or
        /// change notification. DateFormatEval and LoginDate are the only ones that do anything
        /// else.
        /// </summary>
        public string AccessColHide { get { return sAccessColHide; } set { sAccessColHide = value; } }
        public string AccessUISetup { get { return sAccessUISetup; } set { sAccessUISetup = value; } }
        public string ADChangePwd { get { return sADChangePwd; } set { sADChangePwd = value; } }
        public string EClaimAccess { get { return sEClaimAccess; } set { sEClaimAccess = value; } }
        public string ADInterface { get { return sADInterface; } set { sADInterface = value; } }
        public string AdmDeptView { get { return sAdmDeptView; } set { sAdmDeptView = value; } }
        public string ApprovalSetup { get { return sApprovalSetup; } set { sApprovalSetup = value; } }
        public string AppWebRoot { get { return sAppWebRoot; } set { sAppWebRoot = value; } }
        public string AuditTrail { get { return sAuditTrail; } set { sAuditTrail = value; } }
        public string AuthByWinId { get { return sAuthByWinId; } set { sAuthByWinId = value; } }
        public string BatchUpdate { get { return sBatchUpdate; } set { sBatchUpdate = value; } }
        public string ChangeEPwd { get { return sChangeEPwd; } set { sChangeEPwd = value; } }
        public string ChgPwdLinkCom { get { return sChgPwdLinkCom; } set { sChgPwdLinkCom = value; } }
        public string ChgPwdMsg { get { return sChgPwdMsg; } set { sChgPwdMsg = value; } }
        public string ChgPwdPrompt { get { return sChgPwdPrompt; } set { sChgPwdPrompt = value; } }
        public string CmdPrompt { get { return sCmdPrompt; } set { sCmdPrompt = value; } }
        public string Company { get { return sCompany; } set { sCompany = value; } }
        public string CompanyCode { get { return sCompanyCode; } set { sCompanyCode = value; } }
        public string ComplexPwd { get { return sComplexPwd; } set { sComplexPwd = value; } }
        public string CoVersion { get { return sCoVersion; } set { sCoVersion = value; } }
        public string CrossDatabase { get { return sCrossDatabase; } set { sCrossDatabase = value; } }
        public string CrossEApplication { get { return sCrossEApplication; } set { sCrossEApplication = value; } }
        public string CurrentEmpNo { get { return sCurrentEmpNo; } set { sCurrentEmpNo = value; } }
        public string Cycle { get { return sCycle; } set { sCycle = value; } }
        public string DateFormat { get { return sDateFormat; } set { sDateFormat = value; } }
        /// <summary>
        /// This property is computed on each read and has no setter. It joins "{0:", DateFormat and
        /// "}" into a composite format item: with DateFormat "dd/MM/yyyy" the result is
        /// "{0:dd/MM/yyyy}", and with DateFormat empty it is "{0:}". Characters in DateFormat are
        /// not escaped, so a brace inside it lands inside the placeholder as given.
        /// </summary>
        public string DateFormatEval { get { return "{0:" + sDateFormat + "}"; } }
        public string DateOrder { get { return sDateOrder; } set { sDateOrder = value; } }
        public string DateType { get { return sDateType; } set { sDateType = value; } }
        public string DefaultPwd { get { return sDefaultPwd; } set { sDefaultPwd = value; } }
        public string Dept2MapField { get { return sDept2MapField; } set { sDept2MapField = value; } }
        public string DeptMapDesc { get { return sDeptMapDesc; } set { sDeptMapDesc = value; } }
        public string DeptMapField { get { return sDeptMapField; } set { sDeptMapField = value; } }
        public string DeptMapKey { get { return sDeptMapKey; } set { sDeptMapKey = value; } }
        public string Domain { get { return sDomain; } set { sDomain = value; } }
        public string Domain2 { get { return sDomain2; } set { sDomain2 = value; } }
        public string EApplication { get { return sEApplication; } set { sEApplication = value; } }
        public string EAppraisalAccess { get { return sEAppraisalAccess; } set { sEAppraisalAccess = value; } }
        public string EAttendanceAccess { get { return sEAttendanceAccess; } set { sEAttendanceAccess = value; } }
        public string ETimeSheetAccess { get { return sETimeSheetAccess; } set { sETimeSheetAccess = value; } }
        public string EBookingAccess { get { return sEBookingAccess; } set { sEBookingAccess = value; } }
        public string ECasualLaborAccess { get { return sECasualLaborAccess; } set { sECasualLaborAccess = value; } }
        public string ECrewAccess { get { return sECrewAccess; } set { sECrewAccess = value; } }
        public string ECertAccess { get { return sECertAccess; } set { sECertAccess = value; } }
        public string EHRAccess { get { return sEHRAccess; } set { sEHRAccess = value; } }
        /// <summary>
        /// EIrasAccess uses different casing from its field sEIRASAccess. RuneIras over sRuneIRAS,
        /// GroupID over sGroupId and ProfileID over sProfileId follow the same pattern, so searches
        /// need the spelling of whichever side is wanted.
        /// </summary>
        public string EIrasAccess { get { return sEIRASAccess; } set { sEIRASAccess = value; } }
        public string EJobAccess { get { return sEJobAccess; } set { sEJobAccess = value; } }
        public string ELeaveAccess { get { return sELeaveAccess; } set { sELeaveAccess = value; } }
        public string TimeSheetAccess { get { return sTimeSheetAccess; } set { sTimeSheetAccess = value; } }
        public string AllocationAccess { get { return sAllocationAccess; } set { sAllocationAccess = value; } }
        public string IsHROfTimeSheet { get { return sIsHROfTimeSheet; } set { sIsHROfTimeSheet = value; } }
        public string IsUserAdminOfTimeSheet { get { return sIsUserAdminOfTimeSheet; } set { sIsUserAdminOfTimeSheet = value; } }
        public string IsSupOfTimeSheet { get { return sIsSupOfTimeSheet; } set { sIsSupOfTimeSheet = value; } }
        public string IsEntryOfTimeSheet { get { return sIsEntryOfTimeSheet; } set { sIsEntryOfTimeSheet = value; } }
        public string HrisAccess { get { return sHrisAccess; } set { sHrisAccess = value; } }
        public string EmpAlias { get { return sEmpAlias; } set { sEmpAlias = value; } }
        public string EmpBranchCode { get { return sEmpBranchCode; } set { sEmpBranchCode = value; } }
        public string EmpCategory { get { return sEmpCategory; } set { sEmpCategory = value; } }
        public string EmpCostCentre { get { return sEmpCostCentre; } set { sEmpCostCentre = value; } }
        public string EmpDepartment { get { return sEmpDepartment; } set { sEmpDepartment = value; } }
        public string EmpDetailsSearch { get { return sEmpDetailsSearch; } set { sEmpDetailsSearch = value; } }
        public string EmpDivision { get { return sEmpDivision; } set { sEmpDivision = value; } }
        public string EmpEmail { get { return sEmpEmail; } set { sEmpEmail = value; } }
        public string EmpGroup { get { return sEmpGroup; } set { sEmpGroup = value; } }
        public string EmpHiredDate { get { return sEmpHiredDate; } set { sEmpHiredDate = value; } }
        public string EmpName { get { return sEmpName; } set { sEmpName = value; } }
        public string EmpNo { get { return sEmpNo; } set { sEmpNo = value; } }
        public string EmpOccupation { get { return sEmpOccupation; } set { sEmpOccupation = value; } }
        public string EmpSection { get { return sEmpSection; } set { sEmpSection = value; } }
        public string EmpSupGrp { get { return sEmpSupGrp; } set { sEmpSupGrp = value; } }
        public string Enterprise { get { return sEnterprise; } set { sEnterprise = value; } }
        public string EPayrollAccess { get { return sEPayrollAccess; } set { sEPayrollAccess = value; } }
        public string EPaySlipAccess { get { return sEPaySlipAccess; } set { sEPaySlipAccess = value; } }
        public string ERecruitAccess { get { return sERecruitAccess; } set { sERecruitAccess = value; } }
        public string ESharingAccess { get { return sESharingAccess; } set { sESharingAccess = value; } }
        public string ETrainingAccess { get { return sETrainingAccess; } set { sETrainingAccess = value; } }
        public string ExitText { get { return sExitText; } set { sExitText = value; } }
        public string GoTo { get { return sGoTo; } set { sGoTo = value; } }
        public string GreetingMsg { get { return sGreetingMsg; } set { sGreetingMsg = value; } }
        public string GroupID { get { return sGroupId; } set { sGroupId = value; } }
        public string HexPwdEncrypt { get { return sHexPwdEncrypt; } set { sHexPwdEncrypt = value; } }
        public string HighlightMenu { get { return sHighlightMenu; } set { sHighlightMenu = value; } }
        public string HgtPendingEmp { get { return sHgtPendingEmp; } set { sHgtPendingEmp = value; } }
        public string HgtPendingSubEmp { get { return sHgtPendingSubEmp; } set { sHgtPendingSubEmp = value; } }
        public string HidCrossCom { get { return sHidCrossCom; } set { sHidCrossCom = value; } }
        public string HidResetPwd { get { return sHidResetPwd; } set { sHidResetPwd = value; } }
        public string IndexPage { get { return sIndexPage; } set { sIndexPage = value; } }
        public string IndirectView { get { return sIndirectView; } set { sIndirectView = value; } }
        public string IsAssignSup { get { return sIsAssignSup; } set { sIsAssignSup = value; } }
        public string IsAuthenticateFromPortal { get { return sIsAuthenticateFromPortal; } set { sIsAuthenticateFromPortal = value; } }
        public string IsAuthoriser { get { return sIsAuthoriser; } set { sIsAuthoriser = value; } }
        public string IsCoverDutyOfficer { get { return sIsCoverDutyOfficer; } set { sIsCoverDutyOfficer = value; } }
        public string IsEntry { get { return sIsEntry; } set { sIsEntry = value; } }
        public string IsEntryOfeAttendance { get { return sIsEntryOfeAttendance; } set { sIsEntryOfeAttendance = value; } }
        public string IsEntryOfeTimeSheet { get { return sIsEntryOfeTimeSheet; } set { sIsEntryOfeTimeSheet = value; } }
        public string IsEntryQuery { get { return sIsEntryQuery; } set { sIsEntryQuery = value; } }
        public string IsHR { get { return sIsHR; } set { sIsHR = value; } }
        public string IsHROfeAppraisal { get { return sIsHROfeAppraisal; } set { sIsHROfeAppraisal = value; } }
        public string IsHROfeAttendance { get { return sIsHROfeAttendance; } set { sIsHROfeAttendance = value; } }
        public string IsHROfeHR { get { return sIsHROfeHR; } set { sIsHROfeHR = value; } }
        public string IsHROfeTimeSheet { get { return sIsHROfeTimeSheet; } set { sIsHROfeTimeSheet = value; } }
        public string IsHROfeTraining { get { return sIsHROfeTraining; } set { sIsHROfeTraining = value; } }
        public string IsHRSelSup { get { return sIsHRSelSup; } set { sIsHRSelSup = value; } }
        public string IsLeaveSup { get { return sIsLeaveSup; } set { sIsLeaveSup = value; } }
        public string IsPayrollSup { get { return sIsPayrollSup; } set { sIsPayrollSup = value; } }
        public string IsProfileAdmin { get { return sIsProfileAdmin; } set { sIsProfileAdmin = value; } }
        public string IsProfileAdminOfeClaim { get { return sIsProfileAdminOfeClaim; } set { sIsProfileAdminOfeClaim = value; } }
        public string IsProfileAdminOfClaim { get { return sIsProfileAdminOfClaim; } set { sIsProfileAdminOfClaim = value; } }
        public string IsProfileAdminOfeHR { get { return sIsProfileAdminOfeHR; } set { sIsProfileAdminOfeHR = value; } }
        public string IsProfileAdminOfHris { get { return sIsProfileAdminOfHris; } set { sIsProfileAdminOfHris = value; } }
        public string IsProfileAdminOfTimeSheet { get { return sIsProfileAdminOfTimeSheet; } set { sIsProfileAdminOfTimeSheet = value; } }
        public string IsProfileAdminOfAllocation { get { return sIsProfileAdminOfAllocation; } set { sIsProfileAdminOfAllocation = value; } }
        public string IsProfileAdminOfRecruit { get { return sIsProfileAdminOfRecruit; } set { sIsProfileAdminOfRecruit = value; } }
        public string IsProfileAdminOfJobSheet { get { return sIsProfileAdminOfJobSheet; } set { sIsProfileAdminOfJobSheet = value; } }
        public string IsProfileAdminOfeTransfer { get { return sIsProfileAdminOfeTransfer; } set { sIsProfileAdminOfeTransfer = value; } }
        public string IsRijndaelP { get { return sIsRijndaelP; } set { sIsRijndaelP = value; } }
        public string IsSA { get { return sIsSA; } set { sIsSA = value; } }
        public string IsSelfSupOfeAppraisal { get { return sIsSelfSupOfeAppraisal; } set { sIsSelfSupOfeAppraisal = value; } }
        public string IsSelfSupOfeHR { get { return sIsSelfSupOfeHR; } set { sIsSelfSupOfeHR = value; } }
        public string IsSup { get { return sIsSup; } set { sIsSup = value; } }
        public string IsSupOfeAppraisal { get { return sIsSupOfeAppraisal; } set { sIsSupOfeAppraisal = value; } }
        public string IsSupOfeAttendance { get { return sIsSupOfeAttendance; } set { sIsSupOfeAttendance = value; } }
        public string IsSupOfeHR { get { return sIsSupOfeHR; } set { sIsSupOfeHR = value; } }
        public string IsSupOfeRecruit { get { return sIsSupOfeRecruit; } set { sIsSupOfeRecruit = value; } }
        public string IsSupOfeTimeSheet { get { return sIsSupOfeTimeSheet; } set { sIsSupOfeTimeSheet = value; } }
        public string IsSupOfeTraining { get { return sIsSupOfeTraining; } set { sIsSupOfeTraining = value; } }
        public string IsSupOfeTransfer { get { return sIsSupOfeTransfer; } set { sIsSupOfeTransfer = value; } }
        public string IsEntryOfficerOfeTransfer { get { return sIsEntryOfficerOfeTransfer; } set { sIsEntryOfficerOfeTransfer = value; } }
        public string IsSwapSup { get { return sIsSwapSup; } set { sIsSwapSup = value; } }
        public string IsUserAdmin { get { return sIsUserAdmin; } set { sIsUserAdmin = value; } }
        public string IsUserAdminOfeAttendance { get { return sIsUserAdminOfeAttendance; } set { sIsUserAdminOfeAttendance = value; } }
        public string IsUserAdminOfeTimeSheet { get { return sIsUserAdminOfeTimeSheet; } set { sIsUserAdminOfeTimeSheet = value; } }
        public string LastChangePwd { get { return sLastChangePwd; } set { sLastChangePwd = value; } }
        public string LastLoginDateTime { get { return sLastLoginDateTime; } set { sLastLoginDateTime = value; } }
        public string LeftFrameWidth { get { return sLeftFrameWidth; } set { sLeftFrameWidth = value; } }
        public string LogCategory { get { return sLogCategory; } set { sLogCategory = value; } }
        public string LogCompany { get { return sLogCompany; } set { sLogCompany = value; } }
        public string LogDateTime { get { return sLogDateTime; } set { sLogDateTime = value; } }
        public string LogEmpNo { get { return sLogEmpNo; } set { sLogEmpNo = value; } }
        /// <summary>
        /// The getter builds its text from the Year and Month properties at call time: Year, then
        /// "-", then Month, then "-01". No padding or checking is done, so Month "3" stays "3"
        /// rather than "03", and with Year and Month both empty the result is "--01". Assign Year
        /// and Month before reading this.
        /// </summary>
        public string LoginDate { get { return Year + "-" + Month + "-01"; } set { sLoginDate = value; } }
        public string LoginGraceDay { get { return sLoginGraceDay; } set { sLoginGraceDay = value; } }
        public string LogoutMsg { get { return sLogoutMsg; } set { sLogoutMsg = value; } }
        public string LogoutURL { get { return sLogoutURL; } set { sLogoutURL = value; } }
        public string MailSender { get { return sMailSender; } set { sMailSender = value; } }
        public string MainGroupId { get { return sMainGroupId; } set { sMainGroupId = value; } }
        public string MenuText { get { return sMenuText; } set { sMenuText = value; } }
        public string MobileTheme { get { return sMobileTheme; } set { sMobileTheme = value; } }
        public string Module { get { return sModule; } set { sModule = value; } }
        public string Month { get { return sMonth; } set { sMonth = value; } }
        public string NeedChangePwd { get { return sNeedChangePwd; } set { sNeedChangePwd = value; } }
        public string NoChangePwd { get { return sNoChangePwd; } set { sNoChangePwd = value; } }
        public string NoRedirect { get { return sNoRedirect; } set { sNoRedirect = value; } }
        public string OCompany { get { return sOCompany; } set { sOCompany = value; } }
        public string OldLogin { get { return sOldLogin; } set { sOldLogin = value; } }
        public string OrgChartHeight { get { return sOrgChartHeight; } set { sOrgChartHeight = value; } }
        public string OrgChartJobSummary { get { return sOrgChartJobSummary; } set { sOrgChartJobSummary = value; } }
        public string OrgChartWidth { get { return sOrgChartWidth; } set { sOrgChartWidth = value; } }
        public string P { get { return sP; } set { sP = value; } }
        public string Page { get { return sPage; } set { sPage = value; } }
        public string Param { get { return sParam; } set { sParam = value; } }
        public string PayrollLogin { get { return sPayrollLogin; } set { sPayrollLogin = value; } }
        public string Period { get { return sPeriod; } set { sPeriod = value; } }
        public string PhotoPath { get { return sPhotoPath; } set { sPhotoPath = value; } }
        public string PhysicalPath { get { return sPhysicalPath; } set { sPhysicalPath = value; } }
        public string ProfileID { get { return sProfileId; } set { sProfileId = value; } }
        public string ProfileName { get { return sProfileName; } set { sProfileName = value; } }
        public string PwdChangeDay { get { return sPwdChangeDay; } set { sPwdChangeDay = value; } }
        public string PwdHistory { get { return sPwdHistory; } set { sPwdHistory = value; } }
        public string PwdHistoryMsg { get { return sPwdHistoryMsg; } set { sPwdHistoryMsg = value; } }
        public string PwdLength { get { return sPwdLength; } set { sPwdLength = value; } }
        public string PwdLock { get { return sPwdLock; } set { sPwdLock = value; } }
        public string PwdRemindDay { get { return sPwdRemindDay; } set { sPwdRemindDay = value; } }
        public string PwdRemindMsg { get { return sPwdRemindMsg; } set { sPwdRemindMsg = value; } }
        public string QuerySetup { get { return sQuerySetup; } set { sQuerySetup = value; } }
        public string QueryString { get { return sQueryString; } set { sQueryString = value; } }
        public string RandSendPwd { get { return sRandSendPwd; } set { sRandSendPwd = value; } }
        public string RijndaelPwdEncrypt { get { return sRijndaelPwdEncrypt; } set { sRijndaelPwdEncrypt = value; } }
        public string RoleSetup { get { return sRoleSetup; } set { sRoleSetup = value; } }
        public string Root { get { return sRoot; } set { sRoot = value; } }
        public string RunASPeAppraisal { get { return sRunASPeAppraisal; } set { sRunASPeAppraisal = value; } }
        public string RunASPeBooking { get { return sRunASPeBooking; } set { sRunASPeBooking = value; } }
        public string RunASPeBulletin { get { return sRunASPeBulletin; } set { sRunASPeBulletin = value; } }
        public string RunASPeHR { get { return sRunASPeHR; } set { sRunASPeHR = value; } }
        public string RunASPeTransfer { get { return sRunASPeTransfer; } set { sRunASPeTransfer = value; } }
        public string RunCGIeAddress { get { return sRunCGIeAddress; } set { sRunCGIeAddress = value; } }
        public string RunCGIeIRAS { get { return sRunCGIeIRAS; } set { sRunCGIeIRAS = value; } }
        public string RunCGIePaySlip { get { return sRunCGIePaySlip; } set { sRunCGIePaySlip = value; } }
        public string RunCGIeTraining { get { return sRunCGIeTraining; } set { sRunCGIeTraining = value; } }
        public string RuneAppraisal { get { return sRuneAppraisal; } set { sRuneAppraisal = value; } }
        public string RuneAttendance { get { return sRuneAttendance; } set { sRuneAttendance = value; } }
        public string RuneTimeSheet { get { return sRuneTimeSheet; } set { sRuneTimeSheet = value; } }
        public string RuneCasualLabor { get { return sRuneCasualLabor; } set { sRuneCasualLabor = value; } }
        public string RuneClaim { get { return sRuneClaim; } set { sRuneClaim = value; } }
        public string RuneCustomer { get { return sRuneCustomer; } set { sRuneCustomer = value; } }
        public string RuneCrew { get { return sRuneCrew; } set { sRuneCrew = value; } }
        public string RuneCert { get { return sRuneCert; } set { sRuneCert = value; } }
        public string RuneDutyRoster { get { return sRuneDutyRoster; } set { sRuneDutyRoster = value; } }
        public string RuneEmployee { get { return sRuneEmployee; } set { sRuneEmployee = value; } }
        public string RuneFAQ { get { return sRuneFAQ; } set { sRuneFAQ = value; } }
        public string RuneHR { get { return sRuneHR; } set { sRuneHR = value; } }
        public string RuneInvoice { get { return sRuneInvoice; } set { sRuneInvoice = value; } }
        public string RuneIras { get { return sRuneIRAS; } set { sRuneIRAS = value; } }
        public string RuneJob { get { return sRuneJob; } set { sRuneJob = value; } }
        public string RuneLeave { get { return sRuneLeave; } set { sRuneLeave = value; } }
        public string RuneMeal { get { return sRuneMeal; } set { sRuneMeal = value; } }
        public string RuneOrgChart { get { return sRuneOrgChart; } set { sRuneOrgChart = value; } }
        public string RunePayroll { get { return sRunePayroll; } set { sRunePayroll = value; } }
        public string RunePaySlip { get { return sRunePaySlip; } set { sRunePaySlip = value; } }
        public string RuneProject { get { return sRuneProject; } set { sRuneProject = value; } }
        public string RuneRecruit { get { return sRuneRecruit; } set { sRuneRecruit = value; } }
        public string RuneSampleProject { get { return sRuneSampleProject; } set { sRuneSampleProject = value; } }
        public string RuneSharing { get { return sRuneSharing; } set { sRuneSharing = value; } }
        public string RuneTicket { get { return sRuneTicket; } set { sRuneTicket = value; } }
        public string RuneTimeClock { get { return sRuneTimeClock; } set { sRuneTimeClock = value; } }
        public string RuneTraining { get { return sRuneTraining; } set { sRuneTraining = value; } }
        public string RuneBooking { get { return sRuneBooking; } set { sRuneBooking = value; } }
        public string RuneUniform { get { return sRuneUniform; } set { sRuneUniform = value; } }
        public string RunRPeAppraisal { get { return sRunRPeAppraisal; } set { sRunRPeAppraisal = value; } }
        public string RuneTransfer { get { return sRuneTransfer; } set { sRuneTransfer = value; } }
        /// <summary>
        /// RunTimeSheet, RunAllocation, RunLeave and RunHris use the Run prefix without the e. Each
        /// is separate from any Rune... member with a similar name, such as RuneTimeSheet and
        /// RuneLeave, and writing one changes nothing in the other.
        /// </summary>
        public string RunTimeSheet { get { return sRunTimeSheet; } set { sRunTimeSheet = value; } }
        public string RunAllocation { get { return sRunAllocation; } set { sRunAllocation = value; } }
        public string RunLeave { get { return sRunLeave; } set { sRunLeave = value; } }
        public string RunHris { get { return sRunHris; } set { sRunHris = value; } }
        public string SearchLike { get { return sSearchLike; } set { sSearchLike = value; } }
        public string SectAccSetup { get { return sSectAccSetup; } set { sSectAccSetup = value; } }
        public string SectMapDesc { get { return sSectMapDesc; } set { sSectMapDesc = value; } }
        public string SectMapField { get { return sSectMapField; } set { sSectMapField = value; } }
        public string SectMapKey { get { return sSectMapKey; } set { sSectMapKey = value; } }
        public string SelectLanguage { get { return sSelectLanguage; } set { sSelectLanguage = value; } }
        public string SendPwd { get { return sSendPwd; } set { sSendPwd = value; } }
        public string ShowEmpAlias { get { return sShowEmpAlias; } set { sShowEmpAlias = value; } }
        public string ShowEmpDept { get { return sShowEmpDept; } set { sShowEmpDept = value; } }
        public string ShowEmpOccup { get { return sShowEmpOccup; } set { sShowEmpOccup = value; } }
        public string ShowLastLogin { get { return sShowLastLogin; } set { sShowLastLogin = value; } }
        public string ShowLoginCom { get { return sShowLoginCom; } set { sShowLoginCom = value; } }
        public string ShowResolution { get { return sShowResolution; } set { sShowResolution = value; } }
        public string SMTPAuth { get { return sSMTPAuth; } set { sSMTPAuth = value; } }
        public string SMTPAuthID { get { return sSMTPAuthID; } set { sSMTPAuthID = value; } }
        public string SMTPAuthName { get { return sSMTPAuthName; } set { sSMTPAuthName = value; } }
        public string SMTPAuthPwd { get { return sSMTPAuthPwd; } set { sSMTPAuthPwd = value; } }
        public string SMTPPort { get { return sSMTPPort; } set { sSMTPPort = value; } }
        public string SMTPServer { get { return sSMTPServer; } set { sSMTPServer = value; } }
        public string SMTPSSL { get { return sSMTPSSL; } set { sSMTPSSL = value; } }
        public string SQLUtility { get { return sSQLUtility; } set { sSQLUtility = value; } }
        public string StopLogout { get { return sStopLogout; } set { sStopLogout = value; } }
        public string StopLogoutSec { get { return sStopLogoutSec; } set { sStopLogoutSec = value; } }
        public string Style { get { return sStyle; } set { sStyle = value; } }
        public string SummaryList { get { return sSummaryList; } set { sSummaryList = value; } }
        public string SwitchApplication { get { return sSwitchApplication; } set { sSwitchApplication = value; } }
        public string SwitchCompany { get { return sSwitchCompany; } set { sSwitchCompany = value; } }
        public string Theme { get { return sTheme; } set { sTheme = value; } }
        public string ThemeEnable { get { return sThemeEnable; } set { sThemeEnable = value; } }
        public string TimeoutKick { get { return sTimeoutKick; } set { sTimeoutKick = value; } }
        public string TimeoutLogout { get { return sTimeoutLogout; } set { sTimeoutLogout = value; } }
        public string TimeoutMin { get { return sTimeoutMin; } set { sTimeoutMin = value; } }
        public string TimeoutText { get { return sTimeoutText; } set { sTimeoutText = value; } }
        public string TopLinkExe { get { return sTopLinkExe; } set { sTopLinkExe = value; } }
        public string TopLinkImg { get { return sTopLinkImg; } set { sTopLinkImg = value; } }
        public string TopLinkUrl { get { return sTopLinkUrl; } set { sTopLinkUrl = value; } }
        public string TopMenu { get { return sTopMenu; } set { sTopMenu = value; } }
        public string TopMsg { get { return sTopMsg; } set { sTopMsg = value; } }
        public string UploadPwd { get { return sUploadPwd; } set { sUploadPwd = value; } }
        public string UserAdmSetup { get { return sUserAdmSetup; } set { sUserAdmSetup = value; } }
        public string ViewEPwd { get { return sViewEPwd; } set { sViewEPwd = value; } }
        public string ViewPwd { get { return sViewPwd; } set { sViewPwd = value; } }
        public string ViewPwdSort { get { return sViewPwdSort; } set { sViewPwdSort = value; } }
        public string VirtualBoss { get { return sVirtualBoss; } set { sVirtualBoss = value; } }
        public string WinId { get { return sWinId; } set { sWinId = value; } }
        public string Year { get { return sYear; } set { sYear = value; } }

        public string PageSetup { get { return sPageSetup; } set { sPageSetup = value; } }
        public string PageSetupLink { get { return sPageSetupLink; } set { sPageSetupLink = value; } }
        public string PagingPageSize { get { return sPagingPageSize; } set { sPagingPageSize = value; } }
        public string DDLDescWithCode { get { return sDDLDescWithCode; } set { sDDLDescWithCode = value; } }
        public string DDLEmptyText { get { return sDDLEmptyText; } set { sDDLEmptyText = value; } }
        public string RuneCRM { get { return sRuneCRM; } set { sRuneCRM = value; } }
        public string ECrmAccess { get { return sECrmAccess; } set { sECrmAccess = value; } }
        public string RuneFlow { get { return sRuneFlow; } set { sRuneFlow = value; } }
        public string LeftAutoHide { get { return sLeftAutoHide; } set { sLeftAutoHide = value; } }
        public string LeftAutoHideSec { get { return sLeftAutoHideSec; } set { sLeftAutoHideSec = value; } }
        /// <summary>
        /// IsViewerOfeAppraisal is separate from IsHROfeAppraisal, IsSupOfeAppraisal and
        /// IsSelfSupOfeAppraisal, so setting it changes none of those.
        /// </summary>
        public string IsViewerOfeAppraisal { get { return this.sIsOfficerOfeAppraisal; } set { this.sIsOfficerOfeAppraisal = value; } }
        /// <summary>
        /// SMTPType is stored in sSmtpType, a field apart from the SMTP... members above, and its
        /// property and field casing differ like the other renamed pairs.
        /// </summary>
        public string SMTPType { get { return this.sSmtpType; } set { this.sSmtpType = value; } }
        public string IndexNew { get { return this.sIndexNew; } set { this.sIndexNew = value; } }
        public string ASPeHRVirtualPath { get { return this.sASPeHRVirtualPath; } set { this.sASPeHRVirtualPath = value; } }
        /// <summary>
        /// Assigning here replaces the instance the field initializer created. Nothing else in this
        /// class reads or updates it.
        /// </summary>
        public PayrollEntityProperty PayrollEntity { get { return this.iPayrollEntity; } set { this.iPayrollEntity = value; } }
        public string TabWindow { get { return this.sTabWindow; } set { this.sTabWindow = value; } }
        public string InstantEmpDetailSearch { get { return this.sInstantEmpDetailSearch; } set { this.sInstantEmpDetailSearch = value; } }

        /// <summary>
        /// Params exposes dnParams directly: the getter hands back the stored reference and the
        /// setter keeps the one passed in. Because the field starts null, assign a dictionary
        /// before adding entries. On that dictionary, Add with a key already present throws
        /// ArgumentException, while the indexer overwrites the earlier value.
        /// </summary>
        public Dictionary<string, string> Params { get { return this.dnParams; } set { this.dnParams = value; } }

        /// <summary>
        /// Both flags here are real booleans, unlike the text values above, and both start false.
        /// Their protected fields can be set by a derived class without going through the
        /// properties.
        /// </summary>
        protected bool _isCustomLoginSucceeded = false;
        public bool IsCustomLoginSucceeded { get { return _isCustomLoginSucceeded; } set { _isCustomLoginSucceeded = value; } }

        protected bool _isMasterUser = false;
        public bool IsMasterUser { get { return _isMasterUser; } set { _isMasterUser = value; } }

        /// <summary>
        /// The second sign-in factor just passed ("Email", "SMS" …), "" when none is pending.
        /// </summary>
        public string TwoFactorAuthenticated { get; set; } = "";

        /// <summary>"1" when the publish page is on (the Publish setting); the data source user and password, encrypted.</summary>
        public string Publish { get; set; } = "";
        /// <summary>
        /// The members from here on are auto-properties. Their storage is not a protected field, so
        /// a derived class reaches them only through the property, and each starts as "" like the
        /// string fields above.
        /// </summary>
        public string LoginUserInfo { get; set; } = "";
        public string LoginPasswordInfo { get; set; } = "";
        /// <summary>Sign-in and password settings the redirect page reads from E_SETUP0, and the page signed in from.</summary>
        public string LoginPage { get; set; } = "";
        /// <summary>
        /// OtpRequestTimeout is held as text and starts empty. A reader turning it into a number
        /// must handle "", since that is what an unassigned token returns.
        /// </summary>
        public string OtpRequestTimeout { get; set; } = "";
        public string SolutionMerge { get; set; } = "";
        public string PwdEncryptBtn { get; set; } = "";
        /// <summary>
        /// AesEncrypt, RijndaelPwdEncrypt, HexPwdEncrypt, IsRijndaelP and PwdEncryptBtn are each
        /// separate strings. Nothing in this class relates them, so setting one leaves the rest
        /// unchanged, and callers decide how they combine.
        /// </summary>
        public string AesEncrypt { get; set; } = "";
        /// <summary>
        /// ComplexPwdSet is a separate value from ComplexPwd, which is declared near the top. The
        /// two are not kept in step.
        /// </summary>
        public string ComplexPwdSet { get; set; } = "";
        public string PwdNoPersonal { get; set; } = "";
        public string PwdNoSeq { get; set; } = "";
        public string AccSetActDep { get; set; } = "";
        /// <summary>
        /// DdlFormat is independent of DDLDescWithCode and DDLEmptyText even though the names are
        /// close. Its casing also differs, so a case-sensitive search for DDL misses it.
        /// </summary>
        public string DdlFormat { get; set; } = "";
        public string NoReplyMsg { get; set; } = "";
        /// <summary>
        /// IsProfileAdminOfCasualLabour is spelled Labour, while RuneCasualLabor and
        /// ECasualLaborAccess use Labor. A search for one spelling will not find the other.
        /// </summary>
        public string IsProfileAdminOfCasualLabour { get; set; } = "";
        /// <summary>
        /// IsProfileAdminOfeTraining is separate from IsHROfeTraining and IsSupOfeTraining above.
        /// Like the other auto-properties, it starts as "" and stores whatever is assigned.
        /// </summary>
        public string IsProfileAdminOfeTraining { get; set; } = "";
    }
}

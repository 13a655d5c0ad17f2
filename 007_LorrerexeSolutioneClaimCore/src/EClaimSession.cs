/*
 * Gives pages typed, static access to per-user settings that live on an EClaimToken object held in
 * the ASP.NET session under the key "EClaimToken". Each property getter calls GetString, which
 * finds that token, reads the token property whose name equals the key by reflection and returns
 * its text. Boolean getters then parse that text and default to false, and integer getters parse
 * it and fall back to a fixed default. Each setter calls SetValue, which writes the value straight
 * into the token property of the same name and stores the token back in the session. Both helpers
 * need a current HTTP request with session state, and a token must already be in the session
 * before any setter has an effect; without one, writes are dropped and reads give empty or default
 * values.
 */
using System;
using System.Reflection;
using System.Web;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Holds no settings of its own: every property passes through to the session token. Values
    /// therefore belong to one user's session and change with it, so separate sessions keep
    /// separate values even though the properties are static.
    /// </summary>
    public class EClaimSession
    {
        static EClaimToken tokenEClaim;

        /// <summary>
        /// Reads the token's ApprovalLevelCount text and returns 5 when it is empty, which also
        /// covers a missing token or a missing property. Otherwise Convert.ToInt16 parses the text
        /// and the result widens to int. For example, "3" gives 3, "40000" is above Int16's 32767
        /// and throws OverflowException, and "abc" throws FormatException.
        /// </summary>
        public static int ApprovalLevelCount
        {
            get { return (string.IsNullOrEmpty(GetString("ApprovalLevelCount")) ? 5 : Convert.ToInt16(GetString("ApprovalLevelCount"))); }
            // The setter boxes an int and hands it to SetValue, so the token property must accept
            // an Int32. If no token is in the session, the write is dropped and the getter keeps
            // returning 5.
            set { SetValue("ApprovalLevelCount", value); }
        }
        /// <summary>
        /// Boolean pattern used by every flag below: the first GetString call guards the second, so
        /// Convert.ToBoolean is not reached with an empty string (which it would reject with
        /// FormatException), and an unset flag reads as false. Parsing ignores case and surrounding
        /// spaces, so "True", "false" or " TRUE " all work, but "1" or "yes" throw FormatException.
        /// A bool token property round-trips, since its ToString gives "True" or "False".
        /// </summary>
        public static bool EnabledStandIn
        {
            get { return (!string.IsNullOrEmpty(GetString("EnabledStandIn")) && Convert.ToBoolean(GetString("EnabledStandIn"))); }
            // Writes a boxed bool, so the token property named EnabledStandIn must be of a type
            // that a bool can be assigned to.
            set { SetValue("EnabledStandIn", value); }
        }
        /// <summary>
        /// The session key is "EnableLeaveApprover", not this property's name, so the token
        /// property of that name is the one read and written. Renaming this C# property changes
        /// nothing that is stored, but editing the key string in only the getter or only the setter
        /// would make them touch different token properties.
        /// </summary>
        public static bool EnableLvAppr
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableLeaveApprover")) && Convert.ToBoolean(GetString("EnableLeaveApprover"))); }
            set { SetValue("EnableLeaveApprover", value); }
        }
        /// <summary>
        /// Each property spells its key three times, twice in the getter and once in the setter.
        /// All three must match for a value written by the setter to be what the getter later
        /// returns.
        /// </summary>
        public static bool EnableEntryOfficer
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableEntryOfficer")) && Convert.ToBoolean(GetString("EnableEntryOfficer"))); }
            set { SetValue("EnableEntryOfficer", value); }
        }
        public static bool EntryOfficerOnDegree
        {
            get { return (!string.IsNullOrEmpty(GetString("EntryOfficerOnDegree")) && Convert.ToBoolean(GetString("EntryOfficerOnDegree"))); }
            set { SetValue("EntryOfficerOnDegree", value); }
        }
        public static bool ShowHelpGuide
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowHelpGuide")) && Convert.ToBoolean(GetString("ShowHelpGuide"))); }
            set { SetValue("ShowHelpGuide", value); }
        }
        public static bool ShowClaimPeriod
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowClaimPeriod")) && Convert.ToBoolean(GetString("ShowClaimPeriod"))); }
            set { SetValue("ShowClaimPeriod", value); }
        }
        public static bool ReportCategory
        {
            get { return (!string.IsNullOrEmpty(GetString("ReportCategory")) && Convert.ToBoolean(GetString("ReportCategory"))); }
            set { SetValue("ReportCategory", value); }
        }
        public static bool EntitlementSetup
        {
            get { return (!string.IsNullOrEmpty(GetString("EntitlementSetup")) && Convert.ToBoolean(GetString("EntitlementSetup"))); }
            set { SetValue("EntitlementSetup", value); }
        }
        public static bool ReportCompanyList
        {
            get { return (!string.IsNullOrEmpty(GetString("ReportCompanyList")) && Convert.ToBoolean(GetString("ReportCompanyList"))); }
            set { SetValue("ReportCompanyList", value); }
        }
        /// <summary>
        /// String settings come back exactly as the token property's text. An empty result means
        /// either that the property holds empty text or that there is no token or no such property,
        /// and callers cannot tell these cases apart from here.
        /// </summary>
        public static string FinanceUserCompanyList
        {
            get { return GetString("FinanceUserCompanyList"); }
            set { SetValue("FinanceUserCompanyList", value); }
        }
        public static string ServiceMonthForDental
        {
            get { return GetString("ServiceMonthForDental"); }
            set { SetValue("ServiceMonthForDental", value); }
        }
        public static string ServiceMonthForMedical
        {
            get { return GetString("ServiceMonthForMedical"); }
            set { SetValue("ServiceMonthForMedical", value); }
        }
        /// <summary>
        /// Kept as text, so any numeric parsing is left to the caller, and the empty string
        /// returned when the value is unset would fail a plain numeric parse.
        /// </summary>
        public static string LimitOTSalary
        {
            get { return GetString("LimitOTSalary"); }
            set { SetValue("LimitOTSalary", value); }
        }
        public static string Claim_using_leave_code
        {
            get { return GetString("Claim_using_leave_code"); }
            set { SetValue("Claim_using_leave_code", value); }
        }
        /// <summary>
        /// The key is "OTLunchHour" with a capital T, while the property is OtLunchHour.
        /// Type.GetProperty(string) matches names case-sensitively, so the key must follow the
        /// token's exact casing. Looking up "OtLunchHour" instead would find no property, and every
        /// read would return an empty string.
        /// </summary>
        public static string OtLunchHour
        {
            get { return GetString("OTLunchHour"); }
            set { SetValue("OTLunchHour", value); }
        }
        /// <summary>
        /// Uses the upper-case key "OTDinnerHour", like the lunch-hour entry above, and the same
        /// exact-casing rule applies.
        /// </summary>
        public static string OtDinnerHour
        {
            get { return GetString("OTDinnerHour"); }
            set { SetValue("OTDinnerHour", value); }
        }
        public static string BirthdayClaimRange
        {
            get { return GetString("BirthdayClaimRange"); }
            set { SetValue("BirthdayClaimRange", value); }
        }
        public static string MailQlink
        {
            get { return GetString("MailQlink"); }
            set { SetValue("MailQlink", value); }
        }
        public static string MailQlink2
        {
            get { return GetString("MailQlink2"); }
            set { SetValue("MailQlink2", value); }
        }
        /// <summary>
        /// Written without the outer parentheses the other flags use, but it evaluates the same
        /// way: false when empty, otherwise parsed by Convert.ToBoolean.
        /// </summary>
        public static bool PrimaryColExist
        {
            get { return !string.IsNullOrEmpty(GetString("PrimaryColExist")) && Convert.ToBoolean(GetString("PrimaryColExist")); }
            set { SetValue("PrimaryColExist", value); }
        }
        public static string SMTPAddr
        {
            get { return GetString("SMTPAddr"); }
            set { SetValue("SMTPAddr", value); }
        }
        public static string SubmissionMsg
        {
            get { return GetString("SubmissionMsg"); }
            set { SetValue("SubmissionMsg", value); }
        }
        public static string YTDText
        {
            get { return GetString("YTDText"); }
            set { SetValue("YTDText", value); }
        }
        public static bool SMTPAuth
        {
            get { return (!string.IsNullOrEmpty(GetString("SMTPAuth")) && Convert.ToBoolean(GetString("SMTPAuth"))); }
            set { SetValue("SMTPAuth", value); }
        }
        public static string SMTP_AuthId
        {
            get { return GetString("SMTP_AuthId"); }
            set { SetValue("SMTP_AuthId", value); }
        }

        public static string SMTP_AuthPwd
        {
            get { return GetString("SMTP_AuthPwd"); }
            set { SetValue("SMTP_AuthPwd", value); }
        }

        public static bool EnableSSL
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableSSL")) && Convert.ToBoolean(GetString("EnableSSL"))); }
            set { SetValue("EnableSSL", value); }
        }

        /// <summary>
        /// The port is kept as text, so it reads as "" when unset and as whatever text was stored
        /// otherwise. Conversion to a number happens, if at all, wherever the value is used.
        /// </summary>
        public static string SMTP_Port
        {
            get { return GetString("SMTP_Port"); }
            set { SetValue("SMTP_Port", value); }
        }

        public static string ApplySender
        {
            get { return GetString("ApplySender"); }
            set { SetValue("ApplySender", value); }
        }

        public static string ApproveSender
        {
            get { return GetString("ApproveSender"); }
            set { SetValue("ApproveSender", value); }
        }

        /// <summary>
        /// Same parse as ApprovalLevelCount, but falls back to 7 when empty. An unset value gives 7
        /// and "4" gives 4, while text outside the Int16 range throws OverflowException rather than
        /// falling back.
        /// </summary>
        public static int ExgRateDecimalPoint
        {
            get { return (string.IsNullOrEmpty(GetString("ExgRateDecimalPoint")) ? 7 : Convert.ToInt16(GetString("ExgRateDecimalPoint"))); }
            set { SetValue("ExgRateDecimalPoint", value); }
        }
         

        /// <summary>
        /// Another upper-case key, "OTHour", so the casing rule noted at OtLunchHour applies here
        /// too.
        /// </summary>
        public static string OtHour
        {
            get { return GetString("OTHour"); }
            set { SetValue("OTHour", value); }
        }

        /// <summary>
        /// Returned as raw text; nothing here evaluates or checks its content.
        /// </summary>
        public static string GSTFormula
        {
            get { return GetString("GSTFormula"); }
            set { SetValue("GSTFormula", value); }
        }

        public static bool SupervisorRptExclude
        {
            get { return (!string.IsNullOrEmpty(GetString("SupervisorRptExclude")) && Convert.ToBoolean(GetString("SupervisorRptExclude"))); }
            set { SetValue("SupervisorRptExclude", value); }
        }
        public static bool ShowPaging
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowPaging")) && Convert.ToBoolean(GetString("ShowPaging"))); }
            set { SetValue("ShowPaging", value); }
        }

        public static bool EmpYearlyEntitlement
        {
            get { return (!string.IsNullOrEmpty(GetString("EmpYearlyEntitlement")) && Convert.ToBoolean(GetString("EmpYearlyEntitlement"))); }
            set { SetValue("EmpYearlyEntitlement", value); }
        }

        public static bool EmpYearlyEntitlement_BF
        {
            get { return (!string.IsNullOrEmpty(GetString("EmpYearlyEntitlement_BF")) && Convert.ToBoolean(GetString("EmpYearlyEntitlement_BF"))); }
            set { SetValue("EmpYearlyEntitlement_BF", value); }
        }

        public static bool EnabledEmailCc
        {
            get { return (!string.IsNullOrEmpty(GetString("EnabledEmailCc")) && Convert.ToBoolean(GetString("EnabledEmailCc"))); }
            set { SetValue("EnabledEmailCc", value); }
        }

        public static bool ShowReceiptFooter
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowReceiptFooter")) && Convert.ToBoolean(GetString("ShowReceiptFooter"))); }
            set { SetValue("ShowReceiptFooter", value); }
        }

        public static bool SelfSelectApproval
        {
            get { return (!string.IsNullOrEmpty(GetString("SelfSelectApproval")) && Convert.ToBoolean(GetString("SelfSelectApproval"))); }
            set { SetValue("SelfSelectApproval", value); }
        }

        /// <summary>
        /// Falls back to 0 when empty, so callers see 0 both for an unset value and for a stored
        /// "0". The parsed number is not checked against a month range: "13" returns 13 and "-1"
        /// returns -1.
        /// </summary>
        public static int FinancialYearStartMonth
        {
            get { return (string.IsNullOrEmpty(GetString("FinancialYearStartMonth")) ? 0 : Convert.ToInt16(GetString("FinancialYearStartMonth"))); }
            set { SetValue("FinancialYearStartMonth", value); }
        }

        public static bool IsLimitApprovalFlowApproach
        {
            get { return (!string.IsNullOrEmpty(GetString("IsLimitApprovalFlowApproach")) && Convert.ToBoolean(GetString("IsLimitApprovalFlowApproach"))); }
            set { SetValue("IsLimitApprovalFlowApproach", value); }
        }

        public static string EmpCategoryCode
        {
            get { return GetString("EmpCategoryCode"); }
            set { SetValue("EmpCategoryCode", value); }
        }

        public static string AdminEmail
        {
            get { return GetString("AdminEmail"); }
            set { SetValue("AdminEmail", value); }
        }

        public static bool EnabledTravelReqClaim
        {
            get { return (!string.IsNullOrEmpty(GetString("EnabledTravelReqClaim")) && Convert.ToBoolean(GetString("EnabledTravelReqClaim"))); }
            set { SetValue("EnabledTravelReqClaim", value); }
        }

        public static bool DisableOnSubmitEmailAlert
        {
            get { return (!string.IsNullOrEmpty(GetString("DisableOnSubmitEmailAlert")) && Convert.ToBoolean(GetString("DisableOnSubmitEmailAlert"))); }
            set { SetValue("DisableOnSubmitEmailAlert", value); }
        }

        public static string DisableOnSubmitEmailAlertFlowQuery
        {
            get { return GetString("DisableOnSubmitEmailAlertFlowQuery"); }
            set { SetValue("DisableOnSubmitEmailAlertFlowQuery", value); }
        }

        public static string NewApprovalCategory
        {
            get { return GetString("NewApprovalCategory"); }
            set { SetValue("NewApprovalCategory", value); }
        }

        public static string IgnorePrefixCode
        {
            get { return GetString("IgnorePrefixCode"); }
            set { SetValue("IgnorePrefixCode", value); }
        }

        public static bool EnabledInActiveCode
        {
            get { return (!string.IsNullOrEmpty(GetString("EnabledInActiveCode")) && Convert.ToBoolean(GetString("EnabledInActiveCode"))); }
            set { SetValue("EnabledInActiveCode", value); }
        }

        public static bool ShowCurrentMonthTaken
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowCurrentMonthTaken")) && Convert.ToBoolean(GetString("ShowCurrentMonthTaken"))); }
            set { SetValue("ShowCurrentMonthTaken", value); }
        }

        public static string TravelExpCode
        {
            get { return GetString("TravelExpCode"); }
            set { SetValue("TravelExpCode", value); }
        }

        public static string TravelExpTemplateFileName
        {
            get { return GetString("TravelExpTemplateFileName"); }
            set { SetValue("TravelExpTemplateFileName", value); }
        }

        public static bool IsAllowedZeroMileage
        {
            get { return (!string.IsNullOrEmpty(GetString("IsAllowedZeroMileage")) && Convert.ToBoolean(GetString("IsAllowedZeroMileage"))); }
            set { SetValue("IsAllowedZeroMileage", value); }
        }

        /// <summary>
        /// Read from the same session token as the configuration flags, so it reflects whatever was
        /// last written into that token for the current session. It reads false when no token is
        /// present.
        /// </summary>
        public static bool IsAdminUser
        {
            get { return (!string.IsNullOrEmpty(GetString("IsAdminUser")) && Convert.ToBoolean(GetString("IsAdminUser"))); }
            set { SetValue("IsAdminUser", value); }
        }

        public static bool IsApprover
        {
            get { return (!string.IsNullOrEmpty(GetString("IsApprover")) && Convert.ToBoolean(GetString("IsApprover"))); }
            set { SetValue("IsApprover", value); }
        }

        public static bool IsEnableGl
        {
            get { return (!string.IsNullOrEmpty(GetString("IsEnableGl")) && Convert.ToBoolean(GetString("IsEnableGl"))); }
            set { SetValue("IsEnableGl", value); }
        }

        public static string DbGarvovan_TransCode
        {
            get { return GetString("DbGarvovan_TransCode"); }
            set { SetValue("DbGarvovan_TransCode", value); }
        }

        public static bool GarvovanUpdateAfterApproved
        {
            get { return (!string.IsNullOrEmpty(GetString("GarvovanUpdateAfterApproved")) && Convert.ToBoolean(GetString("GarvovanUpdateAfterApproved"))); }
            set { SetValue("GarvovanUpdateAfterApproved", value); }
        }

        public static bool PostGenerateTransNo
        {
            get { return (!string.IsNullOrEmpty(GetString("PostGenerateTransNo")) && Convert.ToBoolean(GetString("PostGenerateTransNo"))); }
            set { SetValue("PostGenerateTransNo", value); }
        }

        public static bool AllowExceeded
        {
            get { return (!string.IsNullOrEmpty(GetString("AllowExceeded")) && Convert.ToBoolean(GetString("AllowExceeded"))); }
            set { SetValue("AllowExceeded", value); }
        }

        public static string GlCompanyCode
        {
            get { return GetString("GlCompanyCode"); }
            set { SetValue("GlCompanyCode", value); }
        }

        public static bool IsMileageDeduction
        {
            get { return (!string.IsNullOrEmpty(GetString("IsMileageDeduction")) && Convert.ToBoolean(GetString("IsMileageDeduction"))); }
            set { SetValue("IsMileageDeduction", value); }
        }

        public static string MileageDectionForMileMethod
        {
            get { return GetString("MileageDectionForMileMethod"); }
            set { SetValue("MileageDectionForMileMethod", value); }
        }

        public static string MileageDectionForFareMethod
        {
            get { return GetString("MileageDectionForFareMethod"); }
            set { SetValue("MileageDectionForFareMethod", value); }
        }

        public static bool EnableEntitlementAdjustment
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableEntitlementAdjustment")) && Convert.ToBoolean(GetString("EnableEntitlementAdjustment"))); }
            set { SetValue("EnableEntitlementAdjustment", value); }
        }

        public static bool EnableEmpEditClaim
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableEmpEditClaim")) && Convert.ToBoolean(GetString("EnableEmpEditClaim"))); }
            set { SetValue("EnableEmpEditClaim", value); }
        }

        public static bool DisabledClaimFutureDate
        {
            get { return (!string.IsNullOrEmpty(GetString("DisabledClaimFutureDate")) && Convert.ToBoolean(GetString("DisabledClaimFutureDate"))); }
            set { SetValue("DisabledClaimFutureDate", value); }
        }

        public static string BlockYearDateType
        {
            get { return GetString("BlockYearDateType"); }
            set { SetValue("BlockYearDateType", value); }
        }

        public static string RgsFlexiDeductionCode
        {
            get { return GetString("RgsFlexiDeductionCode"); }
            set { SetValue("RgsFlexiDeductionCode", value); }
        }

        public static string RgsFlexiSpecialDeductionCode
        {
            get { return GetString("RgsFlexiSpecialDeductionCode"); }
            set { SetValue("RgsFlexiSpecialDeductionCode", value); }
        }

        public static string RgsLdsDeductionCode
        {
            get { return GetString("RgsLdsDeductionCode"); }
            set { SetValue("RgsLdsDeductionCode", value); }
        }

        public static string RgsCpstCaption
        {
            get { return GetString("RgsCpstCaption"); }
            set { SetValue("RgsCpstCaption", value); }
        }

        public static string RgsCpstCode
        {
            get { return GetString("RgsCpstCode"); }
            set { SetValue("RgsCpstCode", value); }
        }

        public static string RgsLdsCaption
        {
            get { return GetString("RgsLdsCaption"); }
            set { SetValue("RgsLdsCaption", value); }
        }

        public static string RgsFlexiCaption
        {
            get { return GetString("RgsFlexiCaption"); }
            set { SetValue("RgsFlexiCaption", value); }
        }

        public static string RgsFlexiSpecialCaption
        {
            get { return GetString("RgsFlexiSpecialCaption"); }
            set { SetValue("RgsFlexiSpecialCaption", value); }
        }

        public static string RgsOffsetLdsRemark
        {
            get { return GetString("RgsOffsetLdsRemark"); }
            set { SetValue("RgsOffsetLdsRemark", value); }
        }

        public static string RgsOffsetCpstRemark
        {
            get { return GetString("RgsOffsetCpstRemark"); }
            set { SetValue("RgsOffsetCpstRemark", value); }
        }


        public static bool DisabledResubmitRejected
        {
            get { return (!string.IsNullOrEmpty(GetString("DisabledResubmitRejected")) && Convert.ToBoolean(GetString("DisabledResubmitRejected"))); }
            set { SetValue("DisabledResubmitRejected", value); }
        }

        public static bool ProratedYearlyEnt
        {
            get { return (!string.IsNullOrEmpty(GetString("ProratedYearlyEnt")) && Convert.ToBoolean(GetString("ProratedYearlyEnt"))); }
            set { SetValue("ProratedYearlyEnt", value); }
        }

        public static bool EntitlementReport
        {
            get { return (!string.IsNullOrEmpty(GetString("EntitlementReport")) && Convert.ToBoolean(GetString("EntitlementReport"))); }
            set { SetValue("EntitlementReport", value); }
        }

        public static bool EnablePerDiem
        {
            get { return (!string.IsNullOrEmpty(GetString("EnablePerDiem")) && Convert.ToBoolean(GetString("EnablePerDiem"))); }
            set { SetValue("EnablePerDiem", value); }
        }

        public static bool EnableExportSetting
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableExportSetting")) && Convert.ToBoolean(GetString("EnableExportSetting"))); }
            set { SetValue("EnableExportSetting", value); }
        }

        public static bool EnableReportTransCostCentre
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableReportTransCostCentre")) && Convert.ToBoolean(GetString("EnableReportTransCostCentre"))); }
            set { SetValue("EnableReportTransCostCentre", value); }
        }

        public static string SingaporeCountryCode
        {
            get { return GetString("SingaporeCountryCode"); }
            set { SetValue("SingaporeCountryCode", value); }
        }

        public static string HrEmailAddress
        {
            get { return GetString("HrEmailAddress"); }
            set { SetValue("HrEmailAddress", value); }
        }

        public static string AdminUserEmailAddress
        {
            get { return GetString("AdminUserEmailAddress"); }
            set { SetValue("AdminUserEmailAddress", value); }
        }

        public static string ETravelLeaveCode
        {
            get { return GetString("ETravelLeaveCode"); }
            set { SetValue("ETravelLeaveCode", value); }
        }

        public static bool ShowEntitlementRow
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowEntitlementRow")) && Convert.ToBoolean(GetString("ShowEntitlementRow"))); }
            set { SetValue("ShowEntitlementRow", value); }
        }

        /// <summary>
        /// Like PrimaryColExist, it has no outer parentheses but gives the same result as the other
        /// flags: false when empty, parsed otherwise.
        /// </summary>
        public static bool ShowEntBonus
        {
            get { return !string.IsNullOrEmpty(GetString("ShowEntBonus")) && Convert.ToBoolean(GetString("ShowEntBonus")); }
            set { SetValue("ShowEntBonus", value); }
        }

        public static bool ShowEntCarryForward
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowEntCarryForward")) && Convert.ToBoolean(GetString("ShowEntCarryForward"))); }
            set { SetValue("ShowEntCarryForward", value); }
        }

        public static bool AllowDeletePendingRecord
        {
            get { return (!string.IsNullOrEmpty(GetString("AllowDeletePendingRecord")) && Convert.ToBoolean(GetString("AllowDeletePendingRecord"))); }
            set { SetValue("AllowDeletePendingRecord", value); }
        }

        public static string SlfFlexHlscCode
        {
            get { return GetString("SlfFlexHlscCode"); }
            set { SetValue("SlfFlexHlscCode", value); }
        }

        public static string SlfFlexSyGrt10
        {
            get { return GetString("SlfFlexSyGrt10"); }
            set { SetValue("SlfFlexSyGrt10", value); }
        }
        public static string SlfFlexSyLesser10
        {
            get { return GetString("SlfFlexSyLesser10"); }
            set { SetValue("SlfFlexSyLesser10", value); }
        }
        public static string SlfHlscAgeGrt40
        {
            get { return GetString("SlfHlscAgeGrt40"); }
            set { SetValue("SlfHlscAgeGrt40", value); }
        }
        public static string SlfHlscAgeLesser40
        {
            get { return GetString("SlfHlscAgeLesser40"); }
            set { SetValue("SlfHlscAgeLesser40", value); }
        }

        public static bool ShowClaimRow
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowClaimRow")) && Convert.ToBoolean(GetString("ShowClaimRow"))); }
            set { SetValue("ShowClaimRow", value); }
        }

        public static bool HideStatusFlowEmpNo
        {
            get { return (!string.IsNullOrEmpty(GetString("HideStatusFlowEmpNo")) && Convert.ToBoolean(GetString("HideStatusFlowEmpNo"))); }
            set { SetValue("HideStatusFlowEmpNo", value); }
        }

        public static bool ShowInfoLegend
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowInfoLegend")) && Convert.ToBoolean(GetString("ShowInfoLegend"))); }
            set { SetValue("ShowInfoLegend", value); }
        }
        /// <summary>
        /// Stored separately from the ShowInfoLegend flag above, and nothing here ties the two
        /// together. The description text can be set while the flag reads false.
        /// </summary>
        public static string ShowInfoLegendDesc
        {
            get { return GetString("ShowInfoLegendDesc"); }
            set { SetValue("ShowInfoLegendDesc", value); }
        }
        public static string DataDumpReportName
        {
            get { return GetString("DataDumpReportName"); }
            set { SetValue("DataDumpReportName", value); }
        }

        public static string DataDumpReportDesc
        {
            get { return GetString("DataDumpReportDesc"); }
            set { SetValue("DataDumpReportDesc", value); }
        }

        public static bool OtClaim
        {
            get { return (!string.IsNullOrEmpty(GetString("OtClaim")) && Convert.ToBoolean(GetString("OtClaim"))); }
            set { SetValue("OtClaim", value); }
        }

        public static bool AllowDeleteRejectedRecord
        {
            get { return (!string.IsNullOrEmpty(GetString("AllowDeleteRejectedRecord")) && Convert.ToBoolean(GetString("AllowDeleteRejectedRecord"))); }
            set { SetValue("AllowDeleteRejectedRecord", value); }
        }

        public static string GstCode
        {
            get { return GetString("GstCode"); }
            set { SetValue("GstCode", value); }
        }

        public static string GstField
        {
            get { return GetString("GstField"); }
            set { SetValue("GstField", value); }
        }

        public static string SubCategory
        {
            get { return GetString("SubCategory"); }
            set { SetValue("SubCategory", value); }
        }

        public static string SubCategoryField
        {
            get { return GetString("SubCategoryField"); }
            set { SetValue("SubCategoryField", value); }
        }

        public static bool LogPageEvent
        {
            get { return (!string.IsNullOrEmpty(GetString("LogPageEvent")) && Convert.ToBoolean(GetString("LogPageEvent"))); }
            set { SetValue("LogPageEvent", value); }
        }

        public static string GlUser
        {
            get { return GetString("GlUser"); }
            set { SetValue("GlUser", value); }
        }
        public static bool RangeEntitlement
        {
            get { return (!string.IsNullOrEmpty(GetString("RangeEntitlement")) && Convert.ToBoolean(GetString("RangeEntitlement"))); }
            set { SetValue("RangeEntitlement", value); }
        }
        public static bool RevertFlow
        {
            get { return (!string.IsNullOrEmpty(GetString("RevertFlow")) && Convert.ToBoolean(GetString("RevertFlow"))); }
            set { SetValue("RevertFlow", value); }
        }
        public static bool IsValrobex
        {
            get { return (!string.IsNullOrEmpty(GetString("IsValrobex")) && Convert.ToBoolean(GetString("IsValrobex"))); }
            set { SetValue("IsValrobex", value); }
        }
        public static string PerDiemCode
        {
            get { return GetString("PerDiemCode"); }
            set { SetValue("PerDiemCode", value); }
        }

        public static string ParentChildCode
        {
            get { return GetString("ParentChildCode"); }
            set { SetValue("ParentChildCode", value); }
        }

        public static string ParentChildField
        {
            get { return GetString("ParentChildField"); }
            set { SetValue("ParentChildField", value); }
        }

        public static bool CopyClaimRow
        {
            get { return (!string.IsNullOrEmpty(GetString("CopyClaimRow")) && Convert.ToBoolean(GetString("CopyClaimRow"))); }
            set { SetValue("CopyClaimRow", value); }
        }

        public static bool TotalEnt
        {
            get { return (!string.IsNullOrEmpty(GetString("TotalEnt")) && Convert.ToBoolean(GetString("TotalEnt"))); }
            set { SetValue("TotalEnt", value); }
        }

        public static bool SubClaimDefaultValue
        {
            get { return (!string.IsNullOrEmpty(GetString("SubClaimDefaultValue")) && Convert.ToBoolean(GetString("SubClaimDefaultValue"))); }
            set { SetValue("SubClaimDefaultValue", value); }
        }

        public static bool SapConn
        {
            get { return (!string.IsNullOrEmpty(GetString("SapConn")) && Convert.ToBoolean(GetString("SapConn"))); }
            set { SetValue("SapConn", value); }
        }

        public static string SapConnName
        {
            get { return GetString("SapConnName"); }
            set { SetValue("SapConnName", value); }
        }

        public static bool DropDownChangeText
        {
            get { return (!string.IsNullOrEmpty(GetString("DropDownChangeText")) && Convert.ToBoolean(GetString("DropDownChangeText"))); }
            set { SetValue("DropDownChangeText", value); }
        }

        public static string DropDownChangeTextField
        {
            get { return GetString("DropDownChangeTextField"); }
            set { SetValue("DropDownChangeTextField", value); }
        }

        public static string DdwExcludeBudgetCheckCompany
        {
            get { return GetString("DdwExcludeBudgetCheckCompany"); }
            set { SetValue("DdwExcludeBudgetCheckCompany", value); }
        }

        public static string DdwExcludeGlPostingCompany
        {
            get { return GetString("DdwExcludeGlPostingCompany"); }
            set { SetValue("DdwExcludeGlPostingCompany", value); }
        }

        public static string DdwCountryCurrency
        {
            get { return GetString("DdwCountryCurrency"); }
            set { SetValue("DdwCountryCurrency", value); }
        }

        public static bool RejectApprovedClaim
        {
            get { return (!string.IsNullOrEmpty(GetString("RejectApprovedClaim")) && Convert.ToBoolean(GetString("RejectApprovedClaim"))); }
            set { SetValue("RejectApprovedClaim", value); }
        }

        public static string HideClaimCodePrefix
        {
            get { return GetString("HideClaimCodePrefix"); }
            set { SetValue("HideClaimCodePrefix", value); }
        }

        public static bool SubCodeDefaultValue
        {
            get { return (!string.IsNullOrEmpty(GetString("SubCodeDefaultValue")) && Convert.ToBoolean(GetString("SubCodeDefaultValue"))); }
            set { SetValue("SubCodeDefaultValue", value); }
        }

        public static string DdwTaxCode
        {
            get { return GetString("DdwTaxCode"); }
            set { SetValue("DdwTaxCode", value); }
        }

        public static bool BlockYearByYear
        {
            get { return (!string.IsNullOrEmpty(GetString("BlockYearByYear")) && Convert.ToBoolean(GetString("BlockYearByYear"))); }
            set { SetValue("BlockYearByYear", value); }
        }

        public static string MailAppr
        {
            get { return GetString("MailAppr"); }
            set { SetValue("MailAppr", value); }
        }

        public static string MailApprRsn
        {
            get { return GetString("MailApprRsn"); }
            set { SetValue("MailApprRsn", value); }
        }

        public static string MailApprMth
        {
            get { return GetString("MailApprMth"); }
            set { SetValue("MailApprMth", value); }
        }

        public static string MailRjct
        {
            get { return GetString("MailRjct"); }
            set { SetValue("MailRjct", value); }
        }

        public static string MailRjctRsn
        {
            get { return GetString("MailRjctRsn"); }
            set { SetValue("MailRjctRsn", value); }
        }

        public static string MailRjctMth
        {
            get { return GetString("MailRjctMth"); }
            set { SetValue("MailRjctMth", value); }
        }

        public static string TravelRequestReport
        {
            get { return GetString("TravelRequestReport"); }
            set { SetValue("TravelRequestReport", value); }
        }

        public static string TravelRequestReportAccess
        {
            get { return GetString("TravelRequestReportAccess"); }
            set { SetValue("TravelRequestReportAccess", value); }
        }

        public static bool EnabledEditDeleteCode
        {
            get { return (!string.IsNullOrEmpty(GetString("EnabledEditDeleteCode")) && Convert.ToBoolean(GetString("EnabledEditDeleteCode"))); }
            set { SetValue("EnabledEditDeleteCode", value); }
        }

        public static string MailAlink
        {
            get { return GetString("MailAlink"); }
            set { SetValue("MailAlink", value); }
        }

        public static string MailAlink2
        {
            get { return GetString("MailAlink2"); }
            set { SetValue("MailAlink2", value); }
        }

        public static bool ShowEntitlementEmail
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowEntitlementEmail")) && Convert.ToBoolean(GetString("ShowEntitlementEmail"))); }
            set { SetValue("ShowEntitlementEmail", value); }
        }

        public static bool FilterByStartYear
        {
            get { return (!string.IsNullOrEmpty(GetString("FilterByStartYear")) && Convert.ToBoolean(GetString("FilterByStartYear"))); }
            set { SetValue("FilterByStartYear", value); }
        }

        public static bool EnabledEditDeleteClaim
        {
            get { return (!string.IsNullOrEmpty(GetString("EnabledEditDeleteClaim")) && Convert.ToBoolean(GetString("EnabledEditDeleteClaim"))); }
            set { SetValue("EnabledEditDeleteClaim", value); }
        }

        public static bool EnabledPreEmploymentClaim
        {
            get { return (!string.IsNullOrEmpty(GetString("EnabledPreEmploymentClaim")) && Convert.ToBoolean(GetString("EnabledPreEmploymentClaim"))); }
            set { SetValue("EnabledPreEmploymentClaim", value); }
        }

        public static string PreEmploymentClaim
        {
            get { return GetString("PreEmploymentClaim"); }
            set { SetValue("PreEmploymentClaim", value); }
        }

        public static bool ShowTerminatedEmp
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowTerminatedEmp")) && Convert.ToBoolean(GetString("ShowTerminatedEmp"))); }
            set { SetValue("ShowTerminatedEmp", value); }
        }

        public static bool EnableAdminEmailNotification
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableAdminEmailNotification")) && Convert.ToBoolean(GetString("EnableAdminEmailNotification"))); }
            set { SetValue("EnableAdminEmailNotification", value); }
        }

        public static bool HideBlockUi
        {
            get { return (!string.IsNullOrEmpty(GetString("HideBlockUi")) && Convert.ToBoolean(GetString("HideBlockUi"))); }
            set { SetValue("HideBlockUi", value); }
        }

        public static bool EnableSelfDependant
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableSelfDependant")) && Convert.ToBoolean(GetString("EnableSelfDependant"))); }
            set { SetValue("EnableSelfDependant", value); }
        }

        public static string SelfDependantCode
        {
            get { return GetString("SelfDependantCode"); }
            set { SetValue("SelfDependantCode", value); }
        }

        public static string SelfDependantDesc
        {
            get { return GetString("SelfDependantDesc"); }
            set { SetValue("SelfDependantDesc", value); }
        }

        public static bool EnableClaimCodeByCompany
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableClaimCodeByCompany")) && Convert.ToBoolean(GetString("EnableClaimCodeByCompany"))); }
            set { SetValue("EnableClaimCodeByCompany", value); }
        }

        public static string EvratoFlexiClaimCode
        {
            get { return GetString("EvratoFlexiClaimCode"); }
            set { SetValue("EvratoFlexiClaimCode", value); }
        }

        public static string ReceiptNoRepeatYear
        {
            get { return GetString("ReceiptNoRepeatYear"); }
            set { SetValue("ReceiptNoRepeatYear", value); }
        }

        public static string ReceiptNoRepeatFull
        {
            get { return GetString("ReceiptNoRepeatFull"); }
            set { SetValue("ReceiptNoRepeatFull", value); }
        }

        public static bool StampPeriod
        {
            get { return (!string.IsNullOrEmpty(GetString("StampPeriod")) && Convert.ToBoolean(GetString("StampPeriod"))); }
            set { SetValue("StampPeriod", value); }
        }

        public static string GarvovanMobileFieldCode
        {
            get { return GetString("GarvovanMobileFieldCode"); }
            set { SetValue("GarvovanMobileFieldCode", value); }
        }

        public static bool ApprovalReport
        {
            get { return (!string.IsNullOrEmpty(GetString("ApprovalReport")) && Convert.ToBoolean(GetString("ApprovalReport"))); }
            set { SetValue("ApprovalReport", value); }
        }

        public static string ApprovalReportFields
        {
            get { return GetString("ApprovalReportFields"); }
            set { SetValue("ApprovalReportFields", value); }
        }

        public static bool ShowSubEntitlement
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowSubEntitlement")) && Convert.ToBoolean(GetString("ShowSubEntitlement"))); }
            set { SetValue("ShowSubEntitlement", value); }
        }

        public static bool EnableImportClaim
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableImportClaim")) && Convert.ToBoolean(GetString("EnableImportClaim"))); }
            set { SetValue("EnableImportClaim", value); }
        }

        public static string ImportRow
        {
            get { return GetString("ImportRow"); }
            set { SetValue("ImportRow", value); }
        }

        public static string BankFileCompany
        {
            get { return GetString("BankFileCompany"); }
            set { SetValue("BankFileCompany", value); }
        }

        public static string BankFileTemplate
        {
            get { return GetString("BankFileTemplate"); }
            set { SetValue("BankFileTemplate", value); }
        }

        public static string OceVatField
        {
            get { return GetString("OceVatField"); }
            set { SetValue("OceVatField", value); }
        }

        public static string DbsRecordCode
        {
            get { return GetString("DbsRecordCode"); }
            set { SetValue("DbsRecordCode", value); }
        }

        public static string OceVatCode
        {
            get { return GetString("OceVatCode"); }
            set { SetValue("OceVatCode", value); }
        }

        public static bool EnableWeekendFriday
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableWeekendFriday")) && Convert.ToBoolean(GetString("EnableWeekendFriday"))); }
            set { SetValue("EnableWeekendFriday", value); }
        }

        /// <summary>
        /// Uses its own key, "ShowClaimPeriod2", which is separate from ShowClaimPeriod. Each flag
        /// reads false on its own until its own token property holds text that parses as true.
        /// </summary>
        public static bool ShowClaimPeriod2
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowClaimPeriod2")) && Convert.ToBoolean(GetString("ShowClaimPeriod2"))); }
            set { SetValue("ShowClaimPeriod2", value); }
        }

        public static bool EnableExportReceipt
        {
            get { return (!string.IsNullOrEmpty(GetString("EnableExportReceipt")) && Convert.ToBoolean(GetString("EnableExportReceipt"))); }
            set { SetValue("EnableExportReceipt", value); }
        }

        public static string ReceiptTemplate
        {
            get { return GetString("ReceiptTemplate"); }
            set { SetValue("ReceiptTemplate", value); }
        }

        public static string ReceiptLogo
        {
            get { return GetString("ReceiptLogo"); }
            set { SetValue("ReceiptLogo", value); }
        }

        public static string RevertFlowClaimCode
        {
            get { return GetString("RevertFlowClaimCode"); }
            set { SetValue("RevertFlowClaimCode", value); }
        }

        public static bool EntitlementClaimReport
        {
            get { return (!string.IsNullOrEmpty(GetString("EntitlementClaimReport")) && Convert.ToBoolean(GetString("EntitlementClaimReport"))); }
            set { SetValue("EntitlementClaimReport", value); }
        }

        public static string SearchDefault
        {
            get { return GetString("SearchDefault"); }
            set { SetValue("SearchDefault", value); }
        }

        /// <summary>
        /// Like every property here, each read calls GetString anew, repeating the session lookup
        /// and the reflection search. The boolean getters do both twice per read, once for the
        /// empty check and once for the parse.
        /// </summary>
        public static bool FilterSupervisorReportByFlow
        {
            get { return (!string.IsNullOrEmpty(GetString("FilterSupervisorReportByFlow")) && Convert.ToBoolean(GetString("FilterSupervisorReportByFlow"))); }
            set { SetValue("FilterSupervisorReportByFlow", value); }
        }

        public static string TransferClaim
        {
            get { return GetString("TransferClaim"); }
            set { SetValue("TransferClaim", value); }
        }

        public static string TransferTableName
        {
            get { return GetString("TransferTableName"); }
            set { SetValue("TransferTableName", value); }
        }

        public static string TransferField
        {
            get { return GetString("TransferField"); }
            set { SetValue("TransferField", value); }
        }

        public static bool ShowTerminatedSup
        {
            get { return (!string.IsNullOrEmpty(GetString("ShowTerminatedSup")) && Convert.ToBoolean(GetString("ShowTerminatedSup"))); }
            set { SetValue("ShowTerminatedSup", value); }
        }

        public static string BeltazoCostElementField
        {
            get { return GetString("BeltazoCostElementField"); }
            set { SetValue("BeltazoCostElementField", value); }
        }

        public static string BeltazoMappingFields
        {
            get { return GetString("BeltazoMappingFields"); }
            set { SetValue("BeltazoMappingFields", value); }
        }

        /// <summary>
        /// The last of the pass-through settings; like the others, it returns "" rather than
        /// throwing when no token is in the session.
        /// </summary>
        public static string TemplateDetailReportName
        {
            get { return GetString("TemplateDetailReportName"); }
            set { SetValue("TemplateDetailReportName", value); }
        }

        /// <summary>
        /// Returns the text of the token property named sKey, or an empty string when the session
        /// holds no usable token or the token has no public property by that name. It reads
        /// HttpContext.Current, so it must run on a thread serving an HTTP request with session
        /// state enabled. For example, with a token whose EnableSSL property is true,
        /// GetString("EnableSSL") returns "True"; with no token in the session it returns "".
        /// </summary>
        public static string GetString(string sKey)
        {
            // Starts as null, so every path that fails to find a token ends in the empty-string
            // branch below.
            EClaimToken token = null;
            // The entry counts as present only when it is non-null and its ToString text is not
            // empty. An object whose ToString yields "" is treated as if nothing were stored.
            if (HttpContext.Current.Session["EClaimToken"] != null && HttpContext.Current.Session["EClaimToken"].ToString() != "")
            {
                // The as cast yields null instead of throwing when the entry is some other type,
                // and that null also leads to the empty-string result.
                token = HttpContext.Current.Session["EClaimToken"] as EClaimToken;
            }
            if (token != null)
            {
                // GetProperty(string) searches public instance and static properties and matches
                // the name case-sensitively. sKey must therefore match the token's property name
                // exactly; a non-public or differently cased name returns null.
                PropertyInfo pro = token.GetType().GetProperty(sKey);
                if (pro != null)
                {
                    // The index arguments are null because only plain, non-indexed properties are
                    // read. ToString turns the value into the text the typed getters parse: a bool
                    // becomes "True" or "False", and an int becomes its digits.
                    return pro.GetValue(token, null).ToString();
                }
                else
                {
                    // A key the token does not define is not an error. It reads as empty, which
                    // the bool getters turn into false and the int getters turn into their
                    // defaults of 5, 7 or 0.
                    return string.Empty;
                }
            }
            else
            {
                // Having no token at all gives the same result as an unknown key.
                return string.Empty;
            }
        }
        /// <summary>
        /// Writes sValue into the token property named sKey and stores the token back in the
        /// session. Unlike the getters, it converts nothing: the value goes to reflection
        /// unchanged, so its runtime type must be assignable to the property type. When there is no
        /// token in the session, or the token has no such property, the call returns without
        /// writing and without an error.
        /// </summary>
        public static void SetValue(string sKey, object sValue)
        {
            // Uses the same presence test as GetString, so a setter called before a token has been
            // put into the session has no effect.
            if (HttpContext.Current.Session["EClaimToken"] != null && HttpContext.Current.Session["EClaimToken"].ToString() != "")
            {
                EClaimToken token = HttpContext.Current.Session["EClaimToken"] as EClaimToken;
                // Uses the same case-sensitive public lookup as GetString, so a key written here
                // addresses the same token property that GetString reads.
                PropertyInfo pro = token.GetType().GetProperty(sKey);
                if (pro != null)
                {
                    // PropertyInfo.SetValue throws ArgumentException if sValue cannot be assigned
                    // to the property's type, for example a boxed int into a bool property. A
                    // property without a set accessor also throws rather than being skipped.
                    pro.SetValue(token, sValue, null);
                    // The token is put back under the same key once the property has changed. This
                    // only happens when the property was found, so an unknown key leaves the
                    // session entry untouched.
                    HttpContext.Current.Session["EClaimToken"] = token;
                }
            }
        }

    }
}

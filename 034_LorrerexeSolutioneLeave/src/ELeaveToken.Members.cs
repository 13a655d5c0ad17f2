/*
 * Exposes leave-module settings, report options and mail settings on ELeaveToken as read/write
 * properties, each forwarding straight to one backing field. No property validates, converts,
 * trims or defaults its value. The getter returns whatever the field currently holds and the
 * setter overwrites it, so null, empty or malformed text passes through unchanged. Every property
 * is a string except QueryParameter, which carries a Report.QueryParameter. The properties are
 * independent: setting one never updates another, so related groups such as a report key, field
 * and description must be kept consistent by whatever code fills them.
 */
namespace Lorrerex.eSolution.eLeave
{
	/// <summary>
	/// ELeaveToken class extension for Leave properties
	/// </summary>
  public partial class ELeaveToken
  {
    #region property
    /// <summary>
    /// Every property below has this shape: a get/set pair over a single s-prefixed field with no
    /// added logic and no locking. A later set simply replaces the earlier value, and reading
    /// before any set returns the field's initial value.
    /// </summary>
    public string ProbSickHosp
    {
      get { return sProbSickHosp; }
      set { sProbSickHosp = value; }
    }
    /// <summary>
    /// Display text is stored verbatim, so any formatting, encoding or length limit has to be
    /// applied by the code that writes or renders it.
    /// </summary>
    public string ProcessByText
    {
      get { return sProcessByText; }
      set { sProcessByText = value; }
    }
    public string PromoteMeth
    {
      get { return sPromoteMeth; }
      set { sPromoteMeth = value; }
    }
    /// <summary>
    /// Holds a day count as text rather than a number. Nothing here parses it, so an empty or
    /// non-numeric value is stored and returned as is and only fails where some caller converts it.
    /// </summary>
    public string PwdChangeDay
    {
      get { return sPwdChangeDay; }
      set { sPwdChangeDay = value; }
    }
    /// <summary>
    /// Same rule as PwdChangeDay: a length kept as a string, with no range or format check on set,
    /// so "0", "-1" or "abc" are all accepted.
    /// </summary>
    public string PwdLength
    {
      get { return sPwdLength; }
      set { sPwdLength = value; }
    }
    /// <summary>
    /// The one non-string property, typed as the Report.QueryParameter class from the report
    /// namespace. Its backing field is named paramQuery rather than following the s-prefix
    /// convention, and the setter accepts null without complaint.
    /// </summary>
    public Lorrerex.eSolution.eLeave.Report.QueryParameter QueryParameter
    {
      get { return paramQuery; }
      set { paramQuery = value; }
    }

    /// <summary>
    /// Day-like text with no date parsing or format enforcement here; callers must agree on the
    /// format they write and read.
    /// </summary>
    public string RealBackDay
    {
      get { return sRealBackDay; }
      set { sRealBackDay = value; }
    }
    public string ReasonPos
    {
      get { return sReasonPos; }
      set { sReasonPos = value; }
    }
    public string RecommendText
    {
      get { return sRecommendText; }
      set { sRecommendText = value; }
    }
    public string ReferenceMsg
    {
      get { return sReferenceMsg; }
      set { sReferenceMsg = value; }
    }
    /// <summary>
    /// Flags in this file are strings rather than bools, so the accepted spellings of on and off
    /// are decided wholly by the code that reads them.
    /// </summary>
    public string Reject1By1
    {
      get { return sReject1By1; }
      set { sReject1By1 = value; }
    }
    public string RejectReason
    {
      get { return sRejectReason; }
      set { sRejectReason = value; }
    }
    public string RemarkOption
    {
      get { return sRemarkOption; }
      set { sRemarkOption = value; }
    }
    public string RemarkOptLvCd
    {
      get { return sRemarkOptLvCd; }
      set { sRemarkOptLvCd = value; }
    }
    public string RemarkOptMth
    {
      get { return sRemarkOptMth; }
      set { sRemarkOptMth = value; }
    }
    /// <summary>
    /// ReplaceURL1 and ReplaceURL2 are two separate slots; assigning one leaves the other
    /// untouched, and neither is checked to be a well-formed URL.
    /// </summary>
    public string ReplaceURL1
    {
      get { return sReplaceURL1; }
      set { sReplaceURL1 = value; }
    }
    public string ReplaceURL2
    {
      get { return sReplaceURL2; }
      set { sReplaceURL2 = value; }
    }
    public string ReplyToEntry
    {
      get { return sReplyToEntry; }
      set { sReplyToEntry = value; }
    }
    public string RODayExpire
    {
      get { return sRODayExpire; }
      set { sRODayExpire = value; }
    }
    public string ROLvCode
    {
      get { return sROLvCode; }
      set { sROLvCode = value; }
    }
    /// <summary>
    /// The property name RptAdjuDate differs from its backing field sRptAdjustDate, so when tracing
    /// where this value is set or read, search for both names.
    /// </summary>
    public string RptAdjuDate
    {
      get { return sRptAdjustDate; }
      set { sRptAdjustDate = value; }
    }
    public string RptAttn2Txt
    {
      get { return sRptAttn2Txt; }
      set { sRptAttn2Txt = value; }
    }
    public string RptCcCode
    {
      get { return sRptCcCode; }
      set { sRptCcCode = value; }
    }
    /// <summary>
    /// RptChkLv starts a family of report settings split by category and department, each with its
    /// own Desc, Field and Key property. These are stored separately: for example, setting
    /// RptChkLvDeptKey to "D01" leaves RptChkLvDeptDesc and RptChkLvDeptField at their previous
    /// values.
    /// </summary>
    public string RptChkLv
    {
      get { return sRptChkLv; }
      set { sRptChkLv = value; }
    }
    public string RptChkLvCat
    {
      get { return sRptChkLvCat; }
      set { sRptChkLvCat = value; }
    }
    public string RptChkLvCatDesc
    {
      get { return sRptChkLvCatDesc; }
      set { sRptChkLvCatDesc = value; }
    }
    public string RptChkLvCatField
    {
      get { return sRptChkLvCatField; }
      set { sRptChkLvCatField = value; }
    }
    public string RptChkLvCatKey
    {
      get { return sRptChkLvCatKey; }
      set { sRptChkLvCatKey = value; }
    }
    public string RptChkLvDept
    {
      get { return sRptChkLvDept; }
      set { sRptChkLvDept = value; }
    }
    public string RptChkLvDeptDesc
    {
      get { return sRptChkLvDeptDesc; }
      set { sRptChkLvDeptDesc = value; }
    }
    public string RptChkLvDeptField
    {
      get { return sRptChkLvDeptField; }
      set { sRptChkLvDeptField = value; }
    }
    public string RptChkLvDeptKey
    {
      get { return sRptChkLvDeptKey; }
      set { sRptChkLvDeptKey = value; }
    }
    /// <summary>
    /// Stored as free text alongside the other RptChkLv settings; nothing here ties its content to
    /// the category or department values above.
    /// </summary>
    public string RptChkLvQry
    {
      get { return sRptChkLvQry; }
      set { sRptChkLvQry = value; }
    }
    public string RptChkLvRole
    {
      get { return sRptChkLvRole; }
      set { sRptChkLvRole = value; }
    }
    public string RptClearEnt
    {
      get { return sRptClearEnt; }
      set { sRptClearEnt = value; }
    }
    /// <summary>
    /// The RptDept group mirrors the RptChkLvDept pattern: value, description, field and key are
    /// four independent strings that must be set together by the caller to stay consistent.
    /// </summary>
    public string RptDept
    {
      get { return sRptDept; }
      set { sRptDept = value; }
    }
    public string RptDeptDesc
    {
      get { return sRptDeptDesc; }
      set { sRptDeptDesc = value; }
    }
    public string RptDeptField
    {
      get { return sRptDeptField; }
      set { sRptDeptField = value; }
    }
    public string RptDeptKey
    {
      get { return sRptDeptKey; }
      set { sRptDeptKey = value; }
    }
    public string RptEmpView
    {
      get { return sRptEmpView; }
      set { sRptEmpView = value; }
    }
    public string RptEntryView
    {
      get { return sRptEntryView; }
      set { sRptEntryView = value; }
    }
    public string RptExempted
    {
      get { return sRptExempted; }
      set { sRptExempted = value; }
    }
    public string RptExcluded
    {
      get { return sRptExcluded; }
      set { sRptExcluded = value; }
    }
    /// <summary>
    /// Two parallel filter groups, RptFilter1 and RptFilter2, each with a key and a description.
    /// They use the suffix Des rather than the Desc used by the department and section groups, so
    /// name-based lookups must account for both spellings.
    /// </summary>
    public string RptFilter1
    {
      get { return sRptFilter1; }
      set { sRptFilter1 = value; }
    }
    public string RptFilter1Key
    {
      get { return sRptFilter1Key; }
      set { sRptFilter1Key = value; }
    }
    public string RptFilter1Des
    {
      get { return sRptFilter1Des; }
      set { sRptFilter1Des = value; }
    }
    public string RptFilter2
    {
      get { return sRptFilter2; }
      set { sRptFilter2 = value; }
    }
    public string RptFilter2Key
    {
      get { return sRptFilter2Key; }
      set { sRptFilter2Key = value; }
    }
    public string RptFilter2Des
    {
      get { return sRptFilter2Des; }
      set { sRptFilter2Des = value; }
    }
    /// <summary>
    /// Output-format selection is stored as plain text; unrecognised values are accepted on set.
    /// </summary>
    public string RptFormat
    {
      get { return sRptFormat; }
      set { sRptFormat = value; }
    }
    /// <summary>
    /// The per-role view properties RptEmpView, RptEntryView, RptHrView, RptSaView and RptView each
    /// hold their own value; none falls back to or derives from another.
    /// </summary>
    public string RptHrView
    {
      get { return sRptHrView; }
      set { sRptHrView = value; }
    }
    public string RptJuryDuty
    {
      get { return sRptJuryDuty; }
      set { sRptJuryDuty = value; }
    }
    public string RptLadyCode
    {
      get { return sRptLadyCode; }
      set { sRptLadyCode = value; }
    }
    public string RptLvCdDesc
    {
      get { return sRptLvCdDesc; }
      set { sRptLvCdDesc = value; }
    }
    public string RptSaView
    {
      get { return sRptSaView; }
      set { sRptSaView = value; }
    }
    /// <summary>
    /// The section group follows the same four-part value, description, field and key layout as the
    /// department group, with the same rule that each part is set independently.
    /// </summary>
    public string RptSec
    {
      get { return sRptSec; }
      set { sRptSec = value; }
    }
    public string RptSecDesc
    {
      get { return sRptSecDesc; }
      set { sRptSecDesc = value; }
    }
    public string RptSecField
    {
      get { return sRptSecField; }
      set { sRptSecField = value; }
    }
    public string RptSecKey
    {
      get { return sRptSecKey; }
      set { sRptSecKey = value; }
    }
    public string RptSkipVal
    {
      get { return sRptSkipVal; }
      set { sRptSkipVal = value; }
    }
    public string RptStinSubOrd
    {
      get { return sRptStinSubOrd; }
      set { sRptStinSubOrd = value; }
    }
    public string RptSupListBtn
    {
      get { return sRptSupListBtn; }
      set { sRptSupListBtn = value; }
    }
    public string RptToClear
    {
      get { return sRptToClear; }
      set { sRptToClear = value; }
    }
    public string RptView
    {
      get { return sRptView; }
      set { sRptView = value; }
    }
    /// <summary>
    /// RptWebOutput and RptWebOutputAccess are stored separately, so changing the output setting
    /// does not reset or validate the access setting.
    /// </summary>
    public string RptWebOutput
    {
      get { return sRptWebOutput; }
      set { sRptWebOutput = value; }
    }
    public string RptWebOutputAccess
    {
      get { return sRptWebOutputAccess; }
      set { sRptWebOutputAccess = value; }
    }

    /// <summary>
    /// Sa-prefixed settings such as auto-approval, applying on behalf and password reset are
    /// separate strings; enabling one has no effect on the others at this level.
    /// </summary>
    public string SaAutoAppr
    {
      get { return sSaAutoAppr; }
      set { sSaAutoAppr = value; }
    }
    public string SaAppBehalf
    {
      get { return sSaAppBehalf; }
      set { sSaAppBehalf = value; }
    }
    public string SaResetPwd
    {
      get { return sSaResetPwd; }
      set { sSaResetPwd = value; }
    }
    public string SectAppLvCat
    {
      get { return sSectAppLvCat; }
      set { sSectAppLvCat = value; }
    }
    public string SectAppLvFld
    {
      get { return sSectAppLvFld; }
      set { sSectAppLvFld = value; }
    }
    public string SelectShift
    {
      get { return sSelectShift; }
      set { sSelectShift = value; }
    }

    /// <summary>
    /// The time and its AM/PM marker live in two properties, so a caller combining them must read
    /// both; nothing here keeps them in step.
    /// </summary>
    public string SelectTime
    {
      get { return sSelectTime; }
      set { sSelectTime = value; }
    }
    public string SelectTimeAmPm
    {
      get { return sSelectTimeAmPm; }
      set { sSelectTimeAmPm = value; }
    }
    public string SelfDefSup
    {
      get { return sSelfDefSup; }
      set { sSelfDefSup = value; }
    }
    public string SelfDefSupByCode
    {
      get { return sSelfDefSupByCode; }
      set { sSelfDefSupByCode = value; }
    }
    public string SelfEntry
    {
      get { return sSelfEntry; }
      set { sSelfEntry = value; }
    }
    public string SelfSaveSup
    {
      get { return sSelfSaveSup; }
      set { sSelfSaveSup = value; }
    }
    public string SendSMS
    {
      get { return sSendSMS; }
      set { sSendSMS = value; }
    }
    public string SentByEntry
    {
      get { return sSentByEntry; }
      set { sSentByEntry = value; }
    }
    public string SepApprCcMail
    {
      get { return sSepApprCcMail; }
      set { sSepApprCcMail = value; }
    }
    public string SetEntpLvl
    {
      get { return sSetEntpLvl; }
      set { sSetEntpLvl = value; }
    }
    public string SetEmpCCDept
    {
      get { return sSetEmpCCDept; }
      set { sSetEmpCCDept = value; }
    }
    /// <summary>
    /// The shift-mapping day, field and method are three independent strings that are stored, not
    /// combined or checked against each other.
    /// </summary>
    public string SftMapDay
    {
      get { return sSftMapDay; }
      set { sSftMapDay = value; }
    }
    public string SftMapField
    {
      get { return sSftMapField; }
      set { sSftMapField = value; }
    }
    public string SftMapMethod
    {
      get { return sSftMapMethod; }
      set { sSftMapMethod = value; }
    }
    public string SftWorkerCal
    {
      get { return sSftWorkerCal; }
      set { sSftWorkerCal = value; }
    }
    public string SftWorkerCode
    {
      get { return sSftWorkerCode; }
      set { sSftWorkerCode = value; }
    }
    /// <summary>
    /// Show-prefixed display switches follow the string-flag rule above; each is read on its own,
    /// and there is no shared default applied here.
    /// </summary>
    public string ShowBalAnnu
    {
      get { return sShowBalAnnu; }
      set { sShowBalAnnu = value; }
    }

    public string ShowDeptAppr
    {
      get { return sShowDeptAppr; }
      set { sShowDeptAppr = value; }
    }
    public string ShowDeptName
    {
      get { return sShowDeptName; }
      set { sShowDeptName = value; }
    }
    public string ShowEmpInfo
    {
      get { return sShowEmpInfo; }
      set { sShowEmpInfo = value; }
    }
    public string ShowHrAmPm
    {
      get { return sShowHrAmPm; }
      set { sShowHrAmPm = value; }
    }
    public string ShowLvInfo
    {
      get { return sShowLvInfo; }
      set { sShowLvInfo = value; }
    }
    public string ShowOccuMail
    {
      get { return sShowOccuMail; }
      set { sShowOccuMail = value; }
    }
    public string ShowOilMailBal
    {
      get { return sShowOilMailBal; }
      set { sShowOilMailBal = value; }
    }
    public string ShowRealAppr
    {
      get { return sShowRealAppr; }
      set { sShowRealAppr = value; }
    }

    public string ShowRelation
    {
      get { return sShowRelation; }
      set { sShowRelation = value; }
    }

    public string ShowRptHr
    {
      get { return sShowRptHr; }
      set { sShowRptHr = value; }
    }
    public string ShowSecMail
    {
      get { return sShowSecMail; }
      set { sShowSecMail = value; }
    }
    public string ShowSupCc
    {
      get { return sShowSupCc; }
      set { sShowSupCc = value; }
    }
    public string ShowUrgent
    {
      get { return sShowUrgent; }
      set { sShowUrgent = value; }
    }
    public string SickHiredDate
    {
      get { return sSickHiredDate; }
      set { sSickHiredDate = value; }
    }
    public string SickLv
    {
      get { return sSickLv; }
      set { sSickLv = value; }
    }
    public string SMSMethod
    {
      get { return sSMSMethod; }
      set { sSMSMethod = value; }
    }
    public string SMSReply
    {
      get { return sSMSReply; }
      set { sSMSReply = value; }
    }
    /// <summary>
    /// The SMTP settings, including the port and SSL switch, are all strings. SMTPPort is not
    /// converted to a number here, so any parsing and range checking happens in the code that uses
    /// it.
    /// </summary>
    public string SMTPAuth
    {
      get { return sSMTPAuth; }
      set { sSMTPAuth = value; }
    }
    public string SMTPAuthID
    {
      get { return sSMTPAuthID; }
      set { sSMTPAuthID = value; }
    }
    public string SMTPAuthName
    {
      get { return sSMTPAuthName; }
      set { sSMTPAuthName = value; }
    }
    /// <summary>
    /// The stored password text is returned by the getter exactly as it was set, with no
    /// transformation in either direction.
    /// </summary>
    public string SMTPAuthPwd
    {
      get { return sSMTPAuthPwd; }
      set { sSMTPAuthPwd = value; }
    }
    public string SMTPPort
    {
      get { return sSMTPPort; }
      set { sSMTPPort = value; }
    }
    public string SMTPSSL
    {
      get { return sSMTPSSL; }
      set { sSMTPSSL = value; }
    }
    public string SMTPType
    {
      get { return sSMTPType; }
      set { sSMTPType = value; }
    }
    public string StdChkChild
    {
      get { return sStdChkChild; }
      set { sStdChkChild = value; }
    }
    public string StdRptEmp
    {
      get { return sStdRptEmp; }
      set { sStdRptEmp = value; }
    }
    public string StdRptEntry
    {
      get { return sStdRptEntry; }
      set { sStdRptEntry = value; }
    }
    public string StdRptHr
    {
      get { return sStdRptHr; }
      set { sStdRptHr = value; }
    }
    public string StdRptSa
    {
      get { return sStdRptSa; }
      set { sStdRptSa = value; }
    }
    public string StdRptSup
    {
      get { return sStdRptSup; }
      set { sStdRptSup = value; }
    }
    public string StinBy
    {
      get { return sStinBy; }
      set { sStinBy = value; }
    }
    public string StinLvlCal
    {
      get { return sStinLvlCal; }
      set { sStinLvlCal = value; }
    }
    public string StinNote
    {
      get { return sStinNote; }
      set { sStinNote = value; }
    }
    public string StoreEmail
    {
      get { return sStoreEmail; }
      set { sStoreEmail = value; }
    }
    public string StoreLvTrxBak
    {
      get { return sStoreLvTrxBak; }
      set { sStoreLvTrxBak = value; }
    }
    /// <summary>
    /// Sup1Mandatory through Sup5Mandatory are five separate flags, one per supervisor level; Sup2
    /// also has a Sup2Prompt with no matching property for the other levels.
    /// </summary>
    public string Sup1Mandatory
    {
      get { return sSup1Mandatory; }
      set { sSup1Mandatory = value; }
    }
    public string Sup2Mandatory
    {
      get { return sSup2Mandatory; }
      set { sSup2Mandatory = value; }
    }

    public string Sup2Prompt
    {
      get { return sSup2Prompt; }
      set { sSup2Prompt = value; }
    }
    public string Sup3Mandatory
    {
      get { return sSup3Mandatory; }
      set { sSup3Mandatory = value; }
    }
    public string Sup4Mandatory
    {
      get { return sSup4Mandatory; }
      set { sSup4Mandatory = value; }
    }
    public string Sup5Mandatory
    {
      get { return sSup5Mandatory; }
      set { sSup5Mandatory = value; }
    }
    public string SupAdjust
    {
      get { return sSupAdjust; }
      set { sSupAdjust = value; }
    }
    public string SupAppBehalf
    {
      get { return sSupAppBehalf; }
      set { sSupAppBehalf = value; }
    }
    public string SupLevel
    {
      get { return sSupLevel; }
      set { sSupLevel = value; }
    }
    public string SupModAppr
    {
      get { return sSupModAppr; }
      set { sSupModAppr = value; }
    }
    public string SuppDoc
    {
      get { return sSuppDoc; }
      set { sSuppDoc = value; }
    }
    public string SupSwitchOn
    {
      get { return sSupSwitchOn; }
      set { sSupSwitchOn = value; }
    }
    public string SupViewLvAcc
    {
      get { return sSupViewLvAcc; }
      set { sSupViewLvAcc = value; }
    }
    public string SwapEmpCal
    {
      get { return sSwapEmpCal; }
      set { sSwapEmpCal = value; }
    }
    public string SepMailCc
    {
      get { return sSepMailCc; }
      set { sSepMailCc = value; }
    }

    public string TermBlock
    {
      get { return sTermBlock; }
      set { sTermBlock = value; }
    }
    public string TerminateLvSet
    {
      get { return sTerminateLvSet; }
      set { sTerminateLvSet = value; }
    }
    public string Tp8Setup
    {
      get { return sTp8Setup; }
      set { sTp8Setup = value; }
    }
    public string Tp8New
    {
      get { return sTp8New; }
      set { sTp8New = value; }
    }

    /// <summary>
    /// TravelCount is a count held as text, stored without numeric checks, like the other
    /// numeric-looking properties in this file.
    /// </summary>
    public string TravelCount
    {
      get { return sTravelCount; }
      set { sTravelCount = value; }
    }
    public string TravelForm
    {
      get { return sTravelForm; }
      set { sTravelForm = value; }
    }
    public string TravelLvCode
    {
      get { return sTravelLvCode; }
      set { sTravelLvCode = value; }
    }
    public string TravelPos
    {
      get { return sTravelPos; }
      set { sTravelPos = value; }
    }
    /// <summary>
    /// Query text assigned here is kept verbatim; any composition into a larger statement is done
    /// by the code that reads it.
    /// </summary>
    public string TravelSubSql
    {
      get { return sTravelSubSql; }
      set { sTravelSubSql = value; }
    }
    public string UndelAutoLv
    {
      get { return sUndelAutoLv; }
      set { sUndelAutoLv = value; }
    }
    public string UnionEmpCal
    {
      get { return sUnionEmpCal; }
      set { sUnionEmpCal = value; }
    }
    public string UnionSupCal
    {
      get { return sUnionSupCal; }
      set { sUnionSupCal = value; }
    }
    public string UseEffAnnu
    {
      get { return sUseEffAnnu; }
      set { sUseEffAnnu = value; }
    }

    /// <summary>
    /// The UserAdm-prefixed properties split administrative rights into access, query, right, setup
    /// and view strings, each read and written independently.
    /// </summary>
    public string UserACQuery
    {
      get { return sUserACQuery; }
      set { sUserACQuery = value; }
    }
    public string UserAdmAccess
    {
      get { return sUserAdmAccess; }
      set { sUserAdmAccess = value; }
    }
    public string UserAdmQuery
    {
      get { return sUserAdmQuery; }
      set { sUserAdmQuery = value; }
    }
    public string UserAdmRight
    {
      get { return sUserAdmRight; }
      set { sUserAdmRight = value; }
    }
    public string UserAdmSetup
    {
      get { return sUserAdmSetup; }
      set { sUserAdmSetup = value; }
    }
    public string UserAdmView
    {
      get { return sUserAdmView; }
      set { sUserAdmView = value; }
    }

    public string VerifyText
    {
      get { return sVerifyText; }
      set { sVerifyText = value; }
    }
    public string ViewApprLv
    {
      get { return sViewApprLv; }
      set { sViewApprLv = value; }
    }
    public string ViewApprLvQuery
    {
      get { return sViewApprLvQuery; }
      set { sViewApprLvQuery = value; }
    }
    public string ViewAttach
    {
      get { return sViewAttach; }
      set { sViewAttach = value; }
    }
    /// <summary>
    /// Calendar year and month for viewing are stored as separate strings with no range check, so a
    /// month of "13" is accepted here.
    /// </summary>
    public string ViewCalYear
    {
      get { return sViewCalYear; }
      set { sViewCalYear = value; }
    }
    public string ViewCalMonth
    {
      get { return sViewCalMonth; }
      set { sViewCalMonth = value; }
    }
    /// <summary>
    /// ViewDtl, ViewDtlCol and ViewDtlTip are sibling settings for the same detail view, but each
    /// keeps its own value without cross-validation.
    /// </summary>
    public string ViewDtl
    {
      get { return sViewDtl; }
      set { sViewDtl = value; }
    }
    public string ViewDtlCol
    {
      get { return sViewDtlCol; }
      set { sViewDtlCol = value; }
    }
    public string ViewDtlTip
    {
      get { return sViewDtlTip; }
      set { sViewDtlTip = value; }
    }
    public string ViewForm
    {
      get { return sViewForm; }
      set { sViewForm = value; }
    }
    public string ViewFormPos
    {
      get { return sViewFormPos; }
      set { sViewFormPos = value; }
    }

    public string ViewLvByDept
    {
      get { return sViewLvByDept; }
      set { sViewLvByDept = value; }
    }
    public string ViewLvByName
    {
      get { return sViewLvByName; }
      set { sViewLvByName = value; }
    }
    public string ViewLvFilter
    {
      get { return sViewLvFilter; }
      set { sViewLvFilter = value; }
    }
    public string ViewLvFrzCol
    {
      get { return sViewLvFrzCol; }
      set { sViewLvFrzCol = value; }
    }
    public string ViewLvLegend
    {
      get { return sViewLvLegend; }
      set { sViewLvLegend = value; }
    }
    public string ViewLvPaging
    {
      get { return sViewLvPaging; }
      set { sViewLvPaging = value; }
    }
    public string ViewPwd
    {
      get { return sViewPwd; }
      set { sViewPwd = value; }
    }

    /// <summary>
    /// The withdrawal settings for approval, level, reason and subject are independent strings;
    /// setting WithdrawLevel does not change whether WithdrawAppr is enabled.
    /// </summary>
    public string WithdrawAppr
    {
      get { return sWithdrawAppr; }
      set { sWithdrawAppr = value; }
    }
    public string WithdrawLevel
    {
      get { return sWithdrawLevel; }
      set { sWithdrawLevel = value; }
    }

    public string WithdrawReason
    {
      get { return sWithdrawReason; }
      set { sWithdrawReason = value; }
    }
    public string WithdrawSubj
    {
      get { return sWithdrawSubj; }
      set { sWithdrawSubj = value; }
    }
    /// <summary>
    /// ZeroDayInDtl and ZeroHrInDtl are separate switches for day-based and hour-based detail rows,
    /// so a caller handling both units must set each one.
    /// </summary>
    public string ZeroDayInDtl
    {
      get { return sZeroDayInDtl; }
      set { sZeroDayInDtl = value; }
    }
    public string ZeroHrInDtl
    {
      get { return sZeroHrInDtl; }
      set { sZeroHrInDtl = value; }
    }
    /// <summary>
    /// QuerySetup is a string and is unrelated to the QueryParameter object above; assigning one
    /// leaves the other as it was.
    /// </summary>
    public string QuerySetup
    {
      get { return sQuerySetup; }
      set { sQuerySetup = value; }
    }

    public string WilliamTest
    {
      get { return sWilliamTest; }
      set { sWilliamTest = value; }
    }
    /// <summary>
    /// Like every other property here, FixLinkage performs no side effects on get or set, so
    /// reading it repeatedly always yields the last assigned value.
    /// </summary>
    public string FixLinkage
    {
      get { return sFixLinkage; }
      set { sFixLinkage = value; }
    }
    #endregion
  }
}

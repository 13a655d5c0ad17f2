/*
 * Holds the state of an ELeaveToken in many protected string fields plus one report QueryParameter
 * object. Each string field starts as String.Empty or as a fixed literal. Field initializers run
 * before the constructor body, so InitializeELeaveToken gets the connection and employee number
 * with every field already at its default. SmtpAuthSyncToLoginToken runs only after that call
 * returns. Both calls take dbConn by ref, so a connection object the first call assigns is the one
 * the second call and the caller then hold. Defaults that look numeric, such as "0.5" or "8", are
 * stored as text and have to be parsed wherever they are read.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave
{
    #region ELeaveToken

    public partial class ELeaveToken
    {
        #region Private String Variables
        /// <summary>
        /// First of five fields whose default is an English word (Endorsed here; Finalized,
        /// Pending, Recommended and Verified further down). None of the fields is readonly, so each
        /// keeps its word only until a member of this class, or of a derived class, assigns a
        /// different string.
        /// </summary>
        protected string sAcceptText = "Endorsed";
        /// <summary>
        /// Access company code setting for leave team
        /// </summary>
        protected string sAccessCompany = String.Empty;
        /// <summary>
        /// Access view filter for list of supervisor
        /// </summary>
        protected string sAccessView = String.Empty;
        /// <summary>
        /// Acc/Stp copy supervisor hierarchy
        /// </summary>
        protected string sAccStpCopySup = String.Empty;
        /// <summary>
        /// sActionMailEmp and sActualBal have no summary. Like every String.Empty field here, each
        /// starts as a zero-length string that is not null. Calling Length, Trim or Equals on it
        /// therefore cannot throw NullReferenceException while it still holds that default.
        /// </summary>
        protected string sActionMailEmp = String.Empty;
        protected string sActualBal = String.Empty;
        /// <summary>
        /// Adjust Leave Code
        /// </summary>
        protected string sAdjustLvCode = String.Empty;
        /// <summary>
        /// Adjust leave email
        /// </summary>
        protected string sAdjustMail = String.Empty;
        /// <summary>
        /// Administrator Apply Behalf
        /// </summary>
        protected string sAdmAppBehalf = String.Empty;
        /// <summary>
        /// Additional admin email for staff portal admin
        /// </summary>
        protected string sAdmApprEMail = String.Empty;
        /// <summary>
        /// Admin email for staff portal admin
        /// </summary>
        protected string sAdmEMail = String.Empty;
        /// <summary>
        /// For an empty default, an equality test against any non-empty text returns false and
        /// String.IsNullOrEmpty returns true. Both checks agree on this starting state, and only
        /// differ once a member assigns null here.
        /// </summary>
        protected string sAdminMenu = String.Empty;
        /// <summary>
        /// Advance Edit Controller for Leave Management
        /// </summary>
        protected string sAdvanceEdit = String.Empty;
        /// <summary>
        /// Check Approval Hierarchy for Advance Leave Application
        /// </summary>
        protected string sAdvCheckAppr = String.Empty;
        /// <summary>
        /// Check Supervisor on leav for Advance Leave Application
        /// </summary>
        protected string sAdvCheckSupCncl = String.Empty;
        /// <summary>
        /// Declare Advance leave Entitlement Show A/L taken view
        /// </summary>
        protected string sAdvEntLv = String.Empty;
        /// <summary>
        /// Advance Leave Code Setup
        /// </summary>
        protected string sAdvLvCdSetup = String.Empty;
        /// <summary>
        /// Advance leave Map Field
        /// </summary>
        protected string sAdvMapField = "CATEGORY_CODE";
        /// <summary>
        /// Advance leave Map Value
        /// </summary>
        protected string sAdvMapValue = String.Empty;
        /// <summary>
        /// Advance Leave mapping view method.
        /// </summary>
        protected string sAdvViewLv = "1";
        /// <summary>
        /// From here on, most declarations carry no summary. Each one fixes only the field's type,
        /// which is always string, and its starting value. The literal defaults are the only values
        /// this partial class sets in its declarations.
        /// </summary>
        protected string sAjaxRefresh = String.Empty;
        protected string sAlertPendDay = String.Empty;
        /// <summary>
        /// The four sAlgnCol fields (AmPm, AppDate, ApprDate, Day) use the same suffixes as four of
        /// the sHidCol fields further down. All eight start empty.
        /// </summary>
        protected string sAlgnColAmpm = String.Empty;
        protected string sAlgnColAppDate = String.Empty;
        protected string sAlgnColApprDate = String.Empty;
        protected string sAlgnColDay = String.Empty;
        protected string sAliasSurname = String.Empty;
        protected string sAllIsCDO = String.Empty;
        protected string sAllIsEntry = String.Empty;
        protected string sAllIsSup = String.Empty;
        protected string sAmPHEve = String.Empty;
        protected string sAmPHEveLv = String.Empty;
        protected string sAmPmLess1 = String.Empty;
        protected string sAmText = String.Empty;
        protected string sANNUPriorBal = String.Empty;
        protected string sANNUPriorNPL = String.Empty;
        protected string sApBhlfCcSup1 = String.Empty;
        protected string sAplyMailFormat = String.Empty;
        /// <summary>
        /// Append carry forward with capping
        /// </summary>
        protected string sAppendCAnnu = String.Empty;
        /// <summary>
        /// Starts as "1" rather than empty. A test for "1" on this field is true on a fresh token,
        /// while the same test on the String.Empty fields around it is false.
        /// </summary>
        protected string sApplyDateEnt = "1";
        protected string sApplyLogMth = String.Empty;
        protected string sApplyLogYear = String.Empty;
        protected string sApplyLvMsg = String.Empty;
        protected string sApplySender = String.Empty;
        protected string sApplySubj = String.Empty;
        protected string sApprLieuPrior = String.Empty;
        protected string sApprLvDtl = String.Empty;
        protected string sApproveSender = String.Empty;
        protected string sAprRptNextSup = String.Empty;
        protected string sApprSubj = String.Empty;
        protected string sAttachInfo = String.Empty;
        protected string sAttachMand = String.Empty;
        protected string sAttachMandUsr = String.Empty;
        protected string sAttachPos = String.Empty;
        protected string sAttachSize = String.Empty;
        protected string sAttachURL = String.Empty;
        /// <summary>
        /// Holds a short phrase by default instead of an empty string, so it is non-empty from
        /// construction onward until reassigned.
        /// </summary>
        protected string sAttachURLDesc = "Click to view";
        protected string sAuditTrail = String.Empty;
        protected string sAuthoriseLv = String.Empty;
        protected string sAuthrEJob = String.Empty;
        protected string sAutoApprEmail = String.Empty;
        protected string sAutoApprName = String.Empty;
        protected string sBatchAlert = String.Empty;
        protected string sBfTakenLvCd = String.Empty;
        protected string sBirthDayLeave = String.Empty;
        protected string sBirthDayMsg = String.Empty;
        protected string sBlankLvCode = String.Empty;
        protected string sBlockIfNoSup = String.Empty;
        protected string sBlockLvEntField = String.Empty;
        protected string sBlockLvExc = String.Empty;
        protected string sBlockLvFilter = String.Empty;
        protected string sBlockLvInc = String.Empty;
        protected string sBlockLvMsg = String.Empty;
        protected string sBlockLvNonPH = String.Empty;
        /// <summary>
        /// The default is the one-character string "C", not a char. An equality check has to use
        /// the string "C"; comparing the field with the char 'C' does not test its text.
        /// </summary>
        protected string sBlockLvType = "C";
        protected string sBlockLvStatus = String.Empty;
        /// <summary>
        /// sCalDefMonth and sCalDefYear start empty. int.Parse on the empty default throws
        /// FormatException. int.TryParse returns false and sets its out value to 0. Code reading
        /// these fields before they are assigned gets one of those two outcomes, depending on which
        /// method it uses.
        /// </summary>
        protected string sCalDefMonth = String.Empty;
        protected string sCalDefYear = String.Empty;
        protected string sCalDivStyle = String.Empty;
        protected string sCalExcel = String.Empty;
        protected string sCalExcLvCd = String.Empty;
        protected string sCalIndirect = String.Empty;
        protected string sCalPendColor = String.Empty;
        protected string sCalShowDDLDep = String.Empty;
        protected string sCalShowDDLEmp = String.Empty;
        protected string sCalShowDDLSec = String.Empty;
        protected string sCalShowLegend = String.Empty;
        protected string sCalShowName = String.Empty;
        protected string sCalShowOff = String.Empty;
        protected string sCalShowReason = String.Empty;
        /// <summary>
        /// Defaults to "1", unlike the neighbouring sCalShow fields, which all start empty.
        /// </summary>
        protected string sCalShowRef = "1";
        protected string sCalShowTime = String.Empty;
        protected string sCalStandIn = String.Empty;
        protected string sCalYearLv = String.Empty;
        protected string sCalAllDefault = String.Empty;
        protected string sCancel1stLvl = String.Empty;
        protected string sCancelApprSubj = String.Empty;
        protected string sCancelLvDtl = String.Empty;
        protected string sCancelPreAppr = String.Empty;
        protected string sCancelReason = String.Empty;
        protected string sCancelSubj = String.Empty;
        protected string sCancelUpdSup = String.Empty;
        protected string sCatMapDesc = String.Empty;
        protected string sCatMapField = String.Empty;
        protected string sCcAppFrom = String.Empty;
        protected string sCCApprsAppr = String.Empty;
        protected string sCcAppTo = String.Empty;
        protected string sCcApyEmail = String.Empty;
        protected string sCcCnclLv = String.Empty;
        protected string sCcLastAppr = String.Empty;
        protected string sCcNote = String.Empty;
        protected string sCcSupIsOnLv = String.Empty;
        protected string sCcSupOnAppr = String.Empty;
        protected string sCDOByCode = String.Empty;
        protected string sCDOfficer = String.Empty;
        protected string sCDOfficerText = String.Empty;
        protected string sCDONone = String.Empty;
        protected string sCDOWrtSup1 = String.Empty;
        protected string sCertAppr = String.Empty;
        protected string sCgiEmpNo = String.Empty;
        protected string sChckCancelLv = String.Empty;
        protected string sChckDeclLvAdd = String.Empty;
        protected string sChckLvCdAppc = String.Empty;
        /// <summary>
        /// The default is a fixed word rather than a number. Any string comparison against it must
        /// match this exact spelling and case, because ordinary string equality is ordinal and
        /// case-sensitive.
        /// </summary>
        protected string sChildAgeMeth = "Annivesary";
        protected string sChildLvCdSet = String.Empty;
        /// <summary>
        /// Defaults to an upper-case, underscore-separated name, the same form as sEntpGrp1Field
        /// ("COMPANY_CODE") and sLastApprField ("JOBLEVEL"). It holds text only and is not checked
        /// against anything when it is declared.
        /// </summary>
        protected string sChildKeyField = "IC_PASSPORT_NUM";
        protected string sChildMaxDayLv = String.Empty;
        protected string sChildMaxNo = String.Empty;
        protected string sChildMaxNoP = String.Empty;
        /// <summary>
        /// Defaults to "7", while sChildYear2 just below starts empty. int.Parse("7") yields 7, but
        /// int.Parse on sChildYear2's default throws FormatException.
        /// </summary>
        protected string sChildYear = "7";
        protected string sChildYear2 = String.Empty;
        protected string sChk21Days = String.Empty;
        protected string sChkCDOAvail = String.Empty;
        protected string sChkCDOOnLv = String.Empty;
        protected string sChkCDOOnLvExc = String.Empty;
        protected string sChkComp = String.Empty;
        protected string sChkEmptyEnt = String.Empty;
        protected string sChkFEMate = String.Empty;
        protected string sChkFloat = String.Empty;
        protected string sChkGrpLv = String.Empty;
        protected string sChkGrpMsg = String.Empty;
        protected string sChkLvBySup = String.Empty;
        protected string sChkMarriage = String.Empty;
        protected string sChkMarriage2 = String.Empty;
        protected string sChkMaxDay = String.Empty;
        protected string sChkMChild = String.Empty;
        protected string sChkMPate = String.Empty;
        protected string sChkNextEnt = String.Empty;
        protected string sChkPreEnt = String.Empty;
        protected string sChkSick = String.Empty;
        protected string sChkYtdBal = String.Empty;
        protected string sClearLvMeth = String.Empty;
        protected string sClearNPLEnt = String.Empty;
        protected string sClearOILEnt = String.Empty;
        protected string sCLType = String.Empty;
        protected string sCLTypeLvCd = String.Empty;
        /// <summary>
        /// Defaults to the upper-case word "LEAVE"; sCLType and sCLTypeLvCd above it start empty.
        /// </summary>
        protected string sCLTypePGrp = "LEAVE";
        protected string sCOCalDept = String.Empty;
        protected string sCodeColHide = String.Empty;
        protected string sCodeFactor = String.Empty;
        protected string sCOGrouping = String.Empty;
        protected string sColAuthText = String.Empty;
        protected string sColRemarksText = String.Empty;
        /// <summary>
        /// sColSup1Text to sColSup5Text form a series numbered 1 to 5. The same numbering appears
        /// in sLBL1stSupText–sLBL5thSupText, sHidColSup1–5 and sSup1Mandatory–sSup5Mandatory.
        /// sHidDDLSup runs only from 2 to 5.
        /// </summary>
        protected string sColSup1Text = String.Empty;
        protected string sColSup2Text = String.Empty;
        protected string sColSup3Text = String.Empty;
        protected string sColSup4Text = String.Empty;
        protected string sColSup5Text = String.Empty;
        /// <summary>
        /// Two-letter upper-case default "RE"; most fields next to it start empty.
        /// </summary>
        protected string sCompCategory = "RE";
        protected string sComplexPwd = String.Empty;
        protected string sCompLv = String.Empty;
        protected string sConfirmRule = String.Empty;
        protected string sConsEntMth = String.Empty;
        protected string sCrossComCc = String.Empty;
        protected string sCrossComCDO = String.Empty;
        protected string sCrossComSup = String.Empty;
        protected string sCrossComView = String.Empty;
        protected string sCrossYYAlert = String.Empty;
        protected string sCrossYYAlertLv = String.Empty;
        protected string sCrystalRpt = String.Empty;
        protected string sCutOffCnclLv = String.Empty;
        protected string sCycleSetting = String.Empty;
        protected string sDDLCDOByName = String.Empty;
        protected string sDDLEmpInfo = String.Empty;
        /// <summary>
        /// The sDDLHr defaults are "0.5", "8" and "1", with sDDLHrList empty. "0.5" uses a period,
        /// so decimal.Parse under a culture whose decimal separator is a comma will not read it as
        /// one half; CultureInfo.InvariantCulture reads it as 0.5. Parsed that way, "1" and "8"
        /// give 1 and 8, and stepping from 1 to 8 by 0.5 gives fifteen values.
        /// </summary>
        protected string sDDLHrInc = "0.5";
        protected string sDDLHrList = String.Empty;
        protected string sDDLHrMax = "8";
        protected string sDDLHrMin = "1";
        /// <summary>
        /// The default is fifteen '1' characters, so indexes 0 through 14 exist in it. Reading
        /// position 15 or beyond of the default throws IndexOutOfRangeException.
        /// </summary>
        protected string sDDLProEntLst = "111111111111111";
        protected string sDDLSupByName = String.Empty;
        protected string sDecYtd = String.Empty;
        protected string sDecYtdMail = String.Empty;
        protected string sDefChkCcEmp = String.Empty;
        protected string sDefineQuery = String.Empty;
        protected string sDefDdlVal = String.Empty;
        protected string sDefLvCode = String.Empty;
        protected string sDefSupStr = String.Empty;
        protected string sDefSupInbox = String.Empty;
        protected string sDiffYearMsg = String.Empty;
        protected string sDirectAppr = String.Empty;
        protected string sDisableEmail = String.Empty;
        /// <summary>
        /// One of several fields that default to "1" while the fields next to them default to
        /// String.Empty.
        /// </summary>
        protected string sDisablePromote = "1";
        protected string sDtlCancel = String.Empty;
        protected string sEasyApprSetup = String.Empty;
        protected string sEcalDefFilter = String.Empty;
        protected string sECalDeptField = String.Empty;
        protected string sEcalFilter = String.Empty;
        protected string sECalShowAll = String.Empty;
        protected string sEditByAdm = String.Empty;
        protected string sEditBySa = String.Empty;
        protected string sEditDtl = String.Empty;
        protected string sEditDtlPay = String.Empty;
        protected string sEditDtlSup = String.Empty;
        protected string sEditMain = String.Empty;
        protected string sEditMainSup = String.Empty;
        protected string sEdtDetLess1 = String.Empty;
        protected string sEJobSync = String.Empty;
        protected string sEmailErrMsg = String.Empty;
        protected string sEmailErrType = String.Empty;
        /// <summary>
        /// sEmailRetry starts as "0" and sEmailRetrySec as "1". int.Parse gives 0 and 1, and both
        /// parse without error, unlike the empty-string fields.
        /// </summary>
        protected string sEmailRetry = "0";
        protected string sEmailRetrySec = "1";
        protected string sEMateIncPH = String.Empty;
        /// <summary>
        /// Defaults to "1"; sEMateIncPH just above it and the sEMate2 fields below it start empty.
        /// </summary>
        protected string sEMatePhBlock = "1";
        protected string sEMate2DOBChk = String.Empty;
        protected string sEMate2DOBMth = String.Empty;
        protected string sEMate2MinMth = String.Empty;
        protected string sEMate2WthinMth = String.Empty;
        protected string sEMateDOBMth = String.Empty;
        protected string sEMateMinMth = String.Empty;
        protected string sEMateMthd = String.Empty;
        protected string sEMateWthinMth = String.Empty;
        protected string sEmpCatAttdRpt = String.Empty;
        protected string sEmpData = String.Empty;
        protected string sEmpDataView = String.Empty;
        protected string sEmpDataViewValue = String.Empty;
        /// <summary>
        /// Seven numbered fields, sEmpDataQuery1 through sEmpDataQuery7, all starting empty, next
        /// to sEmpData, sEmpDataView and sEmpDataViewValue, which also start empty.
        /// </summary>
        protected string sEmpDataQuery1 = String.Empty;
        protected string sEmpDataQuery2 = String.Empty;
        protected string sEmpDataQuery3 = String.Empty;
        protected string sEmpDataQuery4 = String.Empty;
        protected string sEmpDataQuery5 = String.Empty;
        protected string sEmpDataQuery6 = String.Empty;
        protected string sEmpDataQuery7 = String.Empty;
        protected string sEmpResetPwd = String.Empty;
        protected string sEmpSearch = String.Empty;
        protected string sEmpSupCal = String.Empty;
        protected string sEntInfoAnnu = String.Empty;
        /// <summary>
        /// Two triples of Desc, Field and Key, for groups 1 and 2. Both start filled: a readable
        /// description, an upper-case or mixed-case field name, and a three-letter key. The same
        /// Desc/Field/Key shape appears later for sLvGrpApp, sLvGrpApp2, sRptChkLvCat,
        /// sRptChkLvDept, sRptDept and sRptSec, but those triples start empty.
        /// </summary>
        protected string sEntpGrp1Desc = "Company Code";
        protected string sEntpGrp1Field = "COMPANY_CODE";
        protected string sEntpGrp1Key = "COM";
        protected string sEntpGrp2Desc = "Leave Scheme";
        protected string sEntpGrp2Field = "Leave_Scheme";
        protected string sEntpGrp2Key = "LSC";
        protected string sEntRptDateRg = String.Empty;
        protected string sEntryChkAppr = String.Empty;
        protected string sEntryDivDdl = String.Empty;
        protected string sEntryText = String.Empty;
        protected string sExcDayBalMsg = String.Empty;
        protected string sExcEntToNpl = String.Empty;
        protected string sExcEntQuest = String.Empty;
        protected string sExcelRpt = String.Empty;
        protected string sExcHrBalMsg = String.Empty;
        protected string sExcludeEmail = String.Empty;
        protected string sExportCcSetup = String.Empty;
        protected string sFeedbackForm = String.Empty;
        /// <summary>
        /// Second of the English-word defaults; it holds the word "Finalized" until reassigned.
        /// </summary>
        protected string sFinalText = "Finalized";
        protected string sForbidMsg1 = String.Empty;
        protected string sForbidMsg2 = String.Empty;
        protected string sGetCheckedSup = String.Empty;
        protected string sGroupCode = String.Empty;
        protected string sGrpAdvLv = String.Empty;
        /// <summary>
        /// Three-character default "111". Indexes 0 to 2 exist in it, and a fourth character does
        /// not.
        /// </summary>
        protected string sGrpAppSetup = "111";
        protected string sGrpAppUpdtEmp = String.Empty;
        protected string sGSMDevName = String.Empty;
        protected string sGSMDevSpeed = String.Empty;
        protected string sHidAmPm = String.Empty;
        protected string sHidApprover = String.Empty;
        protected string sHidCalCount = String.Empty;
        protected string sHidCalPopUp = String.Empty;
        protected string sHidCalYear = String.Empty;
        protected string sHidCancel = String.Empty;
        protected string sHidCboChild = String.Empty;
        protected string sHidCcReason = String.Empty;
        protected string sHidChangePwd = String.Empty;
        protected string sHidColAmPm = String.Empty;
        protected string sHidColAppDate = String.Empty;
        protected string sHidColApprDate = String.Empty;
        protected string sHidColAttch = String.Empty;
        protected string sHidColChkLv = String.Empty;
        protected string sHidColDay = String.Empty;
        protected string sHidColEndDate = String.Empty;
        protected string sHidColRef = String.Empty;
        protected string sHidColRemark = String.Empty;
        protected string sHidColRemark2 = String.Empty;
        protected string sHidColSel = String.Empty;
        protected string sHidColStrDate = String.Empty;
        /// <summary>
        /// Among the five sHidColSup fields, only sHidColSup4 and sHidColSup5 start as "1";
        /// sHidColSup1 to sHidColSup3 start empty.
        /// </summary>
        protected string sHidColSup1 = String.Empty;
        protected string sHidColSup2 = String.Empty;
        protected string sHidColSup3 = String.Empty;
        protected string sHidColSup4 = "1";
        protected string sHidColSup5 = "1";
        protected string sHidCrossCom = String.Empty;
        /// <summary>
        /// The sHidDDLSup fields follow the same split as sHidColSup: 2 and 3 start empty, and 4
        /// and 5 start as "1". There is no sHidDDLSup1 field.
        /// </summary>
        protected string sHidDDLSup2 = String.Empty;
        protected string sHidDDLSup3 = String.Empty;
        protected string sHidDDLSup4 = "1";
        protected string sHidDDLSup5 = "1";
        protected string sHidDtlGrid = String.Empty;
        protected string sHidECalLv = String.Empty;
        protected string sHidEditDtl = String.Empty;
        protected string sHidEditDtlSup = String.Empty;
        protected string sHidEditMain = String.Empty;
        protected string sHidEditMainSup = String.Empty;
        protected string sHidEmailErr = String.Empty;
        protected string sHidEmpCal = String.Empty;
        protected string sHidEmpCc = String.Empty;
        protected string sHidEmpNo = String.Empty;
        protected string sHidEmpNoCCEmp = String.Empty;
        protected string sHidColCCEmp = String.Empty;
        protected string sHidResignCCEmp = String.Empty;
        protected string sCCEmpDefVal = String.Empty;
        protected string sHidEndDate = String.Empty;
        protected string sHidEntryApp = String.Empty;
        protected string sHidEntryRpt = String.Empty;
        protected string sHidGlobalSet = String.Empty;
        protected string sHidHour = String.Empty;
        protected string sHidLvMailBal = String.Empty;
        protected string sHidLvMailCom = String.Empty;
        protected string sHidLvMailEnt = String.Empty;
        protected string sHidOilInRpt = String.Empty;
        protected string sHidReference = String.Empty;
        protected string sHidRemarks = String.Empty;
        protected string sHidReport = String.Empty;
        protected string sHidResetPwd = String.Empty;
        protected string sHidStandInSup = String.Empty;
        protected string sHidStinMsg = String.Empty;
        protected string sHidSubGrid = String.Empty;
        protected string sHidSupCal = String.Empty;
        protected string sHidSupReport = String.Empty;
        protected string sHidSupViewLv = String.Empty;
        protected string sHidTermCc = String.Empty;
        protected string sHidUnsendMsg = String.Empty;
        protected string sHidWthdrw = String.Empty;
        /// <summary>
        /// Text default "46". int.Parse turns it into 46, and it has to be parsed before any
        /// numeric comparison.
        /// </summary>
        protected string sHospLimit = "46";
        protected string sHospLv = String.Empty;
        protected string sHospSick = String.Empty;
        protected string sHrCclBckendLv = String.Empty;
        protected string sHrDayConflict = String.Empty;
        protected string sHREmail = String.Empty;
        protected string sHREmpNo = String.Empty;
        protected string sHREmpNoStin = String.Empty;
        protected string sHrMailCcSup1 = String.Empty;
        protected string sIsDMY = String.Empty;
        protected string sIsCertSup = String.Empty;
        protected string sKeepDetails = String.Empty;
        /// <summary>
        /// Field/value pair: sLastApprField starts as "JOBLEVEL" and sLastApprValue starts empty.
        /// sAdvMapField and sAdvMapValue near the top have the same split, filled name and empty
        /// value. sNoChkConfirmField and sNoChkConfirmValue both start empty.
        /// </summary>
        protected string sLastApprField = "JOBLEVEL";
        protected string sLastApprValue = String.Empty;
        protected string sLBL1stSupText = String.Empty;
        protected string sLBL2ndSupText = String.Empty;
        protected string sLBL3rdSupText = String.Empty;
        protected string sLBL4thSupText = String.Empty;
        protected string sLBL5thSupText = String.Empty;
        protected string sLBLAuthText = String.Empty;
        protected string sLblDeptText = String.Empty;
        protected string sLblEntInfo = String.Empty;
        protected string sLblLvPolicy = String.Empty;
        protected string sLblLvTakeRpt = String.Empty;
        protected string sLblLvViewHead = String.Empty;
        protected string sLblReasonText = String.Empty;
        protected string sLBLRefNoText = String.Empty;
        protected string sLeaveLog = String.Empty;
        protected string sLeaveMethod = String.Empty;
        protected string sLimitHalfDay = String.Empty;
        protected string sLimitHalfDayCd = String.Empty;
        protected string sLimitHalfDayMsg = String.Empty;
        protected string sLinkERoster = String.Empty;
        protected string sLinkPGrpSft = String.Empty;
        protected string sLvAppr = String.Empty;
        protected string sLvCodeAppr = String.Empty;
        protected string sLvCarryFw = String.Empty;
        protected string sLvCodeCc = String.Empty;
        protected string sLvCodeFilter = String.Empty;
        protected string sLvGrpAppAll = String.Empty;
        protected string sLvGrpApp = String.Empty;
        protected string sLvGrpApp2 = String.Empty;
        protected string sLvGrpApp2All = String.Empty;
        protected string sLvGrpApp2Desc = String.Empty;
        protected string sLvGrpApp2Field = String.Empty;
        protected string sLvGrpApp2Key = String.Empty;
        /// <summary>
        /// The sLvGrpApp Desc, Field and Key fields have the same shape as the sEntpGrp triples,
        /// but all three start empty here. The second set, sLvGrpApp2Desc/Field/Key, also starts
        /// empty.
        /// </summary>
        protected string sLvGrpAppDesc = String.Empty;
        protected string sLvGrpAppField = String.Empty;
        protected string sLvGrpAppKey = String.Empty;
        protected string sLvGrpAppQuery = String.Empty;
        protected string sLvGrpAppQuery2 = String.Empty;
        protected string sLvGrpSup = String.Empty;
        protected string sLvRmd = String.Empty;
        protected string sLvRmdMsg = String.Empty;
        protected string sLvShowCode = String.Empty;
        protected string sLvShowEmpNo = String.Empty;
        /// <summary>
        /// Starts as "EMP_NAME". The default is that text, whatever the field's name suggests.
        /// </summary>
        protected string sLvSortEmpNo = "EMP_NAME";
        protected string sMailALink = String.Empty;
        protected string sMailALinkText = String.Empty;
        protected string sMailALink2 = String.Empty;
        protected string sMailALinkText2 = String.Empty;
        protected string sMailApprMth = String.Empty;
        protected string sMailApprId = String.Empty;
        protected string sMailAppr = String.Empty;
        protected string sMailApprRsn = String.Empty;
        protected string sMailAttachment = String.Empty;
        protected string sMailBalText1 = String.Empty;
        protected string sMailBalText2 = String.Empty;
        protected string sMailBLink = String.Empty;
        protected string sMailByAdm = String.Empty;
        protected string sMailByName = String.Empty;
        protected string sMailDtl = String.Empty;
        /// <summary>
        /// sMailFontSize and sMailTblSize both start as "12". Each parses to 12, and each is stored
        /// separately, so changing one leaves the other as it was.
        /// </summary>
        protected string sMailFontSize = "12";
        protected string sMailMessage = String.Empty;
        protected string sMailOnLvCncl = String.Empty;
        protected string sMailQLink = String.Empty;
        protected string sMailQLink2 = String.Empty;
        protected string sMailRjct = String.Empty;
        protected string sMailRjctId = String.Empty;
        protected string sMailRjctMth = String.Empty;
        protected string sMailRjctRsn = String.Empty;
        protected string sMailTblSize = "12";
        protected string sMailTemplate = String.Empty;
        protected string sMailYBalText1 = String.Empty;
        protected string sMailYBalText2 = String.Empty;
        protected string sMateLvCd = String.Empty;
        protected string sMateMaxNo = String.Empty;
        protected string sMaxHrPerDay = String.Empty;
        protected string sMinSickSupDoc = String.Empty;
        protected string sMigrate = String.Empty;
        protected string sModifyUpdSup = String.Empty;
        protected string sMyCal = String.Empty;
        protected string sNegEntt = String.Empty;
        protected string sNewCalendar = String.Empty;
        protected string sNewReport = String.Empty;
        protected string sNoAdvLeave = String.Empty;
        protected string sNoCcPrompt = String.Empty;
        protected string sNoCcPromptSQL = String.Empty;
        protected string sNoChildMsg = String.Empty;
        /// <summary>
        /// Defaults to "1", while the sNoChk fields after it start empty.
        /// </summary>
        protected string sNoChkChildAge = "1";
        protected string sNoChkCompRel = String.Empty;
        protected string sNoChkConfirmField = String.Empty;
        protected string sNoChkConfirmValue = String.Empty;
        protected string sNoChkPastYY = String.Empty;
        protected string sNoDecimal = String.Empty;
        protected string sNoneSender = String.Empty;
        protected string sNonStandIn = String.Empty;
        protected string sNoSelfStin = String.Empty;
        protected string sNoSelfProcess = String.Empty;
        protected string sNoStandinSup = String.Empty;
        protected string sNoStinAmPm = String.Empty;
        protected string sNotSelectSelf = String.Empty;
        protected string sNPLPrompt = String.Empty;
        protected string sNSatIsFull = String.Empty;
        protected string sOffDayStr = String.Empty;
        protected string sOILAdvCheck = String.Empty;
        protected string sOILEffective = String.Empty;
        protected string sOILExpireMsg = String.Empty;
        protected string sOILLvCode = String.Empty;
        protected string sOILMaxBF = String.Empty;
        protected string sOILPrompt = String.Empty;
        protected string sOILStartYear = String.Empty;
        protected string sOneAppPerDay = String.Empty;
        protected string sOneLvlCal = String.Empty;
        protected string sOneLvlStatus = String.Empty;
        protected string sPateWthinDays = String.Empty;
        protected string sPayGrpAppLv = String.Empty;
        protected string sPendingText = "Pending";
        protected string sPeriodEnt = String.Empty;
        protected string sPeriodEntScheme = String.Empty;
        protected string sPeriodInText = String.Empty;
        protected string sPeriodMaxEnt = String.Empty;
        protected string sPeriodMaxEntMsg = String.Empty;
        protected string sPeriodMethod = String.Empty;
        protected string sPmText = String.Empty;
        protected string sPolicyPreview = String.Empty;
        protected string sPHFullHalf = String.Empty;
        protected string sPHIncBlank = String.Empty;
        protected string sPHInclude = String.Empty;
        protected string sPhIncludeMth = String.Empty;
        protected string sPHWorkDayStr = String.Empty;
        protected string sPolicyCGISav = String.Empty;
        protected string sPopupAppr = String.Empty;
        protected string sPopupBtnText = String.Empty;
        protected string sPopupHeader = String.Empty;
        protected string sPr2ndGen = String.Empty;
        protected string sProbSickHosp = String.Empty;
        protected string sProcessByText = String.Empty;
        protected string sPromoteMeth = String.Empty;
        protected string sPwdChangeDay = String.Empty;
        /// <summary>
        /// Text default "8"; int.Parse gives 8. It is the last field declared before paramQuery.
        /// </summary>
        protected string sPwdLength = "8";

        /// <summary>
        /// Report parameter collection
        /// </summary>
        protected eLeave.Report.QueryParameter paramQuery = new eLeave.Report.QueryParameter();
        /// <summary>
        /// The string fields continue after paramQuery. Unlike them, paramQuery is initialised with
        /// new for each ELeaveToken, so two tokens never hold the same QueryParameter instance from
        /// construction.
        /// </summary>
        protected string sRealBackDay = String.Empty;
        protected string sReasonPos = String.Empty;
        /// <summary>
        /// Fourth English-word default ("Recommended"). sRejectReason two lines down defaults to
        /// "1" instead.
        /// </summary>
        protected string sRecommendText = "Recommended";
        protected string sReferenceMsg = String.Empty;
        protected string sReject1By1 = String.Empty;
        protected string sRejectReason = "1";
        protected string sRemarkOption = String.Empty;
        protected string sRemarkOptLvCd = String.Empty;
        protected string sRemarkOptMth = String.Empty;
        protected string sReplaceURL1 = String.Empty;
        protected string sReplaceURL2 = String.Empty;
        protected string sReplyToEntry = String.Empty;
        protected string sRODayExpire = String.Empty;
        protected string sROLvCode = String.Empty;
        protected string sRptAdjustDate = String.Empty;
        protected string sRptAttn2Txt = String.Empty;
        protected string sRptCcCode = String.Empty;
        protected string sRptChkLv = String.Empty;
        /// <summary>
        /// sRptChkLvCat, with its Desc, Field and Key, and the sRptChkLvDept set below it follow
        /// the same four-field pattern, and all start empty. sRptDept and sRptSec further down
        /// repeat it.
        /// </summary>
        protected string sRptChkLvCat = String.Empty;
        protected string sRptChkLvCatDesc = String.Empty;
        protected string sRptChkLvCatField = String.Empty;
        protected string sRptChkLvCatKey = String.Empty;
        protected string sRptChkLvDept = String.Empty;
        protected string sRptChkLvDeptDesc = String.Empty;
        protected string sRptChkLvDeptField = String.Empty;
        protected string sRptChkLvDeptKey = String.Empty;
        protected string sRptChkLvQry = String.Empty;
        protected string sRptChkLvRole = String.Empty;
        protected string sRptClearEnt = String.Empty;
        protected string sRptDept = String.Empty;
        protected string sRptDeptDesc = String.Empty;
        protected string sRptDeptField = String.Empty;
        protected string sRptDeptKey = String.Empty;
        protected string sRptEmpView = String.Empty;
        protected string sRptEntryView = String.Empty;
        protected string sRptExempted = String.Empty;
        protected string sRptExcluded = String.Empty;
        /// <summary>
        /// sRptFilter1 and sRptFilter2 each have Key and Des companions, ordered Key then Des
        /// rather than the Desc, Field, Key order of the other groups. All six start empty.
        /// </summary>
        protected string sRptFilter1 = String.Empty;
        protected string sRptFilter1Key = String.Empty;
        protected string sRptFilter1Des = String.Empty;
        protected string sRptFilter2 = String.Empty;
        protected string sRptFilter2Key = String.Empty;
        protected string sRptFilter2Des = String.Empty;
        protected string sRptFormat = String.Empty;
        protected string sRptHrView = String.Empty;
        protected string sRptJuryDuty = String.Empty;
        protected string sRptLadyCode = String.Empty;
        protected string sRptLvCdDesc = String.Empty;
        protected string sRptSaView = String.Empty;
        protected string sRptSec = String.Empty;
        protected string sRptSecDesc = String.Empty;
        protected string sRptSecField = String.Empty;
        protected string sRptSecKey = String.Empty;
        protected string sRptSkipVal = String.Empty;
        protected string sRptStinSubOrd = String.Empty;
        protected string sRptSupListBtn = String.Empty;
        protected string sRptToClear = String.Empty;
        protected string sRptView = String.Empty;
        protected string sRptWebOutput = String.Empty;
        protected string sRptWebOutputAccess = String.Empty;
        protected string sSaAutoAppr = String.Empty;
        protected string sSaAppBehalf = String.Empty;
        protected string sSaResetPwd = String.Empty;
        protected string sSectAppLvCat = String.Empty;
        protected string sSectAppLvFld = String.Empty;
        protected string sSelectShift = String.Empty;
        protected string sSelectTime = String.Empty;
        protected string sSelectTimeAmPm = String.Empty;
        protected string sSelfDefSup = String.Empty;
        protected string sSelfDefSupByCode = String.Empty;
        protected string sSelfEntry = String.Empty;
        protected string sSelfSaveSup = String.Empty;
        protected string sSendSMS = String.Empty;
        protected string sSentByEntry = String.Empty;
        protected string sSepApprCcMail = String.Empty;
        protected string sSetEntpLvl = String.Empty;
        protected string sSetEmpCCDept = String.Empty;
        protected string sSftMapDay = String.Empty;
        protected string sSftMapField = String.Empty;
        protected string sSftMapMethod = String.Empty;
        protected string sSftWorkerCal = String.Empty;
        protected string sSftWorkerCode = String.Empty;
        protected string sShowBalAnnu = String.Empty;
        protected string sShowDeptAppr = String.Empty;
        protected string sShowDeptName = String.Empty;
        protected string sShowEmpInfo = String.Empty;
        protected string sShowHrAmPm = String.Empty;
        protected string sShowLvInfo = String.Empty;
        protected string sShowOccuMail = String.Empty;
        protected string sShowOilMailBal = String.Empty;
        protected string sShowRealAppr = String.Empty;
        protected string sShowRelation = String.Empty;
        protected string sShowRptHr = String.Empty;
        protected string sShowSecMail = String.Empty;
        protected string sShowSupCc = String.Empty;
        protected string sShowUrgent = String.Empty;
        protected string sSickHiredDate = String.Empty;
        protected string sSickLv = String.Empty;
        protected string sSMSMethod = String.Empty;
        protected string sSMSReply = String.Empty;
        /// <summary>
        /// The sSMTP fields all start empty, and they are already at these defaults when the
        /// constructor's second call, SmtpAuthSyncToLoginToken, runs.
        /// </summary>
        protected string sSMTPAuth = String.Empty;
        protected string sSMTPAuthID = String.Empty;
        protected string sSMTPAuthName = String.Empty;
        protected string sSMTPAuthPwd = String.Empty;
        protected string sSMTPPort = String.Empty;
        protected string sSMTPSSL = String.Empty;
        protected string sSMTPType = String.Empty;
        protected string sStdChkChild = String.Empty;
        protected string sStdRptEmp = String.Empty;
        protected string sStdRptEntry = String.Empty;
        protected string sStdRptHr = String.Empty;
        protected string sStdRptSa = String.Empty;
        protected string sStdRptSup = String.Empty;
        protected string sStinBy = String.Empty;
        protected string sStinLvlCal = String.Empty;
        protected string sStinNote = String.Empty;
        protected string sStoreEmail = String.Empty;
        protected string sStoreLvTrxBak = String.Empty;
        protected string sSup1Mandatory = String.Empty;
        protected string sSup2Mandatory = String.Empty;
        protected string sSup2Prompt = String.Empty;
        protected string sSup3Mandatory = String.Empty;
        protected string sSup4Mandatory = String.Empty;
        protected string sSup5Mandatory = String.Empty;
        protected string sSupAdjust = String.Empty;
        protected string sSupAppBehalf = String.Empty;
        protected string sSupLevel = String.Empty;
        protected string sSupModAppr = String.Empty;
        protected string sSuppDoc = String.Empty;
        protected string sSupSwitchOn = String.Empty;
        protected string sSupViewLvAcc = String.Empty;
        protected string sSwapEmpCal = String.Empty;
        protected string sSepMailCc = String.Empty;
        protected string sTermBlock = String.Empty;
        protected string sTerminateLvSet = String.Empty;
        protected string sTp8Setup = String.Empty;
        protected string sTp8New = String.Empty;
        /// <summary>
        /// Text default "3", which parses to 3. The other sTravel fields start empty.
        /// </summary>
        protected string sTravelCount = "3";
        protected string sTravelForm = String.Empty;
        protected string sTravelLvCode = String.Empty;
        protected string sTravelPos = String.Empty;
        protected string sTravelSubSql = String.Empty;
        protected string sUndelAutoLv = String.Empty;
        protected string sUnionEmpCal = String.Empty;
        protected string sUnionSupCal = String.Empty;
        /// <summary>
        /// Defaults to "2". Like the "1" defaults, a parsed value compares as a number, and the raw
        /// string compares as text.
        /// </summary>
        protected string sUseEffAnnu = "2";
        protected string sUserACQuery = String.Empty;
        protected string sUserAdmAccess = String.Empty;
        protected string sUserAdmQuery = String.Empty;
        protected string sUserAdmRight = String.Empty;
        protected string sUserAdmSetup = String.Empty;
        protected string sUserAdmView = String.Empty;
        /// <summary>
        /// Last English-word default ("Verified"), completing the set with Endorsed, Finalized,
        /// Pending and Recommended.
        /// </summary>
        protected string sVerifyText = "Verified";
        protected string sViewApprLv = String.Empty;
        protected string sViewApprLvQuery = String.Empty;
        protected string sViewAttach = String.Empty;
        protected string sViewCalYear = String.Empty;
        protected string sViewCalMonth = String.Empty;
        protected string sViewDtl = String.Empty;
        protected string sViewDtlCol = String.Empty;
        protected string sViewDtlTip = String.Empty;
        protected string sViewForm = String.Empty;
        protected string sViewFormPos = String.Empty;
        protected string sViewLvByDept = String.Empty;
        protected string sViewLvByName = String.Empty;
        protected string sViewLvFilter = String.Empty;
        /// <summary>
        /// Text default "4"; int.Parse gives 4.
        /// </summary>
        protected string sViewLvFrzCol = "4";
        protected string sViewLvLegend = String.Empty;
        protected string sViewLvPaging = String.Empty;
        protected string sViewPwd = String.Empty;
        protected string sWithdrawAppr = String.Empty;
        protected string sWithdrawLevel = String.Empty;
        protected string sWithdrawReason = String.Empty;
        protected string sWithdrawSubj = String.Empty;
        protected string sZeroDayInDtl = String.Empty;
        protected string sZeroHrInDtl = String.Empty;
        protected string sQuerySetup = String.Empty;
        protected string sWilliamTest = String.Empty;
        protected string sFixLinkage = String.Empty;
        #endregion

        /// <summary>
        /// Takes the connection by ref, so a new DbConnect that either helper assigns to dbConn
        /// replaces the caller's variable. sEmpNo is a plain string parameter and is forwarded only
        /// to the first helper.
        /// </summary>
        public ELeaveToken(ref DbConnect dbConn, string sEmpNo)
        {
            // Runs first, after all field initializers, so it sees every default above and can
            // overwrite any of them. It is the only step here that receives the employee number.
            InitializeELeaveToken(ref dbConn, sEmpNo);
            // Runs second, using the same dbConn reference that InitializeELeaveToken left, and
            // sees every field as the first call left it. Reversing the two calls would make it
            // run against untouched defaults.
            SmtpAuthSyncToLoginToken(ref dbConn);
        }

    }
    #endregion
}

/*
 * Holds a long list of named settings on ELeaveToken as plain text, each one a read-write string
 * property over a backing field that has the same name with an s prefix. Callers store a value
 * through the setter and read it back through the getter. No property reads or changes another
 * property, so the order of set calls does not matter and the last write to a property wins. The
 * accessors do no validation, conversion or defaulting, so a getter called before any set returns
 * whatever the field was initialised to.
 */
namespace Lorrerex.eSolution.eLeave
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Lorrerex.DataUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.Controls;
    using Lorrerex.WebUtil;

    public partial class ELeaveToken
    {
        /// <summary>
        /// The getter returns exactly the string last stored, including null or an empty string.
        /// The setter does not trim, so a value of " Accept " keeps its surrounding spaces.
        /// </summary>
        public string AcceptText
        {
            get { return sAcceptText; }
            set { sAcceptText = value; }
        }

        /// <summary>
        /// AccessCompany and AccessView share a prefix, but no code ties them together. Assigning
        /// one leaves the other at its earlier value.
        /// </summary>
        public string AccessCompany
        {
            get { return sAccessCompany; }
            set { sAccessCompany = value; }
        }

        public string AccessView
        {
            get { return sAccessView; }
            set { sAccessView = value; }
        }

        public string AccStpCopySup
        {
            get { return sAccStpCopySup; }
            set { sAccStpCopySup = value; }
        }

        public string ActionMailEmp
        {
            get { return sActionMailEmp; }
            set { sActionMailEmp = value; }
        }

        /// <summary>
        /// The balance is kept as text, not as a number. The property does no parsing, so "2.5" and
        /// "abc" are both stored and returned unchanged.
        /// </summary>
        public string ActualBal
        {
            get { return sActualBal; }
            set { sActualBal = value; }
        }

        /// <summary>
        /// AdjustLvCode and AdjustMail are separate strings with separate backing fields. Changing
        /// the code does not alter the mail value.
        /// </summary>
        public string AdjustLvCode
        {
            get { return sAdjustLvCode; }
            set { sAdjustLvCode = value; }
        }

        public string AdjustMail
        {
            get { return sAdjustMail; }
            set { sAdjustMail = value; }
        }

        /// <summary>
        /// AdmAppBehalf, AdmApprEMail and AdmEMail are three independent values. Writing AdmEMail
        /// and then reading AdmApprEMail returns AdmApprEMail's own earlier value, not the one just
        /// written.
        /// </summary>
        public string AdmAppBehalf
        {
            get { return sAdmAppBehalf; }
            set { sAdmAppBehalf = value; }
        }

        public string AdmApprEMail
        {
            get { return sAdmApprEMail; }
            set { sAdmApprEMail = value; }
        }

        public string AdmEMail
        {
            get { return sAdmEMail; }
            set { sAdmEMail = value; }
        }

        public string AdminMenu
        {
            get { return sAdminMenu; }
            set { sAdminMenu = value; }
        }

        /// <summary>
        /// AdvanceEdit and the Adv-prefixed properties below it are each a stand-alone pair of
        /// accessors. Nothing checks their values against one another.
        /// </summary>
        public string AdvanceEdit
        {
            get { return sAdvanceEdit; }
            set { sAdvanceEdit = value; }
        }

        public string AdvCheckAppr
        {
            get { return sAdvCheckAppr; }
            set { sAdvCheckAppr = value; }
        }

        public string AdvCheckSupCncl
        {
            get { return sAdvCheckSupCncl; }
            set { sAdvCheckSupCncl = value; }
        }

        public string AdvEntLv
        {
            get { return sAdvEntLv; }
            set { sAdvEntLv = value; }
        }

        public string AdvLvCdSetup
        {
            get { return sAdvLvCdSetup; }
            set { sAdvLvCdSetup = value; }
        }

        /// <summary>
        /// AdvMapField and AdvMapValue are stored apart, so nothing keeps them consistent. Setting
        /// a field name with no matching value is accepted.
        /// </summary>
        public string AdvMapField
        {
            get { return sAdvMapField; }
            set { sAdvMapField = value; }
        }

        public string AdvMapValue
        {
            get { return sAdvMapValue; }
            set { sAdvMapValue = value; }
        }

        public string AdvViewLv
        {
            get { return sAdvViewLv; }
            set { sAdvViewLv = value; }
        }

        public string AjaxRefresh
        {
            get { return sAjaxRefresh; }
            set { sAjaxRefresh = value; }
        }

        /// <summary>
        /// A day count held as a string with no range check. "0", "-3" and "" are all stored as
        /// given.
        /// </summary>
        public string AlertPendDay
        {
            get { return sAlertPendDay; }
            set { sAlertPendDay = value; }
        }

        /// <summary>
        /// The four AlgnCol properties (Ampm, AppDate, ApprDate, Day) each hold their own value.
        /// Setting one alignment leaves the other three unchanged.
        /// </summary>
        public string AlgnColAmpm
        {
            get { return sAlgnColAmpm; }
            set { sAlgnColAmpm = value; }
        }

        public string AlgnColAppDate
        {
            get { return sAlgnColAppDate; }
            set { sAlgnColAppDate = value; }
        }

        public string AlgnColApprDate
        {
            get { return sAlgnColApprDate; }
            set { sAlgnColApprDate = value; }
        }

        public string AlgnColDay
        {
            get { return sAlgnColDay; }
            set { sAlgnColDay = value; }
        }

        public string AliasSurname
        {
            get { return sAliasSurname; }
            set { sAliasSurname = value; }
        }

        /// <summary>
        /// AllIsCDO, AllIsEntry and AllIsSup are independent. All three may be set to the same
        /// string, or each to a different one, and no combination is rejected.
        /// </summary>
        public string AllIsCDO
        {
            get { return sAllIsCDO; }
            set { sAllIsCDO = value; }
        }
        public string AllIsEntry
        {
            get { return sAllIsEntry; }
            set { sAllIsEntry = value; }
        }
        public string AllIsSup
        {
            get { return sAllIsSup; }
            set { sAllIsSup = value; }
        }
        /// <summary>
        /// AmPHEve and AmPHEveLv differ only by the Lv suffix, but each reads and writes its own
        /// field.
        /// </summary>
        public string AmPHEve
        {
            get { return sAmPHEve; }
            set { sAmPHEve = value; }
        }
        public string AmPHEveLv
        {
            get { return sAmPHEveLv; }
            set { sAmPHEveLv = value; }
        }
        /// <summary>
        /// Any text is accepted here. The getter does not interpret the value, so callers that need
        /// a flag must compare the string themselves.
        /// </summary>
        public string AmPmLess1
        {
            get { return sAmPmLess1; }
            set { sAmPmLess1 = value; }
        }
        public string AmText
        {
            get { return sAmText; }
            set { sAmText = value; }
        }
        /// <summary>
        /// ANNUPriorBal and ANNUPriorNPL keep the upper-case ANNU prefix. C# member names are
        /// case-sensitive, so references must use that exact spelling.
        /// </summary>
        public string ANNUPriorBal
        {
            get { return sANNUPriorBal; }
            set { sANNUPriorBal = value; }
        }
        public string ANNUPriorNPL
        {
            get { return sANNUPriorNPL; }
            set { sANNUPriorNPL = value; }
        }

        public string ApBhlfCcSup1
        {
            get { return sApBhlfCcSup1; }
            set { sApBhlfCcSup1 = value; }
        }

        public string AplyMailFormat
        {
            get { return sAplyMailFormat; }
            set { sAplyMailFormat = value; }
        }

        /// <summary>
        /// AppendCAnnu passes values straight through. A null assigned here comes back as null from
        /// the getter.
        /// </summary>
        public string AppendCAnnu
        {
            get { return sAppendCAnnu; }
            set { sAppendCAnnu = value; }
        }

        public string ApplyDateEnt
        {
            get { return sApplyDateEnt; }
            set { sApplyDateEnt = value; }
        }

        /// <summary>
        /// The month and year for ApplyLogMth and ApplyLogYear are kept apart with no cross-check.
        /// Setting ApplyLogMth to "13" stores "13" and leaves ApplyLogYear untouched.
        /// </summary>
        public string ApplyLogMth
        {
            get { return sApplyLogMth; }
            set { sApplyLogMth = value; }
        }

        public string ApplyLogYear
        {
            get { return sApplyLogYear; }
            set { sApplyLogYear = value; }
        }

        /// <summary>
        /// ApplyLvMsg, ApplySender and ApplySubj are three unrelated slots. Changing the subject
        /// does not touch the sender or the message.
        /// </summary>
        public string ApplyLvMsg
        {
            get { return sApplyLvMsg; }
            set { sApplyLvMsg = value; }
        }

        public string ApplySender
        {
            get { return sApplySender; }
            set { sApplySender = value; }
        }

        public string ApplySubj
        {
            get { return sApplySubj; }
            set { sApplySubj = value; }
        }

        public string ApprLieuPrior
        {
            get { return sApprLieuPrior; }
            set { sApprLieuPrior = value; }
        }

        public string ApprLvDtl
        {
            get { return sApprLvDtl; }
            set { sApprLvDtl = value; }
        }

        /// <summary>
        /// ApproveSender and ApprSubj are set on their own and have no link to ApplySender or
        /// ApplySubj above.
        /// </summary>
        public string ApproveSender
        {
            get { return sApproveSender; }
            set { sApproveSender = value; }
        }

        public string AprRptNextSup
        {
            get { return sAprRptNextSup; }
            set { sAprRptNextSup = value; }
        }

        public string ApprSubj
        {
            get { return sApprSubj; }
            set { sApprSubj = value; }
        }

        /// <summary>
        /// AttachInfo through AttachURLDesc form a group of independent strings. AttachSize is text
        /// as well, so a size such as "500" is held as characters and no numeric limit applies
        /// here.
        /// </summary>
        public string AttachInfo
        {
            get { return sAttachInfo; }
            set { sAttachInfo = value; }
        }

        public string AttachMand
        {
            get { return sAttachMand; }
            set { sAttachMand = value; }
        }

        /// <summary>
        /// AttachMand and AttachMandUsr have separate fields. Setting one never copies its value
        /// into the other.
        /// </summary>
        public string AttachMandUsr
        {
            get { return sAttachMandUsr; }
            set { sAttachMandUsr = value; }
        }

        public string AttachPos
        {
            get { return sAttachPos; }
            set { sAttachPos = value; }
        }

        public string AttachSize
        {
            get { return sAttachSize; }
            set { sAttachSize = value; }
        }

        /// <summary>
        /// AttachURL and AttachURLDesc are not kept in step. A description can be stored with an
        /// empty URL, and the reverse is also accepted.
        /// </summary>
        public string AttachURL
        {
            get { return sAttachURL; }
            set { sAttachURL = value; }
        }
        public string AttachURLDesc
        {
            get { return sAttachURLDesc; }
            set { sAttachURLDesc = value; }
        }
        public string AuditTrail
        {
            get { return sAuditTrail; }
            set { sAuditTrail = value; }
        }
        public string AuthoriseLv
        {
            get { return sAuthoriseLv; }
            set { sAuthoriseLv = value; }
        }
        public string AuthrEJob
        {
            get { return sAuthrEJob; }
            set { sAuthrEJob = value; }
        }
        /// <summary>
        /// AutoApprEmail and AutoApprName are two separate values. The property does not check that
        /// the email string has any particular form.
        /// </summary>
        public string AutoApprEmail
        {
            get { return sAutoApprEmail; }
            set { sAutoApprEmail = value; }
        }

        public string AutoApprName
        {
            get { return sAutoApprName; }
            set { sAutoApprName = value; }
        }

        public string BatchAlert
        {
            get { return sBatchAlert; }
            set { sBatchAlert = value; }
        }

        public string BfTakenLvCd
        {
            get { return sBfTakenLvCd; }
            set { sBfTakenLvCd = value; }
        }

        /// <summary>
        /// BirthDayLeave and BirthDayMsg each hold their own string. Clearing one to "" leaves the
        /// other as it was.
        /// </summary>
        public string BirthDayLeave
        {
            get { return sBirthDayLeave; }
            set { sBirthDayLeave = value; }
        }

        public string BirthDayMsg
        {
            get { return sBirthDayMsg; }
            set { sBirthDayMsg = value; }
        }

        /// <summary>
        /// BlankLvCode has no relation in code to DefLvCode further down. Both can hold the same
        /// text.
        /// </summary>
        public string BlankLvCode
        {
            get { return sBlankLvCode; }
            set { sBlankLvCode = value; }
        }

        /// <summary>
        /// The Block-prefixed properties from here to BlockLvStatus are independent. BlockLvInc and
        /// BlockLvExc can both be set, even to overlapping content, and nothing here rejects that.
        /// </summary>
        public string BlockIfNoSup
        {
            get { return sBlockIfNoSup; }
            set { sBlockIfNoSup = value; }
        }
        public string BlockLvEntField
        {
            get { return sBlockLvEntField; }
            set { sBlockLvEntField = value; }
        }

        public string BlockLvExc
        {
            get { return sBlockLvExc; }
            set { sBlockLvExc = value; }
        }

        public string BlockLvFilter
        {
            get { return sBlockLvFilter; }
            set { sBlockLvFilter = value; }
        }

        public string BlockLvInc
        {
            get { return sBlockLvInc; }
            set { sBlockLvInc = value; }
        }

        public string BlockLvMsg
        {
            get { return sBlockLvMsg; }
            set { sBlockLvMsg = value; }
        }
        public string BlockLvNonPH
        {
            get { return sBlockLvNonPH; }
            set { sBlockLvNonPH = value; }
        }
        public string BlockLvType
        {
            get { return sBlockLvType; }
            set { sBlockLvType = value; }
        }

        public string BlockLvStatus
        {
            get { return sBlockLvStatus; }
            set { sBlockLvStatus = value; }
        }

        /// <summary>
        /// CalDefMonth and CalDefYear are strings stored without range checks. A month of "0" or a
        /// year of "abcd" is kept exactly as assigned.
        /// </summary>
        public string CalDefMonth
        {
            get { return sCalDefMonth; }
            set { sCalDefMonth = value; }
        }

        public string CalDefYear
        {
            get { return sCalDefYear; }
            set { sCalDefYear = value; }
        }

        public string CalDivStyle
        {
            get { return sCalDivStyle; }
            set { sCalDivStyle = value; }
        }

        public string CalExcel
        {
            get { return sCalExcel; }
            set { sCalExcel = value; }
        }

        public string CalExcLvCd
        {
            get { return sCalExcLvCd; }
            set { sCalExcLvCd = value; }
        }

        public string CalIndirect
        {
            get { return sCalIndirect; }
            set { sCalIndirect = value; }
        }

        /// <summary>
        /// The colour value is stored verbatim. No format is enforced, so any string, including an
        /// empty one, is returned as given.
        /// </summary>
        public string CalPendColor
        {
            get { return sCalPendColor; }
            set { sCalPendColor = value; }
        }

        /// <summary>
        /// The CalShow properties (DDLDep, DDLEmp, DDLSec, Legend, Name, Off, Reason, Ref, Time)
        /// are each a stand-alone value. Setting one display option has no effect on the others.
        /// </summary>
        public string CalShowDDLDep
        {
            get { return sCalShowDDLDep; }
            set { sCalShowDDLDep = value; }
        }

        public string CalShowDDLEmp
        {
            get { return sCalShowDDLEmp; }
            set { sCalShowDDLEmp = value; }
        }

        public string CalShowDDLSec
        {
            get { return sCalShowDDLSec; }
            set { sCalShowDDLSec = value; }
        }

        public string CalShowLegend
        {
            get { return sCalShowLegend; }
            set { sCalShowLegend = value; }
        }

        public string CalShowName
        {
            get { return sCalShowName; }
            set { sCalShowName = value; }
        }

        public string CalShowOff
        {
            get { return sCalShowOff; }
            set { sCalShowOff = value; }
        }

        public string CalShowReason
        {
            get { return sCalShowReason; }
            set { sCalShowReason = value; }
        }

        public string CalShowRef
        {
            get { return sCalShowRef; }
            set { sCalShowRef = value; }
        }

        public string CalShowTime
        {
            get { return sCalShowTime; }
            set { sCalShowTime = value; }
        }

        /// <summary>
        /// CalStandIn, CalYearLv and CalAllDefault keep their own fields like the other Cal
        /// properties. Setting CalAllDefault does not reset any CalShow value.
        /// </summary>
        public string CalStandIn
        {
            get { return sCalStandIn; }
            set { sCalStandIn = value; }
        }

        public string CalYearLv
        {
            get { return sCalYearLv; }
            set { sCalYearLv = value; }
        }

        public string CalAllDefault
        {
            get { return sCalAllDefault; }
            set { sCalAllDefault = value; }
        }

        /// <summary>
        /// The Cancel-prefixed properties are separate slots. CancelApprSubj and CancelSubj in
        /// particular are distinct, so each subject must be assigned on its own.
        /// </summary>
        public string Cancel1stLvl
        {
            get { return sCancel1stLvl; }
            set { sCancel1stLvl = value; }
        }

        public string CancelApprSubj
        {
            get { return sCancelApprSubj; }
            set { sCancelApprSubj = value; }
        }

        public string CancelLvDtl
        {
            get { return sCancelLvDtl; }
            set { sCancelLvDtl = value; }
        }

        public string CancelPreAppr
        {
            get { return sCancelPreAppr; }
            set { sCancelPreAppr = value; }
        }

        public string CancelReason
        {
            get { return sCancelReason; }
            set { sCancelReason = value; }
        }

        public string CancelSubj
        {
            get { return sCancelSubj; }
            set { sCancelSubj = value; }
        }

        public string CancelUpdSup
        {
            get { return sCancelUpdSup; }
            set { sCancelUpdSup = value; }
        }

        /// <summary>
        /// CatMapDesc and CatMapField pair by name only. No code keeps a description matched to a
        /// field.
        /// </summary>
        public string CatMapDesc
        {
            get { return sCatMapDesc; }
            set { sCatMapDesc = value; }
        }

        public string CatMapField
        {
            get { return sCatMapField; }
            set { sCatMapField = value; }
        }

        /// <summary>
        /// The Cc-prefixed values, from CcAppFrom through CcSupOnAppr, hold independent settings.
        /// CcAppFrom and CcAppTo are stored apart, so assigning one end does not fill the other.
        /// </summary>
        public string CcAppFrom
        {
            get { return sCcAppFrom; }
            set { sCcAppFrom = value; }
        }

        public string CCApprsAppr
        {
            get { return sCCApprsAppr; }
            set { sCCApprsAppr = value; }
        }

        public string CcAppTo
        {
            get { return sCcAppTo; }
            set { sCcAppTo = value; }
        }

        public string CcApyEmail
        {
            get { return sCcApyEmail; }
            set { sCcApyEmail = value; }
        }

        public string CcCnclLv
        {
            get { return sCcCnclLv; }
            set { sCcCnclLv = value; }
        }

        public string CcLastAppr
        {
            get { return sCcLastAppr; }
            set { sCcLastAppr = value; }
        }

        public string CcNote
        {
            get { return sCcNote; }
            set { sCcNote = value; }
        }

        public string CcSupIsOnLv
        {
            get { return sCcSupIsOnLv; }
            set { sCcSupIsOnLv = value; }
        }

        public string CcSupOnAppr
        {
            get { return sCcSupOnAppr; }
            set { sCcSupOnAppr = value; }
        }

        /// <summary>
        /// The CDO-prefixed properties and CDOfficer, CDOfficerText, CDONone and CDOWrtSup1 each
        /// wrap a single field. A getter never derives its result from the others.
        /// </summary>
        public string CDOByCode
        {
            get { return sCDOByCode; }
            set { sCDOByCode = value; }
        }

        public string CDOfficer
        {
            get { return sCDOfficer; }
            set { sCDOfficer = value; }
        }

        public string CDOfficerText
        {
            get { return sCDOfficerText; }
            set { sCDOfficerText = value; }
        }

        public string CDONone
        {
            get { return sCDONone; }
            set { sCDONone = value; }
        }

        public string CDOWrtSup1
        {
            get { return sCDOWrtSup1; }
            set { sCDOWrtSup1 = value; }
        }

        /// <summary>
        /// CertAppr and CgiEmpNo are plain pass-throughs. CgiEmpNo keeps any leading zeros because
        /// it is never converted to a number.
        /// </summary>
        public string CertAppr
        {
            get { return sCertAppr; }
            set { sCertAppr = value; }
        }

        public string CgiEmpNo
        {
            get { return sCgiEmpNo; }
            set { sCgiEmpNo = value; }
        }

        /// <summary>
        /// ChckCancelLv, ChckDeclLvAdd and ChckLvCdAppc use the Chck spelling, while the later
        /// group uses Chk. Callers must match each name exactly.
        /// </summary>
        public string ChckCancelLv
        {
            get { return sChckCancelLv; }
            set { sChckCancelLv = value; }
        }

        public string ChckDeclLvAdd
        {
            get { return sChckDeclLvAdd; }
            set { sChckDeclLvAdd = value; }
        }

        public string ChckLvCdAppc
        {
            get { return sChckLvCdAppc; }
            set { sChckLvCdAppc = value; }
        }

        /// <summary>
        /// The Child-prefixed values (AgeMeth, LvCdSet, KeyField, MaxDayLv, MaxNo, MaxNoP, Year,
        /// Year2) are unrelated in code. ChildMaxNo and ChildMaxNoP do not constrain each other,
        /// and neither do ChildYear and ChildYear2.
        /// </summary>
        public string ChildAgeMeth
        {
            get { return sChildAgeMeth; }
            set { sChildAgeMeth = value; }
        }

        public string ChildLvCdSet
        {
            get { return sChildLvCdSet; }
            set { sChildLvCdSet = value; }
        }

        public string ChildKeyField
        {
            get { return sChildKeyField; }
            set { sChildKeyField = value; }
        }

        public string ChildMaxDayLv
        {
            get { return sChildMaxDayLv; }
            set { sChildMaxDayLv = value; }
        }

        public string ChildMaxNo
        {
            get { return sChildMaxNo; }
            set { sChildMaxNo = value; }
        }

        public string ChildMaxNoP
        {
            get { return sChildMaxNoP; }
            set { sChildMaxNoP = value; }
        }

        public string ChildYear
        {
            get { return sChildYear; }
            set { sChildYear = value; }
        }

        public string ChildYear2
        {
            get { return sChildYear2; }
            set { sChildYear2 = value; }
        }

        /// <summary>
        /// Despite the number in its name, Chk21Days stores any string. Nothing in the accessor
        /// ties it to a count of 21.
        /// </summary>
        public string Chk21Days
        {
            get { return sChk21Days; }
            set { sChk21Days = value; }
        }

        /// <summary>
        /// ChkCDOAvail, ChkCDOOnLv and ChkCDOOnLvExc are three separate values. Setting the Exc
        /// variant does not change ChkCDOOnLv.
        /// </summary>
        public string ChkCDOAvail
        {
            get { return sChkCDOAvail; }
            set { sChkCDOAvail = value; }
        }

        public string ChkCDOOnLv
        {
            get { return sChkCDOOnLv; }
            set { sChkCDOOnLv = value; }
        }

        public string ChkCDOOnLvExc
        {
            get { return sChkCDOOnLvExc; }
            set { sChkCDOOnLvExc = value; }
        }

        public string ChkComp
        {
            get { return sChkComp; }
            set { sChkComp = value; }
        }

        public string ChkEmptyEnt
        {
            get { return sChkEmptyEnt; }
            set { sChkEmptyEnt = value; }
        }

        public string ChkFEMate
        {
            get { return sChkFEMate; }
            set { sChkFEMate = value; }
        }

        public string ChkFloat
        {
            get { return sChkFloat; }
            set { sChkFloat = value; }
        }

        public string ChkGrpLv
        {
            get { return sChkGrpLv; }
            set { sChkGrpLv = value; }
        }

        public string ChkGrpMsg
        {
            get { return sChkGrpMsg; }
            set { sChkGrpMsg = value; }
        }

        public string ChkLvBySup
        {
            get { return sChkLvBySup; }
            set { sChkLvBySup = value; }
        }

        public string ChkMarriage
        {
            get { return sChkMarriage; }
            set { sChkMarriage = value; }
        }

        /// <summary>
        /// ChkMarriage2 is a separate property from ChkMarriage. Reading one never returns the
        /// other's value.
        /// </summary>
        public string ChkMarriage2
        {
            get { return sChkMarriage2; }
            set { sChkMarriage2 = value; }
        }

        /// <summary>
        /// ChkMaxDay is text like every other setting here. A value such as "30" is not parsed or
        /// bounded by the property.
        /// </summary>
        public string ChkMaxDay
        {
            get { return sChkMaxDay; }
            set { sChkMaxDay = value; }
        }

        public string ChkMChild
        {
            get { return sChkMChild; }
            set { sChkMChild = value; }
        }

        public string ChkMPate
        {
            get { return sChkMPate; }
            set { sChkMPate = value; }
        }

        public string ChkNextEnt
        {
            get { return sChkNextEnt; }
            set { sChkNextEnt = value; }
        }

        public string ChkPreEnt
        {
            get { return sChkPreEnt; }
            set { sChkPreEnt = value; }
        }

        public string ChkSick
        {
            get { return sChkSick; }
            set { sChkSick = value; }
        }

        public string ChkYtdBal
        {
            get { return sChkYtdBal; }
            set { sChkYtdBal = value; }
        }

        /// <summary>
        /// ClearLvMeth, ClearNPLEnt and ClearOILEnt each store their own string. Assigning a method
        /// does not alter either entitlement value.
        /// </summary>
        public string ClearLvMeth
        {
            get { return sClearLvMeth; }
            set { sClearLvMeth = value; }
        }

        public string ClearNPLEnt
        {
            get { return sClearNPLEnt; }
            set { sClearNPLEnt = value; }
        }

        public string ClearOILEnt
        {
            get { return sClearOILEnt; }
            set { sClearOILEnt = value; }
        }

        /// <summary>
        /// CLType, CLTypeLvCd and CLTypePGrp share a prefix only. Changing CLType leaves the two
        /// qualified values as they were.
        /// </summary>
        public string CLType
        {
            get { return sCLType; }
            set { sCLType = value; }
        }

        public string CLTypeLvCd
        {
            get { return sCLTypeLvCd; }
            set { sCLTypeLvCd = value; }
        }

        public string CLTypePGrp
        {
            get { return sCLTypePGrp; }
            set { sCLTypePGrp = value; }
        }

        public string COCalDept
        {
            get { return sCOCalDept; }
            set { sCOCalDept = value; }
        }

        public string CodeColHide
        {
            get { return sCodeColHide; }
            set { sCodeColHide = value; }
        }

        /// <summary>
        /// CodeFactor is held as a string. A factor such as "1.5" stays as those three characters
        /// until a caller converts it.
        /// </summary>
        public string CodeFactor
        {
            get { return sCodeFactor; }
            set { sCodeFactor = value; }
        }

        public string COGrouping
        {
            get { return sCOGrouping; }
            set { sCOGrouping = value; }
        }

        public string ColAuthText
        {
            get { return sColAuthText; }
            set { sColAuthText = value; }
        }

        public string ColRemarksText
        {
            get { return sColRemarksText; }
            set { sColRemarksText = value; }
        }

        /// <summary>
        /// ColSup1Text to ColSup5Text are five independent column texts. Setting ColSup3Text, for
        /// example, leaves the other four unchanged, and any of them may be null.
        /// </summary>
        public string ColSup1Text
        {
            get { return sColSup1Text; }
            set { sColSup1Text = value; }
        }

        public string ColSup2Text
        {
            get { return sColSup2Text; }
            set { sColSup2Text = value; }
        }

        public string ColSup3Text
        {
            get { return sColSup3Text; }
            set { sColSup3Text = value; }
        }

        public string ColSup4Text
        {
            get { return sColSup4Text; }
            set { sColSup4Text = value; }
        }

        public string ColSup5Text
        {
            get { return sColSup5Text; }
            set { sColSup5Text = value; }
        }

        public string CompCategory
        {
            get { return sCompCategory; }
            set { sCompCategory = value; }
        }

        /// <summary>
        /// ComplexPwd passes its value straight through, with no length or content check in the
        /// accessor.
        /// </summary>
        public string ComplexPwd
        {
            get { return sComplexPwd; }
            set { sComplexPwd = value; }
        }

        public string CompLv
        {
            get { return sCompLv; }
            set { sCompLv = value; }
        }

        public string ConfirmRule
        {
            get { return sConfirmRule; }
            set { sConfirmRule = value; }
        }

        public string ConsEntMth
        {
            get { return sConsEntMth; }
            set { sConsEntMth = value; }
        }

        /// <summary>
        /// CrossComCc, CrossComCDO, CrossComSup and CrossComView are set one by one. No property
        /// updates the others when it changes.
        /// </summary>
        public string CrossComCc
        {
            get { return sCrossComCc; }
            set { sCrossComCc = value; }
        }

        public string CrossComCDO
        {
            get { return sCrossComCDO; }
            set { sCrossComCDO = value; }
        }

        public string CrossComSup
        {
            get { return sCrossComSup; }
            set { sCrossComSup = value; }
        }

        public string CrossComView
        {
            get { return sCrossComView; }
            set { sCrossComView = value; }
        }

        /// <summary>
        /// CrossYYAlert and CrossYYAlertLv each keep their own value. The Lv variant is not derived
        /// from the base property.
        /// </summary>
        public string CrossYYAlert
        {
            get { return sCrossYYAlert; }
            set { sCrossYYAlert = value; }
        }

        public string CrossYYAlertLv
        {
            get { return sCrossYYAlertLv; }
            set { sCrossYYAlertLv = value; }
        }

        public string CrystalRpt
        {
            get { return sCrystalRpt; }
            set { sCrystalRpt = value; }
        }

        public string CutOffCnclLv
        {
            get { return sCutOffCnclLv; }
            set { sCutOffCnclLv = value; }
        }

        /// <summary>
        /// CycleSetting accepts any text, including "". An empty value is returned as "" and is not
        /// replaced by a default.
        /// </summary>
        public string CycleSetting
        {
            get { return sCycleSetting; }
            set { sCycleSetting = value; }
        }

        public string DDLCDOByName
        {
            get { return sDDLCDOByName; }
            set { sDDLCDOByName = value; }
        }

        public string DDLEmpInfo
        {
            get { return sDDLEmpInfo; }
            set { sDDLEmpInfo = value; }
        }

        /// <summary>
        /// DDLHrInc, DDLHrList, DDLHrMax and DDLHrMin are unlinked strings. Nothing here enforces
        /// an order, so setting DDLHrMin to "10" and DDLHrMax to "5" is accepted as is.
        /// </summary>
        public string DDLHrInc
        {
            get { return sDDLHrInc; }
            set { sDDLHrInc = value; }
        }

        public string DDLHrList
        {
            get { return sDDLHrList; }
            set { sDDLHrList = value; }
        }

        public string DDLHrMax
        {
            get { return sDDLHrMax; }
            set { sDDLHrMax = value; }
        }

        public string DDLHrMin
        {
            get { return sDDLHrMin; }
            set { sDDLHrMin = value; }
        }

        public string DDLProEntLst
        {
            get { return sDDLProEntLst; }
            set { sDDLProEntLst = value; }
        }

        public string DDLSupByName
        {
            get { return sDDLSupByName; }
            set { sDDLSupByName = value; }
        }

        /// <summary>
        /// DecYtd and DecYtdMail are separate fields. Changing DecYtd does not update the mail
        /// value.
        /// </summary>
        public string DecYtd
        {
            get { return sDecYtd; }
            set { sDecYtd = value; }
        }

        public string DecYtdMail
        {
            get { return sDecYtdMail; }
            set { sDecYtdMail = value; }
        }

        public string DefChkCcEmp
        {
            get { return sDefChkCcEmp; }
            set { sDefChkCcEmp = value; }
        }

        /// <summary>
        /// DefineQuery holds its text exactly as assigned. The property neither inspects nor alters
        /// it.
        /// </summary>
        public string DefineQuery
        {
            get { return sDefineQuery; }
            set { sDefineQuery = value; }
        }

        /// <summary>
        /// DefDdlVal, DefLvCode, DefSupStr and DefSupInbox are independent defaults. Each getter
        /// returns only its own stored string.
        /// </summary>
        public string DefDdlVal
        {
            get { return sDefDdlVal; }
            set { sDefDdlVal = value; }
        }

        public string DefLvCode
        {
            get { return sDefLvCode; }
            set { sDefLvCode = value; }
        }

        public string DefSupStr
        {
            get { return sDefSupStr; }
            set { sDefSupStr = value; }
        }

        public string DefSupInbox
        {
            get { return sDefSupInbox; }
            set { sDefSupInbox = value; }
        }

        public string DiffYearMsg
        {
            get { return sDiffYearMsg; }
            set { sDiffYearMsg = value; }
        }

        /// <summary>
        /// DirectAppr, DisableEmail and DisablePromote take any text. The getters do not turn them
        /// into booleans, so callers compare the strings.
        /// </summary>
        public string DirectAppr
        {
            get { return sDirectAppr; }
            set { sDirectAppr = value; }
        }

        public string DisableEmail
        {
            get { return sDisableEmail; }
            set { sDisableEmail = value; }
        }

        public string DisablePromote
        {
            get { return sDisablePromote; }
            set { sDisablePromote = value; }
        }

        public string DtlCancel
        {
            get { return sDtlCancel; }
            set { sDtlCancel = value; }
        }


        /// <summary>
        /// EasyApprSetup stands alone. Nothing here reads or updates any other setting when it
        /// changes.
        /// </summary>
        public string EasyApprSetup
        {
            get { return sEasyApprSetup; }
            set { sEasyApprSetup = value; }
        }

        /// <summary>
        /// The Ecal and ECal spellings both appear in these names: EcalDefFilter and EcalFilter on
        /// one hand, ECalDeptField and ECalShowAll on the other. Because C# is case-sensitive, each
        /// reference must use the exact casing shown.
        /// </summary>
        public string EcalDefFilter
        {
            get { return sEcalDefFilter; }
            set { sEcalDefFilter = value; }
        }

        public string ECalDeptField
        {
            get { return sECalDeptField; }
            set { sECalDeptField = value; }
        }

        public string EcalFilter
        {
            get { return sEcalFilter; }
            set { sEcalFilter = value; }
        }

        public string ECalShowAll
        {
            get { return sECalShowAll; }
            set { sECalShowAll = value; }
        }

        /// <summary>
        /// EditByAdm and EditBySa are two separate values. Assigning one does not affect the other
        /// or the EditDtl and EditMain properties below.
        /// </summary>
        public string EditByAdm
        {
            get { return sEditByAdm; }
            set { sEditByAdm = value; }
        }

        public string EditBySa
        {
            get { return sEditBySa; }
            set { sEditBySa = value; }
        }

        /// <summary>
        /// EditDtl, EditDtlPay and EditDtlSup each wrap their own field, as do EditMain and
        /// EditMainSup. The Sup variants are not copied from the base properties.
        /// </summary>
        public string EditDtl
        {
            get { return sEditDtl; }
            set { sEditDtl = value; }
        }

        public string EditDtlPay
        {
            get { return sEditDtlPay; }
            set { sEditDtlPay = value; }
        }

        public string EditDtlSup
        {
            get { return sEditDtlSup; }
            set { sEditDtlSup = value; }
        }

        public string EditMain
        {
            get { return sEditMain; }
            set { sEditMain = value; }
        }

        public string EditMainSup
        {
            get { return sEditMainSup; }
            set { sEditMainSup = value; }
        }

        public string EdtDetLess1
        {
            get { return sEdtDetLess1; }
            set { sEdtDetLess1 = value; }
        }

        public string EJobSync
        {
            get { return sEJobSync; }
            set { sEJobSync = value; }
        }

        /// <summary>
        /// EmailErrMsg and EmailErrType are stored apart, so a message can be set without a type
        /// and the reverse is also accepted.
        /// </summary>
        public string EmailErrMsg
        {
            get { return sEmailErrMsg; }
            set { sEmailErrMsg = value; }
        }

        public string EmailErrType
        {
            get { return sEmailErrType; }
            set { sEmailErrType = value; }
        }

        /// <summary>
        /// EmailRetry and EmailRetrySec are both strings with no range check. A retry count of "-1"
        /// or a delay of "" is stored and returned unchanged.
        /// </summary>
        public string EmailRetry
        {
            get { return sEmailRetry; }
            set { sEmailRetry = value; }
        }

        public string EmailRetrySec
        {
            get { return sEmailRetrySec; }
            set { sEmailRetrySec = value; }
        }

        /// <summary>
        /// EMateIncPH and EMatePhBlock are separate settings. Neither getter looks at the other.
        /// </summary>
        public string EMateIncPH
        {
            get { return sEMateIncPH; }
            set { sEMateIncPH = value; }
        }

        public string EMatePhBlock
        {
            get { return sEMatePhBlock; }
            set { sEMatePhBlock = value; }
        }

        /// <summary>
        /// The EMate2 properties (DOBChk, DOBMth, MinMth, WthinMth) parallel the EMate ones that
        /// follow, but each has its own field. Setting EMate2DOBMth leaves EMateDOBMth unchanged.
        /// </summary>
        public string EMate2DOBChk
        {
            get { return sEMate2DOBChk; }
            set { sEMate2DOBChk = value; }
        }

        public string EMate2DOBMth
        {
            get { return sEMate2DOBMth; }
            set { sEMate2DOBMth = value; }
        }

        public string EMate2MinMth
        {
            get { return sEMate2MinMth; }
            set { sEMate2MinMth = value; }
        }

        public string EMate2WthinMth
        {
            get { return sEMate2WthinMth; }
            set { sEMate2WthinMth = value; }
        }

        public string EMateDOBMth
        {
            get { return sEMateDOBMth; }
            set { sEMateDOBMth = value; }
        }

        public string EMateMinMth
        {
            get { return sEMateMinMth; }
            set { sEMateMinMth = value; }
        }

        /// <summary>
        /// EMateMthd is one more independent string. Nothing in these accessors switches between
        /// the EMate and EMate2 values based on it.
        /// </summary>
        public string EMateMthd
        {
            get { return sEMateMthd; }
            set { sEMateMthd = value; }
        }

        public string EMateWthinMth
        {
            get { return sEMateWthinMth; }
            set { sEMateWthinMth = value; }
        }

        public string EmpCatAttdRpt
        {
            get { return sEmpCatAttdRpt; }
            set { sEmpCatAttdRpt = value; }
        }

        /// <summary>
        /// EmpData, EmpDataView and EmpDataViewValue are three distinct slots. Setting the view
        /// does not fill in its value.
        /// </summary>
        public string EmpData
        {
            get { return sEmpData; }
            set { sEmpData = value; }
        }

        public string EmpDataView
        {
            get { return sEmpDataView; }
            set { sEmpDataView = value; }
        }

        public string EmpDataViewValue
        {
            get { return sEmpDataViewValue; }
            set { sEmpDataViewValue = value; }
        }

        /// <summary>
        /// EmpDataQuery1 to EmpDataQuery7 are seven independent strings. Assigning EmpDataQuery4,
        /// say, leaves the other six untouched, and each keeps its text verbatim.
        /// </summary>
        public string EmpDataQuery1
        {
            get { return sEmpDataQuery1; }
            set { sEmpDataQuery1 = value; }
        }

        public string EmpDataQuery2
        {
            get { return sEmpDataQuery2; }
            set { sEmpDataQuery2 = value; }
        }

        public string EmpDataQuery3
        {
            get { return sEmpDataQuery3; }
            set { sEmpDataQuery3 = value; }
        }

        public string EmpDataQuery4
        {
            get { return sEmpDataQuery4; }
            set { sEmpDataQuery4 = value; }
        }

        public string EmpDataQuery5
        {
            get { return sEmpDataQuery5; }
            set { sEmpDataQuery5 = value; }
        }

        public string EmpDataQuery6
        {
            get { return sEmpDataQuery6; }
            set { sEmpDataQuery6 = value; }
        }

        public string EmpDataQuery7
        {
            get { return sEmpDataQuery7; }
            set { sEmpDataQuery7 = value; }
        }

        /// <summary>
        /// EmpResetPwd and EmpSearch end the list as plain pass-throughs. Whatever is assigned,
        /// null included, is returned as is.
        /// </summary>
        public string EmpResetPwd
        {
            get { return sEmpResetPwd; }
            set { sEmpResetPwd = value; }
        }

        public string EmpSearch
        {
            get { return sEmpSearch; }
            set { sEmpSearch = value; }
        }
    }
}

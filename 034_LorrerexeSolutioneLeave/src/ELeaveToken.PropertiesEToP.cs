/*
 * Exposes a long run of string values on ELeaveToken as read-write properties, each of which reads
 * or writes exactly one instance field named after the property with an s prefix. No accessor
 * reads or writes any field but its own, so the only shared state is the object's own fields, and
 * calls may come in any order. A get before any set returns whatever the field currently holds at
 * that moment. Nothing converts, trims, encodes or validates a value, so every rule about meaning,
 * format or pairing between settings lives in the code that reads them. The accessors take no
 * lock, so concurrent writers on one instance are not coordinated here.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security;
using System.Net.Mail;

using Lorrerex.Engine.Leave;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebSchedule;
using Infragistics.WebUI.Shared;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;


namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveToken
    {
        /// <summary>
        /// Every property in this part of ELeaveToken is a plain string pass-through. The setter
        /// stores the value as given, including null or empty, and the getter returns it unchanged,
        /// with no trimming, parsing or validation.
        /// </summary>
        public string EmpSupCal
        {
            // The getter hands back the field reference itself, so two reads with no write between
            // them return the same string instance.
            get { return sEmpSupCal; }
            set { sEmpSupCal = value; }
        }

        /// <summary>
        /// Assigning "  Y " and reading it back gives "  Y " with its spaces kept, so a reader
        /// comparing against "Y" has to trim first or the test fails.
        /// </summary>
        public string EntInfoAnnu
        {
            get { return sEntInfoAnnu; }
            set { sEntInfoAnnu = value; }
        }

        public string EntpGrp1Desc
        {
            get { return sEntpGrp1Desc; }
            set { sEntpGrp1Desc = value; }
        }

        /// <summary>
        /// EntpGrp1Desc, EntpGrp1Field and EntpGrp1Key are set independently. Nothing here keeps
        /// the three consistent, so a caller that changes one must set the others itself.
        /// </summary>
        public string EntpGrp1Field
        {
            get { return sEntpGrp1Field; }
            set { sEntpGrp1Field = value; }
        }

        /// <summary>
        /// C# string equality is ordinal and case-sensitive, so a key stored as "a" does not match
        /// a lookup for "A"; this property keeps whatever case the caller used.
        /// </summary>
        public string EntpGrp1Key
        {
            get { return sEntpGrp1Key; }
            set { sEntpGrp1Key = value; }
        }

        public string EntpGrp2Desc
        {
            get { return sEntpGrp2Desc; }
            set { sEntpGrp2Desc = value; }
        }

        /// <summary>
        /// The group 2 trio is independent of group 1. Setting one group never affects the other.
        /// </summary>
        public string EntpGrp2Field
        {
            get { return sEntpGrp2Field; }
            set { sEntpGrp2Field = value; }
        }

        public string EntpGrp2Key
        {
            get { return sEntpGrp2Key; }
            set { sEntpGrp2Key = value; }
        }

        /// <summary>
        /// Nothing here parses or formats this value; any conversion of the text, for example into
        /// dates, happens where it is read and under whatever culture that code uses.
        /// </summary>
        public string EntRptDateRg
        {
            get { return sEntRptDateRg; }
            set { sEntRptDateRg = value; }
        }

        /// <summary>
        /// Null is accepted by the setter and returned by the getter, so a reader that calls an
        /// instance method such as Trim on the result throws a NullReferenceException when nothing
        /// was set.
        /// </summary>
        public string EntryChkAppr
        {
            get { return sEntryChkAppr; }
            set { sEntryChkAppr = value; }
        }

        /// <summary>
        /// Setting "" and setting null both succeed but read back differently. String.IsNullOrEmpty
        /// treats them alike, while a plain == "" check matches only the empty string.
        /// </summary>
        public string EntryDivDdl
        {
            get { return sEntryDivDdl; }
            set { sEntryDivDdl = value; }
        }

        /// <summary>
        /// The setter does not compare the new value with the old one and raises no change event,
        /// so code holding an earlier copy of this text does not learn of a later assignment.
        /// </summary>
        public string EntryText
        {
            get { return sEntryText; }
            set { sEntryText = value; }
        }

        /// <summary>
        /// ExcDayBalMsg and ExcHrBalMsg below are two separate fields; assigning one leaves the
        /// other as it was.
        /// </summary>
        public string ExcDayBalMsg
        {
            get { return sExcDayBalMsg; }
            set { sExcDayBalMsg = value; }
        }

        public string ExcEntToNpl
        {
            get { return sExcEntToNpl; }
            set { sExcEntToNpl = value; }
        }

        public string ExcEntQuest
        {
            get { return sExcEntQuest; }
            set { sExcEntQuest = value; }
        }

        /// <summary>
        /// Because the property is typed string, any on or off meaning is decided by its reader;
        /// "1", "Y" and "true" are three different values here.
        /// </summary>
        public string ExcelRpt
        {
            get { return sExcelRpt; }
            set { sExcelRpt = value; }
        }

        public string ExcHrBalMsg
        {
            get { return sExcHrBalMsg; }
            set { sExcHrBalMsg = value; }
        }

        /// <summary>
        /// The text is kept exactly as given, separators and spaces included; if it holds several
        /// items, splitting and trimming are left to the reader.
        /// </summary>
        public string ExcludeEmail
        {
            get { return sExcludeEmail; }
            set { sExcludeEmail = value; }
        }

        public string ExportCcSetup
        {
            get { return sExportCcSetup; }
            set { sExportCcSetup = value; }
        }

        public string FeedbackForm
        {
            get { return sFeedbackForm; }
            set { sFeedbackForm = value; }
        }

        /// <summary>
        /// Each assignment replaces the previous text completely; there is no append, so text built
        /// in pieces must be joined before it is set.
        /// </summary>
        public string FinalText
        {
            get { return sFinalText; }
            set { sFinalText = value; }
        }

        /// <summary>
        /// ForbidMsg1 and ForbidMsg2 have separate fields; setting ForbidMsg2 to "" does not clear
        /// ForbidMsg1.
        /// </summary>
        public string ForbidMsg1
        {
            get { return sForbidMsg1; }
            set { sForbidMsg1 = value; }
        }

        public string ForbidMsg2
        {
            get { return sForbidMsg2; }
            set { sForbidMsg2 = value; }
        }

        /// <summary>
        /// Despite the Get prefix this is an ordinary stored value: reading it runs no lookup and
        /// returns only what was last assigned.
        /// </summary>
        public string GetCheckedSup
        {
            get { return sGetCheckedSup; }
            set { sGetCheckedSup = value; }
        }

        public string GroupCode
        {
            get { return sGroupCode; }
            set { sGroupCode = value; }
        }

        /// <summary>
        /// GrpAdvLv, GrpAppSetup and GrpAppUpdtEmp each own a field; none is derived from
        /// GroupCode, so changing GroupCode leaves these three untouched.
        /// </summary>
        public string GrpAdvLv
        {
            get { return sGrpAdvLv; }
            set { sGrpAdvLv = value; }
        }

        public string GrpAppSetup
        {
            get { return sGrpAppSetup; }
            set { sGrpAppSetup = value; }
        }

        public string GrpAppUpdtEmp
        {
            get { return sGrpAppUpdtEmp; }
            set { sGrpAppUpdtEmp = value; }
        }

        /// <summary>
        /// GSMDevSpeed is held as text like every other setting. Any numeric use must parse it and
        /// handle null, empty or non-numeric values at the point of use.
        /// </summary>
        public string GSMDevName
        {
            get { return sGSMDevName; }
            set { sGSMDevName = value; }
        }

        public string GSMDevSpeed
        {
            // For example, int.TryParse("12", out n) gives true with n = 12, while
            // int.TryParse("", out n) or a null input gives false with n = 0.
            get { return sGSMDevSpeed; }
            set { sGSMDevSpeed = value; }
        }

        /// <summary>
        /// HidAmPm and HidColAmPm are distinct fields; a value set on one never shows through the
        /// other.
        /// </summary>
        public string HidAmPm
        {
            get { return sHidAmPm; }
            set { sHidAmPm = value; }
        }

        public string HidApprover
        {
            get { return sHidApprover; }
            set { sHidApprover = value; }
        }

        /// <summary>
        /// If a reader treats this as a count it must parse first: in C#, "3" + 1 concatenates to
        /// "31" rather than adding to 4.
        /// </summary>
        public string HidCalCount
        {
            get { return sHidCalCount; }
            set { sHidCalCount = value; }
        }

        public string HidCalPopUp
        {
            get { return sHidCalPopUp; }
            set { sHidCalPopUp = value; }
        }

        public string HidCalYear
        {
            get { return sHidCalYear; }
            set { sHidCalYear = value; }
        }

        public string HidCancel
        {
            get { return sHidCancel; }
            set { sHidCancel = value; }
        }

        public string HidCboChild
        {
            get { return sHidCboChild; }
            set { sHidCboChild = value; }
        }

        /// <summary>
        /// Any length of text is accepted, since the setter imposes no maximum.
        /// </summary>
        public string HidCcReason
        {
            get { return sHidCcReason; }
            set { sHidCcReason = value; }
        }

        /// <summary>
        /// HidChangePwd and HidResetPwd are separate fields with no link between them.
        /// </summary>
        public string HidChangePwd
        {
            get { return sHidChangePwd; }
            set { sHidChangePwd = value; }
        }

        public string HidColAmPm
        {
            get { return sHidColAmPm; }
            set { sHidColAmPm = value; }
        }

        /// <summary>
        /// HidColAppDate and HidColApprDate differ by one letter but back different fields; both
        /// are strings, so using the wrong one compiles and silently reads the other value.
        /// </summary>
        public string HidColAppDate
        {
            get { return sHidColAppDate; }
            set { sHidColAppDate = value; }
        }

        public string HidColApprDate
        {
            get { return sHidColApprDate; }
            set { sHidColApprDate = value; }
        }

        public string HidColAttch
        {
            get { return sHidColAttch; }
            set { sHidColAttch = value; }
        }

        public string HidColChkLv
        {
            get { return sHidColChkLv; }
            set { sHidColChkLv = value; }
        }

        public string HidColDay
        {
            get { return sHidColDay; }
            set { sHidColDay = value; }
        }

        /// <summary>
        /// HidColEndDate and HidEndDate are separate fields; setting one does not update the other.
        /// </summary>
        public string HidColEndDate
        {
            get { return sHidColEndDate; }
            set { sHidColEndDate = value; }
        }

        /// <summary>
        /// HidColRef and HidReference are separate fields, as are HidColRemark, HidColRemark2 and
        /// HidRemarks.
        /// </summary>
        public string HidColRef
        {
            get { return sHidColRef; }
            set { sHidColRef = value; }
        }

        public string HidColRemark
        {
            get { return sHidColRemark; }
            set { sHidColRemark = value; }
        }

        public string HidColRemark2
        {
            get { return sHidColRemark2; }
            set { sHidColRemark2 = value; }
        }

        public string HidColSel
        {
            get { return sHidColSel; }
            set { sHidColSel = value; }
        }

        public string HidColStrDate
        {
            get { return sHidColStrDate; }
            set { sHidColStrDate = value; }
        }

        /// <summary>
        /// HidColSup1 to HidColSup5 are five separate values. Setting one level leaves the others
        /// as they were, so nothing enforces an order or dependency between supervisor levels.
        /// </summary>
        public string HidColSup1
        {
            get { return sHidColSup1; }
            set { sHidColSup1 = value; }
        }

        public string HidColSup2
        {
            get { return sHidColSup2; }
            set { sHidColSup2 = value; }
        }

        public string HidColSup3
        {
            get { return sHidColSup3; }
            set { sHidColSup3 = value; }
        }

        public string HidColSup4
        {
            get { return sHidColSup4; }
            set { sHidColSup4 = value; }
        }

        public string HidColSup5
        {
            get { return sHidColSup5; }
            set { sHidColSup5 = value; }
        }

        public string HidCrossCom
        {
            get { return sHidCrossCom; }
            set { sHidCrossCom = value; }
        }

        /// <summary>
        /// The HidDDLSup series starts at 2 and runs to 5. There is no HidDDLSup1 member in this
        /// part of the class.
        /// </summary>
        public string HidDDLSup2
        {
            get { return sHidDDLSup2; }
            set { sHidDDLSup2 = value; }
        }

        public string HidDDLSup3
        {
            get { return sHidDDLSup3; }
            set { sHidDDLSup3 = value; }
        }

        public string HidDDLSup4
        {
            get { return sHidDDLSup4; }
            set { sHidDDLSup4 = value; }
        }

        /// <summary>
        /// HidDDLSup2 to HidDDLSup5 are independent of the HidColSup property with the same number;
        /// setting HidDDLSup3 leaves HidColSup3 unchanged.
        /// </summary>
        public string HidDDLSup5
        {
            get { return sHidDDLSup5; }
            set { sHidDDLSup5 = value; }
        }

        /// <summary>
        /// HidDtlGrid and HidSubGrid hold separate values, and neither is derived from the other.
        /// </summary>
        public string HidDtlGrid
        {
            get { return sHidDtlGrid; }
            set { sHidDtlGrid = value; }
        }

        public string HidECalLv
        {
            get { return sHidECalLv; }
            set { sHidECalLv = value; }
        }

        /// <summary>
        /// HidEditDtl, HidEditDtlSup, HidEditMain and HidEditMainSup are four separate fields;
        /// setting HidEditMain touches none of the other three.
        /// </summary>
        public string HidEditDtl
        {
            get { return sHidEditDtl; }
            set { sHidEditDtl = value; }
        }

        public string HidEditDtlSup
        {
            get { return sHidEditDtlSup; }
            set { sHidEditDtlSup = value; }
        }

        public string HidEditMain
        {
            get { return sHidEditMain; }
            set { sHidEditMain = value; }
        }

        public string HidEditMainSup
        {
            get { return sHidEditMainSup; }
            set { sHidEditMainSup = value; }
        }

        public string HidEmailErr
        {
            get { return sHidEmailErr; }
            set { sHidEmailErr = value; }
        }

        /// <summary>
        /// HidEmpCal, HidSupCal, EmpSupCal, HidECalLv and MyCal are separate fields; none is
        /// computed from the others.
        /// </summary>
        public string HidEmpCal
        {
            get { return sHidEmpCal; }
            set { sHidEmpCal = value; }
        }

        public string HidEmpCc
        {
            get { return sHidEmpCc; }
            set { sHidEmpCc = value; }
        }

        /// <summary>
        /// HidEmpNo and HidEmpNoCCEmp are separate; assigning HidEmpNo does not copy anything into
        /// HidEmpNoCCEmp.
        /// </summary>
        public string HidEmpNo
        {
            get { return sHidEmpNo; }
            set { sHidEmpNo = value; }
        }

        public string HidEmpNoCCEmp
        {
            get { return sHidEmpNoCCEmp; }
            set { sHidEmpNoCCEmp = value; }
        }

        /// <summary>
        /// HidColCCEmp, HidResignCCEmp and CCEmpDefVal are independent; CCEmpDefVal is not applied
        /// here when one of the others is null or empty.
        /// </summary>
        public string HidColCCEmp
        {
            get { return sHidColCCEmp; }
            set { sHidColCCEmp = value; }
        }

        public string HidResignCCEmp
        {
            get { return sHidResignCCEmp; }
            set { sHidResignCCEmp = value; }
        }

        public string CCEmpDefVal
        {
            get { return sCCEmpDefVal; }
            set { sCCEmpDefVal = value; }
        }

        public string HidEndDate
        {
            get { return sHidEndDate; }
            set { sHidEndDate = value; }
        }

        public string HidEntryApp
        {
            get { return sHidEntryApp; }
            set { sHidEntryApp = value; }
        }

        public string HidEntryRpt
        {
            get { return sHidEntryRpt; }
            set { sHidEntryRpt = value; }
        }

        public string HidGlobalSet
        {
            get { return sHidGlobalSet; }
            set { sHidGlobalSet = value; }
        }

        /// <summary>
        /// If read as a number, decimal.Parse("7.5") depends on the current culture's decimal
        /// separator and throws FormatException under a culture that uses a comma; passing
        /// CultureInfo.InvariantCulture avoids that.
        /// </summary>
        public string HidHour
        {
            get { return sHidHour; }
            set { sHidHour = value; }
        }

        /// <summary>
        /// HidLvMailBal, HidLvMailCom and HidLvMailEnt are three separate fields with no link
        /// between them.
        /// </summary>
        public string HidLvMailBal
        {
            get { return sHidLvMailBal; }
            set { sHidLvMailBal = value; }
        }

        public string HidLvMailCom
        {
            get { return sHidLvMailCom; }
            set { sHidLvMailCom = value; }
        }

        public string HidLvMailEnt
        {
            get { return sHidLvMailEnt; }
            set { sHidLvMailEnt = value; }
        }

        /// <summary>
        /// HidOilInRpt has its own field and is not tied to any of the OIL properties further down.
        /// </summary>
        public string HidOilInRpt
        {
            get { return sHidOilInRpt; }
            set { sHidOilInRpt = value; }
        }

        public string HidReference
        {
            get { return sHidReference; }
            set { sHidReference = value; }
        }

        public string HidRemarks
        {
            get { return sHidRemarks; }
            set { sHidRemarks = value; }
        }

        /// <summary>
        /// HidReport and HidSupReport are separate fields; setting one leaves the other as it was.
        /// </summary>
        public string HidReport
        {
            get { return sHidReport; }
            set { sHidReport = value; }
        }

        public string HidResetPwd
        {
            get { return sHidResetPwd; }
            set { sHidResetPwd = value; }
        }

        /// <summary>
        /// HidStandInSup, NoStandinSup and HidStinMsg each keep their own value; setting one
        /// changes neither of the others.
        /// </summary>
        public string HidStandInSup
        {
            get { return sHidStandInSup; }
            set { sHidStandInSup = value; }
        }

        public string HidStinMsg
        {
            get { return sHidStinMsg; }
            set { sHidStinMsg = value; }
        }

        public string HidSubGrid
        {
            get { return sHidSubGrid; }
            set { sHidSubGrid = value; }
        }

        public string HidSupCal
        {
            get { return sHidSupCal; }
            set { sHidSupCal = value; }
        }

        public string HidSupReport
        {
            get { return sHidSupReport; }
            set { sHidSupReport = value; }
        }

        public string HidSupViewLv
        {
            get { return sHidSupViewLv; }
            set { sHidSupViewLv = value; }
        }

        public string HidTermCc
        {
            get { return sHidTermCc; }
            set { sHidTermCc = value; }
        }

        public string HidUnsendMsg
        {
            get { return sHidUnsendMsg; }
            set { sHidUnsendMsg = value; }
        }

        public string HidWthdrw
        {
            get { return sHidWthdrw; }
            set { sHidWthdrw = value; }
        }

        /// <summary>
        /// HospLimit is stored as text. Any comparison against a count must parse it first, because
        /// string comparison would rank "10" before "9".
        /// </summary>
        public string HospLimit
        {
            get { return sHospLimit; }
            set { sHospLimit = value; }
        }

        /// <summary>
        /// HospLv, HospSick and HospLimit are separate values; nothing here checks that they agree.
        /// </summary>
        public string HospLv
        {
            get { return sHospLv; }
            set { sHospLv = value; }
        }

        public string HospSick
        {
            get { return sHospSick; }
            set { sHospSick = value; }
        }

        public string HrCclBckendLv
        {
            get { return sHrCclBckendLv; }
            set { sHrCclBckendLv = value; }
        }

        public string HrDayConflict
        {
            get { return sHrDayConflict; }
            set { sHrDayConflict = value; }
        }

        /// <summary>
        /// Kept as one string; if it holds several addresses, splitting is left to the reader, and
        /// constructing System.Net.Mail.MailAddress from "" throws ArgumentException, so an empty
        /// value needs a check first.
        /// </summary>
        public string HREmail
        {
            get { return sHREmail; }
            set { sHREmail = value; }
        }

        /// <summary>
        /// HREmpNo and HREmpNoStin are separate fields; neither falls back to the other when empty.
        /// </summary>
        public string HREmpNo
        {
            get { return sHREmpNo; }
            set { sHREmpNo = value; }
        }

        public string HREmpNoStin
        {
            get { return sHREmpNoStin; }
            set { sHREmpNoStin = value; }
        }

        /// <summary>
        /// HrMailCcSup1 is not linked to HidColSup1 or LBL1stSupText; each has its own field.
        /// </summary>
        public string HrMailCcSup1
        {
            get { return sHrMailCcSup1; }
            set { sHrMailCcSup1 = value; }
        }

        /// <summary>
        /// IsDMY is a string, not a bool. Each reader decides which text counts as set, and null or
        /// empty is passed back as is.
        /// </summary>
        public string IsDMY
        {
            get { return sIsDMY; }
            set { sIsDMY = value; }
        }

        /// <summary>
        /// Like the other flag-style values this is text, so "Y" and "y" are different values under
        /// C# string equality.
        /// </summary>
        public string IsCertSup
        {
            get { return sIsCertSup; }
            set { sIsCertSup = value; }
        }

        public string KeepDetails
        {
            get { return sKeepDetails; }
            set { sKeepDetails = value; }
        }

        /// <summary>
        /// LastApprField and LastApprValue are a pair with no link enforced here. Setting one does
        /// not clear or check the other.
        /// </summary>
        public string LastApprField
        {
            get { return sLastApprField; }
            set { sLastApprField = value; }
        }

        public string LastApprValue
        {
            get { return sLastApprValue; }
            set { sLastApprValue = value; }
        }

        /// <summary>
        /// The five LBL*SupText labels follow the same independent-storage rule as the HidColSup
        /// series.
        /// </summary>
        public string LBL1stSupText
        {
            get { return sLBL1stSupText; }
            set { sLBL1stSupText = value; }
        }

        public string LBL2ndSupText
        {
            get { return sLBL2ndSupText; }
            set { sLBL2ndSupText = value; }
        }

        public string LBL3rdSupText
        {
            get { return sLBL3rdSupText; }
            set { sLBL3rdSupText = value; }
        }

        public string LBL4thSupText
        {
            get { return sLBL4thSupText; }
            set { sLBL4thSupText = value; }
        }

        public string LBL5thSupText
        {
            get { return sLBL5thSupText; }
            set { sLBL5thSupText = value; }
        }

        public string LBLAuthText
        {
            get { return sLBLAuthText; }
            set { sLBLAuthText = value; }
        }

        /// <summary>
        /// Label text is returned without HTML encoding, so any encoding is left to the code that
        /// renders it.
        /// </summary>
        public string LblDeptText
        {
            get { return sLblDeptText; }
            set { sLblDeptText = value; }
        }

        public string LblEntInfo
        {
            get { return sLblEntInfo; }
            set { sLblEntInfo = value; }
        }

        public string LblLvPolicy
        {
            get { return sLblLvPolicy; }
            set { sLblLvPolicy = value; }
        }

        public string LblLvTakeRpt
        {
            get { return sLblLvTakeRpt; }
            set { sLblLvTakeRpt = value; }
        }

        public string LblLvViewHead
        {
            get { return sLblLvViewHead; }
            set { sLblLvViewHead = value; }
        }

        public string LblReasonText
        {
            get { return sLblReasonText; }
            set { sLblReasonText = value; }
        }

        public string LBLRefNoText
        {
            get { return sLBLRefNoText; }
            set { sLBLRefNoText = value; }
        }

        public string LeaveLog
        {
            get { return sLeaveLog; }
            set { sLeaveLog = value; }
        }

        /// <summary>
        /// LeaveMethod and PeriodMethod are separate fields; setting one does not affect the other.
        /// </summary>
        public string LeaveMethod
        {
            get { return sLeaveMethod; }
            set { sLeaveMethod = value; }
        }

        /// <summary>
        /// LimitHalfDay, LimitHalfDayCd and LimitHalfDayMsg are each stored on their own, so a
        /// message can be present while the other two are empty.
        /// </summary>
        public string LimitHalfDay
        {
            get { return sLimitHalfDay; }
            set { sLimitHalfDay = value; }
        }

        public string LimitHalfDayCd
        {
            get { return sLimitHalfDayCd; }
            set { sLimitHalfDayCd = value; }
        }

        public string LimitHalfDayMsg
        {
            get { return sLimitHalfDayMsg; }
            set { sLimitHalfDayMsg = value; }
        }

        public string LinkERoster
        {
            get { return sLinkERoster; }
            set { sLinkERoster = value; }
        }

        public string LinkPGrpSft
        {
            get { return sLinkPGrpSft; }
            set { sLinkPGrpSft = value; }
        }

        /// <summary>
        /// LvAppr and LvCodeAppr are separate fields with no derived link.
        /// </summary>
        public string LvAppr
        {
            get { return sLvAppr; }
            set { sLvAppr = value; }
        }

        public string LvCodeAppr
        {
            get { return sLvCodeAppr; }
            set { sLvCodeAppr = value; }
        }

        public string LvCarryFw
        {
            get { return sLvCarryFw; }
            set { sLvCarryFw = value; }
        }

        public string LvCodeCc
        {
            get { return sLvCodeCc; }
            set { sLvCodeCc = value; }
        }

        /// <summary>
        /// If several codes are packed into this one string, String.Split(',') keeps spaces: "A, B"
        /// yields "A" and " B", so each part needs trimming before comparison.
        /// </summary>
        public string LvCodeFilter
        {
            get { return sLvCodeFilter; }
            set { sLvCodeFilter = value; }
        }

        /// <summary>
        /// LvGrpAppAll and LvGrpApp are separate fields; setting LvGrpAppAll does not change
        /// LvGrpApp, and the same holds for LvGrpApp2All and LvGrpApp2.
        /// </summary>
        public string LvGrpAppAll
        {
            get { return sLvGrpAppAll; }
            set { sLvGrpAppAll = value; }
        }

        public string LvGrpApp
        {
            get { return sLvGrpApp; }
            set { sLvGrpApp = value; }
        }

        public string LvGrpApp2
        {
            get { return sLvGrpApp2; }
            set { sLvGrpApp2 = value; }
        }

        public string LvGrpApp2All
        {
            get { return sLvGrpApp2All; }
            set { sLvGrpApp2All = value; }
        }

        /// <summary>
        /// LvGrpApp2Desc, LvGrpApp2Field and LvGrpApp2Key are set independently of the LvGrpApp
        /// Desc, Field and Key trio. Nothing here keeps either trio consistent.
        /// </summary>
        public string LvGrpApp2Desc
        {
            get { return sLvGrpApp2Desc; }
            set { sLvGrpApp2Desc = value; }
        }

        public string LvGrpApp2Field
        {
            get { return sLvGrpApp2Field; }
            set { sLvGrpApp2Field = value; }
        }

        public string LvGrpApp2Key
        {
            get { return sLvGrpApp2Key; }
            set { sLvGrpApp2Key = value; }
        }

        public string LvGrpAppDesc
        {
            get { return sLvGrpAppDesc; }
            set { sLvGrpAppDesc = value; }
        }

        public string LvGrpAppField
        {
            get { return sLvGrpAppField; }
            set { sLvGrpAppField = value; }
        }

        public string LvGrpAppKey
        {
            get { return sLvGrpAppKey; }
            set { sLvGrpAppKey = value; }
        }

        /// <summary>
        /// LvGrpAppQuery and LvGrpAppQuery2 hold text that is returned exactly as stored. Nothing
        /// here escapes or checks it.
        /// </summary>
        public string LvGrpAppQuery
        {
            get { return sLvGrpAppQuery; }
            set { sLvGrpAppQuery = value; }
        }

        public string LvGrpAppQuery2
        {
            get { return sLvGrpAppQuery2; }
            set { sLvGrpAppQuery2 = value; }
        }

        public string LvGrpSup
        {
            get { return sLvGrpSup; }
            set { sLvGrpSup = value; }
        }

        /// <summary>
        /// LvRmd and LvRmdMsg are stored separately; the message stays as it was when LvRmd
        /// changes.
        /// </summary>
        public string LvRmd
        {
            get { return sLvRmd; }
            set { sLvRmd = value; }
        }

        public string LvRmdMsg
        {
            get { return sLvRmdMsg; }
            set { sLvRmdMsg = value; }
        }

        /// <summary>
        /// LvShowCode, LvShowEmpNo and LvSortEmpNo are independent values; setting one never alters
        /// the others.
        /// </summary>
        public string LvShowCode
        {
            get { return sLvShowCode; }
            set { sLvShowCode = value; }
        }

        public string LvShowEmpNo
        {
            get { return sLvShowEmpNo; }
            set { sLvShowEmpNo = value; }
        }

        public string LvSortEmpNo
        {
            get { return sLvSortEmpNo; }
            set { sLvSortEmpNo = value; }
        }

        /// <summary>
        /// The text comes back exactly as stored, so any URL or HTML encoding is left to the code
        /// that places it in a message.
        /// </summary>
        public string MailALink
        {
            get { return sMailALink; }
            set { sMailALink = value; }
        }

        /// <summary>
        /// MailALink and MailALinkText are kept in separate fields, as are MailALink2 and
        /// MailALinkText2; a link can be changed without its text following.
        /// </summary>
        public string MailALinkText
        {
            get { return sMailALinkText; }
            set { sMailALinkText = value; }
        }

        public string MailALink2
        {
            get { return sMailALink2; }
            set { sMailALink2 = value; }
        }

        public string MailALinkText2
        {
            get { return sMailALinkText2; }
            set { sMailALinkText2 = value; }
        }

        /// <summary>
        /// MailAppr, MailApprId, MailApprMth and MailApprRsn are four separate fields, and none of
        /// them is tied to the matching MailRjct values further down.
        /// </summary>
        public string MailApprMth
        {
            get { return sMailApprMth; }
            set { sMailApprMth = value; }
        }

        public string MailApprId
        {
            get { return sMailApprId; }
            set { sMailApprId = value; }
        }

        public string MailAppr
        {
            get { return sMailAppr; }
            set { sMailAppr = value; }
        }

        public string MailApprRsn
        {
            get { return sMailApprRsn; }
            set { sMailApprRsn = value; }
        }

        public string MailAttachment
        {
            get { return sMailAttachment; }
            set { sMailAttachment = value; }
        }

        /// <summary>
        /// MailBalText1, MailBalText2, MailYBalText1 and MailYBalText2 each keep their own value;
        /// setting one leaves the other three unchanged.
        /// </summary>
        public string MailBalText1
        {
            get { return sMailBalText1; }
            set { sMailBalText1 = value; }
        }

        public string MailBalText2
        {
            get { return sMailBalText2; }
            set { sMailBalText2 = value; }
        }

        /// <summary>
        /// MailBLink, MailQLink and MailQLink2 are separate fields with no link to MailALink.
        /// </summary>
        public string MailBLink
        {
            get { return sMailBLink; }
            set { sMailBLink = value; }
        }

        public string MailByAdm
        {
            get { return sMailByAdm; }
            set { sMailByAdm = value; }
        }

        public string MailByName
        {
            get { return sMailByName; }
            set { sMailByName = value; }
        }

        public string MailDtl
        {
            get { return sMailDtl; }
            set { sMailDtl = value; }
        }

        /// <summary>
        /// If parsed as a number, int.Parse("12") gives 12, but int.Parse("12px") throws
        /// FormatException, because the text is stored exactly as given.
        /// </summary>
        public string MailFontSize
        {
            get { return sMailFontSize; }
            set { sMailFontSize = value; }
        }

        /// <summary>
        /// MailMessage and MailTemplate are separate fields; reading either returns its stored text
        /// untouched, so any substitution into it happens where it is read.
        /// </summary>
        public string MailMessage
        {
            get { return sMailMessage; }
            set { sMailMessage = value; }
        }

        public string MailOnLvCncl
        {
            get { return sMailOnLvCncl; }
            set { sMailOnLvCncl = value; }
        }

        public string MailQLink
        {
            get { return sMailQLink; }
            set { sMailQLink = value; }
        }

        public string MailQLink2
        {
            get { return sMailQLink2; }
            set { sMailQLink2 = value; }
        }

        /// <summary>
        /// MailRjct, MailRjctId, MailRjctMth and MailRjctRsn are stored independently of one
        /// another.
        /// </summary>
        public string MailRjct
        {
            get { return sMailRjct; }
            set { sMailRjct = value; }
        }

        public string MailRjctId
        {
            get { return sMailRjctId; }
            set { sMailRjctId = value; }
        }

        public string MailRjctMth
        {
            get { return sMailRjctMth; }
            set { sMailRjctMth = value; }
        }

        public string MailRjctRsn
        {
            get { return sMailRjctRsn; }
            set { sMailRjctRsn = value; }
        }

        /// <summary>
        /// The same parsing rule as MailFontSize applies here: the text is returned unchanged and
        /// must be converted by its reader.
        /// </summary>
        public string MailTblSize
        {
            get { return sMailTblSize; }
            set { sMailTblSize = value; }
        }

        public string MailTemplate
        {
            get { return sMailTemplate; }
            set { sMailTemplate = value; }
        }

        public string MailYBalText1
        {
            get { return sMailYBalText1; }
            set { sMailYBalText1 = value; }
        }

        public string MailYBalText2
        {
            get { return sMailYBalText2; }
            set { sMailYBalText2 = value; }
        }

        public string MateLvCd
        {
            get { return sMateLvCd; }
            set { sMateLvCd = value; }
        }

        /// <summary>
        /// MateMaxNo, MaxHrPerDay and MinSickSupDoc hold numbers as text. Callers must parse them,
        /// and a null or empty value reaches them unchanged.
        /// </summary>
        public string MateMaxNo
        {
            get { return sMateMaxNo; }
            set { sMateMaxNo = value; }
        }

        public string MaxHrPerDay
        {
            get { return sMaxHrPerDay; }
            set { sMaxHrPerDay = value; }
        }

        public string MinSickSupDoc
        {
            get { return sMinSickSupDoc; }
            set { sMinSickSupDoc = value; }
        }

        /// <summary>
        /// Reading this property has no side effects, so it may be read any number of times and in
        /// any order relative to the others.
        /// </summary>
        public string Migrate
        {
            get { return sMigrate; }
            set { sMigrate = value; }
        }

        public string ModifyUpdSup
        {
            get { return sModifyUpdSup; }
            set { sModifyUpdSup = value; }
        }

        public string MyCal
        {
            get { return sMyCal; }
            set { sMyCal = value; }
        }

        public string NegEntt
        {
            get { return sNegEntt; }
            set { sNegEntt = value; }
        }

        public string NewCalendar
        {
            get { return sNewCalendar; }
            set { sNewCalendar = value; }
        }

        public string NewReport
        {
            get { return sNewReport; }
            set { sNewReport = value; }
        }

        public string NoAdvLeave
        {
            get { return sNoAdvLeave; }
            set { sNoAdvLeave = value; }
        }

        public string NoCcPrompt
        {
            // NoCcPrompt and NoCcPromptSQL are separate fields; setting NoCcPrompt never fills in
            // NoCcPromptSQL.
            get { return sNoCcPrompt; }
            set { sNoCcPrompt = value; }
        }

        /// <summary>
        /// NoCcPromptSQL holds text that is returned exactly as stored, with no checks applied.
        /// </summary>
        public string NoCcPromptSQL
        {
            get { return sNoCcPromptSQL; }
            set { sNoCcPromptSQL = value; }
        }

        public string NoChildMsg
        {
            get { return sNoChildMsg; }
            set { sNoChildMsg = value; }
        }

        /// <summary>
        /// NoChkChildAge, NoChkCompRel and NoChildMsg are independent values; nothing here ties the
        /// message to either flag.
        /// </summary>
        public string NoChkChildAge
        {
            get { return sNoChkChildAge; }
            set { sNoChkChildAge = value; }
        }

        public string NoChkCompRel
        {
            get { return sNoChkCompRel; }
            set { sNoChkCompRel = value; }
        }

        public string NoChkConfirmField
        {
            get { return sNoChkConfirmField; }
            set { sNoChkConfirmField = value; }
        }

        /// <summary>
        /// NoChkConfirmField and NoChkConfirmValue are another field and value pair that are stored
        /// separately, with no pairing enforced.
        /// </summary>
        public string NoChkConfirmValue
        {
            get { return sNoChkConfirmValue; }
            set { sNoChkConfirmValue = value; }
        }

        public string NoChkPastYY
        {
            get { return sNoChkPastYY; }
            set { sNoChkPastYY = value; }
        }

        /// <summary>
        /// A reader that tests only for null or empty would count "N" as set, since "N" is just
        /// another non-empty string here.
        /// </summary>
        public string NoDecimal
        {
            get { return sNoDecimal; }
            set { sNoDecimal = value; }
        }

        public string NoneSender
        {
            get { return sNoneSender; }
            set { sNoneSender = value; }
        }

        /// <summary>
        /// NonStandIn, NoSelfStin, NoSelfProcess, NoStandinSup, NoStinAmPm and NotSelectSelf each
        /// have their own field, and setting one changes none of the others.
        /// </summary>
        public string NonStandIn
        {
            get { return sNonStandIn; }
            set { sNonStandIn = value; }
        }

        public string NoSelfStin
        {
            get { return sNoSelfStin; }
            set { sNoSelfStin = value; }
        }

        public string NoSelfProcess
        {
            get { return sNoSelfProcess; }
            set { sNoSelfProcess = value; }
        }

        public string NoStandinSup
        {
            get { return sNoStandinSup; }
            set { sNoStandinSup = value; }
        }

        public string NoStinAmPm
        {
            get { return sNoStinAmPm; }
            set { sNoStinAmPm = value; }
        }

        public string NotSelectSelf
        {
            get { return sNotSelectSelf; }
            set { sNotSelectSelf = value; }
        }

        /// <summary>
        /// NPLPrompt and ExcEntToNpl are separate fields with no link between them.
        /// </summary>
        public string NPLPrompt
        {
            get { return sNPLPrompt; }
            set { sNPLPrompt = value; }
        }

        public string NSatIsFull
        {
            get { return sNSatIsFull; }
            set { sNSatIsFull = value; }
        }

        /// <summary>
        /// OffDayStr is one string; if it lists several entries, splitting and trimming happen
        /// where it is read.
        /// </summary>
        public string OffDayStr
        {
            get { return sOffDayStr; }
            set { sOffDayStr = value; }
        }

        /// <summary>
        /// OILAdvCheck, OILEffective, OILExpireMsg, OILLvCode and OILPrompt are independent of one
        /// another and of OILMaxBF and OILStartYear.
        /// </summary>
        public string OILAdvCheck
        {
            get { return sOILAdvCheck; }
            set { sOILAdvCheck = value; }
        }

        public string OILEffective
        {
            get { return sOILEffective; }
            set { sOILEffective = value; }
        }

        public string OILExpireMsg
        {
            get { return sOILExpireMsg; }
            set { sOILExpireMsg = value; }
        }

        public string OILLvCode
        {
            get { return sOILLvCode; }
            set { sOILLvCode = value; }
        }

        /// <summary>
        /// OILMaxBF and OILStartYear are numeric-looking settings kept as strings. A caller parsing
        /// a year must handle values that are null, empty or not a number.
        /// </summary>
        public string OILMaxBF
        {
            get { return sOILMaxBF; }
            set { sOILMaxBF = value; }
        }

        public string OILPrompt
        {
            get { return sOILPrompt; }
            set { sOILPrompt = value; }
        }

        public string OILStartYear
        {
            get { return sOILStartYear; }
            set { sOILStartYear = value; }
        }

        /// <summary>
        /// OneAppPerDay, OneLvlCal and OneLvlStatus are separate fields; none is computed from the
        /// others.
        /// </summary>
        public string OneAppPerDay
        {
            get { return sOneAppPerDay; }
            set { sOneAppPerDay = value; }
        }

        public string OneLvlCal
        {
            get { return sOneLvlCal; }
            set { sOneLvlCal = value; }
        }

        public string OneLvlStatus
        {
            get { return sOneLvlStatus; }
            set { sOneLvlStatus = value; }
        }

        /// <summary>
        /// If read as a number of days, int.TryParse("7", out n) gives n = 7, while a value such as
        /// "7 " with a trailing space still parses but "seven" fails with n = 0.
        /// </summary>
        public string PateWthinDays
        {
            get { return sPateWthinDays; }
            set { sPateWthinDays = value; }
        }

       
        /// <summary>
        /// PayGrpAppLv is stored on its own and is not derived from the LvGrpApp settings.
        /// </summary>
        public string PayGrpAppLv
        {
            get { return sPayGrpAppLv; }
            set { sPayGrpAppLv = value; }
        }

        public string PendingText
        {
            get { return sPendingText; }
            set { sPendingText = value; }
        }

        /// <summary>
        /// PeriodEnt and PeriodEntScheme are separate fields; changing the scheme does not reset
        /// PeriodEnt.
        /// </summary>
        public string PeriodEnt
        {
            get { return sPeriodEnt; }
            set { sPeriodEnt = value; }
        }

        public string PeriodEntScheme
        {
            get { return sPeriodEntScheme; }
            set { sPeriodEntScheme = value; }
        }

        public string PeriodInText
        {
            get { return sPeriodInText; }
            set { sPeriodInText = value; }
        }

        /// <summary>
        /// PeriodMaxEnt is text, so any limit check must parse it first. PeriodMaxEntMsg is stored
        /// separately and is not tied to it.
        /// </summary>
        public string PeriodMaxEnt
        {
            get { return sPeriodMaxEnt; }
            set { sPeriodMaxEnt = value; }
        }

        public string PeriodMaxEntMsg
        {
            get { return sPeriodMaxEntMsg; }
            set { sPeriodMaxEntMsg = value; }
        }

        public string PeriodMethod
        {
            get { return sPeriodMethod; }
            set { sPeriodMethod = value; }
        }

        /// <summary>
        /// PmText has its own field and is not linked to HidAmPm or HidColAmPm.
        /// </summary>
        public string PmText
        {
            get { return sPmText; }
            set { sPmText = value; }
        }

        /// <summary>
        /// PolicyPreview and PolicyCGISav are separate fields with no link between them.
        /// </summary>
        public string PolicyPreview
        {
            get { return sPolicyPreview; }
            set { sPolicyPreview = value; }
        }

        /// <summary>
        /// The PH* settings are each stored on their own. Setting one does not change or validate
        /// any of the others.
        /// </summary>
        public string PHFullHalf
        {
            get { return sPHFullHalf; }
            set { sPHFullHalf = value; }
        }

        public string PHIncBlank
        {
            get { return sPHIncBlank; }
            set { sPHIncBlank = value; }
        }

        public string PHInclude
        {
            get { return sPHInclude; }
            set { sPHInclude = value; }
        }

        /// <summary>
        /// PhIncludeMth is spelled with a lower-case h, unlike the PH properties around it; C#
        /// names are case-sensitive, so it must be referenced exactly as written.
        /// </summary>
        public string PhIncludeMth
        {
            get { return sPhIncludeMth; }
            set { sPhIncludeMth = value; }
        }

        /// <summary>
        /// PHWorkDayStr is one string; any splitting into separate days is done by its reader.
        /// </summary>
        public string PHWorkDayStr
        {
            get { return sPHWorkDayStr; }
            set { sPHWorkDayStr = value; }
        }

       
        public string PolicyCGISav
        {
            get { return sPolicyCGISav; }
            set { sPolicyCGISav = value; }
        }
       
        /// <summary>
        /// PopupAppr, PopupBtnText and PopupHeader are separate values; setting the header does not
        /// change the button text or PopupAppr.
        /// </summary>
        public string PopupAppr
        {
            get { return sPopupAppr; }
            set { sPopupAppr = value; }
        }

        public string PopupBtnText
        {
            get { return sPopupBtnText; }
            set { sPopupBtnText = value; }
        }

        public string PopupHeader
        {
            get { return sPopupHeader; }
            set { sPopupHeader = value; }
        }
       

        /// <summary>
        /// Pr2ndGen follows the same pass-through rule as every other property here: the stored
        /// string, null included, is returned unchanged.
        /// </summary>
        public string Pr2ndGen
        {
            get { return sPr2ndGen; }
            set { sPr2ndGen = value; }
        }

       
    }
}

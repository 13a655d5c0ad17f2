/*
 * Carries a large set of named string, bool and double values in one object, each exposed through
 * a public property that reads and writes a protected backing field with no check or conversion.
 * Every backing field has an initializer, so strings read as empty, the three flags as false and
 * WorkDay as 0.0 until something assigns them. The two-argument constructor seeds only the
 * employee and leave-code dropdown values, and callers fill the rest by property. Many values that
 * look like dates, counts or flags are held as strings, so parsing and validation fall to whoever
 * reads them.
 */
using System;


namespace Lorrerex.eSolution.eLeave.Class
{
    /// <summary>
    /// Several properties share a theme but not storage. ddlLeaveCode, LeaveCode and ROLvCode are
    /// three separate fields, as are lblLeaveScheme and LeaveScheme, lblPage and Page, lblHour and
    /// Hour, and lblNationality and Nationality, so setting one never updates the other.
    /// </summary>
    public class LeaveClass
    {
        /// <summary>
        /// The ddl-prefixed values, from ddlCDOfficer through ddlSup5, are plain strings. Nothing
        /// here ties ddlSup1 to the trSup1 flag, and nothing requires the five supervisor slots to
        /// be filled in order.
        /// </summary>
        public string ddlCDOfficer { get { return sddlCDOfficer; } set { sddlCDOfficer = value; } }
        public string ddlEmployee { get { return sddlEmployee; } set { sddlEmployee = value; } }
        public string ddlLeaveCode { get { return sddlLeaveCode; } set { sddlLeaveCode = value; } }
        public string ddlSup1 { get { return sddlSup1; } set { sddlSup1 = value; } }
        public string ddlSup2 { get { return sddlSup2; } set { sddlSup2 = value; } }
        public string ddlSup3 { get { return sddlSup3; } set { sddlSup3 = value; } }
        public string ddlSup4 { get { return sddlSup4; } set { sddlSup4 = value; } }
        public string ddlSup5 { get { return sddlSup5; } set { sddlSup5 = value; } }
        /// <summary>
        /// The start and end dates are kept as unparsed strings and never compared. An end before
        /// the start, an empty value or a badly formed date is stored exactly as given.
        /// </summary>
        public string wdcStartDate { get { return swdcStartDate; } set { swdcStartDate = value; } }
        public string wdcEndDate { get { return swdcEndDate; } set { swdcEndDate = value; } }
        /// <summary>
        /// trSup1 is the only bool among the ddl, wdc and tr values, and it starts false.
        /// </summary>
        public bool trSup1 { get { return btrSup1; } set { btrSup1 = value; } }
        /// <summary>
        /// The lbl-prefixed properties run from here through lblPeriodApply. Each one is a
        /// free-form string, so a value that looks like a flag carries whatever text the caller
        /// writes, not a bool.
        /// </summary>
        public string lblHiredDate { get { return slblHiredDate; } set { slblHiredDate = value; } }
        public string lblSex { get { return slblSex; } set { slblSex = value; } }
        public string lblMaritalStatus { get { return slblMaritalStatus; } set { slblMaritalStatus = value; } }
        public string lblConfirmationDate { get { return slblConfirmationDate; } set { slblConfirmationDate = value; } }
        public string lblNationality { get { return slblNationality; } set { slblNationality = value; } }
        /// <summary>
        /// lblChildMaxByEmp and lblChildMaxNo are separate strings. No count held in either is
        /// checked against the other lblChild values.
        /// </summary>
        public string lblChildMaxByEmp { get { return slblChildMaxByEmp; } set { slblChildMaxByEmp = value; } }
        public string lblTerminationDate { get { return slblTerminationDate; } set { slblTerminationDate = value; } }
        /// <summary>
        /// The three supervisor-list strings sit side by side with no link between them. Any list
        /// format inside them is up to the code that writes and reads them.
        /// </summary>
        public string lblSupervisorList { get { return slblSupervisorList; } set { slblSupervisorList = value; } }
        public string lblSupervisorList2 { get { return slblSupervisorList2; } set { slblSupervisorList2 = value; } }
        public string lblSupervisorList3 { get { return slblSupervisorList3; } set { slblSupervisorList3 = value; } }
        public string lblAdvMapValue { get { return slblAdvMapValue; } set { slblAdvMapValue = value; } }
        public string lblPayGroup { get { return slblPayGroup; } set { slblPayGroup = value; } }
        public string lblLeaveScheme { get { return slblLeaveScheme; } set { slblLeaveScheme = value; } }
        public string lblChangeDate { get { return slblChangeDate; } set { slblChangeDate = value; } }
        public string lblMethod { get { return slblMethod; } set { slblMethod = value; } }
        /// <summary>
        /// lblAutoApproved, lblCDOOn, lblHRAppr and lblHrEmpNo are strings, so any on/off reading
        /// of them is a text convention of the caller.
        /// </summary>
        public string lblAutoApproved { get { return slblAutoApproved; } set { slblAutoApproved = value; } }
        public string lblCDOOn { get { return slblCDOOn; } set { slblCDOOn = value; } }
        public string lblHRAppr { get { return slblHRAppr; } set { slblHRAppr = value; } }
        public string lblHrEmpNo { get { return slblHrEmpNo; } set { slblHrEmpNo = value; } }
        public string lblN3Claim { get { return slblN3Claim; } set { slblN3Claim = value; } }
        public string lblID { get { return slblID; } set { slblID = value; } }
        public string lblSelected { get { return slblSelected; } set { slblSelected = value; } }
        public string lblFil { get { return slblFil; } set { slblFil = value; } }
        public string lblFullHalf { get { return slblFullHalf; } set { slblFullHalf = value; } }
        public string lblCh { get { return slblCh; } set { slblCh = value; } }
        public string lblConfirmApply { get { return slblConfirmApply; } set { slblConfirmApply = value; } }
        /// <summary>
        /// lblBlockLvl and lblBlockLvlFixed are two independent strings; the class never copies one
        /// into the other.
        /// </summary>
        public string lblBlockLvl { get { return slblBlockLvl; } set { slblBlockLvl = value; } }
        public string lblBlockLvlFixed { get { return slblBlockLvlFixed; } set { slblBlockLvlFixed = value; } }
        public string lblCcRequired { get { return slblCcRequired; } set { slblCcRequired = value; } }
        public string lblHRAlert { get { return slblHRAlert; } set { slblHRAlert = value; } }
        public string lblAdvOn { get { return slblAdvOn; } set { slblAdvOn = value; } }
        public string lblHideAmPm { get { return slblHideAmPm; } set { slblHideAmPm = value; } }
        public string lblNationalityList { get { return slblNationalityList; } set { slblNationalityList = value; } }
        public string lblAllowCode { get { return slblAllowCode; } set { slblAllowCode = value; } }
        public string lblUrgentDY { get { return slblUrgentDY; } set { slblUrgentDY = value; } }
        public string lblMapRel { get { return slblMapRel; } set { slblMapRel = value; } }
        public string lblSuppDoc { get { return slblSuppDoc; } set { slblSuppDoc = value; } }
        public string lblPage { get { return slblPage; } set { slblPage = value; } }
        public string lblPH { get { return slblPH; } set { slblPH = value; } }
        public string lblNoAlert { get { return slblNoAlert; } set { slblNoAlert = value; } }
        public string lblRefFlag { get { return slblRefFlag; } set { slblRefFlag = value; } }
        public string lblReasonFlag { get { return slblReasonFlag; } set { slblReasonFlag = value; } }
        /// <summary>
        /// lblDay and lblHour are strings, while WorkDay further down is a double. A value written
        /// to one is never converted into the other.
        /// </summary>
        public string lblDay { get { return slblDay; } set { slblDay = value; } }
        public string lblHour { get { return slblHour; } set { slblHour = value; } }
        public string lblChildLeave { get { return slblChildLeave; } set { slblChildLeave = value; } }
        public string lblChildSelect { get { return slblChildSelect; } set { slblChildSelect = value; } }
        public string lblChildYear { get { return slblChildYear; } set { slblChildYear = value; } }
        public string lblChildMaxNo { get { return slblChildMaxNo; } set { slblChildMaxNo = value; } }
        public string lblChildNationality { get { return slblChildNationality; } set { slblChildNationality = value; } }
        public string lblChildAgeMeth { get { return slblChildAgeMeth; } set { slblChildAgeMeth = value; } }
        public string lblConsumeEnt { get { return slblConsumeEnt; } set { slblConsumeEnt = value; } }
        public string lblConfirmDateApply { get { return slblConfirmDateApply; } set { slblConfirmDateApply = value; } }
        public string lblSuppDoc2 { get { return slblSuppDoc2; } set { slblSuppDoc2 = value; } }
        public string lblVarBudget { get { return slblVarBudget; } set { slblVarBudget = value; } }
        public string lblAdvEntLv { get { return slblAdvEntLv; } set { slblAdvEntLv = value; } }
        public string lblPeriodApply { get { return slblPeriodApply; } set { slblPeriodApply = value; } }
        /// <summary>
        /// From here on the properties drop the lbl prefix but work the same way: each reads and
        /// writes its backing field directly with no side effects.
        /// </summary>
        public string ROLvCode { get { return sROLvCode; } set { sROLvCode = value; } }
        public string Page { get { return sPage; } set { sPage = value; } }
        /// <summary>
        /// Status and Action are free text, and no set of allowed values is enforced, so any
        /// string, including a misspelt one, is stored unchanged.
        /// </summary>
        public string Status { get { return sStatus; } set { sStatus = value; } }
        public string Hour { get { return sHour; } set { sHour = value; } }
        /// <summary>
        /// Hour and Ampm are independent strings with no range or pairing check, so a value such as
        /// "13" with "PM" is stored unchanged.
        /// </summary>
        public string Ampm { get { return sAmpm; } set { sAmpm = value; } }
        public string Category { get { return sCategory; } set { sCategory = value; } }
        public string LeaveCode { get { return sLeaveCode; } set { sLeaveCode = value; } }
        public string Company { get { return sCompany; } set { sCompany = value; } }
        public string LeaveScheme { get { return sLeaveScheme; } set { sLeaveScheme = value; } }
        public string Field { get { return sField; } set { sField = value; } }
        /// <summary>
        /// DOB and Year are strings too, so date or year arithmetic needs parsing by the caller. An
        /// unset value reads as an empty string, not null.
        /// </summary>
        public string DOB { get { return sDOB; } set { sDOB = value; } }
        public string Nationality { get { return sNationality; } set { sNationality = value; } }
        public string Action { get { return sAction; } set { sAction = value; } }
        /// <summary>
        /// IncPh, N1Claim and DecYtd are strings like the lbl values. lblN3Claim above is a
        /// separate field from N1Claim.
        /// </summary>
        public string IncPh { get { return sIncPh; } set { sIncPh = value; } }
        public string N1Claim { get { return sN1Claim; } set { sN1Claim = value; } }
        public string Year { get { return sYear; } set { sYear = value; } }
        public string DecYtd { get { return sDecYtd; } set { sDecYtd = value; } }
        /// <summary>
        /// APPL_PHYSICAL_PATH is stored exactly as assigned, with no joining, trimming or
        /// normalising of the path.
        /// </summary>
        public string APPL_PHYSICAL_PATH { get { return sAPPL_PHYSICAL_PATH; } set { sAPPL_PHYSICAL_PATH = value; } }
        /// <summary>
        /// Cancel and Withdraw are separate bools, both false by default. Nothing here relates
        /// them, so both can be true at once.
        /// </summary>
        public bool Cancel { get { return bCancel; } set { bCancel = value; } }
        public bool Withdraw { get { return bWithdraw; } set { bWithdraw = value; } }
        public string IP { get { return sIP; } set { sIP = value; } }
        public string Button { get { return sButton; } set { sButton = value; } }
        /// <summary>
        /// WorkDay is the only double in the class. It starts at 0.0 and holds fractional values
        /// such as 0.5 exactly as assigned.
        /// </summary>
        public double WorkDay { get { return dworkDay; } set { dworkDay = value; } }
        /// <summary>
        /// The backing fields are protected, so a subclass can write them directly, and because
        /// every setter is a plain assignment that has the same effect as using the property. Their
        /// initializers run before any constructor body, so a newly built object never returns null
        /// from a string getter unless null is assigned later.
        /// </summary>
        protected string sddlCDOfficer = string.Empty;
        protected string sddlEmployee = string.Empty;
        protected string sddlLeaveCode = string.Empty;
        protected string sddlSup1 = string.Empty;
        protected string sddlSup2 = string.Empty;
        protected string sddlSup3 = string.Empty;
        protected string sddlSup4 = string.Empty;
        protected string sddlSup5 = string.Empty;
        protected string swdcStartDate = string.Empty;
        protected string swdcEndDate = string.Empty;
        protected bool btrSup1 = false;
        protected string slblHiredDate = string.Empty;
        protected string slblSex = string.Empty;
        protected string slblMaritalStatus = string.Empty;
        protected string slblConfirmationDate = string.Empty;
        protected string slblNationality = string.Empty;
        protected string slblChildMaxByEmp = string.Empty;
        protected string slblTerminationDate = string.Empty;
        protected string slblSupervisorList = string.Empty;
        protected string slblSupervisorList2 = string.Empty;
        protected string slblSupervisorList3 = string.Empty;
        protected string slblAdvMapValue = string.Empty;
        protected string slblPayGroup = string.Empty;
        protected string slblLeaveScheme = string.Empty;
        protected string slblChangeDate = string.Empty;
        protected string slblMethod = string.Empty;
        protected string slblAutoApproved = string.Empty;
        protected string slblCDOOn = string.Empty;
        protected string slblHrEmpNo = string.Empty;
        protected string slblHRAppr = string.Empty;
        protected string slblN3Claim = string.Empty;
        protected string slblID = string.Empty;
        protected string slblSelected = string.Empty;
        protected string slblFil = string.Empty;
        protected string slblFullHalf = string.Empty;
        protected string slblCh = string.Empty;
        protected string slblConfirmApply = string.Empty;
        protected string slblBlockLvl = string.Empty;
        protected string slblBlockLvlFixed = string.Empty;
        protected string slblCcRequired = string.Empty;
        protected string slblHRAlert = string.Empty;
        protected string slblAdvOn = string.Empty;
        protected string slblHideAmPm = string.Empty;
        protected string slblNationalityList = string.Empty;
        protected string slblAllowCode = string.Empty;
        protected string slblUrgentDY = string.Empty;
        protected string slblMapRel = string.Empty;
        protected string slblSuppDoc = string.Empty;
        protected string slblPage = string.Empty;
        protected string slblPH = string.Empty;
        protected string slblNoAlert = string.Empty;
        protected string slblRefFlag = string.Empty;
        protected string slblReasonFlag = string.Empty;
        protected string slblDay = string.Empty;
        protected string slblHour = string.Empty;
        protected string slblChildLeave = string.Empty;
        protected string slblChildSelect = string.Empty;
        protected string slblChildYear = string.Empty;
        protected string slblChildMaxNo = string.Empty;
        protected string slblChildNationality = string.Empty;
        protected string slblChildAgeMeth = string.Empty;
        protected string slblConsumeEnt = string.Empty;
        protected string slblConfirmDateApply = string.Empty;
        protected string slblSuppDoc2 = string.Empty;
        protected string slblVarBudget = string.Empty;
        protected string slblAdvEntLv = string.Empty;
        protected string slblPeriodApply = string.Empty;
        protected string sROLvCode = string.Empty;
        protected string sPage = string.Empty;
        protected string sStatus = string.Empty;
        protected string sHour = string.Empty;
        protected string sAmpm = string.Empty;
        protected string sCategory = string.Empty;
        protected string sLeaveCode = string.Empty;
        protected string sCompany = string.Empty;
        protected string sLeaveScheme = string.Empty;
        protected string sField = string.Empty;
        protected string sDOB = string.Empty;
        protected string sNationality = string.Empty;
        protected string sAction = string.Empty;
        protected string sIncPh = string.Empty;
        protected string sN1Claim = string.Empty;
        protected string sYear = string.Empty;
        protected string sDecYtd = string.Empty;
        protected string sAPPL_PHYSICAL_PATH = string.Empty;
        /// <summary>
        /// The two flags start false here, and the fields after them start as an empty string or
        /// 0.0, matching the defaults of the fields above.
        /// </summary>
        protected bool bCancel = false;
        protected bool bWithdraw = false;
        protected string sIP = string.Empty;
        protected string sButton = string.Empty;
        protected double dworkDay = 0.0;
        /// <summary>
        /// The parameterless constructor adds nothing to the field initializers, so every string
        /// reads empty, Cancel, Withdraw and trSup1 read false, and WorkDay reads 0.0.
        /// </summary>
        public LeaveClass()
        {

        }
        /// <summary>
        /// Inside the body the parameters hide the ddlEmployee and ddlLeaveCode properties of the
        /// same names, so the assignments reach the backing fields through this. Only these two
        /// fields change. For example, new LeaveClass("E01", "AL") leaves LeaveCode and ROLvCode as
        /// empty strings. A null argument is stored as null and replaces the empty default.
        /// </summary>
        public LeaveClass(string ddlEmployee, string ddlLeaveCode)
        {
            this.sddlEmployee = ddlEmployee;
            this.sddlLeaveCode = ddlLeaveCode;
        }
    }
}

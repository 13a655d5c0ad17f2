/*
 * Holds named settings as separate string properties with public getters and setters. No property
 * has a default, so each is null until assigned, and the class does no checking or conversion. Of
 * these, AllocateAdapter.GetEntpQuery reads SetEntpLvl and compares it with "1" and "2".
 */
namespace Lorrerex.Engine.Leave.Class
{
    /// <summary>
    /// Every value is stored as text, even where it acts as a flag or number, so callers compare
    /// strings. A null, padded or differently written value simply fails such a comparison.
    /// </summary>
    public class TokenItem
    {
        public string AcceptText { get; set; }
        public string AdmAppBehalf { get; set; }
        public string AdmApprEMail { get; set; }
        public string AdmEMail { get; set; }
        public string AdvCheckAppr { get; set; }
        public string AdvCheckSupCncl { get; set; }
        public string AdvEntLv { get; set; }
        public string AdvMapField { get; set; }
        public string AdvMapValue { get; set; }
        public string AlertPendDay { get; set; }
        public string AliasSurname { get; set; }
        public string AllIsEntry { get; set; }
        public string ApplyDateEnt { get; set; }
        public string ApprLieuPrior { get; set; }
        public string AttachInfo { get; set; }
        public string AttachSize { get; set; }
        public string BatchAlert { get; set; }
        public string CalPendColor { get; set; }
        public string CalShowName { get; set; }
        public string CalShowOff { get; set; }
        public string CalShowRef { get; set; }
        public string CalShowTime { get; set; }
        public string CalYearLv { get; set; }
        public string Cancel1stLvl { get; set; }
        public string CancelPreAppr { get; set; }
        public string CancelUpdSup { get; set; }
        public string CatMapField { get; set; }
        public string CcLastAppr { get; set; }
        public string CcSetupRole { get; set; }
        public string CDOfficer { get; set; }
        public string CDOWrtSup1 { get; set; }
        public string ChckCancelLv { get; set; }
        public string ChkCDOAvail { get; set; }
        public string ChkNextEnt { get; set; }
        public string ChkPreEnt { get; set; }
        public string ChildAgeMeth { get; set; }
        public string ChildKeyField { get; set; }
        public string ChildMaxDayLv { get; set; }
        public string ChildYear { get; set; }
        public string ChildYear2 { get; set; }
        public string ClearOILEnt { get; set; }
        public string COCalDept { get; set; }
        public string COGrouping { get; set; }
        public string Company { get; set; }
        public string CrossDatabase { get; set; }
        public string CutOffCnclLv { get; set; }
        public string DecYtd { get; set; }
        public string DecYtdMail { get; set; }
        public string DeptMapField { get; set; }
        public string DeptMapKey { get; set; }
        public string DiffYearMsg { get; set; }
        public string DirectAppr { get; set; }
        public string DisableEmail { get; set; }
        public string Domain { get; set; }
        public string Domain2 { get; set; }
        public string EasyApprSetup { get; set; }
        public string EcalDefFilter { get; set; }
        public string ECalDeptField { get; set; }
        public string EcalFilter { get; set; }
        public string ECalShowAll { get; set; }
        public string EmpDept { get; set; }
        public string EmpDiv { get; set; }
        public string EmpSect { get; set; }
        public string EmpCostCenter { get; set; }
        public string Enterprise { get; set; }
        public string ELeaveAccess { get; set; }
        public string EmpNo { get; set; }
        public string EmpSupGrp { get; set; }
        public string EntpGrp1Field { get; set; }
        public string EntpGrp2Field { get; set; }
        public string FinalText { get; set; }
        public string HidCalCount { get; set; }
        public string HidCalPopUp { get; set; }
        public string HidECalLv { get; set; }
        public string HospLimit { get; set; }
        public string HospLv { get; set; }
        public string HospSick { get; set; }
        public string HREmail { get; set; }
        public string HREmpNo { get; set; }
        public string IndirectView { get; set; }
        public string IsAssignSup { get; set; }
        public string IsCoverDutyOfficer { get; set; }
        public string IsEntry { get; set; }
        public string IsEntryQuery { get; set; }
        public string IsProfileAdmin { get; set; }
        public string IsSA { get; set; }
        public string LastApprField { get; set; }
        public string LastApprValue { get; set; }
        public string LblEntInfo { get; set; }
        public string LeaveLog { get; set; }
        public string LeaveMethod { get; set; }
        public string LinkERoster { get; set; }
        public string LvAppr { get; set; }
        public string LvCodeAppr { get; set; }
        public string LvGrpApp { get; set; }
        public string LvGrpAppField { get; set; }
        public string LvGrpAppKey { get; set; }
        public string LvGrpAppQuery { get; set; }
        public string LvGrpAppQuery2 { get; set; }
        public string LvGrpSup { get; set; }
        public string LvSortEmpNo { get; set; }
        public string MailByAdm { get; set; }
        public string MailOnLvCncl { get; set; }
        public string MaxHrPerDay { get; set; }
        public string Month { get; set; }
        public string NonStandIn { get; set; }
        public string NoSelfStin { get; set; }
        public string NoStinAmPm { get; set; }
        public string OneLvlCal { get; set; }
        public string OILAdvCheck { get; set; }
        public string OILLvCode { get; set; }
        public string OILStartYear { get; set; }
        public string OILEffective { get; set; }
        public string PendingText { get; set; }
        public string Period { get; set; }
        public string PeriodEnt { get; set; }
        public string PeriodEntScheme { get; set; }
        public string PHFullHalf { get; set; }
        public string ProbSickHosp { get; set; }
        public string PromoteMeth { get; set; }
        public string RecommendText { get; set; }
        public string ReplyToEntry { get; set; }
        public string RijndaelPwdEncrypt { get; set; }
        public string RODayExpire { get; set; }
        public string ROLvCode { get; set; }
        public string SaAppBehalf { get; set; }
        public string SaAutoAppr { get; set; }
        public string SectAppLvFld { get; set; }
        /// <summary>
        /// GetEntpQuery treats "1" as a code-only lookup with fallback and "2" as a
        /// company-and-code lookup with fallback. Any other value, including null or " 1", gets a
        /// single lookup with blank company and code.
        /// </summary>
        public string SetEntpLvl { get; set; }
        public string SelfDefSup { get; set; }
        public string ShowOilMailBal { get; set; }
        public string SickLv { get; set; }
        public string SmtpServer { get; set; }
        public string StinBy { get; set; }
        public string StinLvlCal { get; set; }
        public string StoreLvTrxBak { get; set; }
        public string SupAppBehalf { get; set; }
        public string TravelSubSql { get; set; }
        public string UndelAutoLv { get; set; }
        public string UnionSupCal { get; set; }
        public string UseEffAnnu { get; set; }
        public string VerifyText { get; set; }
        public string ViewApprLv { get; set; }
        public string ViewApprLvQuery { get; set; }
        public string ViewLvByName { get; set; }
        public string WithdrawAppr { get; set; }
        public string WithdrawLevel { get; set; }
        public string Year { get; set; }
        public string DefineQuery { get; set; }
        public string UserAcQuery { get; set; }
        public string AccessCompany { get; set; }
    }
}

/*
 * Holds the time sheet module's settings as one serializable object derived from BaseToken. It has
 * one public property per setting, and each property carries a TokenAttribute that pairs a text
 * key with a number. Several properties share a key and differ only by that number, so one key can
 * carry two or three related values; meal_break, for example, uses 1 and 2. The constructor seeds
 * a handful of defaults, while the other strings and the three list properties are not given
 * values in this class. Most values are strings, so any numeric or flag meaning is parsed by
 * whatever reads the token.
 */
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Tokens
{
    /// <summary>
    /// Marks the type for .NET runtime serialization, which writes instance fields by name. An
    /// auto-property's hidden backing field is named after the property, so renaming any property
    /// here changes the field name that serialized data is keyed on.
    /// </summary>
    [System.Serializable()]
    public class TimeSheetToken : BaseToken
    {
        /// <summary>
        /// Runs before any caller can assign properties, so these values are fallbacks: anything
        /// that later sets a property replaces its default, and a property left untouched keeps it.
        /// Twelve settings get values here. The others are not assigned in this class, so code
        /// reading those strings or lists must expect null.
        /// </summary>
        public TimeSheetToken()
        {
            JobNoKey = "CST";
            // The default has the form of a Windows time zone identifier, the naming
            // TimeZoneInfo.FindSystemTimeZoneById takes. Like every other setting in this class,
            // it is stored as text rather than as a TimeZoneInfo.
            TimeZone = "Singapore Standard Time";
            // A numeric-looking setting kept as text, so the reader must parse "8" into a number.
            // Nothing in this class checks that a replacement value is numeric.
            FrozenColumn = "8";
            // One string holding a comma-separated list. A reader splitting this default on commas
            // gets three entries: "E", "M" and "S".
            TransferCycle = "E,M,S";
            // These three defaults fill all three numbered values under the odd_remark key, so
            // each of its values has text even when nothing else assigns them.
            OddClockingRemark = "Odd Clocking";
            OddClockingInRemark = "Odd Clocking In";
            OddClockingOutRemark = "Odd Clocking Out";
            ImageRatio = "25"; // in 25%
            AdjustCategory = "ADJ";
            // Stored as the text "2" rather than as a number. What that value selects is decided
            // by the code that reads OtReqSelfEdit, not by this class.
            OtReqSelfEdit = "2";
            TimeSheetSortBy = "EmpNo_Date";
            // This is the only int setting in the class, so it is the only scalar here whose type
            // default is not null. Without this line it would read 0 instead of 3.
            InOutCameraAllowedDuration = 3;
        }

        #region preload

        /// <summary>
        /// Each TokenAttribute carries the setting key (here import_meal) and a number. Property
        /// names do not always match their keys, so a search by setting key must go through these
        /// attributes rather than the names.
        /// </summary>
        [TokenAttribute("import_meal", 1)]
        public string ImportMeal { get; set; }

        [TokenAttribute("normal_break", 1)]
        public string NormalBreak { get; set; }

        [TokenAttribute("meal_break", 1)]
        public string MealBreak { get; set; }

        /// <summary>
        /// This is the second value under meal_break. Adding another value for this key means a new
        /// property with a new number, because reusing 1 or 2 would give two properties the same
        /// key and number.
        /// </summary>
        [TokenAttribute("meal_break", 2)]
        public string MealBreakRate { get; set; }

        [TokenAttribute("shift_profile", 1)]
        public string ShiftProfile { get; set; }

        [TokenAttribute("auto_shift", 1)]
        public string AutoShift { get; set; }

        [TokenAttribute("split_shift", 1)]
        public string SplitShift { get; set; }

        [TokenAttribute("weekly_shift", 1)]
        public string WeeklyShift { get; set; }

        [TokenAttribute("weekly_shift", 2)]
        public string WeeklyShiftAccess { get; set; }

        [TokenAttribute("ot_entitlement", 1)]
        public string OtEntitlement { get; set; }

        [TokenAttribute("ph_eve_setup", 1)]
        public string PhEveSetup { get; set; }

        /// <summary>
        /// Key and name diverge here: number 1 of ph_setup is PhShiftSetup and number 2 is PhSetup,
        /// so PhSetup is not the first value of its key.
        /// </summary>
        [TokenAttribute("ph_setup", 1)]
        public string PhShiftSetup { get; set; }

        [TokenAttribute("ph_setup", 2)]
        public string PhSetup { get; set; }

        [TokenAttribute("ph_overtime", 1)]
        public string PhOvertime { get; set; }

        [TokenAttribute("ph_dayrate", 1)]
        public string PhDayRate { get; set; }

        [TokenAttribute("ph_state", 1)]
        public string PhState { get; set; }

        [TokenAttribute("stdate", 1)]
        public string StDate { get; set; }

        [TokenAttribute("auto_ph", 1)]
        public string AutoPh { get; set; }

        [TokenAttribute("lv_prior_odd", 1)]
        public string LeavePriorOdd { get; set; }

        [TokenAttribute("lv_exc_meal", 1)]
        public string LeaveExcludeMeal { get; set; }

        #endregion

        #region max   

        /// <summary>
        /// A list-valued setting that is declared virtual and never assigned in this class. It is
        /// therefore null until set, and callers must check for null before enumerating it.
        /// </summary>
        [TokenAttribute("normal_hrs_lv", 1)]
        public virtual List<MapFieldItem> NormalHrsLv { get; set; }

        /// <summary>
        /// Same shape and same null start as NormalHrsLv, under its own key work_hrs_lv.
        /// </summary>
        [TokenAttribute("work_hrs_lv", 1)]
        public virtual List<MapFieldItem> WorkHrsLv { get; set; }

        /// <summary>
        /// Unlike the odd clocking remarks, this remark and UnderTimeRemark get no constructor
        /// default and stay null until assigned.
        /// </summary>
        [TokenAttribute("late_remark", 1)]
        public string LateRemark { get; set; }

        [TokenAttribute("undertime_remark", 1)]
        public string UnderTimeRemark { get; set; }

        [TokenAttribute("odd_remark", 1)]
        public string OddClockingRemark { get; set; }

        [TokenAttribute("odd_remark", 2)]
        public string OddClockingInRemark { get; set; }

        [TokenAttribute("odd_remark", 3)]
        public string OddClockingOutRemark { get; set; }

        [TokenAttribute("normal_round", 1)]
        public string NormalRound { get; set; }

        [TokenAttribute("shift_type", 1)]
        public string ShiftType { get; set; }

        [TokenAttribute("emp_filter", 1)]
        public string EmpFilter { get; set; }

        [TokenAttribute("alw_group", 1)]
        public string AllowanceGroup { get; set; }

        [TokenAttribute("alw_round", 1)]
        public string AllowanceRound { get; set; }

        [TokenAttribute("weekly_prorate", 1)]
        public string WeeklyProrate { get; set; }

        /// <summary>
        /// The only value under adj_category; it starts as "ADJ" from the constructor.
        /// </summary>
        [TokenAttribute("adj_category", 1)]
        public string AdjustCategory { get; set; }

        [TokenAttribute("recalculate_flexi_normal", 1)]
        public string RecalculateFlexiNormalHours { get; set; }
        #endregion

        #region duty  

        /// <summary>
        /// duty_roster holds two values, DutyRoster as 1 and DutyRosterReadOnly as 2. The region
        /// markers in this class only group the source text and affect neither keys nor
        /// serialization.
        /// </summary>
        [TokenAttribute("duty_roster", 1)]
        public string DutyRoster { get; set; }

        [TokenAttribute("duty_roster", 2)]
        public string DutyRosterReadOnly { get; set; }

        /// <summary>
        /// Key duty_roster_view maps to properties named Sort and Desc rather than View, another
        /// place where the key and the property name differ.
        /// </summary>
        [TokenAttribute("duty_roster_view", 1)]
        public string DutyRosterSort { get; set; }

        [TokenAttribute("duty_roster_view", 2)]
        public string DutyRosterDesc { get; set; }

        [TokenAttribute("duty_cal", 1)]
        public string DutyCal { get; set; }

        [TokenAttribute("duty_copy", 1)]
        public string DutyCopy { get; set; }

        /// <summary>
        /// duty_upload spreads across three properties numbered 1 to 3. DutyUpload, DutyUploadFile
        /// and DutyUploadExport must keep distinct numbers so each stays on its own slot of the
        /// key.
        /// </summary>
        [TokenAttribute("duty_upload", 1)]
        public string DutyUpload { get; set; }

        [TokenAttribute("duty_upload", 2)]
        public string DutyUploadFile { get; set; }

        [TokenAttribute("duty_upload", 3)]
        public string DutyUploadExport { get; set; }

        [TokenAttribute("duty_total", 1)]
        public string DutyTotal { get; set; }

        [TokenAttribute("duty_reimport", 1)]
        public string DutyReImport { get; set; }

        [TokenAttribute("cal_shift_desc", 1)]
        public string CalShiftDesc { get; set; }

        [TokenAttribute("cal_edit_back_date", 1)]
        public string CalEditBackDate { get; set; }

        [TokenAttribute("cal_show_lv", 1)]
        public string CalShowLv { get; set; }

        [TokenAttribute("cal_show_lv", 2)]
        public string CalShowLvStatus { get; set; }

        [TokenAttribute("cal_show_lv", 3)]
        public string CalShowLvColor { get; set; }

        [TokenAttribute("cal_show_ph", 1)]
        public string CalShowPh { get; set; }

        [TokenAttribute("cal_select_week", 1)]
        public string CalSelectWeek { get; set; }

        [TokenAttribute("cal_show_loc", 1)]
        public string CalShowLoc { get; set; }

        [TokenAttribute("cal_submit_appr", 1)]
        public string CalSubmitAppr { get; set; }

        [TokenAttribute("cal_sync", 1)]
        public string CalSync { get; set; }

        [TokenAttribute("emp_period_date", 1)]
        public string EmpPeriodDate { get; set; }

        [TokenAttribute("emp_cal2", 1)]
        public string EmpCal2 { get; set; }

        [TokenAttribute("show_blank_schedule", 1)]
        public string ShowBlankShiftSchedule { get; set; }

        [TokenAttribute("skip_validate_schedule", 1)]
        public string SkipValidateSchedule { get; set; }

        [TokenAttribute("import_blank_batchno", 1)]
        public string ImportBlankBatchNo { get; set; }

        #endregion

        #region clocking

        /// <summary>
        /// ReadInOutIndicator, InIndicator and OutIndicator each use their own key with number 1,
        /// unlike grouped keys such as duty_upload that share one key across several numbers.
        /// </summary>
        [TokenAttribute("read_inout_indicator", 1)]
        public string ReadInOutIndicator { get; set; }

        [TokenAttribute("in_indicator", 1)]
        public string InIndicator { get; set; }

        [TokenAttribute("out_indicator", 1)]
        public string OutIndicator { get; set; }

        [TokenAttribute("read_nextdaybreakline", 1)]
        public string ReadNextDayBreakline { get; set; }

        [TokenAttribute("raw_time_pair", 1)]
        public string RawTimePair { get; set; }

        [TokenAttribute("read_shift", 1)]
        public string ReadShift { get; set; }

        [TokenAttribute("property_machine", 1)]
        public string PropertyMachine { get; set; }

        [TokenAttribute("property_group", 1)]
        public string PropertyGroup { get; set; }

        [TokenAttribute("break_in_indicator", 1)]
        public string BreakInIndicator { get; set; }

        [TokenAttribute("break_out_indicator", 1)]
        public string BreakOutIndicator { get; set; }

        [TokenAttribute("import_count", 1)]
        public string ImportCount { get; set; }

        [TokenAttribute("import_type", 1)]
        public string ImportType { get; set; }

        [TokenAttribute("import_type", 2)]
        public string ImportTypeDesc { get; set; }

        [TokenAttribute("read_card_no", 1)]
        public string ReadCardNo { get; set; }

        [TokenAttribute("terminated_delete", 1)]
        public string TerminatedRecordDelete { get; set; }

        #endregion

        #region job   

        /// <summary>
        /// import_job groups ImportJob as 1 and VerifyJob as 2. The second name shares nothing with
        /// its key, so VerifyJob is tied to import_job only through this attribute.
        /// </summary>
        [TokenAttribute("import_job", 1)]
        public string ImportJob { get; set; }

        [TokenAttribute("import_job", 2)]
        public string VerifyJob { get; set; }

        /// <summary>
        /// Starts as "CST" from the constructor. Numbers 2 and 3 of job_no_key are JobNoDesc and
        /// JobNoActive, which get no default and start null.
        /// </summary>
        [TokenAttribute("job_no_key", 1)]
        public string JobNoKey { get; set; }

        [TokenAttribute("job_no_key", 2)]
        public string JobNoDesc { get; set; }

        [TokenAttribute("job_no_key", 3)]
        public string JobNoActive { get; set; }

        [TokenAttribute("job_no_display", 1)]
        public string JobNoDisplay { get; set; }

        [TokenAttribute("job_no_display", 2)]
        public string JobNoDisplayFormat { get; set; }

        [TokenAttribute("activity_no_key", 1)]
        public string ActivityNoKey { get; set; }

        [TokenAttribute("activity_no_key", 2)]
        public string ActivityNoDesc { get; set; }

        [TokenAttribute("task_no_key", 1)]
        public string TaskNoKey { get; set; }

        [TokenAttribute("task_no_key", 2)]
        public string TaskNoDesc { get; set; }

        [TokenAttribute("default_job", 1)]
        public string DefaultJob { get; set; }

        [TokenAttribute("default_job", 2)]
        public string DefaultJobIndicator { get; set; }

        [TokenAttribute("default_activity", 1)]
        public string DefaultActivity { get; set; }

        [TokenAttribute("default_task", 1)]
        public string DefaultTask { get; set; }

        [TokenAttribute("job_average", 1)]
        public string JobAverage { get; set; }

        [TokenAttribute("job_calculate", 1)]
        public string JobCalculate { get; set; }

        [TokenAttribute("job_distribute", 1)]
        public string JobDistribute { get; set; }

        [TokenAttribute("lock_discrepancy", 1)]
        public string LockDiscrepancy { get; set; }

        [TokenAttribute("job_amend", 1)]
        public string JobAmend { get; set; }

        [TokenAttribute("job_emp_setup", 1)]
        public string JobEmpSetup { get; set; }

        [TokenAttribute("job_skip_lock", 1)]
        public string JobSkipLock { get; set; }

        [TokenAttribute("job_allowance", 1)]
        public string JobAllowance { get; set; }

        [TokenAttribute("job_allowance", 2)]
        public string JobAllowanceColumn { get; set; }

        /// <summary>
        /// lieu_code carries three values numbered 1 to 3. It and lieu_expired below are separate
        /// keys, even though all five properties share the Lieu prefix.
        /// </summary>
        [TokenAttribute("lieu_code", 1)]
        public string LieuCode { get; set; }

        [TokenAttribute("lieu_code", 2)]
        public string LieuAuto { get; set; }

        [TokenAttribute("lieu_code", 3)]
        public string LieuAccess { get; set; }

        /// <summary>
        /// These property names keep an underscore. Serialized backing field names follow property
        /// names, so changing them to another naming style would also change the stored field
        /// names.
        /// </summary>
        [TokenAttribute("lieu_expired", 1)]
        public string LieuExpiredDate_No { get; set; }

        [TokenAttribute("lieu_expired", 2)]
        public string LieuExpiredDate_Unit { get; set; }

        [TokenAttribute("journal", 1)]
        public string JournalAccess { get; set; }

        [TokenAttribute("journal_delete", 1)]
        public string JournalDelete { get; set; }

        [TokenAttribute("transfer_setup", 1)]
        public string TransferSetup { get; set; }

        #endregion

        #region interface

        [TokenAttribute("import_data", 1)]
        public string ImportData { get; set; }

        [TokenAttribute("import_shift", 1)]
        public string ImportShift { get; set; }

        [TokenAttribute("import_shift", 2)]
        public string ShiftUploadFile { get; set; }

        [TokenAttribute("punctual_setup", 1)]
        public string PunctualSetup { get; set; }

        [TokenAttribute("incentive_setup", 1)]
        public string IncentiveSetup { get; set; }

        [TokenAttribute("batch_appr", 1)]
        public string BatchAppr { get; set; }

        [TokenAttribute("batch_appr", 2)]
        public string BatchApprStatus { get; set; }

        [TokenAttribute("batch_appr", 3)]
        public string BatchApprSup { get; set; }

        [TokenAttribute("policy", 1)]
        public string Policy { get; set; }

        [TokenAttribute("code_setup", 1)]
        public string CodeSetup { get; set; }

        [TokenAttribute("notification", 1)]
        public string Notification { get; set; }

        [TokenAttribute("hid_report", 1)]
        public string HidReport { get; set; }

        [TokenAttribute("weekly_adjust", 1)]
        public string WeeklyAdjust { get; set; }

        [TokenAttribute("weekly_skip_appr", 1)]
        public string WeeklySkipApprove { get; set; }

        [TokenAttribute("location_setup", 1)]
        public string LocationSetup { get; set; }

        [TokenAttribute("inout", 1)]
        public string InOut { get; set; }

        [TokenAttribute("m_inout", 1)]
        public string MobileInOut { get; set; }

        [TokenAttribute("m_inout", 2)]
        public string MobileInOutClear { get; set; }

        [TokenAttribute("m_coverage", 1)]
        public string MobileCoverage { get; set; }

        [TokenAttribute("timezone", 1)]
        public string TimeZone { get; set; }

        [TokenAttribute("m_inout_ip", 1)]
        public string InOutIp { get; set; }

        [TokenAttribute("m_inout_camera", 1)]
        public string InOutCamera { get; set; }

        /// <summary>
        /// This is the second value under m_inout_camera. Its type is int while InOutCamera, the
        /// first value, is a string, so one key here holds values of different types.
        /// </summary>
        [TokenAttribute("m_inout_camera", 2)]
        public int InOutCameraAllowedDuration { get; set; }

        [TokenAttribute("m_hide_map", 1)]
        public string HideMap { get; set; }

        [TokenAttribute("m_hide_job", 1)]
        public string HideJob { get; set; }

        [TokenAttribute("m_refresh_map", 1)]
        public string RefreshMap { get; set; }

        [TokenAttribute("m_refresh_map", 2)]
        public string RefreshMapText { get; set; }

        [TokenAttribute("m_wifi_location", 1)]
        public string WifiLocation { get; set; }

        [TokenAttribute("m_map_api_key", 1)]
        public string MapApiKey { get; set; }

        [TokenAttribute("m_inout_buffer", 1)]
        public string InOutBuffer { get; set; }

        [TokenAttribute("m_radius", 1)]
        public string Radius { get; set; }

        [TokenAttribute("m_radius_job", 1)]
        public string RadiusJob { get; set; }

        [TokenAttribute("m_country", 1)]
        public string Country { get; set; }

        [TokenAttribute("m_inout_login", 1)]
        public string InOutLogin { get; set; }

        [TokenAttribute("m_callback", 1)]
        public string CallBack { get; set; }

        /// <summary>
        /// Starts as "25" from the constructor. Because it is kept as text, a reader has to parse
        /// it to the integer 25 before doing any arithmetic with it.
        /// </summary>
        [TokenAttribute("m_img_ratio", 1)]
        public string ImageRatio { get; set; }

        [TokenAttribute("m_inout_emps", 1)]
        public string InOutEmps { get; set; }

        [TokenAttribute("safe_entry", 1)]
        public string SafeEntry { get; set; }

        [TokenAttribute("m_file_pick", 1)]
        public string FilePick { get; set; }

        #endregion

        #region Ot Request

        /// <summary>
        /// OtReq and OtReqAccess share ot_req as numbers 1 and 2. The overtime request settings are
        /// spread over several keys, such as ot_req, ot_req_lock_day, ot_req_hour and ot_req_mail,
        /// each numbered from 1.
        /// </summary>
        [TokenAttribute("ot_req", 1)]
        public string OtReq { get; set; }

        [TokenAttribute("ot_req", 2)]
        public string OtReqAccess { get; set; }

        [TokenAttribute("ot_req_self_edit", 1)]
        public string OtReqSelfEdit { get; set; }

        /// <summary>
        /// ot_req_lock_day has three values, numbered 1, 2 and 3 for OtReqLockDay, OtReqLockDayTime
        /// and OtReqLockDayTimeAccess.
        /// </summary>
        [TokenAttribute("ot_req_lock_day", 1)]
        public string OtReqLockDay { get; set; }

        [TokenAttribute("ot_req_lock_day", 2)]
        public string OtReqLockDayTime { get; set; }

        [TokenAttribute("ot_req_lock_day", 3)]
        public string OtReqLockDayTimeAccess { get; set; }

        [TokenAttribute("ot_req_hour", 1)]
        public string OtReqHour { get; set; }

        /// <summary>
        /// OtReqHourValue and OtReqMinuteValue are separate strings, and the class holds no
        /// combined duration. Any total has to be built by the code that reads both values.
        /// </summary>
        [TokenAttribute("ot_req_hour", 2)]
        public string OtReqHourValue { get; set; }

        [TokenAttribute("ot_req_hour", 3)]
        public string OtReqMinuteValue { get; set; }

        [TokenAttribute("ot_req_mail", 1)]
        public string OtReqMail { get; set; }

        [TokenAttribute("ot_req_mail", 2)]
        public string OtReqMailSender { get; set; }

        [TokenAttribute("ot_req_copy", 1)]
        public string OtReqCopy { get; set; }

        [TokenAttribute("ot_req_change_shift", 1)]
        public string OtReqChangeShift { get; set; }

        [TokenAttribute("ot_req_need_remark", 1)]
        public string OtReqNeedRemark { get; set; }

        [TokenAttribute("ot_req_need_sup_remark", 1)]
        public string OtReqNeedSupRemark { get; set; }

        [TokenAttribute("reject_remark", 1)]
        public string RejectRemark { get; set; }

        #endregion

        #region Stamp

        [TokenAttribute("transfer_method", 1)]
        public string TransferMethod { get; set; }

        [TokenAttribute("transfer_cycle", 1)]
        public string TransferCycle { get; set; }

        [TokenAttribute("clear_cache", 1)]
        public string ClearCache { get; set; }

        [TokenAttribute("transfer_sql", 1)]
        public string TransferSql { get; set; }

        [TokenAttribute("transfer_option", 1)]
        public string TransferOption { get; set; }

        [TokenAttribute("payroll", 1)]
        public string Payroll { get; set; }

        /// <summary>
        /// OtMax and OtMaxMidMonth share ot_max as numbers 1 and 2.
        /// </summary>
        [TokenAttribute("ot_max", 1)]
        public string OtMax { get; set; }

        [TokenAttribute("ot_max", 2)]
        public string OtMaxMidMonth { get; set; }

        [TokenAttribute("split_normal", 1)]
        public string SplitNormalField { get; set; }

        [TokenAttribute("split_normal", 2)]
        public string SplitNormalTable { get; set; }
        #endregion

        #region Edit

        /// <summary>
        /// SelfEdit and SelfEditColumns share self_edit as numbers 1 and 2. The other edit settings
        /// below each sit under their own key.
        /// </summary>
        [TokenAttribute("self_edit", 1)]
        public string SelfEdit { get; set; }

        [TokenAttribute("self_edit", 2)]
        public string SelfEditColumns { get; set; }

        [TokenAttribute("hr_self_edit", 1)]
        public string HrSelfEdit { get; set; }

        [TokenAttribute("sup_self_edit", 1)]
        public string SupSelfEdit { get; set; }

        /// <summary>
        /// sup_self_edit uses only numbers 1 and 3. No property in this class carries number 2 for
        /// that key, so numbers within a key need not be contiguous.
        /// </summary>
        [TokenAttribute("sup_self_edit", 3)]
        public string SupSelfEditSelect { get; set; }

        [TokenAttribute("entry_self_edit", 1)]
        public string EntrySelfEdit { get; set; }

        [TokenAttribute("need_sup_remark", 1)]
        public string NeedSupRemark { get; set; }

        [TokenAttribute("need_emp_remark", 1)]
        public string NeedEmpRemark { get; set; }

        [TokenAttribute("need_entry_remark", 1)]
        public string NeedEntryRemark { get; set; }

        #endregion

        #region ui

        [TokenAttribute("show_btncolumn", 1)]
        public string ShowBtnColumn { get; set; }

        [TokenAttribute("show_btnimport", 1)]
        public string ShowBtnImport { get; set; }

        [TokenAttribute("show_btnupload", 1)]
        public string ShowBtnUpload { get; set; }

        [TokenAttribute("show_btnreset", 1)]
        public string ShowBtnReset { get; set; }

        [TokenAttribute("stamp", 1)]
        public string Stamp { get; set; }

        [TokenAttribute("show_btnrecalculate", 1)]
        public string ShowBtnRecalculate { get; set; }

        [TokenAttribute("show_color", 1)]
        public string ShowColor { get; set; }

        [TokenAttribute("double_format", 1)]
        public string DoubleFormat { get; set; }

        [TokenAttribute("hid_approve", 1)]
        public string HidApprove { get; set; }

        /// <summary>
        /// Starts as "8" from the constructor and, like the other count-like settings, is held as
        /// text.
        /// </summary>
        [TokenAttribute("frozen_column", 1)]
        public string FrozenColumn { get; set; }

        [TokenAttribute("inline_edit", 1)]
        public string InlineEdit { get; set; }

        [TokenAttribute("show_btnadd", 1)]
        public string ShowBtnAdd { get; set; }

        /// <summary>
        /// footer_color feeds two properties whose names refer to a week row and a sum row rather
        /// than a footer. Search by the key footer_color to find both.
        /// </summary>
        [TokenAttribute("footer_color", 1)]
        public string WeekRowColor { get; set; }

        [TokenAttribute("footer_color", 2)]
        public string SumRowColor { get; set; }

        [TokenAttribute("split_adjust", 1)]
        public string SplitAdjust { get; set; }

        [TokenAttribute("self_adjust", 1)]
        public string SelfAdjust { get; set; }

        [TokenAttribute("sup_adjust", 1)]
        public string SupAdjust { get; set; }

        [TokenAttribute("entry_adjust", 1)]
        public string EntryAdjust { get; set; }

        /// <summary>
        /// The third list-valued setting in the class. Like NormalHrsLv and WorkHrsLv, it is
        /// virtual, is not assigned in this class and starts null.
        /// </summary>
        [TokenAttribute("disable_column", 1)]
        public virtual List<MapFieldItem> DisableColumn { get; set; }

        [TokenAttribute("update_remark", 1)]
        public string UpdateRemark { get; set; }

        [TokenAttribute("status_filter", 1)]
        public string StatusFilter { get; set; }

        [TokenAttribute("status_filter", 2)]
        public string StatusFilterPage { get; set; }

        /// <summary>
        /// Starts as "EmpNo_Date" from the constructor and is kept as one string.
        /// </summary>
        [TokenAttribute("timesheet_sort", 1)]
        public string TimeSheetSortBy { get; set; }

        [TokenAttribute("workgroup_desc", 1)]
        public string WorkgroupDesc { get; set; }

        [TokenAttribute("cut_off_day", 1)]
        public string CutOffDay { get; set; }

        /// <summary>
        /// lock_date spreads across LockDate, LockDay and LockDayStart, numbered 1 to 3.
        /// </summary>
        [TokenAttribute("lock_date", 1)]
        public string LockDate { get; set; }

        [TokenAttribute("lock_date", 2)]
        public string LockDay { get; set; }

        [TokenAttribute("lock_date", 3)]
        public string LockDayStart { get; set; }

        [TokenAttribute("email_sender", 1)]
        public string EmailSender { get; set; }

        [TokenAttribute("entry_email_btn", 1)]
        public string EntryEmailBtn { get; set; }

        [TokenAttribute("timesheet_mail", 1)]
        public string TimeSheetMail { get; set; }

        [TokenAttribute("route", 1)]
        public string Route { get; set; }

        /// <summary>
        /// default_date_range splits into DateFrom as 1 and DateTo as 2. Both are plain strings
        /// with no format check in this class, so any date parsing happens wherever they are read.
        /// </summary>
        [TokenAttribute("default_date_range", 1)]
        public string DateFrom { get; set; }

        [TokenAttribute("default_date_range", 2)]
        public string DateTo { get; set; }

        [TokenAttribute("delegate", 1)]
        public string Delegate { get; set; }

        [TokenAttribute("career", 1)]
        public string Career { get; set; }

        #endregion
    }
}

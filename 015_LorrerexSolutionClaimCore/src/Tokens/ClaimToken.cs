/*
 * Holds the claim module's settings as one serializable object of typed properties, most of which
 * carry a TokenAttribute pairing a string key with an ordinal. Several properties share a key and
 * differ only by ordinal, such as a flag at ordinal 1 and its code or text at 2 or 3, so one key
 * carries a group of related values. The constructor seeds a small set of defaults, and everything
 * else starts at the type default of false, zero or null. Two read-only properties compute their
 * values from RangeEntitlement rather than storing their own.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Core.Tokens
{
    /// <summary>
    /// The Serializable attribute lets instances go through formatter-based serialization, and on
    /// that path the constructor isn't run during deserialization, so the defaults below apply only
    /// to instances created with new.
    /// </summary>
    [Serializable]
    public class ClaimToken : BaseToken
    {
        /// <summary>
        /// Seeds defaults for the settings whose zero or null value wouldn't fit. Every property is
        /// an auto-property, so no setter validates range or content, and later assignments simply
        /// overwrite these values.
        /// </summary>
        public ClaimToken()
        {
            // These two, with EnableShowToday below, are the three bool settings declared here
            // that begin true; every other stored bool in the class begins false.
            EnableEditScheme = true;
            ShowClaimRow = true;
            // PeriodYearCount starts at 2 and ExgRateDecimalPoint at 7; neither has bounds here,
            // so zero or negative values would be kept as assigned.
            PeriodYearCount = 2;
            ExgRateDecimalPoint = 7;
            // Assigning 0 matches the int default already in place, so this line changes no value;
            // FinancialYearStartMonth accepts any int, with no range check.
            FinancialYearStartMonth = 0;
            // Default texts are plain strings; a later assignment replaces them, including with
            // null or empty text, which is kept as given.
            YtdText = "No Limit";
            InfoLegendLabel = "Legend";
            // The default is stored as this literal string; the class neither parses nor checks
            // it.
            BlockYearDateType = "EMPLOYEE.HIRED_DATE";
            SubmissionMessage = "The claim application has been submitted for approval. Please submit the actual receipt for claim verification.";
            // FileSize is an int, so the largest size it can hold is int.MaxValue, 2,147,483,647.
            FileSize = 1048576; // default is 1 MB
            EnableShowToday = true;
            // MaxRecord defaults to 10 and MaxLimitDigit to 6; both are unbounded ints here.
            MaxRecord = 10;
            MaxLimitDigit = 6;
        }
        #region Audit Trail
        /// <summary>
        /// This flag has its key to itself at ordinal 1; most single flags below follow the same
        /// pattern, and keys shared across ordinals are noted where they occur.
        /// </summary>
        [TokenAttribute("audit_trail", 1)]
        public bool EnableAuditTrail { get; set; }
        #endregion

        #region Travel Req
        [TokenAttribute("travel_request", 1)]
        public bool EnableTravelRequest { get; set; }
        #endregion

        #region Claim GL
        [TokenAttribute("claim_gl", 1)]
        public bool EnableClaimGl { get; set; }
        #endregion

        #region PerDiem codes
        /// <summary>
        /// enable_per_diem groups two values: this bool at ordinal 1 and PerDiemCode at ordinal 2
        /// under the same key.
        /// </summary>
        [TokenAttribute("enable_per_diem", 1)]
        public bool EnablePerDiem { get; set; }
        [TokenAttribute("enable_per_diem", 2)]
        public string PerDiemCode { get; set; }
        #endregion

        #region QuickSetup
        [TokenAttribute("quicksetup", 1)]
        public bool EnableQuickSetup { get; set; }
        #endregion

        #region ChangePassword
        [TokenAttribute("change_pwd", 1)]
        public bool EnableChangePassword { get; set; }
        #endregion

        #region Group Setup
        [TokenAttribute("map_field_setup", 1)]
        public bool EnableMappingGroupSetup { get; set; }
        #endregion

        #region Import
        [TokenAttribute("import", 1)]
        public bool EnableImport { get; set; }
        #endregion

        #region Migration
        [TokenAttribute("migrate", 1)]
        public bool EnableMigrate { get; set; }
        #endregion

        #region Notification
        [TokenAttribute("notification", 1)]
        public bool EnableNotification { get; set; }
        #endregion

        #region STIN
        [TokenAttribute("stin", 1)]
        public bool EnableStandIn { get; set; }
        #endregion

        #region APPROVER STAGE
        /// <summary>
        /// self_select_approval pairs an int level at ordinal 1 with a query code string at ordinal
        /// 2; the level starts at 0 because the constructor doesn't set it.
        /// </summary>
        [TokenAttribute("self_select_approval", 1)]
        public int SelfSelectApprovalLevel { get; set; }

        [TokenAttribute("self_select_approval", 2)]
        public string SelfSelectApprovalQueryCode { get; set; }

        /// <summary>
        /// self_select_approver, self_or_main_approver, range_approval and range_approval2 are
        /// separate keys, so each flag is stored independently, and nothing here stops two of them
        /// from being true together.
        /// </summary>
        [TokenAttribute("self_select_approver", 1)]
        public bool SelfSelectApprover { get; set; }

        [TokenAttribute("self_or_main_approver", 1)]
        public bool SelfOrMainApprover { get; set; }

        [TokenAttribute("range_approval", 1)]
        public bool RangeApproval { get; set; }

        [TokenAttribute("range_approval2", 1)]
        public bool RangeApproval2 { get; set; }
        #endregion

        #region YEARLY ENTITLEMENT
        [TokenAttribute("emp_yearly_entitlement", 1)]
        public bool EnableYearlyEntitlement { get; set; }

        [TokenAttribute("emp_yearly_entitlement_bf", 1)]
        public bool EnableYearlyEntitlementBf { get; set; }

        [TokenAttribute("enable_prorate_yearly_ent", 1)]
        public bool EnableYearlyEntitlementProrate { get; set; }


        /// <summary>
        /// Kept as a string, not a number; the two computed properties below read it and compare it
        /// with the literals "1" and "2".
        /// </summary>
        [TokenAttribute("range_entitlement", 1)]
        public string RangeEntitlement { get; set; }

        /// <summary>
        /// True only for exactly "1" or "2" under ordinal, case-sensitive string equality. For
        /// example, "1" and "2" give true, while " 1" with a space, "01", "0", empty or null give
        /// false. Nothing is stored, so the result follows RangeEntitlement as soon as that
        /// changes.
        /// </summary>
        public bool EnableRangeEntitlement => RangeEntitlement == "1" || RangeEntitlement == "2";

        /// <summary>
        /// True only for "2", so whenever this is true EnableRangeEntitlement is also true; "1"
        /// gives range without dependant, and null gives neither.
        /// </summary>
        public bool EnableDependantEntitlement => RangeEntitlement == "2";
        #endregion

        [TokenAttribute("enable_entitlement_adjustment", 1)]
        public bool EnableAdjustEntitlement { get; set; }

        #region SHOW
        [TokenAttribute("show_current_month_taken", 1)]
        public bool ShowCurrentMonthTaken { get; set; }
        [TokenAttribute("show_sub_ent", 1)]
        public bool ShowSubClaimEntitlement { get; set; }
        [TokenAttribute("show_total_ent", 1)]
        public bool ShowTotalEntitlement { get; set; }
        [TokenAttribute("ytd_text", 1)]
        public string YtdText { get; set; }
        [TokenAttribute("max_limit_digit", 1)]
        public int MaxLimitDigit { get; set; }
        [TokenAttribute("enable_prorate_roundup", 1)]
        public bool EnableProrateRoundUp { get; set; }
        [TokenAttribute("financial_start_month", 1)]
        public int FinancialYearStartMonth { get; set; }
        #endregion

        #region WARNING & BLOCKING
        [TokenAttribute("allow_edit_delete_code", 1)]
        public bool EnableEditDeleteCode { get; set; }

        [TokenAttribute("allow_edit_delete_claim", 1)]
        public bool EnableEditDeleteClaim { get; set; }

        /// <summary>
        /// Unlike the other flags in this region, EnableEditScheme starts true from the
        /// constructor.
        /// </summary>
        [TokenAttribute("allow_edit_scheme", 1)]
        public bool EnableEditScheme { get; set; }

        [TokenAttribute("enable_export_setting", 1)]
        public bool EnableExportSetting { get; set; }

        [TokenAttribute("block_year_by_year", 1)]
        public bool EnableBlockYearByYear { get; set; }

        [TokenAttribute("enable_claim_by_company", 1)]
        public bool EnableClaimCodeByCompany { get; set; }

        [TokenAttribute("block_year_date_type", 1)]
        public string BlockYearDateType { get; set; }
        #endregion

        #region CLAIM SETTING
        [TokenAttribute("ignore_prefix_code", 1)]
        public string IgnorePrefixCode { get; set; }

        [TokenAttribute("hide_claim_code_prefix", 1)]
        public string HideClaimCodePrefix { get; set; }

        /// <summary>
        /// enable_hidden_claim carries the flag at ordinal 1 and HiddenClaimVisibleRole at ordinal
        /// 2.
        /// </summary>
        [TokenAttribute("enable_hidden_claim", 1)]
        public bool EnableHiddenClaim { get; set; }

        [TokenAttribute("enable_hidden_claim", 2)]
        public string HiddenClaimVisibleRole { get; set; }

        [TokenAttribute("enable_negative_claim", 1)]
        public bool EnableNegativeClaim { get; set; }

        [TokenAttribute("enable_original_hired_date", 1)]
        public bool EnableOriginalHiredDate { get; set; }

        [TokenAttribute("disable_resubmit_rejected", 1)]
        public bool DisableResubmitRejectedRecord { get; set; }

        [TokenAttribute("allow_delete_rejected_record", 1)]
        public bool EnableDeleteRejectedRecord { get; set; }

        [TokenAttribute("allow_delete_pending_record", 1)]
        public bool EnableDeletePendingRecord { get; set; }

        [TokenAttribute("enable_emp_edit_claim", 1)]
        public bool EnableEmployeeEditClaim { get; set; }

        [TokenAttribute("reject_approved_claim", 1)]
        public bool EnableRejectApprovedClaim { get; set; }

        [TokenAttribute("withdraw_pending_claim", 1)]
        public bool EnableWithdrawPendingClaim { get; set; }

        [TokenAttribute("hide_status_flow_emp_no", 1)]
        public bool HideEmployeeNoInStatusFlow { get; set; }

        [TokenAttribute("show_claim_period2", 1)]
        public bool ShowClaimPeriod2 { get; set; }

        [TokenAttribute("period_year_count", 1)]
        public int PeriodYearCount { get; set; }

        [TokenAttribute("change_period", 1)]
        public bool ChangePeriod { get; set; }

        [TokenAttribute("period_filter", 1)]
        public bool PeriodFilter { get; set; }

        [TokenAttribute("exgrate_dp", 1)]
        public int ExgRateDecimalPoint { get; set; }

        [TokenAttribute("file_size", 1)]
        public int FileSize { get; set; }

        /// <summary>
        /// attach_info appears only with ordinal 2; no property here takes its ordinal 1.
        /// </summary>
        [TokenAttribute("attach_info", 2)]
        public string AttachInfo { get; set; }

        [TokenAttribute("disable_receipt_future_date", 1)]
        public bool DisableClaimFutureDate { get; set; }

        [TokenAttribute("show_info_legend", 1)]
        public bool ShowInfoLegend { get; set; }

        /// <summary>
        /// InfoLegendLabel shares show_info_legend with the flag above and starts as "Legend", so
        /// it has text even while ShowInfoLegend is false.
        /// </summary>
        [TokenAttribute("show_info_legend", 2)]
        public string InfoLegendLabel { get; set; }

        [TokenAttribute("show_ent_bonus", 1)]
        public bool ShowEntitlementBonus { get; set; }

        [TokenAttribute("show_ent_cf", 1)]
        public bool ShowEntitlementBringForward { get; set; }

        [TokenAttribute("show_ent_row", 1)]
        public bool ShowEntitlementRow { get; set; }

        [TokenAttribute("show_claim_row", 1)]
        public bool ShowClaimRow { get; set; }

        [TokenAttribute("copy_claim_row", 1)]
        public bool EnableCopyClaimRow { get; set; }

        [TokenAttribute("allow_exceeded", 1)]
        public bool EnableExceedEntitlement { get; set; }

        [TokenAttribute("allow_preemployment_claim", 1)]
        public bool EnablePreEmploymentClaim { get; set; }

        [TokenAttribute("allow_preemployment_claim", 2)]
        public string PreEmploymentClaim { get; set; }

        [TokenAttribute("subclaim_default_value", 1)]
        public bool EnableSubClaimDefaultValue { get; set; }

        [TokenAttribute("subcode_default_value", 1)]
        public bool EnableSubCodeDefaultValue { get; set; }

        [TokenAttribute("dropdown_change_text", 1)]
        public bool EnableDropDownChangeText { get; set; }

        [TokenAttribute("dropdown_change_text", 2)]
        public string DropDownChangeTextField { get; set; }

        [TokenAttribute("sub_category_code", 1)]
        public string SubCategory { get; set; }

        [TokenAttribute("sub_category_code", 2)]
        public string SubCategoryField { get; set; }

        [TokenAttribute("parent_child_code", 1)]
        public string ParentChildCode { get; set; }

        [TokenAttribute("parent_child_code", 2)]
        public string ParentChildField { get; set; }

        [TokenAttribute("gst_field", 1)]
        public string GstCode { get; set; } // this is claim code
        [TokenAttribute("gst_field", 2)]
        public string GstField { get; set; } //field name

        /// <summary>
        /// GstCode, GstField and GstFormula are independent strings; nothing in this class links
        /// them or checks the formula text.
        /// </summary>
        [TokenAttribute("gst_formula", 1)]
        public string GstFormula { get; set; }  //formula

        [TokenAttribute("submission_msg", 1)]
        public string SubmissionMessage { get; set; }

        [TokenAttribute("receipt_no_repeat_year", 1)]
        public string ReceiptNoRepeatYear { get; set; }




        /// <summary>
        /// enable_self_dependant is the only key here with three ordinals in this region: the flag
        /// at 1, a description at 2 and a code at 3.
        /// </summary>
        [TokenAttribute("enable_self_dependant", 1)]
        public bool EnableSelfDependant { get; set; }

        [TokenAttribute("enable_self_dependant", 2)]
        public string SelfDependantDesc { get; set; }

        [TokenAttribute("enable_self_dependant", 3)]
        public string SelfDependantCode { get; set; }
        #endregion

        #region Import
        /// <summary>
        /// import_claim and import_trans each have a second ordinal, but those properties are
        /// declared further down among other settings; declaration order doesn't change which key
        /// and ordinal a property carries.
        /// </summary>
        [TokenAttribute("import_claim", 1)]
        public bool EnableImportClaim { get; set; }

        [TokenAttribute("import_trans", 1)]
        public bool EnableImportTrans { get; set; }

        /// <summary>
        /// ImportRow is an int under import_claim ordinal 2 and starts at 0.
        /// </summary>
        [TokenAttribute("import_claim", 2)]
        public int ImportRow { get; set; }

        [TokenAttribute("enable_filter_children_age", 1)]
        public bool EnableFilterChildrenAge { get; set; }

        /// <summary>
        /// ChildrenAgeFilter is an int starting at 0, paired with the age-filter flag at ordinal 1.
        /// </summary>
        [TokenAttribute("enable_filter_children_age", 2)]
        public int ChildrenAgeFilter { get; set; }

        [TokenAttribute("import_trans", 2)]
        public string ImportTransFile { get; set; }

        [TokenAttribute("weekend_friday", 1)]
        public bool EnableWeekendFriday { get; set; }
        #endregion

        #region Date
        [TokenAttribute("show_today", 1)]
        public bool EnableShowToday { get; set; }

        /// <summary>
        /// LockDate is held as a string, not a DateTime, so no date parsing happens in this class.
        /// </summary>
        [TokenAttribute("lock_date", 1)]
        public string LockDate { get; set; }
        #endregion

        #region WORFKFLOW
        [TokenAttribute("max_record", 1)]
        public int MaxRecord { get; set; }

        /// <summary>
        /// DisableAmendment is a string despite its flag-like name and starts as null.
        /// </summary>
        [TokenAttribute("disable_amendment", 1)]
        public string DisableAmendment { get; set; }

        [TokenAttribute("withdraw_reason", 1)]
        public bool EnableWithdrawReason { get; set; }

        [TokenAttribute("disable_reprocess", 1)]
        public bool DisableReprocess { get; set; }

        [TokenAttribute("show_claim_period", 1)]
        public bool ShowClaimPeriod { get; set; }

        [TokenAttribute("show_receipt_footer", 1)]
        public bool ShowReceiptFooter { get; set; }

        [TokenAttribute("stamp_period", 1)]
        public bool StampPeriod { get; set; }

        [TokenAttribute("export_receipt", 1)]
        public bool EnableExportReceipt { get; set; }

        /// <summary>
        /// export_receipt groups three values: the flag at 1, a template at 2 and a logo at 3.
        /// </summary>
        [TokenAttribute("export_receipt", 2)]
        public string ReceiptTemplate { get; set; }

        [TokenAttribute("export_receipt", 3)]
        public string ReceiptLogo { get; set; }
        #endregion

        #region MAIL SETTING
        [TokenAttribute("mail_cc", 1)]
        public bool EnableMailCc { get; set; }

        [TokenAttribute("mail_qlink", 1)]
        public string MailQlink { get; set; }
        [TokenAttribute("mail_qlink2", 1)]
        public string MailQlink2 { get; set; }

        [TokenAttribute("mail_alink", 1)]
        public string MailAlink { get; set; }
        [TokenAttribute("mail_alink2", 1)]
        public string MailAlink2 { get; set; }

        [TokenAttribute("mail_appr", 1)]
        public string MailApproveLabel { get; set; }

        [TokenAttribute("mail_appr", 2)]
        public string MailApproveReason { get; set; }

        /// <summary>
        /// mail_appr and mail_rjct each group a label at 1, a reason at 2 and an int method at 3;
        /// both method values start at 0.
        /// </summary>
        [TokenAttribute("mail_appr", 3)]
        public int MailApproveMethod { get; set; }

        [TokenAttribute("mail_rjct", 1)]
        public string MailRejectLabel { get; set; }

        [TokenAttribute("mail_rjct", 2)]
        public string MailRejectReason { get; set; }

        [TokenAttribute("mail_rjct", 3)]
        public int MailRejectMethod { get; set; }

        [TokenAttribute("smtp_add", 1)]
        public string SmtpAddress { get; set; }

        /// <summary>
        /// EnableSmtpAuth, EnableSsl and SmtpPort are strings rather than bool or int, so their
        /// text is stored as given with no conversion in this class.
        /// </summary>
        [TokenAttribute("smtp_auth", 1)]
        public string EnableSmtpAuth { get; set; }

        [TokenAttribute("smtp_auth_id", 1)]
        public string SmtpAuthId { get; set; }

        [TokenAttribute("smtp_auth_pwd", 1)]
        public string SmtpAuthPwd { get; set; }

        [TokenAttribute("smtp_ssl", 1)]
        public string EnableSsl { get; set; }

        [TokenAttribute("smtp_port", 1)]
        public string SmtpPort { get; set; }

        [TokenAttribute("smtp_type", 1)]
        public string SmtpType { get; set; }

        [TokenAttribute("mail_by_adm", 1)]
        public bool EnableAdminMail { get; set; }

        [TokenAttribute("adm_mail", 1)]
        public string AdminMail { get; set; }

        [TokenAttribute("apply_sender", 1)]
        public string ApplySender { get; set; }

        [TokenAttribute("approve_sender", 1)]
        public string ApproveSender { get; set; }

        [TokenAttribute("admin_user_mail_address", 1)]
        public string UserAdminMail { get; set; }

        [TokenAttribute("show_ent_mail", 1)]
        public bool ShowEntitlementInMail { get; set; }

        [TokenAttribute("url_text", 1)]
        public string UrlText { get; set; }

        [TokenAttribute("url_text", 2)]
        public string UrlText2 { get; set; }
        #endregion

        #region Report
        [TokenAttribute("reportcompany", 1)]
        public bool EnableReportCompanyFilter { get; set; }

        [TokenAttribute("enable_report_trans_cst", 1)]
        public bool EnableReportTransCostCentre { get; set; }

        [TokenAttribute("sup_rpt_exclude", 1)]
        public bool EnableReportSupervisorExclude { get; set; }

        [TokenAttribute("entitlement_report", 1)]
        public bool EnableEntitlementReport { get; set; }

        [TokenAttribute("data_dump_report", 1)]
        public bool EnableDataDumpReport { get; set; }



        [TokenAttribute("data_dump_report", 2)]
        public string DataDumpReportXml { get; set; }

        [TokenAttribute("travel_request_report", 1)]
        public bool EnableTravelRequestReport { get; set; }

        /// <summary>
        /// travel_request_report uses ordinals 1 and 3; no property here has ordinal 2 for that
        /// key.
        /// </summary>
        [TokenAttribute("travel_request_report", 3)]
        public string TravelRequestReportAccess { get; set; }

        [TokenAttribute("rpt_format", 1)]
        public string ReportFormat { get; set; }

        [TokenAttribute("glaccess", 1)]
        public string GlAccessDateRange { get; set; }

        /// <summary>
        /// gl_company_code carries two strings, GlCompanyCode at ordinal 1 and GlCustomCode at 2.
        /// </summary>
        [TokenAttribute("gl_company_code", 1)]
        public string GlCompanyCode { get; set; }

        [TokenAttribute("gl_company_code", 2)]
        public string GlCustomCode { get; set; }

        #endregion

        #region Country & Leave
        [TokenAttribute("singapore_country_code", 1)]
        public string SingaporeCountryCode { get; set; }

        [TokenAttribute("travel_leave_code", 1)]
        public string TravelLeaveCode { get; set; }

        #endregion

        #region Start Year Filter
        [TokenAttribute("filter_by_start_year", 1)]
        public bool EnableFilterByStartYear { get; set; }
        #endregion

        #region Security

        [TokenAttribute("disable_inactive_code", 1)]
        public bool EnableInActiveCode { get; set; }
        #endregion

        #region CUSTOMER SPECIFICS

        #region Trans No
        [TokenAttribute("post_generate_trans_no_not_inused", 1)]
        public bool PostGenerateTransNo { get; set; }
        #endregion

        #region Update After Approved
        [TokenAttribute("dbgarvovan_update_approved", 1)]
        public bool GarvovanUpdateAfterApproved { get; set; }
        #endregion

        #region Customer    
        [TokenAttribute("client", 1)]
        public string Client { get; set; }
        #endregion

        #region Revert flow
        /// <summary>
        /// revert_flow pairs the flag with RevertFlowClaimCode at ordinal 2.
        /// </summary>
        [TokenAttribute("revert_flow", 1)]
        public bool EnableRevertFlow { get; set; }

        [TokenAttribute("revert_flow", 2)]
        public string RevertFlowClaimCode { get; set; }

        #endregion

        #region Sub Code Limit
        /// <summary>
        /// These four strings use two keys, each with a code at ordinal 1 and a limit at ordinal 2;
        /// the limits are strings, not numbers, so no numeric check applies here.
        /// </summary>
        [TokenAttribute("ufi_subcode1", 1)]
        public string UfinitySubCode1 { get; set; }

        [TokenAttribute("ufi_subcode2", 1)]
        public string UfinitySubCode2 { get; set; }

        [TokenAttribute("ufi_subcode1", 2)]
        public string UfinitySubCode1Limit { get; set; }

        [TokenAttribute("ufi_subcode2", 2)]
        public string UfinitySubCode2Limit { get; set; }
        #endregion

        [TokenAttribute("change_all_apprs", 1)]
        public string ChangeAllApprs { get; set; }



        [TokenAttribute("sep_rej_template", 1)]
        public bool SeparateRejectTemplate { get; set; }
        #endregion

        /// <summary>
        /// These three properties carry no TokenAttribute, unlike the settings around them, and get
        /// no constructor default, so they stay null until assigned.
        /// </summary>
        public string TravelRequestCode { get; set; }
        public string TravelExpenseCode { get; set; }
        public string TravelExpenseTemplateName { get; set; }

        // Api
        [TokenAttribute("api_set_gl", 1)]
        public string ApiSetGlAccount { get; set; }

        /// <summary>
        /// CesJsMethod and CesJs sit under separate keys and are stored as plain strings without
        /// being read by this class.
        /// </summary>
        [TokenAttribute("ces_js_method", 1)]
        public string CesJsMethod { get; set; }

        [TokenAttribute("ces_js", 1)]
        public string CesJs { get; set; }

        /// <summary>
        /// ViewClaimSorting has no default, so it is null until assigned.
        /// </summary>
        [TokenAttribute("view_claim_sort", 1)]
        public string ViewClaimSorting { get; set; }


        #region Gst
        /// <summary>
        /// RangeGst is a bool under its own key and starts false.
        /// </summary>
        [TokenAttribute("range_gst", 1)]
        public bool RangeGst { get; set; }
        #endregion
    }
}

/*
 * Holds one user's sign-in state as a single serializable object. It records who signed in (login
 * and employee identity, company, role and module) and the settings that shape pages, passwords,
 * mail, SMS, two-factor sign-in and online-user display, plus a nested payroll token. Nearly every
 * value is stored as a string, including numbers and on/off flags, and the constructor seeds only
 * some of them with defaults. Many properties carry a TokenAttribute holding a key and a position
 * number, and several properties share one key and differ only by that number. A few computed
 * properties turn the stored strings into a date, yes/no flags and a user identifier, and those
 * that have setters ignore whatever is assigned to them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.PayrollMerge;

namespace Lorrerex.Solution.Shared.Tokens
{
    /// <summary>
    /// Because of [Serializable], every auto-property's backing field is part of the serialized
    /// state, including the EmpField dictionary and the nested PayrollToken. A new field whose type
    /// cannot be serialized would make binary serialization fail whenever that field holds a value.
    /// </summary>
    [Serializable]
    public class SignInToken : BaseToken
    {
        /// <summary>
        /// Only the properties assigned here get a starting value; every other string property
        /// starts as null and every bool as false, so readers must cope with null. Numbers such as
        /// the password length 8, the page size 10 and TimeoutMin 10 are kept as text, and each
        /// user has to parse them.
        /// </summary>
        public SignInToken()
        {
            HighlightMenu = "1";
            PwdLength = "8";
            StopLogout = "";
            StopLogoutSec = "5";
            TimeoutKick = "1";
            TimeoutMin = "10";
            TimeoutText = "Sorry, web site is currently under maintenance.";
            PagingPageSize = "10";
            DdlDescWithCode = "";
            DdlEmptyText = "ALL";
            IndexPage = "Index.aspx";
            IndexAction = "Index";
            DashboardPage = "Dashboard.aspx";
            MobilePage = "m/Main.aspx";
            MobileAction = "Index";
            DateFormat = "dd/mm/yyyy";
            // A composite format string: passed to String.Format with a DateTime, "{0:d}" renders
            // the current culture's short date pattern, independent of the DateFormat text above.
            DateFormatEval = "{0:d}";
            // Creating the payroll token here means a freshly built token never has a null
            // PayrollToken; it becomes null only if a caller assigns null later.
            PayrollToken = new PayrollToken();
            ComplexPwd = "2";
            OnlineUserActiveTime = "5";
        }

        #region TOKENS

        /// <summary>
        /// Each TokenAttribute pairs a key string with a position number. When properties share a
        /// key, as the two announce entries below do with positions 1 and 2, the number alone tells
        /// them apart, so editing either argument changes which slot of that key the property is
        /// tagged with.
        /// </summary>
        [TokenAttribute("access_col_hide", 1)]
        public string AccessColHide { get; set; }
        [TokenAttribute("access_ui_setup", 1)]
        public string AccessUiSetup { get; set; }
        [TokenAttribute("ad_change_pwd", 1)]
        public string AdChangePwd { get; set; }
        /// <summary>
        /// Some properties in this region have no TokenAttribute, so they carry no key; being
        /// inside the TOKENS region does not by itself mean a property is tagged.
        /// </summary>
        public string AdInterface { get; set; }
        [TokenAttribute("adm_dept_view", 1)]
        public string AdmDeptView { get; set; }
        public string Approval { get; set; }
        [TokenAttribute("app_web_root", 1)]
        public string AppWebRoot { get; set; }
        [TokenAttribute("auth_by_winid", 1)]
        public string AuthByWinId { get; set; }
        [TokenAttribute("announce", 1)]
        public string AnnounceDefault { get; set; }
        [TokenAttribute("announce", 2)]
        public string AnnounceCategory { get; set; }
        [TokenAttribute("change_epwd", 1)]
        public string ChangeEPwd { get; set; }
        [TokenAttribute("change_appr", 1)]
        public string ChangeAppr { get; set; }
        [TokenAttribute("chg_pwd_link_com", 1)]
        public string ChangePwdLinkCom { get; set; }
        [TokenAttribute("chg_pwd_msg", 2)]
        public string ChangePwdMsg { get; set; }
        [TokenAttribute("chg_pwd_prompt", 2)]
        public string ChangePwdPrompt { get; set; }
        public string Company { get; set; }
        /// <summary>
        /// Tagged as position 1 of complex_pwd, with ComplexPwdSet below as position 2; the
        /// constructor presets this one to "2" but leaves ComplexPwdSet null.
        /// </summary>
        [TokenAttribute("complex_pwd", 1)]
        public string ComplexPwd { get; set; }
        [TokenAttribute("complex_pwd", 2)]
        public string ComplexPwdSet { get; set; }
        [TokenAttribute("copy_flow", 1)]
        public string CopyFlow { get; set; }
        public string CrossCompany { get; set; }
        public string Cycle { get; set; }
        public string DashboardPage { get; set; }
        public string DateFormat { get; set; }
        public string DateFormatEval { get; set; }
        [TokenAttribute("date_order", 1)]
        public string DateOrder { get; set; }
        [TokenAttribute("date_type", 1)]
        public string DateType { get; set; }
        public string DbType { get; set; }
        [TokenAttribute("ddl_desc_with_code", 1)]
        public string DdlDescWithCode { get; set; }
        [TokenAttribute("ddl_code_layout", 1)]
        public string DdlCodeLayout { get; set; }
        public string DdlEmptyText { get; set; }
        [TokenAttribute("default_pwd", 1)]
        public string DefaultPwd { get; set; }
        public string Dob { get; set; }
        [TokenAttribute("domain", 1)]
        public string Domain { get; set; }
        [TokenAttribute("domain2", 1)]
        public string Domain2 { get; set; }
        [TokenAttribute("openid_url", 1)]
        public string OpenIdUrl { get; set; }
        /// <summary>
        /// Has no storage of its own: it reads and writes Module, so setting either name changes
        /// both.
        /// </summary>
        public string CurrentModule { get => Module; set => Module = value; }
        public string Module { get; set; }
        public string Role { get; set; }
        public string EmpAlias { get; set; }
        [TokenAttribute("emp_branch_code", 1)]
        public string EmpBranchCode { get; set; }
        public string EmpCategory { get; set; }
        public string EmpCompany { get; set; }
        public string EmpCostCentre { get; set; }
        public string EmpDepartment { get; set; }
        [TokenAttribute("emp_dtl_search", 1)]
        public string EmpDetailsSearch { get; set; }
        public string EmpDivision { get; set; }
        public string EmpEmail { get; set; }
        [TokenAttribute("emp_group", 1)]
        public string EmpGroup { get; set; }
        public string EmpHiredDate { get; set; }
        public string EmpNo { get; set; }
        public string EmpId { get; set; }
        public string EmpName { get; set; }
        public string LoginId { get; set; }
        public string EmpOccupation { get; set; }
        public string EmpSection { get; set; }
        public string EmpSupGrp { get; set; }
        public string Enterprise { get; set; }
        [TokenAttribute("exit_text", 1)]
        public string ExitText { get; set; }
        public string GoTo { get; set; }
        [TokenAttribute("greeting_msg", 1)]
        public string GreetingMsg { get; set; }
        public string GroupId { get; set; }
        public string HexPwdEncrypt { get; set; }
        [TokenAttribute("highlight_menu", 1)]
        public string HighlightMenu { get; set; }
        [TokenAttribute("hgt_pending_emp", 1)]
        public string HgtPendingEmp { get; set; }
        [TokenAttribute("hgt_pending_emp", 2)]
        public string HgtPendingSubEmp { get; set; }
        [TokenAttribute("hid_cross_com", 1)]
        public string HidCrossCom { get; set; }
        [TokenAttribute("hid_reset_pwd", 1)]
        public string HidResetPwd { get; set; }
        public string IcNo { get; set; }
        public string PassportNo { get; set; }
        public string IndexPage { get; set; }
        public string IndexAction { get; set; }
        public string IndirectView { get; set; }
        public string Ip { get; set; }
        public string IsAuthenticateFromPortal { get; set; }
        public string IsEntryQuery { get; set; }
        public string IsRijndaelP { get; set; }
        public string PwdChangeDate { get; set; }
        /// <summary>
        /// An alias of PwdChangeDate with no storage of its own, so the two names always hold the
        /// same text.
        /// </summary>
        public string LastChangePwd { get => PwdChangeDate; set => PwdChangeDate = value; }
        public string LogoutUrl { get; set; }
        public string Page { get; set; }
        public string SelectLanguage { get; set; }
        public string LastLoginDateTime { get; set; }
        public string LeftAutoHide { get; set; }
        public string LeftAutoHideSec { get; set; }
        public string LeftFrameWidth { get; set; }
        [TokenAttribute("location", 1)]
        public string Location { get; set; }
        public string LicenseCount { get; set; }
        [TokenAttribute("log_category", 1)]
        public string LogCategory { get; set; }
        public string LogDateTime { get; set; }
        public string LoginDate { get; set; }
        [TokenAttribute("login_grace_day", 1)]
        public string LoginGraceDay { get; set; }
        [TokenAttribute("login_grace_day2", 1)]
        public string LoginGraceDay2 { get; set; }
        /// <summary>
        /// The start and end of the grace period share the login_grace_period key at positions 1
        /// and 2, while the two grace-day settings above each have their own key.
        /// </summary>
        [TokenAttribute("login_grace_period", 1)]
        public string LoginGracePeriodStart { get; set; }
        [TokenAttribute("login_grace_period", 2)]
        public string LoginGracePeriodEnd { get; set; }
        [TokenAttribute("logout_msg", 2)]
        public string LogoutMsg { get; set; }
        [TokenAttribute("signout_url", 1)]
        public string SignoutUrl { get; set; }
        [TokenAttribute("signout_url", 2)]
        public string MobileSignoutUrl { get; set; }
        [TokenAttribute("mail_sender", 1)]
        public string MailSender { get; set; }
        public string MainGroupId { get; set; }
        public string MobilePage { get; set; }
        public string MobileAction { get; set; }
        public string MenuText { get; set; }
        public string MobileTheme { get; set; }
        public string Month { get; set; }
        public string PwdChange { get; set; }
        public string TempChange { get; set; }
        [TokenAttribute("pwd_expired_msg", 1)]
        public string PwdExpiredMsg { get; set; }
        [TokenAttribute("no_change_pwd", 1)]
        public string NoChangePwd { get; set; }
        [TokenAttribute("no_redirect", 1)]
        public string NoRedirect { get; set; }
        public string OldLogin { get; set; }
        [TokenAttribute("orgchart_height", 1)]
        public string OrgChartHeight { get; set; }
        [TokenAttribute("orgchart_job_summary", 1)]
        public string OrgChartJobSummary { get; set; }
        [TokenAttribute("orgchart_width", 1)]
        public string OrgChartWidth { get; set; }
        [TokenAttribute("dashboard", 1)]
        public string Dashboard { get; set; }
        [TokenAttribute("dashboard", 2)]
        public string SysDashboardText { get; set; }
        public string P { get; set; }
        [TokenAttribute("page_setup", 1)]
        public string PageSetup { get; set; }
        [TokenAttribute("page_setup_link", 1)]
        public string PageSetupLink { get; set; }
        /// <summary>
        /// Preset to "10" by the constructor; anything that uses it as a row count must parse the
        /// string.
        /// </summary>
        [TokenAttribute("paging_pgsize", 1)]
        public string PagingPageSize { get; set; }
        public string Param { get; set; }
        public string PayrollEntity { get; set; }
        public string LoginMethod { get; set; }
        public string Period { get; set; }
        [TokenAttribute("photo_path", 1)]
        public string PhotoPath { get; set; }
        [TokenAttribute("physical_path", 1)]
        public string PhysicalPath { get; set; }
        [TokenAttribute("preference", 1)]
        public string Preference { get; set; }
        public string ProfileId { get; set; }
        public string ProfileName { get; set; }
        [TokenAttribute("pwd_change_day", 1)]
        public string PwdChangeDay { get; set; }
        [TokenAttribute("pwd_history", 1)]
        public string PwdHistory { get; set; }
        [TokenAttribute("pwd_history", 2)]
        public string PwdHistoryMsg { get; set; }
        /// <summary>
        /// Preset to "8"; PwdLength2 uses the separate key pwd_length2 rather than position 2 of
        /// this key, and gets no default.
        /// </summary>
        [TokenAttribute("pwd_length", 1)]
        public string PwdLength { get; set; }
        [TokenAttribute("pwd_length2", 1)]
        public string PwdLength2 { get; set; }
        [TokenAttribute("pwd_min_letter", 1)]
        public string PwdMinLetter { get; set; }
        [TokenAttribute("pwd_lock", 1)]
        public string PwdLock { get; set; }
        [TokenAttribute("pwd_remind_day", 1)]
        public string PwdRemindDay { get; set; }
        [TokenAttribute("pwd_remind_day", 2)]
        public string PwdRemindMsg { get; set; }
        [TokenAttribute("pwd_no_personal", 1)]
        public string PwdNoPersonal { get; set; }
        [TokenAttribute("pwd_no_seq", 1)]
        public string PwdNoSeq { get; set; }
        [TokenAttribute("query_setup", 1)]
        public string QuerySetup { get; set; }
        public string QueryString { get; set; }
        [TokenAttribute("rand_send_pwd", 1)]
        public string RandSendPwd { get; set; }
        [TokenAttribute("pwd_encrypt", 1)]
        public string PwdEncrypt { get; set; }
        [TokenAttribute("pwd_encrypt", 2)]
        public string EPwdEncryptReset { get; set; }
        [TokenAttribute("create_epwd", 1)]
        public string CreateEPwd { get; set; }
        [TokenAttribute("role_setup", 1)]
        public string RoleSetup { get; set; }
        public string Root { get; set; }
        [TokenAttribute("search_like", 1)]
        public string SearchLike { get; set; }
        [TokenAttribute("language", 1)]
        public string Language { get; set; }
        [TokenAttribute("send_pwd", 1)]
        public string SendPwd { get; set; }
        [TokenAttribute("show_emp_alias", 1)]
        public string ShowEmpAlias { get; set; }
        [TokenAttribute("show_emp_dept", 1)]
        public string ShowEmpDept { get; set; }
        [TokenAttribute("show_emp_occup", 1)]
        public string ShowEmpOccup { get; set; }
        [TokenAttribute("show_last_login", 1)]
        public string ShowLastLogin { get; set; }
        [TokenAttribute("show_login_com", 1)]
        public string ShowLoginCom { get; set; }
        [TokenAttribute("show_resolution", 1)]
        public string ShowResolution { get; set; }
        [TokenAttribute("smtp_auth", 1)]
        public string SmtpAuth { get; set; }
        [TokenAttribute("smtp_auth_id", 1)]
        public string SmtpAuthId { get; set; }
        [TokenAttribute("smtp_auth_name", 1)]
        public string SmtpAuthName { get; set; }
        [TokenAttribute("smtp_auth_pwd", 1)]
        public string SmtpAuthPwd { get; set; }
        [TokenAttribute("smtp_port", 1)]
        public string SmtpPort { get; set; }
        [TokenAttribute("smtp_add", 1)]
        public string SmtpServer { get; set; }
        [TokenAttribute("smtp_type", 1)]
        public string SmtpType { get; set; }
        [TokenAttribute("smtp_ssl", 1)]
        public string Smtpssl { get; set; }
        [TokenAttribute("smtp_return_path", 1)]
        public string SmtpReturnPath { get; set; }
        [TokenAttribute("smtp_client_id", 1)]
        public string SmtpClientId { get; set; }
        [TokenAttribute("smtp_tenant_id", 1)]
        public string SmtpTenantId { get; set; }
        [TokenAttribute("smtp_client_secret", 1)]
        public string SmtpClientSecret { get; set; }
        public string SolutionName { get; set; }
        [TokenAttribute("sql_utility", 1)]
        public string SqlUtility { get; set; }
        [TokenAttribute("stop_app", 1)]
        public string StopApp { get; set; }
        [TokenAttribute("stop_app", 2)]
        public string StopAppMsg { get; set; }
        /// <summary>
        /// StopLogout has no key while StopLogoutSec is tagged; the constructor presets both, with
        /// StopLogoutSec set to "5".
        /// </summary>
        public string StopLogout { get; set; }
        [TokenAttribute("stop_logout_sec", 1)]
        public string StopLogoutSec { get; set; }
        [TokenAttribute("summary_list", 1)]
        public string SummaryList { get; set; }
        public string SwitchApplication { get; set; }
        public string SwitchCompany { get; set; }
        [TokenAttribute("switch_company_setup", 1)]
        public string SwitchCompanySetup { get; set; }
        [TokenAttribute("tab", 1)]
        public string Tab { get; set; }
        [TokenAttribute("setting", 1)]
        public string Setting { get; set; }
        /// <summary>
        /// TimeoutKick, TimeoutMin and TimeoutText are untagged and get their values from the
        /// constructor ("1", "10" and the maintenance message), whereas TimeoutLogout is tagged and
        /// starts as null.
        /// </summary>
        public string TimeoutKick { get; set; }
        [TokenAttribute("timeout_logout", 1)]
        public string TimeoutLogout { get; set; }
        public string TimeoutMin { get; set; }
        public string TimeoutText { get; set; }
        /// <summary>
        /// TopLinkExe and TopLinkUrl are tagged at position 2 of their keys, and no property of
        /// this class takes position 1 of top_link_exe or top_link_url.
        /// </summary>
        [TokenAttribute("top_link_exe", 2)]
        public string TopLinkExe { get; set; }
        [TokenAttribute("top_link_img", 1)]
        public string TopLinkImg { get; set; }
        [TokenAttribute("top_link_url", 2)]
        public string TopLinkUrl { get; set; }
        public string TopMsg { get; set; }
        [TokenAttribute("upload_pwd", 1)]
        public string UploadPwd { get; set; }
        [TokenAttribute("view_epwd", 1)]
        public string ViewEPwd { get; set; }
        [TokenAttribute("view_pwd", 1)]
        public string ViewPwd { get; set; }
        [TokenAttribute("view_pwd_sort", 1)]
        public string ViewPwdSort { get; set; }
        public string WinId { get; set; }
        public string Year { get; set; }
        [TokenAttribute("instant_emp_search", 1)]
        public string InstantEmpDetailSearch { get; set; }
        [TokenAttribute("publish_header", 1)]
        public string PubishTitle { get; set; }
        [TokenAttribute("publish_header", 2)]
        public string PubishDescription { get; set; }
        [TokenAttribute("upload_flow", 1)]
        public string UploadFlow { get; set; }
        /// <summary>
        /// upload_flow is split across three positions: the flow value at 1, then the two file
        /// names at 2 and 3.
        /// </summary>
        [TokenAttribute("upload_flow", 2)]
        public string UploadFileName { get; set; }
        [TokenAttribute("upload_flow", 3)]
        public string UploadGroupFileName { get; set; }
        [TokenAttribute("code_ucase", 1)]
        public string CodeUpperCase { get; set; }
        /// <summary>
        /// forgot_pwd is a separate key from forgot_pwd_text, whose three positions carry the
        /// title, employee-number text and message; forgot_pwd_link holds the link text and expiry
        /// at positions 1 and 2.
        /// </summary>
        [TokenAttribute("forgot_pwd", 1)]
        public string ForgotPwd { get; set; }
        [TokenAttribute("forgot_pwd_text", 1)]
        public string ForgotPwdTitle { get; set; }
        [TokenAttribute("forgot_pwd_text", 2)]
        public string ForgotPwdEmpNo { get; set; }
        [TokenAttribute("forgot_pwd_text", 3)]
        public string ForgotPwdMsg { get; set; }
        [TokenAttribute("forgot_pwd_link", 1)]
        public string ForgotPwdLinkText { get; set; }
        [TokenAttribute("forgot_pwd_link", 2)]
        public string ForgotPwdLinkExpiry { get; set; }
        /// <summary>
        /// These keys, named after page controls, are all tagged at position 2, and no property
        /// here takes their position 1.
        /// </summary>
        [TokenAttribute("litTop1", 2)]
        public string LitTop1 { get; set; }
        [TokenAttribute("litTop2", 2)]
        public string LitTop2 { get; set; }
        [TokenAttribute("litMessage", 2)]
        public string LitMessage { get; set; }
        [TokenAttribute("litBody", 2)]
        public string LitBody { get; set; }
        [TokenAttribute("litNews", 2)]
        public string LitNews { get; set; }
        [TokenAttribute("lblGreetingMsg", 2)]
        public string LblGreetingMsg { get; set; }
        [TokenAttribute("portal", 1)]
        public string Portal { get; set; }
        [TokenAttribute("publish", 1)]
        public string Publish { get; set; }
        [TokenAttribute("m_toolbar", 1)]
        public string MobileToolBar { get; set; }
        [TokenAttribute("weather", 1)]
        public string Weather { get; set; }
        [TokenAttribute("weather", 2)]
        public string WeatherKey { get; set; }
        [TokenAttribute("extra_js", 1)]
        public string ExtraJqueryDateRange { get; set; }
        [TokenAttribute("extra_js", 2)]
        public string ExtraJqueryPath { get; set; }
        [TokenAttribute("solution_merge", 1)]
        public string SolutionMerge { get; set; }
        [TokenAttribute("login_id_field", 1)]
        public string LoginIdField { get; set; }
        [TokenAttribute("login_id_field", 2)]
        public string LoginIdFieldIdentifier { get; set; }
        [TokenAttribute("sms_setup", 1)]
        public string SmsSetup { get; set; }
        [TokenAttribute("sms_provider", 1)]
        public string SmsProvider { get; set; }
        [TokenAttribute("sms_provider", 2)]
        public string SmsUrl { get; set; }
        [TokenAttribute("sms_auth_id", 1)]
        public string SmsAuthId { get; set; }
        [TokenAttribute("sms_auth_pwd", 1)]
        public string SmsAuthPwd { get; set; }
        [TokenAttribute("sms_sender", 1)]
        public string SmsSender { get; set; }
        [TokenAttribute("sms_message", 1)]
        public string SmsMessage { get; set; }
        [TokenAttribute("pwd_policy", 1)]
        public string PasswordPolicy { get; set; }
        [TokenAttribute("m_emp_photo", 1)]
        public string MobileEmpPhoto { get; set; }
        /// <summary>
        /// Keys are plain strings, so keys that start with a digit, such as 2fa_emp_field and 2fa,
        /// are as valid as any other.
        /// </summary>
        [TokenAttribute("2fa_emp_field", 1)]
        public string TwoFactorEmpField { get; set; }
        [TokenAttribute("2fa", 1)]
        public string TwoFactor { get; set; }
        [TokenAttribute("2fa", 2)]
        public string TwoFactorExpire { get; set; }
        [TokenAttribute("2fa_register", 1)]
        public string TwoFactorRegister { get; set; }
        [TokenAttribute("2fa_admin", 1)]
        public string TwoFactorAdmin { get; set; }
        [TokenAttribute("2far_link", 1)]
        public string TwoFactorLinkText { get; set; }
        /// <summary>
        /// The 2far_link key spreads over three positions: link text at 1 and two expiry values at
        /// 2 and 3.
        /// </summary>
        [TokenAttribute("2far_link", 2)]
        public string TwoFactorResponseLinkExpiry { get; set; }
        [TokenAttribute("2far_link", 3)]
        public string TwoFactorResponseLinkExpiry2 { get; set; }
        [TokenAttribute("custom_error", 1)]
        public string CustomError { get; set; }
        [TokenAttribute("mail_link_age", 1)]
        public string MailLinkAge { get; set; }
        [TokenAttribute("document_setup", 1)]
        public string DocumentSetup { get; set; }
        [TokenAttribute("mobile_app_text", 1)]
        public string MobileAppText { get; set; }
        /// <summary>
        /// online_user groups three positions; only OnlineUserActiveTime at position 2 gets a
        /// default ("5") from the constructor.
        /// </summary>
        [TokenAttribute("online_user", 1)]
        public string OnlineUser { get; set; }
        [TokenAttribute("online_user", 2)]
        public string OnlineUserActiveTime { get; set; }
        [TokenAttribute("online_user", 3)]
        public string OnlineUserCompanies { get; set; }
        [TokenAttribute("word_setup", 1)]
        public string WordSetup { get; set; }
        [TokenAttribute("hr_message", 1)]
        public string HrMessage { get; set; }
        [TokenAttribute("hide_ip", 1)]
        public string HideIp { get; set; }
        #endregion

        #region phsical property only
        /// <summary>
        /// None of the properties in this region has a TokenAttribute. Mobile is the text that
        /// IsMobile, IsMobileWeb and IsMobileApp read below.
        /// </summary>
        public string Mobile { get; set; }
        public string PageActiveKey { get; set; }
        public string LastActivePage { get; set; }
        /// <summary>
        /// The constructor does not create this dictionary, so it stays null until assigned and
        /// must be null-checked before lookup.
        /// </summary>
        public Dictionary<string, string> EmpField { get; set; }
        public string TwoFactorAuthenticated { get; set; }

        #endregion physical property only

        /// <summary>
        /// A plain flag that starts as false and is not derived from any stored string.
        /// </summary>
        public bool Boostrap { get; set; }

        public string LastPage { get; set; }

        #region Derived Property
        /// <summary>
        /// Derives a date from Period and ignores assignments, so the only way to change it is to
        /// change Period.
        /// </summary>
        public DateTime ActiveDate
        {
            get
            {
                // With no Period it returns today's date with the time cut off. Otherwise the
                // first four characters are read as the year and the next two as the month, and
                // the day is always 1; for example, "202403" gives 1 March 2024. A non-empty
                // Period shorter than six characters makes Substring throw
                // ArgumentOutOfRangeException.
                return string.IsNullOrEmpty(Period) ? DateTime.Now.Date : new DateTime(Period.Substring(0, 4).ToInt(), Period.Substring(4, 2).ToInt(), 1);
            }
            // The empty setter drops any assigned value, so code or serializers that set
            // ActiveDate have no effect.
            set
            {

            }
        }
        /// <summary>
        /// True only when CrossCompany is set and differs from Company; the setter below ignores
        /// assignments.
        /// </summary>
        public bool IsCrossCompany
        {
            get
            {
                if (string.IsNullOrEmpty(CrossCompany)) return false;
                // An ordinal, case-sensitive comparison: CrossCompany "B" with Company "A" gives
                // true, "a" against "A" also gives true, and a set CrossCompany with a null
                // Company gives true.
                return CrossCompany != Company;
            }
            set
            {

            }
        }

        /// <summary>
        /// The login ID is upper-cased before the comparison, so "admin", "Admin" and "ADMIN" all
        /// count; a null or empty LoginId gives false. The setter discards values.
        /// </summary>
        public bool IsAdmin
        {
            get { return string.IsNullOrEmpty(LoginId) ? false : LoginId.ToUpper() == "ADMIN"; }
            set
            {

            }
        }
        /// <summary>
        /// Prefers EmpNo and falls back to LoginId when EmpNo is null or empty; with EmpNo "" and
        /// LoginId "jdoe" it returns "jdoe", and it returns null when EmpNo is empty and LoginId is
        /// null. Assignments are ignored.
        /// </summary>
        public string UserId
        {
            get { return !string.IsNullOrEmpty(EmpNo) ? EmpNo : LoginId; }
            set
            {

            }
        }

        /// <summary>
        /// Although it sits among the derived properties, this is a plain stored flag that starts
        /// as false.
        /// </summary>
        public bool IsUser { get; set; }

        /// <summary>
        /// Another plain stored flag, false by default; nothing in this class sets or reads it.
        /// </summary>
        public bool MergeSolutionPro { get; set; }

        /// <summary>
        /// True when Mobile is exactly "1" or "2", which is the union of IsMobileWeb and
        /// IsMobileApp; null or any other text gives false. It has no setter, so it cannot be
        /// assigned.
        /// </summary>
        public bool IsMobile
        {
            get
            {
                return Mobile == "1" || Mobile == "2";
            }
        }
        /// <summary>
        /// True only for Mobile "1"; read-only.
        /// </summary>
        public bool IsMobileWeb
        {
            get
            {
                return Mobile == "1";
            }
        }
        /// <summary>
        /// True only for Mobile "2"; read-only.
        /// </summary>
        public bool IsMobileApp
        {
            get
            {
                return Mobile == "2";
            }
        }

        /// <summary>
        /// Preset by the constructor to a new PayrollToken; it is serialized along with the rest of
        /// this object.
        /// </summary>
        public PayrollToken PayrollToken { get; set; }

        #endregion
    }

    /// <summary>
    /// Has no members beyond its empty parameterless constructor. Inside SignInToken the same name
    /// is also used by a string property, so references there must be read with that in mind.
    /// </summary>
    public class PayrollEntity
    {
        public PayrollEntity()
        {
        }
    }
}

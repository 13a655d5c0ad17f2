/*
 * Holds one solution's settings as a serializable set of mostly string properties. Each property
 * is tagged with a key string and a position, so properties that share a key form one group. The
 * constructor seeds defaults for report grouping, file upload limits, text formats and the
 * dashboard flag. The two file properties also fall back to those same defaults in their getters.
 * The map-field list starts with a single department entry.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Tokens
{
    [Serializable]
    public class BaseToken
    {
        /// <summary>
        /// Backing fields for FileExtension and FileSize. Null or empty here means the getter
        /// returns its built-in default, so assigning an empty string restores the default rather
        /// than clearing the setting.
        /// </summary>
        private string _fileExtension, _fileSize;
        /// <summary>
        /// Created with each instance, so a new token holds a Role object instead of null until a
        /// caller replaces the field.
        /// </summary>
        public Role Role = new Role();
        /// <summary>
        /// Starts with one entry that maps key "DEP" to the DEPARTMENT_CODE field with sort value
        /// "99". MapFieldGrouping hands out this same list, so a caller that adds to the returned
        /// list changes this instance's grouping.
        /// </summary>
        private List<MapFieldItem> _mapFieldGrouping = new List<MapFieldItem>() { new MapFieldItem() { Key = "DEP", Field = "DEPARTMENT_CODE", Description = "Department", SortNo = "99" } };

        public BaseToken()
        {
            // Groups 2 and 3 default to section and category. Each group pairs a short key ("SEC",
            // "CAT") with a field name ("SECTION_CODE", "CATEGORY_CODE"), and the two are set
            // together so they stay in step.
            this.RptGroup2Field = "SECTION_CODE";
            this.RptGroup2Key = "SEC";
            this.RptGroup3Field = "CATEGORY_CODE";
            this.RptGroup3Key = "CAT";
            // Matches the getter's fallback, so the value reads the same whether or not a caller
            // assigns it. Entries are separated by a comma and a space.
            this.FileExtension = "jpeg, jpg, png, gif, pdf";
            // 4 * 1024 * 1024 gives 4194304, stored as decimal text because every setting here is
            // a string.
            this.FileSize = (4 * 1024 * 1024).ToString();
            // A composite format string with two placeholders. string.Format with "Name" and "001"
            // yields "Name [001]".
            this.EmpTextFormat = "{0} [{1}]";
            // "hr" is the same text as the Hr role constant on CredentialToken.
            this.EmpTextRole = "hr";
            this.CodeTextFormat = "{0} [{1}]";
            // Flags are kept as text, so "1" is compared as a string, not as a number.
            this.DashboardPending = "1";
        }

        public string Name { get; set; }
        /// <summary>
        /// Built from the runtime type, so a subclass named PayrollToken gives
        /// "Lorrerex.Solution.Payroll". The empty setter lets serializers write the property
        /// without changing it.
        /// </summary>
        public string NameSpace
        {
            get
            {
                return "Lorrerex.Solution." + this.GetType().Name.Replace("Token", "");
            }
            set { }
        }

        /// <summary>
        /// Properties that share a key are numbered from 1 in declaration order. For example,
        /// rpt_group2 has RptGroup2 at 1 through RptGroup2Field at 4, and the constructor fills
        /// positions 3 and 4.
        /// </summary>
        [Token("rpt_group2", 1)]
        public string RptGroup2 { get; set; }
        [Token("rpt_group2", 2)]
        public string RptGroup2Description { get; set; }
        [Token("rpt_group2", 3)]
        public string RptGroup2Key { get; set; }
        [Token("rpt_group2", 4)]
        public string RptGroup2Field { get; set; }

        [Token("rpt_group3", 1)]
        public string RptGroup3 { get; set; }
        [Token("rpt_group3", 2)]
        public string RptGroup3Description { get; set; }
        [Token("rpt_group3", 3)]
        public string RptGroup3Key { get; set; }
        [Token("rpt_group3", 4)]
        public string RptGroup3Field { get; set; }

        [Token("rpt_format", 1)]
        public string RptFormat { get; set; }

        [Token("custom_key", 1)]
        public string CustomKey { get; set; }
        [Token("custom_key", 2)]
        public string CustomKey2 { get; set; }
        [Token("custom_key", 3)]
        public string CustomKey3 { get; set; }

        [Token("flow_type", 1)]
        public string FlowType { get; set; }

        [Token("co_version", 1)]
        public string CoVersion { get; set; }
        [Token("co_version", 2)]
        public string CoMode { get; set; }

        [Token("layout_setup", 1)]
        public string LayoutSetup { get; set; }

        [Token("company_filter", 1)]
        public string CompanyFilter { get; set; }
        [Token("company_filter", 2)]
        public string CompanyFilterAccess { get; set; }

        [Token("emp_search", 1)]
        public string EmpSearch { get; set; }

        [Token("m_default_page", 1)]
        public string MobileDefaultPage { get; set; }

        [Token("m_refresh_token", 1)]
        public string MobileRefreshToken { get; set; }

        [Token("approval_default", 1)]
        public string ApprovalDefault { get; set; }

        [Token("approval_group", 1)]
        public string ApprovalGroup { get; set; }
        [Token("approval_group", 2)]
        public string ApprovalGroupByFlat { get; set; }
        [Token("approval_group", 3)]
        public string ApprovalGroupByRole { get; set; }

        [Token("approval_profile", 1)]
        public string ApprovalProfile { get; set; }
        [Token("approval_profile", 2)]
        public string ApprovalProfileLevel { get; set; }

        [Token("approval_category", 1)]
        public string ApprovalCategory { get; set; }

        [Token("approval_range", 1)]
        public string ApprovalRange { get; set; }
        [Token("approval_range", 2)]
        public string ApprovalRangeCode { get; set; }

        [Token("chart", 1)]
        public string Chart { get; set; }

        [Token("audit_trail", 1)]
        public string AuditTrail { get; set; }

        [Token("change_pwd", 1)]
        public string ChangePwd { get; set; }

        [Token("reset_pwd", 1)]
        public string ResetPwd { get; set; }
        [Token("reset_pwd", 2)]
        public string ResetPwdEmp { get; set; }

        [Token("rpt_service", 1)]
        public string ReportService { get; set; }

        [Token("emp_text_format", 1)]
        public string EmpTextFormat { get; set; }
        [Token("emp_text_format", 2)]
        public string EmpTextRole { get; set; }

        [Token("code_text_format", 1)]
        public string CodeTextFormat { get; set; }

        [Token("map_field_setup", 1)]
        public string MapFieldSetup { get; set; }

        [Token("mail_link", 1)]
        public string MailLink { get; set; }

        [Token("apply_sender", 1)]
        public string ApplySender { get; set; }

        [Token("approve_sender", 1)]
        public string ApproveSender { get; set; }

        [Token("reply_to", 1)]
        public string ReplyTo { get; set; }

        [Token("sent_by_entry", 1)]
        public string SentByEntry { get; set; }

        [Token("mail_by_adm", 1)]
        public string MailByAdm { get; set; }
        [Token("mail_by_adm", 2)]
        public string AdmEmail { get; set; }

        [Token("mail_by_task", 2)]
        public string TaskEmail { get; set; }

        [Token("reply_to_entry", 1)]
        public string ReplyToEntry { get; set; }

        [Token("mail_setup", 1)]
        public string MailSetup { get; set; }

        [Token("mail_template_setup", 1)]
        public string MailTemplateSetup { get; set; }
        [Token("mail_template_setup", 2)]
        public string MailTemplateSetupFolder { get; set; }

        [Token("url_text", 1)]
        public string UrlText { get; set; }
        [Token("url_text", 2)]
        public string UrlText2 { get; set; }

        [Token("file_text", 1)]
        public string FileText { get; set; }

        [Token("apple_id", 1)]
        public string AppleId { get; set; }

        [Token("apple_text", 1)]
        public string AppleText { get; set; }

        [Token("android_id", 1)]
        public string AndroidId { get; set; }

        [Token("android_text", 1)]
        public string AndroidText { get; set; }

        [Token("default_page", 1)]
        public string DefaultPage { get; set; }

        [Token("report_setup", 1)]
        public string ReportSetup { get; set; }

        [Token("upload_max", 1)]
        public string UploadMax { get; set; }

        [Token("default_flow", 1)]
        public string DefaultFlow { get; set; }

        [Token("global_flow", 1)]
        public string GlobalFlow { get; set; }
        
        [Token("mail_skip", 1)]
        public string MailSkip { get; set; }
        
        [Token("change_period", 1)]
        public string ChangePeriod { get; set; }

        /// <summary>
        /// Belongs to the mail_skip group at position 2 even though ChangePeriod sits between it
        /// and position 1. Group membership comes from the key string, not from where the property
        /// is declared.
        /// </summary>
        [Token("mail_skip", 2)]
        public string MailSkip2 { get; set; }

        [Token("hid_emp_no", 1)]
        public string HidEmpNo { get; set; }

        [Token("show_alias", 1)]
        public string ShowAlias { get; set; }            
        
        [Token("rpt_log", 1)]
        public string ReportLog { get; set; }

        [Token("menu_setup", 1)]
        public string MenuSetup { get; set; }

        [Token("import", 1)]
        public string Import { get; set; }

        [Token("export", 1)]
        public string Export { get; set; }

        [Token("gkey", 1)]
        public string GKey { get; set; }

        [Token("code_desc_maxlength", 1)]
        public string CodeDescMaxLength { get; set; }

        /// <summary>
        /// An empty or null stored value returns the default list. For example, after FileExtension
        /// = "" the getter returns "jpeg, jpg, png, gif, pdf".
        /// </summary>
        [Token("file", 2)]
        public string FileExtension { get { return !string.IsNullOrEmpty(_fileExtension) ? _fileExtension : "jpeg, jpg, png, gif, pdf"; } set { _fileExtension = value; } }
        [Token("file", 3)]
        public string FileCount { get; set; }
        /// <summary>
        /// Holds position 1 of the file group even though it is declared after positions 2 and 3.
        /// An empty or null stored value reads back as "4194304".
        /// </summary>
        [Token("file", 1)]
        public string FileSize { get { return !string.IsNullOrEmpty(_fileSize) ? (_fileSize) : (1024 * 1024 * 4).ToString(); } set { _fileSize = value; } }

        [Token("file_scan", 1)]
        public string FileScan { get; set; }

        [Token("policy", 1)]
        public string Policy { get; set; }

        [Token("policy_file", 1)]
        public string PolicyFile { get; set; }

        [Token("user_admin", 1)]
        public string UserAdmin { get; set; }
        [Token("user_admin", 2)]
        public string UserAdminCompany { get; set; }
        [Token("user_admin", 3)]
        public string UserAdminSupport { get; set; }

        [Token("optional_remark", 1)]
        public string OptionalRemark { get; set; }

        [Token("merged_company", 1)]
        public string MergedCompany { get; set; }

        [Token("auto_update_status", 1)]
        public string AutoUpdateStatus { get; set; }

        [Token("push", 1)]
        public string Push { get; set; }

        [Token("office365", 1)]
        public string Office365 { get; set; }

        [Token("same_sup", 1)]
        public string SameSup { get; set; }

        [Token("upload_compress", 1)]
        public string UploadCompress { get; set; }
        [Token("upload_compress", 2)]
        public string ExceedImgFileSizeInMB { get; set; }
        
        [Token("upload_resize", 1)]
        public string UploadResize { get; set; }

        [Token("code_length", 1)]
        public string CodeLength { get; set; }

        [Token("approval_module", 2)]
        public string ApprovalModuleAdmin { get; set; }

        [Token("disable_email", 1)]
        public string DisableEmail { get; set; }

        [Token("unicode", 1)]
        public string Unicode { get; set; }

        [Token("dashboard_pending", 1)]
        public string DashboardPending { get; set; }

        /// <summary>
        /// Carries no Token attribute, unlike the settings around it, so it belongs to no key
        /// group.
        /// </summary>
        public string SelectedEmp { get; set; }

        /// <summary>
        /// Unlike the file getters, this has no fallback: assigning null makes the getter return
        /// null. It is virtual, so a subclass can supply a different grouping list.
        /// </summary>
        [Token("map_field", 1)]
        public virtual List<MapFieldItem> MapFieldGrouping
        {
            get
            {
                return _mapFieldGrouping;
            }
            set
            {
                _mapFieldGrouping = value;
            }
        }
    }
}

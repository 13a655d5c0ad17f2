/*
 * Central catalogue of the claim module's constant codes, display text, format strings, table and
 * column names, and enums. They are grouped into nested structs and classes, so callers write
 * forms such as Resource.Status.Draft. The static dictionary and list properties pair those codes
 * with labels for dropdowns and build a new collection on every read. Actor compares its Action
 * against the Execute strings defined here. TransportMode and Variable hold mutable static
 * properties that every caller in the process shares.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Lorrerex.Solution.Claim.Core
{
    /// <summary>
    /// Derives from Shared.Resource, so its inherited members are reachable through Resource along
    /// with the nested types declared below.
    /// </summary>
    public class Resource : Shared.Resource
    {
        #region === Declaration ===

        /// <summary>
        /// Each const is copied into calling assemblies at compile time, so callers must be rebuilt
        /// before they see a changed value.
        /// </summary>
        public const string ProjectNameSpace = "Lorrerex.Solution.Claim";
        public const string BusinessNameSpace = "Lorrerex.Solution.Claim.Business";
        public const string Dash = "---";
        public const string IsTravelRequest = "IsTravelRequest";
        public const string IsTravelExpense = "IsTravelExpense";
        public const string IsTravelRequestDetail = "IsTravelRequestDetail";
        public const string MultipleSameTravelRequestText1 = "Travel Expense of same Travel Request has been submitted.";
        /// <summary>
        /// Ends with ": " so a transaction number appended directly to it reads as a label followed
        /// by the number.
        /// </summary>
        public const string MultipleSameTravelRequestText2 = "Previous Submitted Travel Expense Transaction No: ";
        public const string NoLimit = "No Limit";
        /// <summary>
        /// A comma-separated list of name=value browser window features: 680 wide and 450 high at
        /// top 1 and left 1, with toolbar and location off and status, resize, menubar and
        /// scrollbars on.
        /// </summary>
        public const string PopupWindowsAttribute = "height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes";
        /// <summary>
        /// An HTML fragment that renders a red asterisk; if it were HTML-encoded before output, the
        /// tags would show as text.
        /// </summary>
        public const string Required = "<font color='red'>*</font>";
        public const string SubmissionMsg = "The claim application has been submitted for approval. Please submit the actual receipt for claim verification.";
        /// <summary>
        /// UseField is the same column name that FilterTemplate.VisibleClaimableAmount tests.
        /// </summary>
        public const string TemplateColumnName = "UseField";
        public const string TableControlName = "ClaimListViewForm";
        public const string Total = "Total";

        public const string GlClass = "Standard";
        /// <summary>
        /// These are bare file names with no directory, so the folder they are read from or written
        /// to is left to the caller.
        /// </summary>
        public const string DefaultTemplate = "DefaultTemplate.xml";
        public const string InstallTemplate = "StandardInstall.xml";
        public const string SettingTemplate = "AddSettingTemplate.xml";
        public const string ApprovalTemplate = "Claim_Approval.xml";
        public const string GlTemplateFile = "Gl.xml";
        /// <summary>
        /// The three GL export names share the StdGL stem and differ by the .xls or .txt extension;
        /// ImportTransFile is the only .xlsx name.
        /// </summary>
        public const string GlExcelFile = "StdGL.xls";
        public const string GlTransExcelFile = "StdGLTrans.xls";
        public const string GlTextFile = "StdGL.txt";
        public const string ImportTransFile = "TEMPLATE_TRANS.xlsx";

        public struct Alignment
        {
            public const string Left = "Left";
            public const string Right = "Right";
            public const string Center = "Center";
        }

        /// <summary>
        /// These three strings equal Category.Cst, Category.Dep and Category.Sec, so a value taken
        /// from either struct compares equal to the other.
        /// </summary>
        public struct ApprovalCategory
        {
            public const string Cst = "CST";
            public const string Dep = "DEP";
            public const string Sec = "SEC";
        }

        public struct ApproverRole
        {
            /// <summary>
            /// "sup" is the same string Actor.IsSup tests for, and GetApproverRole gives both codes
            /// their labels.
            /// </summary>
            public const string Supervisor = "sup";
            public const string StandIn = "stin";
        }

        /// <summary>
        /// Most values are the member name in upper case, but Range is stored as "RAG". Fam and
        /// Family are two separate codes, "FAM" and "FAMILY".
        /// </summary>
        public struct Category
        {
            public const string Bcc = "BCC";
            public const string Ben = "BEN";
            public const string Clm = "CLM";
            public const string Com = "COM";
            public const string Cst = "CST";
            public const string Cty = "CTY";
            public const string Dep = "DEP";
            public const string Fam = "FAM";
            public const string Family = "FAMILY";
            public const string Job = "JOB";
            public const string Leg = "LEG";
            public const string Loc = "LOC";
            public const string Med = "MED";
            public const string Sec = "SEC";
            public const string Sub = "SUB";
            public const string Tem = "TEM";
            public const string Ttt = "TTT";
            public const string Range = "RAG";
            public const string CustomFamily = "CUSTOM_FAMILY";
            public const string CustomCategory = "CUSTOM_CATEGORY";
            public const string CategoryCode = "CODECATEGORY";
            public const string Currency = "CURRENCY";
            public const string MailCc = "MAILCC";
            public const string MailHeader = "MAILHEADER";
            public const string MailTemplate = "MAILTEMPLATE";
            public const string GlAccount = "GLACC";
            public const string GlCostCentre = "GLCSTCTR";
        }

        public struct ClaimKey
        {
            public const string General = "GENERAL";
            public const string Medical = "MEDICAL";
            /// <summary>
            /// MobilePhone is stored as "HP" and PublicTrans as "PUBTRANS", so stored data has to
            /// be compared with these values, not with the member names.
            /// </summary>
            public const string MobilePhone = "HP";
            public const string PublicTrans = "PUBTRANS";
            public const string Transport = "TRANS";
            public const string Travel = "TRAVEL";
            public const string PerDiem = "PERDIEM";
            public const string TravelRequest = "TRAVEL_REQ";
            public const string TravelExpense = "TRAVEL_EXP";
        }

        public struct Color
        {
            /// <summary>
            /// Hex colour strings in #rrggbb form. Draft, Pending, Approved, Reject and Withdraw
            /// carry status names; Blue has no status name.
            /// </summary>
            public const string Blue = "#0000ff";
            public const string Draft = "#ccfb5d";
            public const string Pending = "#ffffff";
            public const string Approved = "#fff380";
            public const string Reject = "#f778a1";
            public const string Withdraw = "#db33ff";
        }

        public struct Column
        {
            /// <summary>
            /// ClaimCode and ReceiptDate live in MEDICAL_-prefixed columns, which lines up with
            /// Table.Trans being "MEDICAL".
            /// </summary>
            public const string ClaimCode = "MEDICAL_CODE";
            public const string Code = "CODE";
            public const string ExchangeRate = "EXCHANGE_RATE";
            public const string ReceiptDate = "MEDICAL_DATE";
            public const string TemplateFile = "TEMPLATE_FILE";
        }

        /// <summary>
        /// Display kinds for form fields, numbered 1 to 16 with no member for 5. The aliases
        /// declared further down reuse a primary member's number, so Enum.ToString on such a value
        /// may return any of the names that share it.
        /// </summary>
        public enum ControlMode
        {
            /// <summary>
            /// Display as [Currency]
            /// </summary>
            [EnumDesc("Currency")]
            Dollar = 1,
            /// <summary>
            /// Display as [Datepicker]
            /// </summary>
            [EnumDesc("Datepicker")]
            Date = 2,
            /// <summary>
            /// Display as [Dropdownlist]
            /// </summary>
            [EnumDesc("Dropdownlist")]
            DropDown = 3,
            /// <summary>
            /// Has the value 3, the same as DropDown. It carries no EnumDesc, because the attribute
            /// belongs to the individual field it is written on.
            /// </summary>
            DropDownList = DropDown,
            /// <summary>
            /// Display as [FileUpload]
            /// </summary>
            [EnumDesc("FileUpload")]
            SelectAttachFileForm = 4,
            /// <summary>
            /// Display as [Numeric]
            /// </summary>
            [EnumDesc("Numeric")]
            Numeric = 6,
            /// <summary>
            /// Display as [ReadOnly]
            /// </summary>
            [EnumDesc("ReadOnly")]
            ReadOnly = 7,
            /// <summary>
            /// Display as [Time]
            /// </summary>
            [EnumDesc("Time")]
            Time = 8,
            /// <summary>
            /// Display as [Textbox]
            /// </summary>
            [EnumDesc("Textbox")]
            Text = 9,
            /// <summary>
            /// Display as [Expense]
            /// </summary>
            [EnumDesc("Expense")]
            Expense = 10,
            /// <summary>
            /// Display as [CheckBox]
            /// </summary>
            [EnumDesc("CheckBox")]
            CheckBox = 11,
            /// <summary>
            /// Display as [AutoComplete]
            /// </summary>
            [EnumDesc("AutoComplete")]
            AutoComplete = 12,
            /// <summary>
            /// Display as [AutoRunningNumber]
            /// </summary>
            [EnumDesc("AutoRunningNumber")]
            AutoRunningNumber = 13,
            /// <summary>
            /// Display as [SmartSearch]
            /// </summary>
            [EnumDesc("SmartSearch")]
            SmartSearch = 14,
            /// <summary>
            /// Display as [ParentChild]
            /// </summary>
            [EnumDesc("ParentChild")]
            ParentChild = 15,
            /// <summary>
            /// These aliases resolve to 4, 13, 4, 11 and 13. A switch on ControlMode cannot list an
            /// alias and its target as separate cases, since duplicate case values do not compile.
            /// </summary>
            FileUpload = SelectAttachFileForm,
            RunningNo = AutoRunningNumber,
            Attachment = SelectAttachFileForm, CheckBoxYesNo = CheckBox, AutoRunningNoReadOnly = AutoRunningNumber,
            /// <summary>
            /// PickListDropDown is the only new number among the trailing members (16). Unlike the
            /// documented members above, it has no EnumDesc attribute.
            /// </summary>
            PickListDropDown = 16,
            /// <summary>
            /// Short aliases: Num=6, Txt=9, DD=3, Attach=4, Lbl=7, Chk and CHK=11, RunN=13. Chk and
            /// CHK differ only in case; C# treats them as two names for the same value.
            /// </summary>
            Num = Numeric, Txt = Text, DD = DropDown, Attach = SelectAttachFileForm, Lbl = ReadOnly, Chk = CheckBox, CHK = CheckBox, RunN = AutoRunningNumber,
        }

        public struct DataFormat
        {
            /// <summary>
            /// Composite format strings for string.Format. In Date, '/' is the current culture's
            /// date separator rather than a fixed slash. string.Format(Currency, 1234.5) gives
            /// "1,234.50" under a culture with comma grouping and a point decimal.
            /// </summary>
            public const string Date = "{0:dd/MM/yyyy}";
            public const string Currency = "{0:#,##0.00}";
        }

        public struct DayType
        {
            /// <summary>
            /// GetDayType is keyed by these exact upper-case strings, so a stored day type must
            /// match one of them to find its label.
            /// </summary>
            public const string PublicHoliday = "PUBLICHOLIDAY";
            public const string Weekend = "WEEKEND";
            public const string Weekday = "WEEKDAY";
        }

        public struct Dependancy
        {
            /// <summary>
            /// Self shares the code "S" with DependantType.Self, and SelfDependant is "SD", the two
            /// single-letter codes joined.
            /// </summary>
            public const string Self = "S";
            public const string Dependant = "D";
            public const string SelfDependant = "SD";
        }

        public struct DependantType
        {
            public const string Self = "S";
            public const string PerFamily = "PF";
            public const string PerIndividual = "PI";
        }

        /// <summary>
        /// No explicit numbers, so View is 0 and Edit is 1, which makes default(DisplayMode) View.
        /// </summary>
        public enum DisplayMode
        {
            View,
            Edit
        }

        public struct Event
        {
            public const string AddNew = "ADDNEW";
            public const string AddRow = "ADDROW";
            public const string Update = "UPDATE";
            public const string Delete = "DELETE";
            public const string Submit = "SUBMIT";
        }

        /// <summary>
        /// Only two distinct values exist: Save is 0 and Set is 1. Insert and Value equal Save, and
        /// RowDataBound and ReBind equal Set. So Insert == Value is true and default(EventType) is
        /// Save.
        /// </summary>
        public enum EventType
        {
            Save,
            Set,
            Insert = Save,
            RowDataBound = Set, ReBind = Set, Value = Save
        }

        /// <summary>
        /// Actor tests Action against these strings with ordinal, case-sensitive Equals. Delete,
        /// SubmitEdit and Withdraw have no matching Do* property in Actor.
        /// </summary>
        public struct Execute
        {
            public const string Edit = "Edit";
            public const string Delete = "Delete";
            public const string Submit = "Submit";
            public const string SubmitEdit = "SubmitEdit";
            public const string Resubmit = "Resubmit";
            public const string Approve = "Approve";
            public const string Reject = "Reject";
            public const string Import = "Import";
            public const string Withdraw = "Withdraw";
        }

        /// <summary>
        /// Thirteen of the seventeen values spell a ControlMode member name exactly, such as
        /// "Dollar" or "SelectAttachFileForm", so Enum.Parse into ControlMode succeeds for them.
        /// Auto_Post_Date, Calculate, MultiSelectDDL and SelectForm match no ControlMode name, so
        /// Enum.Parse throws on them.
        /// </summary>
        public struct FieldType
        {
            public const string Attach = "SelectAttachFileForm";
            public const string AutoPostDate = "Auto_Post_Date";
            public const string AutoComplete = "AutoComplete";
            public const string AutoRunningNo = "AutoRunningNumber";
            public const string Calculate = "Calculate";
            public const string CheckBox = "CheckBox";
            public const string Currency = "Dollar";
            public const string Date = "Date";
            public const string DropDown = "DropDown";
            public const string MultiSelect = "MultiSelectDDL";
            public const string Numeric = "Numeric";
            public const string ReadOnly = "ReadOnly";
            public const string Select = "SelectForm";
            public const string Time = "Time";
            public const string Text = "Text";
            public const string SmartSearch = "SmartSearch";
            public const string ParentChild = "ParentChild";
        }

        public struct FilterTemplate
        {
            /// <summary>
            /// These expressions compare ViewFolder, and in the second case also UseField, against
            /// quoted literals. The second expression is the first narrowed to the EMPLOYER_AMOUNT
            /// field.
            /// </summary>
            public const string Visible = "ViewFolder='true'";
            public const string VisibleClaimableAmount = "ViewFolder='true' and UseField='EMPLOYER_AMOUNT'";
        }

        public struct FlowType
        {
            public const string Claim = "claim";
            public const string TravelRequest = "travelrequest";
        }

        /// <summary>
        /// Custom date and number format strings. Period is Year followed by Month, giving six
        /// digits.
        /// </summary>
        public struct Format
        {
            public const string Month = "MM";
            public const string Year = "yyyy";
            public const string Period = "yyyyMM";
            public const string Date = "dd/MM/yyyy";
            /// <summary>
            /// MMM is the current culture's abbreviated month name, so RpDate and GlDate output
            /// changes with culture. DbDate and DateTime put the year first, so their text sorts in
            /// date order.
            /// </summary>
            public const string RpDate = "dd-MMM-yyyy";
            public const string GlDate = "ddMMMyyyy";
            public const string DbDate = "yyyy-MM-dd";
            public const string DateTime = "yyyy-MM-dd HH:mm:ss";
            public const string TimeStamp = "dd/MM/yyyy HH:mm:ss";
            /// <summary>
            /// The backslash makes the colon a literal, which TimeSpan custom formats require. For
            /// a TimeSpan, hh is the hours component; for a DateTime, hh is the 12-hour clock.
            /// </summary>
            public const string Time12 = "hh\\:mm";
            public const string Time24 = "HH:mm";
            /// <summary>
            /// Seven fixed decimals with at least one integer digit: 1.5 formats as "1.5000000" and
            /// 0.25 as "0.2500000".
            /// </summary>
            public const string Rate = "#0.0000000";
            /// <summary>
            /// UniKey gives 14 digits down to the second. StandardTransNo also gives 14 digits,
            /// using a two-digit year plus hundredths of a second (ff). StandardRecordId adds
            /// milliseconds (fff) for 15 digits. Two values made within the same hundredth or
            /// thousandth of a second produce identical strings.
            /// </summary>
            public const string UniKey = "yyyyMMddHHmmss";
            public const string StandardTransNo = "yyMMddHHmmssff";
            public const string StandardRecordId = "yyMMddHHmmssfff";
            /// <summary>
            /// Six digits with no time part, so every value produced on the same day is identical.
            /// </summary>
            public const string PostTransNo = "yyMMdd";
        }

        public struct Id
        {
            /// <summary>
            /// Its value matches the name of Style.HtmlTable, while Style.HtmlTable itself holds an
            /// inline style declaration.
            /// </summary>
            public const string HtmlTable = "HtmlTable";
        }

        public struct LayoutType
        {
            public const string ReceiptHeader = "receiptHeader";
            public const string ImportTrans = "importTrans";
        }

        /// <summary>
        /// Xls and Txt alias Excel (1) and Text (2), and Csv is 3. No member is 0, so
        /// default(LedgerFormat) has no name.
        /// </summary>
        public enum LedgerFormat
        {
            Excel = 1,
            Text = 2,
            Xls = Excel, Txt = Text,
            Csv = 3
        }

        public struct Level
        {
            /// <summary>
            /// A level stored as the string "100". As text it sorts before "20", so parse it before
            /// any numeric comparison.
            /// </summary>
            public const string AdminEntry = "100";
        }

        /// <summary>
        /// Result codes for ResultItem.Status (Success passes Ok and Success).
        /// </summary>
        public enum VpStatus { Success = 1 }

        /// <summary>
        /// No explicit numbers, so the values run from Default at 0 to Error at 5.
        /// </summary>
        public enum LogType
        {
            Default,
            Mail,
            Report,
            Ledger,
            Exception,
            Error
        }

        /// <summary>
        /// OnApproved (1) and OnRejected (2) carry the same digits as MailEvent.Approved "1" and
        /// MailEvent.Rejected "2", so ((int)value).ToString() yields the matching MailEvent code.
        /// </summary>
        public enum MailCcEvent
        {
            OnApproved = 1,
            OnRejected = 2
        }

        public struct MailEvent
        {
            /// <summary>
            /// GetMailEvent labels only the first three codes. Indexing that dictionary with
            /// Withdrawn ("3") throws KeyNotFoundException.
            /// </summary>
            public const string Submitted = "0";
            public const string Approved = "1";
            public const string Rejected = "2";
            public const string Withdrawn = "3";
        }

        public struct Message
        {
            /// <summary>
            /// Placeholders are for string.Format: string.Format(Message.IsNot, "Amount",
            /// "numeric") gives "Amount is not numeric.". Templates without braces are used as they
            /// stand.
            /// </summary>
            public const string Please = "Please {0}.";
            public const string IsNot = "{0} is not {1}.";
            public const string IsUsed = "{0} is in use.";
            public const string IsUsedIn = "{0} is used in {1}.";
            public const string IsOverlapped = "{0} is overlapped.";
            public const string MustBeGreaterThan = "{0} must be greater than {1}.";
            public const string CannotBeGreaterThan = "{0} cannot be greater than {1}.";
            /// <summary>
            /// With arguments "saving" and an error text, this produces "Error Caught when saving :
            /// " followed by that text.
            /// </summary>
            public const string ErrorCaught = "Error Caught when {0} : {1}";
            public const string IsCreated = "{0} has been created.";
            public const string IsMissing = "{0} is missing.";
            public const string DeleteFrom = "Please delete from {0}.";
            public const string OneRecord = "Transaction requires at least one record.";
            public const string NoFor = "No {0} for {1}.";
            public const string NoRecord = "No records.";
            public const string NoRecordFound = "No records found.";
            public const string NoRecordToSubmit = "No records to submit.";
            public const string ExceedYearlyCount = "Only one {0} can be claimed per year.";
            public const string ExceedMonthlyCount = "Only one {0} can be claimed per month.";
            public const string ExceedLimit = "Claim amount exceeded max limit (per {0} basis).";
            public const string ExceedEntitlement = "Entitlement Exceeded. Please check YTD Entitlement.";
            /// <summary>
            /// The 1 Mbyte figure is message text only; nothing in this class checks a file size.
            /// </summary>
            public const string ExceedMaxLength = "Max length of file exceeded (max size allowed: 1 Mbyte). Please attach another file.";
            public const string StopEdit = "This claim has been processed and not allowed to edit.";
            public const string StopEditExpense = "Travel Expense cannot be edited. The travel request has not been approved yet.";
            public const string StopDelete = "Claim(s) cannot be deleted. There was a transaction already processed.";
            public const string StopRejectPendingApprove = "Claim(s) cannot be rejected. There was a transaction which has not been approved yet.";
            public const string StopRejectPaid = "Claim(s) cannot be rejected. There was a transaction which has been transfer to payroll.";
            public const string StopRejectPendingReject = "Claim(s) cannot be rejected. There was a travel expense which has not been rejected yet.";
            public const string StopSubmit = "Claim(s) cannot be submitted.";
            public const string StopApprove = "Claim(s) cannot be approved.";
            public const string StopWithdraw = "Claim(s) cannot be withdrawn";
            public const string NoBlockYearNo = "Number of block year is not defined. Please contact administrator.";
            public const string NoApprovalFlow = "Your approval flow is not found. Please contact Administrator for further assistance.";
            public const string SaveBeforeAdd = "Please save your record before add new record.";
            public const string SaveBeforeNext = "Please save your record before proceed to next step.";
        }

        public struct NegativeClaim
        {
            public const string Both = "";
            public const string Positive = "P";
            public const string Negative = "N";
        }

        public struct Page
        {
            public const string Report = "report";
            public const string Approval = "approval";
        }

        public struct ProcessMethod
        {
            /// <summary>
            /// GetProcessMethod shows these stored codes as Default and Travel Request.
            /// </summary>
            public const string Standard = "default";
            public const string Travel = "default_travel";
        }

        public struct ProrateMethod
        {
            /// <summary>
            /// Single-letter codes; GetProrateMethod labels C as Calendar Year and F as Financial
            /// Year.
            /// </summary>
            public const string CalendarYear = "C";
            public const string FinancialYear = "F";
        }

        public struct RangeEntType
        {
            public const string Age = "AGE";
            public const string Anniversary = "ANNIVERSARY";
            public const string ServiceYear = "SERVICE_YEAR";
            public const string Contract = "CONTRACT";
        }

        public struct ReportType
        {
            public const string Standard = "Standard";
            public const string Entitlement = "Entitlement";
            public const string DataDump = "DataDump";
            public const string TravelRequest = "TravelRequest";
        }

        public struct SortBy
        {
            /// <summary>
            /// Each value equals its member name, so the name read back from a sort selection is
            /// the stored value itself.
            /// </summary>
            public const string Default = "Default";
            public const string Date = "Date";
            public const string EmpNo = "EmpNo";
            public const string EmpName = "EmpName";
        }

        public struct SortTemplate
        {
            public const string ColNum = "ColNumInt";
        }

        public struct Sql
        {
            /// <summary>
            /// Reads the same table named by Table.SupAccess. Sorting by CLAIM_CODE then LEVEL
            /// returns each claim code's levels in ascending order. The square brackets quote LEVEL
            /// as an identifier in SQL Server syntax.
            /// </summary>
            public const string DefaultFlow = "select ID,CLAIM_CODE,[LEVEL],EDITABLE from CLM_SUP_ACCESS order by CLAIM_CODE,[LEVEL]";
        }

        public struct Status
        {
            /// <summary>
            /// Codes are one to three letters. ApprovedPaid "AP" and ApprovedNoPay "ANP" both start
            /// with "A", so a StartsWith("A") test would match them while an equality test against
            /// Approved would not.
            /// </summary>
            public const string Draft = "D";
            public const string Pending = "P";
            public const string Approved = "A";
            public const string Rejected = "R";
            public const string Withdraw = "W";
            public const string Cancelled = "C";
            public const string ApprovedPaid = "AP";
            public const string ApprovedNoPay = "ANP";
        }

        public struct Style
        {
            /// <summary>
            /// Class name strings for tables, rows, cells, mail backgrounds and the footer.
            /// HtmlTable differs from the rest: it is an inline style list that sets no border,
            /// full height and width, and collapsed borders.
            /// </summary>
            public const string PopupTable = "test1";
            public const string PopupTableHeader = "test2";
            public const string PopupTableRow = "test3";
            public const string PopupAlternateTableRow = "test4";
            public const string NormalTable = "test5";
            public const string ReceiptTable = "test6";
            public const string TableRow = "test7";
            public const string NormalTableRow = "test8";
            public const string TableCell = "test9";
            public const string NormalTableCell = "test10";
            public const string AlternateTableRow = "test11";
            public const string NormalAlternateTableRow = "test12";
            public const string MailTemplateBg = "test13";
            public const string MailTemplateAlternateBg = "test14";
            public const string TableFooter = "test15";
            public const string HtmlTable = "border-style:None;height:100%;width:100%;border-collapse:collapse;";
        }

        public struct SubClaimMethod
        {
            /// <summary>
            /// GetSubClaimMethod labels eight of these nine codes. Entitlement ("E") has no entry,
            /// so a dropdown built from that dictionary cannot offer it.
            /// </summary>
            public const string PerRecord = "R";
            public const string PerTransaction = "T";
            public const string PerDay = "D";
            public const string PerMonth = "M";
            public const string OncePerMonth = "PM";
            public const string PerYear = "Y";
            public const string OncePerYear = "O";
            public const string BlockYear = "BY";
            public const string Entitlement = "E";
        }

        public struct Table
        {
            /// <summary>
            /// Physical table names. Most carry a CLM_ or TRV_ prefix, while CODE, FAMILY,
            /// EMPLOYEE, MEDSCH and MEDICAL do not. Trans is "MEDICAL", not a TRANS-style name.
            /// </summary>
            public const string Code = "CODE";
            public const string Family = "FAMILY";
            public const string Employee = "EMPLOYEE";
            public const string Approval = "CFG_APPROVAL";
            public const string MedSch = "MEDSCH";
            public const string Trans = "MEDICAL";
            public const string TravelTrans = "TRV_TRANS";
            public const string TravelTransDetail = "TRV_TRANS_DTL";
            public const string TransFlow = "CLM_APPROVAL";
            public const string Currency = "CLM_CURRENCY";
            public const string CurrenctDetail = "CLM_CURRENCY_DTL";
            public const string GlEmpMapping = "CLM_GL_EMP_MAPPING";
            public const string GlMapping = "CLM_GL_MAPPING";
            public const string GlTemplate = "CLM_GL_TEMPLATE";
            public const string GroupField = "CLM_GROUPFIELD";
            public const string GroupFieldDetail = "CLM_GROUPFIELD_DTL";
            public const string MailCc = "CLM_MAIL_CC";
            public const string MailCcDetail = "CLM_MAIL_CC_DTL";
            public const string MailCcRoute = "CLM_MAIL_CC_ROUTE";
            public const string MailHeader = "CLM_MAIL_HEADER";
            public const string MailHeaderDetail = "CLM_MAIL_HEADER_DTL";
            public const string MailRoute = "CLM_MAIL_ROUTE";
            public const string MailTemplate = "CLM_MAIL_TEMPLATE";
            public const string MailTemplateDetail = "CLM_MAIL_TEMPLATE_DTL";
            public const string News = "CLM_NEWS";
            public const string PerDiem = "CLM_PER_DIEM";
            public const string Setting = "CLM_SETTING";
            public const string SupAccess = "CLM_SUP_ACCESS";
            public const string TravelSetting = "TRV_SETTING";
        }

        public struct VerticalAlignment
        {
            public const string Top = "Top";
            public const string Middle = "Middle";
            public const string Bottom = "Bottom";
        }

        public static class TransportMode
        {
            /// <summary>
            /// Field is static, so one value is shared by every thread and caller in the process
            /// until it is reassigned. It starts out null.
            /// </summary>
            public static string Field { get; set; }
        }

        public struct ViewState
        {
            /// <summary>
            /// Each key string is distinct and prefixed "Vs". FieldForm's value is "VsFieldType",
            /// so look keys up through the constant, not by reconstructing them from member names.
            /// </summary>
            public const string AppCategory = "VsApprovalCategoty";
            public const string Approver = "VsApprover";
            public const string BenefitScheme = "VsBenefitScheme";
            public const string Chart = "VsChart";
            public const string Code = "VsCode";
            public const string Company = "VsCompany";
            public const string Copied = "VsCopied";
            public const string CostCentre = "VsCostCentre";
            public const string Country = "VsCountry";
            public const string DrCr = "VsDrCr";
            public const string Employee = "VsEmployee";
            public const string Expense = "VsExpense";
            public const string ExpenseId = "VsExpenseId";
            public const string ExpenseSetting = "VsExpenseSetting";
            public const string ExpenseSettingOrigin = "VsExpenseSettingOrigin";
            public const string FieldName = "VsFieldName";
            public const string FieldForm = "VsFieldType";
            public const string File = "VsFile";
            public const string FlowGroup = "VsFlowGroup";
            public const string From = "VsFrom";
            public const string MapClaim = "VsMapClaim";
            public const string Other = "VsOther";
            public const string Report = "VsReport";
            public const string Request = "VsRequest";
            public const string RequestId = "VsRequestId";
            public const string RequestSetting = "VsRequestSetting";
            public const string SettingKey = "VsSettingKey";
            public const string SubClaim = "VsSubClaim";
            public const string Template = "VsTemplate";
            public const string To = "VsTo";
            public const string TransNo = "VsTransNo";
            public const string UniqueKey = "VsUniqueKey";
            public const string Year = "VsYear";
        }

        /// <summary>
        /// For extenions constants only
        /// </summary>
        public static class Variable
        {
            /// <summary>
            /// These static properties keep one value for the whole process. RecordIds starts null,
            /// so a list must be assigned before anything is added to it.
            /// </summary>
            public static string AlertMessage { get; set; }
            public static string ErrorMessage { get; set; }
            public static List<string> RecordIds { get; set; }
        }

        /// <summary>
        /// Allowed on enum fields and enum types. AllowMultiple keeps its default of false, so each
        /// member carries at most one description.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum)]
        public sealed class EnumDescAttribute : System.Attribute
        {
            /// <summary>
            /// The setter is private and only the constructor assigns it, so a description cannot
            /// change after the attribute is created.
            /// </summary>
            public String Description { get; private set; }
            public EnumDescAttribute(String description)
            {
                this.Description = description;
            }
        }
        #endregion

        #region === Use By Dropdown ===

        /// <summary>
        /// Each dictionary property below builds a new Dictionary on every read, so a caller may
        /// modify its copy without affecting others. A duplicate key in an initializer would throw
        /// ArgumentException on each read, not once at startup.
        /// </summary>
        public static Dictionary<string, string> GetProcessMethod
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        ProcessMethod.Standard,
                        "Default"
                    },
                    {
                        ProcessMethod.Travel,
                        "Travel Request"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetProrateMethod
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        ProrateMethod.CalendarYear,
                        "Calendar Year"
                    },
                    {
                        ProrateMethod.FinancialYear,
                        "Financial Year"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetSubClaimMethod
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        SubClaimMethod.PerRecord,
                        "Per Record"
                    },
                    {
                        SubClaimMethod.PerTransaction,
                        "Per Transaction"
                    },
                    {
                        SubClaimMethod.PerDay,
                        "Per Day"
                    },
                    {
                        SubClaimMethod.PerMonth,
                        "Per Month"
                    },
                    {
                        SubClaimMethod.OncePerMonth,
                        "Once Per Month"
                    },
                    {
                        SubClaimMethod.PerYear,
                        "Per Year"
                    },
                    {
                        SubClaimMethod.OncePerYear,
                        "Once Per Year"
                    },
                    {
                        SubClaimMethod.BlockYear,
                        "Block Year"
                    }
                };
            }
        }

        /// <summary>
        /// Labels five of the eight Status codes. Cancelled, ApprovedPaid and ApprovedNoPay have no
        /// entry, so check with TryGetValue or ContainsKey before indexing with them.
        /// </summary>
        public static Dictionary<string, string> GetClaimStatus
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        Status.Draft,
                        "Draft"
                    },
                    {
                        Status.Pending,
                        "Pending"
                    },
                    {
                        Status.Approved,
                        "Approved"
                    },
                    {
                        Status.Rejected,
                        "Rejected"
                    },
                    {
                        Status.Withdraw,
                        "Withdrawn"
                    }
                };
            }
        }

        /// <summary>
        /// The approval-decision subset, holding only the Approved and Rejected codes.
        /// </summary>
        public static Dictionary<string, string> GetClaimApproveStatus
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        Status.Approved,
                        "Approved"
                    },
                    {
                        Status.Rejected,
                        "Rejected"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetDayType
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        DayType.Weekday,
                        "Weekday"
                    },
                    {
                        DayType.Weekend,
                        "Weekend"
                    },
                    {
                        DayType.PublicHoliday,
                        "Public Holiday"
                    }
                };
            }
        }

        /// <summary>
        /// Keys are digit strings with no named constant behind them, so a stored per diem event
        /// must be exactly "0", "1" or "2" to find its label.
        /// </summary>
        public static Dictionary<string, string> GetPerDiemEvent
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        "1",
                        "Depart"
                    },
                    {
                        "0",
                        "Full Day"
                    },
                    {
                        "2",
                        "Return"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetRangeEntType
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        RangeEntType.Age,
                        "Age"
                    },
                    {
                        RangeEntType.Anniversary,
                        "Anniversary"
                    },
                    {
                        RangeEntType.ServiceYear,
                        "Service Year"
                    },
                    {
                        RangeEntType.Contract,
                        "Contract"
                    }
                };
            }
        }

        /// <summary>
        /// The default comparer is ordinal and case-sensitive, so "dr" finds nothing while "DR"
        /// finds Debit.
        /// </summary>
        public static Dictionary<string, string> GetDrCr
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        "DR",
                        "Debit"
                    },
                    {
                        "CR",
                        "Credit"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetApproverRole
        {
            get
            {
                // Uses the ApproverRole codes as keys, so "sup" here is the same string
                // Actor.IsSup checks.
                return new Dictionary<string, string>
                {
                    {
                        ApproverRole.Supervisor,
                        "Supervisor"
                    },
                    {
                        ApproverRole.StandIn,
                        "Stand In"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetMailEvent
        {
            get
            {
                // Keyed by MailEvent.Submitted, Approved and Rejected only.
                return new Dictionary<string, string>
                {
                    {
                        MailEvent.Submitted,
                        "On Submitted"
                    },
                    {
                        MailEvent.Approved,
                        "On Approved"
                    },
                    {
                        MailEvent.Rejected,
                        "On Rejected"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetMailHeaderTable
        {
            get
            {
                // Key and value are both the table name, Table.Trans ("MEDICAL") and
                // Table.Employee, so the label shown is the raw table name.
                return new Dictionary<string, string>
                {
                    {
                        Table.Trans,
                        Table.Trans
                    },
                    {
                        Table.Employee,
                        Table.Employee
                    }
                };
            }
        }

        public static Dictionary<string, string> GetMailHeaderEmpTable
        {
            get
            {
                // Keys are column names and values are labels. The label need not echo the column:
                // OCCUPATION_CODE shows as Designation and EMAIL_AC_NO as Mail Address.
                return new Dictionary<string, string>
                {
                    {
                        "EMP_NO",
                        "Employee No."
                    },
                    {
                        "EMP_NAME",
                        "Employee Name"
                    },
                    {
                        "OCCUPATION_CODE",
                        "Designation"
                    },
                    {
                        "DEPARTMENT_CODE",
                        "Department"
                    },
                    {
                        "COST_CENTRE_CODE",
                        "Cost Centre"
                    },
                    {
                        "DIVISION_CODE",
                        "Division"
                    },
                    {
                        "LOCATION_CODE",
                        "Location"
                    },
                    {
                        "EMAIL_AC_NO",
                        "Mail Address"
                    },
                    {
                        "DOB",
                        "Date of Birthday"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetMailHeaderTransTable
        {
            get
            {
                // All five keys also appear in GetReservedColumns. PERIOD_TO_TRANSFER is labelled
                // Claim Period and CURR_SUP_NO is labelled Supervisor.
                return new Dictionary<string, string>
                {
                    {
                        "TRANS_NO",
                        "Transaction No."
                    },
                    {
                        "APPLY_DATE",
                        "Creation Date"
                    },
                    {
                        "STATUS",
                        "Claim Status"
                    },
                    {
                        "PERIOD_TO_TRANSFER",
                        "Claim Period"
                    },
                    {
                        "CURR_SUP_NO",
                        "Supervisor"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetGlTable
        {
            get
            {
                // Holds the same two table names as GetGlTableList, plus "OTHER", which is a
                // literal here rather than a Table constant.
                return new Dictionary<string, string>
                {
                    {
                        Table.Trans,
                        Table.Trans
                    },
                    {
                        Table.Employee,
                        Table.Employee
                    },
                    {
                        "OTHER",
                        "OTHER"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetTravelRequestField
        {
            get
            {
                // Every value is the type name "string", so all thirteen travel request fields,
                // the date fields included, are listed as text.
                return new Dictionary<string, string>
                {
                    {
                        "START_DATE",
                        "string"
                    },
                    {
                        "END_DATE",
                        "string"
                    },
                    {
                        "DEPARTURE",
                        "string"
                    },
                    {
                        "DESTINATION",
                        "string"
                    },
                    {
                        "AIRLINE_CLASS",
                        "string"
                    },
                    {
                        "PURCHASE_INSURANCE",
                        "string"
                    },
                    {
                        "NO_OF_NIGHT_STAY",
                        "string"
                    },
                    {
                        "SEAT_LOCATION",
                        "string"
                    },
                    {
                        "PREFERRED_HOTEL",
                        "string"
                    },
                    {
                        "PREFERRED_AIRLINE",
                        "string"
                    },
                    {
                        "TRAVEL_TYPE",
                        "string"
                    },
                    {
                        "PURPOSE",
                        "string"
                    },
                    {
                        "REMARKS",
                        "string"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetGlOtherField
        {
            get
            {
                // The SUP_1_ and SUP_2_ keys cover two approver levels, each with a date, a name
                // and a number.
                return new Dictionary<string, string>
                {
                    {
                        "ACCOUNT_CODE_DESC",
                        "Account Desc"
                    },
                    {
                        "ACCOUNT_CODE",
                        "Account Code"
                    },
                    {
                        "CREDIT",
                        "Credit"
                    },
                    {
                        "DEBIT",
                        "Debit"
                    },
                    {
                        "CURRENT_DATE",
                        "Current Date"
                    },
                    {
                        "VENDOR_CODE",
                        "Vendor Code"
                    },
                    {
                        "SUP_1_DATE",
                        "Lv1 Approver Date"
                    },
                    {
                        "SUP_1_NAME",
                        "Lv1 Approver Name"
                    },
                    {
                        "SUP_1_NO",
                        "Lv1 Approver No"
                    },
                    {
                        "SUP_2_DATE",
                        "Lv2 Approver Date"
                    },
                    {
                        "SUP_2_NAME",
                        "Lv2 Approver Name"
                    },
                    {
                        "SUP_2_NO",
                        "Lv2 Approver No"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetDependancy
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        Dependancy.Self,
                        "Self"
                    },
                    {
                        Dependancy.Dependant,
                        "Dependant"
                    },
                    {
                        Dependancy.SelfDependant,
                        "Self and Dependant"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetDependantType
        {
            get
            {
                // The keys are the DependantType codes; Self here is the same "S" used by
                // GetDependancy.
                return new Dictionary<string, string>
                {
                    {
                        DependantType.Self,
                        "Self"
                    },
                    {
                        DependantType.PerFamily,
                        "Per Family"
                    },
                    {
                        DependantType.PerIndividual,
                        "Per Individual"
                    }
                };
            }
        }

        public static Dictionary<string, string> GetNegativeClaim
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {
                        NegativeClaim.Both,
                        ""
                    },
                    {
                        NegativeClaim.Positive,
                        "Positive only"
                    },
                    {
                        NegativeClaim.Negative,
                        "Negative only"
                    }
                };
            }
        }

        public static Dictionary<string, string> Pages
        {
            get
            {
                // Keyed by the lower-case Page values "report" and "approval".
                return new Dictionary<string, string>
                {
                    {
                        Page.Report,
                        "Report"
                    },
                    {
                        Page.Approval,
                        "Approval"
                    }
                };
            }
        }

        public static Dictionary<string, string> Roles
        {
            get
            {
                // Lists emp, sup, entry and hr, the codes Actor checks. "admin", which
                // Actor.IsAdmin also accepts, has no label here.
                return new Dictionary<string, string>
                {
                    {
                        "emp",
                        "Employee"
                    },
                    {
                        "sup",
                        "Supervisor"
                    },
                    {
                        "entry",
                        "Entry Officer"
                    },
                    {
                        "hr",
                        "HR"
                    }
                };
            }
        }

        public static List<string> GetReservedColumns
        {
            get
            {
                // A new List is built on each read. Contains on it is case-sensitive, so "STATUS"
                // is found but "status" is not.
                return new List<string>
                {
                    "ID",
                    "EMPCODE",
                    "MEDICAL_CODE",
                    "DATE_SERIALNUM",
                    "CLAIM_AMOUNT",
                    "CLAIM_APPROVED",
                    "EMPLOYER_PERCENT",
                    "EMPLOYEE_PERCENT",
                    "EMPLOYEE_AMOUNT",
                    "TRANSFER_TO_PAYROLL",
                    "PERIOD_TO_TRANSFER",
                    "CYCLE",
                    "ALLW_DED_CODE",
                    "IS_ALLOWANCE",
                    "CYEAR",
                    "CYEAR",
                    "STATUS",
                    "MEDICAL_NO",
                    "REASON_REJECTION",
                    "APPROVED_DATE",
                    "APPLY_DATE",
                    "C1",
                    "C2",
                    "C3",
                    "C4",
                    "C5",
                    "C6",
                    "DAYALLOW",
                    "BATCH_NO",
                    "TRANS_NO",
                    "REC_ID",
                    "ENTERED_BY",
                    "CURR_SUP_NO",
                    "CURR_STANDIN",
                    "PROCESS_STATE",
                    "REASON_AMENDMENT",
                    "AMENDED_BY",
                    "AMENDED_DATE",
                    "EXCEEDED_AMOUNT",
                    "SUBMITTED_DATETIME",
                    "SUBMITTED_BY",
                    "MODIFIED_DATETIME",
                    "MODIFIED_BY",
                    "TRAVEL_REQ_TRANS_NO",
                    "SORT_NO",
                    "IS_COPIED"
                };
            }
        }

        public static List<string> GetRemovedColumns
        {
            get
            {
                // No name in this list appears in GetReservedColumns; BATCH and REASON differ from
                // the reserved BATCH_NO and REASON_REJECTION.
                return new List<string>
                {
                    "APPLY_PERSON",
                    "APPROVED_PERSON",
                    "BNO",
                    "CASH_ADVANCE",
                    "CURR_STANDIN_S1",
                    "CURR_SUPERVISOR_CODE_S1",
                    "DAYOFWEEK",
                    "DEAL_AMT",
                    "DEAL_CODE",
                    "DEDUCTMSA",
                    "DIEM",
                    "FROM_DATE",
                    "GSTCODE",
                    "GSTRATE",
                    "REF_NO",
                    "TO_CATEGORY",
                    "TO_DATE",
                    "USEDMSA",
                    "AC_CODE",
                    "BATCH",
                    "CO_ID",
                    "CURR_SUPERVISOR_CODE",
                    "EXG_RATE",
                    "REASON",
                    "DEPARTURE_FROM",
                    "ORDERING"
                };
            }
        }

        #endregion

        public static List<string> GetGlTableList
        {
            // Returns a new two-item List on each read, holding the same table names as the first
            // two GetGlTable keys.
            get { return new List<string> { Resource.Table.Trans, Resource.Table.Employee }; }
        }
        
    }
}

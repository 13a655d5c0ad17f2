/*
 * Central catalog of fixed text and codes: user-facing messages grouped by kind, language codes,
 * control names and prefixes, database and environment codes, format patterns and a few enums.
 * Templates with {0}, {1} or {2} are composite-format strings for string.Format, which throws if
 * fewer arguments are passed than the highest placeholder needs. Const fields are compiled into
 * callers as literals, while static string fields are ordinary fields that any code can reassign
 * at run time. The Error texts are what CustomException.Message returns for its mapped types.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Shared
{
    public class Resource
    {
        /// <summary>Save button actions of the setup pages (their text is the name).</summary>
        public enum CommandActions { Insert, Update }

        /// <summary>
        /// Maps each language code to its display name. Language below has constants only for En
        /// and Zh, so the two Myanmar codes appear only here. As a mutable static field, any code
        /// can add or replace entries for the whole process.
        /// </summary>
        public static Dictionary<string, string> Languages = new Dictionary<string, string>() { { "En", "English" }, { "Zh", "Chinese" }, { "Mm-Zg", "Myanmar (Zaw Gyi)" }, { "Mm-M3", "Myanmar (Myanmar 3)" } };

        public class Messages
        {
            /// <summary>
            /// Warning and prompt texts. The first eleven are const and the rest are static strings
            /// that can be changed at run time.
            /// </summary>
            public struct Alert
            {
                public const string NotAllowToCurrentAction = "Not allowed to perform this action.";
                public const string NotAllowToSave = "Not allowed to save current record.";
                public const string NotAllowToApprove = "Not allowed to approve current record.";
                public const string NotAllowToReject = "Not allowed to reject current record.";
                public const string NotAllowToDelete = "Not allowed to delete current record.";
                public const string NotAllowToEdit = "Not allowed to edit current record.";
                public const string NotAllowToView = "Not allowed to view current record.";
                public const string UnableToSendEmail = "Email unable to send.";
                public const string ExceedLicenseCount = "Login user exceed license count.";
                public const string InvalidLicenseCount = "Invalid license count.";
                public const string SureToDelete = "Are you sure to delete the record?";
                public static string SelectBlank = "Please select blank record.";
                public static string SelectDraft = "Please select draft record.";
                public static string SelectPending = "Please select pending record.";
                public static string SelectPendingReject = "Please select pending or rejected record.";
                public static string SelectAtLeastOne = "Please select at least one record.";
                public static string SelectPendingForResubmit = "Please select pending record for resubmit.";
                public static string SelectPendingForWithdraw = "Please select pending record for withdraw.";
                public static string SelectPendingForApprove = "Please select pending record for approve.";
                public static string SelectPendingForReject = "Please select pending record for reject.";
                /// <summary>
                /// Each {0} template takes one argument, e.g. string.Format(RequireInput,
                /// InstantWord.EmpNo) gives "Please input employee no.".
                /// </summary>
                public static string RequireInput = "Please input {0}.";
                public static string RequireSelect = "Please select {0}.";
                public static string RequireApproval = "Approval Setup is not defined.";
                public static string RequireSave = "Please save {0}.";
                public static string Invalid = "Invalid {0}.";
                /// <summary>
                /// Takes three arguments in order name, low, high: ("Age", 18, 60) gives "Age must
                /// be between 18 and 60.".
                /// </summary>
                public static string ValueBetweenAnd = "{0} must be between {1} and {2}.";
                public static string NoRecordExisted = "No record existed.";
                public static string RecordExisted = "Record existed.";
                public static string NoFound = "There's no {0} found.";

                /// <summary>
                /// Takes two arguments: {0} follows the LoginId label and {1} follows the Database
                /// label.
                /// </summary>
                public static string SessionAlreadyExist = "Another browser tab is currently opened. Please logout from the other session before continue. LoginId:{0} Database:{1}";
                /// <summary>
                /// The five-minute wait is only wording; nothing here enforces it.
                /// </summary>
                public static string UserAlreadyLogin = "User already log into the system. Please try again after 5 mins.";
                public static string ContactAdmin = "Please contact the System Administrator.";
                public static string SessionTimeout = "Session timed out after a long time of inactivity.";
                public static string PageExpired = "Page has been Expired.";
                public static string InvalidLoginKey = "Invalid Login Key.";
                public static string InvalidMobileKey = "Invalid Mobile Key.";
                public static string InvalidCredential = "Invalid Credential.";
                public static string DuplicateCredential = "Duplicate Credential.";
                public static string UnauthorisedAccess = "Unauthorised Access.";
                public static string IllegalPage = "Illegal page by {0}.";
                public static string IllegalReferer = "Illegal referer from {0}."; 
                public static string IllegalSession = "Illegal session.";
                public static string IllegalPostBack = "Illegal post back found.";
                public static string IllegalInput = "Illegal input found.";
                public static string IllegalQueryString = "Illegal querystring.";
                public static string MaintenanceMode = "This web site is currently under maintenance, please try later.";
                /// <summary>
                /// {0} is the remaining day count, e.g. 7 gives "Your password will expire in 7
                /// days.".
                /// </summary>
                public static string PasswordExpired = "Your password will expire in {0} days.";
                public static string PasswordSimilar = "Your password has been used before. Please change other password.";
            }

            public struct Board
            {
                /// <summary>
                /// Two arguments, count then place: 3 and "Leave" give "You have 3 pending
                /// record(s) in Leave.".
                /// </summary>
                public static string Pending = "You have {0} pending record(s) in {1}.";
            }

            /// <summary>
            /// Error texts. FailOpenDb, FailOpenTable, FailSaveData, FailInsertRecord,
            /// FailUpdateRecord, FailDeleteRecord, BeingUsed and RecordExist are the eight that
            /// CustomException.Message maps from ExceptionType.
            /// </summary>
            public struct Error
            {
                public const string FailOpenDb = "Fail to open database.";
                public const string FailOpenTable = "Fail to open table.";
                public const string FailDeleteData = "Fail to delete data.";
                public const string FailLoadData = "Fail to load data from excel.";
                public const string FailSaveData = "Fail to save data.";
                public const string FailSaveFile = "Fail to save file.";
                public const string FailSubmitRecord = "Fail to submit record.";
                public const string FailInsertRecord = "Fail to insert record.";
                public const string FailUpdateRecord = "Fail to update record.";
                public const string FailDeleteRecord = "Fail to delete record.";
                public const string FailNotification = "Notification is failed.";
                public const string FailToAttachFile = "Fail to attach file.";
                /// <summary>
                /// {0} goes before the fixed text, e.g. "Photo" gives "Photo file path is
                /// missing.".
                /// </summary>
                public const string FailFilePath = "{0} file path is missing.";
                public const string FailSendMail = "Fail to send mail.";
                public const string BeingUsed = "Record is being used by another process.";

                public const string InUsed = "Code is in used.";
                public const string RecordExist = "Same record exists.";
                public const string RecordNotFound = "Record not found.";

                public const string InvalidAccess = "Invalid access.";
                public const string InvalidFile = "Invalid file.";
                public const string IllegalFile = "Illegal file.";

                public const string InvalidValue = "Invalid value.";
                public const string InvalidFileFormat = "Invalid file format.";
                public const string InvalidDateFormat = "Invalid date format.";
                public const string InvalidDateRange = "Invalid date range.";
                public const string ExceedFileSize = "Exceed file size.";

                public const string MissingRecordId = "Record Id is missing.";
                /// <summary>
                /// {0} is the missing item, e.g. "Record Id" gives "Record Id is missing.".
                /// </summary>
                public const string MissingRecord = "{0} is missing.";

                public const string NoConfiguration = "No Configuration.";
                public const string EmpNotFound = "Employee is not found.";
                /// <summary>
                /// {0} is the profile setting, e.g. "Bank account" gives "Bank account in emp
                /// profile is required.".
                /// </summary>
                public const string EmpSettingRequired = "{0} in emp profile is required.";
                public const string EmpMobileNoRequired = "Mobile number is required. Kindly inform HR to update the mobile number.";
                public const string PasswordExpired = "Password expired.";
                public const string InvalidUser = "Invalid user.";
                public const string InvalidPassword = "Invalid password.";
                public const string InvalidOneTimePassword = "Invalid OTP.";
                public const string NotAllowedToRecalcuateDistributionScore = "Not allow to recalculate distribution. System found invalid score";
                public const string FileQuarantined = "File is quarantined.";
            }

            /// <summary>
            /// Lower-case nouns that read correctly inside the Alert templates, as in the
            /// RequireInput example.
            /// </summary>
            public struct InstantWord
            {
                public const string EmpNo = "employee no";
                public const string Record = "record";
            }

            /// <summary>
            /// Confirmation prompts. Each name here also exists in Success, so a prompt and its
            /// result can be picked by the same member name.
            /// </summary>
            public struct Proceed
            {
                public const string SubmitRecord = "Proceed to submit record(s)?";
                public const string ConfirmRecord = "Proceed to confirm record(s)?";
                public const string ReSubmitRecord = "Proceed to re-submit record(s)?";
                public const string SaveRecord = "Proceed to save record(s)?";
                public const string InsertRecord = "Proceed to insert record(s)?";
                public const string UpdateRecord = "Proceed to update record(s)?";
                public const string DeleteRecord = "Proceed to delete record(s)?";
                public const string ApproveRecord = "Proceed to approve record(s)?";
                public const string RejectRecord = "Proceed to reject record(s)?";
                public const string WithdrawRecord = "Proceed to withdraw record(s)?";
                public const string CancelRecord = "Proceed to cancel record(s)?";
                public const string CopyRecord = "Proceed to copy record(s)?";
                public const string UploadFile = "Proceed to upload record(s)?";
                public const string UploadPhoto = "Proceed to upload photo(s)?";
                public const string ImportRecord = "Proceed to import record(s)?";
                public const string ResetStatus = "Proceed to reset status?";
            }

            /// <summary>
            /// Completion texts that mirror Proceed, plus extra results for mail, password, period,
            /// OTP and access requests.
            /// </summary>
            public struct Success
            {
                public const string SubmitRecord = "Record has been submitted.";
                public const string ConfirmRecord = "Record has been confirmed.";
                public const string ReSubmitRecord = "Record has been re-submitted.";
                public const string SaveRecord = "Record has been saved.";
                public const string InsertRecord = "Record has been inserted.";
                public const string UpdateRecord = "Record has been updated.";
                public const string DeleteRecord = "Record has been deleted.";
                public const string ApproveRecord = "Record has been approved.";
                public const string RejectRecord = "Record has been rejected.";
                public const string WithdrawRecord = "Record has been withdrawn.";
                public const string CancelRecord = "Record has been cancelled.";
                public const string CopyRecord = "Record has been copied.";
                public const string UploadFile = "File has been uploaded.";
                public const string UploadPhoto = "Photo has been uploaded.";
                public const string ImportRecord = "Record has been imported.";
                public const string MailSent = "Mail has been sent.";
                public const string MessageSent = "Message has been sent.";
                public const string PasswordChanged = "Password has been changed.";
                public const string PasswordMatched = "Password matched.";
                public const string TemporaryPassword = "Temporary Password has been created.";
                public const string PeriodChanged = "Period has been changed.";
                public const string ResetStatus = "Status has been reset.";
                public const string NoAction = "No Action.";
                /// <summary>
                /// Only a leading fragment goes in {0}; the rest is printed as literal xxx@xxx, so
                /// "jo" gives "OTP has been sent to email joxxx@xxx".
                /// </summary>
                public const string MailSentTo = "OTP has been sent to email {0}xxx@xxx";
                /// <summary>
                /// {0} follows a fixed xxxx- mask, e.g. "5678" gives "OTP has been sent to mobile
                /// no xxxx-5678.".
                /// </summary>
                public const string SmsSentTo = "OTP has been sent to mobile no xxxx-{0}.";
                public const string RequestSentTo = "Request for access granted has been sent to email {0}xxx@xxx";
                public const string WaitingAccessGranted = "Waiting for access granted from {0}.";
            }

            public struct Title
            {
                public const string Success = "Success";
                public const string Fail = "Fail";
            }

            /// <summary>The role codes a page's Role attribute lists.</summary>
            public struct AccessRights
            {
                public const string Hr = "hr";
                public const string Entry = "entry";
                public const string Supervisor = "sup";
                public const string Employee = "emp";
                public const string Admin = "admin";
            }
        }

        public class Statements
        {
            /// <summary>
            /// Takes two field names filled in order; the text then asks the user to press Submit.
            /// </summary>
            public const string ForgotPassword = "Please enter your {0} and {1} then follow by Submit button.";
        }

        /// <summary>
        /// Static rather than const, so these display names can be reassigned at run time.
        /// </summary>
        public struct ControlName
        {
            public static string Emp = "Employee";
            public static string Leave = "Leave";
        }

        /// <summary>
        /// Control type names as text, then the lower-case prefixes for control ids.
        /// </summary>
        public struct ControlType
        {
            public const string Label = "Label";
            public const string TextBox = "TextBox";
            public const string TextArea = "TextArea";
            public const string DropDownList = "DropDownList";
            public const string CheckBox = "CheckBox";
            public const string RadioButton = "RadioButton";
            public const string DatePicker = "DatePicker";
            public const string LinkButton = "LinkButton";
            
            /// <summary>
            /// The prefix is joined to a name to form an id, e.g. TextBoxPrefix + "Name" gives
            /// "txtName".
            /// </summary>
            public const string TextBoxPrefix = "txt";
            public const string LabelPrefix = "lbl";
            public const string DropDownListPrefix = "ddl";
            public const string CheckBoxPrefix = "chk";
            public const string MultiSelectPrefix = "mls";
            public const string Password = "Password";
        }

        /// <summary>
        /// Upper-case database type codes. Plain string comparison with them is case-sensitive, so
        /// "sql" does not equal Sql.
        /// </summary>
        public struct DbType
        {
            public const string Ads = "ADS";
            public const string Sql = "SQL";
            public const string Azure = "AZURE";
        }

        public struct Enviroment
        {
            public const string Windows = "Windows";
            public const string Web = "Web";
            public const string Mobile = "Mobile";
        }

        /// <summary>
        /// Each of these two keys holds exactly its own name as its value.
        /// </summary>
        public const string FieldGroup = "FieldGroup";

        public const string DisplayField = "DisplayField";

        public struct ExceptionSource
        {
            public const string RunTime = "RunTime";
            public const string Validation = "Validation";
        }

        /// <summary>
        /// Patterns for DateTime.ToString and numeric ToString. Each Eval variant wraps the same
        /// pattern in {0:...} for composite formatting, as in string.Format(EvalNumberFormat, 5000)
        /// giving "5,000".
        /// </summary>
        public struct Formats
        {
            /// <summary>
            /// Day first with abbreviated month; MMM takes the month name from the current culture.
            /// </summary>
            public const string DateFormat = "dd MMM yyyy";
            /// <summary>
            /// Same parts as DateFormat, but with the month first.
            /// </summary>
            public const string SqlDateFormat = "MMM dd yyyy";
            /// <summary>
            /// h, m and s have no leading zero, so 9:05:07 in the evening prints as "9:5:7 PM". tt
            /// is the culture's AM/PM designator.
            /// </summary>
            public const string DateTimeFormat = "dd MMM yyyy h:m:s tt";
            public const string EvalDateFormat = "{0:dd MMM yyyy}";
            public const string EvalDateTimeFormat = "{0:dd MMM yyyy h:m:s tt}";
            /// <summary>
            /// $ is a literal in a custom numeric pattern: 1234.5 formats as "$ 1,234.50". The
            /// separators come from the current culture.
            /// </summary>
            public const string MoneyFormat = "$ #,##0.00";
            public const string EvalMoneyFormat = "{0:$ #,##0.00}";
            /// <summary>
            /// Same pattern as DecimalFormat: 1234.567 gives "1,234.57".
            /// </summary>
            public const string WeightFormat = "#,##0.00";
            public const string EvalWeightFormat = "{0:#,##0.00}";
            public const string DecimalFormat = "#,##0.00";
            public const string EvalDecimalFormat = "{0:#,##0.00}";
            /// <summary>
            /// Fixed unit texts: the $ of the money pattern, and a gram suffix with a leading
            /// space.
            /// </summary>
            public const string SubStringForMoneyFormat = "$";
            public const string SubStringForWeightFormat = " g";
            /// <summary>
            /// Rounds to whole units: 1234567.8 gives "1,234,568".
            /// </summary>
            public const string NumberFormat = "#,##0";
            public const string EvalNumberFormat = "{0:#,##0}";
            /// <summary>
            /// In .NET custom formats / is replaced by the culture's date separator, so the output
            /// is not always slash-separated.
            /// </summary>
            public const string DayMonthYearFormat = "dd/MM/yyyy";
            /// <summary>
            /// Six digits, year then month, with no separator.
            /// </summary>
            public const string PeriodFormat = "yyyyMM";
        }

        /// <summary>
        /// Success has the same value as in Title and MailStatus, but Failed differs from their
        /// Fail, so these results cannot be compared with each other.
        /// </summary>
        public struct JsonReturnMessage
        {
            public const string Success = "Success";
            public const string Failed = "Failed";
            public const string Error = "Error";
        }

        /// <summary>
        /// Constants cover only the first two codes in Languages.
        /// </summary>
        public struct Language
        {
            public const string English = "En";
            public const string Chinese = "Zh";
        }

        public struct MailStatus
        {
            public const string Success = "Success";
            public const string Fail = "Fail";
        }

        /// <summary>
        /// Same texts as the CommandActions member names, so CommandActions.Insert.ToString()
        /// equals Operation.Insert.
        /// </summary>
        public struct Operation
        {
            public const string Insert = "Insert";
            public const string Update = "Update";
            public const string Delete = "Delete";
        }

        public struct ParamLimit
        {
            public const int Max = 3;
        }

        /// <summary>
        /// The leading space lets these be appended straight to a column name: "Name" + Descending
        /// gives "Name DESC".
        /// </summary>
        public struct Sort
        {
            public const string Ascending = " ASC";
            public const string Descending = " DESC";
        }

        /// <summary>
        /// Single-letter flag values, compared as case-sensitive strings.
        /// </summary>
        public struct YesNo
        {
            public const string Yes = "Y";
            public const string No = "N";
        }

        /// <summary>
        /// Each value is the width in its name; the height exists only in the name, so
        /// (int)Screen.W1024H768 is 1024.
        /// </summary>
        public enum Screen
        {
            W800H600 = 800,
            W1024H768 = 1024,
            W1280H800 = 1280
        }

        /// <summary>
        /// Xls and XLS share Excel's value 1, so Enum.Parse of "Xls" equals Excel. ToString on that
        /// value returns one of the three names, and which one is not guaranteed.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            Pdf = 2,
            Word = 3,
            Screen = 4,
            // The .xls workbook the pages name Xls/XLS is the Excel output (the providers handle Excel only).
            Xls = Excel,
            XLS = Xls,
            /// <summary>
            /// The explicit value is needed: without it Csv would follow XLS and take 1 + 1 = 2,
            /// the same as Pdf.
            /// </summary>
            Csv = 5
        }
    }
}

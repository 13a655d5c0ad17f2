/*
 * Constant values for the eSolution modules plus a process-wide role list. Nested structs serve
 * only as containers for const strings (module names, category codes, messages, control ID
 * prefixes, Y/N flags), read as Resource.X.Y without creating anything. Roles starts with nine
 * built-in roles and AddRole appends more while skipping duplicates; as a static field it is
 * shared by every request in the application domain.
 */
using Lorrerex.eSolution.Language;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.eSolution
{
    public class Resource
    {
        public struct eSolutionAssemblies
        {
            public const string eLeave = "Lorrerex.eSolution.eLeave";
            public const string eBooking = "Lorrerex.eSolution.eBooking";
        }

        public struct SmsProvider
        {
            public const string OneWaySms = "OneWaySms";
        }

        public struct TwoFaMode
        {
            public const string Sms = "SMS";
            public const string Email = "Email";
        }

        public struct Modules
        {
            public const string SystemSetup = "SystemSetup";
            public const string eLeave = "eLeave";
            public const string eClaim = "eClaim";
            public const string eBooking = "eBooking";
            public const string eJob = "eJob";
            public const string WorkSheet = "WorkSheet";
            public const string eCasualLabor = "eCasualLabor";
            public const string eTraining = "eTraining";
            public const string eFAQ = "eFAQ";
            public const string eCRM = "eCRM";
            public const string eCustomer = "eCustomer";
            public const string eInvoice = "eInvoice";
            public const string eOrgChart = "eOrgChart";
            public const string eAddress = "eAddress";
            public const string eFlow = "eFlow";
            public const string eTransfer = "eTransfer";
            public const string eProject = "eProject";
            public const string eTicket = "eTicket";
            public const string eUniform = "eUniform";
            public const string eMeal = "eMeal";
            public const string eDutyRoster = "eDutyRoster";
            public const string eSampleProject = "eSampleProject";
            public const string eHR = "eHR";
            public const string eEmployee = "eEmployee";
            public const string eAttendance = "eAttendance";
            public const string eTimeSheet = "eTimeSheet";
            public const string eAppraisal = "eAppraisal";
            public const string eRecruit = "eRecruit";
            public const string eSharing = "eSharing";
            public const string ePaySlip = "ePaySlip";
            public const string eCert = "eCert";
            public const string eTimeClock = "eTimeClock";
            public const string eCrew = "eCrew";
            /// <summary>
            /// The value is "eIRAS", not the member's spelling; likewise support and document hold
            /// capitalized values.
            /// </summary>
            public const string eIras = "eIRAS";
            public const string ePayroll = "ePayroll";
            public const string ASPeBooking = "ASPeBooking";
            public const string eTravel = "eTravel";
            public const string eSample = "eSample";
            public const string support = "Support";
            public const string document = "Document";
            public const string System = "System";
        }

        public struct Categories
        {
            public const string DeptCategory = "DEP";
            public const string CostCentreCategory = "CST";
            public const string LeaveCodeCategory = "LEA";
            public const string BookingCategory = "WBC";
            public const string Company = "COM";
            public const string Division = "DIV";
        }

        /// <summary>
        /// No explicit values, so members number from Boolean = 0 to Time = 6 in listed order;
        /// reordering changes any stored numbers.
        /// </summary>
        public enum DataType
        {
            Boolean,
            Integer,
            Double,
            String,
            DateTime,
            Date,
            Time,
        }

        public struct ErrorMessage
        {
            public const string FailOpenDB = "Fail to open database.";
            public const string FailOpenTable = "Fail to open table.";
            public const string FailDeleteData = "Fail to delete data.";
            public const string FailSaveData = "Fail to save data.";
            public const string FailInsertRecord = "Fail to insert record.";
            public const string FailUpdateRecord = "Fail to update record.";
            public const string FailDeleteRecord = "Fail to delete record.";
            public const string FailLoadData = "Fail to load data.";
            public const string BeingUsed = "The record is being used by another process.";
            public const string RecordExist = "The same record already exist.";
            /// <summary>
            /// A format string: string.Format with "Department" gives "Department in emp profile is
            /// required."
            /// </summary>
            public const string EmpSettingRequired = "{0} in emp profile is required.";
            public const string NoConfiguration = "No Configuration.";
            public const string PasswordExpired = "Password expired.";
            public const string InvalidPassword = "Invalid password.";
        }

        public struct SuccessMessage
        {
            public const string SuccessInsertRecord = "Record has been inserted.";
            public const string SuccessUpdateRecord = "Record has been updated.";
            public const string SuccessDeleteRecord = "Record has been deleted.";
            public const string NoAction = "No Action.";
            public const string MessageSent = "Message has been sent.";
            public const string PasswordMatched = "Password matched.";
        }

        /// <summary>
        /// Control ID prefixes; GetControlValue in the approval setup base page joins one to a
        /// column name, so "chk" with "ACTIVE" looks for "chkACTIVE".
        /// </summary>
        public struct WebControlIdPrefix
        {
            public const string TextBoxPrefix = "txt";
            public const string LabelPrefix = "lbl";
            public const string DropDownListPrefix = "ddl";
            public const string CheckBoxPrefix = "chk";
        }

        public struct YESorNo
        {
            public const string YES = "Y";
            public const string NO = "N";
        }

        public struct JsonReturnMessage
        {
            public const string Success = "Success";
            public const string Failed = "Failed";
            public const string Error = "Error";
        }

        public const string CookiePageThemeKey = "CookiePageTheme";
        public const string FieldGroup = "FieldGroup";
        public const string DisplayField = "DisplayField";

        /// <summary>
        /// Adds a role unless a matching one exists; itmRole must not be null and codes match
        /// ignoring case. With no Module (null or empty), any role with that code blocks the add
        /// whatever its module; with a Module, only a role of the same module and code blocks it.
        /// With "emp" present and no module, adding emp for eLeave succeeds, while adding "EMP"
        /// with no module is skipped.
        /// </summary>
        public static void AddRole(RoleItem itmRole)
        {
            var iCount = 0;
            if (string.IsNullOrEmpty(itmRole.Module))
                iCount = (from r in Roles where r.RoleCode.Equals(itmRole.RoleCode, System.StringComparison.CurrentCultureIgnoreCase) select r).Count();
            else
                iCount = (from r in Roles where !string.IsNullOrEmpty(r.Module) && r.Module.Equals(itmRole.Module, System.StringComparison.CurrentCultureIgnoreCase) && r.RoleCode.Equals(itmRole.RoleCode, System.StringComparison.CurrentCultureIgnoreCase) select r).Count();

            if (iCount > 0)
                return;

            Roles.Add(itmRole);
        }

        /// <summary>
        /// Shared by all callers in the process and changed in place by AddRole; the built-in
        /// entries have no Module, and officer and entry share the description Entry Officer.
        /// </summary>
        public static List<RoleItem> Roles = new List<RoleItem>()
        {
            {new RoleItem(){RoleCode = "emp", RoleDesc = "Employee"}},
            {new RoleItem(){RoleCode = "sup", RoleDesc = "Supervisor"}},
            {new RoleItem(){RoleCode = "sa", RoleDesc = "Super Account"}},
            {new RoleItem(){RoleCode = "hr", RoleDesc = "HR Admin"}},
            {new RoleItem(){RoleCode = "user", RoleDesc = "User"}},
            {new RoleItem(){RoleCode = "info", RoleDesc = "Information"}},
            {new RoleItem(){RoleCode = "officer", RoleDesc = "Entry Officer"}},
            {new RoleItem(){RoleCode = "entry", RoleDesc = "Entry Officer"}},
            {new RoleItem(){RoleCode = "admin", RoleDesc = "Administrator"}}
        };
    }


    /// <summary>
    /// A null or empty Module puts the role in AddRole's module-less duplicate check.
    /// </summary>
    public class RoleItem
    {
        public string Module { get; set; }
        public string RoleCode { set; get; }
        public string RoleDesc { set; get; }
    }
}

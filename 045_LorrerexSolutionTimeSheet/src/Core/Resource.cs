/*
 * Holds the time-sheet module's fixed vocabulary as constants and enums: role codes with display
 * labels, email and push notification subjects, action names, adjustment and component codes,
 * page, data and flow keys, status values and physical table names. The class derives from the
 * shared Resource class, so these nested groups sit beside whatever that class defines. Nothing
 * here keeps state or runs logic. Other code compares against or formats these strings, so
 * changing a value changes what matches elsewhere. Because the strings are const, their values are
 * copied into each compiled caller, so a change reaches callers only when they are rebuilt.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Managers;

namespace Lorrerex.Solution.TimeSheet.Core
{
    public class Resource : Shared.Resource
    {
        /// <summary>
        /// The text equals the first three parts of the enclosing namespace, but it is only a
        /// string: renaming the namespace does not update it.
        /// </summary>
        public const string ModuleNameSpace = "Lorrerex.Solution.TimeSheet";

        /// <summary>
        /// Expression-bodied, so every read builds a fresh dictionary that maps a role code to its
        /// display label. Changes a caller makes are lost on the next read. Lookups use the default
        /// ordinal, case-sensitive comparer, so "Emp" finds nothing.
        /// </summary>
        public static Dictionary<string, string> Roles => new Dictionary<string, string>()
        {
            {"emp", "Employee" },
            {"sup", "Supervisor" },
            {"entry", "Entry Officer" },
            {"hr", "HR" },
            {"admin", "Administrator" },
            {"viewer", "Viewer" }
        };

        /// <summary>
        /// Email subject lines grouped by the record they concern; the nested structs only group
        /// constants and hold no instance fields.
        /// </summary>
        public class EmailSubject
        {
            public struct TimeSheet
            {
                public const string Reject = "TimeSheet Has Been Rejected.";
                public const string Approve = "TimeSheet Has Been Approved.";
                public const string Update = "TimeSheet Has Been Amended";
            }

            /// <summary>
            /// None of these subjects has a placeholder, so they can be used as they stand, unlike
            /// the push Pending titles.
            /// </summary>
            public struct OtRequisition
            {
                public const string Withdraw = "OT Request Has Been Withdrawn";
                public const string Pending = "OT Request For Approval";
                public const string Approve = "OT Request Has Been Approved";
                public const string Reject = "OT Request Has Been Rejected";
                public const string Submit = "OT Reqeust Has Been Submitted";
                public const string Update = "OT Request Has Been Amended";
            }
        }

        /// <summary>
        /// Push notification titles. Both Pending entries carry one {0} slot and must be formatted
        /// before display: string.Format(Pending, "HR") gives "TimeSheet Amendment is pending for
        /// HR approver".
        /// </summary>
        public class PushSubject
        {
            public struct TimeSheet
            {
                public const string Submit = "Online TimeSheet Application";
                public const string ReSubmit = "Resubmit Online TimeSheet Application";
                public const string Pending = "TimeSheet Amendment is pending for {0} approver";
                public const string Approve = "TimeSheet Amendment Has Been Approved";
                public const string Reject = "TimeSheet Amendment Has Been Rejected";
                public const string Update = "Online TimeSheet Amendment";
            }

            public struct OtRequisition
            {
                public const string Submit = "Online Overtime Requisition";
                public const string ReSubmit = "Resubmit Online OT Request Application";
                /// <summary>
                /// Same single-slot pattern as the time-sheet Pending title; a second placeholder
                /// would need every formatting call to pass two arguments.
                /// </summary>
                public const string Pending = "Overtime Requisition is pending for {0} approver";
                public const string Recommended = "Overtime Requisition Has Been Recommended";
                public const string Verify = "Overtime Requisition Has Been Verified";
                public const string Approve = "Overtime Requisition Has Been Approved";
                public const string Reject = "Overtime Requisition Has Been Rejected";
                public const string Update = "Overtime Requisition Has Been Amended";
            }
        }
        /// <summary>
        /// The OtReq-suffixed names are separate strings from the general actions, so "Approve" and
        /// "ApproveOtReq" never compare equal.
        /// </summary>
        public struct Action
        {
            public const string Save = "Save";
            public const string ReSave = "ReSave";
            public const string Submit = "Submit";
            public const string ReSubmit = "ReSubmit";
            public const string Approve = "Approve";
            public const string Reject = "Reject";
            public const string Cancel = "Cancel";
            public const string Search = "Search";
            public const string Sort = "Sort";
            public const string Withdraw = "Withdraw";
            public const string Send = "Send";
            public const string Update = "Update";

            public const string ApproveOtReq = "ApproveOtReq";
            public const string RejectOtReq = "RejectOtReq";
            public const string WithdrawOtReq = "WithdrawOtReq";
            public const string UpdateOtReq = "UpdateOtReq";
            public const string SubmitOtReq = "SubmitOtReq";
            public const string PendingOtReq = "PendingOtReq";
        }

        /// <summary>
        /// The Clear values reuse the TimeSheetComponent codes for Late (LT), UnderTime (UT),
        /// OverTime (OT), Total (OTTI) and Meal (MEAL). The Get values are the OT and OTTI codes
        /// with a leading "!".
        /// </summary>
        public struct AdjustType
        {
            public const string ClearOdd = "ODD";
            public const string ClearMeal = "MEAL";
            public const string ClearLate = "LT";
            public const string ClearUnderTime = "UT";
            public const string ClearOverTime = "OT";
            public const string ClearEarlyOverTime = "OTTI";
            public const string GetOverTime = "!OT";
            public const string GetEarlyOverTime = "!OTTI";
        }
        /// <summary>
        /// Implicit values run from 0 to 14 in declaration order. Inserting or reordering a member
        /// changes the number of every member after it, so anything that stores the number rather
        /// than the name would then read a different method.
        /// </summary>
        public enum AllowanceMethod
        {
            WorkHours,
            NormalHours,
            OvertimeHours,
            OvertimeHoursForTimeIn,
            OvertimeHoursForTimeOut,
            OvertimeHoursForTimeInOut,
            WorkHoursEquivalent,
            OvertimeHoursEquivalent,
            TotalOtHoursEquivalent,
            TimeIn,
            TimeOut,
            OutOfTimeRange,
            OutOfTimeRangeEquivalent,
            TimeLineEquivalent,
            AccumHoursEquivalent
        }

        public struct CodeCategory
        {
            public const string WorkGroup = "WGP";
            public const string LeaveProfile = "LVP";
            public const string EmployeeField = "EFL";
            public const string Country = "CTT";
            public const string JobNo = "JO";
            public const string ActivityNo = "AC";
            public const string TaskNo = "TA";
        }

        /// <summary>
        /// Values mix casing: "shiftSetup" and "timesheetBreak" are camel case, while others are
        /// all lowercase, so a case-sensitive comparison needs the exact text.
        /// TimeSheetNotifyDetails holds "timesheetInNotifyDetails", with an "In" that its name
        /// lacks.
        /// </summary>
        public struct DataType
        {
            public const string TimeSheet = "timesheet";
            public const string SumSheet = "sumsheet";
            public const string WeeklySheet = "weeklysheet";
            public const string JobSheet = "jobsheet";
            public const string Journal = "journal";
            public const string ShiftSetup = "shiftSetup";
            public const string TimeSheetBreak = "timesheetBreak";
            public const string TimeSheetMobile = "timesheetMobile";
            public const string OtReqMobile = "otreqMobile";
            public const string JobSheetMobile = "jobsheetMobile";
            public const string TimeSheetInBatchApprove = "timesheetInBatchApprove";
            public const string TimeSheetInBatchDetails = "timesheetInBatchDetails";
            public const string TimeSheetInUpdateStatus = "timesheetInUpdateStatus";
            public const string TimeSheetNotifyDetails = "timesheetInNotifyDetails";
            public const string OtReq = "otreq";
            public const string OtReqNotifyDetails = "otreqInNotifyDetails";
            public const string CodeSetup = "codeSetup";
        }

        public struct EmpsField
        {
            public const string WorkGroup = "WORKGROUP";
        }

        public struct FilterType
        {
            public const string Day = "DAY";
            public const string List = "LIST";
        }

        /// <summary>
        /// These share strings with DataType. TimeSheet and JobSheet equal their DataType
        /// namesakes, OtRequisition equals DataType.OtReq, and BatchApprove equals
        /// DataType.TimeSheetInBatchApprove, so a value from one group compares equal to its
        /// counterpart in the other.
        /// </summary>
        public struct FlowType
        {
            public const string TimeSheet = "timesheet";
            public const string OtRequisition = "otreq";
            public const string JobSheet = "jobsheet";
            public const string Employee = "employee";
            public const string BatchApprove = "timesheetInBatchApprove";
        }

        /// <summary>
        /// Font Awesome CSS class lists; Clock uses the short "fas" prefix, while the others use
        /// "fa-solid".
        /// </summary>
        public struct Icon
        {
            public const string Clock = "fas fa-clock";
            public const string Exclamation = "fa-solid fa-circle-exclamation";
            public const string Earliest = "fa-solid fa-sun";
            public const string Latest = "fa-solid fa-moon";
        }

        public struct InOutType
        {
            public const string In = "In";
            public const string Out = "Out";
        }

        /// <summary>
        /// FullDay is 1, HalfDay 2 and TwoHalfDay 3. BothSession is an alias with the same value 3,
        /// so the two names cannot be told apart at run time, and turning 3 into text may yield
        /// either name.
        /// </summary>
        public enum LeaveType
        {
            None,
            FullDay,
            HalfDay,
            TwoHalfDay,
            BothSession = TwoHalfDay
        }

        public struct LocationCategory
        {
            public const string Wifi = "wifi";
            public const string Radius = "radius";
        }

        /// <summary>
        /// Private aliases TimeRange with value 0, which is also the default of an unset
        /// MealMethod, so an uninitialised value reads as TimeRange.
        /// </summary>
        public enum MealMethod
        {
            TimeRange,
            SecondThird,
            InOut,
            Private = TimeRange
        }

        /// <summary>
        /// Options held as the digit strings "1" to "4", not as numbers. The names pair after or
        /// before rounding with or without the clear-late variant, and comparisons must use the
        /// string form.
        /// </summary>
        public struct MinusLate
        {
            public const string AfterRound = "1";
            public const string BeforeRound = "2";
            public const string AfterRoundWithClearLate = "3";
            public const string BeforeRoundWithClearLate = "4";
        }

        public struct Page
        {
            public const string TimeSheet = "timeSheet";
            public const string BatchApprove = "batchApprove";
            public const string DutyRoster = "dutyRoster";
            public const string DutyCopy = "dutyCopy";
            public const string Report = "report";
            public const string Chart = "chart";
            public const string OtRequisition = "otRequisition";
            public const string Journal = "journal";
            public const string ImportTiming = "importTiming";
            public const string EmpPeriodSetup = "empPeriodSetup";
            public const string ShiftSchedule = "shiftSchedule";
            public const string EmpCalendar = "empCalendar";
            public const string ApprovalSetup = "approvalSetup";
        }

        public struct ParamCategory
        {
            public const string Raw = "raw";
        }

        public struct ParamGroup
        {
            public const string Raw = "Raw Setup";
        }

        public struct ParamValue
        {
            public const string Id = "Id";
            public const string IdIds = "IdIds";
            public const string IdRange = "IdRange";
            public const string Value = "Value";
            public const string ValuePopup = "ValuePopup";
            public const string Role = "Role";
            public const string Workgroup = "Workgroup";
            public const string WorkgroupShift = "WorkgroupShift";
            public const string EmpDateRange = "EmpDateRange";
            public const string OtReq = "OtReq";
        }

        public struct PeriodCategory
        {
            public const string DutyRoster = "DutyRoster";
            public const string Report = "Report";
            public const string Chart = "Chart";
        }

        public struct PostBackType
        {
            public const string Add = "add";
            public const string Edit = "edit";
            public const string Save = "save";
        }

        public struct ShiftType
        {
            public const string Week = "W";
        }

        public struct Sorts
        {
            public const string Date = "Date";
            public const string EmpNo = "EmpNo";
            public const string Status = "Status";
        }

        /// <summary>
        /// Each status is a distinct string, so a check for "Blank" or "Pending" does not match
        /// "BlankPending". The punctuality handler asks TimeSheetManager only for rows in the
        /// Approved status.
        /// </summary>
        public struct Status
        {
            public const string Blank = "Blank";
            public const string Pending = "Pending";
            public const string Approved = "Approved";
            public const string Rejected = "Rejected";
            public const string BlankPending = "BlankPending";
            public const string All = "All";
        }

        /// <summary>
        /// TimeSheet maps to BRIRENEX_TRANS, and the other transaction tables add a suffix to that
        /// name. The allowance entity's table BRIRENEX_SHIFT_ALW is not listed here.
        /// </summary>
        public struct TableName
        {
            public const string Approval = "BRIRENEX_APPROVAL";
            public const string Journal = "BRIRENEX_JOURNAL";
            public const string JournalImage = "BRIRENEX_JOURNAL_IMAGE";
            public const string TimeSheet = "BRIRENEX_TRANS";
            public const string JobSheet = "BRIRENEX_TRANS_JOB";
            public const string OtRequisition = "BRIRENEX_TRANS_REQ";
            public const string SumSheet = "BRIRENEX_TRANS_SUM";
            public const string WeeklySheet = "BRIRENEX_TRANS_WEEK";
            public const string Shift = "BRIRENEX_SHIFT";
        }

        /// <summary>
        /// Codes are two to five characters long. CrossNightToPublicHoliday, "CNPH", is the
        /// CrossNight and PublicHoliday codes joined. Total shares "OTTI" with
        /// AdjustType.ClearEarlyOverTime.
        /// </summary>
        public struct TimeSheetComponent
        {
            public const string TimeIn = "TI";
            public const string TimeOut = "TO";
            public const string Late = "LT";
            public const string UnderTime = "UT";
            public const string OverTime = "OT";
            public const string Total = "OTTI";
            public const string DayRate = "DR";
            public const string Allowance = "ALW";
            public const string Entitlement = "ET";
            public const string CrossNight = "CN";
            public const string PublicHoliday = "PH";
            public const string CrossNightToPublicHoliday = "CNPH";
            public const string Meal = "MEAL";
            public const string Normal = "NM";
            public const string Round = "RND";
            public const string Ratio = "RATIO";
            public const string Lieu = "LIEU";
            public const string PublicHolidayDayRate = "PR";
        }

        /// <summary>
        /// Plain text with no placeholder, shown as it stands.
        /// </summary>
        public struct ValidateMessage
        {
            public const string CheckPayPeriodCycle = "TimeSheet records has been transferred to Payroll.";
        }
    }
}

/*
 * Reads approved leave records through a leave adapter and writes them onto timesheet and
 * summary-sheet entities. Load fills the shared Table for a date range and some employees, sorted
 * by employee, date, session and leave code, and FindRange then reads that Table. The GetLeave
 * overloads fetch one employee's leave for one day and fold the records into totals, joined codes,
 * a description and a leave type. Timesheet versions also use the sheet's Type to filter by
 * session or to round a half day up. GetTimeInPm moves a shift's afternoon start to follow any
 * morning leave.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Adapters;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Params;
using static Lorrerex.Solution.TimeSheet.Core.Resource;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    [Handler("LeaveHandler")]
    public class LeaveHandler : BaseHandler, ILeaveHandler
    {
        /// <summary>
        /// Maps an employee number to the first and last row positions of that employee's rows in
        /// Table; FindRange reads these ranges through GetStartEndIndex.
        /// </summary>
        readonly Dictionary<string, Tuple<int, int>> Index = new Dictionary<string, Tuple<int, int>>();

        public LeaveHandler(CredentialToken credentialToken) : base(credentialToken) { }
        public DataTable Get(LeaveParam param)
        {
            return new LeaveAdapter(DbPointer).Open(param);
        }
        /// <summary>
        /// Pulls only the basic fields for a single employee on a single date, accepting approval
        /// status "Y" or "A", unlike the Load overloads which accept only "Y".
        /// </summary>
        public IEnumerable<LeaveEntity> GetEntities(string empNo, DateTime date)               
        {
            LeaveParam param = new LeaveParam
            {
                Field = LeaveParam.Fields.Basic,
                Query = 
                {
                    EmpNo = empNo,
                    Date = date,
                    InApproved = new List<string>() { "Y", "A" }
                }
            };
            return this.Get(param).ToCollection<LeaveEntity>();
        }
        /// <summary>
        /// Replaces Table with approved leave in an inclusive date window for an employee-number
        /// range. The employee-first ordering keeps each employee's rows together, which the
        /// index-range scan in FindRange depends on.
        /// </summary>
        public void Load(DateTime startDate, DateTime endDate, string fromEmpNo, string toEmpNo)
        {
            LeaveParam param = new LeaveParam
            {
                Query = 
                {
                    GreaterEqualDate = startDate,
                    LesserEqualDate = endDate,
                    Approved = "Y",
                    FromEmpNo = fromEmpNo,
                    ToEmpNo = toEmpNo
                },
                OrderBy = LeaveParam.OrderBys.EmpNo_Date_AmPm_LeaveCode
            };
            Table = this.Get(param);
        }
        /// <summary>
        /// An empty empNos loads every employee. A value such as "E1,E2" becomes an IN list, and a
        /// value with no comma is an exact match. Pieces are not trimmed, so "E1, E2" looks for "
        /// E2".
        /// </summary>
        public void Load(DateTime startDate, DateTime endDate, string empNos = "")
        {
            LeaveParam param = new LeaveParam
            {
                Query =
                {
                    GreaterEqualDate = startDate,
                    LesserEqualDate = endDate,
                    Approved = "Y"
                },
                OrderBy = LeaveParam.OrderBys.EmpNo_Date_AmPm_LeaveCode
            };
            if (!string.IsNullOrEmpty(empNos))
            {
                if (empNos.Contains(",")) param.Query.InEmpNo = empNos.Split(',').ToList();
                else param.Query.EmpNo = empNos;
            }
            Table = this.Get(param);
        }
        public Tuple<int, int> GetStartEndIndex(string empNo)
        {
            // An unknown employee yields (-1, -1), which FindRange treats as no rows.
            if (Index.TryGetValue(empNo, out Tuple<int, int> value))
            {
                return value;
            }
            return Tuple.Create(-1, -1);
        }
        /// <summary>
        /// Scans the employee's stored row range and returns the first and last positions whose
        /// Date falls inside the inclusive window. For range (3, 7) where only rows 4 and 6
        /// qualify, the result is (true, 4, 6); with no match, or an unknown employee, it is
        /// (false, -1, -1).
        /// </summary>
        public Tuple<bool, int, int> FindRange(string empNo, DateTime startDate, DateTime endDate)
        {
            Tuple<int, int> point = GetStartEndIndex(empNo);
            var start = point.Item1;
            var last = point.Item2;
            var first = start;
            var second = last;
            if (start > -1)
            {
                first = -1;
                second = -1;
                for (var i = start; i <= last; i++)
                {
                    if (Table.Rows[i]["Date"].ToDate() >= startDate && Table.Rows[i]["Date"].ToDate() <= endDate)
                    {
                        if (first == -1) first = i;
                        second = i;
                    }
                }
            }
            return Tuple.Create((first != -1 && second != -1), first, second);
        }
        public IEnumerable<LeaveEntity> FindRange(string empNo, DateTime date)
        {
            DataTable table = Table.Clone();
            // Single quotes in the employee number are doubled so the filter expression stays well
            // formed, and the date is compared as a yyyy-MM-dd literal.
            DataRow[] rows = Table.Select($"EMPCODE='{empNo?.Replace("'", "''")}' AND DATE='{date:yyyy-MM-dd}'");
            // CopyToDataTable throws on an empty row sequence, so without a match the empty schema
            // clone is returned and the caller gets an empty collection.
            if (rows.Any())
            {
                table = rows.CopyToDataTable();
            }
            return table.ToCollection<LeaveEntity>();
        }
        /// <summary>
        /// Does nothing when the employee has no qualifying leave that day, leaving the timesheet's
        /// leave fields untouched.
        /// </summary>
        public virtual void GetLeave(TimeSheetEntity timesheet)
        {
            IEnumerable<LeaveEntity> leaves = this.GetEntities(timesheet.EmpNo, timesheet.Date.Value);
            if (leaves.Any())
            {
                this.GetLeave(timesheet, leaves);
            }
        }
        /// <summary>
        /// Folds the day's leave records into the timesheet. A day-based amount wins over an
        /// hour-based one, and the totals are added to any existing Leave.Day and Leave.Hours, so
        /// repeated calls accumulate.
        /// </summary>
        public virtual void GetLeave(TimeSheetEntity timesheet, IEnumerable<LeaveEntity> leaves)
        {
            List<string> leaveCodes = new List<string>();
            List<string> ampms = new List<string>();
            List<string> descriptions = new List<string>();

            Double totalDay = 0;
            Double totalHours = 0;

            foreach (var leave in leaves)
            {
                // With a sheet Type set, only "$1" and "$2" let records through: "$1" drops PM
                // leave, "$2" drops AM leave, and any other Type drops every record.
                if (!string.IsNullOrEmpty(timesheet.Type))
                {
                    switch (timesheet.Type)
                    {
                        case "$1":
                            if (leave.AmPm == "PM") continue;
                            break;
                        case "$2":
                            if (leave.AmPm == "AM") continue;
                            break;
                        default:
                            continue;
                    }
                }

                TimeSheetEntity.LVType LV = new TimeSheetEntity.LVType()
                {
                    Date = leave.Date,
                    LeaveCode = leave.LeaveCode,
                    AmPm = leave.AmPm
                };
                string description = string.Empty;
                if (leave.Day > 0)
                {
                    totalDay += leave.Day;
                    // A 0.5-day record coded CL in the AM session gives the description "0.5 DAY
                    // CL AM"; invariant culture keeps the decimal point a dot.
                    description = $"{leave.Day.ToString(CultureInfo.InvariantCulture)} DAY {leave.LeaveCode}";
                    LV.Day = (Double)leave.Day;
                }
                else if (leave.Hour > 0)
                {
                    totalHours += leave.Hour;
                    description = $"{leave.Hour.ToString(CultureInfo.InvariantCulture)} HOUR {leave.LeaveCode}";
                    LV.Hours = (Double)leave.Hour;
                }
                if (!string.IsNullOrEmpty(leave.AmPm))
                {
                    description += " " + leave.AmPm;
                }
                leaveCodes.Add(leave.LeaveCode);
                ampms.Add(leave.AmPm);
                descriptions.Add(description);

                timesheet.Leave.Items.Add(LV);
            }

            timesheet.Leave.Day += totalDay;
            timesheet.Leave.Hours += totalHours;

            timesheet.Leave.LeaveCode = string.Join(",", leaveCodes);
            // Only distinct, non-empty sessions are kept, so AM plus PM gives "AM,PM" while two AM
            // records give "AM".
            timesheet.Leave.AmPm = string.Join(",", ampms.Where(a => !string.IsNullOrEmpty(a)).Distinct());
            timesheet.Leave.Description = string.Join("+", descriptions);

            // An empty joined code list means no record survived the filter, so IsLeave and Type
            // are left as they were.
            if (!string.IsNullOrEmpty(timesheet.Leave.LeaveCode))
            {
                timesheet.Leave.IsLeave = true;
                timesheet.Leave.Type = LeaveType.FullDay;
                if (!string.IsNullOrEmpty(timesheet.Leave.AmPm) || timesheet.Leave.Day == 0.5)
                {
                    // A half day on a "$"-typed sheet keeps FullDay, because that sheet covers
                    // only one session. Otherwise a comma in AmPm means both sessions and a single
                    // session means a half day. For example, "$1" with one 0.5-day AM leave stays
                    // FullDay.
                    if (string.IsNullOrEmpty(timesheet.Type) || !timesheet.Type.StartsWith("$") || timesheet.Leave.Day != 0.5)
                    {
                        timesheet.Leave.Type = timesheet.Leave.AmPm.Contains(",") ? LeaveType.BothSession : LeaveType.HalfDay;
                    }
                }
            }
            // On a typed sheet any leave of half a day or more counts as the whole sheet day, so
            // the 0.5 above becomes 1.
            if (!string.IsNullOrEmpty(timesheet.Type) && timesheet.Leave.Day >= 0.5)
            {
                timesheet.Leave.Day = 1;
            }

            timesheet.OffDay = timesheet.Leave.Day;
            timesheet.OffHours = timesheet.Leave.Hours;
        }
        /// <summary>
        /// Handles split shifts without filtering by session. Each leave whose session matches the
        /// sheet half ("$1" with AM, "$2" with PM), or that has no session, marks the sheet
        /// FullDay. OffDay becomes 1 if any day-based leave has been summed so far, and OffHours
        /// takes the running hour total. Later matches overwrite earlier ones, and non-matching
        /// leave only adds codes and items.
        /// </summary>
        public virtual void GetLeaveForSplitShift(TimeSheetEntity timesheet, IEnumerable<LeaveEntity> leaves)
        {
            List<string> leaveCodes = new List<string>();
            List<string> ampms = new List<string>();
            List<string> descriptions = new List<string>();

            Double totalDay = 0;
            Double totalHours = 0;

            foreach (var leave in leaves)
            {
                TimeSheetEntity.LVType LV = new TimeSheetEntity.LVType()
                {
                    Date = leave.Date,
                    LeaveCode = leave.LeaveCode,
                    AmPm = leave.AmPm
                };
                string description = string.Empty;
                if (leave.Day > 0)
                {
                    totalDay += leave.Day;
                    description = $"{leave.Day.ToString(CultureInfo.InvariantCulture)} DAY {leave.LeaveCode}";
                    LV.Day = (Double)leave.Day;
                }
                else if (leave.Hour > 0)
                {
                    totalHours += leave.Hour;
                    description = $"{leave.Hour.ToString(CultureInfo.InvariantCulture)} HOUR {leave.LeaveCode}";
                    LV.Hours = leave.Hour;
                }
                if (!string.IsNullOrEmpty(leave.AmPm))
                {
                    description += " " + leave.AmPm;
                    if ((timesheet.Type == "$1" && leave.AmPm == "AM") || (timesheet.Type == "$2" && leave.AmPm == "PM"))
                    {
                        timesheet.OffDay = totalDay > 0 ? (Double )1 : 0;
                        timesheet.OffHours = totalHours;
                        timesheet.Leave.IsLeave = true;
                        timesheet.Leave.Type = LeaveType.FullDay;
                        timesheet.Leave.Description = description;
                    }
                }
                else
                {
                    timesheet.OffDay = totalDay > 0 ? (Double)1 : 0;
                    timesheet.OffHours = totalHours;
                    timesheet.Leave.IsLeave = true;
                    timesheet.Leave.Type = LeaveType.FullDay;
                    timesheet.Leave.Description = leave.LeaveCode;
                }
                leaveCodes.Add(leave.LeaveCode);
                ampms.Add(leave.AmPm);
                descriptions.Add(description);

                timesheet.Leave.Items.Add(LV);
            }

            // Assigned rather than added, so Leave.Day and Leave.Hours end up equal to OffDay and
            // OffHours, including any values they held before the call when no leave matched.
            timesheet.Leave.Day = timesheet.OffDay;
            timesheet.Leave.Hours = timesheet.OffHours;
            timesheet.Leave.LeaveCode = string.Join(",", leaveCodes);
        }
        public void GetLeave(SumSheetEntity sumsheet)
        {
            IEnumerable<LeaveEntity> leaves = this.GetEntities(sumsheet.EmpNo, sumsheet.Date.Value);
            if (leaves.Any())
            {
                this.GetLeave(sumsheet, leaves);
            }
        }
        /// <summary>
        /// Same folding as the timesheet version, but with no Type filter or rounding. Totals
        /// replace earlier values instead of being added, and the leave type comes only from the
        /// sessions present.
        /// </summary>
        private void GetLeave(SumSheetEntity sumsheet, IEnumerable<LeaveEntity> leaves)
        {
            List<string> leaveCodes = new List<string>();
            List<string> ampms = new List<string>();
            List<string> descriptions = new List<string>();

            Double totalDay = 0;
            Double totalHours = 0;

            foreach (var leave in leaves)
            {
                SumSheetEntity.LVType LV = new SumSheetEntity.LVType()
                {
                    Date = leave.Date,
                    LeaveCode = leave.LeaveCode,
                    AmPm = leave.AmPm
                };
                string description = string.Empty;
                if (leave.Day > 0)
                {
                    totalDay += leave.Day;
                    description = $"{leave.Day.ToString(CultureInfo.InvariantCulture)} DAY {leave.LeaveCode}";
                    LV.Day = (Double)leave.Day;
                }
                else if (leave.Hour > 0)
                {
                    totalHours += leave.Hour;
                    description = $"{leave.Hour.ToString(CultureInfo.InvariantCulture)} HOUR {leave.LeaveCode}";
                    LV.Hours = leave.Hour;
                }

                if (!string.IsNullOrEmpty(leave.AmPm))
                {
                    description += " " + leave.AmPm;
                }
                leaveCodes.Add(leave.LeaveCode);
                ampms.Add(leave.AmPm);
                descriptions.Add(description);

                sumsheet.Leave.Items.Add(LV);
            }

            sumsheet.Leave.Day = totalDay;
            sumsheet.Leave.Hours = totalHours;

            sumsheet.Leave.LeaveCode = string.Join(",", leaveCodes);
            sumsheet.Leave.AmPm = string.Join(",", ampms.Where(a => !string.IsNullOrEmpty(a)).Distinct());
            sumsheet.Leave.Description = string.Join("+", descriptions);

            if (!string.IsNullOrEmpty(sumsheet.Leave.LeaveCode))
            {
                sumsheet.Leave.IsLeave = true;
                sumsheet.Leave.Type = LeaveType.FullDay;
                if (!string.IsNullOrEmpty(sumsheet.Leave.AmPm))
                {
                    sumsheet.Leave.Type = sumsheet.Leave.AmPm.Contains(",") ? LeaveType.BothSession : LeaveType.HalfDay;
                }
            }

            sumsheet.OffDay = sumsheet.Leave.Day;
            sumsheet.OffHours = sumsheet.Leave.Hours;
        }
        /// <summary>
        /// Recomputes when the afternoon part of a shift starts, after AM-session leave is taken
        /// into account. TimeIn must have a value, or Value throws.
        /// </summary>
        public void GetTimeInPm(ShiftEntity shift, TimeSheetEntity timesheet)
        {
            double shiftHours = (Double )shift.ShiftHours;
            double totalHoursLeaveInPM = 0;
            // The AM portion of the shift falls back to half the shift hours when ShiftHoursAm is
            // null; an 8-hour shift gives 4.
            double shiftHoursInPM = shift.ShiftHoursAm ?? shiftHours / 2;

            var query = timesheet.Leave.Items.Where(item => item.AmPm == "AM");
            foreach (var item in query)
            {
                // Hour-based leave counts its hours, and day-based leave is scaled by the shift
                // length: 0.5 day on an 8-hour shift is 4 hours.
                totalHoursLeaveInPM += (item.Hours > 0 ? item.Hours : item.Day * shiftHours);
            }

            // Leaves an existing afternoon start alone when the morning leave covers exactly the
            // AM portion.
            if (shift.TimeInPm != null && totalHoursLeaveInPM == shiftHoursInPM) return;
            if (shift.TimeInPm == null)
            {
                shift.TimeInPm = shift.TimeIn.Value.Add(TimeSpan.FromMinutes(shiftHoursInPM * 60))
                            .Add(TimeSpan.FromMinutes((Double)shift.Meal.Hours * 60));
            }

            // The afternoon start is TimeIn shifted by the morning leave hours. With TimeIn 08:00
            // and 4 hours of leave this gives 12:00.
            shift.TimeInPm = shift.TimeIn.Value.Add(TimeSpan.FromMinutes(totalHoursLeaveInPM * 60));

            // Meal time is added only when meal hours plus leave reach the meal minimum; with a
            // 1-hour meal the 12:00 above becomes 13:00. A null Meal.Hours makes the comparison
            // false and skips the addition.
            if (shift.Meal.Hours + totalHoursLeaveInPM >= shift.Meal.Min && shift.Meal.Hours + totalHoursLeaveInPM != null)
            {
                shift.TimeInPm = shift.TimeInPm.Value.Add(TimeSpan.FromMinutes((Double) shift.Meal.Hours * 60));
            }
        }
    }
}

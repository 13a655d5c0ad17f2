/*
 * Checks the rules that work out a time-sheet day, each test building a shift and a day in memory,
 * calling one handler method and reading back the hours, rates, flags or remark it leaves on the
 * day. Only the missing-punch test reads settings, from the odd_remark row that the db field
 * seeds; the rest work on the entities alone. xUnit makes a new instance for each test, so every
 * test gets its own database and Dispose closes it. Times of day come from T, and a day's timeline
 * is a 48 by 60 grid of minutes with one row for each hour across two days.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.TimeSheet
{
    /// <summary>
    /// The rules a time-sheet day is worked out by (045): hours from the punches, overtime past the
    /// shift, the public holiday rate band and the remark for a missing punch. The time-sheet
    /// settings come from the company's CFG_PARAM rows of module TimeSheet.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class TimeSheetRulesTests : IDisposable
    {
        /// <summary>
        /// This single CFG_PARAM row gives odd_remark three texts: the missing-punch test expects
        /// VALUE2 for a missing clock-in and VALUE3 for a missing clock-out.
        /// </summary>
        readonly SolutionSharedDb db = new SolutionSharedDb(
            "CREATE TABLE CFG_PARAM (ID INTEGER PRIMARY KEY, MODULE TEXT, CODE TEXT, CATEGORY TEXT, GROUPING TEXT, SORT_NO INTEGER, ROLE TEXT, GENRE TEXT, VALUE1 TEXT, VALUE2 TEXT, VALUE3 TEXT)",
            "INSERT INTO CFG_PARAM (MODULE, CODE, VALUE1, VALUE2, VALUE3) VALUES ('TimeSheet', 'odd_remark', 'No Punch', 'No Clock-In', 'No Clock-Out')");

        /// <summary>
        /// Only a company and a login are set, which is all the handlers here are given.
        /// </summary>
        readonly CredentialToken credential = new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" };

        /// <summary>
        /// Runs after each test and closes the database built for that instance.
        /// </summary>
        public void Dispose() { db.Dispose(); }

        /// <summary>
        /// Builds a time of day with no seconds; m defaults to 0, so T(8) is 08:00 and T(19, 30) is
        /// 19:30.
        /// </summary>
        static TimeSpan T(int h, int m = 0) { return new TimeSpan(h, m, 0); }

        /// <summary>
        /// Builds an 08:00 to 17:00 shift of 8 hours whose overtime and cross-night ratio lists
        /// start empty, so each test adds only the bands it checks.
        /// </summary>
        static ShiftEntity DayShift()
        {
            var shift = new ShiftEntity { TimeIn = T(8), TimeOut = T(17), ShiftHours = 8 };
            shift.Overtime.Ratios = new List<RatioEntity>();
            shift.Overtime.CrossNight.Ratios = new List<RatioEntity>();
            return shift;
        }

        [Fact]
        public void WorkedHoursRunPastMidnightAndTheMealIsTakenOff()
        {
            var handler = new TimeHandler(credential);
            var shift = DayShift();
            // Clock-out earlier than clock-in marks the night crossing: 22:00 to 06:00 is 8 hours,
            // 6 of them after midnight.
            var night = new TimeSheetEntity { TimeIn = T(22), TimeOut = T(6) };
            handler.CalcWorkHours(night, shift);
            Assert.True(night.CrossNight.IsCrossNight);
            Assert.Equal(8, night.WorkHours);
            Assert.Equal(6, night.CrossNight.Hours);

            // With a one-hour meal, the same 8 hours give 7. CalcWorkHours runs again on the same
            // entity, so it sets WorkHours rather than adding to it.
            shift.Meal.Hours = 1;
            handler.CalcWorkHours(night, shift);
            Assert.Equal(7, night.WorkHours);

            // A day with no clock-out counts no hours.
            var noOut = new TimeSheetEntity { TimeIn = T(8) };
            handler.CalcWorkHours(noOut, shift);
            Assert.Equal(0, noOut.WorkHours);
        }

        [Fact]
        public void OvertimeCountsPastTheShiftEndAndFillsTheRateBandsInTurn()
        {
            var handler = new OtHandler(credential);
            var shift = DayShift();
            // Overtime bands fill in list order: OT15 takes hours up to its Ceiling of 2, and OT20
            // takes the rest up to 24.
            shift.Overtime.Ratios = new List<RatioEntity>
            {
                new RatioEntity { Field = "OT15", Rate = 1.5, Ceiling = 2 },
                new RatioEntity { Field = "OT20", Rate = 2, Ceiling = 24 }
            };
            // A 19:30 clock-out runs 2.5 hours past the 17:00 end of the shift.
            var day = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(19, 30) };
            // Only bands that have an item on the day receive hours, so each band's item is added
            // first.
            day.Overtime.Items.Add("OT15", new ComponentEntity());
            day.Overtime.Items.Add("OT20", new ComponentEntity());

            handler.CalcHours(day, shift);
            Assert.Equal(2.5, day.Overtime.Hours);

            // CalcRate splits the 2.5 hours that CalcHours found: 2 go to OT15 at a rate of 1.5,
            // and the other 0.5 go to OT20 at 2.
            handler.CalcRate(day, shift);
            Assert.Equal(2, day.Overtime.Items["OT15"].Hour);
            Assert.Equal(1.5, day.Overtime.Items["OT15"].Rate);
            Assert.Equal(0.5, day.Overtime.Items["OT20"].Hour);
            Assert.Equal(2, day.Overtime.Items["OT20"].Rate);

            // Clocking out exactly at the end of the shift gives zero overtime.
            var onTime = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(17) };
            onTime.Overtime.Items.Add("OT15", new ComponentEntity());
            handler.CalcHours(onTime, shift);
            Assert.Equal(0, onTime.Overtime.Hours);
        }

        [Fact]
        public void APublicHolidayTakesTheRateOfTheBandItsHoursFallIn()
        {
            var handler = new PhDayRateHandler(credential);
            var shift = DayShift();
            // The holiday bands are not filled in turn: the day takes the one band whose Ceiling
            // its hours fall under.
            shift.DayRate.PublicHoliday.Ratios = new List<RatioEntity>
            {
                new RatioEntity { Field = "PH_HALF", Rate = 1, Ceiling = 4 },
                new RatioEntity { Field = "PH_FULL", Rate = 2, Ceiling = 24 }
            };
            // A WorkSpan of 8 hours is over PH_HALF's ceiling of 4, so PH_FULL is the band chosen.
            var holiday = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(16), WorkSpan = T(8) };
            holiday.PublicHoliday.IsPh = true;
            holiday.DayRate.PublicHoliday.Items.Add("PH_HALF", new ComponentEntity());
            holiday.DayRate.PublicHoliday.Items.Add("PH_FULL", new ComponentEntity());

            handler.CalcHours(holiday, shift);
            handler.CalcRate(holiday, shift);
            Assert.Equal(8, holiday.DayRate.PublicHoliday.Hours);
            Assert.Equal(0, holiday.DayRate.PublicHoliday.Items["PH_HALF"].Hour);
            // The chosen band's Hour is 1, one day rather than the 8 clocked hours, and PH_HALF
            // stays at 0.
            Assert.Equal(1, holiday.DayRate.PublicHoliday.Items["PH_FULL"].Hour);
            Assert.Equal(2, holiday.DayRate.PublicHoliday.Items["PH_FULL"].Rate);

            // Without IsPh, the same clocked day gets no holiday hours.
            var workday = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(16), WorkSpan = T(8) };
            workday.DayRate.PublicHoliday.Items.Add("PH_FULL", new ComponentEntity());
            handler.CalcHours(workday, shift);
            Assert.Equal(0, workday.DayRate.PublicHoliday.Hours);
        }

        [Fact]
        public void ANightShiftLeftBeforeThePastMidnightRateStartKeepsItsOvertime()
        {
            var handler = new OtHandler(credential);
            // A night shift from 22:00 to 06:00: ordinary overtime starts at 06:00, and the rate
            // for past midnight starts at 07:00.
            var shift = new ShiftEntity { TimeIn = T(22), TimeOut = T(6), ShiftHours = 8, IsCrossNightShift = true };
            shift.Overtime.Ratios = new List<RatioEntity>();
            shift.Overtime.StartTime = T(6);
            shift.Overtime.CrossNight.StartTime = T(7);
            shift.Overtime.CrossNight.Ratios = new List<RatioEntity> { new RatioEntity { Field = "OTCN", Rate = 2, Ceiling = 24 } };
            // Leaving at 06:30 is half an hour past the ordinary start and still before the
            // cross-night start.
            var night = new TimeSheetEntity { TimeIn = T(22), TimeOut = T(6, 30) };
            night.CrossNight.IsCrossNight = true;
            night.Overtime.Items.Add("OT15", new ComponentEntity());

            handler.CalcHours(night, shift);
            // That half hour stays in ordinary overtime, and the cross-night bucket gets nothing.
            Assert.Equal(0.5, night.Overtime.Hours);
            Assert.Equal(0, night.Overtime.CrossNight.Hours);
        }

        [Fact]
        public void AHolidayRateStartingAfterClockOutGivesNoHolidayHours()
        {
            var handler = new PhDayRateHandler(credential);
            var shift = DayShift();
            // The holiday rate starts at 20:00, after the 16:00 clock-out, so none of the worked
            // time falls inside it.
            shift.DayRate.PublicHoliday.StartTime = T(20);
            var holiday = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(16), WorkSpan = T(8) };
            holiday.PublicHoliday.IsPh = true;
            holiday.DayRate.PublicHoliday.Items.Add("PH_FULL", new ComponentEntity());

            handler.CalcHours(holiday, shift);
            Assert.Equal(0, holiday.DayRate.PublicHoliday.Hours);
        }

        [Fact]
        public void TwoMorningLeavesMakeAHalfDayNotBothSessions()
        {
            var handler = new LeaveHandler(credential);
            var day = new TimeSheetEntity();
            // Both leaves are AM, so the day counts as a half day, not as both sessions, whatever
            // the two hour values are.
            handler.GetLeave(day, new List<LeaveEntity>
            {
                new LeaveEntity { LeaveCode = "AL", AmPm = "AM", Hour = 1 },
                new LeaveEntity { LeaveCode = "MC", AmPm = "AM", Hour = 2 }
            });
            Assert.Equal(Lorrerex.Solution.TimeSheet.Core.Resource.LeaveType.HalfDay, day.Leave.Type);
        }

        [Fact]
        public void AnAllowanceRuleNamingTwoOfTheDaysLeavesIsTakenOnce()
        {
            var handler = new AllowanceHandler(credential);
            var day = new TimeSheetEntity();
            // The day's leave codes are held as a comma list, and the rule names the same two
            // codes.
            day.Leave.LeaveCode = "AL,MC";
            var rules = handler.FilterLeave<AllowanceEntity>(day, new List<AllowanceEntity> { new AllowanceEntity { Field = "MEAL", Leaves = "AL,MC" } });
            // The rule comes back once, not once for each code it matches.
            Assert.Single(rules);
        }

        [Fact]
        public void APaidBreakWithOnlyAStartTimeTakesItsMinutesOutOfTheOvertimeLine()
        {
            var handler = new TimeBreakHandler(credential);
            var shift = DayShift();
            // The shift has no overtime breaks of its own; the break under test is passed in
            // directly.
            shift.OtBreakList = new List<BreakEntity>();
            // A 19:00 clock-out gives 120 overtime minutes past the 17:00 end of the shift.
            var day = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(19) };
            day.Overtime.Items.Add("OT15", new ComponentEntity { Hour = 2 });
            day.Overtime.Break.Items.Add("OT15", new ComponentEntity());
            // Each grid has 48 hour rows by 60 minute columns, one cell for each minute across two
            // days.
            day.TimeLine.Overtime.Items.Add("OT15", new bool[48, 60]);
            day.TimeLine.Break.Items.Add("OT15", new bool[48, 60]);

            // The break has a start time but no TimeOut, so its 30 minutes run from 17:00. That
            // gives 0.5 hours on the break item and leaves 120 - 30 = 90 minutes marked on the
            // overtime line.
            handler.CalcTimeLine(day, shift, new List<BreakEntity> { new BreakEntity { TimeIn = T(17), BreakMinutes = 30, Unit = 1 } });
            Assert.Equal(0.5, day.Overtime.Break.Items["OT15"].Hour);
            Assert.Equal(90, day.TimeLine.Overtime.Items["OT15"].Cast<bool>().Count(m => m));
        }

        [Fact]
        public void ANightsMealIsCutMidwayThroughTheClockedHours()
        {
            var handler = new TimeHandler(credential);
            // Neither the shift nor the day is flagged as crossing the night; the crossing follows
            // from the times alone.
            var shift = new ShiftEntity { TimeIn = T(22), TimeOut = T(6), ShiftHours = 8 };
            shift.Meal.Hours = 1;
            var night = new TimeSheetEntity { TimeIn = T(22), TimeOut = T(6) };

            // An empty break list leaves the meal as the only gap in the work line.
            handler.CalcTimeLine(night, shift, new List<BreakEntity>());

            // 22:00 to 06:00 is 8 hours, so the meal takes the hour from 02:00, row 26 of the next day.
            Assert.Equal(7 * 60, night.TimeLine.WorkHrs.Cast<bool>().Count(m => m));
            // Only the first minute of that row is checked.
            Assert.False(night.TimeLine.WorkHrs[26, 0]);
        }

        [Fact]
        public void ADaysAllowanceIsSpreadOverItsJobRowsInFull()
        {
            // The day's allowance is spread over the job rows along with its hours.
            var day = new TimeSheetEntity { WorkHours = 8, NormalHours = 8 };
            day.Allowance.Items.Add("_ALW1", new ComponentEntity { Amount = 10 });
            var rows = new DataTable();
            // The column for the allowance is named by the key of its item, _ALW1.
            foreach (var column in new[] { "WK_HRS", "NM_HRS", "_ALW1" }) rows.Columns.Add(column, typeof(double));
            // Three job rows that start at zero.
            for (var i = 0; i < 3; i++) rows.Rows.Add(0, 0, 0);

            new JobSheetManager(credential).AverageHours(rows, day);

            // 10 split three ways rounds to 3.33 on each row, and the last row takes what is left,
            // 10 - 6.66 = 3.34, so the rows add up to the whole amount.
            Assert.Equal(new[] { 3.33, 3.33, 3.34 }, rows.AsEnumerable().Select(r => r.Field<double>("_ALW1")));
        }

        [Fact]
        public void AMissingPunchIsReportedUnlessLeaveCoversTheDay()
        {
            var handler = new TimeHandler(credential);
            var shift = DayShift();

            // No clock-out gives the VALUE3 remark of the seeded row.
            var noOut = new TimeSheetEntity { TimeIn = T(8) };
            Assert.True(handler.GetOdd(noOut, shift));
            Assert.Equal("No Clock-Out", noOut.Odd);

            // No clock-in gives the VALUE2 remark.
            var noIn = new TimeSheetEntity { TimeOut = T(17) };
            Assert.True(handler.GetOdd(noIn, shift));
            Assert.Equal("No Clock-In", noIn.Odd);

            var complete = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(17) };
            Assert.False(handler.GetOdd(complete, shift));

            // A day with no punches at all but a full day of leave is not odd, and its remark
            // stays empty.
            var onLeave = new TimeSheetEntity();
            onLeave.Leave.Items.Add(new TimeSheetEntity.LVType { LeaveCode = "AL", Day = 1 });
            Assert.False(handler.GetOdd(onLeave, shift));
            Assert.True(string.IsNullOrEmpty(onLeave.Odd));
        }
    }
}

using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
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
        readonly SolutionSharedDb db = new SolutionSharedDb(
            "CREATE TABLE CFG_PARAM (ID INTEGER PRIMARY KEY, MODULE TEXT, CODE TEXT, CATEGORY TEXT, GROUPING TEXT, SORT_NO INTEGER, ROLE TEXT, GENRE TEXT, VALUE1 TEXT, VALUE2 TEXT, VALUE3 TEXT)",
            "INSERT INTO CFG_PARAM (MODULE, CODE, VALUE1, VALUE2, VALUE3) VALUES ('TimeSheet', 'odd_remark', 'No Punch', 'No Clock-In', 'No Clock-Out')");

        readonly CredentialToken credential = new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" };

        public void Dispose() { db.Dispose(); }

        static TimeSpan T(int h, int m = 0) { return new TimeSpan(h, m, 0); }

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
            var night = new TimeSheetEntity { TimeIn = T(22), TimeOut = T(6) };
            handler.CalcWorkHours(night, shift);
            Assert.True(night.CrossNight.IsCrossNight);
            Assert.Equal(8, night.WorkHours);
            Assert.Equal(6, night.CrossNight.Hours);

            shift.Meal.Hours = 1;
            handler.CalcWorkHours(night, shift);
            Assert.Equal(7, night.WorkHours);

            var noOut = new TimeSheetEntity { TimeIn = T(8) };
            handler.CalcWorkHours(noOut, shift);
            Assert.Equal(0, noOut.WorkHours);
        }

        [Fact]
        public void OvertimeCountsPastTheShiftEndAndFillsTheRateBandsInTurn()
        {
            var handler = new OtHandler(credential);
            var shift = DayShift();
            shift.Overtime.Ratios = new List<RatioEntity>
            {
                new RatioEntity { Field = "OT15", Rate = 1.5, Ceiling = 2 },
                new RatioEntity { Field = "OT20", Rate = 2, Ceiling = 24 }
            };
            var day = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(19, 30) };
            day.Overtime.Items.Add("OT15", new ComponentEntity());
            day.Overtime.Items.Add("OT20", new ComponentEntity());

            handler.CalcHours(day, shift);
            Assert.Equal(2.5, day.Overtime.Hours);

            handler.CalcRate(day, shift);
            Assert.Equal(2, day.Overtime.Items["OT15"].Hour);
            Assert.Equal(1.5, day.Overtime.Items["OT15"].Rate);
            Assert.Equal(0.5, day.Overtime.Items["OT20"].Hour);
            Assert.Equal(2, day.Overtime.Items["OT20"].Rate);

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
            shift.DayRate.PublicHoliday.Ratios = new List<RatioEntity>
            {
                new RatioEntity { Field = "PH_HALF", Rate = 1, Ceiling = 4 },
                new RatioEntity { Field = "PH_FULL", Rate = 2, Ceiling = 24 }
            };
            var holiday = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(16), WorkSpan = T(8) };
            holiday.PublicHoliday.IsPh = true;
            holiday.DayRate.PublicHoliday.Items.Add("PH_HALF", new ComponentEntity());
            holiday.DayRate.PublicHoliday.Items.Add("PH_FULL", new ComponentEntity());

            handler.CalcHours(holiday, shift);
            handler.CalcRate(holiday, shift);
            Assert.Equal(8, holiday.DayRate.PublicHoliday.Hours);
            Assert.Equal(0, holiday.DayRate.PublicHoliday.Items["PH_HALF"].Hour);
            Assert.Equal(1, holiday.DayRate.PublicHoliday.Items["PH_FULL"].Hour);
            Assert.Equal(2, holiday.DayRate.PublicHoliday.Items["PH_FULL"].Rate);

            var workday = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(16), WorkSpan = T(8) };
            workday.DayRate.PublicHoliday.Items.Add("PH_FULL", new ComponentEntity());
            handler.CalcHours(workday, shift);
            Assert.Equal(0, workday.DayRate.PublicHoliday.Hours);
        }

        [Fact]
        public void AMissingPunchIsReportedUnlessLeaveCoversTheDay()
        {
            var handler = new TimeHandler(credential);
            var shift = DayShift();

            var noOut = new TimeSheetEntity { TimeIn = T(8) };
            Assert.True(handler.GetOdd(noOut, shift));
            Assert.Equal("No Clock-Out", noOut.Odd);

            var noIn = new TimeSheetEntity { TimeOut = T(17) };
            Assert.True(handler.GetOdd(noIn, shift));
            Assert.Equal("No Clock-In", noIn.Odd);

            var complete = new TimeSheetEntity { TimeIn = T(8), TimeOut = T(17) };
            Assert.False(handler.GetOdd(complete, shift));

            var onLeave = new TimeSheetEntity();
            onLeave.Leave.Items.Add(new TimeSheetEntity.LVType { LeaveCode = "AL", Day = 1 });
            Assert.False(handler.GetOdd(onLeave, shift));
            Assert.True(string.IsNullOrEmpty(onLeave.Odd));
        }
    }
}

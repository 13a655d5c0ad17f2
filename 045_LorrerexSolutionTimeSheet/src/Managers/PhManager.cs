/*
 * Applies public-holiday rules to a timesheet. The first `GetPh` works out the employee's state
 * when holidays are tracked per state (`PhState` "1"). It then loads that date's holiday events
 * and lets `PhHandler` mark the timesheet. The second `GetPh` copies holiday day and hours from
 * the shift. When `PhOvertime` is "1", it overwrites the shift's overtime and cross-night settings
 * with their holiday variants in place, so the caller's shift object is changed.
 */
using System.Collections.Generic;
using System.Linq;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

using FlexCel.Core;
using PhHandler = Lorrerex.Solution.TimeSheet.Handlers.PhHandler;

namespace Lorrerex.Solution.TimeSheet.Managers
{
	public class PhManager : BaseManager
	{
		public PhManager(CredentialToken credentialToken) : base(credentialToken) { }

		public PhManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken) : base(credentialToken,timeSheetToken) { }

        public void GetPh(TimeSheetEntity timesheet)
        {
			var state = string.Empty;
			// Without per-state holidays the state stays empty. With them, an employee with no
			// state on record uses "_Blank".
			if (this.TimeSheetToken.PhState == "1")
			{
				var param = new EmploymentParam() { Field = EmploymentParam.Fields.State, Query = { EmpNo = timesheet.EmpNo } };
				var dt = new EmploymentHandler(this.CredentialToken).Get(param);
				if (dt.Rows.Count > 0)
				{
					state = dt.Rows[0]["State"].ToTrim();
				}
				if (string.IsNullOrEmpty(state))
				{
					state = "_Blank";
				}
			}

			var phEve = new PhEveHandler(this.CredentialToken).GetEntities(timesheet.Date.Value, state);
			new PhHandler(this.CredentialToken).GetPh(timesheet, phEve, state);
        }

        public bool GetPh(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            bool isHoliday = false;

            // Null shift values become 0 through `GetValueOrDefault`.
            if (timesheet.PublicHoliday.IsPh)
            {
                timesheet.PublicHoliday.Day = shift.PublicHoliday.Day.GetValueOrDefault();
                timesheet.PublicHoliday.Hours = shift.PublicHoliday.Hours.GetValueOrDefault();
            }

            if (this.TimeSheetToken.PhOvertime == "1")
            {
                // The holiday overrides apply only when holiday ratios exist. A holiday shift with
                // no ratios keeps its normal overtime rules, and the method returns false even
                // though the day and hours above were set.
                if (timesheet.PublicHoliday.IsPh && shift.Overtime.PublicHoliday.Ratios.Any())
                {
                    shift.Overtime.Round = shift.Overtime.PublicHoliday.Round;
                    shift.Overtime.Min = shift.Overtime.PublicHoliday.Min;
                    shift.Overtime.Max = shift.Overtime.PublicHoliday.Max;
                    shift.Overtime.StartTime = shift.Overtime.PublicHoliday.StartTime;
                    shift.Overtime.Ratios = shift.Overtime.PublicHoliday.Ratios;
                    isHoliday = true;
                }

                // A shift that runs past midnight into a holiday takes the cross-night holiday
                // rules. This also makes the method return true when the current day is not a
                // holiday.
                if (timesheet.PublicHoliday.IsPhOnNextDay && shift.Overtime.CrossNightToPublicHoliday.Ratios.Any())
                {
                    shift.Overtime.CrossNight.Round = shift.Overtime.CrossNightToPublicHoliday.Round;
                    shift.Overtime.CrossNight.Min = shift.Overtime.CrossNightToPublicHoliday.Min;
                    shift.Overtime.CrossNight.Max = shift.Overtime.CrossNightToPublicHoliday.Max;
                    shift.Overtime.CrossNight.StartTime = shift.Overtime.CrossNightToPublicHoliday.StartTime;
                    shift.Overtime.CrossNight.Ratios = shift.Overtime.CrossNightToPublicHoliday.Ratios;
                    isHoliday = true;
                }
            }

            return isHoliday;
        }
	}
}

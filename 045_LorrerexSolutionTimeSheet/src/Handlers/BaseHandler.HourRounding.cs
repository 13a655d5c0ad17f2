/*
 * Rounds worked hours for timesheets: MatchHours applies the first matching rounding rule from a
 * list, and RoundByTimeSpan rounds a time object's TimeSpan and recomputes its Hours from the
 * result.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public partial class BaseHandler : Shared.Handlers.BaseHandler
    {
        public double MatchHours(double hours, IEnumerable<RoundEntity> list, double? defaultValue = null)
        {
            var result = defaultValue ?? hours;
            foreach (var l in list)
            {
                // A rule with neither From nor To is a step rule: hours are truncated down to a
                // multiple of RoundHrs, e.g. 7.8 with step 0.5 gives 15 × 0.5 = 7.5.
                if (!(l.From ?? l.To).HasValue)
                {
                    var r = l.RoundHrs.Value;
                    result = ((int)(hours / r)) * r;
                    break;
                }
                // Bounds are inclusive, and a rule with only one bound never matches here because
                // the comparison with null is false.
                if (hours >= l.From && hours <= l.To)
                {
                    result = l.RoundHrs.Value;
                    break;
                }
            }
            return result;
        }
        public void RoundByTimeSpan(dynamic time, dynamic setting)
        {
            if (time.Hours == 0) return;
            if (setting.Round == null || setting.Round == 0) return;

            time.TimeSpan = RoundTime(time.TimeSpan, setting.Round);
            // Hours are rederived from the rounded span to two decimals, e.g. 1h20m gives 1.33.
            time.Hours = Math.Round(time.TimeSpan.TotalHours, 2, MidpointRounding.AwayFromZero);
        }
    }
}

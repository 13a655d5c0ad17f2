/*
 * Rounds logged time to configured steps. RoundByHours snaps a dynamic time object's Hours to a
 * multiple of setting.Round, upward for a positive step and downward for a negative one, then
 * refreshes its TimeSpan through ToTimeSpan. RoundTime truncates to whole minutes and walks minute
 * by minute, using IsRoundedTime to stop.
 */
using System;
using Lorrerex.Data;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public partial class BaseHandler : Lorrerex.Solution.Shared.Handlers.BaseHandler
    {
        public void RoundByHours(dynamic time, dynamic setting)
        {
            if (time.Hours == 0) return;
            if (setting.Round == null || setting.Round == 0) return;

            double? minutes = time.Hours;
            double? round = setting.Round;
            double roundStart = setting.RoundStart ?? 0;

            // At or below RoundStart the value keeps its size and only gets the two-decimal
            // rounding. Above it, i counts steps: 1.3 with 0.25 gives i=6, so 1.5.
            if(minutes > roundStart)
            {
                double i = 0;
                if(round > 0)
                {
                    while (minutes > 0)
                    {
                        minutes -= round;
                        i++;
                    }
                }
                else if(round < 0)
                {
                    while (minutes >= 0)
                    {
                        minutes += round;
                        i++;
                    }
                    // With -0.25, 1.3 counts 6 steps before going negative; dropping one gives
                    // 1.25.
                    if (i > 0)
                        i--;
                }
                minutes = i * Math.Abs(round.Value);
            }

            time.Hours = Math.Round(minutes.Value, 2, MidpointRounding.AwayFromZero);

            if(time.GetType().GetProperty("TimeSpan") != null)
            {
                time.TimeSpan = ToTimeSpan(time.Hours);
            }
        }

        public TimeSpan ToTimeSpan(double hours)
        {
            int h = (int)hours;
            // 1.75 hours gives 1:45.
            int m = (int)Math.Round((hours - h) * 60);
            return new TimeSpan(h, m, 0);
        }

        protected bool IsRoundedTime(TimeSpan? ts, int factor)
        {
            bool isRounded = false;

            // Only the minute component is tested, so 1:45 passes for 15.
            if (ts.Value.Minutes % factor == 0)
            {
                isRounded = true;
            }

            return isRounded;
        }

        public TimeSpan? RoundTime(TimeSpan? ts, double factor)
        {
            if (!ts.HasValue)
            {
                return null;
            }

            int f = Convert.ToInt16(Math.Round(factor * 60, 0));

            int sign = 0;
            if (factor > 0)
            {
                sign = 1;
            }
            else if (factor < 0)
            {
                sign = -1;
            }

            ts = TimeSpan.FromMinutes(Math.Floor(ts.Value.TotalMinutes));

            TimeSpan addendMinutes = TimeSpan.FromMinutes(sign);

            // For 0.25, 1:37 steps up to 1:45; for -0.25 it steps down to 1:30.
            while (!IsRoundedTime(ts, f))
            {
                ts = ts.Value.Add(addendMinutes);
            }

            return ts;
        }
    }
}

/*
 * Time-of-day helpers for derived handlers. RoundOut and RoundIn snap a time lying beyond a
 * boundary onto fixed steps measured from that boundary. The other methods treat a bool[hour,
 * minute] grid as a minute-by-minute timeline: ResetTimeLine clears it, WriteTimeLine marks spans,
 * and ReadTimeLine measures a span in decimal hours. A span whose end is earlier than its start is
 * taken to cross midnight, so rows 24 and up hold next-day hours.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public partial class BaseHandler : Lorrerex.Solution.Shared.Handlers.BaseHandler
    {

        /// <summary>
        /// Moves a time later than ts2 onto steps of |factor| hours counted from ts2; a positive
        /// factor rounds up to the next step and a negative one rounds down. Example: ts2 17:00, ts
        /// 17:20, factor 0.5 gives 17:30, and factor -0.5 gives 17:00.
        /// </summary>
        protected TimeSpan? RoundOut(TimeSpan? ts, TimeSpan? ts2, double factor)
        {
            if (ts == null || ts2 == null) return null;
            if (ts <= ts2)
            {
                return ts;
            }
            double interval = Math.Round(Math.Abs(factor) * 60, 0);
            TimeSpan? check = ts2;
            int amount = 0;
            while (ts > check)
            {
                check = check.Value.Add(TimeSpan.FromMinutes(interval));
                amount++;
            }
            // amount is the number of steps needed to reach or pass ts, so a time landing exactly
            // on a step is kept even when factor is negative.
            ts = ts2.Value.Add(TimeSpan.FromMinutes(interval * ((factor < 0 && ts != check) ? amount - 1 : amount)));

            return ts;
        }

        /// <summary>
        /// Mirror of RoundOut for times before ts2, stepping backwards: ts2 08:00, ts 07:50, factor
        /// 0.25 gives 07:45, and factor -0.25 gives 08:00.
        /// </summary>
        protected TimeSpan? RoundIn(TimeSpan? ts, TimeSpan? ts2, double factor)
        {
            if (ts == null || ts2 == null) return null;
            if (ts >= ts2)
            {
                return ts;
            }
            double interval = Math.Round(Math.Abs(factor) * 60, 0);
            TimeSpan? check = ts2;
            int amount = 0;
            while (ts < check)
            {
                check = check.Value.Add(-TimeSpan.FromMinutes(interval));
                amount++;
            }
            ts = ts2.Value.Add(-TimeSpan.FromMinutes(interval * ((factor < 0 && ts != check) ? amount - 1 : amount)));
            return ts;
        }

        protected bool[,] ResetTimeLine(bool[,] timeLine)
        {
            for (int i = 0; i < timeLine.GetLength(0); i++)
            {
                for (int j = 0; j < timeLine.GetLength(1); j++)
                {
                    timeLine[i, j] = false;
                }
            }
            return timeLine;
        }


        /// <summary>
        /// Marks minutes from timeIn up to but not including timeOut. Example: 22:30 to 01:15 marks
        /// row 22 from minute 30, rows 23 and 24 fully, and row 25 minutes 0-14.
        /// </summary>
        protected bool[,] WriteTimeLine(TimeSpan timeIn, TimeSpan timeOut, bool[,] timeLine, bool value = true)
        {
            if (timeIn > timeOut) timeOut = timeOut.Add(new TimeSpan(1, 0, 0, 0));
            int hourIn = timeIn.Days == 1 ? (timeIn.Hours + 24) : timeIn.Hours;
            int hourOut = timeOut.Days == 1 ? (timeOut.Hours + 24) : timeOut.Hours;
            for (int hour = hourIn; hour <= hourOut; hour++)
            {
                int minuteIn = hour == hourIn ? timeIn.Minutes : 0;
                int minuteOut = hour == hourOut ? timeOut.Minutes : 60;
                for (int minute = minuteIn; minute < minuteOut; minute++)
                {
                    timeLine[hour, minute] = value;
                }
            }
            return timeLine;
        }

        /// <summary>
        /// Stops after ceil(hour*60) minutes from timeIn, so hour 0.5 marks only the first 30
        /// minutes of the span. Unlike the other overload, timeIn's day is not added to its row.
        /// </summary>
        protected bool[,] WriteTimeLine(TimeSpan timeIn, TimeSpan timeOut, double hour, bool[,] timeLine, bool value = true)
        {
            int minute = Math.Ceiling(hour * 60).ToInt();
            if (timeIn > timeOut) timeOut = timeOut.Add(new TimeSpan(1, 0, 0, 0));
            int hourIn = timeIn.Hours;
            int hourOut = timeOut.Days == 1 ? (timeOut.Hours + 24) : timeOut.Hours;
            for (int h = hourIn; h <= hourOut; h++)
            {
                int minuteIn = h == hourIn ? timeIn.Minutes : 0;
                int minuteOut = h == hourOut ? timeOut.Minutes : 60;
                for (int m = minuteIn; m < minuteOut; m++)
                {
                    if (minute == 0) break;
                    timeLine[h, m] = value;
                    minute--;
                }
            }
            return timeLine;
        }

        protected double ReadTimeLine(TimeSpan timeIn, TimeSpan timeOut, bool[,] timeLine)
        {
            double count = 0;
            if (timeIn > timeOut) timeOut = timeOut.Add(new TimeSpan(1, 0, 0, 0));
            int hourIn = timeIn.Days == 1 ? (timeIn.Hours + 24) : timeIn.Hours;
            int hourOut = timeOut.Days == 1 ? (timeOut.Hours + 24) : timeOut.Hours;
            for (int hour = hourIn; hour <= hourOut; hour++)
            {
                int minuteIn = hour == hourIn ? timeIn.Minutes : 0;
                int minuteOut = hour == hourOut ? timeOut.Minutes : 60;
                for (int minute = minuteIn; minute < minuteOut; minute++)
                {
                    if (timeLine[hour, minute]) count++;
                }
            }
            // The count of marked minutes is turned into hours, so 45 minutes gives 0.75.
            return Math.Round(count / 60, 2);
        }
        
    }
}

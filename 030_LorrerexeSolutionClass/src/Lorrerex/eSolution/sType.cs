/*
 * Wrappers for a date, a time of day and a full timestamp. Date's Value getter drops the time
 * part, though its setter and public _date keep it; Time stores only TimeOfDay of the DateTime it
 * is given; TimeStamp keeps the value unchanged.
 */
using System;

namespace Lorrerex.eSolution
{
    public class Date
    {
        public DateTime _date;
        public Date(DateTime date)
        {
            _date = date;
        }
        public DateTime Value
        {
            get { return _date.Date; }
            set { _date = value; }
        }
    }
    public class Time
    {
        public TimeSpan _time;
        public Time(DateTime time)
        {
            _time = time.TimeOfDay;
        }
        public TimeSpan Value
        {
            get { return _time; }
            set { _time = value; }
        }
    }
    public class TimeStamp
    {
        public DateTime _datetime;
        public TimeStamp(DateTime datetime)
        {
            _datetime = datetime;
        }
        public DateTime Value
        {
            get { return _datetime; }
            set { _datetime = value; }
        }
    }
}

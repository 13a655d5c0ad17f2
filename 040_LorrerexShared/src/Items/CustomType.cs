/*
 * Small holders and a connection descriptor: Time keeps only the time-of-day of a DateTime (14:30
 * on any day gives 14:30:00), TimeStamp keeps the whole DateTime, and DbPointer groups company,
 * database, credential, audit and language settings with a string callback.
 */
using System;

namespace Lorrerex.Shared.Items
{
    public class Time
    {
        public Time(DateTime time)
        {
            this.Value = time.TimeOfDay;
        }

        public TimeSpan Value { get; set; }
    }

    public class TimeStamp
    {
        public TimeStamp(DateTime datetime)
        {
            this.Value = datetime;
        }

        public DateTime Value { get; set; }
    }

    public class DbPointer
    {
        public string Company { get; set; }
        public bool MCompany { get; set; }
        public string DbType { get; set; }
        public string DbUser { get; set; }
        public string DbPassword { get; set; }
        public bool AuditOff { get; set; }
        public string Language { get; set; }
        public Action<string> Func { get; set; }
    }
}

/*
 * Payload types for Office 365 calendar records, push messages and push-token sends. Office365Item
 * and PushMessageItem both carry an Async flag alongside AsyncRetry and AsyncDuration, which
 * default to 3 and 5.
 */
using Lorrerex.Misc;
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    public class Office365Item
    {
        /// <summary>
        /// Async starts false. The retry and duration defaults come from field initialisers, which
        /// run for every constructor.
        /// </summary>
        public bool Async;
        /// <summary>
        /// An IEnumerable, so a lazily built sequence is evaluated again each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<Office365Record> Records { get; set; }
        public int AsyncRetry = 3;
        public int AsyncDuration = 5;
    }

    public class Office365Record
    {
        public string Action { get; set; }
        public string Account { get; set; }
        public string CalendarId { get; set; }
        public string Color { get; set; }
        public string Title { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// TimeIn and TimeOut are non-nullable and default to DateTime.MinValue. IsAllDay is a
        /// separate flag and is not derived from them.
        /// </summary>
        public DateTime TimeIn { get; set; }
        public DateTime TimeOut { get; set; }
        public bool IsAllDay { get; set; }


        /// <summary>
        /// Nullable, so a record without an id holds null.
        /// </summary>
        public int? Id { get; set; }
    }

    public class PushMessageItem
    {
        /// <summary>
        /// Public fields that all start false.
        /// </summary>
        public bool Resent;
        public bool LogResent;
        public bool Async;
        public bool NonHttp;

        public int? Id { get; set; }
        public string MessageId { get; set; }
        public string MessageType { get; set; }
        public int LinkId { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Body { get; set; }
        public string Tag { get; set; }
        public string Title { get; set; }
        public string Link { get; set; }
        /// <summary>
        /// Data can travel as this dictionary or as the Data string. Nothing here keeps the two in
        /// step.
        /// </summary>
        public Dictionary<string, string> DataDictionary { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue. SentTimeText is a separate string and is not derived from
        /// it.
        /// </summary>
        public DateTime SentTime { get; set; }
        public string SentTimeText { get; set; }
        public int Ttl { get; set; }
        public string Token { get; set; }
        public bool IsRead { get; set; }
        public string Topic { get; set; }
        public DateTime? ReceiveTime { get; set; }
        public string Template { get; set; }
        public string TemplateId { get; set; }
        public string TemplateId2 { get; set; }
        /// <summary>
        /// Typed as object, so any value can be attached and consumers must cast it.
        /// </summary>
        public object ViewBag { get; set; }
        public bool ExportFile { get; set; }
        /// <summary>
        /// Same defaults as Office365Item, and logging starts switched on.
        /// </summary>
        public int AsyncRetry = 3;
        public int AsyncDuration = 5;
        public bool EnableLogging = true;
    }

    /// <summary>
    /// Holds either one Token or a Tokens list for a single send. Both start null.
    /// </summary>
    public class PushTokenItem
    {
        public string Module { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }
        public string Topic { get; set; }
        public string Token { get; set; }
        public List<string> Tokens { get; set; }
        public Dictionary<string, string> Data { get; set; }

    }
}

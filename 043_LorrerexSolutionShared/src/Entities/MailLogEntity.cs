/*
 * Maps a LOG_MAIL row that records one message under an ID key. It holds a linked id, module,
 * user, employee, date and time, the addresses, subject, body, status and message text, type,
 * action, location, IP and URL. It also carries three free keys, image content and id, and resend
 * time and status. Strings default to string.Empty and dates and times to null. Every setter
 * except Id's calls Set with its column name before it stores the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_MAIL.
    /// </summary>
    public class MailLogEntity : BaseEntity
    {
        private const string _table = "LOG_MAIL";
        private const string _key = "ID";

        public MailLogEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// LinkId is a string here, while LieuEntity and LeaveDetailsEntity use int?, so a numeric
        /// id has to be converted, for example 42 becomes "42".
        /// </summary>
        private string _linkId = string.Empty;
        [Field("LINK_ID")]
        public string LinkId { get => _linkId; set { Set("LINK_ID"); _linkId = value; } }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        /// <summary>
        /// LoginId maps to the USER_ID column.
        /// </summary>
        private string _loginId = string.Empty;
        [Field("USER_ID")]
        public string LoginId { get => _loginId; set { Set("USER_ID"); _loginId = value; } }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        /// <summary>
        /// DATE is a nullable DateTime and TIME a nullable TimeSpan, the same split that
        /// LocationEntity uses.
        /// </summary>
        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        private TimeSpan? _time;
        [Field("TIME")]
        public TimeSpan? Time { get => _time; set { Set("TIME"); _time = value; } }

        private string _from = string.Empty;
        [Field("FROM")]
        public string From { get => _from; set { Set("FROM"); _from = value; } }

        private string _to = string.Empty;
        [Field("TO")]
        public string To { get => _to; set { Set("TO"); _to = value; } }

        private string _cc = string.Empty;
        [Field("CC")]
        public string Cc { get => _cc; set { Set("CC"); _cc = value; } }

        /// <summary>
        /// Bcc is a column of its own, separate from To and Cc.
        /// </summary>
        private string _bcc = string.Empty;
        [Field("BCC")]
        public string Bcc { get => _bcc; set { Set("BCC"); _bcc = value; } }

        private string _subject = string.Empty;
        [Field("SUBJECT")]
        public string Subject { get => _subject; set { Set("SUBJECT"); _subject = value; } }

        private string _body = string.Empty;
        [Field("BODY")]
        public string Body { get => _body; set { Set("BODY"); _body = value; } }

        /// <summary>
        /// Status and Msg are independent strings, and nothing here ties one value to the other.
        /// </summary>
        private string _status = string.Empty;
        [Field("STATUS")]
        public string Status { get => _status; set { Set("STATUS"); _status = value; } }

        private string _msg = string.Empty;
        [Field("MSG")]
        public string Msg { get => _msg; set { Set("MSG"); _msg = value; } }

        /// <summary>
        /// Inside this class the Type property shadows System.Type, so any code added here that
        /// needs the framework type must write System.Type.
        /// </summary>
        private string _type = string.Empty;
        [Field("TYPE")]
        public string Type { get => _type; set { Set("TYPE"); _type = value; } }

        private string _action = string.Empty;
        [Field("ACTION")]
        public string Action { get => _action; set { Set("ACTION"); _action = value; } }

        private string _location = string.Empty;
        [Field("LOCATION")]
        public string Location { get => _location; set { Set("LOCATION"); _location = value; } }

        private string _ip = string.Empty;
        [Field("IP")]
        public string Ip { get => _ip; set { Set("IP"); _ip = value; } }

        private string _url = string.Empty;
        [Field("URL")]
        public string Url { get => _url; set { Set("URL"); _url = value; } }

        /// <summary>
        /// Key1 to Key3 are free text columns with no meaning fixed by this class.
        /// </summary>
        private string _key1 = string.Empty;
        [Field("KEY1")]
        public string Key1 { get => _key1; set { Set("KEY1"); _key1 = value; } }

        private string _key2 = string.Empty;
        [Field("KEY2")]
        public string Key2 { get => _key2; set { Set("KEY2"); _key2 = value; } }

        private string _key3 = string.Empty;
        [Field("KEY3")]
        public string Key3 { get => _key3; set { Set("KEY3"); _key3 = value; } }

        /// <summary>
        /// ImageContent maps to the IMAGE column and is a string, so any image data is held as
        /// text; ImageId is a separate string column.
        /// </summary>
        private string _imageContent = string.Empty;
        [Field("IMAGE")]
        public string ImageContent { get => _imageContent; set { Set("IMAGE"); _imageContent = value; } }

        private string _imageId = string.Empty;
        [Field("IMAGE_ID")]
        public string ImageId { get => _imageId; set { Set("IMAGE_ID"); _imageId = value; } }

        /// <summary>
        /// ResentDateTime is null and ResentStatus is string.Empty until they are assigned, so a
        /// new instance carries no resend information.
        /// </summary>
        private DateTime? _resentDateTime;
        [Field("RESENT_DATETIME")]
        public DateTime? ResentDateTime { get => _resentDateTime; set { Set("RESENT_DATETIME"); _resentDateTime = value; } }

        private string _resentStatus = string.Empty;
        [Field("RESENT_STATUS")]
        public string ResentStatus { get => _resentStatus; set { Set("RESENT_STATUS"); _resentStatus = value; } }
    }
}

/*
 * Maps a SYS_MESSAGE row with a GID identity key, the employee number, sender, recipient, body,
 * date and time. It adds an unmapped Own flag. Strings default to string.Empty, and the mapped
 * setters call Set with their column names.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of SYS_MESSAGE.
    /// </summary>
    public class MessageEntity : BaseEntity
    {
        private const string _table = "SYS_MESSAGE";
        /// <summary>
        /// The key is GID, the IsIdentity column behind Id.
        /// </summary>
        private const string _key = "GID";

        public MessageEntity() : base(_table, _key) { }

        [Field("GID")] [IsIdentity]
        public int? Id { get; set; }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _from = string.Empty;
        [Field("FROM")]
        public string From { get => _from; set { Set("FROM"); _from = value; } }

        private string _to = string.Empty;
        [Field("TO")]
        public string To { get => _to; set { Set("TO"); _to = value; } }

        private string _body = string.Empty;
        [Field("BODY")]
        public string Body { get => _body; set { Set("BODY"); _body = value; } }

        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        /// <summary>
        /// Time is a nullable DateTime here, whereas LocationEntity and MailLogEntity use TimeSpan?
        /// for their TIME column.
        /// </summary>
        private DateTime? _time;
        [Field("TIME")]
        public DateTime? Time { get => _time; set { Set("TIME"); _time = value; } }

        /// <summary>
        /// Own has no Field attribute, so it names no column, and its setter does not call Set.
        /// </summary>
        public bool Own { get; set; }
    }
}

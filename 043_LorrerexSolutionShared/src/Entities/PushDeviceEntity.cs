/*
 * Maps one SYS_PUSH_DEVICE row onto nullable and string properties; each setter except Id's calls
 * Set with its Field column name, then stores the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of SYS_PUSH_DEVICE.
    /// </summary>
    public class PushDeviceEntity : BaseEntity
    {
        private const string _table = "SYS_PUSH_DEVICE";
        private const string _key = "ID";

        public PushDeviceEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// LinkId is a nullable int, so an unset link stays null rather than zero.
        /// </summary>
        private int? _linkId;
        [Field("LINK_ID")]
        public int? LinkId { get => _linkId; set { Set("LINK_ID"); _linkId = value; } }

        private string _token = string.Empty;
        [Field("TOKEN")]
        public string Token { get => _token; set { Set("TOKEN"); _token = value; } }

        /// <summary>
        /// IsRead is a nullable bool, so null, false and true are three distinct states.
        /// </summary>
        private bool? _isRead;
        [Field("IS_READ")]
        public bool? IsRead { get => _isRead; set { Set("IS_READ"); _isRead = value; } }

        private DateTime? _receiveTime;
        [Field("RECEIVE_TIME")]
        public DateTime? ReceiveTime { get => _receiveTime; set { Set("RECEIVE_TIME"); _receiveTime = value; } }
    }
}

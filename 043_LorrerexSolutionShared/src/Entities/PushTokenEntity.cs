/*
 * Maps one SYS_PUSH_TOKEN row, pairing a string EmpNo with a Token and a Subscribe flag; every
 * setter except Id's calls Set with its column name before storing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of SYS_PUSH_TOKEN.
    /// </summary>
    public class PushTokenEntity : BaseEntity
    {
        private const string _table = "SYS_PUSH_TOKEN";
        private const string _key = "ID";

        public PushTokenEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _token = string.Empty;
        [Field("TOKEN")]
        public string Token { get => _token; set { Set("TOKEN"); _token = value; } }

        /// <summary>
        /// Subscribe is nullable, so an unset row is neither subscribed nor unsubscribed.
        /// </summary>
        private bool? _subscribe;
        [Field("SUBSCRIBE")]
        public bool? Subscribe { get => _subscribe; set { Set("SUBSCRIBE"); _subscribe = value; } }
    }
}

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

        public bool Own { get; set; }
    }
}

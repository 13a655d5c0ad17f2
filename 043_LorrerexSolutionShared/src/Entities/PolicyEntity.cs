/*
 * Maps one CFG_POLICY row onto string properties tagged with their Field column names. Each setter
 * calls Set with that column name and then stores the value, and the strings start empty rather
 * than null.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_POLICY.
    /// </summary>
    public class PolicyEntity : BaseEntity
    {
        private const string _table = "CFG_POLICY";
        private const string _key = "ID";

        public PolicyEntity() : base(_table, _key) { }

        /// <summary>
        /// Unlike the Id properties of the other entities here, this one also carries IsIdentity;
        /// like them, assigning it never calls Set.
        /// </summary>
        [Field("ID")] [IsIdentity]
        public int? Id { get; set; }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        private string _mapCode = string.Empty;
        [Field("MAP_CODE")]
        public string MapCode { get => _mapCode; set { Set("MAP_CODE"); _mapCode = value; } }

        private string _code = string.Empty;
        [Field("CODE")]
        public string Code { get => _code; set { Set("CODE"); _code = value; } }

        private string _description = string.Empty;
        [Field("DESCRIPTION")]
        public string Description { get => _description; set { Set("DESCRIPTION"); _description = value; } }

        private string _policy = string.Empty;
        [Field("POLICY")]
        public string Policy { get => _policy; set { Set("POLICY"); _policy = value; } }
    }
}

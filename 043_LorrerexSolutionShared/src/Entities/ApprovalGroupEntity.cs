/*
 * Holds one CFG_APPROVAL_GRP row keyed by ID. It shares the module, flow, category, code, level
 * and supervisor columns with ApprovalEntity but has no employee or range, adding FLAT and
 * FLAT_LEVEL. Setters call Set with the column before storing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_APPROVAL_GRP.
    /// </summary>
    public class ApprovalGroupEntity : BaseEntity
    {
        private const string _table = "CFG_APPROVAL_GRP";
        private const string _key = "ID";

        public ApprovalGroupEntity() : base(_table, _key) { }

        /// <summary>
        /// Id is a plain auto-property, so assigning it never calls Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        private string _flow = string.Empty;
        [Field("FLOW")]
        public string Flow { get => _flow; set { Set("FLOW"); _flow = value; } }

        private string _category = string.Empty;
        [Field("CATEGORY")]
        public string Category { get => _category; set { Set("CATEGORY"); _category = value; } }

        private string _code = string.Empty;
        [Field("CODE")]
        public string Code { get => _code; set { Set("CODE"); _code = value; } }

        private int? _level;
        [Field("LEVEL")]
        public int? Level { get => _level; set { Set("LEVEL"); _level = value; } }

        private int? _stinLevel;
        [Field("STANDIN_LEVEL")]
        public int? StinLevel { get => _stinLevel; set { Set("STANDIN_LEVEL"); _stinLevel = value; } }

        private string _supNo = string.Empty;
        [Field("SUP_NO")]
        public string SupNo { get => _supNo; set { Set("SUP_NO"); _supNo = value; } }

        /// <summary>
        /// Flat is a non-nullable bool, so it reads false until assigned, never null as the other
        /// non-string columns can be.
        /// </summary>
        private bool _flat;
        [Field("FLAT")]
        public bool Flat { get => _flat; set { Set("FLAT"); _flat = value; } }

        /// <summary>
        /// FlatLevel stays null until set, even when Flat is true.
        /// </summary>
        private int? _flatLevel;
        [Field("FLAT_LEVEL")]
        public int? FlatLevel { get => _flatLevel; set { Set("FLAT_LEVEL"); _flatLevel = value; } }
    }
}

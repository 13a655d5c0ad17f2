using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_PARAM.
    /// </summary>
    public class ParamEntity : BaseEntity
    {
        private const string _table = "CFG_PARAM";
        private const string _key = "ID";

        public ParamEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        private string _code = string.Empty;
        [Field("CODE")]
        public string Code { get => _code; set { Set("CODE"); _code = value; } }

        private string _category = string.Empty;
        [Field("CATEGORY")]
        public string Category { get => _category; set { Set("CATEGORY"); _category = value; } }

        private string _genre = string.Empty;
        [Field("GENRE")]
        public string Genre { get => _genre; set { Set("GENRE"); _genre = value; } }

        private int? _sortNo;
        [Field("SORT_NO")]
        public int? SortNo { get => _sortNo; set { Set("SORT_NO"); _sortNo = value; } }

        private string _value1 = string.Empty;
        [Field("VALUE1")]
        public string Value1 { get => _value1; set { Set("VALUE1"); _value1 = value; } }

        private string _value2 = string.Empty;
        [Field("VALUE2")]
        public string Value2 { get => _value2; set { Set("VALUE2"); _value2 = value; } }

        private string _value3 = string.Empty;
        [Field("VALUE3")]
        public string Value3 { get => _value3; set { Set("VALUE3"); _value3 = value; } }
    }
}

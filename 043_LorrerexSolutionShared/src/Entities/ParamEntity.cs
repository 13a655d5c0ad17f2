/*
 * Maps a CFG_PARAM row with an identity ID key. It holds module, code, category, genre, sort
 * order, description, role and group name. It also has three numbered sets of value, data type and
 * lookup columns, plus a bool visibility flag. Strings default to string.Empty, Visible to false
 * and SortNo to null. Every setter except Id's calls Set with its column name before it stores the
 * value.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Attributes;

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

        /// <summary>
        /// ID is both the key given to BaseEntity and the IsIdentity column behind Id; setting Id
        /// does not call Set.
        /// </summary>
        [Field("ID")] [IsIdentity]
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

        /// <summary>
        /// SortNo is a nullable int, so an unset order stays null rather than 0.
        /// </summary>
        private int? _sortNo;
        [Field("SORT_NO")]
        public int? SortNo { get => _sortNo; set { Set("SORT_NO"); _sortNo = value; } }

        /// <summary>
        /// Value1 to Value3, DataType1 to DataType3 and Lookup1 to Lookup3 are independent string
        /// columns, and nothing here links a value to a data type or lookup.
        /// </summary>
        private string _value1 = string.Empty;
        [Field("VALUE1")]
        public string Value1 { get => _value1; set { Set("VALUE1"); _value1 = value; } }

        private string _value2 = string.Empty;
        [Field("VALUE2")]
        public string Value2 { get => _value2; set { Set("VALUE2"); _value2 = value; } }

        private string _value3 = string.Empty;
        [Field("VALUE3")]
        public string Value3 { get => _value3; set { Set("VALUE3"); _value3 = value; } }

        /// <summary>
        /// Visible is a non-nullable bool, so a new instance reads false until it is set, while
        /// LayoutEntity keeps its VISIBLE column as a string.
        /// </summary>
        private bool _visible;
        [Field("VISIBLE")]
        public bool Visible { get => _visible; set { Set("VISIBLE"); _visible = value; } }

        private string _description = string.Empty;
        [Field("DESCRIPTION")]
        public string Description { get => _description; set { Set("DESCRIPTION"); _description = value; } }

        private string _role = string.Empty;
        [Field("ROLE")]
        public string Role { get => _role; set { Set("ROLE"); _role = value; } }

        private string _dataType1 = string.Empty;
        [Field("DATA_TYPE1")]
        public string DataType1 { get => _dataType1; set { Set("DATA_TYPE1"); _dataType1 = value; } }

        private string _dataType2 = string.Empty;
        [Field("DATA_TYPE2")]
        public string DataType2 { get => _dataType2; set { Set("DATA_TYPE2"); _dataType2 = value; } }

        private string _dataType3 = string.Empty;
        [Field("DATA_TYPE3")]
        public string DataType3 { get => _dataType3; set { Set("DATA_TYPE3"); _dataType3 = value; } }

        private string _lookup1 = string.Empty;
        [Field("LOOKUP1")]
        public string Lookup1 { get => _lookup1; set { Set("LOOKUP1"); _lookup1 = value; } }

        private string _lookup2 = string.Empty;
        [Field("LOOKUP2")]
        public string Lookup2 { get => _lookup2; set { Set("LOOKUP2"); _lookup2 = value; } }

        private string _lookup3 = string.Empty;
        [Field("LOOKUP3")]
        public string Lookup3 { get => _lookup3; set { Set("LOOKUP3"); _lookup3 = value; } }

        /// <summary>
        /// GroupName maps to the GROUP_NAME column and defaults to string.Empty.
        /// </summary>
        private string _groupName = string.Empty;
        [Field("GROUP_NAME")]
        public string GroupName { get => _groupName; set { Set("GROUP_NAME"); _groupName = value; } }
    }
}

/*
 * Describes one transfer column definition: its order number, the component it draws from, the
 * field it maps to, its display name and width, link and query settings, a formula, filters and an
 * optional date range. Each mapped property calls base.Set with its column name before storing the
 * value. The table and key constants reach BaseEntity through the constructor. Clone returns a
 * shallow member-wise copy, which callers can change without affecting this class's fields on the
 * source row.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    #region Using
    #endregion

    /// <summary>
    /// Maps one row of BRIRENEX_TRANSFER, describing how a column is mapped and sent on. ICloneable lets
    /// callers copy a row definition.
    /// </summary>
    public class TransferEntity : BaseEntity, ICloneable
    {
        #region Constructor

        public TransferEntity()
            : base(_table, _key)
        {

        }

        #endregion

        /// <summary>
        /// Used both by the base constructor call and by the Id setter, which passes _key rather
        /// than a literal, so both always name the same key column.
        /// </summary>
        private const string _table = "BRIRENEX_TRANSFER";
        private const string _key = "ID";
        #region Properties

        /// <summary>
        /// Unlike TransferCustomEntity's Id, this key has a backing field and its setter calls
        /// base.Set, so assigning the key goes through the same Set call as any other column.
        /// </summary>
        private int? _id;
        [Field("ID", true)]
        public int? Id
        {
            get
            {
                return _id;
            }
            set
            {
                base.Set(_key);
                _id = value;
            }
        }

        private string _selected = string.Empty;
        [Field("SELECTED", true)]
        public string Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                base.Set("SELECTED");
                _selected = value;
            }
        }

        /// <summary>
        /// Number and Width are plain ints, so they read 0 until assigned instead of null; an unset
        /// value and a stored 0 look the same here.
        /// </summary>
        private int _number;
        [Field("NO", true)]
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                base.Set("NO");
                _number = value;
            }
        }

        private string _category = string.Empty;
        [Field("CATEGORY", true)]
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                base.Set("CATEGORY");
                _category = value;
            }
        }

        private string _component = string.Empty;
        /// <summary>
        /// Component and Query are the only members whose Field attribute carries two extra
        /// arguments, a label and a number (1 and 2 respectively).
        /// </summary>
        [Field("COMPONENT", true, "Component", 1)]
        public string Component
        {
            get
            {
                return _component;
            }
            set
            {
                base.Set("COMPONENT");
                _component = value;
            }
        }

        private string _mapField = string.Empty;
        [Field("MAP_FIELD", true)]
        public string MappingField
        {
            get
            {
                return _mapField;
            }
            set
            {
                base.Set("MAP_FIELD");
                _mapField = value;
            }
        }

        private string _displayName = string.Empty;
        [Field("DISPLAY_NAME", true)]
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                base.Set("DISPLAY_NAME");
                _displayName = value;
            }
        }

        private int _width;
        [Field("WIDTH", true)]
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                base.Set("WIDTH");
                _width = value;
            }
        }

        private string _linkC = string.Empty;
        [Field("LINK_C", true)]
        public string LinkC
        {
            get
            {
                return _linkC;
            }
            set
            {
                base.Set("LINK_C");
                _linkC = value;
            }
        }

        private string _linkL = string.Empty;
        [Field("LINK_L", true)]
        public string LinkL
        {
            get
            {
                return _linkL;
            }
            set
            {
                base.Set("LINK_L");
                _linkL = value;
            }
        }

        private string _query = string.Empty;
        [Field("QUERY", true, "Query", 2)]
        public string Query
        {
            get
            {
                return _query;
            }
            set
            {
                base.Set("QUERY");
                _query = value;
            }
        }

        private string _formula = string.Empty;
        [Field("FORMULA", true)]
        public string Formula
        {
            get
            {
                return _formula;
            }
            set
            {
                base.Set("FORMULA");
                _formula = value;
            }
        }

        private string _queryFilter = string.Empty;
        [Field("QUERY_FILTER", true)]
        public string QueryFilter
        {
            get
            {
                return _queryFilter;
            }
            set
            {
                base.Set("QUERY_FILTER");
                _queryFilter = value;
            }
        }

        private string _transferFilter = string.Empty;
        [Field("TRANSFER_FILTER", true)]
        public string TransferFilter
        {
            get
            {
                return _transferFilter;
            }
            set
            {
                base.Set("TRANSFER_FILTER");
                _transferFilter = value;
            }
        }

        /// <summary>
        /// DateFrom and DateTo have no initializer, so unlike the other strings they read null, not
        /// empty, until assigned. They are strings, and no date parsing or ordering check happens
        /// in this class.
        /// </summary>
        private string _dateFrom;
        [Field("DATE_FROM", true)]
        public string DateFrom
        {
            get
            {
                return _dateFrom;
            }
            set
            {
                base.Set("DATE_FROM");
                _dateFrom = value;
            }
        }

        private string _dateTo;
        [Field("DATE_TO", true)]
        public string DateTo
        {
            get
            {
                return _dateTo;
            }
            set
            {
                base.Set("DATE_TO");
                _dateTo = value;
            }
        }

        /// <summary>
        /// MapRef follows the same pattern as the other strings: an empty default and a Set call
        /// naming MAP_REF.
        /// </summary>
        private string _mapRef = string.Empty;
        [Field("MAP_REF", true)]
        public string MapRef
        {
            get
            {
                return _mapRef;
            }
            set
            {
                base.Set("MAP_REF");
                _mapRef = value;
            }
        }

        /// <summary>
        /// Alias and Visible have no Field attribute or Set call, so they live only in memory and
        /// are not mapped to BRIRENEX_TRANSFER.
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Visible defaults to false and Alias to null, since neither has an initializer.
        /// </summary>
        public bool Visible { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// MemberwiseClone copies every field, including those declared in BaseEntity: value types
        /// by value and reference types by reference. The strings here are immutable and the rest
        /// are value types, so changing this class's properties on the clone leaves the source's
        /// own fields unchanged. Any reference-type field in BaseEntity, however, is shared by both
        /// objects rather than duplicated.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}

/*
 * Maps one row of CLM_GL_TEMPLATE, keyed by ID, to an object. It holds a header, a table and field
 * name, a format string, a sort number, start and end indexes and a show-description flag. Each
 * setter calls base.Set with its column name before storing the value, and each getter returns the
 * backing field as is. Nothing here checks the indexes or the format; they are kept exactly as
 * assigned.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class GlTemplateEntity : BaseEntity
    {
        #region Constructors

        public GlTemplateEntity()
            : base(_table, _key)
        {
        }

        #endregion

        #region Declarations

        private const string _table = "CLM_GL_TEMPLATE";
        private const string _key = "ID";
        private string _header = string.Empty;
        private string _tableName = string.Empty;
        private string _field = string.Empty;
        private string _format = string.Empty;
        /// <summary>
        /// The numeric and flag fields start null, so an unset sort number or index can be told
        /// apart from zero.
        /// </summary>
        private int? _sortNo;
        private int? _startIndex;
        private int? _endIndex;
        private bool? _showDescription;

        #endregion

        #region Public Properties

        [Field("ID")]
        public int? Id { get; set; }

        [Field("HEADER")]
        public string Header 
        {
            get
            {
                return _header;
            }
            set
            {
                base.Set("HEADER");
                _header = value;
            }
        }

        /// <summary>
        /// The property is called TableName but its column is TABLE; the mapping follows the
        /// attribute and the Set string.
        /// </summary>
        [Field("TABLE")]
        public string TableName 
        {
            get
            {
                return _tableName;
            }
            set
            {
                base.Set("TABLE");
                _tableName = value;
            }
        }

        [Field("FIELD")]
        public string Field
        {
            get
            {
                return _field;
            }
            set
            {
                base.Set("FIELD");
                _field = value;
            }
        }

        /// <summary>
        /// The format is stored as plain text; nothing here parses or validates it.
        /// </summary>
        [Field("FORMAT")]
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                base.Set("FORMAT");
                _format = value;
            }
        }

        [Field("SHOW_DESC")]
        public bool? ShowDescription
        {
            get
            {
                return _showDescription;
            }
            set
            {
                base.Set("SHOW_DESC");
                _showDescription = value;
            }
        }

        [Field("SORT_NO")]
        public int? SortNo 
        {
            get
            {
                return _sortNo;
            }
            set
            {
                base.Set("SORT_NO");
                _sortNo = value;
            }
        }

        /// <summary>
        /// StartIndex and EndIndex are independent nullable values. No code here requires
        /// StartIndex to be below EndIndex, or either of them to be non-negative.
        /// </summary>
        [Field("START_INDEX")]
        public int? StartIndex 
        {
            get
            {
                return _startIndex;
            }
            set
            {
                base.Set("START_INDEX");
                _startIndex = value;
            }
        }

        [Field("END_INDEX")]
        public int? EndIndex
        {
            get
            {
                return _endIndex;
            }
            set
            {
                base.Set("END_INDEX");
                _endIndex = value;
            } 
        }

        #endregion
    }
}

/*
 * Maps a CFG_LAYOUT row that describes one field by module, type, table name, field name and
 * display name, along with sort order, width, visibility, editability, category, identifier,
 * mandatory and role columns. Its string fields have no initialiser, so they read null until
 * assigned. Every setter except Id's calls Set with its column name before it stores the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_LAYOUT.
    /// </summary>
    public class LayoutEntity : BaseEntity
    {
        private const string _table = "CFG_LAYOUT";
        private const string _key = "ID";

        public LayoutEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// SortNo and Width are nullable ints, so null stays distinct from 0.
        /// </summary>
        private int? _sortNo;
        [Field("SORT_NO")]
        public int? SortNo { get => _sortNo; set { Set("SORT_NO"); _sortNo = value; } }

        private int? _width;
        [Field("WIDTH")]
        public int? Width { get => _width; set { Set("WIDTH"); _width = value; } }

        private string _module;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        /// <summary>
        /// Inside this class the Type property shadows System.Type, so any code added here that
        /// needs the framework type must write System.Type in full.
        /// </summary>
        private string _type;
        [Field("TYPE")]
        public string Type { get => _type; set { Set("TYPE"); _type = value; } }

        private string _fieldName;
        [Field("FIELD_NAME")]
        public string FieldName { get => _fieldName; set { Set("FIELD_NAME"); _fieldName = value; } }

        private string _displayName;
        [Field("DISPLAY_NAME")]
        public string DisplayName { get => _displayName; set { Set("DISPLAY_NAME"); _displayName = value; } }

        private string _tableName;
        [Field("TABLE_NAME")]
        public string TableName { get => _tableName; set { Set("TABLE_NAME"); _tableName = value; } }

        /// <summary>
        /// Visible, Editable and Mandatory are strings rather than bool, so whatever text the
        /// column holds is kept unchanged; ParamEntity types its VISIBLE column as bool instead.
        /// </summary>
        private string _visible;
        [Field("VISIBLE")]
        public string Visible { get => _visible; set { Set("VISIBLE"); _visible = value; } }

        private string _editable;
        [Field("EDITABLE")]
        public string Editable { get => _editable; set { Set("EDITABLE"); _editable = value; } }

        private string _category;
        [Field("CATEGORY")]
        public string Category { get => _category; set { Set("CATEGORY"); _category = value; } }

        private string _identifier;
        [Field("IDENTIFIER")]
        public string Identifier { get => _identifier; set { Set("IDENTIFIER"); _identifier = value; } }

        private string _mandatory;
        [Field("MANDATORY")]
        public string Mandatory { get => _mandatory; set { Set("MANDATORY"); _mandatory = value; } }

        private string _role;
        [Field("ROLE")]
        public string Role { get => _role; set { Set("ROLE"); _role = value; } }
    }
}

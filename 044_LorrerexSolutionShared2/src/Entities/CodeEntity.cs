/*
 * Maps CODES rows keyed by ID. CodeId, Category, Code, Name and Description each pass their column
 * name to Set before assigning, and all start as empty strings.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of CODES.
    /// </summary>
    public class CodeEntity : BaseEntity
    {
        private const string _table = "CODES";
        private const string _key = "ID";

        public CodeEntity() : base(_table, _key) { }

        /// <summary>
        /// Id has no backing field and no Set call, unlike every other property here, and starts
        /// null.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// Setters never compare the old and new values, so assigning the same text again still
        /// calls Set.
        /// </summary>
        private string _codeId = string.Empty;
        [Field("CODE_ID")]
        public string CodeId { get => _codeId; set { Set("CODE_ID"); _codeId = value; } }

        private string _category = string.Empty;
        [Field("CATEGORY")]
        public string Category { get => _category; set { Set("CATEGORY"); _category = value; } }

        private string _code = string.Empty;
        [Field("CODE")]
        public string Code { get => _code; set { Set("CODE"); _code = value; } }

        private string _name = string.Empty;
        [Field("NAME")]
        public string Name { get => _name; set { Set("NAME"); _name = value; } }

        private string _description = string.Empty;
        [Field("DESCRIPTION")]
        public string Description { get => _description; set { Set("DESCRIPTION"); _description = value; } }
    }
}

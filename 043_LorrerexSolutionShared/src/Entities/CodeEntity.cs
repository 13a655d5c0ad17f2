/*
 * Holds one CODE row keyed by ID: a category, a code, a description and a category code. Setters
 * call Set with the column before storing the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CODE.
    /// </summary>
    public class CodeEntity : BaseEntity
    {
        private const string _table = "CODE";
        private const string _key = "ID";

        public CodeEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _category = string.Empty;
        [Field("CATEGORY")]
        public string Category { get => _category; set { Set("CATEGORY"); _category = value; } }

        private string _code = string.Empty;
        [Field("CODE")]
        public string Code { get => _code; set { Set("CODE"); _code = value; } }

        /// <summary>
        /// The property Description maps the column DESC, and Set records DESC.
        /// </summary>
        private string _description = string.Empty;
        [Field("DESC")]
        public string Description { get => _description; set { Set("DESC"); _description = value; } }

        /// <summary>
        /// CategoryCode is its own column, separate from Category, and strings start empty rather
        /// than null.
        /// </summary>
        private string _categoryCode = string.Empty;
        [Field("CATEGORY_CODE")]
        public string CategoryCode { get => _categoryCode; set { Set("CATEGORY_CODE"); _categoryCode = value; } }
    }
}

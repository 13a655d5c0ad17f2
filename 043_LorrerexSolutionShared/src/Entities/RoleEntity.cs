/*
 * Maps one CFG_ROLE row that ties an EmpNo to a module, flow, category, role, profiles, a query
 * and a base role, all stored as strings. Each setter except Id's calls Set with its Field column
 * name before storing the value, and every string starts empty, never null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_ROLE.
    /// </summary>
    public class RoleEntity : BaseEntity
    {
        private const string _table = "CFG_ROLE";
        private const string _key = "ID";

        public RoleEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        private string _flow = string.Empty;
        [Field("FLOW")]
        public string Flow { get => _flow; set { Set("FLOW"); _flow = value; } }

        private string _category = string.Empty;
        [Field("CATEGORY")]
        public string Category { get => _category; set { Set("CATEGORY"); _category = value; } }

        private string _role = string.Empty;
        [Field("ROLE")]
        public string Role { get => _role; set { Set("ROLE"); _role = value; } }

        private string _profile = string.Empty;
        [Field("PROFILE")]
        public string Profile { get => _profile; set { Set("PROFILE"); _profile = value; } }

        /// <summary>
        /// MenuProfile maps to MENU_PROFILE and is kept separate from Profile.
        /// </summary>
        private string _menuProfile = string.Empty;
        [Field("MENU_PROFILE")]
        public string MenuProfile { get => _menuProfile; set { Set("MENU_PROFILE"); _menuProfile = value; } }

        private string _query = string.Empty;
        [Field("QUERY")]
        public string Query { get => _query; set { Set("QUERY"); _query = value; } }

        /// <summary>
        /// BaseRole is a plain string; this class does not resolve it to another RoleEntity.
        /// </summary>
        private string _baseRole = string.Empty;
        [Field("BASE_ROLE")]
        public string BaseRole { get => _baseRole; set { Set("BASE_ROLE"); _baseRole = value; } }
    }
}

/*
 * Holds one CFG_ADMIN row keyed by ID, with an email, a link email and two link date-times.
 * Setters call Set with the column name before storing the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_ADMIN.
    /// </summary>
    public class AdminEntity : BaseEntity
    {
        private const string _table = "CFG_ADMIN";
        private const string _key = "ID";

        public AdminEntity() : base(_table, _key) { }

        /// <summary>
        /// Id is a plain auto-property, so assigning it never calls Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        private string _email = string.Empty;
        [Field("EMAIL")]
        public string Email { get => _email; set { Set("EMAIL"); _email = value; } }

        private string _linkEmail = string.Empty;
        [Field("LINK_EMAIL")]
        public string LinkEmail { get => _linkEmail; set { Set("LINK_EMAIL"); _linkEmail = value; } }

        /// <summary>
        /// LINK_DATETIME and LINK_DATETIME2 are independent nullable columns, and nothing here
        /// orders one before the other.
        /// </summary>
        private DateTime? _linkDateTime;
        [Field("LINK_DATETIME")]
        public DateTime? LinkDateTime { get => _linkDateTime; set { Set("LINK_DATETIME"); _linkDateTime = value; } }

        private DateTime? _linkDateTime2;
        [Field("LINK_DATETIME2")]
        public DateTime? LinkDateTime2 { get => _linkDateTime2; set { Set("LINK_DATETIME2"); _linkDateTime2 = value; } }
    }
}

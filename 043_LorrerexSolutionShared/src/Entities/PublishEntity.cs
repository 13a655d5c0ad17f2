/*
 * Maps one CFG_PUBLISH row onto typed properties; each setter except Id's calls Set with its Field
 * column name before storing the value, even when the value is unchanged.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_PUBLISH.
    /// </summary>
    public class PublishEntity : BaseEntity
    {
        private const string _table = "CFG_PUBLISH";
        private const string _key = "ID";

        public PublishEntity() : base(_table, _key) { }

        /// <summary>
        /// Assigning Id never calls Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// Date stays null until assigned, while the string fields start empty.
        /// </summary>
        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        private string _status = string.Empty;
        [Field("STATUS")]
        public string Status { get => _status; set { Set("STATUS"); _status = value; } }

        private string _item = string.Empty;
        [Field("ITEM")]
        public string Item { get => _item; set { Set("ITEM"); _item = value; } }

        private string _description = string.Empty;
        [Field("DESCRIPTION")]
        public string Description { get => _description; set { Set("DESCRIPTION"); _description = value; } }
    }
}

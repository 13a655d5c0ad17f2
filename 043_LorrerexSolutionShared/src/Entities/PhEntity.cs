/*
 * Maps one PUBLIC row onto typed properties tagged with Field column names. Every setter except
 * Id's calls Set with its column name before storing the value, so the call happens even when the
 * new value equals the old one.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A public holiday, a row of PUBLIC (Name maps to DESC, Year to FINPERIOD).
    /// </summary>
    public class PhEntity : BaseEntity
    {
        private const string _table = "PUBLIC";
        private const string _key = "ID";

        public PhEntity() : base(_table, _key) { }

        /// <summary>
        /// Id is a plain auto-property, so assigning it never calls Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        private string _year = string.Empty;
        [Field("FINPERIOD")]
        public string Year { get => _year; set { Set("FINPERIOD"); _year = value; } }

        private string _name = string.Empty;
        [Field("DESC")]
        public string Name { get => _name; set { Set("DESC"); _name = value; } }

        /// <summary>
        /// Date starts as null rather than a default DateTime, while the string fields start empty.
        /// </summary>
        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        private string _state = string.Empty;
        [Field("STATE")]
        public string State { get => _state; set { Set("STATE"); _state = value; } }
    }
}

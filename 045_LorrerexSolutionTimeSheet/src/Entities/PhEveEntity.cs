/*
 * Maps a public-event row to table columns: a period text, a description, a date and a state. One
 * constructor builds an empty entity, and the other fills values from another object. Each
 * property except Id calls Set with its column before storing.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class PhEveEntity : BaseEntity
    {
        #region Constructors

        private const string _table = "PUBLIC_EVE";
        private const string _key = "ID";

        public PhEveEntity()
            : base("PUBLIC_EVE", "ID")
        {
        }

        public PhEveEntity(object obj) : base("PUBLIC_EVE", "ID")
        {
            // This runs after the base constructor, so the table and key are already in place
            // while values are copied from obj.
            this.CopyValue(obj, null);
        }

        #endregion

        [Field("ID", true)]
        public int? Id { get; set;  }

        #region Variables

        private string _year = string.Empty;
        private string _name = string.Empty;
        private DateTime? _date;
        private string _state = string.Empty;

        #endregion

        #region Public Properties

        [Field("FINPERIOD", true)]
        public string Year { get { return _year; } set { Set("FINPERIOD"); _year = value; } }

        [Field("DESC", true)]
        public string Name { get { return _name; } set { Set("DESC"); _name = value; } }

        [Field("DATE", true)]
        public DateTime? Date { get { return _date; } set { Set("DATE"); _date = value; } }

        [Field("STATE", true)]
        public string State { get { return _state; } set { Set("STATE"); _state = value; } }

        #endregion
    }
}

/*
 * Maps a row of the ALLOWNCE table, keyed on ID, to an entity whose string setters pass their
 * column name to Set before storing the new value.
 */
using System;

using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class AllownceEntity : BaseEntity
    {
        private const String _table = "ALLOWNCE";
        private const String _key = "ID";
        public AllownceEntity()
            : base(_table, _key)
        {

        }
        [Field("ID", true)]
        public Int32? Id { get; set; }
        private String _allowCode = String.Empty;
        [Field("ALLOW_CODE", true)]
        public String AllowCode
        {
            get { return _allowCode; }
            // Set receives the column name, not the property name, and runs before the field
            // changes; Id has no backing setter, so assigning it does not call Set.
            set { Set("ALLOW_CODE"); _allowCode = value; }
        }
        private String _year = String.Empty;
        [Field("YEAR", true)]
        public String Year
        {
            get { return _year; }
            set { Set("YEAR"); _year = value; }
        }
        private String _desc = String.Empty;
        [Field("DESC", true)]
        public String Desc
        {
            get { return _desc; }
            set { Set("DESC"); _desc = value; }
        }
    }
}

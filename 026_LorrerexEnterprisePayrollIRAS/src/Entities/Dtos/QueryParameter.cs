/*
 * Holds one condition row for building a query, from fields such as COLUMNNAME, OPERATEFLAG,
 * FIELDTYPE and FIELDVALUE with optional parentheses; GROUPID defaults to the string "0" rather
 * than null.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class QueryParameter
    {
        public string GROUPID { get; set; } = "0";
        public string OpenParentisis { get; set; }
        public string ClosedParentisis { get; set; }
        public string PreCondition { get; set; }
        public string RELTYPE { get; set; }
        public string LEFTFLAG { get; set; }
        public string COLUMNNAME { get; set; }
        public string OPERATEFLAG { get; set; }
        public string FIELDTYPE { get; set; }
        public string FIELDVALUE { get; set; }
        public string RIGHTFLAG { get; set; }
        public string PARAMETER { get; set; }
    }
}

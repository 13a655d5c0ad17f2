namespace Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model
{
    /// <summary>
    /// One address of an employee; ISDEFAULT "T" marks the one used in filings, AddressType "1" is
    /// a formatted (block/street/level/unit) address and "2" a foreign one.
    /// </summary>
    public class Addresses
    {
        public int ID { get; set; }
        public string EMP_NO { get; set; }
        public string ISDEFAULT { get; set; }
        public string AddressType { get; set; }
        public string BlockNo { get; set; }
        public string StreetName { get; set; }
        public string Level { get; set; }
        public string Unit { get; set; }
        public string BUILDING { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Postal { get; set; }
        public string Country { get; set; }
    }

    /// <summary>
    /// Country and nationality names mapped to the tax authority's nationality codes.
    /// </summary>
    public class IRAS_NAT_2007
    {
        public int ID { get; set; }
        public string IRAS_NAT_CODE { get; set; }
        public string NATIONALITY { get; set; }
        public string COUNTRY { get; set; }
        public string IRASCODE { get; set; }
    }

    /// <summary>
    /// An allowance row; the set is mapped but no query of this part reads it.
    /// </summary>
    public class AllowanceEf
    {
        public int ID { get; set; }
    }
}

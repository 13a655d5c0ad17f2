/*
 * Plain property bag of one integer key and nullable columns, with no logic; FACTOR is the only
 * floating-point column.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Model
{
    public class PPARARDEf
    {
        public int ID { get; set; }
        public string? PROFILECODE { get; set; }
        public int? RD_STATUS { get; set; }
        public string? RESTDAY_TYPE { get; set; }
        public string? RESTDAY_DESC { get; set; }
        public string? RD_DESC { get; set; }
        public string? RESTDAY_RATE_TYPE { get; set; }
        public string? RESTDAY_FUND { get; set; }
        public double? FACTOR { get; set; }
        public string? RESTDAY_TAX { get; set; }
    }
}

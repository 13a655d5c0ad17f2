/*
 * Holds an optional list of eebrRecord entries and two totals that are stored as set, not summed
 * here.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos
{
	public class appendix8B
    {
        public List<eebrRecord>? eebrRecords { get; set; }


        public decimal totalGrossAmountGainsAfter2003S101b { get; set; }

        public decimal totalGrossAmountGainsBefore2003S101g { get; set; }
        
    }
}

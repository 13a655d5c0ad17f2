/*
 * Wraps an optional list of eebrRecord entries and two decimal totals that are set separately, not
 * summed from the list here.
 */
using System.Collections.Generic;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class appendix8B
    {
        public List<eebrRecord> eebrRecords { get; set; } // Optional
        public decimal totalGrossAmountGainsAfter2003S101b { get; set; }
        public decimal totalGrossAmountGainsBefore2003S101g { get; set; }
    }
}

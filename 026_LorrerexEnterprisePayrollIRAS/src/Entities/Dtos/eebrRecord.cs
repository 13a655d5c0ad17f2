/*
 * Holds one share-plan record with string dates, decimal prices and gains, and an int share count.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class eebrRecord
    {
        public int eebrId { get; set; }
        public string companyIdNumber { get; set; }
        public string companyName { get; set; }
        public string planType { get; set; } // Valid values: ESOP CSOP NQSO UNKNOWN
        public string dateOfGrant { get; set; } // Nillable
        public string dateOfExerciseOrVesting { get; set; } // Nillable
        public decimal exercisePrice { get; set; }
        public decimal openMarketValuePerShare { get; set; }
        public int numberOfShares { get; set; }
        /// <summary>
        /// This value is set on its own; nothing here derives it from the prices and
        /// numberOfShares.
        /// </summary>
        public decimal grossAmountGains { get; set; }
    }

}

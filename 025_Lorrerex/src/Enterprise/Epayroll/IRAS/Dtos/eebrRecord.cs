/*
 * One entry with dates kept as strings and decimal amounts; grossAmountGains is stored as set, not
 * computed here from price, market value and number of shares.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos
{
	public class eebrRecord
    {
        public int eebrId { get; set; }

        public string? companyIdNumber { get; set; }

        public string companyName { get; set; }


        public string planType { get; set; }

        public string dateOfGrant { get; set; }

        public string dateOfExerciseOrVesting { get; set; }


        public decimal exercisePrice { get; set; }

        public decimal openMarketValuePerShare { get; set; }


        public decimal numberOfShares { get; set; }

        public decimal grossAmountGains { get; set; }

    }
}

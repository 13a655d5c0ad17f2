/*
 * Carries the settings for a claim popup card. These are transaction and employee identifiers, a
 * status, a table style, three travel flags, a template file name and the exchange-rate decimal
 * places. It has no table or column attributes, so it is filled in by code, not read from a row.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    public class PopupClaimCardItem
    {
        public string TravelExpCode { get; set; }

        public string TransNo { get; set; }

        public string ReqFormTransNo { get; set; }

        public string ClaimApproved { get; set; }

        public string EmpNo { get; set; }

        public string Status { get; set; }

        public string PopupTableStyle { get; set; }

        public bool IsTravelRequestDetail { get; set; }

        public bool IsTravelRequest { get; set; }

        public bool IsTravelExpenses { get; set; }

        public string TravelExpTemplateFileName { get; set; }

        /// <summary>
        /// The number of decimal places used for exchange rates, as an int.
        /// </summary>
        public int ExgRateDecimalPoint { get; set; }
    }
}

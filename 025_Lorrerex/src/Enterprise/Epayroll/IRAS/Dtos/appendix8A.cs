/*
 * Groups benefit amounts with an optional list of AccommodationRecords. totalValueOfBenefitsInKind
 * is stored as set, and nothing here sums the other fields into it.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos
{
	public class appendix8A
    {
        public List<AccommodationRecords>? AccommodationRecords { get; set; }

        /// <summary>
        /// The hotel amounts and otherNonMonetaryAwardsOrBenefits are nullable and can stay unset;
        /// the other amounts default to zero.
        /// </summary>
        public decimal? actualCostOfHotelOrServicedApartment { get; set; }

        public decimal? amountPaidByEmployee { get; set; }

        public decimal? taxableValueOfHotelAccommodation { get; set; }

        public decimal costOfLeavePassageAndIncidentalBenefits { get; set; }

        public decimal interestPaidByEmployer { get; set; }

        public decimal insurancePremiumsPaidByEmployer { get; set; }

        public decimal freeOrSubsidisedHoliday { get; set; }

        public decimal educationalExpenses { get; set; }

        public decimal entranceOrTransferFeesToSocialClubs { get; set; }

        public decimal gainsFromAssets { get; set; }

        public decimal fullCostOfMotorVehicle { get; set; }

        public decimal carBenefit { get; set; }


        public decimal? otherNonMonetaryAwardsOrBenefits { get; set; }


        public decimal totalValueOfBenefitsInKind { get; set; }
        
    }
}

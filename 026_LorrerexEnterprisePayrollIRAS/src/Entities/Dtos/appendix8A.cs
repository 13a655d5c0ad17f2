/*
 * Groups benefit-in-kind figures: an optional list of AccommodationRecords, three optional hotel
 * amounts, and fixed decimal benefit lines ending in totalValueOfBenefitsInKind.
 */
using System.Collections.Generic;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class appendix8A
    {
        /// <summary>
        /// This list may be null, so readers must check it before iterating.
        /// </summary>
        public List<AccommodationRecords> AccommodationRecords { get; set; } // Optional
        public decimal? actualCostOfHotelOrServicedApartment { get; set; } // Optional
        public decimal? amountPaidByEmployee { get; set; } // Optional
        public decimal? taxableValueOfHotelAccommodation { get; set; } // Optional
        public decimal costOfLeavePassageAndIncidentalBenefits { get; set; }
        public decimal interestPaidByEmployer { get; set; }
        public decimal insurancePremiumsPaidByEmployer { get; set; }
        public decimal freeOrSubsidisedHoliday { get; set; }
        public decimal educationalExpenses { get; set; }
        public decimal entranceOrTransferFeesToSocialClubs { get; set; }
        public decimal gainsFromAssets { get; set; }
        public decimal fullCostOfMotorVehicle { get; set; }
        public decimal carBenefit { get; set; }
        public decimal? otherNonMonetaryAwardsOrBenefits { get; set; } // Optional
        /// <summary>
        /// This total is set independently; nothing in this class sums the other fields into it, so
        /// it can disagree with them unless the builder computes it.
        /// </summary>
        public decimal totalValueOfBenefitsInKind { get; set; }
    }
}

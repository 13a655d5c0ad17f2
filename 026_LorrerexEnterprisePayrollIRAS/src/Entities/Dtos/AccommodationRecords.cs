/*
 * Carries one accommodation entry: where the employee lived, for how long, how many shared it, and
 * the money figures tied to it. Every amount is a decimal and both dates are strings.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class AccommodationRecords
    {
        public int AccommodationId { get; set; }
        public string AddressPlaceOfResidenceByEmployer { get; set; }
        /// <summary>
        /// The date is kept as text, so whatever format the writer supplies is stored as is;
        /// nothing here parses or checks it.
        /// </summary>
        public string OccupationFromDate { get; set; } // Format: Date
        public string OccupationToDate { get; set; } // Format: Date
        public int NumberOfDays { get; set; }
        public int NumberOfEmployeeSharing { get; set; }
        /// <summary>
        /// This is nullable, so an absent figure stays null instead of turning into 0, unlike the
        /// non-nullable amounts below, which default to 0.
        /// </summary>
        public decimal? AnnualValueOfPremises { get; set; } // Optional
        public string FurnitureAndFittingsValueIndicator { get; set; } // Optional
        public decimal? FurnitureAndFittingsValue { get; set; } // Optional
        public decimal RentPaidByEmployer { get; set; }
        public decimal TaxableValueOfPlaceOfResidence { get; set; }
        public decimal TotalRentPaidByEmployeeForPlaceOfResidence { get; set; }
        public decimal TotalTaxableValueOfPlaceOfResidence { get; set; }
        public decimal UtilitiesAndHousekeepingCosts { get; set; }
        public decimal Driver { get; set; }
        public decimal ServantOrGardenerOrUpkeep { get; set; }
        public decimal TaxableValueOfUtilitiesAndHousekeeping { get; set; }
    }
}

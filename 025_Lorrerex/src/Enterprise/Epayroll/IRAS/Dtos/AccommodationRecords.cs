/*
 * Holds one accommodation entry as plain settable properties with no calculation: the taxable and
 * total amounts are stored as given, not derived from rent, days or the sharing count. The
 * occupation dates are strings, so their format is whatever the code filling them writes.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos
{
	public class AccommodationRecords
	{
		public int AccommodationId { get; set; }

		public string AddressPlaceOfResidenceByEmployer { get; set; }

		public string OccupationFromDate { get; set; }

		public string OccupationToDate { get; set; }

		public int NumberOfDays { get; set; }

		public int NumberOfEmployeeSharing { get; set; }

		/// <summary>
		/// Only this and FurnitureAndFittingsValue are nullable and can stay unset; the other
		/// amounts default to zero.
		/// </summary>
		public decimal? AnnualValueOfPremises { get; set; }

		public string FurnitureAndFittingsValueIndicator { get; set; }

		public decimal? FurnitureAndFittingsValue { get; set; }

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

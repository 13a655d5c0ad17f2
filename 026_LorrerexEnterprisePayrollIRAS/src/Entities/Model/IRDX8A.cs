/*
 * Stores one employee's benefit and income detail for a year and submission type. It covers
 * identity, residence address and occupation dates, furniture, utility and household amounts, fund
 * and exemption fields, and retrenchment data, with Revision, a Remark and submission metadata.
 * Amounts are double? and dates are DateTime?, whereas AccommodationRecords and appendix8A use
 * decimal and strings. Filling those classes therefore needs explicit casts, date formatting and a
 * chosen default for every null.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class IRDX8A
    {

        public int Id { get; set; }
        public int? Revision { get; set; }
        public string? EmpCode { get; set; }
        public string? Year { get; set; }
        public string? SubmissionType { get; set; }
        public string? IdType { get; set; }
        public string? IdNos { get; set; }
        public double? ResidenceValue { get; set; }
        public string? Addr1 { get; set; }
        public string? Addr2 { get; set; }
        public string? Addr3 { get; set; }
        public string? Postal { get; set; }
        public double? DirectorFee { get; set; }
        public DateTime? DirectorApproval { get; set; }
        public double? OverseaContEE { get; set; }
        public double? Accrued1 { get; set; }
        public double? Accrued2 { get; set; }
        public string? IsCapping { get; set; }
        public string? FundDesc { get; set; }
        public double? FundPaidEmployer { get; set; }
        public double? Profit { get; set; }
        /// <summary>
        /// OccpFrom, OccpTo and OccpDay are stored separately, and OccpDay is not computed from the
        /// two dates here. OccpDay is also a double?, while AccommodationRecords.NumberOfDays is an
        /// int.
        /// </summary>
        public DateTime? OccpFrom { get; set; }
        public DateTime? OccpTo { get; set; }
        public double? OccpDay { get; set; }
        public double? AvRentEmployer { get; set; }
        public double? AvRentEmployee { get; set; }
        public double? ValueOfFurniture { get; set; }
        public double? PublicUtilities { get; set; }
        public double? Tel { get; set; }
        public double? Pager { get; set; }
        public double? Suitcase { get; set; }
        public double? Golfbag { get; set; }
        public double? Camera { get; set; }
        public double? Driver { get; set; }
        public double? Upkeep { get; set; }
        public double? CostOfHome { get; set; }
        public double? InterestPayment { get; set; }
        public double? LifeInsurance { get; set; }
        public double? FreeHoliday { get; set; }
        public double? EducationalExpense { get; set; }
        public double? NonMonetoryAward { get; set; }
        public double? ClubFee { get; set; }
        public double? AssetGain { get; set; }
        public double? VehicleCost { get; set; }
        public double? CarBenefit { get; set; }
        /// <summary>
        /// S45, ExemptInd, IsMandatory, IsCharged and similar flags are kept as strings, so nothing
        /// here limits their values.
        /// </summary>
        public string? S45 { get; set; }
        public string? ExemptInd { get; set; }
        public double? ExemptIncome { get; set; }
        public double? IncBorneEr { get; set; }
        public double? IncBorneEe { get; set; }
        public string? RetrenchApproved { get; set; }
        public DateTime? RetrenchApprDate { get; set; }
        public string? CessationProvisions { get; set; }
        /// <summary>
        /// NoOfEmpShare is an int?, so a null must be given a value before it can fill the
        /// non-nullable AccommodationRecords.NumberOfEmployeeSharing.
        /// </summary>
        public int? NoOfEmpShare { get; set; }
        public string? IncomeTax { get; set; }
        public double? FurnitureValue { get; set; }
        public double? FurnitureRent { get; set; }
        public string? FurnitureIndicator { get; set; }
        public double? HotelAccommodation { get; set; }
        public double? HotelAmt { get; set; }
        /// <summary>
        /// Overwrite is the only bool here and defaults to false when unset.
        /// </summary>
        public bool Overwrite { get; set; }
        public string? CompanyCode { get; set; }
        public string? IsMandatory { get; set; }
        public string? IsCharged { get; set; }
        public string? Remark { get; set; }

        //Metadata
        public int? RECORDID { get; set; }
        public DateTime? SUB_DATE { get; set; }
    }
}

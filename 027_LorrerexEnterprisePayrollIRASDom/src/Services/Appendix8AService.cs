/*
 * Builds an accommodation-and-benefits appendix DTO for one employee from rows fetched through the
 * repository, and returns null when nothing taxable comes out. The public method checks its two
 * inputs, stores them in instance fields, and queries rows by employee, year, document, revision,
 * company and type. For each row it sets the current-row field that the private annual-value
 * helper reads, so that helper only works inside the loop after those fields are set. The first
 * row alone supplies the appendix-level benefit amounts, while every row adds its own
 * accommodation record and adds to the running total of benefits in kind. All of this state lives
 * in instance fields and is overwritten on each call, so concurrent calls on one instance share
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DataUtil;
using Entities = Lorrerex.Enterprise.Payroll.IRAS.Entities;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    /// <summary>
    /// Domain service to calculate and build Appendix8A (Accommodation) for IR8A.
    /// </summary>
    public class Appendix8AService
    {
        /// <summary>
        /// Result of the latest call: reset to null at the start of each call and created only when
        /// the query returns at least one row.
        /// </summary>
        private Entities.Dtos.appendix8A _Appendix8A;
        /// <summary>
        /// Row currently being processed, set once per loop iteration; Cal_AnnualVal reads it from
        /// here instead of taking it as an argument.
        /// </summary>
        private Lorrerex.Enterprise.Payroll.IRAS.Entities.Model.IRDX8A _IRDX8A { get; set; }

        private IrasRepositoryService _IrasRepositoryService;

        private Entities.Dtos.EmployeePersonalParticularDto
            _EmployeePersonalParticularDto;

        private decimal _CostOfHome;
        private List<Data.ErrorMessage> _Errors = new List<Data.ErrorMessage>();
        /// <summary>
        /// Exposes the same list instance rather than a copy, so callers see entries added after
        /// they read the property.
        /// </summary>
        public List<Data.ErrorMessage> Errors => _Errors;

        private DateTime? _OccupationFromDate = null;
        private DateTime? _OccupationToDate = null;

        /// <summary>
        /// Kept so Cal_AnnualVal can read IRASYEAR and decide whether the year has 365 or 366 days.
        /// </summary>
        private Entities.Dtos.EmployeePersonalPayLoad _employeePersonalPayLoad;

        /// <exception cref="T:System.ArgumentNullException"> - IrasRepositoryService is null.</exception>
        public Appendix8AService(IrasRepositoryService IrasRepositoryService)
        {
            // The service cannot query rows without the repository, so a null one is rejected at
            // construction.
            if (IrasRepositoryService == null)
                throw new ArgumentNullException(nameof(IrasRepositoryService));

            _IrasRepositoryService = IrasRepositoryService;
        }

        /// <summary>
        /// Core calculator: maps from IR8A source rows to Appendix8A DTO.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException">- If EmployeePersonalPayLoad or EmployeePersonalParticularDto is null.</exception>
        public Entities.Dtos.appendix8A Appendix8AAsync(
            Entities.Dtos.EmployeePersonalPayLoad payLoad,
            Entities.Dtos.EmployeePersonalParticularDto EmployeePersonalParticularDto)
        {
            if (payLoad == null)
                throw new ArgumentNullException(nameof(payLoad), "EmployeePersonalPayLoad cannot be null");


            if (EmployeePersonalParticularDto == null)
                throw new ArgumentNullException(nameof(EmployeePersonalParticularDto),
                    "EmployeePersonalParticularDto cannot be null");

            // Cleared first so that a call returning no rows yields null instead of the previous
            // call's result.
            _Appendix8A = null;

         
            _EmployeePersonalParticularDto = EmployeePersonalParticularDto;
            _employeePersonalPayLoad = payLoad;

            // All amounts are set back to zero at the top of each row, so no value carries over
            // from one row into the next row's record or into the total.
            decimal cost = 0,
                fVfam  = 0, rRentFam = 0, taxVal = 0, resF_Fam = 0,
                totalF = 0,
                totalV = 0, totalD = 0,
                op_upkeep = 0,
                
                hotel = 0,
                lifeIns = 0,
                taxableAccommodationValue = 0,
                holiday = 0,
                childEdu = 0,
                entertain = 0,
                clubFee = 0,
                gainAsset = 0,
                vehicleValue = 0,
                carBenefit = 0,
                taxableInterest = 0,
                actualCostOfHotelOrServicedApartment = 0,
                amountPaidByEmployee = 0,
                costOfLeavePassageAndIncidentalBenefits = 0,
                interestPaidByEmployer = 0,
                insurancePremiumsPaidByEmployer = 0,
                freeOrSubsidisedHoliday = 0,
                educationalExpenses = 0,
                otherNonMonetaryAwardsOrBenefits = 0,
                entranceOrTransferFeesToSocialClubs = 0,
                gainsFromAssets = 0,
                fullCostOfMotorVehicle = 0

                ;

           
            int noFam = 0;

            // With no repository the loop is skipped and the method returns null without raising
            // an error.
            if (_IrasRepositoryService.RepositoryIRDX8A != null)
            {
                var ir8aData = _IrasRepositoryService.RepositoryIRDX8A.GetsAsync<Entities.Dtos.Ir8aParameter>(
                    new Entities.Dtos.Ir8aParameter
                    {
                        EmpNo = payLoad.EmpNo,
                        IrasYear = payLoad.IRASYEAR,
                        Document = payLoad.Document,
                        Revision = payLoad.Revision,
                        CompanyCode = payLoad.CompanyCode,
                        IR8AType = payLoad.IR8AType
                    });

                // An empty or null result leaves _Appendix8A null, which is what the method then
                // returns.
                if (ir8aData != null && ir8aData.ToList().Count > 0)
                {
                    _Appendix8A = new Entities.Dtos.appendix8A();
                    _Appendix8A.AccommodationRecords =
                        new List<Entities.Dtos.AccommodationRecords>();

                    // Row counter starting at 1; it marks the first row and also becomes each
                    // record's AccommodationId.
                    int iPre = 0;
                    foreach (var item in ir8aData)
                    {
                        // Must be set before Cal_AnnualVal is called below, since that helper
                        // throws when this field is null.
                        _IRDX8A = item; // Set current item for Cal_AnnualVal

                        // Because the appendix-level amounts are assigned only on the first row,
                        // this reset makes later rows add zero for them when the total is summed
                        // further down.
                        noFam = 0;
                        cost = 0;
                        fVfam = 0;
                        rRentFam = 0;
                        taxVal = 0;
                        resF_Fam = 0;
                        totalF = 0;
                        totalV = 0;
                        totalD = 0;
                        op_upkeep = 0;

                        hotel = 0;
                        lifeIns = 0;
                        taxableAccommodationValue = 0;
                        holiday = 0;
                        childEdu = 0;
                        entertain = 0;
                        clubFee = 0;
                        gainAsset = 0;
                        vehicleValue = 0;
                        carBenefit = 0;
                        taxableInterest = 0;
                        actualCostOfHotelOrServicedApartment = 0;
                        amountPaidByEmployee = 0;
                        costOfLeavePassageAndIncidentalBenefits = 0;
                        interestPaidByEmployer = 0;
                        insurancePremiumsPaidByEmployer = 0;
                        freeOrSubsidisedHoliday = 0;
                        educationalExpenses = 0;
                        otherNonMonetaryAwardsOrBenefits = 0;
                        entranceOrTransferFeesToSocialClubs = 0;
                        gainsFromAssets = 0;
                        fullCostOfMotorVehicle = 0;

                        iPre++;

                        // Only the first row fills the appendix-level fields. Each amount is
                        // rounded to two places with midpoints away from zero, so 10.005 becomes
                        // 10.01, and a missing value becomes 0.
                        if (iPre == 1)
                        {
                            hotel = item.HotelAccommodation.HasValue
                                ? (decimal)Math.Round(item.HotelAccommodation.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            actualCostOfHotelOrServicedApartment = hotel;

                            lifeIns = item.HotelAmt.HasValue
                                ? (decimal)Math.Round(item.HotelAmt.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            amountPaidByEmployee = lifeIns;

                            _Appendix8A.actualCostOfHotelOrServicedApartment = actualCostOfHotelOrServicedApartment;
                            _Appendix8A.amountPaidByEmployee = amountPaidByEmployee;

                            // Hotel taxable value is cost minus what the employee paid, floored at
                            // zero, both where stored and in the running total.
                            taxableAccommodationValue = Math.Max(actualCostOfHotelOrServicedApartment - amountPaidByEmployee, 0);

                            _Appendix8A.taxableValueOfHotelAccommodation = taxableAccommodationValue > decimal.Zero
                                ? taxableAccommodationValue
                                : decimal.Zero;

                            
                            holiday = item.CostOfHome.HasValue
                                ? (decimal)Math.Round(item.CostOfHome.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            costOfLeavePassageAndIncidentalBenefits = holiday;
                            _Appendix8A.costOfLeavePassageAndIncidentalBenefits = holiday;

                            
                            taxableInterest = item.InterestPayment.HasValue
                                ? (decimal)Math.Round(item.InterestPayment.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            interestPaidByEmployer = taxableInterest;
                            _Appendix8A.interestPaidByEmployer = taxableInterest;

                          
                            // entertain briefly holds the insurance premium. It is copied into its
                            // own variable and the DTO before the next block reuses entertain for
                            // the free-holiday amount, so that reuse does not change the stored
                            // premium.
                            entertain = item.LifeInsurance.HasValue
                                ? (decimal)Math.Round(item.LifeInsurance.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            insurancePremiumsPaidByEmployer = entertain;
                            _Appendix8A.insurancePremiumsPaidByEmployer = entertain;

                         
                            entertain = item.FreeHoliday.HasValue
                                ? (decimal)Math.Round(item.FreeHoliday.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            freeOrSubsidisedHoliday = entertain;
                            _Appendix8A.freeOrSubsidisedHoliday = entertain;

                          
                            childEdu = item.EducationalExpense.HasValue
                                ? (decimal)Math.Round(item.EducationalExpense.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            educationalExpenses = childEdu;
                            _Appendix8A.educationalExpenses = childEdu;

                          
                            // Assigned straight from the row with no intermediate, yet it still
                            // goes into the total below like the others.
                            otherNonMonetaryAwardsOrBenefits = item.NonMonetoryAward.HasValue
                                ? (decimal)Math.Round(item.NonMonetoryAward.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            _Appendix8A.otherNonMonetaryAwardsOrBenefits = otherNonMonetaryAwardsOrBenefits;

                            
                            clubFee = item.ClubFee.HasValue
                                ? (decimal)Math.Round(item.ClubFee.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            entranceOrTransferFeesToSocialClubs = clubFee;
                            _Appendix8A.entranceOrTransferFeesToSocialClubs = clubFee;

                            
                            gainAsset = item.AssetGain.HasValue
                                ? (decimal)Math.Round(item.AssetGain.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            gainsFromAssets = gainAsset;
                            _Appendix8A.gainsFromAssets = gainAsset;

                          
                            vehicleValue = item.VehicleCost.HasValue
                                ? (decimal)Math.Round(item.VehicleCost.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            fullCostOfMotorVehicle = vehicleValue;
                            _Appendix8A.fullCostOfMotorVehicle = vehicleValue;

                           
                            // Stored on the DTO and also counted in the running total of benefits
                            // in kind.
                            carBenefit = item.CarBenefit.HasValue
                                ? (decimal)Math.Round(item.CarBenefit.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;
                            _Appendix8A.carBenefit = carBenefit;
                        }

                        // This row's share of the employer's annual rent, prorated by days
                        // occupied and the number of employees sharing; it is zero when the sharer
                        // count is missing or zero.
                        var costEmp = Cal_AnnualVal();
                        // Convert.ToInt16 throws OverflowException for a sharer count outside the
                        // 16-bit range.
                        noFam = item.NoOfEmpShare.HasValue ? Convert.ToInt16(item.NoOfEmpShare.Value) : 0;

                        
                        // Rent paid by the employer is recorded only when the annual value is not
                        // positive; otherwise the record keeps 0 here.
                        if (costEmp <= decimal.Zero)
                            cost = item.FurnitureRent.HasValue
                                ? (decimal)Math.Round(item.FurnitureRent.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;

                        // If the annual value is positive or a non-zero furniture value exists,
                        // the taxable value is their sum. For example, 1200 plus 300 gives 1500.
                        // Otherwise it falls back to the rounded furniture rent: annual value 0,
                        // no furniture value and rent 800 give 800 in both cost and taxVal.
                        if (costEmp > decimal.Zero || (item.FurnitureValue.HasValue && item.FurnitureValue != 0))
                            taxVal = costEmp + (item.FurnitureValue.HasValue
                                ? (decimal)Math.Round(item.FurnitureValue.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0);
                        else
                            taxVal = item.FurnitureRent.HasValue
                                ? (decimal)Math.Round(item.FurnitureRent.Value, 2, MidpointRounding.AwayFromZero)
                                : (decimal)0;

                       
                        decimal oPlug = item.PublicUtilities.HasValue
                            ? (decimal)Math.Round(item.PublicUtilities.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;
                        decimal oPhone = item.Tel.HasValue
                            ? (decimal)Math.Round(item.Tel.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;
                        decimal oSuitcase = item.Suitcase.HasValue
                            ? (decimal)Math.Round(item.Suitcase.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;
                        decimal oGolfBag = item.Golfbag.HasValue
                            ? (decimal)Math.Round(item.Golfbag.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;
                        decimal oCamera = item.Camera.HasValue
                            ? (decimal)Math.Round(item.Camera.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;
                        decimal oPager = item.Pager.HasValue
                            ? (decimal)Math.Round(item.Pager.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;
                        // Sum of the six rounded amounts; the record reports it as utilities and
                        // housekeeping costs.
                        totalF = oPlug + oPhone + oSuitcase + oGolfBag + oCamera + oPager;

                        op_upkeep = item.Upkeep.HasValue
                            ? (decimal)Math.Round(item.Upkeep.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;
                        decimal op_Serv = op_upkeep;

                        totalD = item.Driver.HasValue
                            ? (decimal)Math.Round(item.Driver.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;

                        totalV = totalF + totalD + op_Serv;

                        rRentFam = item.AvRentEmployee.HasValue
                            ? (decimal)Math.Round(item.AvRentEmployee.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;
                        resF_Fam = item.ResidenceValue.HasValue
                            ? (decimal)Math.Round(item.ResidenceValue.Value, 2, MidpointRounding.AwayFromZero)
                            : (decimal)0;

                        // Adds to the value already on the DTO, so the total grows across rows.
                        // Each row adds its residence value and its utility, driver and upkeep
                        // amounts. The first-row benefits are included only once, because they are
                        // zero on later rows.
                        _Appendix8A.totalValueOfBenefitsInKind =
                            _Appendix8A.totalValueOfBenefitsInKind + resF_Fam + fVfam + totalF + totalD + op_Serv +
                            taxableAccommodationValue +  costOfLeavePassageAndIncidentalBenefits + taxableInterest + insurancePremiumsPaidByEmployer + freeOrSubsidisedHoliday + educationalExpenses
                            + otherNonMonetaryAwardsOrBenefits + entranceOrTransferFeesToSocialClubs + gainsFromAssets  + fullCostOfMotorVehicle + carBenefit;

                        // A furniture indicator of "N" after trimming becomes an empty string; any
                        // other value is copied as is, without trimming.
                        string fValueInd = "";
                        if (Utils.IrasUtils.Trim(item.FurnitureIndicator) != "N")
                        {
                            fValueInd = item.FurnitureIndicator;
                        }
                        
                        Entities.Dtos.AccommodationRecords accommodationData = new Entities.Dtos.AccommodationRecords();

                        accommodationData.AccommodationId = iPre;
                        // Parts are joined with single spaces even when some are empty, so blank
                        // parts leave extra spaces in the address.
                        accommodationData.AddressPlaceOfResidenceByEmployer =
                            $"{item.Addr1.ToStringTrim()} {item.Addr2.ToStringTrim()} {item.Addr3.ToStringTrim()} {item.Postal.ToStringTrim()}";
                        // Dates are written as year-month-day text; a missing date becomes an
                        // empty string instead of null.
                        accommodationData.OccupationFromDate = item.OccpFrom?.ToString("yyyy-MM-dd") ?? string.Empty;
                        accommodationData.OccupationToDate = item.OccpTo?.ToString("yyyy-MM-dd") ?? string.Empty;

                        // A missing day count becomes 0; larger values go through Convert.ToInt16,
                        // which throws on overflow.
                        accommodationData.NumberOfDays = item.OccpDay == null
                            ? 0
                            : Convert.ToInt16(item.OccpDay.Value);
                        accommodationData.NumberOfEmployeeSharing = noFam;
                        accommodationData.AnnualValueOfPremises = costEmp;

                     
                        accommodationData.FurnitureAndFittingsValueIndicator = fValueInd;
                        accommodationData.FurnitureAndFittingsValue = item.FurnitureValue == null
                            ? 0
                            : (decimal)Math.Round(item.FurnitureValue.Value, 2, MidpointRounding.AwayFromZero);
                        accommodationData.RentPaidByEmployer = cost;
                        accommodationData.TaxableValueOfPlaceOfResidence = taxVal;
                        accommodationData.TotalRentPaidByEmployeeForPlaceOfResidence = rRentFam;
                        accommodationData.TotalTaxableValueOfPlaceOfResidence = resF_Fam;
                        accommodationData.UtilitiesAndHousekeepingCosts = totalF;
                        accommodationData.Driver = totalD;
                        accommodationData.ServantOrGardenerOrUpkeep = op_Serv;
                        // Same sum as totalV: utilities and housekeeping plus driver plus upkeep
                        // for this row.
                        accommodationData.TaxableValueOfUtilitiesAndHousekeeping = totalF + totalD + op_Serv;
                        _Appendix8A.AccommodationRecords.Add(accommodationData);
                    }
                }
            }
            // When no rows were read, _Appendix8A is null, the null-conditional comparison is
            // false, and null is returned anyway. When the total is zero, the accommodation
            // records built above are also discarded.
            if (_Appendix8A?.totalValueOfBenefitsInKind == 0)
            {
                _Appendix8A = null;
            }

            return _Appendix8A;
        }

        /// <summary>
        /// Prorates the employer's annual rent for the current row: rent times days occupied over
        /// days in the year, divided by employees sharing, then truncated to cents. For example,
        /// 36500 over 73 of 365 days shared by 2 gives 3650. Also, 1000 over 100 of 365 days shared
        /// by 3 gives 91.3242..., which becomes 91.32. It relies on the fields set by
        /// Appendix8AAsync and throws if any of them is null.
        /// </summary>
        private decimal Cal_AnnualVal()
        {
            if (_IrasRepositoryService.RepositoryIRDX8A == null || _employeePersonalPayLoad == null)
            {
                throw new ArgumentNullException("RepositoryIRDX8A or EmployeePersonalPayLoad is null");
            }

            if (_IRDX8A == null)
            {
                throw new ArgumentNullException("IRDX8A is null");
            }

            if (_EmployeePersonalParticularDto == null)
            {
                throw new ArgumentNullException("EmployeePersonalParticularDto is null");
            }

            decimal rRent = 0;

            // DateTime.IsLeapYear throws ArgumentOutOfRangeException when IRASYEAR is outside 1 to
            // 9999.
            int days = DateTime.IsLeapYear(_employeePersonalPayLoad.IRASYEAR) ? 366 : 365;
            int noFam = _IRDX8A.NoOfEmpShare.HasValue ? Convert.ToInt32(_IRDX8A.NoOfEmpShare.Value) : 0;

            // With zero or no sharers the method returns 0, which avoids division by zero; the
            // caller then uses the furniture rent path.
            if (noFam > 0)
            {
                decimal rent = _IRDX8A.AvRentEmployer.HasValue ? (decimal)_IRDX8A.AvRentEmployer.Value : 0m;
                decimal occpDay = _IRDX8A.OccpDay.HasValue ? Convert.ToDecimal(_IRDX8A.OccpDay.Value) : 0m;
             
             
                rRent = rent * (occpDay / days) / noFam;
                // Truncation rather than rounding: fractions of a cent are dropped, and negative
                // values move toward zero.
                rRent = Math.Truncate(rRent * 100) / 100;
            }

            return rRent;
        }
    }
}

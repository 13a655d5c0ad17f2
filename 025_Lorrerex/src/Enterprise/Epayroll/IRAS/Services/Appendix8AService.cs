/*
 * Builds the Appendix 8A benefit-in-kind data for one employee and IRAS year. It merges the
 * accommodation records read from RepositoryIRDX8A with benefit amounts read from a single IR8AR
 * record. Appendix8AAsync stores the payload and particulars in fields and calls GetBenefitInKind
 * to fill the epayroll amount fields. It then walks the accommodation records, pointing _IRDX8A at
 * each one before calling Cal_AnnualVal for it. Each record becomes one AccommodationRecords
 * entry, while hotel, insurance, interest, vehicle and other benefit items are set once, from the
 * first record plus the IR8AR amounts. Every call overwrites the instance fields, so calls on one
 * instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Enterprise.PayrollApp.Common.Extensions;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    /// <summary>
    /// Service to calculate Appendix8A data for IRAS submission
    /// </summary>
    public class Appendix8AService
    {
        /// <summary>
        /// Result being built. It is reset to null at the start of each Appendix8AAsync call and
        /// set back to null at the end when its benefit total is zero.
        /// </summary>
        private Dtos.appendix8A _Appendix8A = null;
        private IrasRepositoryService _IrasRepositoryService;
        /// <summary>
        /// Stored by Appendix8AAsync so that Cal_AnnualVal can check it is present.
        /// </summary>
        private Dtos.EmployeePersonalParticularDto _EmployeePersonalParticularDto = null;
        private Dtos.EmployeePersonalPayLoad _employeePersonalPayLoad = null;
        /// <summary>
        /// The accommodation record currently being processed. The loop assigns it before each
        /// Cal_AnnualVal call, which reads its AvRentEmployer.
        /// </summary>
        private Entities.Model.IRDX8A _IRDX8A { get; set; }
        #region fields we get from epayroll, look for these in ir8ar.

        /// <summary>
        /// Amounts taken from the IR8AR record. Each GetBenefitInKind call zeroes and reloads them,
        /// and they are then added to the first accommodation record's matching values.
        /// </summary>
        private decimal _EducationalExpenses = 0;
        private decimal _InterestPayment_fromEpayroll = 0;
        private decimal _LifeInsurance_fromEpayroll = 0;
        private decimal _FreeOrSubsidisedHoliday = 0;
        private decimal _OtherNonMonetaryAwardsOrBenefits = 0;
        private decimal _EntranceOrTransferFeesToSocialClubs = 0;
        private decimal _AssetGains = 0;
        private decimal _FullCostOfMotorVehicle = 0;
        private decimal _CarBenefit1 = 0;
        /// <summary>
        /// Added to every accommodation record's AvRentEmployee when building
        /// TotalRentPaidByEmployeeForPlaceOfResidence. GetBenefitInKind does not set this field.
        /// </summary>
        private decimal _AvRentEmployee = 0;
        private decimal _CostOfHome = 0;

        #endregion
        public Appendix8AService(IrasRepositoryService IrasRepositoryService)
        {
            // Every method reads repositories through this service, so a missing service is
            // rejected at construction with ArgumentNullException.
            if (IrasRepositoryService == null)
            {
                throw new System.ArgumentNullException("IrasRepositoryService");
            }

            _IrasRepositoryService = IrasRepositoryService;

        }


        /// <summary>
        /// Returns the current record's AvRentEmployer rounded to two places, or 0 when it is null.
        /// It first checks that the repository, payload, current record and particulars are all
        /// set. It is only called inside the record loop, after _IRDX8A has been assigned.
        /// </summary>
        private decimal Cal_AnnualVal()
        {
            #region check all values needed to be calculated.
            if (this._IrasRepositoryService.RepositoryIRDX8A == null || this._employeePersonalPayLoad == null)
            {
                throw new System.ArgumentNullException("RepositoryIRDX8A or EmployeePersonalPayLoad is null");
            }

            if (this._IRDX8A == null)
            {
                throw new System.ArgumentNullException("IRDX8A is null");
            }

            if (this._EmployeePersonalParticularDto == null)
            {
                throw new System.ArgumentNullException("EmployeePersonalParticularDto is null");
            }

            #endregion

            // The cast comes before rounding, so the decimal overload of Math.Round is used. For
            // example, 12500.005 becomes 12500.01 with AwayFromZero, where the default banker's
            // rounding would give 12500.00.
            return Math.Round((decimal)(this._IRDX8A.AvRentEmployer is not null ? this._IRDX8A.AvRentEmployer.Value : 0), 2, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// Loads the benefit-in-kind amounts of the employee from the IR8A record.
        /// </summary>
        /// <param name="payLoad">The employee personal payload containing employee and year information.</param>
        private async Task GetBenefitInKind(Dtos.EmployeePersonalPayLoad payLoad)
        {
            //4.EducationalExpenses = 202 150
            _LifeInsurance_fromEpayroll = 0; //5.InsurancePremiumsPaidByEmployer = 204  000
            // Every amount is zeroed first, so a missing IR8AR record, or a later call on the same
            // instance, carries no value over from an earlier employee.
            _CostOfHome = 0;//6.CostOfLeavePssageAndIncidentalBenefits = 203 150
            _InterestPayment_fromEpayroll = 0;//7.InterestPaidByEmployer = 205  000
                                              //8.OtherNonMonetaryAwardsOrBenefits = 206 174
            _FreeOrSubsidisedHoliday = 0;//9.FreeOrSubsidisedHoliday = 206   174
            _EducationalExpenses = 0;//10.EducationalExpenses = 201   150
            _OtherNonMonetaryAwardsOrBenefits = 0;//11.OtherNonMonetaryAwardsOrBenefits = 206   174
            _EntranceOrTransferFeesToSocialClubs = 0;//12.EntranceOrTransferFeesToSocialClubs = 206   176
            _AssetGains = 0; //13.GainsFromAssets = 208   150
            _FullCostOfMotorVehicle = 0;//14.FullCostOfMotorVehicle = 212   CFiG.fullCostOfMotorVehicle
            _CarBenefit1 = 0;//15.CarBenefit = 210   V-F2-A2+210
            _LifeInsurance_fromEpayroll = 0;

            // Fetches at most one IR8AR record, matched on UID, employee number, year, document,
            // revision, IR8A type and company codes. The company list falls back to an empty list
            // when the payload has none.
            Entities.Model.IR8AR? lst = await this._IrasRepositoryService.RepositoryIR8AR.GetAsync<Dtos.Ir8aParameter>(new Dtos.Ir8aParameter()
            {
                UID = payLoad?.UID,
                EmpNo = payLoad?.EmpNo,
                IrasYear = payLoad?.IRASYEAR,
                Document = payLoad?.Document,
                Revision = payLoad?.Revision,
                IR8AType = payLoad?.IR8AType,
                CompanyCodes = payLoad?.CompanyCodes ?? new List<string>()
            });

            // When no record is found, every amount stays zero.
            if (lst != null)
            {
                // Each nullable amount defaults to 0 and is rounded to two places away from zero
                // before the cast to decimal. For example, 0.125 becomes 0.13, not 0.12.
                _LifeInsurance_fromEpayroll = (decimal)Math.Round(lst.LifeInsurance ?? 0.0, 2, MidpointRounding.AwayFromZero);

                //IRDX8A.CostOfHome -> Part F Benefits in kind
                _CostOfHome = (decimal)Math.Round(lst.CostOfHome ?? 0.0, 2, MidpointRounding.AwayFromZero);

                //IRDX8A.InterestPayment -> Part G Then IRDX8A.InterestPayment -.MinimumInterestRateToSpouseUnderSection13H
                _InterestPayment_fromEpayroll = (decimal)Math.Round(lst.InterestPayment ?? 0.0, 2, MidpointRounding.AwayFromZero);

                //IR8AR.FreeHoliday -> Part I Benefits in Kind 
                _FreeOrSubsidisedHoliday = (decimal)Math.Round(lst.FreeHoliday ?? 0.0, 2, MidpointRounding.AwayFromZero);

                //IR8AR.Education_Expense - >Part L Benefits in Kind 
                _EducationalExpenses = (decimal)Math.Round(lst.Education_Expense ?? 0.0, 2, MidpointRounding.AwayFromZero);  
                //IR8AR.NonMonetoryAward->Part O Benefits in Kind 
                _OtherNonMonetaryAwardsOrBenefits = (decimal)Math.Round(lst.NonMonetoryAward ?? 0.0, 2, MidpointRounding.AwayFromZero);

                //IR8AR.ClubFee ->Part O Benefits in Kind 
                _EntranceOrTransferFeesToSocialClubs = (decimal)Math.Round(lst.ClubFee ?? 0.0, 2, MidpointRounding.AwayFromZero);

                //IR8AR.AssetGains ->Part R Benefits in Kind 
                _AssetGains = (decimal)Math.Round(lst.AssetGains ?? 0.0, 2, MidpointRounding.AwayFromZero);

                //IR8AR.VechicleCost ->Part U Benefits in Kind 
                _FullCostOfMotorVehicle = (decimal)Math.Round(lst.VechicleCost ?? 0.0, 2, MidpointRounding.AwayFromZero);

                //IR8AR.CarBenefit ->Part V Benefits in Kind 
                _CarBenefit1 = (decimal)Math.Round(lst.CarBenefit ?? 0.0, 2, MidpointRounding.AwayFromZero);

                //IR8AR.LifeInsurance,  
                _LifeInsurance_fromEpayroll = (decimal)Math.Round(lst.LifeInsurance ?? 0.0, 2, MidpointRounding.AwayFromZero);  

            }
        }

        /// <summary>
        /// Generates Appendix8A data by retrieving accommodation and compensation information from the repositories.
        /// </summary>
        /// <param name="payLoad">The employee personal payload containing employee and year information.</param>
        /// <param name="EmployeePersonalParticularDto">The employee's personal particulars DTO containing employee details.</param>
        /// <returns>The generated Appendix8A data with calculated tax and insurance values.</returns>
        public async Task<Dtos.appendix8A> Appendix8AAsync(Dtos.EmployeePersonalPayLoad payLoad, Dtos.EmployeePersonalParticularDto EmployeePersonalParticularDto)
        {
            AisApi2.Infrastructure.Logging.AppLogger.LogMethodEntry();

            if (payLoad == null)
            {
                throw new System.ArgumentNullException("payLoad", "EmployeePersonalPayLoad cannot be null");
            }

            if (EmployeePersonalParticularDto == null)
            {
                throw new System.ArgumentNullException("EmployeePersonalParticularDto", "EmployeePersonalParticularDto cannot be null");
            }

            // Cleared so that a result from an earlier call is never returned when the repository
            // is null or no records exist.
            _Appendix8A = null;
            // Kept in fields because Cal_AnnualVal checks them instead of taking parameters.
            _EmployeePersonalParticularDto = EmployeePersonalParticularDto;
            _employeePersonalPayLoad = payLoad;

            decimal AnnualVal = 0;
            //default these are amount need to pay by employee and amount being paid by company, 
            decimal FurnitureRent = 0;
            //Result of  algorithm: tax deductable amount
            decimal TaxableValueOfEmployeeSharePortion = 0;
            //Put in WS-IRAS-D40
            decimal benefitInKind = 0;

            //Get Accommodation
            int number = 0;
            //Get IRDX8A list.
            IEnumerable<Entities.Model.IRDX8A>? lst = null;
            // When the accommodation repository is null, the whole build is skipped and the method
            // returns null.
            if (_IrasRepositoryService.RepositoryIRDX8A != null)
            {
                // Reads all accommodation records for the employee and year. Unlike the IR8AR
                // query, this one does not pass UID.
                lst = await this._IrasRepositoryService.RepositoryIRDX8A.GetsAsync<Dtos.Ir8aParameter>(new Dtos.Ir8aParameter()
                {
                    EmpNo = payLoad.EmpNo,
                    IrasYear = payLoad.IRASYEAR,
                    Document = payLoad.Document,
                    Revision = payLoad.Revision,
                    CompanyCodes = payLoad.CompanyCodes ?? new List<string>(),
                    IR8AType = payLoad.IR8AType
                });

                // Must run before the empty-list check below, which sums the IR8AR amounts that
                // this call loads.
                await GetBenefitInKind(payLoad);

                //No accommodation record but benefits in kind exist: add an empty record for the employee.
                if (lst.Count() == 0 && (_LifeInsurance_fromEpayroll + _CostOfHome + _InterestPayment_fromEpayroll + _FreeOrSubsidisedHoliday + _EducationalExpenses + _OtherNonMonetaryAwardsOrBenefits + _EntranceOrTransferFeesToSocialClubs + _AssetGains + _FullCostOfMotorVehicle + _CarBenefit1 + _LifeInsurance_fromEpayroll) > 0)
                {
                    // Looked up only for its company code on the new record. When no employee is
                    // found, the company code is null.
                    Entities.Model.Employee? employee = await this._IrasRepositoryService.RepositoryEmployee.GetAsync<Dtos.Ir8aParameter>(new Dtos.Ir8aParameter()
                    {
                        EmpNo = payLoad.EmpNo
                    });

                    // Persists a placeholder accommodation record with Rec_Id "1" and IdType "F",
                    // keyed by employee number, year, revision and document type.
                    await this._IrasRepositoryService.RepositoryIRDX8A.AddAsync(new Entities.Model.IRDX8A()
                    {
                        EmpCode = payLoad.EmpNo.ToString(),
                        Year = payLoad.IRASYEAR.ToString(),
                        Revision = payLoad.Revision,
                        SubmissionType = payLoad.Document,
                        CompanyCode = employee != null ? employee.COMPANYCODE.Alltrim() : null,
                        Rec_Id = "1",
                        IdType = "F"
                    });

                    // The loop then runs once over a fresh in-memory record rather than the stored
                    // one, so the result carries the IR8AR amounts through the first-record
                    // branch.
                    lst = new List<Entities.Model.IRDX8A>() { new Entities.Model.IRDX8A() };
                }

                if (lst != null)
                {
                    decimal HotelAccommodation = 0; //0499998004000
                    decimal HotelAmt = 0; // 0499998005000

                    decimal VehicleCost = 0;
                    decimal CarBenefit = 0;
                    decimal CostOfHome = 0;
                    decimal InterestPayment = 0;
                    decimal LifeInsurance = 0;
                    decimal FreeHoliday = 0;
                    decimal EducationalExpense = 0;
                    decimal NonMonetoryAward = 0;
                    decimal ClubFee = 0;

                    decimal Tel = 0;
                    decimal Suitcase = 0;
                    decimal Golfbag = 0;
                    decimal Camera = 0;
                    decimal Pager = 0;
                    decimal Driver = 0;
                    decimal AvRentEmployee = 0;
                    decimal ResidenceValue = 0;
                    decimal AssetGainValue = 0;


                    if ((lst != null) && (lst.ToList().Count > 0))
                    {
                        _Appendix8A = new Dtos.appendix8A();
                        _Appendix8A.AccommodationRecords = new List<Dtos.AccommodationRecords>();
                        // index is 1-based and becomes each record's AccommodationId. It also
                        // marks the first record, which is the only one that sets the hotel and
                        // benefit items.
                        int index = 0;
                        foreach (var b in lst)
                        {
                            _IRDX8A = b;

                            //Reset all null so that even no value passed, can be conning from correct branch.
                            // per employee per year
                            
                            number = 0;

                            // All working values are zeroed for each record, so the
                            // first-record-only items add nothing to the running total on later
                            // records.
                            AnnualVal = 0;
                            FurnitureRent = 0;
                            TaxableValueOfEmployeeSharePortion = 0;
                            benefitInKind = 0;
                            HotelAccommodation = 0;
                            HotelAmt = 0;
                            VehicleCost = 0;
                            CarBenefit = 0;
                            CostOfHome = 0;
                            InterestPayment = 0;
                            LifeInsurance = 0;
                            FreeHoliday = 0;
                            EducationalExpense = 0;
                            NonMonetoryAward = 0;
                            ClubFee = 0;
                            Tel = 0;
                            Suitcase = 0;
                            Golfbag = 0;
                            Camera = 0;
                            Pager = 0;
                            Driver = 0;
                            AvRentEmployee = 0;
                            ResidenceValue = 0;
                            AssetGainValue = 0;

                            index++;
                            // Hotel and benefit items come from the first record only. The IR8AR
                            // amounts are therefore counted once however many accommodation
                            // records exist, and later records' values for these fields are not
                            // read.
                            if (index == 1)
                            {
                                HotelAccommodation = Math.Round(b.HotelAccommodation ?? 0, 2, MidpointRounding.AwayFromZero);
                                HotelAmt = Math.Round(b.HotelAmt ?? 0, 2, MidpointRounding.AwayFromZero);

                                //Mark these to our Appendix object
                                _Appendix8A.actualCostOfHotelOrServicedApartment = HotelAccommodation;
                                _Appendix8A.amountPaidByEmployee = HotelAmt;
                                //benefit in kind
                                benefitInKind = Math.Max(HotelAccommodation - HotelAmt, 0);
                                // The taxable hotel value is cost minus the employee's payment,
                                // never below zero. Cost 5000 with 1200 paid gives 3800; with 6000
                                // paid it gives 0.
                                _Appendix8A.taxableValueOfHotelAccommodation = (benefitInKind > 0) ? benefitInKind : 0;

                                // This and each item below follow one pattern: round the record's
                                // value, add the matching IR8AR amount, and store the sum on the
                                // result. The same locals also feed totalValueOfBenefitsInKind
                                // further down.
                                CostOfHome = (decimal)Math.Round(b.CostOfHome ?? 0, 2, MidpointRounding.AwayFromZero);

                                //Mark these to our Appendix object
                                //1.actualCostOfHotelOrServicedApartment = 211   
                                //2.amountPaidByEmployee = 101
                                //3.TaxableValueOfHotelAccommodation = 211 - 101
                                CostOfHome += this._CostOfHome;// We already have cost of home from IR8AR table, add the one from IRD

                                //4.costOfLeavePassageAndIncidentalBenefits = 203  VF7A+203
                                _Appendix8A.costOfLeavePassageAndIncidentalBenefits = CostOfHome;

                                //5.interestPaidByEmployer = 205   
                                InterestPayment = (decimal)Math.Round(b.InterestPayment ?? 0, 2, MidpointRounding.AwayFromZero) + _InterestPayment_fromEpayroll;
                                _Appendix8A.interestPaidByEmployer = InterestPayment;

                                //6.insurancePremiumsPaidByEmployer = 204     
                                LifeInsurance = (decimal)Math.Round(b.LifeInsurance ?? 0, 2, MidpointRounding.AwayFromZero) + _LifeInsurance_fromEpayroll;
                                _Appendix8A.insurancePremiumsPaidByEmployer = LifeInsurance;

                                //7.freeOrSubsidisedHoliday = 206 174  
                                FreeHoliday = (decimal)Math.Round(b.FreeHoliday ?? 0, 2, MidpointRounding.AwayFromZero) + _FreeOrSubsidisedHoliday;
                                _Appendix8A.freeOrSubsidisedHoliday = FreeHoliday;

                                //8.educationalExpenses = 201150     
                                EducationalExpense = (decimal)Math.Round(b.EducationalExpense ?? 0, 2, MidpointRounding.AwayFromZero) + _EducationalExpenses;
                                _Appendix8A.educationalExpenses = EducationalExpense;

                                //9.otherNonMonetaryAwardsOrBenefits = 206174   
                                NonMonetoryAward = (decimal)Math.Round(b.NonMonetoryAward ?? 0, 2, MidpointRounding.AwayFromZero) + _OtherNonMonetaryAwardsOrBenefits;
                                _Appendix8A.otherNonMonetaryAwardsOrBenefits = NonMonetoryAward;

                                //10.entranceOrTransferFeesToSocialClubs = 206176    
                                ClubFee = (decimal)Math.Round(b.ClubFee ?? 0, 2, MidpointRounding.AwayFromZero) + _EntranceOrTransferFeesToSocialClubs;
                                _Appendix8A.entranceOrTransferFeesToSocialClubs = ClubFee;

                                //11.gainsFromAssets = 208150     
                                AssetGainValue = (decimal)Math.Round(b.AssetGain ?? 0, 2, MidpointRounding.AwayFromZero) + _AssetGains;
                                _Appendix8A.gainsFromAssets = AssetGainValue;

                                //12.fullCostOfMotorVehicle = 212 CFiG.fullCostOfMotorVehicle    
                                VehicleCost = (decimal)Math.Round(b.VehicleCost ?? 0, 2, MidpointRounding.AwayFromZero) + _FullCostOfMotorVehicle;
                                _Appendix8A.fullCostOfMotorVehicle = VehicleCost;

                                //13.carBenefit  = 210 V-F2-A2+210    
                                CarBenefit = (decimal)Math.Round(b.CarBenefit1 ?? 0, 2, MidpointRounding.AwayFromZero) + _CarBenefit1;
                                _Appendix8A.carBenefit = CarBenefit;

                                //AnnualValue of Premesis
                            }
                            // Reads the current record through _IRDX8A, which was assigned at the
                            // top of this iteration. A missing prerequisite throws
                            // ArgumentNullException here.
                            AnnualVal = Cal_AnnualVal();
                            // Convert.ToInt16 throws OverflowException for a sharing count outside
                            // the Int16 range.
                            number = Convert.ToInt16(b.NoOfEmpShare ?? 0);
                            // Employer rent is reported only when there is no positive annual
                            // value; otherwise RentPaidByEmployer stays 0.
                            if (!(AnnualVal > 0))
                            {
                                FurnitureRent = Math.Round((b.FurnitureRent ?? 0), 2, MidpointRounding.AwayFromZero);
                            }
                            // An annual value of 12000 with furniture value 3000 gives 15000. With
                            // annual value 0, no furniture value and furniture rent 8000, the
                            // taxable value is 8000, and the same 8000 is reported as rent paid by
                            // the employer.
                            if (AnnualVal > 0 || (b.FurnitureValue != null && b.FurnitureValue != 0))
                            {
                                TaxableValueOfEmployeeSharePortion = AnnualVal + Math.Round((b.FurnitureValue ?? 0), 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                TaxableValueOfEmployeeSharePortion = Math.Round((b.FurnitureRent ?? 0), 2, MidpointRounding.AwayFromZero);
                            }
                            // oa starts the utilities sum ha, which also adds the telephone,
                            // suitcase, golf bag, camera and pager amounts. For example, utilities
                            // of 300 and telephone of 50 give ha 350.
                            decimal oa = (decimal)Math.Round((b.PublicUtilities ?? 0), 2, MidpointRounding.AwayFromZero);
                            Tel = (decimal)Math.Round((b.Tel ?? 0), 2, MidpointRounding.AwayFromZero);
                            Suitcase = (decimal)Math.Round((b.Suitcase ?? 0), 2, MidpointRounding.AwayFromZero);
                            Golfbag = (decimal)Math.Round((b.Golfbag ?? 0), 2, MidpointRounding.AwayFromZero);
                            Camera = (decimal)Math.Round((b.Camera ?? 0), 2, MidpointRounding.AwayFromZero);
                            Pager = (decimal)Math.Round((b.Pager ?? 0), 2, MidpointRounding.AwayFromZero);
                            decimal ha = oa + Tel + Suitcase + Golfbag + Camera + Pager;
                            // hb and hc add up to hn, the figure reported as
                            // ServantOrGardenerOrUpkeep.
                            decimal hb = (decimal)Math.Round((b.Servant ?? 0), 2, MidpointRounding.AwayFromZero);
                            decimal hc = (decimal)Math.Round((b.Upkeep ?? 0), 2, MidpointRounding.AwayFromZero);
                            decimal hn = hb + hc;
                            Driver = (decimal)Math.Round((b.Driver ?? 0), 2, MidpointRounding.AwayFromZero);
                            AvRentEmployee = (decimal)Math.Round((b.AvRentEmployee ?? 0), 2, MidpointRounding.AwayFromZero) + this._AvRentEmployee;
                            ResidenceValue = (decimal)Math.Round((b.ResidenceValue ?? 0), 2, MidpointRounding.AwayFromZero);
                            // The total accumulates across records. Each record adds its residence
                            // value, utilities, driver and servant or upkeep amounts. The hotel
                            // and benefit items add only on the first record, since their locals
                            // are zeroed afterwards. TaxableValueOfEmployeeSharePortion and
                            // AvRentEmployee are not part of this total.
                            _Appendix8A.totalValueOfBenefitsInKind = _Appendix8A.totalValueOfBenefitsInKind + ResidenceValue + ha + Driver + hn + benefitInKind + CostOfHome + InterestPayment + LifeInsurance + FreeHoliday + EducationalExpense + NonMonetoryAward + ClubFee + AssetGainValue + VehicleCost + CarBenefit;

                            var indicator = "";
                            // An indicator whose Alltrim form is "N" is reported as an empty
                            // string; any other value is copied as stored.
                            if (b.FurnitureIndicator.Alltrim() != "N")
                            {
                                indicator = b.FurnitureIndicator;
                            }
                            // Joins the four address parts with single spaces. Trim strips only
                            // the outer spaces, so an empty middle part leaves a double space
                            // inside the address.
                            var address = $"{b.Addr1.Alltrim()} {b.Addr2.Alltrim()} {b.Addr3.Alltrim()} {b.Postal.Alltrim()}";
                            address = address.Trim();

                            // AccommodationId repeats the loop's index, so the entries are
                            // numbered 1, 2, 3 in the order the repository returned the records.
                            Dtos.AccommodationRecords an = new Dtos.AccommodationRecords()
                            {
                                AccommodationId = index,
                                AddressPlaceOfResidenceByEmployer = address
                            };

                            // A missing occupation date becomes an empty string instead of a
                            // formatted date.
                            an.OccupationFromDate = b.OccpFrom?.ToString("yyyy-MM-dd") ?? string.Empty;//Format "YYYY-mm-DD"
                            an.OccupationToDate = b.OccpTo?.ToString("yyyy-MM-dd") ?? string.Empty;
                            // Like the sharing count, a day count outside the Int16 range throws
                            // OverflowException.
                            an.NumberOfDays = Convert.ToInt16((b.NoOfDay ?? 0));
                            an.NumberOfEmployeeSharing = number;
                            an.AnnualValueOfPremises = AnnualVal;
                            an.FurnitureAndFittingsValueIndicator = indicator;
                            an.FurnitureAndFittingsValue = Math.Round(b.FurnitureValue ?? 0, 2, MidpointRounding.AwayFromZero);
                            an.RentPaidByEmployer = FurnitureRent;
                            an.TaxableValueOfPlaceOfResidence = TaxableValueOfEmployeeSharePortion;
                            an.TotalRentPaidByEmployeeForPlaceOfResidence = AvRentEmployee;
                            an.TotalTaxableValueOfPlaceOfResidence = ResidenceValue;

                            an.UtilitiesAndHousekeepingCosts = ha;
                            an.Driver = Driver;
                            an.ServantOrGardenerOrUpkeep = hn;
                            // The taxable utilities figure is ha + Driver + hn, for example 350 +
                            // 1200 + 600 = 2150. These are the same three parts added to the
                            // benefit total above.
                            an.TaxableValueOfUtilitiesAndHousekeeping = ha + Driver + hn;

                            Dtos.AccommodationRecords e = an;
                            _Appendix8A.AccommodationRecords.Add(e);

                        }
                        lst = null;


                    }
                }
            }
            // A result whose accumulated total is zero is dropped. Callers therefore get null both
            // when no records were found and when all counted amounts sum to zero. A null result
            // fails this comparison and stays null.
            if (_Appendix8A?.totalValueOfBenefitsInKind == 0)
            {
                _Appendix8A = null;

            }
            AisApi2.Infrastructure.Logging.AppLogger.LogMethodExit();
            return _Appendix8A;
        }
    }
}

/*
 * Builds the Appendix 8B share-gain section for one employee. Appendix8B resets the running
 * totals. GetEebrRecords then reads the employee's A_ESOP share rows from the repository, maps
 * each one to an eebrRecord, and adds its non-qualifying gain to one of two totals split by grant
 * date. ValidateData then passes each record through instance fields into ValidateShares.
 * Validation messages build up in the Errors list across calls, and all per-call state lives in
 * fields, so one instance should handle one payload at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Data;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Utils;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    public class Appendix8BService
    {
        /// <summary>
        /// Exposes the same list instance that the validators append to; nothing in this class
        /// clears it, so entries from earlier payloads stay.
        /// </summary>
        public List<ErrorMessage> Errors { get => _Errors; }
        private appendix8B? _Appendix8B = null;
        private EmployeePersonalPayLoad? _PayLoad = null;
        private readonly IrasRepositoryService _IrasRepositoryService;
        private List<ErrorMessage> _Errors = new List<ErrorMessage>();

        #region ValidateData
        /// <summary>
        /// Reads the fields that ValidateData set for the current record, and only adds errors; the
        /// record stays in the appendix either way.
        /// </summary>
        private void ValidateShares()
        {
            // Comparing nullable DateTime values yields false when either side is null, so a
            // missing or unparsable date raises no error here, while a grant on the same day as
            // exercise is reported.
            if (_DateOfGrant >= _DateOfExerciseOrVesting)
            {
                _Errors.Add(new ErrorMessage
                {
                    Code = "G1000",
                    Error_Message = _ShareRecord + " Employee# " + _PayLoad?.EmpNo + " Invalid Date of Grant >= Date of Execise"
                });
            }
            // Missing source prices are mapped to 0, so only values that are negative at the
            // source trigger these messages.
            if (_OpenMarketValuePerShare < 0)
            {
                _Errors.Add(new ErrorMessage { Code = "G10001", Error_Message = _ShareRecord + " Employee: " + _PayLoad.EmpNo + "  openMarketValuePerShare : " + _OpenMarketValuePerShare.ToString("0.00") + " must be positive value." });
            }
            if (_ExercisePrice < 0)
            {
                _Errors.Add(new ErrorMessage { Code = "G10002", Error_Message = _ShareRecord + " Employee: " + _PayLoad.EmpNo + "  exercisePrice : " + _ExercisePrice.ToString("0.00") + " must be positive value." });
            }

        }

        private void ValidateData()
        {
            if (_Appendix8B?.eebrRecords != null)
            {
                foreach (eebrRecord record in _Appendix8B.eebrRecords)
                {
                    // The per-record fields are reset so that a date from the previous record
                    // cannot carry over when this record's date is empty or fails to parse.
                    _DateOfGrant = null;
                    _DateOfExerciseOrVesting = null;
                    _ExercisePrice = 0;
                    if (!String.IsNullOrWhiteSpace(record.dateOfExerciseOrVesting))
                    {
                        // GetEebrRecords writes dates as yyyy-MM-dd, so parsing with that exact
                        // format and the invariant culture round-trips them.
                        if (DateTime.TryParseExact(record.dateOfExerciseOrVesting, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime validatedDate))
                        {
                            _DateOfExerciseOrVesting = validatedDate;
                        }
                    }

                    if (!String.IsNullOrWhiteSpace(record.dateOfGrant))
                    {
                        if (DateTime.TryParseExact(record.dateOfGrant, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime validatedDate))
                        {
                            _DateOfGrant = validatedDate;
                        }
                    }
                    // eebrId is the 1-based row position, so the third row gives the error prefix
                    // "eebrRecords:3".
                    _ShareRecord = "eebrRecords:" + record.eebrId.ToString();
                    _OpenMarketValuePerShare = record.openMarketValuePerShare;
                    _ExercisePrice = record.exercisePrice;
                    ValidateShares();
                }
            }
        }
        #endregion
        public Appendix8BService(IrasRepositoryService IrasRepositoryService)
        {
            _IrasRepositoryService = IrasRepositoryService;
        }
        /// <summary>
        /// Returns null when the repository yields no rows. The totals are zeroed first because
        /// GetEebrRecords adds into them. Validation runs after the appendix is built, so errors
        /// never stop it from being returned.
        /// </summary>
        public appendix8B? Appendix8B(EmployeePersonalPayLoad payLoad)
        {
            _Appendix8B = null;
            _PayLoad = payLoad;
            TotalGrossAmountGainsAfter2003S101b = 0;
            TotalGrossAmountGainsBefore2003S101g = 0;
            List<eebrRecord> eebrRecords = GetEebrRecords();
            if (eebrRecords.Count != 0)
            {
                _Appendix8B = new appendix8B();
                _Appendix8B.eebrRecords = eebrRecords;
                // The totals are copied only after GetEebrRecords has finished summing every row.
                _Appendix8B.totalGrossAmountGainsAfter2003S101b = TotalGrossAmountGainsAfter2003S101b;
                _Appendix8B.totalGrossAmountGainsBefore2003S101g = TotalGrossAmountGainsBefore2003S101g;
                ValidateData();
            }
            return _Appendix8B;
        }
        #region Map
        /// <summary>
        /// Returns an empty list when no repository service was supplied or it returns no rows.
        /// </summary>
        private List<eebrRecord> GetEebrRecords()
        {
            List<eebrRecord> eebrrecords = new List<eebrRecord>();
            IEnumerable<Appd8b> payrollDetlAppd8B = new List<Appd8b>();
            if (_IrasRepositoryService != null)
            {
                // Only rows of share type A_ESOP are requested; the other filters come from the
                // current payload.
                payrollDetlAppd8B = _IrasRepositoryService.RepositoryAppendix8B.GetsAsync(new Ir8aParameter
                {
                    EmpNo = _PayLoad?.EmpNo,
                    IrasYear = _PayLoad?.IRASYEAR,
                    GrpId1 = _PayLoad.GrpId1,
                    GrpId2 = _PayLoad.GrpId2,
                    Document = _PayLoad?.Document,
                    ShareType = "A_ESOP",
                    Revision = _PayLoad?.Revision,
                    CompanyCode = _PayLoad?.CompanyCode,
                    IR8AType = _PayLoad?.IR8AType
                });
                // ToList enumerates the query once for the count, and the loop below enumerates it
                // again.
                if (payrollDetlAppd8B.ToList().Count > 0)
                {
                    int index = 0;
                    foreach (var mm in payrollDetlAppd8B)
                    {
                        // The counter is incremented before use, so ids run 1, 2, 3 in enumeration
                        // order.
                        index++;
                        eebrrecords.Add(new eebrRecord
                        {
                            eebrId = index,
                            companyIdNumber = IrasUtils.Trim(mm.RcbNo),
                            companyName = IrasUtils.Trim(mm.CompanyName),
                            planType = IrasUtils.Trim(mm.ShareType),
                            dateOfGrant = mm.DateSog.HasValue ? mm.DateSog.Value.ToString("yyyy-MM-dd") : String.Empty,
                            dateOfExerciseOrVesting = mm.DateEso.HasValue ? mm.DateEso.Value.ToString("yyyy-MM-dd") : String.Empty,
                            exercisePrice = mm.PriceSo.HasValue ? (decimal)Math.Round(mm.PriceSo.Value, 5, MidpointRounding.AwayFromZero) : 0,
                            openMarketValuePerShare = mm.MktValEso.HasValue ? (decimal)Math.Round(mm.MktValEso.Value, 5, MidpointRounding.AwayFromZero) : 0,
                            numberOfShares = mm.NumShareAcq.HasValue ? (int)(mm.NumShareAcq.Value) : 0,
                            grossAmountGains = mm.GrossSog.HasValue ? (decimal)Math.Round(mm.GrossSog.Value, 2, MidpointRounding.AwayFromZero) : 0,
                        });
                        // A grant dated on or after 1 Jan 2003 goes to the after-2003 total, and a
                        // missing grant date falls into the before-2003 total. Both totals sum
                        // GrossNqte, not the GrossSog shown on the record. For example, GrossNqte
                        // 100.004 granted in 2005 adds 100.00 after, and 50.5 with no grant date
                        // adds 50.50 before.
                        if (mm.DateSog.HasValue && mm.DateSog.Value >= new DateTime(2003, 1, 1))
                        {
                            TotalGrossAmountGainsAfter2003S101b = TotalGrossAmountGainsAfter2003S101b + (decimal)(mm.GrossNqte.HasValue ? Math.Round(mm.GrossNqte.Value, 2, MidpointRounding.AwayFromZero) : 0.00);
                        }
                        else
                        {
                            TotalGrossAmountGainsBefore2003S101g = TotalGrossAmountGainsBefore2003S101g + (decimal)(mm.GrossNqte.HasValue ? Math.Round(mm.GrossNqte.Value, 2, MidpointRounding.AwayFromZero) : 0.00);
                        }
                    }
                }
            }
            return eebrrecords;
        }
        #endregion


        /// <summary>
        /// These fields hold the record currently being validated and are overwritten for each
        /// record in ValidateData.
        /// </summary>
        private DateTime? _DateOfGrant = null;
        private DateTime? _DateOfExerciseOrVesting = null;
        private decimal _OpenMarketValuePerShare = 0;
        private decimal _ExercisePrice = 0;
        private string _ShareRecord = string.Empty;
        /// <summary>
        /// These running totals for the current payload are reset by Appendix8B before mapping.
        /// </summary>
        private decimal TotalGrossAmountGainsAfter2003S101b = 0;
        private decimal TotalGrossAmountGainsBefore2003S101g = 0;
    }
}

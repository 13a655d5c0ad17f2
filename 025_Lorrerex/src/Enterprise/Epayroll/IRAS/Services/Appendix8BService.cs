/*
 * Builds the Appendix 8B share-gain section for one employee. GetEebrRecords queries the
 * repository for A_ESOP rows, maps up to 30 of them into eebrRecord entries, and sums their
 * GrossNqte amounts into two totals split on the grant date. Appendix8B then packages the records
 * and totals and runs ValidateData, which checks each record through ValidateShares and appends
 * any problems to Errors. Per-call state lives in instance fields: Appendix8B resets the payload,
 * result and totals first, and each later step reads the fields the earlier steps set.
 */
using AisApi2.Infrastructure.Logging;
using Enterprise.PayrollApp.Common.Exceptions;
using Enterprise.PayrollApp.Common.Extensions;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class Appendix8BService
    {
        private appendix8B? _Appendix8B = null;
        private EmployeePersonalPayLoad? _PayLoad = null;

        /// <summary>
        /// Nothing clears this list, so errors from earlier calls on the same instance stay in it
        /// alongside new ones.
        /// </summary>
        private List<ErrorMessage> _Errors = new List<ErrorMessage> ();

        public List<ErrorMessage> Errors => _Errors;

        /// <summary>
        /// Running totals filled by GetEebrRecords and copied into the result; rows granted on or
        /// after 1 January 2003 go to the first, all others, including rows with no grant date, go
        /// to the second.
        /// </summary>
        private decimal TotalGrossAmountGainsAfter2003S101b = 0;
        private decimal TotalGrossAmountGainsBefore2003S101g = 0;

        private readonly IrasRepositoryService _IrasRepositoryService;
        /// <summary>
        /// Prefix for error messages, set by ValidateData before each ValidateShares call, e.g.
        /// "eebrRecords:3".
        /// </summary>
        private string _ShareRecord = string.Empty;

        private DateTime? _DateOfGrant = null;
        private DateTime? _DateOfExerciseOrVesting = null;
        private decimal _OpenMarketValuePerShare = 0;
        private decimal _ExercisePrice = 0;

        private void ValidateShares()
        {
            AppLogger.LogMethodEntry();

            // A nullable comparison is false when either date is null, so a missing or unparseable
            // date raises no G1000 error; equal dates do raise it.
            if (_DateOfGrant >= _DateOfExerciseOrVesting)
            {
                _Errors.Add(new ErrorMessage { Code = "G1000", Error_Message = $"{_ShareRecord} Employee# {_PayLoad?.EmpNo} Invalid Date of Grant >= Date of Execise" });
            }

            if (_OpenMarketValuePerShare < 0)
            {
                _Errors.Add(new ErrorMessage { Code = "G10001", Error_Message = $"{_ShareRecord} " + $"Employee: {_PayLoad!.EmpNo}  openMarketValuePerShare : {_OpenMarketValuePerShare.ToString("0.00")} must be positive value." });
            }

            if (_ExercisePrice < 0)
            {
                _Errors.Add(new ErrorMessage { Code = "G10002", Error_Message = $"{_ShareRecord} " + $"Employee: {_PayLoad!.EmpNo}  exercisePrice : {_ExercisePrice.ToString("0.00")} must be positive value." });
            }
            AppLogger.LogMethodExit();
        }

        private void ValidateData()
        {
            if (_Appendix8B?.eebrRecords != null)
            {
                AppLogger.LogMethodEntry();

                foreach (var eRcord in _Appendix8B.eebrRecords)
                {
                    // Reset for each record so that values from the previous record cannot carry
                    // over when this record's date strings are empty or fail to parse.
                    _DateOfGrant = null;
                    _DateOfExerciseOrVesting =null;
                    _ExercisePrice = 0;
                    DateTime dtE;
                    // The string must match yyyy-MM-dd exactly, which is the format GetEebrRecords
                    // writes.
                    if (!string.IsNullOrWhiteSpace(eRcord.dateOfExerciseOrVesting) && DateTime.TryParseExact(eRcord.dateOfExerciseOrVesting, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtE))
                    {
                        _DateOfExerciseOrVesting = dtE;
                    }

                    DateTime dtf;
                    if (!string.IsNullOrWhiteSpace(eRcord.dateOfGrant) && DateTime.TryParseExact(eRcord.dateOfGrant, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtf))
                    {
                        _DateOfGrant = dtf;
                    }
                    _ShareRecord = $"eebrRecords:" + eRcord.eebrId.ToString();
                    _OpenMarketValuePerShare = eRcord.openMarketValuePerShare;
                    _ExercisePrice = eRcord.exercisePrice;
                    ValidateShares();
                }
                AppLogger.LogMethodExit();
            }
        }

        public Appendix8BService(IrasRepositoryService IrasRepositoryService)
        {
            _IrasRepositoryService = IrasRepositoryService;
        }

        /// <summary>
        /// Returns null when the repository yields no rows; otherwise returns a populated
        /// appendix8B, and validation findings go into Errors rather than being thrown.
        /// </summary>
        public async Task<appendix8B?> Appendix8B(EmployeePersonalPayLoad payLoad)
        {
            AppLogger.LogMethodEntry();

            _Appendix8B = null;
            _PayLoad = payLoad;
            TotalGrossAmountGainsAfter2003S101b = 0;
            TotalGrossAmountGainsBefore2003S101g = 0;

            // Must run before the totals are copied below, because this call is what fills them.
            var eem = await GetEebrRecords();
            if(eem.Count > 0)
            {
                _Appendix8B = new appendix8B();
                _Appendix8B.eebrRecords = eem;
                _Appendix8B.totalGrossAmountGainsAfter2003S101b = TotalGrossAmountGainsAfter2003S101b;
                _Appendix8B.totalGrossAmountGainsBefore2003S101g = TotalGrossAmountGainsBefore2003S101g;
                ValidateData();
            }
            return  _Appendix8B;
        }

        /// <summary>
        /// Numbers the records from 1 and accumulates the gain totals as a side effect; returns an
        /// empty list when the repository service is null or finds nothing.
        /// </summary>
        private async Task<List<eebrRecord>> GetEebrRecords()
        {
            var Records = new List<eebrRecord>();
            IEnumerable<Appd8b> _Appd8bs = new List<Appd8b>();

            if (_IrasRepositoryService != null)
            {
                _Appd8bs = await _IrasRepositoryService.RepositoryAppendix8B.GetsAsync<Ir8aParameter>(new Ir8aParameter
                {
                    EmpNo = _PayLoad?.EmpNo,
                    IrasYear = _PayLoad?.IRASYEAR,
                    GrpId = _PayLoad?.GrpId1 ?? 0,
                    Document = _PayLoad?.Document,
                    ShareType = "A_ESOP",
                    Revision = _PayLoad?.Revision,
                    CompanyCodes = _PayLoad?.CompanyCodes ?? new List<string>(),
                    IR8AType = _PayLoad?.IR8AType
                });

                if (_Appd8bs.ToList().Count > 0)
                {
                    int count = 0;
                    foreach (var app in _Appd8bs)
                    {
                        count++;
                        // The counter is incremented before this check, so the 31st row ends the
                        // loop and at most 30 records are kept.
                        if (count >= 31)
                        {
                            break;
                        }

                        // Missing amounts become 0; prices, market values and share counts are
                        // rounded to 5 places and gains to 2 through double, with midpoints away
                        // from zero, e.g. a GrossSog of 100.456 gives 100.46.
                        Records.Add(new eebrRecord
                        {
                            eebrId = count,
                            companyIdNumber = app.RcbNo.Alltrim(),
                            companyName = app.CompanyName.Alltrim(),
                            planType = app.ShareType.Alltrim(),
                            dateOfGrant = app.DateSog == null ? string.Empty : app.DateSog!.Value.ToString("yyyy-MM-dd"),
                            dateOfExerciseOrVesting = app.DateEso == null ? string.Empty : app.DateEso!.Value.ToString("yyyy-MM-dd"),
                            exercisePrice = app.PriceSo == null ? 0 : (decimal)Math.Round((double)app.PriceSo!, 5, MidpointRounding.AwayFromZero),
                            openMarketValuePerShare = app.MktValEso == null ? 0 : (decimal)Math.Round((double)app.MktValEso!, 5, MidpointRounding.AwayFromZero),
                            numberOfShares = app.NumShareAcq == null ? 0 : (decimal)Math.Round((double)app.NumShareAcq!, 5, MidpointRounding.AwayFromZero),
                            grossAmountGains = app.GrossSog == null ? 0 : (decimal)Math.Round((double)app.GrossSog!, 2, MidpointRounding.AwayFromZero)
                        });

                        // A grant dated 2003-01-01 counts toward the after-2003 total; one dated
                        // 2002-12-31, or with no date, counts toward the before-2003 total. The
                        // totals add GrossNqte, while the record shows GrossSog.
                        if (app.DateSog != null && app.DateSog!.Value >= new DateTime(2003, 1, 1))
                        {
                            TotalGrossAmountGainsAfter2003S101b = TotalGrossAmountGainsAfter2003S101b + (decimal)(app.GrossNqte == null ? 0 : Math.Round((double)app.GrossNqte!, 2, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            TotalGrossAmountGainsBefore2003S101g = TotalGrossAmountGainsBefore2003S101g + (decimal)(app.GrossNqte == null ? 0 : Math.Round((double)app.GrossNqte!, 2, MidpointRounding.AwayFromZero));
                        }
                    }
                }
            }


            return Records;
        }
    }
}

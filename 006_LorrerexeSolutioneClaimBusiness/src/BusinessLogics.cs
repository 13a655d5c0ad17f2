/*
 * Runs claim validation rules against a set of claim rows, each rule switched on and tuned by one
 * row of the setting-key table. Each public rule shares one signature, carries a SettingKeys
 * attribute naming its key, and looks its setting up by filtering dtSettingKeys on SETTINGKEY and
 * reading SETTINGVALUE. Database lookups go through a new BusinessLogicsAdapter. A rule returns
 * false and sets ErrorMessage when the claim breaks it. The two mode flags change what several
 * rules do, and CheckMonthlyCapping also rewrites the amount columns of the rows in dvData.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// Holds no data between calls except ErrorMessage and the two mode flags, which callers set
    /// before running the rules.
    /// </summary>
    public class BusinessLogics
    {
        #region BLL Area
        /// <summary>
        /// Only assigned when a rule fails and never cleared here, so after a failure it keeps its
        /// text through later rules that pass.
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Read only by CheckMonthlyCapping, where it lets over-cap rows be adjusted without the
        /// rule failing.
        /// </summary>
        public bool BllIsSubmitDraftRecord { get; set; }
        /// <summary>
        /// When true, CheckOneRecordOnly, BackDateChecking and CheckServiceMonths pass without
        /// checking anything, and CheckMonthlyCapping counts earlier rows from the database and
        /// never fails.
        /// </summary>
        public bool BllIsApprovingClaim { get; set; }

        #endregion

        [SettingKeys("1")]
        public bool IsClaimApplicable(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            // Passes for every input; key 1 is never read.
            return true;
        }

        [SettingKeys("4")]
        public bool IsConfirmedStaff(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            // Only the first row of dvData is checked for confirmation; an empty dvData, a missing
            // key 4 or a false setting passes.
            DataView _dvIsForConfirmStaff = new DataView(dtSettingKeys);
            _dvIsForConfirmStaff.RowFilter = "SETTINGKEY = 4";
            if (_dvIsForConfirmStaff.Count > 0 && ConvertUtil.ConvertObjToBool(_dvIsForConfirmStaff[0].Row["SETTINGVALUE"].ToString()) && dvData.Count > 0)
            {
                DataRow drdvData = dvData[0].Row;
                var conDate = new BusinessLogicsAdapter().IsConfirmedStaff(ref dbConn, drdvData["EMPCODE"].ToString().Trim());

                // The adapter's DateTime.MinValue is treated as no confirmation date, which fails
                // the claim below.
                if (conDate != DateTime.MinValue)
                {
                    // Fails when confirmation comes after the receipt, e.g. confirmed on the 10th
                    // and receipt dated the 5th of the same month.
                    if (conDate > drdvData["MEDICAL_DATE"].ToDateTime())
                    {
                        ErrorMessage = string.Format("This claim is for confirmed staff only. Please select other claim code to continue your transaction.");
                        return false;
                    }
                }
                else
                {
                    ErrorMessage = string.Format("This claim is for confirmed staff only. Please select other claim code to continue your transaction.");
                    return false;
                }
            }

            return true;
        }

        [SettingKeys("10")]
        public bool CheckNoOfClaimPerYear(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            DataView _dvNumberClaimPerOperationYear = new DataView(dtSettingKeys);
            _dvNumberClaimPerOperationYear.RowFilter = "SETTINGKEY = 10";
            if (_dvNumberClaimPerOperationYear.Count > 0)
            {
                // A value of zero or less turns the limit off.
                double iNumberClaimPerYear = ConvertUtil.ConvertObjToDouble(_dvNumberClaimPerOperationYear[0].Row["SETTINGVALUE"].ToString());
                if (iNumberClaimPerYear > 0)
                {
                    for (int cl = 0; cl < dvData.Count; cl++)
                    {
                        DataRow dr = dvData[cl].Row;

                        var empCode = dr["EMPCODE"].ToString();
                        var recordCode = dr["MEDICAL_CODE"].ToString();
                        // The year is passed as a four-digit string, so the count covers the
                        // calendar year of each row's own medical date.
                        var year = dr["MEDICAL_DATE"].ToDateTime().ToString("yyyy");
                        var recordNo = dr["TRANS_NO"].ToString();
                        var dt = new BusinessLogicsAdapter().GetNoOfClaimPerYear(ref dbConn, empCode, recordCode, year, recordNo);
                        if (dt != null)
                        {
                            // With a limit of 2, an IntCount of 2 fails the claim and 1 passes. A
                            // null table or one with no rows lets that row pass. The loop stops at
                            // the first failing row.
                            if (dt.Rows.Count > 0 && dt.Rows[0]["IntCount"].ToDouble() >= iNumberClaimPerYear)
                            {
                                ErrorMessage = string.Format(@"This claim only can claim {0} time(s) per year.", iNumberClaimPerYear);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        [SettingKeys("12")]
        public bool CheckOneRecordOnly(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            // Skipped while approving, so the one-per-year rule is only enforced at entry time.
            if (!BllIsApprovingClaim)
            {
                DataView _dvOneRecordOnly = new DataView(dtSettingKeys);
                _dvOneRecordOnly.RowFilter = "SETTINGKEY = 12";
                if (_dvOneRecordOnly.Count > 0 && ConvertUtil.ConvertObjToBool(_dvOneRecordOnly[0].Row["SETTINGVALUE"].ToString()))
                {
                    for (int cl = 0; cl < dvData.Count; cl++)
                    {
                        DataRow dr = dvData[cl].Row;

                        var empCode = dr["EMPCODE"].ToString();
                        var recordCode = dr["MEDICAL_CODE"].ToString();
                        var year = dr["MEDICAL_DATE"].ToDateTime().ToString("yyyy");

                        var dt = new BusinessLogicsAdapter().OneRecordClaimOnly(ref dbConn, empCode, recordCode, year);
                        if (dt != null)
                        {
                            // Fails when the adapter reports more than one record, or when the
                            // batch itself holds more than one row. Both tests run only if the
                            // adapter returns at least one row, so a batch of two rows passes when
                            // the adapter returns an empty table.
                            if (dt.Rows.Count > 0 && (dt.Rows[0]["IntCount"].ToDouble() > 1 || dvData.Count > 1))
                            {
                                ErrorMessage = string.Format(@"This claim only can claim {0} time(s) per year.", 1);
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        [SettingKeys("11")]
        public bool CheckMonthlyCapping(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            DataView _dvClaimMonthlyCapping = new DataView(dtSettingKeys);
            _dvClaimMonthlyCapping.RowFilter = "SETTINGKEY = 11";

            if (_dvClaimMonthlyCapping.Count > 0)
            {
                // Key 11 is the monthly cap on EMPLOYER_AMOUNT; zero or less turns the rule off.
                double iCermCapping = _dvClaimMonthlyCapping[0].Row["SETTINGVALUE"].ToString().ToDouble();
                if (iCermCapping > 0)
                {
                    BusinessLogicsAdapter blAdap = new BusinessLogicsAdapter();

                    // At entry the starting total is what the employee has already taken for
                    // drCurrent. While approving it starts at zero, and earlier records are added
                    // row by row from GetMonthlyRecord instead.
                    double BaseTaken = BllIsApprovingClaim ? 0 : blAdap.GetMonthlyTaken(ref dbConn, drCurrent);
                    double cMonthlyTaken = BaseTaken;
                    // Code, employee and date all come from drCurrent, so every GetMonthlyRecord
                    // call below uses drCurrent's medical date whatever row is being processed.
                    var recordCode = drCurrent["MEDICAL_CODE"].ToString();
                    var empCode = drCurrent["EMPCODE"].ToString();
                    var dtMedical_date = drCurrent["MEDICAL_DATE"].ToDateTime();
                    DataTable _NativeDataResponse;


                    // Distinct year and month pairs are taken from the view's underlying table,
                    // and each pair then drives one pass over the view rows in that month.
                    var lsys = dvData.Table.AsEnumerable().GroupBy(v => new { Year = v["MEDICAL_DATE"].ToDateTime().Year, Month = v["MEDICAL_DATE"].ToDateTime().Month }).Select(g => g.Key).ToList();

                    foreach (var dr in lsys)
                    {
                        foreach (DataRowView dv in dvData)
                        {
                            if (dv["MEDICAL_DATE"].ToDateTime().Year == dr.Year) // same year
                            {
                                if (dv["MEDICAL_DATE"].ToDateTime().Month == dr.Month) // same month
                                {
                                    // Queried once per matching row, not once per month.
                                    _NativeDataResponse = blAdap.GetMonthlyRecord(ref dbConn, dtMedical_date, recordCode, empCode);

                                    #region add filter on native dataresponse it --may be edit processs

                                    // Only while approving. Earlier records of the same month
                                    // (lower REC_ID) are summed into the running total, so each
                                    // row is capped against what came before it.
                                    if (_NativeDataResponse != null && _NativeDataResponse.Rows.Count > 0 && BllIsApprovingClaim)
                                    {
                                        // no matter that it was approve or nor if that claim and code , each only if the same type
                                        Helper.AddFilterColumn(ref _NativeDataResponse);
                                        var chkDate = dv["MEDICAL_DATE"].ToDateTime();
                                        // also filter by same record
                                        string calcFilter = "REC_ID < " + dv["REC_ID"];
                                        // Month and year are compared as two-digit and four-digit
                                        // strings, so the sMonth and sYear columns must hold that
                                        // form for the filter to match.
                                        calcFilter += @" AND sMonth = '" + chkDate.ToString("MM") + "' AND sYear = '" + chkDate.ToString("yyyy") + "'";

                                        var resultNativeData = _NativeDataResponse.Select(calcFilter);

                                        if (resultNativeData.Length > 0) {
                                            cMonthlyTaken += resultNativeData.Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());                                        
                                        }
                                    }

                                    #endregion

                                    // Cap already reached. At entry a non-draft claim without
                                    // Proceed_Exceeded has its amount zeroed and the rule fails. A
                                    // draft submit is adjusted the same way but never fails.
                                    if (cMonthlyTaken >= iCermCapping)
                                    {
                                        if (BllIsSubmitDraftRecord)
                                        {
                                            if (!itemClaimCode.Proceed_Exceeded)
                                            {
                                                // Without Proceed_Exceeded the row keeps nothing
                                                // once the cap is used up.
                                                dv["EMPLOYER_AMOUNT"] = 0;
                                            }
                                            else
                                            {
                                                // The cap is already used up, so this row's full
                                                // amount is recorded as the overage.
                                                dv["EXCEEDED_AMOUNT"] = dv["EMPLOYER_AMOUNT"].ToDouble();
                                            }
                                        }
                                        else
                                        {
                                            if (!itemClaimCode.Proceed_Exceeded)
                                            {
                                                dv["EMPLOYER_AMOUNT"] = 0;

                                                if (!BllIsApprovingClaim)
                                                {
                                                    ErrorMessage = string.Format("This claim(s) is exceeded monthly capping.");
                                                    return false;
                                                }

                                            }
                                            else
                                            {
                                                // With Proceed_Exceeded the whole amount counts as
                                                // overage and EMPLOYER_AMOUNT is kept.
                                                dv["EXCEEDED_AMOUNT"] = dv["EMPLOYER_AMOUNT"].ToDouble();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // if exceed max && exceeded claim is not allowed , then chages the amount into the remaining blance only.
                                        if (dv["EMPLOYER_AMOUNT"].ToDouble() + cMonthlyTaken >= iCermCapping)
                                        {
                                            if (!itemClaimCode.Proceed_Exceeded)
                                            {
                                                dv["EMPLOYER_AMOUNT"] = iCermCapping - cMonthlyTaken;
                                            }
                                            else
                                            {
                                                dv["EXCEEDED_AMOUNT"] = (dv["EMPLOYER_AMOUNT"].ToDouble() + cMonthlyTaken) - iCermCapping;
                                            }
                                        }

                                        if (!BllIsApprovingClaim)
                                        {
                                            // Adds the row's amount, after any trimming, so the
                                            // next row of the same month sees it. With
                                            // Proceed_Exceeded the full amount is added, so later
                                            // rows that month fall into the cap-reached branch.
                                            cMonthlyTaken += dv["EMPLOYER_AMOUNT"].ToDouble();
                                        }
                                    }

                                    // Commits the column edits made to this row through the
                                    // DataRowView.
                                    dv.EndEdit();

                                    if (BllIsApprovingClaim)
                                    {
                                        // reset
                                        cMonthlyTaken = 0; // for each monthly
                                    }
                                }
                            }
                        }
                        // Each month starts again from the same base total, which was computed
                        // once from drCurrent.
                        cMonthlyTaken = BaseTaken; // for each monthly
                    }
                }
            }

            // The only failing exit is the cap-reached case at entry; every other path passes,
            // often with the rows changed.
            return true;
        }

        [SettingKeys("13")]
        public bool BackDateChecking(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            // Set false by any row that is too old. The loop goes on after a failure, so it checks
            // every row before returning.
            bool bIsLetWentCLaim = true;
            if (!BllIsApprovingClaim)
            {
                // allow claim for back to day ,regualized to todate....!!!!
                DataView _dvAllowFutureClaim = new DataView(dtSettingKeys);
                _dvAllowFutureClaim.RowFilter = "SETTINGKEY = 13";
                if (_dvAllowFutureClaim.Count > 0)
                {
                    // Key 13 is the maximum age of a receipt in days; zero or less turns the check
                    // off.
                    double iAllowFutureClaim = ConvertUtil.ConvertObjToDouble(_dvAllowFutureClaim[0].Row["SETTINGVALUE"].ToString());
                    if (iAllowFutureClaim > 0)
                    {
                        for (int cl = 0; cl < dvData.Count; cl++)
                        {
                            // Days are counted from today's date at midnight. With a limit of 30,
                            // a receipt 31 days old fails and one 30 days old passes. Future
                            // receipts give negative days and pass.
                            TimeSpan diff = DateTime.Now.Date - ConvertUtil.ConvertObjToDateTime(dvData[cl].Row["MEDICAL_DATE"].ToString());
                            if (diff.Days > iAllowFutureClaim && iAllowFutureClaim > 0)
                            {
                                bIsLetWentCLaim = false;
                                ErrorMessage = string.Format(@"Receipt date must not be older than {0} days.", iAllowFutureClaim);
                            }
                        }
                    }
                }

                // Reached only at entry time; when approving the method falls through to true.
                return bIsLetWentCLaim;
            }

            return true;
        }

        [SettingKeys("20")]
        public bool CheckServiceMonths(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            if (!BllIsApprovingClaim)
            {
                DataView _dvEntitled = new DataView(dtSettingKeys);
                _dvEntitled.RowFilter = "SETTINGKEY = 20";
                if (_dvEntitled.Count > 0)
                {
                    // Key 20 is the number of service months needed; zero or less turns the check
                    // off.
                    int iEntitledServiceMonths = _dvEntitled[0].Row["SETTINGVALUE"].ToInt();
                    if (iEntitledServiceMonths > 0)
                    {
                        BusinessLogicsAdapter _blsecAp = new BusinessLogicsAdapter();
                        // Only the first row of the batch supplies the employee and the medical
                        // date.
                        DataRow drdvData = dvData[0].Row;
                        DateTime _dtJoindate = _blsecAp.CheckServiceMonths(ref dbConn, drdvData["EMPCODE"].ToString().Trim());

                        // With pre-employment claims off, a known join date plus the required
                        // months must not fall after the medical date. Example: 12 months
                        // required, joined 10 months before the receipt, so the claim fails.
                        if (!EClaimSession.EnabledPreEmploymentClaim && _dtJoindate != DateTime.MinValue && _dtJoindate.AddMonths(iEntitledServiceMonths) > drdvData["MEDICAL_DATE"].ToDateTime())
                        {
                            ErrorMessage = string.Format("You must have {0} months of services to apply this claim. Please select other claim code to continue your transaction.", iEntitledServiceMonths);
                            return false;
                        }

                        // checking the pre employment claim or not
                        if (EClaimSession.EnabledPreEmploymentClaim && !string.IsNullOrEmpty(EClaimSession.PreEmploymentClaim) && !EClaimSession.PreEmploymentClaim.Split(',').Contains(drdvData["MEDICAL_CODE"].ToStringTrim()))
                        {
                            // SUBCODE is matched too when the column exists. With no join date,
                            // DateTime.MinValue plus the months stays before any medical date, so
                            // this branch then passes.
                            if (!EClaimSession.PreEmploymentClaim.Split(',').Contains(drdvData.Table.Columns.Contains("SUBCODE") ? drdvData["SUBCODE"].ToStringTrim() : "")
                                && _dtJoindate.AddMonths(iEntitledServiceMonths) > drdvData["MEDICAL_DATE"].ToDateTime())
                            {
                                ErrorMessage = string.Format("You must have {0} months of services to apply this claim. Please select other claim code to continue your transaction.", iEntitledServiceMonths);
                                return false;
                            }
                        }
                    }
                }
            }


            // Every check that is switched off or skipped while approving ends here as a pass.
            return true;
        }
    }
}

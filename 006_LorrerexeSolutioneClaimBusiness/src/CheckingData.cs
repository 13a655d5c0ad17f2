/*
 * Holds per-client claim checks, each tagged with a CheckingKeys string and sharing one signature:
 * a database connection by reference, a DataView of the claim's rows, and the index of the row
 * being processed. Each check returns true to let the claim through or false to stop it, usually
 * putting the reason in ClmCardProcessor.ErrorMessage, and several also compute amounts, hours or
 * dates and write them back into the rows before returning. ClmCardProcessor carries the shared
 * state (parameter values, the login date, and flags such as IsApprovingClaim, IsApproverEdit and
 * IsReSubmitEvent), so it has to be assigned before any check that reads it runs. The helpers in
 * the last region (SetOtParam, CalOt, ProcessOverseas, the time-rounding routines and
 * GetSubClaimTable) serve the checks above them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;
using System.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using System.Linq;
using Lorrerex.eSolution.eClaim.Core;
using EmpItem = Lorrerex.eSolution.Class.EmpItem;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class CheckingData
    {
        /// <summary>
        /// Shared with the ClaimCalculation instances created in HealthScreeningBasedOnAge and
        /// ProcessOverseas. Checks read its parameters and flags, and report a refusal through its
        /// ErrorMessage. The RGS checks instead report through RgsPromptBeforeSubmit and
        /// RgsPromptBeforeSubmitUrl.
        /// </summary>
        public IClaimCardProcess ClmCardProcessor { get; set; }

        #region Claim function

        /// <summary>
        /// Accepts the receipt only when MEDICAL_DATE falls in a window that starts on the first
        /// day of the employee's birth month and runs for CyvemexBirthdayClaimRange months, or 2
        /// months when that parameter is not positive. The year is the login year, or the receipt's
        /// own year while a claim is being approved. Example: birth month March and range 2 give 1
        /// March through 30 April, so a receipt dated 1 May fails. When GetItem finds no employee
        /// record the check passes.
        /// </summary>
        [CheckingKeys("CYVEMEX_BIRTHDAY")]
        public bool CheckBirthdayClaimable(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            EmpAdapter adapter = new EmpAdapter();
            EmpAdapter.Parameter param = new EmpAdapter.Parameter();
            EmpItem item = new EmpItem();
            param.Query.EmpNo = dv[dsIndex].Row["EMPCODE"].ToString().Trim();

            if (adapter.GetItem(ref dbConn, param, ref item))
            {
                int sBirthDayClaimRange = 2;

                if (ClmCardProcessor.CyvemexBirthdayClaimRange.ToInt() > 0)
                {
                    sBirthDayClaimRange = ClmCardProcessor.CyvemexBirthdayClaimRange.ToInt();
                }

                // The birth date comes from ClmEmployeeAdapter rather than from the EmpItem that
                // GetItem filled, and only its month is used.
                DateTime empDob = new ClmEmployeeAdapter().GetEmpDob(ref dbConn, param.Query.EmpNo).ToDateTime();
                DateTime medDate = dv[dsIndex].Row["MEDICAL_DATE"].ToDateTime();
                int iYear = ClmCardProcessor.LoginDate.Year;

                if (ClmCardProcessor.IsApprovingClaim)
                {
                    iYear = medDate.Year;
                }

                DateTime empBdy = new DateTime(iYear, empDob.Month, 1);
                // AddMonths followed by AddDays(-1) lands on the last day of the final month in
                // range, so both ends of the window are inclusive.
                DateTime empBdyLimit = empBdy.AddMonths(sBirthDayClaimRange).AddDays(-1);

                if (medDate > empBdyLimit || medDate < empBdy)
                {
                    ClmCardProcessor.ErrorMessage = "Invalid Date of receipt.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Refuses a row whose CURRENCY3 amount is positive while REMARK is blank or only spaces. A
        /// zero or negative CURRENCY3 passes without a remark.
        /// </summary>
        [CheckingKeys("CYVEMEX_ENTER")]
        public bool PromptJustification(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            if (dv[dsIndex].Row["CURRENCY3"].ToDouble() > 0 && string.IsNullOrEmpty(dv[dsIndex].Row["REMARK"].ToString().Trim()))
            {
                ClmCardProcessor.ErrorMessage = "Please key in justification for exceeded amount.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs ProcessOverseas on every row in the view, not only the dsIndex row, and stops at
        /// the first row it refuses. ProcessOverseas may also rewrite EMPLOYER_AMOUNT and
        /// CLAIM_AMOUNT on the rows it lets through.
        /// </summary>
        [CheckingKeys("CYVEMEX_OVERSEA")]
        public bool CheckOverseasClaim(ref DbConnect DbConn, DataView dv, int dsIndex)
        {
            for (int i = 0; i < dv.Count; i++)
            {
                if (!ProcessOverseas(ref DbConn, dv[i].Row, dv))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Treats CURRENCY4 of the first row as a running less-advance limit and checks each row's
        /// CURRENCY3 against it in view order. A positive CURRENCY3 is refused, and so is one whose
        /// size exceeds the size of the remaining limit. Example with CURRENCY4 = -100 and rows of
        /// -30 and -80: after the first row the limit is -100 - (-30) = -70, so the second row's 80
        /// exceeds 70 and fails.
        /// </summary>
        [CheckingKeys("C21_OVERSEAS")]
        public bool C21OverseasClaim(ref DbConnect DbConn, DataView dv, int dsIndex)
        {
            double nLessAdvanceLimit = dv[0].Row["CURRENCY4"].ToDouble();

            for (int i = 0; i < dv.Count; i++)
            {
                if (dv[i].Row["CURRENCY3"].ToDouble() > 0)
                {
                    ClmCardProcessor.ErrorMessage = "Less Advance Must Be Negative Value.";
                    return false;
                }

                if (Math.Abs(dv[i].Row["CURRENCY3"].ToDouble()) > Math.Abs(nLessAdvanceLimit))
                {
                    ClmCardProcessor.ErrorMessage = "Less Advance Limit Exceeded.";
                    return false;
                }

                // The row's value is parsed again from its trimmed text before it is subtracted;
                // with a negative limit and negative rows, this moves the limit toward zero.
                nLessAdvanceLimit -= dv[i].Row["CURRENCY3"].ToString().Trim().ToDouble();
            }

            return true;
        }

        /// <summary>
        /// Works out overtime hours from the STRING1 start time and the STRING2 end time, less any
        /// lunch or dinner break that the span fully covers. It rounds the result down to the half
        /// hour, stores it in CURRENCY1, and then refuses the claim if CheckEmpSalary fails for the
        /// employee against TelratraLimitOtSalary. Any exception while parsing or computing the
        /// hours becomes the invalid-time message.
        /// </summary>
        [CheckingKeys("GALRELIO_OT")]
        public bool OtClaimCal(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            try
            {
                // Defaults are lunch at 12:00 for 60 minutes and dinner at 18:30 for 30 minutes.
                // SetOtParam replaces either pair when its parameter holds a "time;minutes" value.
                string sTime = "12:00:00";
                string sTime1 = "18:30:00";
                string sTimeRange = "60";
                string sTimeRange1 = "30";
                double dHourDeduct = 0;
                // Both claim times are put on today's date so only the time of day matters. CalOt
                // builds the same date string, so the break windows land on the same day as the
                // claim times.
                string sPateNow = DateTime.Now.ToString("dd/MM/yyyy");

                SetOtParam(ref sTime, ref sTimeRange, ClmCardProcessor.TelratraOtLunchHour);
                SetOtParam(ref sTime1, ref sTimeRange1, ClmCardProcessor.TelratraOtDinnerHour);

                DateTime dtTimeFrom = ConvertUtil.ConvertObjToDateTime(sPateNow + " " + dv[dsIndex].Row["STRING1"].ToString().Trim());
                DateTime dtTimeTo = ConvertUtil.ConvertObjToDateTime(sPateNow + " " + dv[dsIndex].Row["STRING2"].ToString().Trim());

                // Equal times also fail, so a zero-length span never reaches the calculation.
                if (dtTimeFrom >= dtTimeTo)
                {
                    ClmCardProcessor.ErrorMessage = "Time start cannot be greater than time end.";
                    return false;
                }

                // Each entry is "start;minutes", the form CalOt splits on ';'.
                string[] strTimeList = { sTime + ";" + sTimeRange, sTime1 + ";" + sTimeRange1 };

                // Example: 09:00 to 20:00 contains both 12:00-13:00 and 18:30-19:00, so
                // dHourDeduct ends at 1.5 and nHour below is 11 - 1.5 = 9.5.
                CalOt(strTimeList, dtTimeFrom, dtTimeTo, ref dHourDeduct);

                TimeSpan span = dtTimeTo - dtTimeFrom;
                double nHour = span.TotalHours - dHourDeduct;
                string sResult = DataFormat.GetDoubleFormat(nHour.ToString());

                // Keeps a half hour only when the amount over the whole hours of the formatted
                // value is at least .5. For example, 9.75 becomes 9.5 and 9.4 becomes 9.
                if ((nHour - ConvertUtil.ConvertStrToDouble(sResult.Split('.')[0])) >= .5)
                {
                    nHour = ConvertUtil.ConvertStrToDouble(sResult.Split('.')[0]) + .5;
                }
                else
                {
                    nHour = ConvertUtil.ConvertStrToDouble(sResult.Split('.')[0]);
                }

                // CURRENCY1 is written before the salary check, so it keeps the computed hours
                // even when the claim is then refused.
                dv[dsIndex].Row["CURRENCY1"] = nHour;
            }
            catch
            {
                ClmCardProcessor.ErrorMessage = "Invalid time value input.";
                return false;
            }

            ClmEmployeeAdapter adapter = new ClmEmployeeAdapter();
            string empNo = "";

            empNo = dv[dsIndex].Row["EMPCODE"].ToString().Trim();

            // The salary check runs outside the try block, so an exception from this adapter is
            // not turned into the invalid-time message.
            if (!adapter.CheckEmpSalary(ref dbConn, empNo, ClmCardProcessor.TelratraLimitOtSalary))
            {
                ClmCardProcessor.ErrorMessage = "You are not allowed to claim OT.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Medical claims. With an employee record and a non-empty SUBCODE, a dental sub-code needs
        /// a minimum length of service before MEDICAL_DATE. Any other sub-code is refused while the
        /// employee's confirmation date is set and on or after MEDICAL_DATE. No employee record
        /// means refusal, and an empty SUBCODE means the check passes.
        /// </summary>
        [CheckingKeys("GALRELIO_MEDICAL")]
        public bool MedicalClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            string sMsg = "You must have {0} months of services to apply this claim. Please select other claim code to continue your transaction.";
            EmpAdapter adapter = new EmpAdapter();
            EmpAdapter.Parameter param = new EmpAdapter.Parameter();
            param.Query.EmpNo = dv[dsIndex].Row["EMPCODE"].ToString().Trim();
            string sResult = "";

            adapter.GetField(ref dbConn, param, ref sResult);
            // The hire and confirmation dates are read from the EmpItem table of dbConn's shared
            // dataset after GetField, not from sResult.
            DataTable dt = dbConn.dbDataSet.Tables["EmpItem"];

            if (dt != null && dt.Rows.Count > 0)
            {
                DateTime hiredDate = dt.Rows[0]["HIRED_DATE"].ToDateTime();

                if (!string.IsNullOrEmpty(dv[dsIndex].Row["SUBCODE"].ToString()))
                {
                    string type = dv[dsIndex].Row["SUBCODE"].ToString().Trim().ToUpper();
                    string medDate = dv[dsIndex].Row["MEDICAL_DATE"].ToString().Trim();

                    // "DEN" alone already matches any code containing "DENTAL"; the match is made
                    // anywhere in the upper-cased, trimmed SUBCODE.
                    if (type.Contains("DEN") || type.Contains("DENTAL"))
                    {
                        string months = ClmCardProcessor.TelratraServiceMonthForDental;

                        if (string.IsNullOrEmpty(months))
                        {
                            months = "12";
                        }

                        // Refuses while the hire date plus the required months is on or after the
                        // receipt date. Example: with 12 months, a receipt dated exactly one year
                        // after hiring fails and one a day later passes.
                        if (hiredDate.AddMonths(months.ToInt()) >= Convert.ToDateTime(medDate).Date)
                        {
                            sMsg = string.Format(sMsg, months);
                            ClmCardProcessor.ErrorMessage = sMsg;
                            return false;
                        }
                    }
                    else
                    {
                        //Validate transaction based on confirm on date
                        if ((dt.Rows[0]["CONFIRM_ON_DATE"].ToDateTime() != DateTime.MinValue)
                            && (dt.Rows[0]["CONFIRM_ON_DATE"].ToDateTime() >= medDate.ToDateTime()))
                        {
                            ClmCardProcessor.ErrorMessage = "Medical Claim is for confirmed staff only.";
                            return false;
                        }
                    }
                }
            }
            else
            {
                ClmCardProcessor.ErrorMessage = "Medical Claim is for confirmed staff only.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires every row in the view to share the same month of MEDICAL_DATE. Only the month
        /// number is collected, so the year is not part of the comparison. An empty or single-row
        /// view passes.
        /// </summary>
        [CheckingKeys("GARVOVAN_MILEAGE")]
        public bool DbMileageClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            List<int> lsMonthInt = new List<int>();

            // if record not in same month, return error message
            for (int i = 0; i < dv.Count; i++)
            {
                lsMonthInt.Add(dv[i]["MEDICAL_DATE"].ToDateTime().Month);
            }

            if (lsMonthInt.Count() > 1 && lsMonthInt.Distinct().Count() > 1)
            {
                ClmCardProcessor.ErrorMessage = "Different month record(s) found. Please separate the claim submission if month of receipt date is different. ";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles each row that has both STRING5 and STRING6 times. It builds full start and end
        /// DateTimes from FROM_DATE and TO_DATE, stores them in TIMESTAMP1 and TIMESTAMP2, and
        /// refuses a start on or after the end. When the row's SUBCODE appears in the
        /// comma-separated DbGarvovanTransCode list, it also asks the database helper whether the
        /// period overlaps another record. Rows missing either time are skipped entirely.
        /// </summary>
        [CheckingKeys("GARVOVAN_TRANS")]
        public bool DbTransClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            string[] section = ClmCardProcessor.DbGarvovanTransCode.Split(',').ToArray();
            DateTime recordDate = ClmCardProcessor.LoginDate;
            // The employee number is taken from the dsIndex row and used in the overlap lookup for
            // every row.
            string empNo = dv[dsIndex]["EMPCODE"].ToString();

            ClmMiscHelperAdapter helper = new ClmMiscHelperAdapter();

            for (int i = 0; i < dv.Count; i++)
            {
                string type = dv[i]["SUBCODE"].ToString().ToUpper().Trim();
                string claimCode = dv[i]["MEDICAL_CODE"].ToString().Trim();
                string recId = dv[i]["REC_ID"].ToString().Trim();
                string dateFromTime = dv[i]["STRING5"].ToString().Trim();
                string dateToTime = dv[i]["STRING6"].ToString().Trim();

                if (!string.IsNullOrEmpty(dateFromTime) && !string.IsNullOrEmpty(dateToTime))
                {
                    // The times are appended as "HH:mm" plus ":00" for seconds, so "08:30" on
                    // FROM_DATE becomes that day at 08:30:00.
                    DateTime dtFrom = Convert.ToDateTime(dv[i]["FROM_DATE"].ToDateTime().ToString("yyyy-MM-dd ") + dateFromTime + ":00");
                    DateTime dtTo = Convert.ToDateTime(dv[i]["TO_DATE"].ToDateTime().ToString("yyyy-MM-dd ") + dateToTime + ":00");

                    // The timestamps are written before the order check, so a refused row still
                    // carries them.
                    dv[i]["TIMESTAMP1"] = dtFrom;
                    dv[i]["TIMESTAMP2"] = dtTo;

                    if (dtFrom >= dtTo)
                    {
                        ClmCardProcessor.ErrorMessage = "Date To MUST greater than Date From.";
                        return false;
                    }

                    foreach (string mtype in section)
                    {
                        // Empty list entries, such as one left by a trailing comma, are ignored,
                        // and the comparison with SUBCODE ignores case.
                        if (!string.IsNullOrEmpty(mtype) &&
                            mtype.EqualsIgnoreCase(type) &&
                            helper.IsOverlapRecord(ref dbConn, empNo, claimCode, recId, ClmCardProcessor.DbGarvovanTransCode, dtFrom, dtTo, recordDate))
                        {
                            ClmCardProcessor.ErrorMessage = "Overlapped date from and date to found. Please check your date.";
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Caps EMPLOYER_AMOUNT of mobile claim rows at the employee's monthly entitlement.
        /// GarvovanMobileFieldCode names a row column and the codes that count, as
        /// "field:code1,code2". Rows whose value in that column is one of the codes are capped
        /// month by month, counting amounts already saved for that month and amounts granted to
        /// earlier rows of the same batch. Every path returns true, so this check only adjusts and
        /// never refuses.
        /// </summary>
        [CheckingKeys("GARVOVAN_MOBILE")]
        public bool DbMobileClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            // An empty GarvovanMobileFieldCode leaves all rows untouched.
            if (!string.IsNullOrEmpty(EClaimSession.GarvovanMobileFieldCode))
            {
                string[] contents = EClaimSession.GarvovanMobileFieldCode.Split(':');

                // Exactly two parts, meaning one colon, are required; any other shape skips the
                // capping.
                if (contents.Length > 0  && contents.Length == 2)
                {
                    string sField = contents[0];
                    string[] sCodes = contents[1].Split(',');

                    if (!string.IsNullOrEmpty(sField) && sCodes.Length > 0)
                    {
                        ClmEmpCapAdapter empCap = new ClmEmpCapAdapter();
                        ClmEmpCapAdapter.Parameter empCapParam = new ClmEmpCapAdapter.Parameter();
                        empCapParam.Query.EmpNo = dv[dsIndex]["EMPCODE"].ToStringTrim();

                        DataTable empCapDataTable = empCap.Get(ref dbConn, empCapParam);
                        if (empCapDataTable != null && empCapDataTable.Rows.Count > 0)
                        {
                            // Only the first capped-amount row found for the employee is used as
                            // the monthly entitlement.
                            double nEntitlement = empCapDataTable.Rows[0]["AMOUNT"].ToDouble();

                            // ToTable copies the rows when this statement runs, so the month
                            // grouping is not affected by the RowFilter set on dv inside the loop.
                            var grpByMonthList = dv
                                .ToTable()
                                .AsEnumerable()
                                .GroupBy(t => new { year = t.Field<object>("MEDICAL_DATE").ToDateTime().Year, month = t.Field<object>("MEDICAL_DATE").ToDateTime().Month })
                                .Select(g => new { g.Key.year, g.Key.month });

                            foreach (var YearMonth in grpByMonthList)
                            {
                                double TempClaimedAmount = .0;
                                string FromDate = new DateTime(YearMonth.year, YearMonth.month, 1).ToString("yyyy-MM-dd");
                                string ToDate = new DateTime(YearMonth.year, YearMonth.month, DateTime.DaysInMonth(YearMonth.year, YearMonth.month)).ToString("yyyy-MM-dd");

                                // Filtering the view to one calendar month makes the inner foreach
                                // see only that month's rows, in view order. That is the order the
                                // running total TempClaimedAmount follows.
                                dv.RowFilter = "MEDICAL_DATE>='" + FromDate + "' AND MEDICAL_DATE<='" + ToDate + "'";
                                foreach (DataRowView drv in dv)
                                {
                                    DataRow dr = drv.Row;
                                    if (sCodes.Contains(dr[sField].ToStringTrim()))
                                    {
                                        double nClaimAmount = dr["EMPLOYER_AMOUNT"].ToDouble();
                                        double nSavedAmount = new ClmMiscHelperAdapter().GetGarvovanTotalMobileClaimPerMonth(
                                                                                            ref dbConn,
                                                                                            sCodes,
                                                                                            sField,
                                                                                            dr["EMPCODE"].ToStringTrim(),
                                                                                            dr["MEDICAL_CODE"].ToStringTrim(),
                                                                                            dr["TRANS_NO"].ToStringTrim(),
                                                                                            dr["MEDICAL_DATE"].ToDateTime().Year,
                                                                                            dr["MEDICAL_DATE"].ToDateTime().Month);

                                        // Example: entitlement 100, 60 already saved this month,
                                        // and two rows of 30. The first row keeps 30 (60 + 30 =
                                        // 90); the second would reach 120 and is cut to 100 - 60 -
                                        // 30 = 10.
                                        if ((nClaimAmount + nSavedAmount + TempClaimedAmount) > nEntitlement)
                                        {
                                            dr["EMPLOYER_AMOUNT"] = nEntitlement - nSavedAmount - TempClaimedAmount;
                                        }
                                        else
                                        {
                                            dr["EMPLOYER_AMOUNT"] = nClaimAmount;
                                        }

                                        TempClaimedAmount += dr["EMPLOYER_AMOUNT"].ToDouble();
                                    }
                                }
                                // Clearing after each month means the view ends with no filter
                                // once any month has been processed.
                                dv.RowFilter = "";
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// RGS_CPST
        /// </summary>
        [CheckingKeys("RGS_CPST")]
        public bool ValidateBlockThreeYears(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            // The block length starts at 3 years. It is replaced by the sBlockYear of the
            // sub-claim whose sCode equals this row's SUBCODE, when that value is not empty. If
            // the employee already has a counted claim for this claim code inside the resulting
            // block-year range, the claim is refused, except while approving. With none, a first
            // submission whose CURRENCY1 exceeds EMPLOYER_AMOUNT is held back so the RGS offset
            // page can be shown.
            int iBlockYear = 3;
            string sEmpNo = dv[dsIndex].Row["EMPCODE"].ToString().Trim();
            string sTransNo = dv[dsIndex].Row["TRANS_NO"].ToString().Trim();
            string sClaimCode = dv[dsIndex].Row["MEDICAL_CODE"].ToString().Trim();
            string sSubCode = dv[dsIndex].Row["SUBCODE"].ToString().Trim();
            DateTime dtMed = dv[dsIndex].Row["MEDICAL_DATE"].ToDateTime();
            DateTime dtBlockYearStart = DateTime.MinValue;
            DateTime dtBlockYearEnd = DateTime.MinValue;
            string sDateType = ClmCardProcessor.BlockYearDateType;

            InitializationAdapter initAdapter = new InitializationAdapter();
            ClmMiscHelperAdapter clmMApdater = new ClmMiscHelperAdapter();
            DataTable dt = this.GetSubClaimTable(ref dbConn);

            if (dt != null && dt.Rows.Count > 0)
            {
                // SingleOrDefault gives null when no sub-claim matches and throws when more than
                // one shares the code.
                string sBlockYear = (from itm in dt.ToCollection<SubClaimItem>().ToArray()
                               where itm.sCode == sSubCode.Trim()
                               select itm.sBlockYear).SingleOrDefault();

                if (sBlockYear != null && !string.IsNullOrEmpty(sBlockYear))
                {
                    iBlockYear = sBlockYear.ToInt();
                }
            }

            // The block's start and end come back through the ref arguments, derived from the date
            // type parameter, the block length and MEDICAL_DATE.
            initAdapter.GetBlockYearDateRange(ref dbConn, sEmpNo, sClaimCode, sDateType, iBlockYear, dtMed, ref dtBlockYearStart, ref dtBlockYearEnd);

            if (clmMApdater.GetRgsTotalCountOfClaim(ref dbConn, sEmpNo, sClaimCode, sTransNo, dtBlockYearStart, dtBlockYearEnd, ClmCardProcessor.IsReSubmitEvent) > 0)
            {
                if (ClmCardProcessor.IsApprovingClaim)
                {
                    return true;
                }

                ClmCardProcessor.ErrorMessage = "System has detected that you have submitted claim before and it's not allowed to submit again.";
                return false;
            }
            else
            {
                // Returning false here is a prompt, not an error. ErrorMessage is left untouched,
                // and RgsPromptBeforeSubmit with its URL tells the caller to open the offset page.
                // Resubmissions skip this prompt.
                if (dv[dsIndex].Row["CURRENCY1"].ToDouble() > dv[dsIndex].Row["EMPLOYER_AMOUNT"].ToDouble()  && !ClmCardProcessor.IsReSubmitEvent)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("../Modules/RGS/RGS_OFFSET.aspx");
                    sb.Append("?trans_no=" + sTransNo);
                    sb.Append("&empno=" + sEmpNo);
                    sb.Append("&claim=" + sClaimCode);
                    // The type value cpst is what distinguishes this caller's link from the one
                    // ValidateLds builds.
                    sb.Append("&type=cpst");

                    ClmCardProcessor.RgsPromptBeforeSubmitUrl = sb.ToString();
                    ClmCardProcessor.RgsPromptBeforeSubmit = true;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// RGS_LDS
        /// </summary>
        [CheckingKeys("RGS_LDS")]
        public bool ValidateLds(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            // Same offset prompt as the block-year check but without any claim count, with
            // type=lds, and skipped entirely while a claim is being approved.
            if (ClmCardProcessor.IsApprovingClaim)
            {
                return true;
            }

            string sTransNo = dv[dsIndex].Row["TRANS_NO"].ToString().Trim();
            string sClaimCode = dv[dsIndex].Row["MEDICAL_CODE"].ToString().Trim();
            string sEmpNo = dv[dsIndex].Row["EMPCODE"].ToString().Trim();

            if (dv[dsIndex].Row["CURRENCY1"].ToDouble() > dv[dsIndex].Row["EMPLOYER_AMOUNT"].ToDouble() && !ClmCardProcessor.IsReSubmitEvent)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("../Modules/RGS/RGS_OFFSET.aspx");
                sb.Append("?trans_no=" + sTransNo);
                sb.Append("&empno=" + sEmpNo);
                sb.Append("&claim=" + sClaimCode);
                sb.Append("&type=lds");

                ClmCardProcessor.RgsPromptBeforeSubmitUrl = sb.ToString();
                ClmCardProcessor.RgsPromptBeforeSubmit = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each row, requires TO_DATE to be after FROM_DATE and stores the whole number of days
        /// between them in STRING2. When the row has a COUNTRY_CODE with a per-diem rate, it sets
        /// CURRENCY1, CLAIM_AMOUNT and EMPLOYER_AMOUNT to days times the first rate returned.
        /// Example: 3 days at a rate of 50 gives 150 in all three columns.
        /// </summary>
        [CheckingKeys("DRABENO_ALLOWANCE")]
        public bool DrabenoPerDiem(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            if (dv.Count > 0)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    DateTime dTFrom = dv[i].Row["FROM_DATE"].ToDateTime();
                    DateTime dTTo = dv[i].Row["TO_DATE"].ToDateTime();

                    if (dTFrom >= dTTo)
                    {
                        ClmCardProcessor.ErrorMessage = "Date To MUST greater than Date From.";
                        return false;
                    }

                    // TimeSpan.Days counts only whole days. A span of one day and 23 hours gives
                    // 1, and a span under one day gives 0, which leaves that row's STRING2 and
                    // amounts unchanged.
                    TimeSpan oNumberOfDays = dTTo.Subtract(dTFrom);

                    if (oNumberOfDays.Days > 0)
                    {
                        dv[i].Row["STRING2"] = oNumberOfDays.Days;

                        string sCountryCode = dv[i]["COUNTRY_CODE"].ToString();
                        if (!string.IsNullOrEmpty(sCountryCode))
                        {
                            ClmPerDiemAdapter adapter = new ClmPerDiemAdapter();
                            ClmPerDiemAdapter.Parameter param = new ClmPerDiemAdapter.Parameter();
                            param.Query.CountryCode = sCountryCode;

                            var dataList = adapter.GetPerDiem(ref dbConn, param);

                            if (dataList != null && dataList.Any())
                            {
                                double nAmount = oNumberOfDays.Days * dataList.First().dAmount;
                                dv[i].Row["CURRENCY1"] = nAmount;
                                dv[i].Row["CLAIM_AMOUNT"] = nAmount;
                                dv[i].Row["EMPLOYER_AMOUNT"] = nAmount;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// DRABENO_PERDIEM_DAYS
        /// </summary>
        [CheckingKeys("DRABENO_PERDIEM_DAYS")]
        public bool DrabenoPerDiemDays(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            // Writes the whole days from MEDICAL_DATE to TO_DATE into STRING2, but only for rows
            // whose SUBCODE equals, case-sensitively, the first of exactly three comma-separated
            // PerDiemCode values. It never refuses and never touches amounts.
            if (dv.Count > 0)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    // The parameter is split again for every row. A list without exactly three
                    // entries means no row is updated.
                    string[] paramPerdiem = EClaimSession.PerDiemCode.Split(',');
                    string subCode = dv[i].Row["SUBCODE"].ToString().Trim();

                    DateTime dTFrom = dv[i].Row["MEDICAL_DATE"].ToDateTime();
                    DateTime dTTo = dv[i].Row["TO_DATE"].ToDateTime();
                    TimeSpan oNumberOfDays = dTTo.Subtract(dTFrom);

                    if (oNumberOfDays.Days > 0)
                    {
                        if (paramPerdiem.Length.Equals(3) && paramPerdiem[0].Equals(subCode))
                        {
                            dv[i].Row["STRING2"] = oNumberOfDays.Days;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Always passes; it has no condition and changes no data.
        /// </summary>
        [CheckingKeys("SLF_FLEX")]
        public bool FlexiClaimBasedOnServicesYear(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            return true;
        }        

        /// <summary>
        /// Health screening. Finds the employee's eligibility amount and the amount already claimed
        /// in the current block year, then either refuses the claim or trims EMPLOYER_AMOUNT on the
        /// rows so the total stays within eligibility. Eligibility comes from range-type
        /// entitlement when EClaimSession.RangeEntitlement is on, and otherwise from the two
        /// age-based parameters. It stays 0 when no max-claim entry exists for the claim code, and
        /// then any claimed amount of zero or more trips the first refusal.
        /// </summary>
        [CheckingKeys("SLF_HLSC")]
        public bool HealthScreeningBasedOnAge(ref DbConnect dbConn, DataView dv, int dsIndex)
        {            
            string claimCode = dv[dsIndex].Row["MEDICAL_CODE"].ToString().Trim();
            string subCode = dv[dsIndex].Row["SUBCODE"].ToString().Trim();
            string transno = dv[dsIndex].Row["TRANS_NO"].ToString().Trim();
            DateTime medDate = dv[dsIndex].Row["MEDICAL_DATE"].ToDateTime();
            string empno = dv[dsIndex].Row["EMPCODE"].ToString().Trim();
            double eliigibilityAmount = 0.0;
            DateTime dtBlockYearStart = DateTime.MinValue;
            DateTime dtBlockYearEnd = DateTime.MinValue;

            YtdEntitlementAdapter eAdapter = new YtdEntitlementAdapter();
            DataView diewMaxClaim = new DataView(eAdapter.GetRangeTypeMaxClaim(ref dbConn, empno, medDate));
            // Single quotes in the claim code are doubled so that a quote cannot end the string
            // literal inside the filter expression.
            diewMaxClaim.RowFilter = "CLAIM_CODE = '" + claimCode.Replace("'", "''") + "'";

            if (diewMaxClaim.Count > 0)
            {
                if (EClaimSession.RangeEntitlement)
                {
                    eliigibilityAmount = eAdapter.GetMaxClaimBasedOnRangeType(ref dbConn, diewMaxClaim, new YtdEntitlementAdapter.Parameter(), empno);
                }
                else
                {
                    ClmEmployeeAdapter dsEmp = new ClmEmployeeAdapter();
                    EmpAdapter.Parameter empPar = new EmpAdapter.Parameter();
                    empPar.Query.EmpNo = empno;

                    int sYear, sMonth, sDays;
                    Helper.CalculateAge(dsEmp.GetEmpDob(ref dbConn, empPar.Query.EmpNo).ToDateTime(), out sYear, out sMonth, out sDays);

                    // Over 40 means strictly older than exactly 40. At 40 years, 0 months and 0
                    // days the lesser amount applies, while 40 years and 1 day takes
                    // SlfHlscAgeGrt40.
                    if (sYear > 40)
                    {
                        eliigibilityAmount = ClmCardProcessor.SlfHlscAgeGrt40.ToDouble();
                    }
                    else if (sYear == 40 && (sMonth > 0 || sDays > 0))
                    {
                        eliigibilityAmount = ClmCardProcessor.SlfHlscAgeGrt40.ToDouble();
                    }
                    else
                    {
                        eliigibilityAmount = ClmCardProcessor.SlfHlscAgeLesser40.ToDouble();
                    }
                }
            }

            dtBlockYearStart = DateTime.MinValue;
            dtBlockYearEnd = DateTime.MinValue;

            SubClaimAdapter subClaimAdapter = new SubClaimAdapter();
            Validation vdAdapter = new Validation();
            DataTable dt = subClaimAdapter.GetSubClaim(ref dbConn);

            // The sub-claim item supplies the block length, converted with ToInt, for the range
            // computed next.
            SubClaimItem oSubClaimItem = vdAdapter.GetSubClaim(ref dbConn, dt, claimCode.Trim(), subCode.Trim(), empno, medDate);

            InitializationAdapter initAdapter = new InitializationAdapter();
            initAdapter.GetBlockYearDateRange(ref dbConn, empno, claimCode, ClmCardProcessor.BlockYearDateType, oSubClaimItem.sBlockYear.ToInt(), medDate, ref dtBlockYearStart, ref dtBlockYearEnd);

            ClaimCalculation calc = new ClaimCalculation() { ClmCardProcessor = ClmCardProcessor };

            // The claimed total is requested as of the block start: iYear and dtMed both come from
            // dtBlockYearStart, and the sub-claim method is set to "Y".
            ClaimRecordItem oClm = new ClaimRecordItem()
            {
                sClaimCode = claimCode
                ,
                sSubCode = subCode
                ,
                sSubClaimMethod = "Y"
                ,
                sTransNo = transno
                ,
                iYear = dtBlockYearStart.Year
                ,
                dtMed = dtBlockYearStart
                ,
                sEmpNo = empno
            };

            double amountClaimed = calc.GetAmountClaimedBasedOnTrans(ref dbConn, oClm);

            // The full amount have been claimed cannot claim anymore
            if (amountClaimed >= eliigibilityAmount)
            {
                ClmCardProcessor.ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";
                return false;
            }

            // If some amount has been claimed and the year is claiming for current year,
            // should not allowed to claim.
            if (amountClaimed > .0 && medDate.Year > dtBlockYearStart.Year)
            {
                ClmCardProcessor.ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";
                return false;
            }
            
            double sumAmount = .0;
            // When the receipt falls in the block's first year, each row's EMPLOYER_AMOUNT is
            // trimmed in view order so that claimed plus batch total never passes eligibility.
            // Example: eligibility 500, 300 claimed, rows of 150 and 100. The first row keeps 150
            // (450 in total), and the second is cut to 500 - 300 - 150 = 50. A third row would
            // start at the limit and be zeroed for drafts and approvals, or refused otherwise.
            if (medDate.Year == dtBlockYearStart.Year)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    if (amountClaimed + sumAmount >= eliigibilityAmount)
                    {
                        if (ClmCardProcessor.IsSubmitDraftRecord)
                        {
                            dv[i].Row["EMPLOYER_AMOUNT"] = 0;
                        }
                        else
                        {
                            if (!ClmCardProcessor.IsApprovingClaim)
                            {
                                ClmCardProcessor.ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";
                                return false;
                            }
                            else
                            {
                                dv[i].Row["EMPLOYER_AMOUNT"] = 0;
                            }
                        }
                    }

                    // The >= also catches an exact hit, where the replacement equals the row's own
                    // amount.
                    if (amountClaimed + sumAmount + dv[i].Row["EMPLOYER_AMOUNT"].ToDouble() >= eliigibilityAmount)
                    {
                        dv[i].Row["EMPLOYER_AMOUNT"] = (eliigibilityAmount - amountClaimed - sumAmount);
                    }

                    sumAmount += dv[i].Row["EMPLOYER_AMOUNT"].ToDouble();
                }
            }
            else if (amountClaimed == .0 && medDate.Year > dtBlockYearStart.Year)
            {
                // When the receipt is in a later year of the block and nothing is claimed as of
                // the block start, the same trimming runs against the amount claimed for the
                // receipt's own year instead.
                ClaimRecordItem oCurrentClm = new ClaimRecordItem()
                {
                    sClaimCode = claimCode
                    ,
                    sSubCode = subCode
                    ,
                    sSubClaimMethod = "Y"
                    ,
                    sTransNo = transno
                    ,
                    iYear = medDate.Year
                    ,
                    dtMed = medDate
                    ,
                    sEmpNo = empno
                };

                double amountClaimedCurrentYear = calc.GetAmountClaimedBasedOnTrans(ref dbConn, oCurrentClm);

                if (amountClaimedCurrentYear >= eliigibilityAmount)
                {
                    ClmCardProcessor.ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";
                    return false;
                }
                else
                {
                    sumAmount = .0;

                    for (int i = 0; i < dv.Count; i++)
                    {
                        if (amountClaimedCurrentYear + sumAmount >= eliigibilityAmount)
                        {
                            if (ClmCardProcessor.IsSubmitDraftRecord)
                            {
                                dv[i].Row["EMPLOYER_AMOUNT"] = 0;
                            }
                            else
                            {
                                if (!ClmCardProcessor.IsApprovingClaim)
                                {
                                    ClmCardProcessor.ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";
                                    return false;
                                }
                                else
                                {
                                    dv[i].Row["EMPLOYER_AMOUNT"] = 0;
                                }
                            }
                        }

                        if (amountClaimedCurrentYear + sumAmount + dv[i].Row["EMPLOYER_AMOUNT"].ToDouble() >= eliigibilityAmount)
                        {
                            dv[i].Row["EMPLOYER_AMOUNT"] = (eliigibilityAmount - amountClaimedCurrentYear - sumAmount);
                        }

                        sumAmount += dv[i].Row["EMPLOYER_AMOUNT"].ToDouble();
                    }
                }
            }

            // Also reached when the receipt's year is earlier than the block start year; in that
            // case no row is trimmed.
            return true;
        }

        /// <summary>
        /// Derives day, hour and minute frequencies for an OT row from the STRING2 start on
        /// MEDICAL_DATE and the STRING3 end on DATE1. It uses the sub-code in STRING4 and the shift
        /// scheme in STRING1, writes the results to STRING7, STRING8 and STRING10, and zeroes the
        /// three amount columns. An OT sub-code is refused when the employee's GetEmpMonthlyOtHours
        /// is over 72.
        /// </summary>
        [CheckingKeys("VALROBEX_OTCLAIM")]
        public bool ValrobexOtClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            ClmEmployeeAdapter adapter = new ClmEmployeeAdapter();
            string sEmpNo = dv[dsIndex].Row["EMPCODE"].ToString().Trim();
            string sSubcode = dv[dsIndex].Row["STRING4"].ToString().Trim();
            string sLeaveSchme = dv[dsIndex].Row["STRING1"].ToString().Trim();

            string sTimeStart = dv[dsIndex]["STRING2"].ToString().Trim();
            string sTimeEnd = dv[dsIndex]["STRING3"].ToString().Trim();

            DateTime dtStartTime =  Convert.ToDateTime(dv[dsIndex]["MEDICAL_DATE"].ToDateTime().ToString("yyyy-MM-dd ") + sTimeStart + ":00");
            DateTime dtEndTime = Convert.ToDateTime(dv[dsIndex]["DATE1"].ToDateTime().ToString("yyyy-MM-dd ") + sTimeEnd + ":00");

            int sDaysFreq = 0;
            double sHourOB = 0;
            double sMinOA = 0;
            double sHourTotal = (dtEndTime - dtStartTime).TotalHours;
            double sEmpSalary = adapter.GetEmpSalary(ref dbConn, sEmpNo);

            if (sSubcode.EqualsIgnoreCase("OT") && adapter.GetEmpMonthlyOtHours(ref dbConn, sEmpNo, sSubcode) > 72) 
            {
                return false;
            }

            // SC is matched ignoring case and raises anything up to 4 hours to 4. RD and PH below
            // are matched exactly.
            if (sSubcode.EqualsIgnoreCase("SC"))
            {
                if (sHourTotal <= 4)
                {
                    sHourTotal = 4;
                }
            }

            // Rest day: over 8.5 hours counts as 2 days plus the excess as hours, over 4.25 hours
            // counts as 2 days, and anything less counts as 1 day. Example: 10 hours gives 2 days
            // and 1.5 hours.
            if (sSubcode == "RD")
            {
                if (sHourTotal > 8.5)
                {
                    sDaysFreq = 2;
                    sHourOB = (sHourTotal - 8.5);
                    sMinOA = 0;
                }
                else if (sHourTotal > 4.25)
                {
                    sDaysFreq = 2;
                    sHourOB = 0;
                    sMinOA = 0;
                }
                else
                {
                    sDaysFreq = 1;
                    sHourOB = 0;
                    sMinOA = 0;
                }
            }

            // Public holiday: 1 day, plus the hours beyond 8.5 for the non-shift, day and evening
            // schemes, or beyond 10 for the night scheme. Any other scheme leaves all three values
            // at 0.
            if (sSubcode == "PH")
            {
                if (sLeaveSchme.Equals("NON_SHFT") || sLeaveSchme.Equals("DAY_SHFT") || sLeaveSchme.Equals("EVE_SHFT"))
                {
                    if (sHourTotal > 8.5)
                    {
                        sDaysFreq = 1;
                        sHourOB = (sHourTotal - 8.5);
                        sMinOA = 0;
                    }
                    else
                    {
                        sDaysFreq = 1;
                        sHourOB = 0;
                        sMinOA = 0;
                    }
                }
                else if (sLeaveSchme.Equals("NIT_SHFT"))
                {
                    if (sHourTotal > 10)
                    {
                        sDaysFreq = 1;
                        sHourOB = (sHourTotal - 10);
                        sMinOA = 0;
                    }
                    else
                    {
                        sDaysFreq = 1;
                        sHourOB = 0;
                        sMinOA = 0;
                    }
                }
            }

            // String7:DayFreq, String8:HourFreq, String10:MinConvert
            dv[dsIndex].Row["STRING7"] = sDaysFreq;
            // The extra hours are rounded to two decimals before being stored.
            dv[dsIndex].Row["STRING8"] = Math.Round(sHourOB, 2);
            dv[dsIndex].Row["STRING10"] = sMinOA;

            // The amounts are zeroed because this check records frequencies only.
            dv[dsIndex].Row["CURRENCY1"] = 0; //claim amount
            dv[dsIndex].Row["CLAIM_AMOUNT"] = 0;
            dv[dsIndex].Row["EMPLOYER_AMOUNT"] = 0;

            return true;
        }

        /// <summary>
        /// Transport claim. For MOTOR or CAR the amount is net mileage times a fixed rate (0.21 for
        /// MOTOR, 0.65 for CAR) plus parking and tolls. For any other mode it is the CURRENCY3
        /// transport amount as entered. The result goes to CURRENCY1 and EMPLOYER_AMOUNT, and a
        /// zero result is refused after it has been written.
        /// </summary>
        [CheckingKeys("VALROBEX_TRANS")]
        public bool ValrobexTransClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            ClmEmployeeAdapter adapter = new ClmEmployeeAdapter();

            string sEmpNo = dv[dsIndex].Row["EMPCODE"].ToString().Trim();
            string sModeOfTransport = dv[dsIndex]["STRING1"].ToString().Trim();
            double nTransportAmount = dv[dsIndex]["CURRENCY3"].ToDouble();
            double nParking = dv[dsIndex]["CURRENCY4"].ToDouble();
            double nTollCharges = dv[dsIndex]["CURRENCY5"].ToDouble();
            string isCarHome = dv[dsIndex]["BOOLEAN1"].ToString().Trim();
            double nTransMileage = dv[dsIndex]["CURRENCY6"].ToDouble();
            double nTotalMileage = dv[dsIndex]["CURRENCY7"].ToDouble();
            double nHomeMileage = adapter.GetMileage(ref dbConn, sEmpNo);
            double mileageRate = 0.65;
            if (sModeOfTransport == "MOTOR")
            {
                mileageRate = 0.21;
            }

            double result = nTransportAmount;

            if (sModeOfTransport == "MOTOR" || sModeOfTransport == "CAR")
            {
                // The employee's home mileage is subtracted unless BOOLEAN1 is exactly the text
                // "False".
                if (isCarHome == "False")
                {
                    nHomeMileage = 0;
                }

                // Example for CAR: total 100, trip mileage 20 and home 30 leave 50; 50 x 0.65 =
                // 32.5, and adding parking 5 and toll 2.5 gives 40. A negative difference counts
                // as 0 for the amount.
                double nMileage = nTotalMileage - nTransMileage - nHomeMileage;
                if (nMileage < 0)
                {
                    nMileage = 0;
                }

                result = (nMileage * mileageRate) + nParking + nTollCharges;
                // CURRENCY2 gets the difference before the floor at zero, so it can be negative
                // even though the amount used 0.
                dv[dsIndex].Row["CURRENCY2"] = (nTotalMileage - nTransMileage - nHomeMileage);
            }

            dv[dsIndex].Row["HOME_MILEAGE"] = nHomeMileage;
            dv[dsIndex].Row["CURRENCY1"] = result;
            dv[dsIndex].Row["EMPLOYER_AMOUNT"] = result;

            if (result == .0)
            {
                ClmCardProcessor.ErrorMessage = "Claimable amount cannot be zero.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Medical claim. Converts CURRENCY3 by EXG_RATE, takes 85% when BOOLEAN1 is the text
        /// "False", and then caps that figure at 15 for the PRIVATE type. Example: 20 at rate 1
        /// becomes 17, and PRIVATE caps it to 15. The rate used is saved in CURRENCY9, which is the
        /// value the approver-edit branch compares against on a later pass.
        /// </summary>
        [CheckingKeys("VALROBEX_MEDICAL")]
        public bool ValrobexMedicalClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            double nBillAmount = dv[dsIndex]["CURRENCY3"].ToDouble();
            double nRate = dv[dsIndex].Row["CURRENCY9"].ToDouble();
            double nExchangeRate = dv[dsIndex].Row["EXG_RATE"].ToDouble();
            string sType = dv[dsIndex]["STRING4"].ToString();
            string sIsClaimPercentage = dv[dsIndex]["BOOLEAN1"].ToString().Trim();

            // On an approver edit with the rate unchanged since it was saved, the approver's
            // EMPLOYER_AMOUNT becomes the claim amount and nothing is recalculated.
            if (ClmCardProcessor.IsApproverEdit && nRate == nExchangeRate)
            {
                dv[dsIndex].Row["CURRENCY1"] = dv[dsIndex].Row["EMPLOYER_AMOUNT"];
                return true;
            }

            // Any other approval leaves the row exactly as it is.
            if (ClmCardProcessor.IsApprovingClaim)
            {
                return true;
            }

            double nConvAmt = nBillAmount * nExchangeRate;

            if (sIsClaimPercentage == "False")
            {
                nConvAmt *= 0.85;

                if (sType == "PRIVATE" && nConvAmt > 15)
                {
                    nConvAmt = 15;
                }
            }

            dv[dsIndex].Row["CURRENCY9"] = nExchangeRate;
            dv[dsIndex].Row["CURRENCY1"] = nConvAmt;
            dv[dsIndex].Row["EMPLOYER_AMOUNT"] = nConvAmt;

            if (nConvAmt == .0)
            {
                ClmCardProcessor.ErrorMessage = "Claimable amount cannot be zero.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hospital claim. Splits the total bill in CURRENCY6 into the CURRENCY2 care part and the
        /// remaining undertaker part, and applies 85% to both when BOOLEAN1 is the text "False".
        /// Example: bill 1000 with care 400 leaves 600; at 85%, CURRENCY3 = 340, CURRENCY4 = 600
        /// (unscaled), CURRENCY5 = 510 and CURRENCY1 = 850. A zero bill is refused before anything
        /// is computed.
        /// </summary>
        [CheckingKeys("VALROBEX_HOSPITAL")]
        public bool ValrobexHospitalClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            double nTotalBillAmt = dv[dsIndex]["CURRENCY6"].ToDouble();

            if (nTotalBillAmt == .0)
            {
                ClmCardProcessor.ErrorMessage = "Claimable amount cannot be zero.";
                return false;
            }

            double nUMCareAmt = dv[dsIndex]["CURRENCY2"].ToDouble();
            string sIsClaimPercentage = dv[dsIndex]["BOOLEAN1"].ToString().Trim();

            double nTotalUndertakerAmt = nTotalBillAmt - nUMCareAmt;
            double nSCalUndertakerAmt = nTotalUndertakerAmt;

            if (sIsClaimPercentage == "False")
            {
                nUMCareAmt *= 0.85;
                nSCalUndertakerAmt = nTotalUndertakerAmt * 0.85;
            }

            double nTotalClaimAmt = nUMCareAmt + nSCalUndertakerAmt;

            // Approver override value
            if (ClmCardProcessor.IsApproverEdit)
            {
                // Each figure that differs from the value already in the row takes that row value,
                // so on an approver edit the stored figures win over the recalculation.
                if (nUMCareAmt != dv[dsIndex].Row["CURRENCY3"].ToDouble())
                {
                    nUMCareAmt = dv[dsIndex].Row["CURRENCY3"].ToDouble();
                }

                if (nTotalUndertakerAmt != dv[dsIndex].Row["CURRENCY4"].ToDouble())
                {
                    nTotalUndertakerAmt = dv[dsIndex].Row["CURRENCY4"].ToDouble();
                }

                if (nSCalUndertakerAmt != dv[dsIndex].Row["CURRENCY5"].ToDouble())
                {
                    nSCalUndertakerAmt = dv[dsIndex].Row["CURRENCY5"].ToDouble();
                }

                if (nTotalClaimAmt != dv[dsIndex].Row["EMPLOYER_AMOUNT"].ToDouble())
                {
                    nTotalClaimAmt = dv[dsIndex].Row["EMPLOYER_AMOUNT"].ToDouble();
                }
            }

            if (ClmCardProcessor.IsApprovingClaim)
            {
                return true;
            }

            dv[dsIndex].Row["CURRENCY3"] = nUMCareAmt;
            dv[dsIndex].Row["CURRENCY4"] = nTotalUndertakerAmt;
            dv[dsIndex].Row["CURRENCY5"] = nSCalUndertakerAmt;
            // The column name is in lower case. DataRow lookup by name falls back to a
            // case-insensitive match, so this sets the CURRENCY1 column as long as no other column
            // differs from it only by case.
            dv[dsIndex].Row["currency1"] = nTotalClaimAmt;

            return true;
        }

        /// <summary>
        /// OT claim with clock times. Rounds the HHmm start and end to the nearest quarter hour,
        /// adds 24 hours to the end for each day between MEDICAL_DATE and DATE1, and takes the
        /// difference in decimal hours. It refuses non-positive same-day spans and spans
        /// overlapping another record, then turns the hours into a day count plus leftover hours
        /// and minutes by sub-code. CURRENCY1 gets either the day count or the hours, depending on
        /// OTTYPE.
        /// </summary>
        [CheckingKeys("VALROBEX_OT")]
        public bool ValrobexOTClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            #region Initialization
            ClmEmployeeAdapter adapter = new ClmEmployeeAdapter();
            string sEmpNo = dv[dsIndex].Row["EMPCODE"].ToString().Trim();
            DateTime dtFrom = dv[dsIndex]["Medical_Date"].ToDateTime();
            DateTime dtTo = dv[dsIndex]["Date1"].ToDateTime();
            string sTimeStart = dv[dsIndex]["String2"].ToString().Trim();
            string sTimeEnd = dv[dsIndex]["String3"].ToString().Trim();
            string sSubcode = dv[dsIndex]["String4"].ToString().Trim();
            string sLeaveSchme = dv[dsIndex]["String1"].ToString().Trim();
            
            // These parses happen while the times still contain their colon, and the parsed values
            // are used only for the overlap check.
            DateTime dtStartTime = Convert.ToDateTime(sTimeStart);
            DateTime dtEndTime = Convert.ToDateTime(sTimeEnd);            
            string sTransNo = dv[dsIndex]["REC_ID"].ToString().Trim();

            // From here on both times are four digits, "HHmm", the layout that the padding step
            // and RoundMinutesToQuarter read.
            sTimeStart = sTimeStart.Replace(":", "");
            sTimeEnd = sTimeEnd.Replace(":", "");
            #endregion

            TimeSpan difference = dtTo - dtFrom;

            double dDurationinHrs = 0;
            double dDurationinDecimalHrs = 0;

            // A DATE1 before MEDICAL_DATE gives a negative day count, skips this block and leaves
            // both durations at 0, which the zero check further down then refuses.
            if (difference.Days >= 0)
            {
                // Example: one day between the dates and an end of "0230" give hour 2 + 24 = 26,
                // so the end becomes "2630". Only the last two digits of the padded hour are kept.
                int iDaysinHrs = (difference.Days) * 24;

                string sPaddedHour = "00" + Convert.ToString(Convert.ToInt32(sTimeEnd.Substring(0, 2)) + iDaysinHrs);
                sTimeEnd = sPaddedHour.Substring(sPaddedHour.Length - 2, 2) + sTimeEnd.Substring(2, 2);

                // After rounding both values are "HH.hh" strings; for example "0807" becomes
                // "08.00" and "1738" becomes "17.75". Characters 3 and 4 are therefore a decimal
                // fraction of an hour, not minutes.
                sTimeStart = RoundMinutesToQuarter(sTimeStart);
                sTimeEnd = RoundMinutesToQuarter(sTimeEnd);


                #region Function to calculate difference between time value

                string sHourFrom = sTimeStart.Substring(0, 2);
                string sHourTo = sTimeEnd.Substring(0, 2);

                string sMinFrom = sTimeStart.Substring(3, 2);
                string sMinTo = sTimeEnd.Substring(3, 2);

                // With the example above the difference is 17.75 - 8.00 = 9.75 hours.
                dDurationinDecimalHrs = getTimeDifference(sHourFrom, sMinFrom, sHourTo, sMinTo);
                #endregion

                dDurationinHrs = dDurationinDecimalHrs;
            }

            // Only same-day spans are checked here, because a multi-day span has already had 24
            // hours per day added to its end.
            if (difference.Days == 0 && dDurationinDecimalHrs <= 0)
            {
                ClmCardProcessor.ErrorMessage = "Invalide date/time entered.";
                return false;
            }

            #region Overlap Checking
            // The overlap window uses the unrounded times on their own dates, formatted and parsed
            // back with the current culture's short date and time patterns.
            DateTime dtFromTime = Convert.ToDateTime(dtFrom.ToShortDateString() + " " + dtStartTime.ToShortTimeString());
            DateTime dtToTime = Convert.ToDateTime(dtTo.ToShortDateString() + " " + dtEndTime.ToShortTimeString());
            if (adapter.IsOverlap(ref dbConn, sEmpNo, dtFromTime, dtToTime, sTransNo))
            {
                ClmCardProcessor.ErrorMessage = "From_Time, To_Time cross over with other records.";
                return false;
            }
            #endregion

            // SC raises anything up to 4 hours to 4 for the leftover-hours figure, while
            // dDurationinDecimalHrs, which the day rules read, keeps the real value.
            if (sSubcode.Equals("SC") && dDurationinHrs <= 4)
            {
                dDurationinHrs = 4;
            }

            #region With Calculation to get converted value
            int iDaysFreq = 0;

            // RD: more than 8.5 hours is 2 days plus the hours over 8.5, more than 4.25 hours is 2
            // days, and anything less is 1 day with no hours. Example: 10 hours gives 2 days and
            // 1.5 hours.
            if (sSubcode == "RD")
            {
                if (dDurationinDecimalHrs > 8.5)
                {
                    iDaysFreq = 2;
                    dDurationinHrs = dDurationinDecimalHrs - 8.5;
                }
                else if (dDurationinDecimalHrs > 4.25)
                {
                    iDaysFreq = 2;
                    dDurationinHrs = 0;
                }
                else
                {
                    iDaysFreq = 1;
                    dDurationinHrs = 0;
                }
            }

            // PH gives 1 day, plus the hours over 8.5 for the non-shift, day and evening schemes,
            // or over 10 for the night scheme; any other scheme keeps the computed duration.
            if (sSubcode == "PH")
            {
                if (sLeaveSchme.Equals("NON_SHFT") || sLeaveSchme.Equals("DAY_SHFT") || sLeaveSchme.Equals("EVE_SHFT"))
                {
                    if (dDurationinDecimalHrs > 8.5)
                    {
                        iDaysFreq = 1;
                        dDurationinHrs = (dDurationinDecimalHrs - 8.5);
                    }
                    else
                    {
                        iDaysFreq = 1;
                        dDurationinHrs = 0;
                    }
                }
                else if (sLeaveSchme.Equals("NIT_SHFT"))
                {
                    if (dDurationinDecimalHrs > 10)
                    {
                        iDaysFreq = 1;
                        dDurationinHrs = (dDurationinDecimalHrs - 10);
                    }
                    else
                    {
                        iDaysFreq = 1;
                        dDurationinHrs = 0;
                    }
                }
            }

            // PH12 uses a single 12-hour threshold: 1 day plus any hours over 12.
            if (sSubcode == "PH12")
            {
                if (dDurationinDecimalHrs > 12)
                {
                    iDaysFreq = 1;
                    dDurationinHrs = (dDurationinDecimalHrs - 12);

                }
                else
                {
                    iDaysFreq = 1;
                    dDurationinHrs = 0;
                }
            }

            // RD12: over 12 hours is 2 days plus the excess, over 6 hours is 2 days, and anything
            // else is 1 day.
            if (sSubcode == "RD12")
            {
                if (dDurationinDecimalHrs > 12)
                {
                    iDaysFreq = 2;
                    dDurationinHrs = dDurationinDecimalHrs - 12;
                }
                else if (dDurationinDecimalHrs > 6 && dDurationinDecimalHrs <= 12)
                {
                    iDaysFreq = 2;
                    dDurationinHrs = 0;
                }
                else
                {
                    iDaysFreq = 1;
                    dDurationinHrs = 0;
                }
            }

            // Splits the leftover hours into whole hours and minutes. Example: 1.75 hours is 6300
            // seconds, and 6300 % 3600 = 2700, so hours = 1.75 - 0.75 = 1. Then 2700 / 36 = 75
            // hundredths of an hour, and 75 / 100 * 60 = 45 minutes.
            double seconds = dDurationinHrs * 60 * 60;
            double hours = 0;
            double mins = 0;
            double sec = 0;

            sec = seconds % (60 * 60);
            hours = (seconds / (60 * 60)) - (sec / (60 * 60));

            mins = Math.Round((sec / 36), 0);
            mins = (mins / 100.00) * 60;
            #endregion

            // String7: Days Freq
            // String8: Hour Freq
            // String10: Mins Freq
            dv[dsIndex].Row["String7"] = iDaysFreq;
            dv[dsIndex].Row["String8"] = Math.Round(hours, 0);
            dv[dsIndex].Row["String10"] = Math.Round(mins, 0);
            dv[dsIndex].Row["CURRENCY2"] = dDurationinHrs;   // Original Hour

            // Also reached by the negative-day case above, where the duration was never computed.
            if (dDurationinDecimalHrs == 0)
            {
                ClmCardProcessor.ErrorMessage = "Day/Hour/Minute can not be zero.";
                return false;
            }

            // OTTYPE is looked up only for the OT sub-code or when leftover hours remain.
            // Otherwise it is 0, which below makes the claim amount the day count.
            if (sSubcode == "OT" || dDurationinHrs > 0)
            {
                dv[dsIndex].Row["OTTYPE"] = adapter.GetOtType(ref dbConn, "OTTYPE");
            }
            else
            {
                dv[dsIndex].Row["OTTYPE"] = 0;
            }

            // Rest-day sub-codes take their day allowance from TRANS_CODE2 and holiday sub-codes
            // from TRANS_CODE1. Other sub-codes leave DAYALLOW as it was.
            if (sSubcode == "RD" || sSubcode == "RD12")
            {
                dv[dsIndex].Row["DAYALLOW"] = adapter.GetOtType(ref dbConn, "TRANS_CODE2");
            }
            else if (sSubcode == "PH" || sSubcode == "PH12")
            {
                dv[dsIndex].Row["DAYALLOW"] = adapter.GetOtType(ref dbConn, "TRANS_CODE1");
            }

            dv[dsIndex].Row["DAYFREQ"] = iDaysFreq;
            // Whole hours plus minutes as a fraction of an hour, so 1 hour 45 minutes is stored as
            // 1.75.
            dv[dsIndex].Row["HRFREQ"] = hours + mins / 60;

            // An empty or "0" OTTYPE makes the claim daily, paid on DAYFREQ; any other value makes
            // it hourly, paid on HRFREQ.
            if (string.IsNullOrEmpty(dv[dsIndex].Row["OTTYPE"].ToString()) || dv[dsIndex].Row["OTTYPE"].ToString() == "0")  //daily
            {
                dv[dsIndex].Row["CURRENCY1"] = dv[dsIndex].Row["DAYFREQ"];
            }
            else    //hourly
            {
                dv[dsIndex].Row["CURRENCY1"] = dv[dsIndex].Row["HRFREQ"];
            }

            return true;
        }

        /// <summary>
        /// Joins each hour and its two-digit fraction into the decimal number HH.ff and subtracts
        /// them. This matches the "HH.hh" strings from RoundMinutesToQuarter, where the digits
        /// after the point are already hundredths of an hour.
        /// </summary>
        private double getTimeDifference(string frHour, string frMin, string toHour, string toMin)
        {
            return Convert.ToDouble(toHour + "." + toMin) - Convert.ToDouble(frHour + "." + frMin);
        }

        /// <summary>
        /// Rounds the minutes of an "HHmm" string to a quarter hour and returns the hours with a
        /// decimal fraction, formatted "00.00". Minutes 0-7 round to 0, 8-22 to 15, 23-37 to 30,
        /// 38-52 to 45, and 53 or more to the next hour. Example: "1738" becomes 17 + 45/60 =
        /// "17.75", and "0955" becomes "10.00".
        /// </summary>
        private string RoundMinutesToQuarter(string strTimeValue)
        {
            double curMinVal;
            double curHourVal;
            double minToHourCov = 0.00;

            curMinVal = double.Parse(strTimeValue.Substring(2, 2));
            curHourVal = double.Parse(strTimeValue.Substring(0, 2));

            if (curMinVal >= 53)
            {
                curHourVal = curHourVal + 1;               
                curMinVal = 0.00;
            }
            else if (curMinVal > 37.00 && curMinVal <= 52)
            {
                curMinVal = 45.00;
            }
            else if (curMinVal > 22.00 && curMinVal <= 37)
            {                
                curMinVal = 30.00;
            }
            else if (curMinVal > 7.00 && curMinVal <= 22)
            {
                curMinVal = 15.00;                
            }
            else
            {
                curMinVal = 0.00;
            }

            if (curMinVal > 0)
            {
                minToHourCov = curMinVal / 60;
            }
            
            curHourVal = curHourVal + minToHourCov;

            return curHourVal.ToString("00.00");
        }

        /// <summary>
        /// Night OT. Picks a day code from MEDICAL_DATE: 1 for Monday through 7 for Sunday, or 9
        /// when GetPublicHoliday returns a record. It reads the hours to subtract from the
        /// DTCLMTMPPM parameter table, CURFLD2 for Saturday, Sunday and holidays and CURFLD1
        /// otherwise, then computes hours from the STRING7 and STRING8 times. The result goes to
        /// C4, CURRENCY1 and HRFREQ, with OTTYPE fixed at 2.
        /// </summary>
        [CheckingKeys("OBSAREL_OT")]
        public bool ObsarelOtClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            int iDayWeek = 0;
            int iClaimType = 0;

            DateTime dtMedical = dv[dsIndex].Row["MEDICAL_DATE"].ToDateTime();

            PublicAdapter pubData = new PublicAdapter();
            PublicAdapter.Parameter pubParam = new PublicAdapter.Parameter();
            pubParam.Query.Date = dtMedical;

            if (pubData.GetPublicHoliday(ref dbConn, pubParam) != null)
            {
                iDayWeek = 9;
            }
            else
            {
                switch (dtMedical.DayOfWeek)
                {
                    case DayOfWeek.Sunday:

                        iDayWeek = 7;

                        break;
                    case DayOfWeek.Monday:

                        iDayWeek = 1;

                        break;
                    case DayOfWeek.Tuesday:

                        iDayWeek = 2;

                        break;

                    case DayOfWeek.Wednesday:

                        iDayWeek = 3;

                        break;
                    case DayOfWeek.Thursday:

                        iDayWeek = 4;

                        break;
                    case DayOfWeek.Friday:

                        iDayWeek = 5;

                        break;
                    case DayOfWeek.Saturday:

                        iDayWeek = 6;

                        break;
                }
            }

            ClmtmppmAdapter adapter = new ClmtmppmAdapter();
            // The table is then read from dbConn's dataset under the same name. When nothing is
            // loaded, iClaimType stays 0 and no hours are subtracted.
            if (adapter.Get(ref dbConn, "DTCLMTMPPM"))
            {
                DataTable dt = dbConn.dbDataSet.Tables["DTCLMTMPPM"];

                if (dt != null && dt.Rows.Count > 0)
                {
                    if (iDayWeek == 6 || iDayWeek == 7 || iDayWeek == 8 || iDayWeek == 9)
                    {
                        iClaimType = dt.Rows[0]["CURFLD2"].ToInt();
                    }
                    else
                    {
                        iClaimType = dt.Rows[0]["CURFLD1"].ToInt();
                    }
                }
            }

            // STRING7 and STRING8 must hold "HH:mm", because int.Parse throws on anything else.
            string[] strTimeFrom = dv[dsIndex].Row["STRING7"].ToString().Trim().Split(':');
            TimeSpan tsTimeFrom = new TimeSpan(int.Parse(strTimeFrom[0]), int.Parse(strTimeFrom[1]), 00);
            tsTimeFrom = tsTimeFrom.RoundUpMinute(15);

            string[] strTimeTo = dv[dsIndex].Row["STRING8"].ToString().Trim().Split(':');
            TimeSpan tsTimeTo = new TimeSpan(int.Parse(strTimeTo[0]), int.Parse(strTimeTo[1]), 00);

            TimeSpan tsFrom = tsTimeFrom;
            TimeSpan tsNightHour = new TimeSpan(iClaimType, 00, 0);

            // When the start time is earlier than the end time, 24 hours are added to it. The
            // result is then that start minus the end minus the parameter hours.
            if (tsTimeFrom < tsTimeTo)
            {
                tsFrom = tsTimeFrom.Add(new TimeSpan(24, 0, 0));
            }

            TimeSpan ts = tsFrom.Subtract(tsTimeTo).Subtract(tsNightHour);

            // STRING7 is overwritten with the start time after RoundUpMinute(15), without the 24
            // hours, in TimeSpan's default text form.
            dv[dsIndex].Row["STRING7"] = tsTimeFrom.ToString();

            dv[dsIndex].Row["C4"] = ts.TotalHours;
            dv[dsIndex].Row["CURRENCY1"] = ts.TotalHours;
            dv[dsIndex].Row["OTTYPE"] = 2.00;
            dv[dsIndex].Row["HRFREQ"] = ts.TotalHours;

            return true;
        }

        /// <summary>
        /// Computes the hours between the STRING2 and STRING3 times on MEDICAL_DATE, treating an
        /// end earlier than the start as falling on the next day; for example 22:00 to 02:00 gives
        /// 4 hours. Equal times give 0, which is stored without any check.
        /// </summary>
        [CheckingKeys("ALLATIX_OT")]
        public bool AllatixOtClaim(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            string timeFrom = dv[dsIndex]["STRING2"].ToString().Trim();
            string timeTo = dv[dsIndex]["STRING3"].ToString().Trim();
            
            DateTime dtFrom = Convert.ToDateTime(dv[dsIndex]["MEDICAL_DATE"].ToDateTime().ToString("yyyy-MM-dd ") + timeFrom + ":00");
            DateTime dtTo = Convert.ToDateTime(dv[dsIndex]["MEDICAL_DATE"].ToDateTime().ToString("yyyy-MM-dd ") + timeTo + ":00");

            if (dtFrom > dtTo)
            {
                dtTo = dtTo.AddDays(1);
            }

            double dCal = (dtTo - dtFrom).TotalHours;

            dv[dsIndex].Row["CURRENCY1"] = dCal;

            return true;
        }

        /// <summary>
        /// BELTAZO_TRANS, Cost element selection
        /// </summary>
        [CheckingKeys("BELTAZO_TRANS")]
        public bool BeltazoCostElement(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            // Both parameters are required. BeltazoCostElementField names the row column to fill,
            // and BeltazoMappingFields lists "transport:cost" entries separated by ';'.
            if (String.IsNullOrEmpty(EClaimSession.BeltazoCostElementField))
            {
                this.ClmCardProcessor.ErrorMessage = "Cost Element is not defined in parameter.";
                return false;
            }

            if (String.IsNullOrEmpty(EClaimSession.BeltazoMappingFields))
            {
                this.ClmCardProcessor.ErrorMessage = "Mappings is not defined in parameter.";
                return false;
            }

            var sTransport = dv[dsIndex]["SUBCODE"].ToString().Trim();

            if (String.IsNullOrEmpty(sTransport))
            {
                this.ClmCardProcessor.ErrorMessage = "Mode of Transport is not selected.";
                return false;
            }
            
            string[] sMappings = EClaimSession.BeltazoMappingFields.Split(';');
            string sCostCenter = "";

            // An entry is chosen when it contains the SUBCODE text anywhere, not only before the
            // colon, and when several entries match the last one wins. The value taken is
            // everything after the first colon.
            foreach (string sMapping in sMappings.Where(sMapping=>sMapping.Contains(sTransport)))
            {
                sCostCenter = sMapping.Substring(sMapping.IndexOf(':') + 1);
            }

            // With no matching entry the column is set to an empty string.
            dv[dsIndex][EClaimSession.BeltazoCostElementField] = (String.IsNullOrEmpty(sCostCenter) ? "" : sCostCenter);

            return true;
        }

        /// <summary>
        /// Always passes without reading the row.
        /// </summary>
        [CheckingKeys("S-DEMO_TRAVEL_REQ")]
        public bool ValidateTravelRequest(ref DbConnect dbConn, DataView dv, int dsIndex)
        {
            return true;
        }

        #endregion

        #region Declerations

        /// <summary>
        /// Set the eclaim parameters of each claim
        /// </summary>
        /// <param name="sTimeFrom">Time from value</param>
        /// <param name="sTimeRange">Time Range Value</param>
        /// <param name="sParamValue">Parameter Value</param>
        public void SetOtParam(ref string sTimeFrom, ref string sTimeRange, string sParamValue)
        {
            // Leaves both defaults in place when the parameter is blank. Otherwise the part before
            // ';' is the start time and the part after it is the length in minutes. A null
            // parameter makes Trim throw, and a value without ';' throws IndexOutOfRangeException;
            // inside OtClaimCal, the catch reports either as invalid time input.
            if (!string.IsNullOrEmpty(sParamValue.Trim()))
            {
                sTimeFrom = sParamValue.Split(';')[0].Trim();
                sTimeRange = sParamValue.Split(';')[1].Trim();
            }
        }

        /// <summary>
        /// Calculate the OT Deduction
        /// </summary>
        /// <param name="sTime">Current Time</param>
        /// <param name="dtFrom">DateTime From</param>
        /// <param name="dtTo">DateTime To</param>
        /// <param name="dHourDeduct">Hour Deduct</param>
        public void CalOt(string[] sTime, DateTime dtFrom, DateTime dtTo, ref double dHourDeduct)
        {
            // Adds a break's minutes, as hours, to dHourDeduct only when the span from dtFrom to
            // dtTo contains the whole break window. Example: 12:30 to 17:00 overlaps the
            // 12:00-13:00 lunch but does not contain it, so nothing is deducted. The value is
            // added to rather than reset, so the caller starts it at 0.
            if (sTime.Length != 0)
            {
                // The breaks are placed on today's date in the same "dd/MM/yyyy" form that
                // OtClaimCal uses for the claim times, so all comparisons stay on one day.
                string sPateNow = DateTime.Now.ToString("dd/MM/yyyy");

                for (int i = 0; i < sTime.Length; i++)
                {
                    DateTime dtTimeFrom = ConvertUtil.ConvertObjToDateTime(sPateNow + " " + sTime[i].Split(';')[0]);
                    DateTime dtTimeTo = ConvertUtil.ConvertObjToDateTime(sPateNow + " " + sTime[i].Split(';')[0]).AddMinutes(sTime[i].Split(';')[1].ToInt());

                    if (dtFrom <= dtTimeFrom && dtTo >= dtTimeTo)
                    {
                        dHourDeduct = dHourDeduct + (sTime[i].Split(';')[1].ToDouble() / 60);
                    }
                }
            }
        }

        /// <summary>
        /// Checks one row against its sub-claim limit for the employee's job level. It counts
        /// amounts already consumed, for the "D" method only, plus the EMPLOYER_AMOUNT of earlier
        /// batch rows with a lower REC_ID, the same SUBCODE and the same MEDICAL_DATE. Under the
        /// limit, the row's original amount is copied to CLAIM_AMOUNT and EMPLOYER_AMOUNT is cut to
        /// what remains; at or over it, the row is zeroed on resubmit or refused otherwise. A null
        /// row passes.
        /// </summary>
        public bool ProcessOverseas(ref DbConnect dbConn, DataRow dr, DataView dv)
        {
            ClaimCalculation clmCal = new ClaimCalculation() { ClmCardProcessor = ClmCardProcessor };

            if (dr != null)
            {
                string sCountryCode = string.Empty;
                string sSubCode = string.Empty;
                string sClaimCode = dr["MEDICAL_CODE"].ToString().Trim();
                string sEmpNo = dr["EMPCODE"].ToString().Trim();
                string sTransNo = dr["TRANS_NO"].ToString().Trim();
                string sRecId = dr["REC_ID"].ToString().Trim();
                DateTime dtMedical = dr["MEDICAL_DATE"].ToDateTime();

                // COUNTRY_CODE and SUBCODE are optional columns; when either is missing it counts
                // as an empty string in the lookups below.
                if (dv.Table.Columns.Contains("COUNTRY_CODE"))
                {
                    sCountryCode = dr["COUNTRY_CODE"].ToString().Trim();
                }

                if (dv.Table.Columns.Contains("SUBCODE"))
                {
                    sSubCode = dr["SUBCODE"].ToString().Trim();
                }

                var tplCode = new ClmMiscHelperAdapter().GetReferenceMapCode(ref dbConn, sSubCode);

                TemplateHelper tplHelper = new TemplateHelper();
                var tplFileName = tplHelper.GetTemplateFileName(ref dbConn, tplCode);

                // A sub-code whose template key is CYVEMEX_ENTER passes here without any limit
                // check.
                if (tplHelper.GetUniqueKey(tplFileName).EqualsIgnoreCase("CYVEMEX_ENTER"))
                {
                    return true;
                }

                // Get limit
                double nLimit = clmCal.GetAmountBasedOnJobLevel(ref dbConn, sEmpNo, sClaimCode, sSubCode, sCountryCode);
                double nAmountClaimed = 0;
                double nAmountClaimedTemp = 0;

                if (clmCal.GetMethodBasedOnJobLevel(ref dbConn, sSubCode).Trim().ToUpper().Equals("D"))
                {
                    ClaimRecordItem oClm = new ClaimRecordItem()
                    {
                        sMethod = ""
                        ,
                        sClaimCode = sClaimCode
                        ,
                        sSubCode = sSubCode
                        ,
                        sEmpNo = sEmpNo
                        ,
                        sTransNo = sTransNo
                        ,
                        sRecId = sRecId
                        ,
                        sSubClaimMethod = "D"
                        ,
                        dtMed = dtMedical
                        ,
                        iNumBlockYear = 0
                        ,
                        iMonth = 0
                        ,
                        iYear = 0
                    };

                    nAmountClaimed = clmCal.GetAmountConsumed(ref dbConn, oClm);
                }

                // A limit of zero or less counts as no allowance configured and refuses the row.
                if (nLimit > .0)
                {
                    DataTable dtTemp = dv.ToTable();
                    // Earlier rows are taken from a copy of the view by REC_ID lower than this
                    // row's, so the batch is counted in REC_ID order whatever the view's sort.
                    string sFilter = "REC_ID < " + dr["REC_ID"].ToString().Trim() + " AND SUBCODE ='" + sSubCode.Replace("'", "''") + "'";
                    sFilter += " AND MEDICAL_DATE = '" + dr["MEDICAL_DATE"].ToString().Trim() + "'";

                    DataRow[] drPreviousList = dtTemp.Select(sFilter);

                    if (drPreviousList.Length > 0)
                    {
                        nAmountClaimedTemp = drPreviousList.Sum(drPrev => drPrev["EMPLOYER_AMOUNT"].ToString().ToDouble());
                    }

                    // Add amount claimed from temp records
                    nAmountClaimed += nAmountClaimedTemp;

                    if (nAmountClaimed >= nLimit)
                    {
                        if (ClmCardProcessor.IsReSubmitEvent)
                        {
                            dr["EMPLOYER_AMOUNT"] = 0;
                        }
                        else
                        {
                            ClmCardProcessor.ErrorMessage = "Sub Claim Limit Exceeded.";
                            return false;
                        }
                    }
                    else
                    {
                        dr["CLAIM_AMOUNT"] = dr["EMPLOYER_AMOUNT"];

                        // Example: limit 200, 50 consumed, 100 on earlier rows and 80 on this row.
                        // Since 150 + 80 = 230 exceeds 200, EMPLOYER_AMOUNT becomes 50 while
                        // CLAIM_AMOUNT keeps 80.
                        if ((dr["EMPLOYER_AMOUNT"].ToDouble() + nAmountClaimed) > nLimit)
                        {
                            dr["EMPLOYER_AMOUNT"] = (nLimit - nAmountClaimed);
                        }
                    }
                }
                else
                {
                    ClmCardProcessor.ErrorMessage = "No Limit Found. Please check your allowance setting.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the sub-claim table through SubClaimAdapter on every call; the block-year check
        /// uses it.
        /// </summary>
        private DataTable GetSubClaimTable(ref DbConnect dbConn)
        {
            return new SubClaimAdapter().GetSubClaim(ref dbConn);
        }

        #endregion

    }
}

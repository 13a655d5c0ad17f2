/*
 * Prepares travel claim rows before they are saved and hands claim-card workflow calls to a shared
 * data provider. PreSave works on one row of the view: it stamps identity and audit fields, fills
 * default dates, checks travel dates against each other and against existing requests, and derives
 * amounts from sub-claim formulas, currency columns or per-diem rate tables. Per-diem
 * recalculation runs over every row in the view, not just the row at the given index.
 * Template-specific checks are then found by reflection on CheckingData. Every workflow override
 * first sets ClmDataProvider.ClmCardProcessor to this instance, so the provider works with this
 * processor's settings.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// The attribute key registers this processor under the "default_travel" name; the class
    /// inherits the rest of its claim-card behaviour.
    /// </summary>
    [AttributeEx("default_travel")]
    public class StandardTravelProcess : ClaimCardProcess
    {
        /// <summary>
        /// Returns false with ErrorMessage set when a check fails. Otherwise it returns true after
        /// writing derived values into the row at index. Several steps also read the first table
        /// row or every view row.
        /// </summary>
        public override bool PreSave(ref DbConnect dbConn, DataView dv, int index,
            ClaimCardItem claimCard)
        {
            dv[index]["TRANS_NO"] = claimCard.Trans_No;
            dv[index]["MEDICAL_CODE"] = claimCard.Claim_Code;
            dv[index]["AMENDED_BY"] = claimCard.Amended_By;
            // EMPCODE is settled both ways: an empty row takes the card's employee, while a filled
            // row overwrites claimCard.Emp_No. The overlap check further down therefore uses the
            // row's employee.
            if (string.IsNullOrEmpty(dv[index]["EMPCODE"].ToString()))
            {
                dv[index]["EMPCODE"] = claimCard.Emp_No;
            }
            else
            {
                claimCard.Emp_No = dv[index]["EMPCODE"].ToString().Trim();
            }
            if (string.IsNullOrEmpty(dv[index]["REC_ID"].ToString()))
            {
                dv[index]["REC_ID"] = claimCard.Rec_ID;
            }
            if (string.IsNullOrEmpty(dv[index]["ENTERED_BY"].ToString()))
            {
                dv[index]["ENTERED_BY"] = EmpNo;
            }
            // A missing or minimum apply date is replaced by a "dd/MM/yyyy" string. With more than
            // one row in the view, the date comes from the first row of the underlying table, so
            // all rows share one apply date. Today is used when that row has no date either.
            if (string.IsNullOrEmpty(dv[index]["APPLY_DATE"].ToString())
                || dv[index]["APPLY_DATE"].ToDateTime() == DateTime.MinValue)
            {
                if (dv.Count > 1)
                {
                    if (dv.Table.Rows[0]["APPLY_DATE"].ToDateTime() == DateTime.MinValue)
                    {
                        dv[index]["APPLY_DATE"] = DateTime.Now.ToString("dd/MM/yyyy");
                    }
                    else
                    {
                        dv[index]["APPLY_DATE"] =
                            dv.Table.Rows[0]["APPLY_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                    }
                }
                else
                {
                    dv[index]["APPLY_DATE"] = DateTime.Now.ToString("dd/MM/yyyy");
                }
            }

            // Rows with START_DATE and END_DATE columns get a range check. Rows without them only
            // get CYEAR filled from the year of MEDICAL_DATE; for example, a 2023 medical date
            // gives CYEAR 2023.
            if (dv.Table.Columns.Contains("START_DATE") && dv.Table.Columns.Contains("END_DATE"))
            {

                if (!string.IsNullOrEmpty(dv[index].Row["START_DATE"].ToString().Trim()) && 
                    !string.IsNullOrEmpty(dv[index].Row["END_DATE"].ToString().Trim()))
                {
                    var dtStartDate = dv[index].Row["START_DATE"].ToDateTime();
                    var dtEndDate = dv[index].Row["END_DATE"].ToDateTime();
                    var sRecID = dv[index].Row["REC_ID"].ToString();
                    // Only the date parts are compared, so a trip that starts and ends on the same
                    // day is accepted.
                    if (dtStartDate.Date > dtEndDate.Date)
                    {
                        ErrorMessage = "End date MUST later than Start date.";
                        return false;
                    }
                    // The adapter is given the dates, the employee and this row's REC_ID, and the
                    // save stops if it reports an overlap.
                    if (new ClmTravelRequestAdapter().IsOverlapped(ref dbConn, dtStartDate, dtEndDate, claimCard.Emp_No, sRecID))
                    {
                        ErrorMessage = "Travel Date is overlapped. Please select another date.";
                        return false;
                    }
                }
            }
            else if (string.IsNullOrEmpty(dv[index]["CYEAR"].ToString()))
            {
                dv[index]["CYEAR"] = dv[index]["MEDICAL_DATE"].ToDateTime().Year;
            }

            if (Helper.GetColumnNameExisted("SUBCODE", dv))
            {
                var sSubCode = dv[index]["SUBCODE"].ToString().Trim();
                if (!string.IsNullOrEmpty(sSubCode))
                {
                    // All sub-claims are loaded and then filtered in memory to the travel-expense
                    // mapping for this sub code. Single quotes in the code are doubled so the
                    // filter expression stays valid.
                    DataView dvSubClaim =
                        new DataView(new SubClaimAdapter().GetSubClaim(ref dbConn, null, null));
                    dvSubClaim.RowFilter = "MAPCLAIM ='" + TravelExpensesCode + "' and CODE = '" +
                                           sSubCode.Replace("'", "''") + "'";
                    DataView dv1 = dvSubClaim;
                    if (dv1.Count > 0)
                    {
                        // A non-empty MAPFIELD on the matched sub-claim becomes the row's
                        // allowance/deduction code.
                        var sAllowance = dv1[0].Row["MAPFIELD"].ToString().Trim();
                        if (!string.IsNullOrEmpty(sAllowance))
                        {
                            dv[index]["ALLW_DED_CODE"] = sAllowance;
                        }
                        var strFormula = dv1[0]["FORMULA"].ToString().Trim();
                        double dAmount = 0;
                        // With a formula, the amount is read back from EMPLOYER_AMOUNT after
                        // EvalFormula has run against the row.
                        if (!string.IsNullOrEmpty(strFormula))
                        {
                            //compute formula
                            new Validation { ClaimCardProcessor = this }.EvalFormula(ref dbConn, dv[index].Row, strFormula);
                            dAmount = dv[index].Row["EMPLOYER_AMOUNT"].ConvertObjToDouble();
                        }
                        else
                        {
                            // Without a formula, the group fields for the claim and sub code are
                            // summed if any exist. If none exist, CURRENCY1 is kept as the amount.
                            var dtGroup = new GroupFieldAdapter().GetGroupField(ref dbConn, claimCard.Claim_Code, sSubCode);
                            if (dtGroup != null && dtGroup.Rows.Count > 0)
                            {
                                for (var i = 0; i < dtGroup.Rows.Count; i++)
                                {
                                    var columnName = dtGroup.Rows[i]["COLUMN_NAME"].ToString().Trim().ToUpper();
                                    // Only columns whose name contains CURRENCY are added, and
                                    // CURRENCY_CODE is skipped. For example, CURRENCY1 = 40 and
                                    // CURRENCY2 = 10 give 50. The column is looked up by its name
                                    // as stored, not by the upper-cased copy.
                                    if (columnName.Contains("CURRENCY") && !columnName.Equals("CURRENCY_CODE"))
                                    {
                                        var columnName1 = dtGroup.Rows[i]["COLUMN_NAME"].ToString().Trim();
                                        dAmount += dv[index].Row[columnName1].ConvertObjToDouble();
                                    }
                                }
                            }
                            else
                            {
                                dAmount = dv[index].Row["CURRENCY1"].ToDouble();
                            }
                        }
                        // The three amount columns are set equal, so claim and employer amounts
                        // always match the computed value.
                        dv[index].Row["CURRENCY1"] = dAmount;
                        dv[index].Row["CLAIM_AMOUNT"] = dv[index].Row["CURRENCY1"];
                        dv[index].Row["EMPLOYER_AMOUNT"] = dv[index].Row["CURRENCY1"];
                    }
                }
            }

            if (EClaimSession.EnablePerDiem)
            {
                // The setting must split into exactly three parts: the per-diem claim or sub code,
                // then the column holding the departure time, then the column holding the return
                // time. Any other count skips per-diem entirely.
                var arrPerDiemCode = EClaimSession.PerDiemCode.Split(',');
                var arrPerDiemCodeLength = arrPerDiemCode.Length;
                if (arrPerDiemCodeLength.Equals(3) && dv.Count > 0)
                {
                    for (var i = 0; i < dv.Count; i++)
                    {
                        // Each row in the view is checked, not only the row at index. A row
                        // qualifies when its MEDICAL_CODE or its SUBCODE equals the per-diem code.
                        if (arrPerDiemCode[0].Equals(dv[i].Row["MEDICAL_CODE"].ToString().Trim()) ||
                            (dv.Table.Columns.Contains("SUBCODE") && arrPerDiemCode[0].Equals(dv[i].Row["SUBCODE"].ToString().Trim())))
                        {
                            var dtDepartDate = dv[i].Row["MEDICAL_DATE"].ToDateTime();
                            var dtReturnDate = dv[i].Row["TO_DATE"].ToDateTime();
                            var dtDepartTime = dv[i].Row[arrPerDiemCode[1]].ToDateTime();
                            var dtReturnTime = dv[i].Row[arrPerDiemCode[2]].ToDateTime();
                            // MEDICAL_DATE is the departure date and TO_DATE the return date.
                            // Times are compared only when both fall on the same day.
                            if (dtDepartDate > dtReturnDate)
                            {
                                ErrorMessage = "Return Date MUST greater than Departure Date.";
                                return false;
                            }
                            if (dtDepartDate.Date.Equals(dtReturnDate.Date) && dtDepartTime > dtReturnTime)
                            {
                                ErrorMessage = "Return Time MUST greater than Departure Time.";
                                return false;
                            }
                            var sCountryCode = dv[i]["COUNTRY_CODE"].ToString();
                            // A row without a country code keeps its existing amounts.
                            if (!string.IsNullOrEmpty(sCountryCode))
                            {
                                var adapter = new ClmPerDiemAdapter();
                                var param = new ClmPerDiemAdapter.Parameter
                                {
                                    Query = { CountryCode = sCountryCode }
                                };
                                var perDiemList = adapter.GetPerDiem(ref dbConn, param).ToList();
                                var dAmount = 0.0;
                                // Each calendar day of the trip is walked and one rate is added
                                // per day. For example, a Monday-to-Wednesday trip adds Monday's
                                // departure-band rate, Tuesday's full-day rate and Wednesday's
                                // return-band rate. On a same-day trip only the departure branch
                                // runs.
                                for (var dt = dtDepartDate.Date; dt <= dtReturnDate.Date; dt = dt.AddDays(1))
                                {
                                    // A public holiday takes precedence over the weekend. Saturday
                                    // and Sunday count as weekend, and Friday does too when
                                    // EnableWeekendFriday is set.
                                    var sDay = new PublicAdapter().GetPublicHoliday(ref dbConn, new PublicAdapter.Parameter { Query = { Date = dt } }) != null
                                        ? "PUBLICHOLIDAY"
                                        : (dt.DayOfWeek.Equals(DayOfWeek.Saturday) ||
                                           dt.DayOfWeek.Equals(DayOfWeek.Sunday) ||
                                           (EClaimSession.EnableWeekendFriday && dt.DayOfWeek.Equals(DayOfWeek.Friday)))
                                            ? "WEEKEND"
                                            : "WEEKDAY";

                                    if (dt.Equals(dtDepartDate.Date))
                                    {
                                        // The departure day uses the first rate whose day type
                                        // matches, whose departure-time band contains the
                                        // departure time and whose validity period covers the
                                        // date. If no rate matches, FirstOrDefault adds 0.
                                        dAmount += perDiemList
                                            .Where(
                                                item =>
                                                    item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(
                                                        x => x.Value == sDay).Value)
                                                    && (dtDepartTime >= item.dtDepartTimeFrom &&
                                                        dtDepartTime <= item.dtDepartTimeTo)
                                                    && (dt >= item.dtStartDate && dt <= item.dtEndDate))
                                            .Select(item => item.dAmount).FirstOrDefault();
                                    }
                                    else if (dt.Equals(dtReturnDate.Date))
                                    {
                                        // The return day is matched the same way, but against the
                                        // return-time band.
                                        dAmount += perDiemList
                                            .Where(
                                                item =>
                                                    item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(
                                                        x => x.Value == sDay).Value)
                                                    && (dtReturnTime >= item.dtReturnTimeFrom &&
                                                        dtReturnTime <= item.dtReturnTimeTo)
                                                    && (dt >= item.dtStartDate && dt <= item.dtEndDate))
                                            .Select(item => item.dAmount).FirstOrDefault();
                                    }
                                    else
                                    {
                                        // Days in between only match rates that have no time bands
                                        // at all.
                                        dAmount += perDiemList
                                            .Where(
                                                item =>
                                                    item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(
                                                        x => x.Value == sDay).Value)
                                                    && (item.dtDepartTimeFrom == null && item.dtDepartTimeTo == null &&
                                                        item.dtReturnTimeFrom == null && item.dtReturnTimeTo == null)
                                                    && (dt >= item.dtStartDate && dt <= item.dtEndDate))
                                            .Select(item => item.dAmount).FirstOrDefault();
                                    }
                                }
                                // The per-diem total replaces any amount computed earlier for this
                                // row.
                                dv[i].Row["CURRENCY1"] = dAmount;
                                dv[i].Row["CLAIM_AMOUNT"] = dAmount;
                                dv[i].Row["EMPLOYER_AMOUNT"] = dAmount;
                            }
                        }
                    }
                }
            }

            // Template checks run only when the claim code's template file exists on disk.
            if (new FileInfo(claimCard.ClaimCodeInfo.Template_FilePath).Exists)
            {
                // Each public instance method of CheckingData is tried. Only those whose
                // CheckingKeys name matches the template's unique key, ignoring case, are invoked,
                // with the connection, the view and the index as arguments.
                var mtds = typeof(CheckingData).GetMethods(BindingFlags.Public | BindingFlags.Instance);
                object[] param = { dbConn, dv, index };
                foreach (var mtd in mtds)
                {
                    try
                    {
                        var keys = Attribute.GetCustomAttribute(mtd, typeof(CheckingKeys), false) as CheckingKeys;
                        var data = new CheckingData { ClmCardProcessor = this };
                        if (keys != null && keys.name.EqualsIgnoreCase(claimCard.ClaimCodeInfo.Template_UniqueKey) &&
                            (!(bool)mtd.Invoke(data, param)))
                        {
                            // A failing check copies its message back through the processor
                            // reference it was given.
                            ErrorMessage = data.ClmCardProcessor.ErrorMessage;
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception records the inner exception's message, and the loop moves
                        // on to the next method. The method can still return true afterwards.
                        ErrorMessage = ex.InnerException.Message;
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Rejects the batch for the transaction and passes IsTravelRequest so the provider can
        /// treat travel requests on their own.
        /// </summary>
        public override bool Reject(ref DbConnect dbConn, string sTransNo, string sSupervisorCode, string sReason)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.RejectClaimCardBatch(ref dbConn, sTransNo, sSupervisorCode, sReason, IsTravelRequest);
        }

        /// <summary>
        /// Submits every card in the given transaction as one batch.
        /// </summary>
        public override bool Submit(ref DbConnect dbConn, string sTransNo)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.SubmitClaimCardBatch(ref dbConn, sTransNo);
        }

        /// <summary>
        /// Submits the listed records; sTransNo is passed by reference so the provider can return
        /// the transaction number it used.
        /// </summary>
        public override bool Submit(ref DbConnect dbConn, string[] sRecId, ref string sTransNo)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.SubmitClaimCard(ref dbConn, sRecId, ref sTransNo);
        }

        /// <summary>
        /// Only binds the processor and reports success; no approval work is done here.
        /// </summary>
        public override bool ProcessAndApprove(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return true;
        }

        /// <summary>
        /// Approves the listed records within the transaction on behalf of the supervisor code.
        /// </summary>
        public override bool ProcessAndApproveClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.ProcessAndApproveClaimCard(ref dbConn, sTransNo, sRecId, sSupCode);
        }

        /// <summary>
        /// Rejects only the listed records, passing the supervisor code and the reason to the
        /// provider.
        /// </summary>
        public override bool RejectClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode, string sReason)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.RejectClaimCard(ref dbConn, sTransNo, sRecId, sSupCode, sReason);
        }
    }
}

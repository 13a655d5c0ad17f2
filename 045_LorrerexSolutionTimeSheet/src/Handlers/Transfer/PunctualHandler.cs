/*
 * Works out a punctuality amount for one employee over a date range from tiered rules stored as
 * TimeSheet module parameters. Categories named as the code plus a number form tiers 1, 2 and so
 * on. For each tier, Calc reads the thresholds and an amount, checks the tier's employee filter,
 * tallies the employee's approved time-sheet rows, and pays the first tier whose set thresholds
 * are all met. The employee and parameter tables are fetched once and re-filtered per tier, while
 * time-sheet rows are fetched again for each tier the employee belongs to. The result is 0 when no
 * parameters exist or no tier qualifies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Core;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers.Transfer
{
    public class PunctualHandler : BaseHandler
    {
        /// <summary>
        /// The token is passed to the base and used as CredentialToken for the employee, parameter
        /// and time-sheet lookups in Calc.
        /// </summary>
        public PunctualHandler(CredentialToken credentialToken):base(credentialToken)
        {
        }

        /// <summary>
        /// Returns the amount of the lowest-numbered tier that the employee belongs to and whose
        /// set thresholds are all met, or 0. startDate and endDate bound both the time-sheet fetch
        /// and the calendar-day count used by the work_days test.
        /// </summary>
        public double Calc(string code, string empNo, DateTime startDate, DateTime endDate)
        {
            // Trimmed so it can equal the trimmed EMP_NO values compared in each tier's filter
            // check.
            empNo = empNo.Trim();
            double amount = 0;
            // Used as the tier ceiling only when no category carries a number after the
            // code.
            int max = 10;

            // Fetched once; each tier applies its own RowFilter to a new DataView over this same
            // table.
            var empTable = new EmpHandler(CredentialToken).Get(new Params.EmpParam()
            {
                Field = Shared.Params.EmpParam.Fields.WithResigned,
                Query =
                {
                    TerminationDate = CredentialToken.TerminatedDate
                }
            });

            // One query covers every tier; the per-tier split happens afterwards through DataView
            // filters on CATEGORY.
            var param = new ParamParam()
            {
                Query =
                {
                    Module = "TimeSheet",
                    LikeCategory = code
                }
            };

            var paramTable = new Lorrerex.Solution.Shared.Handlers.ParamHandler(CredentialToken).Get(param);
            // With no parameter rows at all, no tier exists and 0 is returned at once.
            if (paramTable.Rows.Count == 0)
                return amount;

            // Max compares the numbers after the code, so "P10" counts above "P9".
            // Tiers beyond the first gap are never reached in any case, because of the break
            // below.
            var maxNo = paramTable.AsEnumerable().Select(s => s.Field<string>("CATEGORY").Trim().Replace(code, "").ToIntNull()).Max();
            // Max over nullable ints skips nulls and gives null only when no category yields a
            // number, so the default ceiling is kept only in that case.
            if(maxNo.HasValue)
                max = maxNo.ToInt();

            // Tiers are tried in ascending order, so a lower tier wins because the loop stops at
            // the first one that qualifies.
            for(int i = 1; i <= max; i++)
            {
                var view = new DataView(paramTable);
                // An exact match: code "P" with i = 2 gives CATEGORY = 'P2'. The invariant culture
                // keeps the number as plain digits.
                view.RowFilter = $"CATEGORY = '{code}{i.ToString(System.Globalization.CultureInfo.InvariantCulture)}'";
                if (view.Count == 0)
                    break;

                // A null threshold means not set, and its test below is skipped. Each tier starts
                // these afresh, so no setting leaks from one tier to the next.
                double? workDays = null;
                double? workHrs = null;
                double? lateHrs = null;
                double? utHrs = null;
                int? lateCount = null;
                int? lateYnCount = null;
                int? utCount = null;
                int? utYnCount = null;
                double? sickCount = null;
                double? nplCount = null;
                double? hospCount = null;
                double? mateCount = null;
                double? otherCount = null;
                var otherTypes = new List<string>();
                double? absentCount = null;
                double resultAmount = 0;
                string filter = string.Empty;
                // Each row sets one setting by its CODE. An unknown CODE is ignored, and a
                // repeated one keeps the last row's value. Numbers come from VALUE1, the filter
                // text from VALUE2 and the other-leave list from VALUE3.
                foreach (DataRowView drv in view)
                {
                    switch(drv["CODE"].ToTrim())
                    {
                        case "work_days":
                            workDays = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "work_hrs":
                            workHrs = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "late_hrs":
                            lateHrs = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "ut_hrs":
                            utHrs = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "late_count":
                            lateCount = drv["VALUE1"].ToIntNull();
                            break;
                        case "late_yn_count":
                            lateYnCount = drv["VALUE1"].ToIntNull();
                            break;
                        case "ut_count":
                            utCount = drv["VALUE1"].ToIntNull();
                            break;
                        case "ut_yn_count":
                            utYnCount = drv["VALUE1"].ToIntNull();
                            break;
                        case "sick_count":
                            sickCount = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "npl_count":
                            nplCount = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "hosp_count":
                            hospCount = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "mate_count":
                            mateCount = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "other_count":
                            // Split on commas. An empty VALUE3 gives a single empty item, which
                            // both counting branches below skip.
                            otherTypes = drv["VALUE3"].ToTrim().Split(',').ToList();
                            otherCount = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "absent_count":
                            absentCount = drv["VALUE1"].ToDoubleNull();
                            break;
                        case "amount":
                            // resultAmount is non-nullable and stays 0 when the tier has no amount
                            // row, so such a tier pays 0 if it qualifies.
                            resultAmount = drv["VALUE1"].ToDouble();
                            break;
                        case "filter":
                            filter = drv["VALUE2"].ToTrim();
                            break;
                    }
                }

                // The tier's filter expression is applied to the employee table. The employee
                // belongs to the tier only if a row with a matching trimmed EMP_NO passes it.
                var viewEmp = new DataView(empTable);
                viewEmp.RowFilter = filter;
                bool inEmp = false;
                foreach(DataRowView r in viewEmp)
                {
                    if (r["EMP_NO"].ToTrim() == empNo)
                        inEmp = true;
                }

                // A tier the employee is not in is skipped without fetching time-sheet data, and
                // later tiers are still tried.
                if (!inEmp)
                    continue;

                double workingDays = 0;
                double workingHrs = 0;
                double lateHours = 0;
                double utHours = 0;
                int lateCounts = 0;
                int lateYnCounts = 0;
                int utCounts = 0;
                int utYnCounts = 0;
                double sickCounts = 0;
                double allowanceCounts = 0;
                double entitlementCounts = 0;
                double repetitionCounts = 0;
                double otherCounts = 0;
                double oddCounts = 0;

                // Approved rows only, fetched again for each tier the employee belongs to. Every
                // row counts as one working day, whatever it contains.
                var tmml = new Managers.TimeSheetManager(CredentialToken);
                var mixTable = tmml.Get(startDate, endDate, empNo, Resource.Status.Approved);
                workingDays = mixTable.Rows.Count;
                foreach (DataRow r in mixTable.Rows)
                {
                    var lv = r["LV"].ToString();
                    // A "+" in LV takes this branch, where leave types are found by substring. One
                    // row can count under several types, and "NPLHOUR" already contains "NPL".
                    if (lv.Contains("+"))
                    {
                        #region Mix
                        if (r["WK_HRS"].ToDouble() > 0)
                        {
                            workingHrs += r["WK_HRS"].ToDouble();
                        }

                        if (r["LT_HRS"].ToDouble() > 0)
                        {
                            lateCounts++;
                            lateHours += r["LT_HRS"].ToDouble();
                        }

                        // The column checks keep the YN tallies at 0 when the result has no LT_YN
                        // or UT_YN column.
                        if (mixTable.Columns.Contains("LT_YN") && r["LT_YN"].ToTrim() == "Y")
                            lateYnCounts++;

                        if (r["UT_HRS"].ToDouble() > 0)
                        {
                            utCounts++;
                            utHours += r["UT_HRS"].ToDouble();
                        }

                        if (mixTable.Columns.Contains("UT_YN") && r["UT_YN"].ToTrim() == "Y")
                            utYnCounts++;

                        if (lv.Contains("SICK"))
                            sickCounts++;

                        if (lv.Contains("NPL") || lv.Contains("NPLHOUR"))
                            allowanceCounts++;

                        if (lv.Contains("HOSP"))
                            entitlementCounts++;

                        if (lv.Contains("MATE"))
                            repetitionCounts++;

                        // A row counts at most once toward the other-leave tally, even if several
                        // listed types occur in it.
                        foreach (string item in otherTypes)
                        {
                            if (!string.IsNullOrEmpty(item) && r["LV"].ToTrim().Contains(item))
                            {
                                otherCounts++;
                                break;
                            }
                        }

                        // Rows whose ODD text equals the odd-clocking remark are tallied here and
                        // later compared with the absent_count limit.
                        if (r["ODD"].ToTrim() == TimeSheetToken.OddClockingRemark)
                            oddCounts++;

                        #endregion
                    }
                    else
                    {
                        // LV is split on spaces and the third token, index 2, is taken as the
                        // leave type. With fewer than three tokens no leave type is counted.
                        // Matching here is exact, unlike the substring tests in the "+" branch.
                        string[] parts = r["LV"].ToString().Split(' ');
                        string otType = parts.Length > 2 ? parts[2] : string.Empty;

                        if (r["WK_HRS"].ToDouble() > 0)
                        {
                            workingHrs += r["WK_HRS"].ToDouble();
                        }

                        if (r["LT_HRS"].ToDouble() > 0)
                        {
                            lateCounts++;
                            lateHours += r["LT_HRS"].ToDouble();
                        }

                        if (mixTable.Columns.Contains("LT_YN") && r["LT_YN"].ToTrim() == "Y")
                            lateYnCounts++;

                        if (r["UT_HRS"].ToDouble() > 0)
                        {
                            utCounts++;
                            utHours += r["UT_HRS"].ToDouble();
                        }

                        if (mixTable.Columns.Contains("UT_YN") && r["UT_YN"].ToTrim() == "Y")
                            utYnCounts++;

                        if (otType == "SICK")
                            sickCounts++;

                        if (otType == "NPL" || otType == "NPLHOUR")
                            allowanceCounts++;

                        if (otType == "HOSP")
                            entitlementCounts++;

                        if (otType == "MATE")
                            repetitionCounts++;

                        if (!string.IsNullOrEmpty(otType) && otherTypes.Contains(otType))
                            otherCounts++;

                        if (r["ODD"].ToTrim() == TimeSheetToken.OddClockingRemark)
                            oddCounts++;
                    }

                    
                }

                // validate turns true when any set threshold is broken; the tier then fails and
                // the loop moves on to the next tier.
                bool validate = false;
                // work_days allows that many calendar days without an approved row. For midnight
                // dates 1 to 31 January the range is 31 days: with work_days 2, 29 rows pass (29 +
                // 2 = 31) and 28 rows fail (30 < 31).
                if (workDays.HasValue && (workingDays + workDays) < (endDate - startDate).TotalDays + 1) { validate = true; }
                // work_hrs is a minimum. The limits after it are maximums that fail only when the
                // tally is strictly greater, so a tally equal to its limit passes.
                if (workHrs.HasValue && workingHrs < workHrs) { validate = true; }
                if (lateHrs.HasValue && lateHours > lateHrs) { validate = true; }
                if (utHrs.HasValue && utHours > utHrs) { validate = true; }
                if (lateCount.HasValue && lateCounts > lateCount) { validate = true; }
                if (lateYnCount.HasValue && lateYnCounts > lateYnCount) { validate = true; }
                if (utCount.HasValue && utCounts > utCount) { validate = true; }
                if (utYnCount.HasValue && utYnCounts > utYnCount) { validate = true; }
                if (sickCount.HasValue && sickCounts > sickCount) { validate = true; }
                // npl_count is checked against the NPL/NPLHOUR tally, hosp_count against HOSP,
                // mate_count against MATE and absent_count against the odd-clocking tally.
                if (nplCount.HasValue && allowanceCounts > nplCount) { validate = true; }
                if (hospCount.HasValue && entitlementCounts > hospCount) { validate = true; }
                if (mateCount.HasValue && repetitionCounts > mateCount) { validate = true; }
                if (otherCount.HasValue && otherCounts > otherCount) { validate = true; }
                if (absentCount.HasValue && oddCounts > absentCount) { validate = true; }

                // A tier with no thresholds set qualifies at once and pays its amount.
                if(!validate)
                {
                    amount = resultAmount;
                    break;
                }
                    
            }

            // Returns 0 when no tier matched, or when the matching tier had no amount row.
            return amount;
        }
    }
}

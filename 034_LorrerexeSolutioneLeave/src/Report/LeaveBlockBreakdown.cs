/*
 * Counts each department's employees by whether they took, planned or missed a block of five
 * consecutive full days of annual leave in the year. It reads department codes, then each
 * department's employees, then each employee's ANNU leave rows, and checks the employee calendar
 * to bridge gaps between leave dates. The report is built in memory as table BLOCKBREAKDOWN and
 * added to the caller's DataSet only if every adapter call succeeds. Any failed call returns at
 * once and adds no table.
 */
namespace Lorrerex.eSolution.eLeave.Report
{
    using System;
    using System.Data;
    using Lorrerex.DataUtil;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.eLeave.Adapter;

    [CReport("LeaveBlockBreakdown")]
    public class LeaveBlockBreakdown : IReport
    {
        public LeaveBlockBreakdown()
        {
        }

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            LeaveAdapter adap = new LeaveAdapter();
            DataTable dt = new DataTable("BLOCKBREAKDOWN");
            DataColumn dcDEPT = dt.Columns.Add("DEPT", typeof(string));
            DataColumn dcBLTAKEN = dt.Columns.Add("BLTAKEN", typeof(System.Double));
            DataColumn dcBLPLAN = dt.Columns.Add("BLPLAN", typeof(System.Double));
            DataColumn dcNOTTAKEN = dt.Columns.Add("NOTTAKEN", typeof(System.Double));
            DataColumn dcEXEMPTED = dt.Columns.Add("EXEMPTED", typeof(System.Double));

            DateTime firstDayOfYear = new DateTime(Convert.ToInt32(ELeaveSession.QueryParameter.Year_), 1, 1);
            DateTime lastDayOfYear = new DateTime(Convert.ToInt32(ELeaveSession.QueryParameter.Year_), 12, 31);
            // A block counts as taken when it starts on or before this date and as planned when it
            // starts later. The date is built from Year_, the month in Custom, and the day that
            // DateUtil.GetLastDatePeriod gives for that year and month.
            DateTime BlPlanLastDate = new DateTime(Convert.ToInt32(ELeaveSession.QueryParameter.Year_), Convert.ToInt32(ELeaveSession.QueryParameter.Custom), Convert.ToInt32(DateUtil.GetLastDatePeriod(Convert.ToInt32(ELeaveSession.QueryParameter.Year_), Convert.ToInt32(ELeaveSession.QueryParameter.Custom))));

            // Explicit first and last days, when they parse as dates, replace the calendar-year
            // bounds used for the leave query.
            if (Misc.IsDateTime(ELeaveSession.QueryParameter.FirsDayOfYear))
                firstDayOfYear = Convert.ToDateTime(ELeaveSession.QueryParameter.FirsDayOfYear);

            if (Misc.IsDateTime(ELeaveSession.QueryParameter.LastDayOfYear))
                lastDayOfYear = Convert.ToDateTime(ELeaveSession.QueryParameter.LastDayOfYear);

            DataTable DEP = new DataTable();
            if (!adap.OpenTableCode(ref dbConnect, "DEP", "", "", "", "", ref DEP, 26))
                return;

            // Counters are reset for each department, and one output row is written per
            // department.
            foreach (DataRow rDEP in DEP.Rows)
            {
                DataTable EMP = new DataTable();
                int intBLTAKEN = 0;
                int intBLPLAN = 0;
                int intNOTTAKEN = 0;
                int intEXEMPTED = 0;

                if (!adap.OpenTableEmployee(ref dbConnect, ELeaveSession.QueryParameter.ConditionEmpFilter.Replace("LEVCODE.EMPCODE", "EMP_NO"), rDEP["CODE"].ToString().Trim(), ref EMP, 42))
                    return;

                foreach (DataRow rEMP in EMP.Rows)
                {
                    // Employees whose LEAVE_SCHEME is in the comma-separated RptExcluded list are
                    // left out of every counter, including EXEMPTED.
                    if (Str.Contains(ELeaveSession.RptExcluded, rEMP["LEAVE_SCHEME"].ToString().Trim(), ','))
                    {
                        continue;
                    }
                    // Employees confirmed on or after October 1 of firstDayOfYear's year are
                    // counted as exempted and are never checked for a block. The year comes from
                    // FirsDayOfYear when that override is set.
                    if (Misc.IsDateTime(rEMP["CONFIRM_ON_DATE"]) && Convert.ToDateTime(rEMP["CONFIRM_ON_DATE"]) >= new DateTime(firstDayOfYear.Year, 10, 01))
                    {
                        intEXEMPTED++;
                        continue;
                    }

                    DataTable LEVTRX = new DataTable();
                    if (!adap.OpenTableLeavTrx(ref dbConnect, firstDayOfYear.ToString("yyyy-MM-dd"), lastDayOfYear.ToString("yyyy-MM-dd"), rEMP["EMP_NO"].ToString().Trim(), "ANNU", "", "", ref LEVTRX, 22))
                        return;

                    // intTempDay is the length of the current run of full leave days, and 0 means
                    // no run is open. tempDate is the run's latest date, and bStatus records
                    // whether the run started by BlPlanLastDate.
                    int intTempDay = 0;
                    DateTime tempDate = default(DateTime);
                    bool bStatus = false;
                    foreach (DataRow rLEVTRX in LEVTRX.Rows)
                    {
                        // With no run open, only a full day (DAY = 1) starts one. A partial day is
                        // skipped and leaves the count at 0.
                        if (intTempDay == 0)
                        {
                            if (Convert.ToDouble(rLEVTRX["DAY"].ToString().Trim()) == 1.0)
                            {
                                tempDate = Convert.ToDateTime(rLEVTRX["DATE"].ToString().Trim());
                                if (tempDate <= BlPlanLastDate)
                                    bStatus = true;
                                else
                                    bStatus = false;
                                intTempDay = 1;
                            }
                        }
                        else if (intTempDay == 5)
                        {
                            break;
                        }
                        else
                        {
                            if (Convert.ToDouble(rLEVTRX["DAY"].ToString().Trim()) == 1.0)
                            {
                                // The next calendar day extends the run. For example, leave dates
                                // on four consecutive days give a count of 4.
                                if (Convert.ToDateTime(rLEVTRX["DATE"].ToString().Trim()).AddDays(-1) == tempDate)
                                {
                                    tempDate = Convert.ToDateTime(rLEVTRX["DATE"].ToString().Trim());
                                    intTempDay++;

                                }
                                else
                                {
                                    // For a gap, the loop walks back one day at a time from the
                                    // day before this leave date. Calendar days whose WORKCODE is
                                    // "O" are passed over. The first other day decides the result:
                                    // if it is the run's last leave date, the run continues across
                                    // the gap. Otherwise, or when no calendar row exists, a new
                                    // run of 1 starts on this date.
                                    DateTime pubHolDate = default(DateTime);
                                    pubHolDate = Convert.ToDateTime(rLEVTRX["DATE"].ToString().Trim()).AddDays(-1);

                                    while (true)
                                    {
                                        DataTable EmpCld = new DataTable();
                                        if (!adap.OpenTableEmpCld(ref dbConnect, rEMP["EMP_NO"].ToString().Trim(), pubHolDate.ToString("yyyy-MM-dd"), ref EmpCld, 2))
                                            return;

                                        if (EmpCld.Rows.Count > 0)
                                        {
                                            if (EmpCld.Rows[0]["WORKCODE"].ToString().Trim() != "O")
                                            {
                                                if (tempDate == pubHolDate)
                                                {
                                                    intTempDay++;
                                                    tempDate = Convert.ToDateTime(rLEVTRX["DATE"].ToString().Trim());
                                                    break;
                                                }
                                                else
                                                {
                                                    intTempDay = 1;
                                                    tempDate = Convert.ToDateTime(rLEVTRX["DATE"].ToString().Trim());
                                                    if (tempDate <= BlPlanLastDate)
                                                        bStatus = true;
                                                    else
                                                        bStatus = false;

                                                    break;

                                                }
                                            }
                                        }
                                        else
                                        {
                                            intTempDay = 1;
                                            tempDate = Convert.ToDateTime(rLEVTRX["DATE"].ToString().Trim());
                                            if (tempDate <= BlPlanLastDate)
                                                bStatus = true;
                                            else
                                                bStatus = false;
                                            break;
                                        }
                                        pubHolDate = pubHolDate.AddDays(-1);
                                    }

                                }
                            }
                            else
                            {
                                intTempDay = 0;
                            }
                        }
                    }
                    // Only a full run of five counts as a block. Fewer full days, or no ANNU rows
                    // at all, count as not taken.
                    if (intTempDay == 5)
                    {
                        if (bStatus)
                            intBLTAKEN++;
                        else
                            intBLPLAN++;
                    }
                    else
                    {
                        intNOTTAKEN++;
                    }
                    LEVTRX.Dispose();
                } //Loop EMP
                EMP.Dispose();
                // A department is listed if any of its employees was counted in any column. When
                // every employee is excluded, no row is written.
                if (!(intBLTAKEN == 0 && intBLPLAN == 0 && intNOTTAKEN == 0) || intEXEMPTED != 0)
                    dt.Rows.Add(new object[] { rDEP["CODE"].ToString().Trim(), intBLTAKEN, intBLPLAN, intNOTTAKEN, intEXEMPTED });

            }//Loop DEP


            DEP.Dispose();
            dataSet.Tables.Add(dt);
        }
    }
}

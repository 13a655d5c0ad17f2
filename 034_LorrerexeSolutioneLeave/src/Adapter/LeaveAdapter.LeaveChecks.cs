/*
 * Checks a new or edited leave application against what is already recorded for the employee and
 * returns verdicts to the caller. Each check reads leave transactions, employee leave records,
 * calendars or code tables through the partial class's OpenTable* helpers, using numbered query
 * variants. Company options held in ELeaveSession decide which rules apply. The bool return value
 * only reports whether every query succeeded. The verdict goes out through bReturn, bShowMsgBox or
 * a numeric out value, and any user-facing text is left in ErrMsg. Callers must therefore test the
 * return value first and only then read the out flags.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
        /// <summary>
        /// CHECK DUPLICATE ON SAME LEAVE
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="objLeaveClass">Leave Class</param>
        /// <param name="bReturn">Out return</param>
        /// <param name="bShowMsgBox">Out message</param>
        /// <returns>True or false</returns>
        public bool CheckDupOnSameLeave(ref DbConnect DbConn, string sEmpNo, LeaveClass objLeaveClass, out bool bReturn, out bool bShowMsgBox)
        {
            // Both outs start false, so a failed query, an empty table or a date with no clash all
            // leave the caller with "no clash, no message".
            bShowMsgBox = false;
            bReturn = false;
            DataTable table = new DataTable();
            // Reads existing leave transactions for this application's ID, start date, employee
            // and leave code with query variant 13. If it fails, the method returns false with the
            // outs still false.
            if (!OpenTableLeavTrx(ref DbConn, objLeaveClass.lblID, DateUtil.GetAdsDate(objLeaveClass.wdcStartDate), sEmpNo, objLeaveClass.ddlLeaveCode, "", "", ref table, 13))
                return false;
            // When the leave code appears in the comma-delimited OneAppPerDay setting, any
            // existing row at all blocks the date. This happens before the approval filter, so
            // even non-approved rows count here.
            if (Str.Contains(ELeaveSession.OneAppPerDay, objLeaveClass.ddlLeaveCode, ','))
            {
                if (table != null && table.Rows.Count > 0)
                {
                    ErrMsg = "You have a leave application on the " + objLeaveClass.wdcStartDate + ",\\nand you can only apply 1 " + objLeaveClass.ddlLeaveCode + " leave per day.";
                    bShowMsgBox = true;
                    bReturn = true;
                    return true;
                }
            }
            // The rows are scanned in order. The first one that clashes sets ErrMsg and both flags
            // and ends the method, so later rows are never examined.
            foreach (DataRow row in table.Rows)
            {
                // A row is skipped only when APPROVED is non-empty and is neither "Y" nor
                // lowercase "c". Empty status rows are checked too, and the comparison is case
                // sensitive.
                if (!string.IsNullOrEmpty(row["APPROVED"].ToString()) && row["APPROVED"].ToTrim() != "Y" && row["APPROVED"].ToTrim() != "c")
                {
                    continue;
                }
                string sId = row["ID"].ToString().Trim();
                // DAY is converted without a blank guard, so an empty or non-numeric DAY throws
                // here. HOUR is guarded and defaults to 0.
                double dbDay = Convert.ToDouble(row["DAY"].ToString().Trim());
                double dbHour = 0.0;
                if (row["HOUR"].ToString().Trim() != "")
                    dbHour = Convert.ToDouble(row["HOUR"].ToString().Trim());
                string ampm = row["AM_PM"].ToString().Trim();
                // The row's own amount is replaced by a total over every row in the table,
                // including rows the approval filter skips. Each pass therefore compares the whole
                // date's total, not just this row's share.
                if (objLeaveClass.lblMethod == "H")
                {
                    dbHour = 0.0;
                    foreach (DataRow dr in table.Rows)
                        if (dr[2].ToString().Trim() != "")
                            dbHour += Convert.ToDouble(dr["HOUR"].ToString().Trim());
                }
                else
                {
                    // For day-based methods the row's DAY is replaced by the sum of DAY over all
                    // rows with a non-blank DAY. For example, two rows of 0.5 give dbDay = 1.
                    dbDay = 0.0;
                    foreach (DataRow dr in table.Rows)
                        if (dr["DAY"].ToString().Trim() != "")
                            dbDay += Convert.ToDouble(dr["DAY"].ToString().Trim());
                }

                // The full and half workday default from objLeaveClass.WorkDay. For example,
                // WorkDay 1 gives 1 and 0.5.
                double dbWorkDay = objLeaveClass.WorkDay;
                double dbWorkDay2 = objLeaveClass.WorkDay / 2;
                double pub_OffWorkDay;
                // CheckSftMapDay can supply a shift-mapped workday length for the start date. A
                // failure aborts the whole check with false.
                if (
                    !CheckSftMapDay(ref DbConn, sEmpNo, objLeaveClass.ddlLeaveCode,
                    Convert.ToDateTime(objLeaveClass.wdcStartDate), objLeaveClass,
                    out pub_OffWorkDay))
                    return false;
                // A positive mapped value replaces both thresholds. For example, 1.5 gives
                // dbWorkDay 1.5 and dbWorkDay2 0.75 after rounding to two decimals. Zero or less
                // keeps the WorkDay values.
                if (pub_OffWorkDay > 0)
                {
                    dbWorkDay = pub_OffWorkDay;
                    dbWorkDay2 = Math.Round(pub_OffWorkDay / 2, 2);
                }
                // A transaction with an ID is matched to its employee leave record through query
                // variant 10.
                if (sId != "")
                {
                    DataTable tableEmpLeave = new DataTable();
                    if (!OpenTableEmpLeave(ref DbConn, "", "", "", "", sId, ref tableEmpLeave, 10))
                        return false;
                    if (tableEmpLeave.Rows.Count > 0)
                    {
                        DataRow rowEmpLeave = tableEmpLeave.Rows[0];
                        // When the date's total equals exactly half a workday, the AM/PM side is
                        // taken from the record's AMPM column instead of the transaction's AM_PM,
                        // and that side drives the half-day comparison below.
                        if (dbDay == dbWorkDay2)
                            ampm = rowEmpLeave["AMPM"].ToString().Trim();
                    }
                    else
                    {
                        // With no matching employee leave record, the transaction row is deleted
                        // before the checks continue. If the delete fails, the method returns
                        // false.
                        if (!DeleteTableLeavTrx(ref DbConn, sId, 1))
                            return false;
                    }
                }
                // The half-day clash applies only when the existing total is at most half a day
                // and lblDay, as text, equals dbWorkDay2.ToString(). For example, lblDay "0.5"
                // matches 0.5, but "0.50" would not. A clash then needs the same AM/PM side.
                if (dbDay <= dbWorkDay2 && objLeaveClass.lblDay == dbWorkDay2.ToString())
                {
                    if (ampm == objLeaveClass.Ampm.Trim())
                    {
                        ErrMsg = "You have the same leave application. ( " + objLeaveClass.wdcStartDate + " " + ampm + " )";
                        bShowMsgBox = true;
                        bReturn = true;
                        return true;
                    }
                }

                // The hourly cap applies only to method "H" when MaxHrPerDay is set and
                // LinkPGrpSft is not "1". For example, 6 existing hours plus a request of 3
                // exceeds a cap of 8. Every other case, including "H" without these settings,
                // falls to the day test that follows.
                if (objLeaveClass.lblMethod == "H" && ELeaveSession.MaxHrPerDay != "" && ELeaveSession.LinkPGrpSft != "1")
                {
                    if (dbHour + Convert.ToDouble(objLeaveClass.Hour.Trim()) > Convert.ToDouble(ELeaveSession.MaxHrPerDay))
                    {
                        ErrMsg = "The total hours applied on date " + objLeaveClass.wdcStartDate + " exceed " + ELeaveSession.MaxHrPerDay + " hours.";
                        bShowMsgBox = true;
                        bReturn = true;
                        return true;
                    }
                }
                else
                    if (dbDay + Convert.ToDouble(objLeaveClass.lblDay.Trim()) > dbWorkDay)
                {
                    // Day test: the existing total plus the requested lblDay must not exceed the
                    // workday. For example, 0.5 existing plus 1 requested is 1.5, which is more
                    // than 1, so it is blocked. For method "H" without the cap, lblDay is still
                    // what is compared.
                    ErrMsg = "You have a leave application on the " + objLeaveClass.wdcStartDate + ".";
                    bShowMsgBox = true;
                    bReturn = true;
                    return true;
                }
            }
            // Reached when no row clashes, including when the table is empty. bReturn stays false.
            return true;
        }/// <summary>
        /// CHECK DUPLICATE ON DIFFERENT LEAVE
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="tokenEleave">eLeave token</param>
        /// <param name="sDate">Date</param>
        /// <param name="sId">ID</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="sHour">Hour</param>
        /// <param name="sAMPM">AM PM</param>
        /// <param name="sLblMethod">Method</param>
        /// <param name="dNoOfDay1">No of Day</param>
        /// <param name="bReturn">Out return</param>
        /// <param name="bShowMsgBox">Out message</param>
        /// <returns>True or false</returns>
        public bool CheckDupOnDiffLeave(ref DbConnect DbConn, ELeaveToken tokenEleave, string sDate, string sId,
            string sEmpNo, string sHour, string sAMPM, string sLblMethod, double dNoOfDay1, out bool bReturn, ref bool bShowMsgBox)
        {
            // The outs are cleared first, so a failed lookup reports no clash alongside the false
            // return.
            bShowMsgBox = false;
            bReturn = false;
            DataTable tableLvTrx = new DataTable();
            // Reads transactions on the date for the employee, filtered with sId through variant
            // 1. Only this query's rows feed the checks below.
            if (!OpenTableLeavTrxCode(ref DbConn, DateUtil.GetAdsDate(sDate), sEmpNo, sId, ref tableLvTrx, 1))
                return false;
            double dDay = 0.0;
            double dHour = 0.0;
            string sDesc = "";
            string ampm = "";
            string sMethod = "";
            // Only the first row supplies the description, day, hour, AM/PM side and method. With
            // no rows, everything stays at 0 or empty and only the hourly and day-total tests can
            // still trigger.
            if (tableLvTrx.Rows.Count > 0)
            {
                DataRow rowLvTrx = tableLvTrx.Rows[0];
                sDesc = rowLvTrx["LEAVE_CODE"].ToString().Trim();
                // A non-blank DESC is preferred over LEAVE_CODE as the label shown in the
                // messages.
                if (rowLvTrx["DESC"].ToString().Trim() != "")
                    sDesc = rowLvTrx["DESC"].ToString().Trim();
                dDay = Convert.ToDouble(rowLvTrx["DAY"].ToString().Trim());

                if (rowLvTrx["HOUR"].ToString().Trim() != "")
                    dHour = Convert.ToDouble(rowLvTrx["HOUR"].ToString().Trim());
                ampm = rowLvTrx["AM_PM"].ToString().Trim();
                sMethod = rowLvTrx["METHOD"].ToString().Trim();
            }
            // For an hourly request, the hour total is rebuilt over all rows rather than taken
            // from the first row alone.
            if (sLblMethod == "H")
            {
                dHour = 0.0;
                foreach (DataRow dr in tableLvTrx.Rows)
                    if (dr["HOUR"].ToString().Trim() != "")
                        dHour += Convert.ToDouble(dr["HOUR"].ToString().Trim());
            }
            // When HrDayConflict is "1", mixing an hourly record with a "W" or "C" day record on
            // one date is blocked in either direction, whatever the amounts are.
            if (ELeaveSession.HrDayConflict == "1")
            {
                if (sMethod == "H" && (sLblMethod == "W" || sLblMethod == "C") ||
                    ((sMethod == "W" || sMethod == "C") && sLblMethod == "H"))
                {
                    ErrMsg = "You already have " + sDesc + " on date " + sDate;
                    bReturn = true;
                    bShowMsgBox = true;
                    return true;
                }
            }
            // The day limit is a fixed 1 here, not a workday length. For example, an existing 0.5
            // plus a requested 1 is 1.5, which is blocked. dDay comes from the first row only.
            if (dNoOfDay1 + dDay > 1)
            {
                ErrMsg = "You already have " + sDesc + " on date " + sDate + ".";
                bReturn = true;
                bShowMsgBox = true;
                return true;
            }
            // Two half days fit on one date only on opposite sides. 0.5 requested on "AM" against
            // an existing 0.5 on "AM" is blocked.
            if (dNoOfDay1 == 0.5 && dDay == 0.5)
                if (sAMPM.Trim() == ampm)
                {
                    ErrMsg = "You already have " + sDesc + " on date " + sDate + ".";
                    bReturn = true;
                    bShowMsgBox = true;
                    return true;
                }
            if (sLblMethod == "H" && ELeaveSession.MaxHrPerDay != "")
            {
                if (dHour + Convert.ToDouble(sHour.Trim()) <= Convert.ToDouble(ELeaveSession.MaxHrPerDay))
                {
                }
                else
                {
                    ErrMsg = "The total hours applied on date " + sDate + " exceed " + ELeaveSession.MaxHrPerDay + " hours.";
                    bReturn = true;
                    bShowMsgBox = true;
                    return true;
                }
            }
            // Both flags are reset before the success return, so every check has passed at this
            // point.
            bReturn = false;
            bShowMsgBox = false;
            return true;
        }/// <summary>
        /// CHECK WORK DAY
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="sDate">Date</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="objLeaveClass">Leave Class</param>
        /// <param name="dReturn">Return</param>
        /// <returns>True or false</returns>
        public bool CheckWorkDay(ref DbConnect DbConn, string sDate, string sEmpNo, LeaveClass objLeaveClass,
            out double dReturn)
        {
            // Holds the result of the state-calendar and public-holiday queries, which becomes the
            // return value when one of them fails.
            bool bReturn = false;
            dReturn = 0.0;
            // Method "C" always counts the date as one full day and never touches the database.
            if (objLeaveClass.lblMethod == "C")
            {
                dReturn = 1;
                return true;
            }
            // The default day value is 1. Only the non-shift-worker path can lower it to 0.5 from
            // the employee calendar; the other paths return their own values directly.
            double dNoOfDay = 1.0;
            string sState = "";
            string sShiftWorker = "";
            DataTable tableEmployemt = new DataTable();
            // STATE and SHIFT_WORKER come from the first employment row. With no row, both stay
            // empty and the employee is handled as a non-shift worker with a blank state.
            if (!OpenTableEmploymt(ref DbConn, sEmpNo, ref tableEmployemt, 1))
            {
                dReturn = 0;
                return false;
            }
            if (tableEmployemt.Rows.Count > 0)
            {
                DataRow rowEmployemt = tableEmployemt.Rows[0];
                sState = rowEmployemt["STATE"].ToString().ToUpper().Trim();
                sShiftWorker = rowEmployemt["SHIFT_WORKER"].ToString().Trim();
            }
            // Shift workers ("T") are never checked against state calendars, public holidays or
            // OffDayStr. Their value comes from the settings below or defaults to 1.
            if (sShiftWorker == "T")
            {
                // SftWorkerCal "1" does nothing here, so the date falls through to the end and
                // returns 1.
                if (ELeaveSession.SftWorkerCal == "1")
                {
                }
                else if (ELeaveSession.SftWorkerCal == "2" && 
                    (ELeaveSession.SftWorkerCode == "" || 
                    Str.Contains(ELeaveSession.SftWorkerCode, objLeaveClass.ddlLeaveCode, ',')))
                {
                    // In mode "2" with an empty SftWorkerCode or one listing this leave code, the
                    // employee calendar decides: work code "O" or "R" gives 0, any other code
                    // gives 1. A date with no calendar row falls through to 1. Mode "2" with a
                    // leave code not in the list goes to the roster branch instead.
                    DataTable tableEmpCld = new DataTable();
                    if (!OpenTableEmpCld(ref DbConn, sEmpNo, DateUtil.GetAdsDate(sDate), ref tableEmpCld, 1))
                    {
                        dReturn = 0;
                        return false;
                    }
                    if (tableEmpCld.Rows.Count > 0)
                    {
                        DataRow rowEmpCld = tableEmpCld.Rows[0];
                        if (rowEmpCld["WORKCODE"].ToString().Trim() == "O" || rowEmpCld["WORKCODE"].ToString().Trim() == "R")
                        {
                            dReturn = 0;
                            return true;
                        }
                        dReturn = 1;
                        return true;
                    }
                }
                else
                {
                    // When linked to the roster, "AM" or "PM" counts as 0.5 and "OFF" as 0. A
                    // missing row or any other code counts as 1, and without the link the value is
                    // also 1.
                    if (ELeaveSession.LinkERoster == "1")
                    {
                        DataTable tableEmpCld2 = new DataTable();
                        if (!OpenTableEmpCld2(ref DbConn, DateUtil.GetAdsDate(sDate), sEmpNo, ref tableEmpCld2, 1))
                        {
                            dReturn = 0;
                            return false;
                        }
                        if (tableEmpCld2.Rows.Count > 0)
                        {
                            DataRow rowEmpCld2 = tableEmpCld2.Rows[0];
                            if (rowEmpCld2["WORKCODE"].ToString().Trim() == "AM" || rowEmpCld2["WORKCODE"].ToString().Trim() == "PM")
                            {
                                dReturn = 0.5;
                                return true;
                            }
                            if (rowEmpCld2["WORKCODE"].ToString().Trim() == "OFF")
                            {
                                dReturn = 0;
                                return true;
                            }
                        }
                        dReturn = 1;
                        return true;
                    }
                    dReturn = 1;
                    return true;
                }
            }
            else
            {
                bool sWeekFlg = true;
                if (ELeaveSession.SftWorkerCal == "1" && sShiftWorker == "T")
                    sWeekFlg = false;

                if (sWeekFlg)
                {
                    // A blank state or "NONE" queries the state calendar with variant 1. Any other
                    // state uses variant 2, with single quotes doubled the way SQL string literals
                    // require.
                    DataTable tableStDate = new DataTable();
                    if (sState == "" || sState == "NONE")
                        bReturn = OpenTableStDate(ref DbConn, DateUtil.GetAdsDate(sDate), sState, ref tableStDate, 1);
                    else
                        bReturn = OpenTableStDate(ref DbConn, DateUtil.GetAdsDate(sDate), sState.Replace("'", "''"), ref tableStDate, 2);
                    if (!bReturn)
                    {
                        dReturn = 0;
                        return bReturn;
                    }
                    if (tableStDate.Rows.Count > 0)
                    {
                        DataRow rowStDate = tableStDate.Rows[0];
                        string stWorkCode = rowStDate["WORKCODE"].ToString().Trim();
                        // A state calendar row settles the date on its own: "O" gives 0, "H" gives
                        // 0.5, and "F" or any other code gives 1. Public holidays and the employee
                        // calendar are then never read.
                        if (stWorkCode == "O")
                            dReturn = 0;
                        else if (stWorkCode == "H")
                            dReturn = 0.5;
                        else if (stWorkCode == "F")
                            dReturn = 1;
                        else
                            dReturn = 1;
                        return true;
                    }
                    // The public-holiday query variant depends on the state and on PHIncBlank:
                    // variant 1 for blank or "NONE", variant 3 when PHIncBlank is "1", otherwise
                    // variant 2.
                    DataTable tablePublic = new DataTable();
                    if (sState == "" || sState == "NONE")
                        bReturn = OpenTablePublic(ref DbConn, DateUtil.GetAdsDate(sDate), sState.Replace("'", "''"), ref tablePublic, 1);
                    else if (ELeaveSession.PHIncBlank == "1")
                        bReturn = OpenTablePublic(ref DbConn, DateUtil.GetAdsDate(sDate), sState.Replace("'", "''"), ref tablePublic, 3);
                    else
                        bReturn = OpenTablePublic(ref DbConn, DateUtil.GetAdsDate(sDate), sState.Replace("'", "''"), ref tablePublic, 2);
                    if (!bReturn)
                    {
                        dReturn = 0;
                        return bReturn;
                    }
                    if (tablePublic.Rows.Count > 0)
                    {
                        // A public holiday counts as a workday only when sDate appears in the
                        // comma-separated PHWorkDayStr. The match is exact string equality and the
                        // list entry is not trimmed, so " 2/5" would not match "2/5". Otherwise
                        // the holiday gives 0.
                        string[] sPHWorkDayStr = ELeaveSession.PHWorkDayStr.Split(new char[] { ',' });
                        for (int i = 0; i < sPHWorkDayStr.Length; i++)
                        {
                            if (sPHWorkDayStr[i].Trim() != "")
                            {
                                if (sPHWorkDayStr[i] == sDate)
                                {
                                    dReturn = 1;
                                    return true;
                                }
                            }
                        }
                        dReturn = 0;
                        return true;
                    }
                    // A date listed in OffDayStr gives 0. The same exact-match rule applies, and
                    // empty entries from doubled commas are ignored.
                    string[] sOffDayStr = ELeaveSession.OffDayStr.Split(new char[] { ',' });
                    for (int i = 0; i < sOffDayStr.Length; i++)
                    {
                        if (sOffDayStr[i].Trim() != "")
                        {
                            if (sOffDayStr[i] == sDate)
                            {
                                dReturn = 0;
                                return true;
                            }
                        }
                    }
                }
                // The employee calendar is read last and can only turn the default 1 into 0.5 or
                // return 0.
                DataTable tableEmpCld2 = new DataTable();
                if (!OpenTableEmpCld(ref DbConn, sEmpNo, DateUtil.GetAdsDate(sDate), ref tableEmpCld2, 1))
                {
                    dReturn = 0;
                    return false;
                }
                if (tableEmpCld2.Rows.Count > 0)
                {
                    DataRow rowEmpCld2 = tableEmpCld2.Rows[0];
                    // Work code "H" marks a half day, so the value becomes 0.5 unless a rule below
                    // raises it back to 1.
                    if (rowEmpCld2["WORKCODE"].ToString().Trim() == "H")
                    {
                        DateTime dtCal = Convert.ToDateTime(rowEmpCld2["DATE"].ToString().Trim());
                        dNoOfDay = 0.5;
                        // On a Saturday with NSatIsFull set, the employee's pending and approved
                        // "ANNU" amounts are added. If that sum is at least NSatIsFull minus 1,
                        // the half day counts as 1. For example, NSatIsFull "3" with 2 days
                        // already recorded gives 2 >= 2, so the value is 1.
                        if (ELeaveSession.NSatIsFull != "")
                        {
                            if (dtCal.DayOfWeek.ToString() == "Saturday")
                            {
                                double dbDay = 0.0;
                                if (!GetNoOfDayHourInPendingByCounter(ref DbConn, sEmpNo, "ANNU", objLeaveClass.lblID, objLeaveClass, out dbDay))
                                {
                                    dReturn = 0;
                                    return false;
                                }
                                double dbDay2 = 0.0;
                                if (!GetNoOfDayHourInApprovedByCounter(ref DbConn, sEmpNo, "ANNU", objLeaveClass.lblID, objLeaveClass, out dbDay2))
                                {
                                    dReturn = 0;
                                    return false;
                                }
                                if (dbDay + dbDay2 >= Convert.ToInt16(ELeaveSession.NSatIsFull) - 1)
                                {
                                    dNoOfDay = 1;
                                }
                            }
                        }
                        // When lblSelected is "Y", the half day always counts as a full day.
                        if (objLeaveClass.lblSelected == "Y")
                            dNoOfDay = 1;
                    }
                    else
                        if (rowEmpCld2["WORKCODE"].ToString().Trim() == "O")
                    {
                        dReturn = 0;
                        return true;
                    }
                }
            }
            // Paths that did not return earlier end here with 1, or 0.5 for a calendar half day.
            dReturn = dNoOfDay;
            return true;
        }/// <summary>
        /// CHECK HAS LEAVE
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="sDate">Date</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="sLeaveCode">Leave Code</param>
        /// <param name="bReturn">Return</param>
        /// <returns>True or false</returns>
        public bool CheckHasLeave(ref DbConnect DbConn, string sDate, string sEmpNo, out string sLeaveCode, out bool bReturn)
        {
            // The outs start empty or false, so "no leave" is reported both when the query fails
            // and when the date is free.
            sLeaveCode = "";
            bReturn = false;
            DataTable tableLvTrx = new DataTable();
            // Query variant 21 reads transactions for the date and employee. Only the first row's
            // leave code is reported, even if several leaves exist on that date.
            if (!OpenTableLeavTrx(ref DbConn, "", DateUtil.GetAdsDate(sDate), sEmpNo, "", "", "", ref tableLvTrx, 21)) return false;
            else if (tableLvTrx.Rows.Count > 0)
            {
                DataRow rowLvTrx = tableLvTrx.Rows[0];
                sLeaveCode = rowLvTrx["LEAVE_CODE"].ToString().Trim();
                bReturn = true;
                return true;
            }
            return true;
        }/// <summary>
        /// CHECK HAS LEAVE
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="sDate">Date</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="sLeaveCode">Leave Code</param>
        /// <param name="day">OUt the day</param>
        /// <returns>True or false</returns>
        public bool CheckHasLeave(ref DbConnect DbConn, string sDate, string sEmpNo, out string sLeaveCode, out double day)
        {
            sLeaveCode = "";
            day = 0.0;
            DataTable tableLvTrx = new DataTable();
            // Uses the same variant 21 lookup as the bool overload, but reports an amount instead
            // of a flag.
            if (!OpenTableLeavTrx(ref DbConn, "", DateUtil.GetAdsDate(sDate), sEmpNo, "", "", "", ref tableLvTrx, 21)) return false;
            else if (tableLvTrx.Rows.Count > 0)
            {
                DataRow rowLvTrx = tableLvTrx.Rows[0];
                sLeaveCode = rowLvTrx["LEAVE_CODE"].ToString().Trim();
                // DAY is used only when it parses and is positive. A positive HOUR then overwrites
                // it, so the value may be hours. For example, DAY 0.5 and HOUR 4 give 4.
                if (Lorrerex.DataUtil.Misc.IsDouble(rowLvTrx["DAY"].ToString())) 
                    if (rowLvTrx["DAY"].ToDouble() > 0) day = rowLvTrx["DAY"].ToDouble();
                if (Lorrerex.DataUtil.Misc.IsDouble(rowLvTrx["HOUR"].ToString())) 
                    if (rowLvTrx["HOUR"].ToDouble() > 0) day = rowLvTrx["HOUR"].ToDouble();
                return true;
            }
            return true;
        }/// <summary>
        /// CHECK FRIDAY
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="sDate">Date</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="dHour">Hour</param>
        /// <param name="sLblMethod">Method</param>
        /// <param name="dReturn">Return</param>
        /// <returns>True or false</returns>
        public bool CheckFri(ref DbConnect DbConn, string sDate, string sEmpNo, double dHour,
            string sLblMethod, out double dReturn)
        {
            // The input hours are returned unchanged unless the date is a Friday and the method is
            // hourly.
            dReturn = dHour;
            if (sLblMethod == "H")
            {
                // The date is split into year, month and day through DateUtil and rebuilt, so the
                // weekday comes from those parts. Convert.ToInt16 throws on a part that is not
                // numeric.
                int cYear = Convert.ToInt16(DateUtil.GetDayMonthYear(sDate, "yy"));
                int cMonth = Convert.ToInt16(DateUtil.GetDayMonthYear(sDate, "mm"));
                int cDay = Convert.ToInt16(DateUtil.GetDayMonthYear(sDate, "dd"));
                DateTime dtStart = new DateTime(cYear, cMonth, cDay);
                string sDay = dtStart.DayOfWeek.ToString();
                // On a Friday, the HOUR of the first pay-group shift row for the employee replaces
                // the hours. With no row, the input hours stay.
                if (sDay == "Friday")
                {
                    DataTable tableLvPayGrpShiftEmployee = new DataTable();
                    if (!OpenTableLvPayGrpShiftEmployee(ref DbConn, sEmpNo, ref tableLvPayGrpShiftEmployee, 1))
                    {
                        dHour = 0;
                        return false;
                    }
                    if (tableLvPayGrpShiftEmployee.Rows.Count > 0)
                    {
                        DataRow rowLvPayGrpShiftEmployee = tableLvPayGrpShiftEmployee.Rows[0];
                        dReturn = Convert.ToDouble(rowLvPayGrpShiftEmployee["HOUR"].ToString().Trim());
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// GET C. ANNUAL
        /// </summary>
        /// <param name="sDate">Date</param>
        /// <param name="iAMPM">AM PM</param>
        /// <returns>Annual</returns>
        public double GetCAnnu(string sDate, int iAMPM)
        {
            // The date is rebuilt from DateUtil's year, month and day parts so that DayOfWeek can
            // be read.
            int cYear = Convert.ToInt16(DateUtil.GetDayMonthYear(sDate, "yy"));
            int cMonth = Convert.ToInt16(DateUtil.GetDayMonthYear(sDate, "mm"));
            int cDay = Convert.ToInt16(DateUtil.GetDayMonthYear(sDate, "dd"));
            DateTime dtStart = new DateTime(cYear, cMonth, cDay);
            string sDay = dtStart.DayOfWeek.ToString();
            // A Friday counts 0 whatever the half-day flag is. Otherwise any positive iAMPM means
            // 0.5 and zero or negative means 1. For example, a Monday with iAMPM 1 gives 0.5.
            if (sDay == "Friday")
                return 0;
            if (iAMPM > 0)
                return 0.5;
            return 1;
        }/// <summary>
        /// CHECK CHILD
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="sCboLeaveCode">Leave Code</param>
        /// <param name="sChild">Child</param>
        /// <param name="sChildNationality">Child Nationality</param>
        /// <param name="sChildYear">Child Year</param>
        /// <param name="sChildMaxByEmp">Child max by</param>
        /// <param name="sChildMaxNo">Child Max No</param>
        /// <param name="sCurrentEntitle">Current Entitle</param>
        /// <param name="sNoOfDay">No of Day</param>
        /// <param name="sStartDate">Start Date</param>
        /// <param name="sMethod">Method</param>
        /// <param name="sHour">Hour</param>
        /// <param name="bReturn">Out return</param>
        /// <param name="bShowMsgBox">Out message</param>
        /// <returns>True or false</returns>
        public bool CheckChild(ref DbConnect DbConn, string sEmpNo, string sCboLeaveCode, string sChild,
            string sChildNationality, string sChildYear, string sChildMaxByEmp,
            string sChildMaxNo, string sCurrentEntitle, string sNoOfDay, string sStartDate, string sMethod, string sHour, out bool bReturn, ref bool bShowMsgBox)
        {
            // In this method bReturn is true both for the "no child" case and for a pass, and
            // false when a limit is exceeded. bShowMsgBox says whether ErrMsg should be shown.
            bReturn = false;
            bShowMsgBox = false;
            // A blank sChild means no qualifying child. The message adds the lowercase nationality
            // description only when sChildNationality is given.
            if (sChild.Trim() == "")
            {
                string str3 = "!";
                string str;
                // A failed code lookup returns false before any message is built.
                bool bReturn4 = GetCodeDescription(ref DbConn, sChildNationality, "NAT", "", out str);
                if (!bReturn4)
                    return bReturn4;
                if (sChildNationality != "")
                    str3 = " or in nationality " + str.ToLower() + "!";
                this.ErrMsg = "You have no child under " + sChildYear + " years old" + str3;
                bReturn = true;
                bShowMsgBox = true;
                return true;
            }
            else
            {
                string sCurrentYear = WebUtil.LoginSession.Year;
                string sCurrentMonth = WebUtil.LoginSession.Month;
                string sYearStart = WebUtil.LoginSession.Year + "-01-01";
                string sYearEnd = WebUtil.LoginSession.Year + "-12-31";
                string sUnits = string.Empty;
                // The SQL aggregate depends on the method: days for "W" or "C", hours for "H". Any
                // other method leaves it empty.
                if (sMethod == "W" || sMethod == "C")
                    sUnits = "sum(DAY)";
                else
                    if (sMethod == "H")
                    sUnits = "sum(HOUR)";
                // The yearly and lifetime limits run only when a child age limit is given.
                if (sChildYear != "")
                {
                    double dbNoOfDayTakenEmpInCurrentY = 0;
                    DataTable tableEmpLeave = new DataTable();
                    // Query variant 17 totals the employee's use of this leave code in the login
                    // year. A blank UNITS, for example when there are no rows, leaves 0.
                    bool bReturn2 = OpenTableEmpLeave(ref DbConn, sEmpNo, sCboLeaveCode, sCurrentYear, "", sUnits, ref tableEmpLeave, 17);
                    if (!bReturn2)
                    {
                        bReturn = false;
                        bShowMsgBox = true;
                        return false;
                    }
                    if (tableEmpLeave.Rows.Count > 0)
                    {
                        DataRow rowEmpLeave = tableEmpLeave.Rows[0];
                        if (rowEmpLeave["UNITS"].ToString().Trim() != "")
                            dbNoOfDayTakenEmpInCurrentY = Convert.ToDouble(rowEmpLeave["UNITS"].ToString());
                    }
                    double dbNoOfDayTakenEmpInCurrentY2 = 0;
                    tableEmpLeave.Clear();
                    // Query variant 18 reads a second total into a separate figure. It is added to
                    // the yearly one only for the lifetime limit.
                    bReturn2 = OpenTableEmpLeave(ref DbConn, sEmpNo, sCboLeaveCode, sCurrentYear, "", sUnits, ref tableEmpLeave, 18);
                    if (!bReturn2)
                    {
                        bReturn = false;
                        bShowMsgBox = true;
                        return false;
                    }
                    if (tableEmpLeave.Rows.Count > 0)
                    {
                        DataRow rowEmpLeave = tableEmpLeave.Rows[0];
                        if (rowEmpLeave["UNITS"].ToString().Trim() != "")
                            dbNoOfDayTakenEmpInCurrentY2 = Convert.ToDouble(rowEmpLeave["UNITS"].ToString());
                    }
                    double dbNoOfDayTaken = 0;
                    // The requested amount is the day count or the hours, matching the aggregate
                    // chosen above. Other methods request 0.
                    if (sMethod == "W" || sMethod == "C") dbNoOfDayTaken = Convert.ToDouble(sNoOfDay.Trim());
                    else
                        if (sMethod == "H")
                        dbNoOfDayTaken = Convert.ToDouble(sHour.Trim());
                    // Yearly limit: for example, an entitlement of 7 with 5 taken and 3 requested
                    // gives 8 > 7, so it is rejected.
                    if (sCurrentEntitle != "")
                    {
                        double dbCurrentEntitle = Convert.ToDouble(sCurrentEntitle);
                        if (dbNoOfDayTakenEmpInCurrentY + dbNoOfDayTaken > dbCurrentEntitle)
                        {
                            ErrMsg = sCboLeaveCode.Trim() + " taken has exceeded the limit. (" + dbCurrentEntitle.ToString() + " days/year).";
                            bReturn = false;
                            bShowMsgBox = true;
                            return true;
                        }
                        if (sChildYear != "")
                        {
                            // The lifetime limit is the entitlement multiplied by the age limit.
                            // For example, 7 × 7 = 49, compared with both totals plus the request.
                            int iAge = Convert.ToInt16(sChildYear);
                            double dbLife = dbCurrentEntitle * iAge;
                            if (dbNoOfDayTakenEmpInCurrentY2 + dbNoOfDayTakenEmpInCurrentY + dbNoOfDayTaken > dbLife)
                            {
                                ErrMsg = sCboLeaveCode.Trim() + " taken has exceeded the limit. (" + dbLife.ToString() + " days/life)";
                                bReturn = false;
                                bShowMsgBox = true;
                                return true;
                            }
                        }
                    }
                }
                // For the per-child limit, sChildMaxByEmp wins over sChildMaxNo when both are
                // given.
                if (sChildMaxByEmp != "" || sChildMaxNo != "")
                {
                    int iMaxDay = 0;
                    if (sChildMaxNo != "")
                        iMaxDay = Convert.ToInt16(sChildMaxNo);
                    if (sChildMaxByEmp != "")
                        iMaxDay = Convert.ToInt16(sChildMaxByEmp);
                    double dbNoOfDayTakenEmp = 0;
                    DataTable tableEmpLeave = new DataTable();
                    // Per-child use is always summed in days and filtered by sChild through
                    // variant 1, even for hourly requests.
                    bool bReturn2 = OpenTableEmpLeave(ref DbConn, sEmpNo, sCboLeaveCode, sCurrentYear, sChild, "sum(DAY)", ref tableEmpLeave, 1);
                    if (!bReturn2)
                    {
                        bReturn = false;
                        bShowMsgBox = true;
                        return false;
                    }
                    if (tableEmpLeave.Rows.Count > 0)
                    {
                        DataRow rowEmpLeave = tableEmpLeave.Rows[0];
                        if (rowEmpLeave["UNITS"].ToString().Trim() != "")
                            dbNoOfDayTakenEmp = Convert.ToDouble(rowEmpLeave["UNITS"].ToString());
                    }
                    double dbNoOfDayInput = Convert.ToDouble(sNoOfDay.Trim());
                    // For example, 3 days used plus 2 requested against a maximum of 4 is over the
                    // limit. This branch returns false together with the message.
                    if (dbNoOfDayTakenEmp + dbNoOfDayInput > iMaxDay)
                    {
                        ErrMsg = "Days taken exceed maximum no of day (per child).";
                        bReturn = false;
                        bShowMsgBox = true;
                        return false;
                    }
                }
                // Passing every active limit gives bReturn true.
                bReturn = true;
                return true;
            }
        }/// <summary>
        /// GET EMPLOYEE ENTITLE ANNUAL
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="sYear">Year</param>
        /// <returns>TXTOTAL, TXBF, TXENTITLE, TXTAKE, TXBALANCE, TXADJU</returns>
        public Tuple<string, string, string, string, string, string> GetEmpEntitleANNU
            (ref DbConnect DbConn, string sEmpNo, string sYear)
        {
            string TXTOTAL = "";
            string TXBF = "";
            string TXENTITLE = "";
            string TXTAKE = "";
            string TXBALANCE = "";
            string TXADJU = "";
            // Reads the December "ANNU" balance row for the employee and year. Null inputs become
            // empty strings, and single quotes are doubled as SQL literals require.
            string sSql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE,TXADJU " +
                "from EMP_LVTX where EMPCODE = '" + (sEmpNo ?? "").Replace("'", "''") + "' and LEAVE_CODE = 'ANNU' and " +
                "YEAR = '" + (sYear ?? "").Replace("'", "''") + "' and MONTH = '12'";
            IDataReader dataReader = null;
            // On failure the connection's error is copied to ErrMsg and six empty strings are
            // returned, so callers cannot tell a failure from a missing row except through ErrMsg.
            bool blnReturn2 = DbConn.FillReader(sSql, false, ref dataReader);
            if (!blnReturn2)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return Tuple.Create("", "", "", "", "", "");
            }
            // Only the first row is read. With no row, all six values stay empty.
            if (dataReader.Read())
            {
                TXTOTAL = dataReader[0].ToString().Trim();
                TXBF = dataReader[1].ToString().Trim();
                TXENTITLE = dataReader[2].ToString().Trim();
                TXTAKE = dataReader[3].ToString().Trim();
                TXBALANCE = dataReader[4].ToString().Trim();
                TXADJU = dataReader[5].ToString().Trim();
            }
            // The reader is closed on the success path after reading.
            dataReader.Close();
            dataReader.Dispose();
            return Tuple.Create(TXTOTAL, TXBF, TXENTITLE, TXTAKE, TXBALANCE, TXADJU);
        }/// <summary>
        /// CHECK BACK DAY
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="sStartDate">Start Date</param>
        /// <param name="sEntpSubSql">Sub sql</param>
        /// <param name="objLeaveClass">Leave Class</param>
       /// <param name="bCheckBackDayReturn">Sub sBackDayReturn</param>
        /// <returns>True or false</returns>
        public bool CheckBackDay(ref DbConnect DbConn, string sEmpNo, string sStartDate, string sEntpSubSql, LeaveClass objLeaveClass, out bool bCheckBackDayReturn)
        {
            // Counts days from the start date up to yesterday; the loop stops before today. A
            // start date of today or later gives 0.
            DateTime dtDate1 = DateUtil.GetDate(sStartDate);
            DateTime dtDate2 = DateTime.Today.Date;
            // The result starts true and is overwritten only after every query succeeds, so a
            // false return leaves it true.
            bCheckBackDayReturn = true;
            double dbDay = 0.0;
            string sLeaveCode;
            for (DateTime dtDate = dtDate1; dtDate < dtDate2; dtDate = dtDate.AddDays(1.0))
            {
                // RealBackDay "2" counts every calendar day, with no leave or workday lookups.
                if (ELeaveSession.RealBackDay == "2")
                {
                    dbDay += 1.0;
                }
                else
                {
                    bool blnReturn2;
                    if (!CheckHasLeave(ref DbConn, dtDate.ToShortDateString(), sEmpNo, out sLeaveCode, out blnReturn2))
                        return false;
                    // Otherwise a date that already has leave is skipped, unless RealBackDay is
                    // "1". Other dates count as 1 when CheckWorkDay gives more than 0, so a half
                    // day still adds a whole 1.
                    if (blnReturn2 && ELeaveSession.RealBackDay != "1")
                    {
                    }
                    else
                    {
                        double workDay = 0.0;
                        if (!CheckWorkDay(ref DbConn, dtDate.ToShortDateString(), sEmpNo, objLeaveClass, out workDay))
                            return false;
                        if (workDay > 0.0)
                            dbDay += 1.0;
                    }
                }
            }
            double dbPreventApply = 0;
            DataTable tableCode = new DataTable();
            // PREVENT_APPLY comes from the leave code record through query variant 7, filtered by
            // sEntpSubSql. Convert.ToInt16 needs a whole number.
            bool bReturn2 = OpenTableCode(ref DbConn, "", objLeaveClass.ddlLeaveCode, "", "", sEntpSubSql, ref tableCode, 7);
            if (!bReturn2) return false;
            if (tableCode.Rows.Count > 0)
            {
                DataRow rowCode = tableCode.Rows[0];
                if (rowCode["PREVENT_APPLY"].ToString().Trim() != "")
                    dbPreventApply = Convert.ToInt16(rowCode["PREVENT_APPLY"].ToString().Trim());
            }
            // The result is true only when the counted days reach a non-zero PREVENT_APPLY. For
            // example, a limit of 3 with 4 counted workdays gives true. A limit of 0 or a blank
            // one always gives false.
            if (dbDay >= dbPreventApply && dbPreventApply != 0.0)
                bCheckBackDayReturn = true;
            else
                bCheckBackDayReturn = false;
            return true;
        }/// <summary>
        /// CHECK ON LEAVE TODAY
        /// </summary>
        /// <param name="DbConn">Database connection</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="objLeave">Leave List</param>
        /// <param name="bReturn">Out return</param>
        /// <returns>True or false</returns>
        public bool CheckOnLeaveToday(ref DbConnect DbConn, string sEmpNo, LeaveItemList objLeave, out bool bReturn)
        {
            bReturn = false;
            bool flag = false;
            string SftWodrker = "";
            string sLeaveCode = "";
            DataTable dataTable = null;
            // Query variant 19 is given only the employee, and its rows are assigned into the
            // table variable. A failure returns false with the result false.
            bool flag2 = OpenTableLeavTrx(ref DbConn, "", "", sEmpNo, "", "", "", ref dataTable, 19);   
            if (!flag2) return false;
            DataTable dataTable2;
            if (dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];
                // Any row starts as "on leave". The rules below can clear or set the flag again,
                // and later rules override earlier ones.
                flag = true;
                if (dataRow["DAY"] != null && Lorrerex.DataUtil.Misc.IsDouble(dataRow["DAY"]))
                {
                    // A half day on "AM" clears the flag. A half day on "PM" clears it only before
                    // noon, by local server time. A DAY below 0.5 also clears it.
                    if (dataRow["DAY"].ToString().Trim() == "0.5" && dataRow["AM_PM"].ToString().Trim() == "AM")
                        flag = false;
                    else
                        if (dataRow["DAY"].ToString().Trim() == "0.5" && dataRow["AM_PM"].ToString().Trim() == "PM" && DateTime.Now.Hour < 12)
                        flag = false;
                    else
                            if (dataRow["DAY"].ToDouble() < 0.5)
                        flag = false;
                }
                // When NoStinAmPm is "1", any 0.5 day clears the flag whatever its side.
                if (dataRow["DAY"].ToString().Trim() == "0.5" && ELeaveSession.NoStinAmPm == "1")
                    flag = false;
                // Positive hours below MaxHrPerDay (8 when unset) clear the flag, and hours at or
                // above it set it. For example, 4 hours against 8 clears it.
                if (dataRow["HOUR"] != null && Lorrerex.DataUtil.Misc.IsDouble(dataRow["HOUR"]))
                {
                    double dbMaxHrPerDay = (string.IsNullOrEmpty(ELeaveSession.MaxHrPerDay)) ?
                        8.0 : ELeaveSession.MaxHrPerDay.ToDouble();
                    if (dataRow["HOUR"].ToDouble() > 0 && dataRow["HOUR"].ToDouble() < dbMaxHrPerDay)
                        flag = false;
                    else
                            if (dataRow["HOUR"].ToDouble() >= dbMaxHrPerDay)
                        flag = true;
                }
                sLeaveCode = dataRow["LEAVE_CODE"].ToString().Trim();
                // With several rows, a DAY total of at least 0.5 sets the flag, overriding the
                // single-row rules. For example, two 0.25 rows give 0.5, so the flag is set.
                if (dataTable.Rows.Count > 1)
                {
                    double dbDay = 0.0;
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        if (Lorrerex.DataUtil.Misc.IsDouble(dr["DAY"].ToString().Trim()))
                            dbDay += Convert.ToDouble(dr["DAY"].ToString().Trim());
                    }
                    if (dbDay >= 0.5)
                        flag = true;
                }
            }
            dataTable2 = null;
            flag2 = OpenTableEmploymt(ref DbConn, sEmpNo, ref dataTable2, 1);
            if (!flag2) return false;
            if (dataTable2.Rows.Count > 0)
            {
                DataRow dataRow2 = dataTable2.Rows[0];
                // The first column of the employment row is taken as the shift-worker flag.
                SftWodrker = dataRow2[0].ToString().Trim();

            }
            // For shift workers, SftWorkerCal "1" leaves the flag unchanged. In mode "2", today's
            // employee calendar entry sets the flag when GetWorkCodeValue returns 0 for its work
            // code.
            if (SftWodrker == "T")
            {
                if (ELeaveSession.SftWorkerCal == "1")
                {
                }
                else
                {
                    if (ELeaveSession.SftWorkerCal == "2")
                    {
                        DataTable dtCld = new DataTable();
                        if (!OpenTableEmpCld(ref DbConn, sEmpNo, DateUtil.GetAdsDate(DateTime.Now.ToShortDateString()), ref dtCld, 1))
                            return false;
                        if (dtCld.Rows.Count > 0)
                        {
                            DataRow rowCld = dtCld.Rows[0];
                            if (GetWorkCodeValue(rowCld["WORKCODE"].ToString().Trim()) == 0.0)
                                flag = true;
                        }
                        dtCld.Clear();
                        dtCld.Dispose();
                    }
                    else
                    {
                        // In the other modes, with the roster linked, an "OFF" entry for today
                        // sets the flag. Without the link the flag is unchanged.
                        if (ELeaveSession.LinkERoster == "1")
                        {
                            DataTable dtCld2 = new DataTable();
                            flag2 = OpenTableEmpCld2(ref DbConn, DateUtil.GetAdsDate(DateTime.Now.ToShortDateString()), sEmpNo, ref dtCld2, 1);
                            if (!flag2) return false;
                            if (dtCld2.Rows.Count > 0)
                            {
                                DataRow rowCld = dtCld2.Rows[0];
                                if (rowCld["WORKCODE"].ToString().Trim() == "OFF")
                                    flag = true;
                            }
                        }
                        else
                        {
                        }
                    }
                }
            }
            else
            {
                // Non-shift workers always consult today's employee calendar, and a work code
                // valued at 0 sets the flag.
                DataTable dtCld = new DataTable();
                if (!OpenTableEmpCld(ref DbConn, sEmpNo, DateUtil.GetAdsDate(DateTime.Now.ToShortDateString()), ref dtCld, 1))
                    return false;
                if (dtCld.Rows.Count > 0)
                {
                    DataRow rowCld = dtCld.Rows[0];
                    if (GetWorkCodeValue(rowCld["WORKCODE"].ToString().Trim()) == 0.0)
                        flag = true;
                }
                dtCld.Clear();
                dtCld.Dispose();
            }
            // Finally, when a leave list is given and GetNoStinInRequired returns true for the
            // first row's leave code, the flag is cleared regardless of every earlier rule.
            if (objLeave != null)
                if (GetNoStinInRequired(objLeave, sLeaveCode))
                    flag = false;
            bReturn = flag;
            return true;
        }
    }
}

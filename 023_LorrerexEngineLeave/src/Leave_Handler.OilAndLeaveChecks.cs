/*
 * Rebuilds lieu balances, syncs adjustment totals and applies eligibility checks for one employee,
 * using the adapters this partial class shares (adpEmpLieu, adpLeaveTrx, adpEmpEnt, adpEmploymt,
 * adpEmpCld, adpEmpCld2). CalculateOIL works on EmpLieu rows for a leave code. It can first create
 * rows from approved transactions of the token's RO code, then zeroes taken amounts, then replays
 * the code's own approved transactions in date order against open balances. ReSetAdjuEmpEnt copies
 * summed EmpLieu adjustments into the EmpEnt row, and CheckOnLeaveToday decides whether an
 * employee counts as away today. CheckChildLv and CheckApplicableLeaveForEmployee can clear a
 * caller's bAppend flag. A failed query or parse stops a method with a coded message in ErrMsg.
 */
using System;
using System.Web;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Adapter;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        /// <summary>
        /// Returns false at the first failed adapter call, leaving any earlier deletes, inserts and
        /// updates in place, and true once every step finishes. The year window runs from January 1
        /// of the start year to December 31 of sYear.
        /// </summary>
        public bool CalculateOIL(TokenItem itmToken, LvCodeItem itmCode, EmployeeItem itmEmployee, string sYear)
        {
            // make sure each taken date match with oil balance

            EmpLieuAdapter.Parameter paramELieu;
            LeaveTrxAdapter.Parameter paramLeaveTrx;

            DataTable dtEmpLieu = new DataTable();
            string sStartYear = sYear;
            // Method "H" tracks lieu in hours, so balances come from LVHOUR; any other method uses
            // LVDAY. This column name is also spliced into the SQL expressions passed as
            // BalanceCustom and TakenCustom below.
            string sBalanceColumn = "LVDAY";
            if (itmCode.Method == "H") sBalanceColumn = "LVHOUR";
            // A non-empty OILStartYear widens the window backwards, so balances earned in earlier
            // years can still be consumed in sYear.
            if (itmToken.OILStartYear != "") sStartYear = itmToken.OILStartYear;

            // The RO step runs only when the token names an RO code and this leave code is the
            // first entry of the comma-separated OILLvCode list, so one code in the list owns the
            // RO-derived rows.
            if (itmToken.ROLvCode != "" && !string.IsNullOrEmpty(itmToken.OILLvCode) && itmToken.OILLvCode.Split(',')[0] == itmCode.Code)
            {
                // Remove all OIL could  // shows wrong balance report monthly
                paramELieu = new EmpLieuAdapter.Parameter();
                // The delete is limited to rows linked with "L" whose remarks are not "@Extended"
                // inside the window, so the regeneration below cannot duplicate them while
                // extended rows survive.
                paramELieu.Query.EtcLink = "L";
                paramELieu.Query.Remarks = "Not@Extended";
                paramELieu.Query.LeaveCode = itmCode.Code;
                paramELieu.Query.EmpNo = itmEmployee.EmpNo;

                paramELieu.Query.geLeaveDate = sStartYear + "-01-01";
                paramELieu.Query.leLeaveDate = sYear + "-12-31";
                paramELieu.Query.AdjuType = "OneNull";

                if (!adpEmpLieu.Delete(paramELieu))
                {
                    ErrMsg = adpEmpLieu.ErrMsg + "-04195";
                    return false;
                }

                paramELieu = null;

                // Append OIL by taken dates for RO

                paramLeaveTrx = new LeaveTrxAdapter.Parameter();
                // Reads the date, day, hour and AM/PM of approved RO transactions whose year falls
                // between the start year and sYear.
                paramLeaveTrx.Field = LeaveTrxAdapter.Field.DateDayHourAmpm;
                paramLeaveTrx.Query.Approved = "Y";
                paramLeaveTrx.Query.geYear = sStartYear.ToInt();
                paramLeaveTrx.Query.leYear = sYear.ToInt();
                paramLeaveTrx.Query.LeaveCode = itmToken.ROLvCode;
                paramLeaveTrx.Query.EmpNo = itmEmployee.EmpNo;

                dtEmpLieu = new DataTable();
                if (!adpLeaveTrx.Open(ref dtEmpLieu, paramLeaveTrx))
                {
                    ErrMsg = adpLeaveTrx.ErrMsg + "-04212";
                    return false;
                }
                foreach (DataRow dr in dtEmpLieu.Rows)
                {
                    // Rows with a blank date are skipped because both the EmpLieu lookup key and
                    // the expiry calculation depend on it.
                    if (dr["DATE"] != null && !string.IsNullOrEmpty(dr["DATE"].ToString().Trim()))
                    {
                        string sLeaveDate = Lorrerex.DataUtil.DateUtil.GetAdsDate(dr["DATE"].ToString().Trim());
                        string sId = string.Empty;
                        string sAmPm = dr["AM_PM"].ToString().Trim();
                        bool xExist = false;

                        paramELieu = new EmpLieuAdapter.Parameter();
                        paramELieu.Field = EmpLieuAdapter.Field.IdRemark;
                        paramELieu.Query.AdjuType = "OneNull";
                        // Turns a list such as "A,B" into "A','B" so it can sit inside a quoted IN
                        // list and match a row under any OIL code.
                        paramELieu.Query.inLeaveCode = itmToken.OILLvCode.Replace(",", "','");
                        paramELieu.Query.EmpNo = itmEmployee.EmpNo;
                        paramELieu.Query.LeaveDate = sLeaveDate;

                        // An empty AM/PM is sent as the text "NULL" so the lookup matches full-day
                        // rows with no AM/PM value.
                        if (!string.IsNullOrEmpty(sAmPm))
                            paramELieu.Query.AmPm = sAmPm;
                        else
                            paramELieu.Query.AmPm = "NULL";

                        DataTable dtELieu = new DataTable();
                        if (!adpEmpLieu.Open(ref dtELieu, paramELieu))
                        {
                            ErrMsg = adpEmpLieu.ErrMsg + "-04240";
                            return false;
                        }
                        // Any matching row blocks a new insert. An "@Extended" match also supplies
                        // the ID whose balance is reset in the else branch.
                        if (dtELieu.Rows.Count > 0) xExist = true;
                        DataRow[] dr2 = dtELieu.Select("REMARKS = '@Extended'");
                        if (dr2.Length != 0)
                        {
                            xExist = true;
                            sId = dr2[0]["ID"].ToString().Trim();
                        }
                        paramELieu = null;
                        dtELieu.Clear();
                        dtELieu.Dispose();

                        // Only a date with no existing lieu row of any OIL code gets a new row, so
                        // each RO date yields at most one row.
                        if (!xExist)
                        {
                            string sLvDay = "null";
                            if (!dr.IsNull("DAY") && !string.IsNullOrEmpty(dr["DAY"].ToString()))
                                sLvDay = dr["DAY"].ToString();

                            string sLvHour = "null";
                            // Hours are stored only for hour-based codes. For day-based codes
                            // LVHOUR stays unset.
                            if (!dr.IsNull("HOUR") && !string.IsNullOrEmpty(dr["HOUR"].ToString()) && itmCode.Method == "H")
                                sLvHour = dr["HOUR"].ToString();

                            string sExpiredDate = "null";
                            // Expiry is the RO date plus RODayExpire days; for example, a value of
                            // "30" puts expiry thirty days after the RO date. An empty setting
                            // leaves the expiry unset.
                            if (itmToken.RODayExpire != "")
                            {
                                DateTime dtRODate = Lorrerex.DataUtil.DateUtil.GetDate(dr["DATE"].ToString());
                                dtRODate = dtRODate.AddDays(Convert.ToDouble(itmToken.RODayExpire));
                                sExpiredDate = dtRODate.Date.ToString("yyyy-MM-dd");
                            }

                            paramELieu = new EmpLieuAdapter.Parameter();
                            paramELieu.Query.EmpNo = itmEmployee.EmpNo;
                            paramELieu.Query.LeaveCode = itmCode.Code;
                            paramELieu.Query.LeaveDate = sLeaveDate;
                            paramELieu.Query.LvDay = sLvDay.ToDouble();
                            paramELieu.Query.LvHour = sLvHour.ToDouble();
                            paramELieu.Query.AmPm = sAmPm;
                            paramELieu.Query.Approval = "Y";
                            paramELieu.Query.Taken = 0;
                            // A new row starts fully unused: taken 0 and balance equal to its day
                            // amount, or its hour amount for method "H".
                            paramELieu.Query.Balance = sLvDay.ToDouble();
                            if (itmCode.Method == "H") paramELieu.Query.Balance = sLvHour.ToDouble();
                            if (sExpiredDate != "null") paramELieu.Query.ExpiredDate = sExpiredDate;
                            paramELieu.Query.EtcLink = "L";
                            if (!adpEmpLieu.Insert(paramELieu))
                            {
                                ErrMsg = adpEmpLieu.ErrMsg + "-04296";
                                return false;
                            }
                            paramELieu = null;
                        }
                        else
                        {
                            // adjustment //
                            if (!string.IsNullOrEmpty(sId))
                            {
                                // An extended row already exists for this date, so instead of
                                // inserting, its taken count is zeroed and its balance is set from
                                // the day or hour column.
                                paramELieu = new EmpLieuAdapter.Parameter();
                                paramELieu.Query.Id = sId.ToInt();
                                paramELieu.Query.Taken = 0;
                                paramELieu.Query.BalanceCustom = sBalanceColumn;
                                if (!adpEmpLieu.Update(paramELieu))
                                {
                                    ErrMsg = adpEmpLieu.ErrMsg + "-04313";
                                    return false;
                                }
                                paramELieu = null;
                            }
                        }
                    }
                }
                paramLeaveTrx = null;
                dtEmpLieu.Clear();
                dtEmpLieu.Dispose();
            }

            // Reset balances & taken for OIL
            paramELieu = new EmpLieuAdapter.Parameter();
            // Resets every lieu row of this code that has a day value (and an hour value for
            // method "H") to taken 0 with balance equal to its full amount. The replay below then
            // starts from clean balances on each run.
            paramELieu.Field = EmpLieuAdapter.Field.IdRemark;
            paramELieu.Query.EmpNo = itmEmployee.EmpNo;
            paramELieu.Query.LeaveCode = itmCode.Code;
            paramELieu.Query.AdjuType = "OneNull";
            paramELieu.Query.LvDayCustom = "NOTNULL";
            if (itmCode.Method == "H") paramELieu.Query.LvHourCustom = "NOTNULL";

            DataTable dtELieu2 = new DataTable();
            if (!adpEmpLieu.Open(ref dtELieu2, paramELieu))
            {
                ErrMsg = adpEmpLieu.ErrMsg + "-04341";
                return false;
            }
            paramELieu = null;
            // One parameter object serves every update in the loop; only Id changes per row, so
            // taken and the balance expression stay the same for all rows.
            paramELieu = new EmpLieuAdapter.Parameter();
            paramELieu.Query.BalanceCustom = sBalanceColumn;
            paramELieu.Query.Taken = 0;
            foreach (DataRow dr in dtELieu2.Rows)
            {
                paramELieu.Query.Id = dr["ID"].ToInt();
                if (!adpEmpLieu.Update(paramELieu))
                {
                    ErrMsg = adpEmpLieu.ErrMsg + "-04356";
                    return false;
                }
            }
            paramELieu = null;
            dtELieu2.Clear();
            dtELieu2.Dispose();

            // Taken RO/INL/OT for OIL //

            paramLeaveTrx = new LeaveTrxAdapter.Parameter();
            // Transactions of this code are read in date order so earlier leave consumes lieu
            // balances first.
            paramLeaveTrx.Field = LeaveTrxAdapter.Field.DateDayHourAmpm;
            paramLeaveTrx.Query.Approved = "Y";
            paramLeaveTrx.Query.EmpNo = itmEmployee.EmpNo;
            paramLeaveTrx.Query.LeaveCode = itmCode.Code;
            paramLeaveTrx.Query.geYear = sStartYear.ToInt();
            paramLeaveTrx.Query.leYear = sYear.ToInt();
            paramLeaveTrx.OrderBy = LeaveTrxAdapter.OrderBy.Date;

            DataTable dt_Lv = new DataTable();
            if (!adpLeaveTrx.Open(ref dt_Lv, paramLeaveTrx))
            {
                ErrMsg = adpLeaveTrx.ErrMsg + "-04376";
                return false;
            }
            foreach (DataRow dr in dt_Lv.Rows)
            {
                string sDay = dr["DAY"].ToString().Trim();
                string sHour = dr["HOUR"].ToString().Trim();
                string sAmPm = dr["AM_PM"].ToString().Trim();
                // The normalised date string is the reference written onto lieu rows, and the same
                // value is later used to find rows already charged for this date.
                string sReference = Lorrerex.DataUtil.DateUtil.GetDateStr(dr["DATE"].ToString().Trim());
                string sLeaveDate = Lorrerex.DataUtil.DateUtil.GetAdsDate(sReference);
                string sNewReference = sReference + " " + sAmPm;

                string sTag = string.Empty;
                // The amount to charge is hours for hour-based codes when present, otherwise days.
                // A transaction with neither is skipped.
                if (!string.IsNullOrEmpty(sHour) && itmCode.Method == "H")
                    sTag = sHour;
                else if (!string.IsNullOrEmpty(sDay))
                    sTag = sDay;

                if (sTag != "")
                {
                    double dLvDay = Convert.ToDouble(sTag);
                    string sELId = "";
                    double dBalance = 0;
                    double dTaken = 0;
                    string sRefer = "";
                    DateTime dtYr = new DateTime(sYear.ToInt(), 12, 31);
                    bool bRefCounted = false;

                    // Each pass charges the remaining amount against one lieu row until nothing is
                    // left or no row has balance. Example: 1.5 days against rows of 1 and 1. The
                    // first row gets taken 1 and balance 0, leaving 0.5. The second row gets taken
                    // 0.5 and balance LVDAY - 0.5, and the remainder drops to -0.5, ending the
                    // loop.
                    while (dLvDay > 0)
                    {
                        // Take existing same date, then minus day by day

                        paramELieu = new EmpLieuAdapter.Parameter();
                        // Sums the taken amount of rows in the window whose reference matches this
                        // transaction's date, i.e. what was already charged for it.
                        paramELieu.Field = EmpLieuAdapter.Field.SUMTAKEN;
                        paramELieu.Query.LeaveCode = itmCode.Code;
                        paramELieu.Query.EmpNo = itmEmployee.EmpNo;
                        paramELieu.Query.geLeaveDate = sStartYear + "-01-01";
                        paramELieu.Query.leLeaveDate = sYear + "-12-31";
                        paramELieu.Query.Reference = sReference;
                        paramELieu.Query.AdjuType = "OneNull";

                        DataTable dtOil = new DataTable();
                        if (!adpEmpLieu.Open(ref dtOil, paramELieu))
                        {
                            ErrMsg = adpEmpLieu.ErrMsg + "-04418";
                            return false;
                        }

                        dTaken = 0;
                        if (dtOil.Rows.Count > 0)
                        {
                            if (dtOil.Rows[0]["TAKEN"].ToString().Trim() != "")
                                dTaken = Math.Round(Convert.ToDouble(dtOil.Rows[0]["TAKEN"].ToString().Trim()), 2);
                        }

                        paramELieu = null;
                        dtOil.Clear();
                        dtOil.Dispose();

                        // On the first pass only, for day-based codes with OILAdvCheck not "1", an
                        // amount already charged to this date reduces what is left to charge. This
                        // keeps it from being counted twice.
                        if (!bRefCounted && dTaken > 0 && itmCode.Method != "H" && itmToken.OILAdvCheck != "1")
                        {
                            bRefCounted = true;
                            dLvDay = Math.Round(dLvDay - dTaken, 2);
                        }
                        else
                        {
                            // Setting the flag here as well ensures the already-charged shortcut
                            // can apply at most once per transaction.
                            bRefCounted = true;
                            // Take oil taken refs beyond leave date

                            paramELieu = new EmpLieuAdapter.Parameter();
                            // Picks candidate rows with positive balance whose expiry is unset or
                            // not before the leave date, ordered by leave date; only the first row
                            // returned is used.
                            paramELieu.Field = EmpLieuAdapter.Field.IdBalTakeRef;
                            paramELieu.Query.LeaveCode = itmCode.Code;
                            paramELieu.Query.EmpNo = itmEmployee.EmpNo;
                            paramELieu.Query.geLeaveDate = sStartYear + "-01-01";
                            paramELieu.Query.leLeaveDate = sYear + "-12-31";
                            paramELieu.Query.gBalance = "0";
                            paramELieu.Query.AdjuType = "OneNull";
                            paramELieu.Query.nullgeExpiredDate = sLeaveDate;
                            paramELieu.OrderBy = EmpLieuAdapter.OrderBy.LeaveDate;

                            dtOil = new DataTable();
                            if (!adpEmpLieu.Open(ref dtOil, paramELieu))
                            {
                                ErrMsg = adpEmpLieu.ErrMsg + "-04455";
                                return false;
                            }
                            sELId = "";
                            dBalance = 0;
                            dTaken = 0;
                            sRefer = "";
                            // With no candidate, sELId stays empty and the loop exits below,
                            // leaving any remainder uncharged.
                            if (dtOil.Rows.Count > 0)
                            {
                                DataRow drOil = dtOil.Rows[0];

                                sELId = drOil["ID"].ToString().Trim();

                                if (drOil["BALANCE"].ToString().Trim() != "")
                                    dBalance = Math.Round(Convert.ToDouble(drOil["BALANCE"].ToString().Trim()), 2);

                                if (drOil["TAKEN"].ToString().Trim() != "")
                                    dTaken = Math.Round(Convert.ToDouble(drOil["TAKEN"].ToString().Trim()), 2);

                                sRefer = drOil["REFERENCE"].ToString().Trim();
                            }
                            paramELieu = null;
                            dtOil.Clear();
                            dtOil.Dispose();

                            if (sELId != "")
                            {
                                // existing balance larger or equal than RO days //
                                paramELieu = new EmpLieuAdapter.Parameter();
                                paramELieu.Query.Id = sELId.ToInt();

                                // The row was already partly used. If the remainder exceeds its
                                // balance, taken becomes the full column value and balance 0.
                                // Otherwise the remainder is added to taken and balance becomes
                                // the column minus the new taken. Either way this date is appended
                                // to the reference list.
                                if (dTaken > 0)
                                {
                                    if (dLvDay > dBalance)
                                    {
                                        paramELieu.Query.TakenCustom = sBalanceColumn;
                                        paramELieu.Query.Balance = 0;
                                        paramELieu.Query.Reference = sRefer + "," + sReference;
                                    }
                                    else
                                    {
                                        paramELieu.Query.TakenCustom = "TAKEN + " + dLvDay.ToString();
                                        paramELieu.Query.BalanceCustom = sBalanceColumn + " - (TAKEN + " + dLvDay.ToString() + ")";
                                        paramELieu.Query.Reference = sRefer + "," + sReference;
                                    }
                                }
                                else
                                {
                                    // Unused row: taken becomes either the whole balance or the
                                    // remainder, whichever is smaller, and the reference is
                                    // replaced by this date alone.
                                    if (dLvDay > dBalance)
                                    {
                                        paramELieu.Query.Taken = dBalance;
                                        paramELieu.Query.Balance = 0;
                                        paramELieu.Query.Reference = sReference;
                                    }
                                    else
                                    {
                                        paramELieu.Query.Taken = dLvDay;
                                        paramELieu.Query.BalanceCustom = sBalanceColumn + " - " + dLvDay.ToString();
                                        paramELieu.Query.Reference = sReference;
                                    }
                                }
                                if (!adpEmpLieu.Update(paramELieu))
                                {
                                    ErrMsg = adpEmpLieu.ErrMsg + "-04517";
                                    return false;
                                }
                            }
                            else
                            {
                                // No open balance is left, so the rest of this transaction stays
                                // uncharged and processing moves to the next transaction.
                                break;
                            }
                            // minus balance from total day by day
                            dLvDay = Math.Round(dLvDay - dBalance, 2);
                        }
                    }
                }
            }

            paramLeaveTrx = null;
            dt_Lv.Clear();
            dt_Lv.Dispose();
            return true;
        }

        /// <summary>
        /// Leaves bAppend unchanged or sets it to false, never to true, so the caller's starting
        /// value counts. sText gains an age note. Returns false only when a parse or conversion
        /// throws.
        /// </summary>
        public bool CheckChildLv(TokenItem itmToken, MiscItem itmMisc, ref bool bAppend, ref string sText)
        {
            try
            {
                // Date, year and DOB are parsed up front, so a malformed value jumps to the catch
                // block and the method returns false.
                DateTime dtLv = Convert.ToDateTime(itmMisc.Date);
                DateTime dtYr = new DateTime(Convert.ToInt32(itmMisc.Year), 12, 31);
                DateTime dtDob = Convert.ToDateTime(itmMisc.DOB);

                if (itmMisc.DOB != "")
                {
                    // "Calendar" counts the age as the leave year minus the birth-year value,
                    // never below 0; a birth year five below the leave year gives 5. The code is
                    // excluded only when that age exceeds ChildYear.
                    if (itmMisc.ChildAgeMeth == "Calendar")
                    {
                        int iBirthYear = Convert.ToInt32(itmMisc.Year);
                        int iDobYear = Convert.ToInt32(Lorrerex.DataUtil.DateUtil.GetDayMonthYear(itmMisc.DOB, "yy"));
                        int iYears = 0;

                        while (iDobYear + iYears < iBirthYear)
                            iYears++;

                        sText = sText + " [Age: " + iYears.ToString() + " Years Old]";

                        if (iYears > Convert.ToInt32(itmMisc.ChildYear))
                            bAppend = false;
                    }
                    else if (itmMisc.ChildAgeMeth == "Annivesary")
                    {
                        // "Annivesary" measures age in 365-day blocks: ts.Days / 365 truncates the
                        // days from DOB to December 31 of the year. For example, with ChildYear 12
                        // the window runs from 4380 to 4745 days, and iRltQuarter is 12 / 3 = 4.
                        TimeSpan ts = dtYr.Subtract(dtDob);

                        sText = sText + " [" + Lorrerex.DataUtil.DateUtil.ToYearMonthInText(ts) + " at 31 Dec " + itmToken.Year + "]";

                        int iRltYrStart = Convert.ToInt32(itmMisc.ChildYear) * 365;
                        int iRltYrEnd = (Convert.ToInt32(itmMisc.ChildYear) + 1) * 365;

                        int iRltYrMths = ts.Days / 365;
                        int iRltQuarter = Convert.ToInt32(itmMisc.ChildYear) / 3;

                        TimeSpan tsDb = dtYr.Subtract(dtDob);
                        TimeSpan tsDl = dtLv.Subtract(dtDob);

                        // Convert.ToInt32 on a double rounds to the nearest whole day rather than
                        // truncating.
                        int iRltDays = Convert.ToInt32(tsDb.TotalDays);
                        int iLvDays = Convert.ToInt32(tsDl.TotalDays);


                        // The code is excluded when the year-end age in whole 365-day blocks
                        // exceeds ChildYear. If the leave falls in the (start, end] window and
                        // after year end, it is excluded. If it falls more than iRltQuarter days
                        // past the window end, it is also excluded.
                        if (iRltYrMths > Convert.ToInt32(itmMisc.ChildYear))
                        {
                            bAppend = false;
                        }
                        else if (iLvDays > iRltYrStart && iLvDays <= iRltYrEnd)
                        {
                            if (iLvDays > iRltDays)
                                bAppend = false;
                        }
                        else if (iLvDays > iRltYrEnd + iRltQuarter)
                        {
                            bAppend = false;
                        }
                    }
                    else if (itmMisc.ChildAgeMeth == "ExactAnnivesary")
                    {
                        sText = sText + " [" + dtDob.ToString("dd/MM/yyyy") + "]";

                        // "ExactAnnivesary" adds ChildYear calendar years to the DOB. Leave on or
                        // after that anniversary excludes the code.
                        System.DateTime dt3rdAnl = dtDob.AddYears(Convert.ToInt32(itmMisc.ChildYear));

                        if (dt3rdAnl <= Lorrerex.DataUtil.DateUtil.GetDate(itmMisc.Date))
                            bAppend = false;
                    }
                }

                // A child born after December 31 of the year cannot qualify in that year, whatever
                // the age method.
                if (dtDob > dtYr)
                    bAppend = false;

                // A nationality requirement applies only when ChildNationality is set, and then
                // requires an exact match.
                if (itmMisc.ChildNationality != "")
                    if (itmMisc.Nationality != itmMisc.ChildNationality)
                        bAppend = false;

            }
            catch (Exception exp)
            {
                ErrMsg = "error : Check child Leave settings failed.\\n" + exp.Message + ".#LeaveHdlr04616";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sums approved EmpLieu amounts for each adjustment type 1 to 4 in sYear and writes them
        /// to the employee's EmpEnt row for that period and code, inserting the row when none
        /// exists.
        /// </summary>
        public bool ReSetAdjuEmpEnt(LvCodeItem itmCode, EmployeeItem itmEmployee, string sYear)
        {
            string sAdjuEN = "0";
            string sAdjuFW = "0";
            string sAdjuSP = "0";
            string sAdjuFR = "0";

            EmpLieuAdapter.Parameter paramELieu = new EmpLieuAdapter.Parameter();
            // Hour-based codes sum hours and other codes sum days; either way the total is read
            // from the ADJUST column.
            if (itmCode.Method == "H")
                paramELieu.Field = EmpLieuAdapter.Field.SUMHOUR;
            else
                paramELieu.Field = EmpLieuAdapter.Field.SUMDAY;

            paramELieu.Query.EmpNo = itmEmployee.EmpNo;
            paramELieu.Query.LeaveCode = itmCode.Code;
            paramELieu.Query.Approval = "Y";
            paramELieu.Query.yearLeaveDate = sYear;

            // Type 1 fills Avail, 2 fills BF, 3 fills Current and 4 fills ForfeitInit. A type with
            // no rows keeps its default of "0".
            for (int i = 1; i <= 4; ++i)
            {
                paramELieu.Query.AdjuType = Convert.ToString(i);
                DataTable dt = new DataTable();
                if (!adpEmpLieu.Open(ref dt, paramELieu))
                {
                    ErrMsg = adpEmpLieu.ErrMsg + "-04649";
                    return false;
                }
                if (dt.Rows.Count > 0)
                {
                    if (i == 1)
                        sAdjuEN = dt.Rows[0]["ADJUST"].ToString().Trim();
                    else if (i == 2)
                        sAdjuFW = dt.Rows[0]["ADJUST"].ToString().Trim();
                    else if (i == 3)
                        sAdjuSP = dt.Rows[0]["ADJUST"].ToString().Trim();
                    else if (i == 4)
                        sAdjuFR = dt.Rows[0]["ADJUST"].ToString().Trim();
                }
                dt.Clear();
                dt.Dispose();
            }
            paramELieu = null;

            // A non-numeric sum, such as an empty result, becomes 0. Otherwise it is rounded to
            // two decimals, so 1.456 is stored as 1.46.
            if (!Lorrerex.DataUtil.Misc.IsDouble(sAdjuEN))
                sAdjuEN = "0";
            else
                sAdjuEN = Math.Round(Convert.ToDouble(sAdjuEN), 2).ToString();

            if (!Lorrerex.DataUtil.Misc.IsDouble(sAdjuFW))
                sAdjuFW = "0";
            else
                sAdjuFW = Math.Round(Convert.ToDouble(sAdjuFW), 2).ToString();

            if (!Lorrerex.DataUtil.Misc.IsDouble(sAdjuSP))
                sAdjuSP = "0";
            else
                sAdjuSP = Math.Round(Convert.ToDouble(sAdjuSP), 2).ToString();

            if (!Lorrerex.DataUtil.Misc.IsDouble(sAdjuFR))
                sAdjuFR = "0";
            else
                sAdjuFR = Math.Round(Convert.ToDouble(sAdjuFR), 2).ToString();

            EmpEntAdapter.Parameter paramEmpEnt = new EmpEntAdapter.Parameter();
            paramEmpEnt.Query.EmpNo = itmEmployee.EmpNo;
            paramEmpEnt.Query.FinPeriod = sYear;
            paramEmpEnt.Query.LeaveCode = itmCode.Code;
            DataTable dtEmpEnt = new DataTable();
            if (!adpEmpEnt.Open(ref dtEmpEnt, paramEmpEnt))
            {
                ErrMsg = adpEmpEnt.ErrMsg + "-04701";
                return false;
            }
            // Only the first matching EmpEnt row is updated, and the new parameter object
            // identifies it by Id alone.
            if (dtEmpEnt.Rows.Count > 0)
            {
                //Update EmpEnt
                string sEmpEntId = dtEmpEnt.Rows[0]["ID"].ToString().Trim();

                paramEmpEnt = new EmpEntAdapter.Parameter();

                paramEmpEnt.Query.Avail = sAdjuEN.ToDouble();
                paramEmpEnt.Query.BF = sAdjuFW.ToDouble();
                paramEmpEnt.Query.Current = sAdjuSP.ToDouble();
                paramEmpEnt.Query.ForfeitInit = sAdjuFR.ToDouble();
                paramEmpEnt.Query.Id = sEmpEntId.ToInt();
                if (!adpEmpEnt.Update(paramEmpEnt))
                {
                    ErrMsg = adpEmpEnt.ErrMsg + "-04719";
                    return false;
                }
            }
            else
            {
                //Insert EmpEnt
                paramEmpEnt.Query.Avail = sAdjuEN.ToDouble();
                // The insert reuses the parameter from the lookup, so EmpNo, FinPeriod and
                // LeaveCode carry over into the new row.
                paramEmpEnt.Query.BF = sAdjuFW.ToDouble();
                paramEmpEnt.Query.Current = sAdjuSP.ToDouble();
                paramEmpEnt.Query.ForfeitInit = sAdjuFR.ToDouble();
                if (!adpEmpEnt.Insert(paramEmpEnt))
                {
                    ErrMsg = adpEmpEnt.ErrMsg + "-04734";
                    return false;
                }
            }
            dtEmpEnt.Clear();
            dtEmpEnt.Dispose();
            return true;
        }

        /// <summary>
        /// The answer comes back in bReturn. The return value is false only when a query fails. All
        /// reads share CrossDbConn and go through named tables in its DataSet.
        /// </summary>
        public bool CheckOnLeaveToday(ref Lorrerex.DbUtil.DbConnect CrossDbConn, string EmpNo, TokenItem itmToken, out bool bReturn)
        {
            bReturn = false;
            string strSWState = "";
            string strPrevLeaveCode = "";

            LeaveTrxAdapter.Parameter paramLeaveTrx = new LeaveTrxAdapter.Parameter();
            paramLeaveTrx.Field = LeaveTrxAdapter.Field.DayHourAmpmLvCode;
            paramLeaveTrx.Query.EmpNo = EmpNo;
            // Today is taken from the server clock, formatted yyyy-MM-dd.
            paramLeaveTrx.Query.Date = DateTime.Now.ToString("yyyy-MM-dd");
            paramLeaveTrx.Query.Approved = "Y";
            if (!adpLeaveTrx.Open(ref CrossDbConn, "dtLeaveTrxHandler", paramLeaveTrx))
            {
                ErrMsg = adpLeaveTrx.ErrMsg + "-04765";
                return false;
            }
            if (CrossDbConn.dbDataSet.Tables["dtLeaveTrxHandler"].Rows.Count > 0)
            {
                DataRow dr = CrossDbConn.dbDataSet.Tables["dtLeaveTrxHandler"].Rows[0];

                // Any approved leave today counts as away by default. The AM, PM and hour checks
                // below can reverse that, but they look only at the first row.
                bReturn = true;
                //If Half Day Leave AND AMPM is AM, then employee should still be at work
                //If Half Day Leave AND AMPM is PM, but current time is AM, then employee should still be at work
                if ((dr["DAY"].ToString().Trim() == "0.5") && (dr["AM_PM"].ToString().Trim() == "AM"))
                    bReturn = false;
                else if ((dr["DAY"].ToString().Trim() == "0.5") && (dr["AM_PM"].ToString().Trim() == "PM") && (DateTime.Now.Hour < 12))
                    bReturn = false;

                // With NoStinAmPm set to "1", any half day counts as present regardless of AM or
                // PM.
                if ((dr["DAY"].ToString().Trim() == "0.5") && (itmToken.NoStinAmPm == "1"))
                    bReturn = false;

                // Hourly leave shorter than the maximum daily hours (MaxHrPerDay, or 8 when unset)
                // counts as present; for example, 4 hours against the default 8.
                if (Lorrerex.DataUtil.Misc.IsDouble(dr["HOUR"]))
                {
                    // using Max working Hours //
                    double dbTmp = (string.IsNullOrEmpty(itmToken.MaxHrPerDay)) ? 8.0 : itmToken.MaxHrPerDay.ToDouble();
                    if ((dr["HOUR"].ToDouble() > 0.0) && (dr["HOUR"].ToDouble() < dbTmp))
                        bReturn = false;
                }
                strPrevLeaveCode = dr["LEAVE_CODE"].ToString().Trim();


                // When several leave rows exist, their day amounts are totalled. An AM half day
                // plus a PM half day gives 1, which restores away even if the first row's check
                // cleared it.
                if (CrossDbConn.dbDataSet.Tables["dtLeaveTrxHandler"].Rows.Count > 1)
                {
                    double dbTtl = 0.0;

                    foreach (DataRow drAll in CrossDbConn.dbDataSet.Tables["dtLeaveTrxHandler"].Rows)
                    {
                        if (Lorrerex.DataUtil.Misc.IsDouble(drAll["DAY"].ToString().Trim()))
                            dbTtl = dbTtl + Convert.ToDouble(drAll["DAY"].ToString().Trim());
                    }

                    if (dbTtl >= 1)
                        bReturn = true;
                }
            }

            paramLeaveTrx = null;

            CrossDbConn.dbDataSet.Tables["dtLeaveTrxHandler"].Clear();
            CrossDbConn.dbDataSet.Tables["dtLeaveTrxHandler"].Dispose();

            EmploymtAdapter.Parameter paramEmploymt = new EmploymtAdapter.Parameter();
            // Only a shift worker state of "T" triggers the roster check below. For anyone else
            // the leave-based answer stands.
            paramEmploymt.Field = EmploymtAdapter.Field.ShiftWorkerState;
            paramEmploymt.Query.EmpNo = EmpNo;
            if (!adpEmploymt.Open(ref CrossDbConn, "dtEmployMtHandler", paramEmploymt))
            {
                ErrMsg = adpEmploymt.ErrMsg + "-04811";
                return false;
            }
            if (CrossDbConn.dbDataSet.Tables["dtEmployMtHandler"].Rows.Count > 0)
                strSWState = CrossDbConn.dbDataSet.Tables["dtEmployMtHandler"].Rows[0]["SHIFT_WORKER"].ToString().Trim();

            paramEmploymt = null;
            CrossDbConn.dbDataSet.Tables["dtEmployMtHandler"].Clear();
            CrossDbConn.dbDataSet.Tables["dtEmployMtHandler"].Dispose();

            if (strSWState == "T")
            {
                // With LinkERoster set to "1", the EmpCld2 roster is read and a work code of "OFF"
                // marks the employee away. Otherwise EmpCld is read and a work code whose
                // GetWorkCodeValue is 0 does the same. Neither path clears an away result.
                if (itmToken.LinkERoster == "1")
                {
                    // LinkRoster 
                    EmpCld2Adapter.Parameter paramEmpCld2 = new EmpCld2Adapter.Parameter();
                    paramEmpCld2.Field = EmpCld2Adapter.Field.WORKCODE;
                    paramEmpCld2.Query.EmpNo = EmpNo;
                    paramEmpCld2.Query.Date = DateTime.Now.ToString("yyyy-MM-dd");
                    if (!adpEmpCld2.Open(ref CrossDbConn, "dtEmpCld2Handler", paramEmpCld2))
                    {
                        ErrMsg = adpEmpCld2.ErrMsg + "-04835";
                        return false;
                    }
                    if (CrossDbConn.dbDataSet.Tables["dtEmpCld2Handler"].Rows.Count > 0)
                    {
                        if (CrossDbConn.dbDataSet.Tables["dtEmpCld2Handler"].Rows[0]["WORKCODE"].ToString().Trim() == "OFF")
                            bReturn = true;
                    }
                    paramEmpCld2 = null;

                    CrossDbConn.dbDataSet.Tables["dtEmpCld2Handler"].Clear();
                    CrossDbConn.dbDataSet.Tables["dtEmpCld2Handler"].Dispose();
                }
                else
                {
                    EmpCldAdapter.Parameter paramEmpCld = new EmpCldAdapter.Parameter();
                    paramEmpCld.Field = EmpCldAdapter.Field.WORKCODE;
                    paramEmpCld.Query.EmpNo = EmpNo;
                    paramEmpCld.Query.Date = DateTime.Now.ToString("yyyy-MM-dd");
                    if (!adpEmpCld.Open(ref CrossDbConn, "dtEmpCldHandler", paramEmpCld))
                    {
                        ErrMsg = adpEmpCld.ErrMsg + "-04858";
                        return false;
                    }
                    if (CrossDbConn.dbDataSet.Tables["dtEmpCldHandler"].Rows.Count > 0)
                    {
                        if (GetWorkCodeValue(CrossDbConn.dbDataSet.Tables["dtEmpCldHandler"].Rows[0]["WORKCODE"].ToString().Trim()) == 0.0)
                            bReturn = true;
                    }

                    paramEmpCld = null;
                    CrossDbConn.dbDataSet.Tables["dtEmpCldHandler"].Clear();
                    CrossDbConn.dbDataSet.Tables["dtEmpCldHandler"].Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Can clear bAppend for a leave code row. Only the category check can set it back to true.
        /// Returns true on every path, so a failure shows only in ErrMsg.
        /// </summary>
        public bool CheckApplicableLeaveForEmployee(DataRow drCode, EmployeeItem itmEmployee, ref bool bAppend)
        {
            try
            {
                // flag to hide leave code
                if (drCode["ELVFLAG"].ToString().Trim() == "1")
                    bAppend = false;

                // checking gender
                if (drCode["FIL"].ToString().Trim() == "M" && itmEmployee.Sex == "F")
                    bAppend = false;
                // A gender filter of "M" hides the code from women and "F" hides it from men. Any
                // other value, or a blank Sex, passes.
                if (drCode["FIL"].ToString().Trim() == "F" && itmEmployee.Sex == "M")
                    bAppend = false;

                // A non-blank N2CLAIM limits the code to employees whose LeaveScheme equals it
                // exactly.
                if (drCode["N2CLAIM"].ToString().Trim() != "")
                {
                    if (drCode["N2CLAIM"].ToString().Trim() != itmEmployee.LeaveScheme)
                        bAppend = false;
                }
                // The category list is checked only if nothing above has hidden the code. It then
                // starts hidden and is shown on the first entry that equals CatMapField.
                if (bAppend && drCode["CATEGORY_CODE"].ToString().Trim() != "")
                {
                    bAppend = false;

                    string[] strCategoryCode = drCode["CATEGORY_CODE"].ToString().Trim().Split(',');
                    for (int i = 0; i < strCategoryCode.Length; i++)
                    {
                        if (strCategoryCode[i].Trim() != "")
                        {
                            // Trimming only skips blank entries. The comparison itself uses the
                            // entry exactly as split, so "A, B" yields " B" for the second entry.
                            if (strCategoryCode[i] == itmEmployee.CatMapField)
                            {
                                bAppend = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // The exception is swallowed, and bAppend keeps whatever value it had when the
                // error occurred.
                ErrMsg = "error : Checking applicable leave for employee.";
            }

            return true;
        }
    }
}

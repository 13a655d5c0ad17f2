/*
 * Works out which entitlement year and month an application date falls in for one employee and
 * leave code, and then the leave taken and the balance to show. GetYearMonth picks the year window
 * by one of four rules: calendar year, hire anniversary, hire-month cycle or a stored entitlement
 * period. GetApplyDateEnt may first move the working date to the leave start date, and GetEntMonth
 * chooses which month's entitlement counts. GetListItemEmpLvtx loads the monthly balance rows that
 * GetTakenBalance reads, and GetTakenBalance then runs rule-specific blocks in a fixed order, so
 * later blocks overwrite earlier results. Failures return false with ErrMsg holding the adapter
 * message plus a numeric suffix that marks the call site.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Engine.Leave.Data;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;


namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        #region Leave Entitlement & Balance Routine
        /// <summary>
        /// Fills the four ref outputs for the date in itmMisc.Date. They start as that date's
        /// calendar year and month, with a window of 1 January to 31 December of that year. They
        /// stay that way for codes listed in CalYearLv, or when no later branch replaces them.
        /// Returns false only when an adapter query fails.
        /// </summary>
        public bool GetYearMonth(ref string sYear, ref string sMonth, ref string sFirstDateOfYear,
            ref string sLastDateOfYear, Lorrerex.Engine.Leave.Class.MiscItem itmMisc,
            Lorrerex.Engine.Leave.Class.TokenItem itmToken, Lorrerex.Engine.Leave.Class.LvCodeItem itmCode,
            Lorrerex.Engine.Leave.Class.EmployeeItem itmEmployee)
        {
            sYear = Lorrerex.DataUtil.DateUtil.GetDayMonthYear(itmMisc.Date, "yy");
            sMonth = Lorrerex.DataUtil.DateUtil.GetDayMonthYear(itmMisc.Date, "mm");
            sFirstDateOfYear = Lorrerex.DataUtil.DateUtil.GetDayMonthYear(itmMisc.Date, "yy") + "-01-01";
            sLastDateOfYear = Lorrerex.DataUtil.DateUtil.GetDayMonthYear(itmMisc.Date, "yy") + "-12-31";

            // Str.Contains tests itmCode.Code against the comma-separated CalYearLv list; listed
            // codes keep the calendar-year values set above.
            if (!Str.Contains(itmToken.CalYearLv, itmCode.Code, ','))
            {
                string sExcCode;
                sExcCode = string.Empty;
                // An empty Var_Budget lets the employee's leave scheme decide: the LSC record for
                // the scheme is read, and an N1CLAIM of "A" sends this code to the anniversary
                // branch below, just as Var_Budget "A" does.
                if (itmEmployee.LeaveScheme != "" && itmCode.Var_Budget == "")
                {
                    Lorrerex.Engine.Leave.Adapter.LvCodeAdapter.Parameter prm = new Lorrerex.Engine.Leave.Adapter.LvCodeAdapter.Parameter();
                    prm.Field = LvCodeAdapter.Field.N1Claim;
                    prm.Query.Category = "LSC";
                    prm.Query.Code = itmEmployee.LeaveScheme;
                    DataTable dt = new DataTable();
                    if (!adpCode.Open(ref dt, prm))
                    {
                        ErrMsg = adpCode.ErrMsg + "-00084";
                        return false;
                    }

                    // With no scheme row, sExcCode stays empty and the choice falls through to
                    // LeaveMethod.
                    if (dt.Rows.Count > 0)
                    {
                        if (dt.Rows[0]["N1CLAIM"].ToString().Trim() == "A") sExcCode = "A";
                    }

                    prm = null;
                    dt.Clear();
                    dt.Dispose();
                }

                // Anniversary branch: the window runs from the first of the hire month to the day
                // before the same date one year later. Hired in April and applying in February
                // 2023: 2 < 4, so the window is 2022-04-01 to 2023-03-31.
                if (itmCode.Var_Budget == "A" || sExcCode == "A")
                {
                    int ihiredyear, ihiredmonth, ihiredday;
                    int iappyear, iappmonth, iappday;

                    ihiredyear = Convert.ToInt32(DateUtil.GetDayMonthYear(itmEmployee.HiredDate, "yy"));
                    ihiredmonth = Convert.ToInt32(DateUtil.GetDayMonthYear(itmEmployee.HiredDate, "mm"));
                    ihiredday =  Convert.ToInt32(DateUtil.GetDayMonthYear(itmEmployee.HiredDate, "dd"));
                    iappyear = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "yy"));
                    iappmonth = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "mm"));
                    iappday = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "dd"));
                    // sYear and sMonth come from GetAnnYear and GetAnnMonth, separately from the
                    // window dates computed below.
                    sYear = GetAnnYear(iappyear, iappmonth, ihiredyear, ihiredmonth);
                    sMonth = GetAnnMonth(iappyear, iappmonth, ihiredyear, ihiredmonth);
                    
                    if (iappmonth >= ihiredmonth)
                    {
                        sFirstDateOfYear = iappyear.ToString() + "-" + Str.PendZero(ihiredmonth.ToString()) + "-01";
                        sLastDateOfYear = Convert.ToDateTime(sFirstDateOfYear).AddYears(1).AddDays(-1).ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        sFirstDateOfYear = Convert.ToString(iappyear - 1) + "-" + Str.PendZero(ihiredmonth.ToString()) + "-01";
                        sLastDateOfYear = Convert.ToDateTime(sFirstDateOfYear).AddYears(1).AddDays(-1).ToString("yyyy-MM-dd");
                    }
                }
                else if (itmToken.LeaveMethod == "ByHiredDate")
                {
                    int ihiredyear, ihiredmonth, ihiredday;
                    int iappyear, iappmonth, iappday;

                    ihiredyear = Convert.ToInt32(DateUtil.GetDayMonthYear(itmEmployee.HiredDate, "yy"));
                    ihiredmonth = Convert.ToInt32(DateUtil.GetDayMonthYear(itmEmployee.HiredDate, "mm"));
                    ihiredday = Convert.ToInt32(DateUtil.GetDayMonthYear(itmEmployee.HiredDate, "dd"));
                    iappyear = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "yy"));
                    iappmonth = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "mm"));
                    iappday = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "dd"));

                    // sMonth counts months since the window opened, starting at 1, and sYear is
                    // the window's opening year. With hire month 4, applying in month 2 gives 2 +
                    // 12 - 3 = 11 with the previous year; applying in month 4 gives 4 - 3 = 1 with
                    // the same year.
                    if (iappmonth < ihiredmonth)
                    {
                        sMonth = Convert.ToString(iappmonth + 12 - (ihiredmonth - 1));
                        sYear = Convert.ToString(iappyear - 1);
                    }
                    else
                    {
                        sMonth = Convert.ToString(iappmonth - (ihiredmonth - 1));
                        sYear = Convert.ToString(iappyear);
                    }

                    // Single-digit month counts are padded, so "1" becomes "01".
                    if (sMonth.Length < 2) sMonth = "0" + sMonth;
                    // The year starts on the first day of the hire month. The end date below is
                    // also built from the hire month.
                    sFirstDateOfYear = sYear + "-" + Str.PendZero(ihiredmonth.ToString()) + "-01";


                    // Hire month January means the year closes in December of the same year.
                    // Otherwise it closes at the end of the month before the hire month, in the
                    // year after sYear.
                    if (ihiredmonth - 1 == 0)
                        sLastDateOfYear = sYear + "-12-31";
                    else
                    {
                        // The end day comes from DateUtil.GetLastDatePeriod for the following year
                        // and the month before the hire month. The next line rebuilds the string
                        // with a leading zero when that month has one digit. Hire month 4 and
                        // sYear 2022 give 2023-03- followed by the day returned for (2023, 3).
                        sLastDateOfYear = Convert.ToString(Convert.ToInt32(sYear) + 1) + "-" + Convert.ToString(ihiredmonth - 1) + "-" + DateUtil.GetLastDatePeriod(Convert.ToInt32(sYear) + 1, ihiredmonth - 1);
                        if (Convert.ToString(ihiredmonth - 1).Length < 2) sLastDateOfYear = Convert.ToString(Convert.ToInt32(sYear) + 1) + "-0" + Convert.ToString(ihiredmonth - 1) + "-" + DateUtil.GetLastDatePeriod(Convert.ToInt32(sYear) + 1, ihiredmonth - 1);
                    }
                }
                else
                {
                    // The other leave methods read the entitlement period from the leave settings.
                    // The date is passed through DateUtil.GetAdsDate in a fresh MiscItem, so
                    // itmMisc itself is not changed.
                    MiscItem item = new MiscItem();
                    item.Date = DateUtil.GetAdsDate(itmMisc.Date);
                    DataTable dtab = new DataTable();

                    if (!adpLeaveSet.GetEntpQuery(item, itmToken, itmCode, itmEmployee, ref dtab)) {
                        ErrMsg = adpLeaveSet.ErrMsg + "-00167";
                        return false;
                    }

                    item = null;
                    // With no period row, the calendar-year defaults remain. Otherwise sMonth is
                    // the 1-based month count from the period's START_DATE. A period starting July
                    // 2022 and a date in February 2023 give (2023*12 + 2) - (2022*12 + 7) + 1 = 8,
                    // which Str.PendZero then pads.
                    if (dtab.Rows.Count > 0)
                    {
                        sYear = dtab.Rows[0]["PERIOD"].ToString().Trim();
                        sFirstDateOfYear = DateUtil.GetAdsDate(dtab.Rows[0]["START_DATE"].ToString().Trim());
                        sLastDateOfYear = DateUtil.GetAdsDate(dtab.Rows[0]["END_DATE"].ToString().Trim());

                        int iappyear = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "yy"));
                        int iappmonth = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "mm"));
                        int intyear = Convert.ToInt32(DateUtil.GetDayMonthYear(dtab.Rows[0]["START_DATE"].ToString(), "yy"));
                        int intmonth = Convert.ToInt32(DateUtil.GetDayMonthYear(dtab.Rows[0]["START_DATE"].ToString(), "mm"));

                        sMonth = Convert.ToString((iappyear * 12) + iappmonth - ((intyear * 12) + intmonth) + 1);
                        sMonth = Str.PendZero(sMonth);
                     }
                    dtab.Clear();
                    dtab.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether the date falls in an entitlement period that begins on 1 January, and
        /// decides which date later steps use. Unlike GetYearMonth, it passes itmMisc to
        /// GetEntpQuery without converting the date. The caller sees any change made here to
        /// itmMisc.Date.
        /// </summary>
        public bool GetApplyDateEnt(ref MiscItem itmMisc, TokenItem itmToken, LvCodeItem itmCode, EmployeeItem itmEmployee)
        {
            bool curPeroid, chkEntPeroid;
            string entPeroid;
            curPeroid = false;
            chkEntPeroid = false;
            entPeroid = string.Empty;
            DataTable dtab = new DataTable();
            if (!adpLeaveSet.GetEntpQuery(itmMisc, itmToken, itmCode, itmEmployee, ref dtab)) {
                ErrMsg = adpLeaveSet.ErrMsg + "-00205";
                return false;
            }

            if (dtab.Rows.Count > 0)
            {
                curPeroid = true;
                entPeroid = dtab.Rows[0]["PERIOD"].ToString();
                // The START_DATE text is tested for the "01/01" prefix, so only periods starting
                // on 1 January set chkEntPeroid.
                if (dtab.Rows[0]["START_DATE"].ToString().StartsWith("01/01")) chkEntPeroid = true;
            }

            dtab.Clear();
            dtab.Dispose();

            // A 1 January period whose PERIOD differs from the token's Year stops the call with a
            // message. DiffYearMsg replaces the default text, and a DiffYearMsg of "#BLANK" clears
            // it, so the method carries on instead of returning false.
            if (chkEntPeroid && itmToken.Year != entPeroid)
            {
                ErrMsg = "The next year leave entitlement is shown due to the leave applied date being next year.";
                if (!string.IsNullOrEmpty(itmToken.DiffYearMsg)) ErrMsg = itmToken.DiffYearMsg;
                if (ErrMsg == "#BLANK") ErrMsg = string.Empty;
                if (!string.IsNullOrEmpty(ErrMsg)) return false;
            }

            // ApplyDateEnt "1" or "2" always switches the working date to the leave start date;
            // Enterprise "1" does so only when a 1 January period was found. The date is written
            // back as dd/MM/yyyy text.
            if (itmToken.ApplyDateEnt == "1" || itmToken.ApplyDateEnt == "2") itmMisc.Date = itmMisc.StartDate.ToString("dd/MM/yyyy");
            if (itmToken.Enterprise == "1" & curPeroid & chkEntPeroid) itmMisc.Date = itmMisc.StartDate.ToString("dd/MM/yyyy");

            return true;
        }

        /// <summary>
        /// Sets sMonth to the month whose entitlement should count. The branches are tried in order
        /// and only the first match runs. If none matches, or the matching branch sets nothing,
        /// sMonth keeps the value the caller passed in. Always returns true.
        /// </summary>
        public bool GetEntMonth(ref string sMonth, MiscItem itmMisc, TokenItem itmToken, 
            LvCodeItem itmCode, EmployeeItem itmEmployee)
        {
            // A code-level DecYtd of "D", or a token DecYtd of "1" with no code override, uses
            // month 12. Token DecYtd "2" splits the year at June: July to December gives "12" and
            // earlier months give "06".
            if ((itmToken.DecYtd == "1" && itmCode.DecYtd == "") || itmCode.DecYtd == "D")
            {
                sMonth = "12";
            }
            else if (itmToken.DecYtd == "2" && itmCode.DecYtd == "")
            {
                if (DateUtil.GetDate(itmMisc.Date).Month > 6)
                    sMonth = "12";
                else
                    sMonth = "06";
            }
            else if (itmToken.AdvEntLv == "1" || itmToken.AdvEntLv == "2" || itmToken.AdvEntLv == "3")
            {
                // With AdvEntLv "3", an application dated before a non-empty ConfirmOnDate skips
                // the advance and leaves sMonth unchanged.
                bool chkConfirmDate = true;
                if (itmToken.AdvEntLv == "3")
                {
                    if (itmEmployee.ConfirmOnDate != "")
                    {
                        DateTime appDate = DateUtil.GetDate(itmMisc.Date);
                        DateTime ConfirmOnDate = DateUtil.GetDate(itmEmployee.ConfirmOnDate);
                        if (appDate < ConfirmOnDate)
                        {
                            chkConfirmDate = false;
                        }
                    }
                }

                if (chkConfirmDate)
                {
                    // The advance adds MonthApplicable to the token's Month and caps the result at
                    // 12. MonthApplicable 3 with Month "04" gives "7", padded to "07"; with Month
                    // "11" it gives 14, capped to "12". A MonthApplicable of zero or less leaves
                    // sMonth as passed in, though the cap and padding still apply to it.
                    if (Misc.IsDouble(itmCode.MonthApplicable))
                    {
                        if (Convert.ToDouble(itmCode.MonthApplicable) > 0) sMonth = Convert.ToString(Convert.ToDouble(itmCode.MonthApplicable) + Convert.ToDouble(itmToken.Month));
                        if (Convert.ToDouble(sMonth) > 12) sMonth = "12";
                        if (Convert.ToDouble(sMonth) < 10 && sMonth.Length < 2) sMonth = "0" + sMonth;
                    }
                }
            }
            else if (itmToken.PeriodEnt != "" && ((itmToken.PeriodEntScheme == "") || (Str.Contains(itmToken.PeriodEntScheme, itmEmployee.LeaveScheme, ','))))
            {
                // PeriodEnt rules apply only when PeriodEntScheme is empty or lists the employee's
                // leave scheme.
                try
                {
                    // Each ';'-separated entry has the form DDMM:DDMM:month, with both dates taken
                    // in the token's Year. For "0101:3006:06;0107:3112:12", a date of 15/08 in
                    // that year yields "12". Every entry is checked, so when ranges overlap the
                    // last match wins.
                    string[] Details = itmToken.PeriodEnt.Split(';');
                    for (int x = 0; x < Details.Length; x++)
                    {
                        string[] DetArray1 = Details[x].Split(':');
                        // A parse or date error, such as a short entry or day 31 in a 30-day
                        // month, is swallowed by the empty catch. Any sMonth set by an earlier
                        // entry stays in place.
                        DateTime FromDate = new DateTime(Convert.ToInt32(itmToken.Year), Convert.ToInt32(DetArray1[0].ToString().Substring(2, 2)), Convert.ToInt32(DetArray1[0].ToString().Substring(0, 2)));
                        DateTime ToDate = new DateTime(Convert.ToInt32(itmToken.Year), Convert.ToInt32(DetArray1[1].ToString().Substring(2, 2)), Convert.ToInt32(DetArray1[1].ToString().Substring(0, 2)));

                        // The comparison is against the application date, and the whole of the
                        // last day of each range counts.
                        if (DateUtil.GetDate(itmMisc.Date) >= FromDate && DateUtil.GetDate(itmMisc.Date) < ToDate.AddDays(1))
                        {
                            sMonth = DetArray1[2];
                        }
                    }
                }
                catch
                {
                }
            }

            return true;
        }
        #endregion

        #region Balance Routine
        /// <summary>
        /// Loads the employee's monthly transaction rows for one leave code and year into lEmpLvtx,
        /// ordered by month. With no rows, the list passed in is left exactly as it was.
        /// </summary>
        public bool GetListItemEmpLvtx(ref List<Lorrerex.Engine.Leave.Class.EmpLvtxItem> lEmpLvtx, string EmpNo, string LeaveCode, string Year)
        {
            Lorrerex.Engine.Leave.Adapter.EmpLvtxAdapter.Parameter prm = new Lorrerex.Engine.Leave.Adapter.EmpLvtxAdapter.Parameter();
            prm.Query.EmpNo = EmpNo;
            prm.Query.LeaveCode = LeaveCode;
            prm.Query.Year = Year;
            prm.OrderBy = EmpLvtxAdapter.OrderBy.Month;

            DataTable dtab = new DataTable();
            if (!adpEmpLvtx.Open(ref dtab, prm)) {
                ErrMsg = adpEmpLvtx.ErrMsg + "-00339";
                return false;
            }

            if (dtab.Rows.Count > 0) lEmpLvtx = TableConverter.ToList<Lorrerex.Engine.Leave.Class.EmpLvtxItem>(dtab);

            prm = null;
            dtab.Clear();
            dtab.Dispose();
            return true;
        }

        /// <summary>
        /// Produces Taken and Balance for the month in itmMisc.Month. Both start at the sentinel
        /// -999.999, meaning not found; later blocks test for it before adjusting, and some reset
        /// it to 0. The blocks run in order: monthly rows or transaction sums, in-lieu balance,
        /// HOSP/SICK offsets, child-leave limit, early-service figures, then the calendar-year
        /// override. Each may replace the Balance produced before it.
        /// </summary>
        public bool GetTakenBalance(List<Lorrerex.Engine.Leave.Class.EmpLvtxItem> lEmpLvtx, MiscItem itmMisc,
            TokenItem itmToken, LvCodeItem itmCode, EmployeeItem itmEmployee, ref double Taken, ref double Balance)
        {
            // TakenOri holds the month row's TxTotal for the child-leave limit further down; the
            // monthly-rows path never sets Taken itself.
            double TakenOri = -999.999;
            Balance = -999.999;
            Taken = -999.999;

            Lorrerex.Engine.Leave.Class.EmpLvtxItem empLvtxItem;
            // With monthly rows present, Balance and TakenOri come from the row whose Month equals
            // itmMisc.Month as a string; no match leaves both at the sentinel.
            if (lEmpLvtx.Count > 0)
            {
                empLvtxItem = lEmpLvtx.Find(delegate(Lorrerex.Engine.Leave.Class.EmpLvtxItem bk) { return bk.Month == itmMisc.Month; } );
                if (empLvtxItem != null)
                {
                    Balance = empLvtxItem.TxBalance;
                    TakenOri = empLvtxItem.TxTotal;
                }

                // ChkNextEnt "1" lets another month's balance replace the current one when it is
                // not higher. So does ChkPreEnt "1", when the date's year equals the token Year
                // and its month is before the token Month.
                if (itmToken.ChkNextEnt == "1" || (itmToken.ChkPreEnt == "1" && DateUtil.GetDayMonthYear(itmMisc.Date, "yy") == itmToken.Year && Convert.ToInt16(DateUtil.GetDayMonthYear(itmMisc.Date, "mm")) < Convert.ToInt16(itmToken.Month)))
                {
                    double cmonth;
                    cmonth = -999.999;
                    empLvtxItem = lEmpLvtx.Find(delegate(Lorrerex.Engine.Leave.Class.EmpLvtxItem bk) { return bk.Month == itmMisc.Month; });
                    if (empLvtxItem != null)
                        cmonth = empLvtxItem.TxBalance;

                    if (itmToken.ChkNextEnt == "1")
                    {                                     
                        // Scans forward from the month after itmMisc.Month up to 12. It stops at
                        // the first row that passes the Misc.IsDouble test and whose TxBalance is
                        // no higher than cmonth. A missing current-month row leaves cmonth at the
                        // sentinel.
                        for (int i = Convert.ToInt32(itmMisc.Month) + 1; i <= 12; i++)
                        {
                            empLvtxItem = lEmpLvtx.Find(delegate(Lorrerex.Engine.Leave.Class.EmpLvtxItem bk) { return bk.Month == i.ToString().Trim(); });
                            if (empLvtxItem != null) {
                                if (!Misc.IsDouble(empLvtxItem.TxBalance))
                                {
                                    if (empLvtxItem.TxBalance <= cmonth)
                                    {
                                        Balance = empLvtxItem.TxBalance;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (itmToken.ChkPreEnt == "1" && DateUtil.GetDayMonthYear(itmMisc.Date, "yy") == itmToken.Year && Convert.ToInt16(DateUtil.GetDayMonthYear(itmMisc.Date, "mm")) < Convert.ToInt16(itmToken.Month))
                    {
                        // The same scan, run backwards from the month before itmMisc.Month down to
                        // 1.
                        for (int i=Convert.ToInt32(itmMisc.Month) - 1; i>=1; i--)
                        {
                            empLvtxItem = lEmpLvtx.Find(delegate(Lorrerex.Engine.Leave.Class.EmpLvtxItem bk) { return bk.Month == i.ToString().Trim(); });
                            if (empLvtxItem != null) {
                                if (!Misc.IsDouble(empLvtxItem.TxBalance)) {
                                    if (Convert.ToDouble(empLvtxItem.TxBalance) <= cmonth)
                                    {
                                        Balance = empLvtxItem.TxBalance;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                empLvtxItem = null;
            }
            else
            {
                #region Taken < Entitlement
                // Without monthly rows, Taken is the sum of approved days for itmMisc.Year. Codes
                // whose Method is "H" use the hours sum instead, when HOUR is numeric. A
                // non-numeric sum leaves the sentinel.
                LeaveTrxAdapter.Parameter prm = new LeaveTrxAdapter.Parameter();
                prm.Field = LeaveTrxAdapter.Field.sumDayHour;
                prm.Query.Approved = "Y";
                prm.Query.EmpNo = itmEmployee.EmpNo;
                prm.Query.LeaveCode = itmCode.Code;
                prm.Query.Year = itmMisc.Year.ToInt();

                DataTable dt = new DataTable();
                if (!adpLeaveTrx.Open(ref dt, prm)) {
                    ErrMsg = adpLeaveTrx.ErrMsg + "-00462";
                    return false;
                }

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    if (itmCode.Method == "H" && Misc.IsDouble(dr["HOUR"]))
                    {
                        Taken = dr["HOUR"].ToDouble();
                    }
                    else if (Misc.IsDouble(dr["DAYS"]))
                    {
                        Taken = dr["DAYS"].ToDouble();
                    }
                }

                prm = null;
                dt.Clear();
                dt.Dispose();
                #endregion

                #region Default PH Balance
                // A code with a PH value gets Balance = PH - Taken, so PH 7 with 2 taken gives 5.
                // With nothing taken, Taken becomes 0 and Balance equals PH.
                if (!string.IsNullOrEmpty(itmCode.PH))
                {
                    bool chkChild = true;
                    if (itmCode.ChildSelect == "1")
                    {
                        // When ChildSelect is "1", the PH default applies only if the family query
                        // returns a CHILD row for the GeBirthDate built from the application date
                        // moved back GetMaxChildYear years. Otherwise Balance stays at the
                        // sentinel.
                        int iMaxChildDate = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "yy")) - GetMaxChildYear(itmToken, itmCode);
                        Lorrerex.Engine.Leave.Adapter.FamilyAdapter.Parameter fpames = new Lorrerex.Engine.Leave.Adapter.FamilyAdapter.Parameter();
                        fpames.Field = Lorrerex.Engine.Leave.Adapter.FamilyAdapter.Field.EMPNO;
                        fpames.Query.Relationship = "CHILD";
                        fpames.Query.EmpNo = itmEmployee.EmpNo;
                        fpames.Query.GeBirthDate = iMaxChildDate.ToString() + "-" + DateUtil.GetDayMonthYear(itmMisc.Date, "mm") + "-" + DateUtil.GetDayMonthYear(itmMisc.Date, "dd");
                        fpames.OrderBy = FamilyAdapter.OrderBy.dBirthDate;

                        DataTable dtFam = new DataTable();
                        if (!adpFamily.Open(ref dtFam, fpames)) {
                            ErrMsg = adpFamily.ErrMsg + "-00499";
                            return false;
                        }

                        if (dtFam.Rows.Count == 0) chkChild = false;
                        fpames = null;
                        dtFam.Clear();
                        dtFam.Dispose();
                    }

                    if (chkChild)
                    {
                        if (Taken != -999.999)
                        {
                            double dTaken = Convert.ToDouble(Taken);
                            double dph = Convert.ToDouble(itmCode.PH);
                            Balance = dph - dTaken;
                        }
                        else
                        {
                            Taken = 0;
                            Balance = Convert.ToDouble(itmCode.PH);
                        }
                    }
                }
                #endregion
            }

            // Codes in the comma-separated OILLvCode list take their balance from in-lieu records.
            // CalculateOIL runs first; if it fails, its own ErrMsg is kept with a suffix appended.
            if (itmToken.OILLvCode != "")
            {
                if (Str.Contains(itmToken.OILLvCode, itmCode.Code, ','))
                {
                    if (!CalculateOIL(itmToken, itmCode, itmEmployee, itmMisc.Year)) {
                        ErrMsg = ErrMsg+ "-00535";
                        return false;
                    }

                    Lorrerex.Engine.Leave.Adapter.EmpLieuAdapter.Parameter prm = new Lorrerex.Engine.Leave.Adapter.EmpLieuAdapter.Parameter();
                    prm.Field = Lorrerex.Engine.Leave.Adapter.EmpLieuAdapter.Field.SUMBALANCE;
                    prm.Query.EmpNo = itmEmployee.EmpNo;
                    prm.Query.LeaveCode = itmCode.Code;
                    // The query covers leave dates from 1 January of GetOilStartYear to 31
                    // December of the token Year, or to today when OILEffective is "1". It passes
                    // the application date as the expiry filter and "0" as gBalance. A non-empty
                    // BALANCE sum replaces Balance.
                    prm.Query.geLeaveDate = GetOilStartYear(itmToken) + "-01-01";
                    prm.Query.leLeaveDate = itmToken.Year + "-12-31";
                    prm.Query.nullgeExpiredDate = DateUtil.GetAdsDate(itmMisc.Date);
                    prm.Query.gBalance = "0";
                    prm.Query.AdjuType = "OneNull";

                    if (itmToken.OILEffective == "1") prm.Query.leLeaveDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
                    DataTable dtab = new DataTable();
                    if (!adpEmpLieu.Open(ref dtab, prm)) {
                        ErrMsg = adpEmpLieu.ErrMsg + "-00555";
                        return false;
                    }

                    if (dtab.Rows.Count > 0)
                        if (!string.IsNullOrEmpty(dtab.Rows[0]["BALANCE"].ToString().Trim()))
                            Balance = Convert.ToDouble(dtab.Rows[0]["BALANCE"].ToString().Trim());

                    
                    prm = null;
                    dtab.Clear();
                    dtab.Dispose();

                    // Resetting the sentinels to 0 means the HOSP/SICK and child-leave blocks
                    // below treat these codes as having a known balance.
                    if (Balance == -999.999) Balance = 0;
                    if (Taken == -999.999) Taken = 0;
                }
            }

            #region Sick 
            // With HospSick "1", a HOSP balance is reduced by the SICK days taken in the same year
            // and month, and floored at 0. A sentinel balance is left untouched.
            if (itmCode.Code == "HOSP" && itmToken.HospSick == "1")
            {
                if (Balance != -999.999)
                {
                    double Taken4days = 0;

                    EmpLvtxAdapter.Parameter prm = new EmpLvtxAdapter.Parameter();
                    prm.Field = EmpLvtxAdapter.Field.TXTAKE;
                    prm.Query.EmpNo = itmEmployee.EmpNo;
                    prm.Query.LeaveCode = "SICK";
                    prm.Query.Year = itmMisc.Year;
                    prm.Query.Month = itmMisc.Month;
                    DataTable dtab = new DataTable();
                    if (!adpEmpLvtx.Open(ref dtab, prm)) {
                        ErrMsg = adpEmpLvtx.ErrMsg + "-00592";
                        return false;
                    }
                    if (dtab.Rows.Count > 0)
                    {
                        DataRow dr = dtab.Rows[0];
                        if (dr["TXTAKE"].ToString().Trim() != "") Taken4days = Convert.ToDouble(dr["TXTAKE"].ToString().Trim());
                    }

                    
                    prm = null;
                    dtab.Clear();
                    dtab.Dispose();
                    
                    Balance = Convert.ToDouble(Balance) - Taken4days;
                    if (Balance < 0) Balance = 0;
                }
            }

            // A SICK balance is reduced only by the HOSP days above HospLimit. With a limit of 10
            // and 14 HOSP days taken, 4 are removed, so a balance of 20 becomes 16; the result is
            // floored at 0.
            if (itmCode.Code == "SICK" && itmToken.HospSick == "1")
            {
                if (Balance != -999.999)
                {
                    double HospTake = 0, DalyTake = 0;

                    EmpLvtxAdapter.Parameter prm = new EmpLvtxAdapter.Parameter();
                    prm.Field = EmpLvtxAdapter.Field.TXTAKE;
                    prm.Query.EmpNo = itmEmployee.EmpNo;
                    prm.Query.LeaveCode = "HOSP";
                    prm.Query.Year = itmMisc.Year;
                    prm.Query.Month = itmMisc.Month;
                    DataTable dtab = new DataTable();
                    if (!adpEmpLvtx.Open(ref dtab, prm)) {
                        ErrMsg = adpEmpLvtx.ErrMsg + "-00628";
                        return false;
                    }
                    if (dtab.Rows.Count > 0)
                    {
                        DataRow dr = dtab.Rows[0];
                        if (dr["TXTAKE"].ToString().Trim() != "") HospTake = Convert.ToDouble(dr["TXTAKE"].ToString().Trim());
                    }

                    prm = null;
                    dtab.Clear();
                    dtab.Dispose();

                    DalyTake = Convert.ToDouble(itmToken.HospLimit);
                    if (HospTake - DalyTake > 0) DalyTake = HospTake - DalyTake; else DalyTake = 0;

                    Balance = Convert.ToDouble(Balance) - DalyTake;
                    if (Balance < 0) Balance = 0;
                }
            }
            #endregion

            // For CHILDLVE, the balance shrinks when days of the ChildMaxDayLv code exceed what
            // remains of ChildMaxDay per qualifying child. This needs a month row, so that
            // TakenOri is set, and a balance that is neither zero nor the sentinel.
            if (itmCode.Code == "CHILDLVE" && TakenOri != -999.999 && Balance != -999.999 && Balance != 0)
            {
                if (itmEmployee.ChildMaxDay != "" && itmToken.ChildMaxDayLv != "" && itmToken.ChildYear2 != "")
                {                   
                    int iMaxBirthYear = Convert.ToInt32(DateUtil.GetDayMonthYear(itmMisc.Date, "yy")) - Convert.ToInt32(itmToken.ChildYear2);

                    Lorrerex.Engine.Leave.Adapter.FamilyAdapter.Parameter fpames = new Lorrerex.Engine.Leave.Adapter.FamilyAdapter.Parameter();
                    fpames.Field = Lorrerex.Engine.Leave.Adapter.FamilyAdapter.Field.EMPNO;
                    fpames.Query.Relationship = "CHILD";
                    fpames.Query.EmpNo = itmEmployee.EmpNo;
                    fpames.Query.GeBirthDate = iMaxBirthYear.ToString() + "-" + DateUtil.GetDayMonthYear(itmMisc.Date, "mm") + "-" + DateUtil.GetDayMonthYear(itmMisc.Date, "dd");
                    fpames.OrderBy = FamilyAdapter.OrderBy.dBirthDate;

                    DataTable dtFam = new DataTable();
                    if (!adpFamily.Open(ref dtFam, fpames)) {
                        ErrMsg = adpFamily.ErrMsg + "-00676";
                        return false;
                    }

                    int iChildCount = dtFam.Rows.Count;
                    fpames = null;
                    dtFam.Clear();
                    dtFam.Dispose();

                    // Worked example: ChildMaxDay 6 with 2 children gives 12; TakenOri 4 leaves 8.
                    // Ten ChildMaxDayLv days exceed that by 2, which is below TakenOri, so Balance
                    // drops by 2. An excess of 4 or more would set Balance to 0.
                    double dMaximumLimit = Convert.ToDouble(itmEmployee.ChildMaxDay) * iChildCount;
                    double dLimitForDeClevae = dMaximumLimit - TakenOri;
                    double dALLCL = 0;
                    EmpleaveAdapter.Parameter prmLv = new EmpleaveAdapter.Parameter();
                    prmLv.Field = EmpleaveAdapter.Field.SUMDAY;
                    prmLv.Query.LeaveCode = itmToken.ChildMaxDayLv;
                    prmLv.Query.Approved = "YNull";
                    prmLv.Query.EmpNo = itmEmployee.EmpNo;
                    prmLv.Query.Year = itmMisc.Year;      
                    DataTable dtLeve = new DataTable();
                    if (!adpEmpleave.Open(ref dtLeve, prmLv)) {
                        ErrMsg = adpEmpleave.ErrMsg + "-00701";
                        return false;
                    }

                    if (dtLeve.Rows.Count > 0)
                    {
                        DataRow dr = dtLeve.Rows[0];
                        if (dr["DAYS"].ToString().Trim() != "") dALLCL = Convert.ToDouble(dr["DAYS"].ToString());
                    }
                    prmLv = null;
                    dtLeve.Clear();
                    dtLeve.Dispose();

                    if (dALLCL > dLimitForDeClevae)
                    {
                        if (dALLCL - dLimitForDeClevae >= TakenOri) Balance = 0;
                        else Balance = Balance - (dALLCL - dLimitForDeClevae);
                    }
                }
            }

            // With ProbSickHosp "1", the loop finds the first t from 1 to 6 where the date is
            // before the hire date plus t months. That t picks a fixed SICK or HOSP figure less
            // notPaid, and t of 1 to 3 gives 0. Hired 10 January and applying 20 April: 10 April
            // is not later but 10 May is, so t = 4 and SICK gets 5 - notPaid. Dates six or more
            // months after hire, and other codes, keep their Balance.
            if (itmToken.ProbSickHosp == "1" && itmEmployee.HiredDate != "")
            {               
                double notPaid = 0;
                // notPaid is Taken, or 0 while Taken still holds the sentinel.
                if (Taken != -999.999)
                    notPaid = Taken;
                
                for (int tMonth = 1; tMonth <= 6; tMonth++)
                {
                    DateTime hireDate = Convert.ToDateTime(itmEmployee.HiredDate);
                    DateTime inTwentyOne = hireDate.AddMonths(tMonth);
                    if (Convert.ToDateTime(itmMisc.Date) < inTwentyOne)
                    {
                        if (itmCode.Code == "SICK")
                        {
                            if (tMonth == 1)
                            {
                                Balance = 0 - 0;
                                break;
                            }
                            else if (tMonth == 2)
                            {
                                Balance = 0 - 0;
                                break;
                            }
                            else if (tMonth == 3)
                            {
                                Balance = 0 - 0;
                                break;
                            }
                            else if (tMonth == 4)
                            {
                                Balance = 5 - notPaid;
                                break;
                            }
                            else if (tMonth == 5)
                            {
                                Balance = 8 - notPaid;
                                break;
                            }
                            else if (tMonth == 6)
                            {
                                Balance = 11 - notPaid;
                                break;
                            }
                        }
                        else if (itmCode.Code == "HOSP")
                        {
                            if (tMonth == 1)
                            {
                                Balance = 0 - 0;
                                break;
                            }
                            else if (tMonth == 2)
                            {
                                Balance = 0 - 0;
                                break;
                            }
                            else if (tMonth == 3)
                            {
                                Balance = 0 - 0;
                                break;
                            }
                            else if (tMonth == 4)
                            {
                                Balance = 15 - notPaid;
                                break;
                            }
                            else if (tMonth == 5)
                            {
                                Balance = 30 - notPaid;
                                break;
                            }
                            else if (tMonth == 6)
                            {
                                Balance = 45 - notPaid;
                                break;
                            }
                        }
                    }
                }

            }

            // Codes in CalYearLv recompute both values last, replacing every earlier adjustment.
            // Taken becomes the approved DAYS from 1 January to 31 December of the token Year, and
            // Balance is the current month row's TxEntitle less that. Without a row for
            // itmMisc.Month, the earlier values stand.
            if (Str.Contains(itmToken.CalYearLv, itmCode.Code, ','))
            {
                LeaveTrxAdapter.Parameter prmtrx = new LeaveTrxAdapter.Parameter();
                prmtrx.Field = LeaveTrxAdapter.Field.sumDayHour;
                prmtrx.Query.Approved = "Y";
                prmtrx.Query.EmpNo = itmEmployee.EmpNo;
                prmtrx.Query.LeaveCode = itmCode.Code;
                prmtrx.Query.geDate = itmToken.Year + "-01-01";
                prmtrx.Query.leDate = itmToken.Year + "-12-31";

                DataTable dtTrx = new DataTable();
                if (!adpLeaveTrx.Open(ref dtTrx, prmtrx)) {
                    ErrMsg = adpLeaveTrx.ErrMsg + "-00824";
                    return false;
                }

                string sTtlLeaveTaken = string.Empty; ;                
                if (dtTrx.Rows.Count > 0)
                {
                    sTtlLeaveTaken = dtTrx.Rows[0]["DAYS"].ToString();
                }

                EmpLvtxItem empLvtxItem2;
                empLvtxItem2 = lEmpLvtx.Find(delegate(Lorrerex.Engine.Leave.Class.EmpLvtxItem bk) { return bk.Month == itmMisc.Month; });
                if (empLvtxItem2 != null)
                {
                    // An empty DAYS value means Taken is 0 and Balance is the full TxEntitle.
                    if (!string.IsNullOrEmpty(sTtlLeaveTaken))
                    {
                        Taken = Convert.ToDouble(sTtlLeaveTaken);
                        Balance = empLvtxItem2.TxEntitle - Taken;
                    }
                    else
                    {
                        Taken = 0;
                        Balance = empLvtxItem2.TxEntitle;
                    }
                }

                empLvtxItem2 = null;
                prmtrx = null;
                dtTrx.Clear();
                dtTrx.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Gives the first year of the in-lieu window: OILStartYear when it is set, otherwise the
        /// token's Year.
        /// </summary>
        public string GetOilStartYear(TokenItem itmToken)
        {
            string sOilStartYear = (itmToken.Year);
            if (itmToken.OILStartYear != "") sOilStartYear = (itmToken.OILStartYear);

            return sOilStartYear;
        }
        #endregion

    }
}

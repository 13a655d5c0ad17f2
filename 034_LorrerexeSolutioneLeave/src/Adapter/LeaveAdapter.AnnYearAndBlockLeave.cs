/*
 * Works out which leave year a leave date falls in, and which month of that year. It also finds
 * runs of consecutive full-day approved leave, and rates a single date as a full, half or
 * non-working day. GetAnnYearMonth chooses calendar-year, anniversary, hire-date or
 * leave-set-table periods from session settings and LeaveClass fields, using GetAnnYear and
 * GetAnnMonth for the anniversary year and month. GetBlockLeave walks forward from each approved
 * full-day transaction and asks CheckWorkDay about each following day, so off days and holidays
 * bridge a run instead of ending it. CheckWorkDay reads roster, state-day, public-holiday and
 * off-day data in a fixed order, and for half-day Saturdays uses the counter helpers to decide
 * whether the day counts in full. Database errors are left in ErrMsg and surface as false, empty
 * strings or 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    using Misc = Lorrerex.DataUtil.Misc;
    public partial class LeaveAdapter : ELeaveBasePage
    {

        #region [ LEAVE ENTITLEMENT MALAYSIA ]
        /// <summary>
        /// Fills the five out values for sDate and returns false only when the scheme lookup or the
        /// leave-set lookup fails. The out values are assigned first, so an early false still
        /// leaves the calendar-year defaults in place. sYear is the leave-year label and sMonth a
        /// two-digit month counted from the start of that year; the two dates bound the period as
        /// strings. The branch is chosen in this order: calendar-year leave codes, lblVarBudget
        /// "A", LeaveMethod "ByHiredDate_", LeaveMethod "ByHiredDate", and finally the leave-set
        /// table.
        /// </summary>
        public bool GetAnnYearMonth(ref DbConnect DbConn, string sLeaveCode, string sDate, out string sYear, out string sMonth, out string sFirstDateOfYear, out string sLastDateOfYear, LeaveClass objLeaveClass)
        {
            sYear = DateUtil.GetDayMonthYear(sDate, "yy");                               //-- tahun
            sMonth = DateUtil.GetDayMonthYear(sDate, "mm");                              //-- bulan
            // These are the calendar-year defaults; each branch below overwrites only the values
            // it computes.
            sFirstDateOfYear = DateUtil.GetDayMonthYear(sDate, "yy") + "-01-01";         //-- first date of a year
            sLastDateOfYear = DateUtil.GetDayMonthYear(sDate, "yy") + "-12-31";          //-- last date of a year

            // A leave code in the comma-separated CalYearLv list, or lblVarBudget "C", keeps the
            // defaults, e.g. 2024-01-01 to 2024-12-31 for any date in 2024.
            if (Str.Contains(ELeaveSession.CalYearLv, sLeaveCode, ',') || objLeaveClass.lblVarBudget == "C")
            {
                //-- calcualte leave on calendar year baasis, no need to calculate anniversary year values
            }
            else
            {
                DataTable table;

                // The scheme is looked up only when no budget type is set yet. An N1CLAIM of "A"
                // is written back into objLeaveClass.lblVarBudget, so later calls with the same
                // object skip this lookup and go straight to the anniversary branch.
                if (objLeaveClass.lblLeaveScheme != "" && objLeaveClass.lblVarBudget == "")
                {
                    table = new DataTable();
                    // Code table "LSC" is read for the scheme; if the read fails, the method
                    // returns false with the calendar defaults still in the out values.
                    if (!OpenTableCode(ref DbConn, "LSC", objLeaveClass.lblLeaveScheme, "", "", "", ref table, 27)) return false;
                    if (table.Rows.Count > 0)
                    {
                        if (table.Rows[0]["N1CLAIM"].ToString().Trim() == "A") objLeaveClass.lblVarBudget = "A";
                    }

                    table.Clear();
                    table.Dispose();
                }

                if (objLeaveClass.lblVarBudget == "A")
                {
                    #region [ ANNIVERSARY YEAR ]
                    // The hire and leave dates are split into numeric parts; the anniversary rules
                    // below compare months first, and compare days only where a method needs to.
                    int iHiredDateYear = Convert.ToInt32(DateUtil.GetDayMonthYear(objLeaveClass.lblHiredDate, "yy")); //-- hired date - tahun
                    int iHiredDateMonth = Convert.ToInt32(DateUtil.GetDayMonthYear(objLeaveClass.lblHiredDate, "mm")); //-- hired date - bulan (anniversary bermula bulan ini)
                    int iHiredDateDay = Convert.ToInt32(DateUtil.GetDayMonthYear(objLeaveClass.lblHiredDate, "dd")); //-- hired date - hari (anniversary bermula hari ini)

                    int iLeaveYear = Convert.ToInt32(DateUtil.GetDayMonthYear(sDate, "yy")); //-- leave date - tahun
                    int iLeaveMonth = Convert.ToInt32(DateUtil.GetDayMonthYear(sDate, "mm")); //-- leave date - month
                    int iLeaveDay = Convert.ToInt32(DateUtil.GetDayMonthYear(sDate, "dd")); //-- leave date - day

                    // These values stand as the result wherever the method-specific code below
                    // does not replace them, as in the final else.
                    sYear = GetAnnYear(iLeaveYear, iLeaveMonth, iHiredDateYear, iHiredDateMonth);
                    sMonth = GetAnnMonth(iLeaveYear, iLeaveMonth, iHiredDateYear, iHiredDateMonth);


                    // The period begins on the 1st of the hire month: in the leave year once the
                    // hire month has been reached, otherwise in the year before. It ends one day
                    // short of a year later. Example: hire 2015-03-20 and leave 2024-05-10 give
                    // 2024-03-01 to 2025-02-28.
                    if (ELeaveSession.LeaveMethod == "ByDetailScheme")
                    {
                        if (iLeaveMonth > iHiredDateMonth || (iLeaveMonth == iHiredDateMonth && iLeaveDay >= iHiredDateDay))
                            sFirstDateOfYear = iLeaveYear.ToString() + "-" + Str.PendZero(iHiredDateMonth.ToString()) + "-01";
                        else
                            sFirstDateOfYear = Convert.ToString(iLeaveYear - 1) + "-" + Str.PendZero(iHiredDateMonth.ToString()) + "-01";

                        DateTime paddingDate = Convert.ToDateTime(sFirstDateOfYear);
                            paddingDate = paddingDate.AddYears(1);
                            paddingDate = paddingDate.AddDays(-1);
                        sLastDateOfYear = paddingDate.ToString("yyyy-MM-dd");

                        // A date in the hire month but before the hire day is treated as the last
                        // month of the previous anniversary year. With hire 2015-03-20 and leave
                        // 2024-03-10, GetAnnYear gives 2024 and GetAnnMonth gives 01; these become
                        // 2023 and 12 here.
                        if (iLeaveMonth == iHiredDateMonth && iLeaveDay < iHiredDateDay)
                        {
                            sYear = (sYear.ToInt() - 1).ToTrimString();
                            sMonth = "12";
                        }
                    }
                    else if (ELeaveSession.LeaveMethod == "ExactAnniversary")
                    {
                        // The anniversary in the leave year keeps the hire day, but is clamped to
                        // the month's last day when that day does not exist; e.g. a 29 Feb hire
                        // date gives 28 Feb in 2023.
                        DateTime dtHiredDate = new DateTime(iLeaveYear, iHiredDateMonth, DateTime.DaysInMonth(iLeaveYear, iHiredDateMonth));
                        if (iHiredDateDay < DateTime.DaysInMonth(iLeaveYear, iHiredDateMonth))
                            dtHiredDate = new DateTime(iLeaveYear, iHiredDateMonth, iHiredDateDay);

                        // If the anniversary has been reached or passed, the period runs from it
                        // to the day before the next one. Otherwise the period ends on this year's
                        // anniversary and starts the day after last year's. Either way, sYear is
                        // the year of the start date.
                        if (dtHiredDate <= Convert.ToDateTime(sDate))
                        {
                            sFirstDateOfYear = dtHiredDate.ToString("yyyy-MM-dd");
                            sLastDateOfYear = dtHiredDate.AddYears(1).AddDays(-1).ToString("yyyy-MM-dd");
                            sYear = dtHiredDate.Year.ToString();
                        }
                        else
                        {
                            sLastDateOfYear = dtHiredDate.ToString("yyyy-MM-dd");
                            sFirstDateOfYear = dtHiredDate.AddYears(-1).AddDays(1).ToString("yyyy-MM-dd");
                            sYear = dtHiredDate.AddYears(-1).AddDays(1).Year.ToString();
                        }

                       //ini sort check bulan bersadaskan anniversary start & end date
                        DateTime dtStart = sFirstDateOfYear.ToDateTime();
                        DateTime dtEnd = sDate.ToDateTime();

                        // sMonth becomes the first i from 1 to 12 whose window, from the period
                        // start to the day before start plus i months, contains sDate. Example:
                        // start 2024-03-20 and sDate 2024-05-02 miss the window ending 2024-04-19
                        // and fit the one ending 2024-05-19, so sMonth is 02. If no window
                        // matches, the GetAnnMonth value is kept.
                        for (int i = 1; i <= 12; i++)
                        {
                            if (dtStart <= dtEnd && dtEnd <= dtStart.AddMonths(i).AddDays(-1))
                            {
                                sMonth = (i < 10 ? "0" + i : i.ToTrim());
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Any other LeaveMethod compares months only. The period starts on the 1st
                        // of the hire month, this year when the leave month has reached it and
                        // last year otherwise. sYear and sMonth stay as GetAnnYear and GetAnnMonth
                        // set them.
                        if (iLeaveMonth >= iHiredDateMonth)
                        {
                            sFirstDateOfYear = iLeaveYear.ToString() + "-" + Str.PendZero(iHiredDateMonth.ToString()) + "-01";
                            DateTime paddingDate = Convert.ToDateTime(sFirstDateOfYear);
                            paddingDate = paddingDate.AddYears(1);
                            paddingDate = paddingDate.AddDays(-1);
                            sLastDateOfYear = paddingDate.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            sFirstDateOfYear = Convert.ToString(iLeaveYear - 1) + "-" + Str.PendZero(iHiredDateMonth.ToString()) + "-01";
                            DateTime paddingDate = Convert.ToDateTime(sFirstDateOfYear);
                            paddingDate = paddingDate.AddYears(1);
                            paddingDate = paddingDate.AddDays(-1);
                            sLastDateOfYear = paddingDate.ToString("yyyy-MM-dd");
                        }
                    }

                    #endregion
                }
                else if (ELeaveSession.LeaveMethod == "ByHiredDate_") //staff hired date leave cycle year
                {
                    #region [ STAFF HIRED DATE ]

                    int iHiredDateYear = Convert.ToInt32(DateUtil.GetDayMonthYear(objLeaveClass.lblHiredDate, "yy")); //-- hired date - tahun
                    int iHiredDateMonth = Convert.ToInt32(DateUtil.GetDayMonthYear(objLeaveClass.lblHiredDate, "mm")); //-- hired date - bulan (anniversary bermula bulan ini)
                    int iHiredDateDay = Convert.ToInt32(DateUtil.GetDayMonthYear(objLeaveClass.lblHiredDate, "dd")); //-- hired date - hari (anniversary bermula hari ini)

                    int iLeaveYear = Convert.ToInt32(DateUtil.GetDayMonthYear(sDate, "yy")); //-- leave date - tahun
                    int iLeaveMonth = Convert.ToInt32(DateUtil.GetDayMonthYear(sDate, "mm")); //-- leave date - month
                    int iLeaveDay = Convert.ToInt32(DateUtil.GetDayMonthYear(sDate, "dd")); //-- leave date - day


                    sYear = GetAnnYear(iLeaveYear, iLeaveMonth, iHiredDateYear, iHiredDateMonth);
                    sMonth = GetAnnMonth(iLeaveYear, iLeaveMonth, iHiredDateYear, iHiredDateMonth);

                    // A parsable lblChangeDate replaces the hire day and month as the cycle
                    // anchor. The steps below always replace sYear, and replace sMonth whenever
                    // the month search finds a window.
                    int iChangeDateDay = Misc.IsDateTime(objLeaveClass.lblChangeDate) ? objLeaveClass.lblChangeDate.ToDateTime().Day : iHiredDateDay;   //-- leave entitle date - day
                    int iChangeDateMonth = Misc.IsDateTime(objLeaveClass.lblChangeDate) ? objLeaveClass.lblChangeDate.ToDateTime().Month : iHiredDateMonth; 

 

                    //ini check bulan bersdasarkan hardcode startdate
                        DateTime dtHiredDate = new DateTime(iLeaveYear, iChangeDateMonth, DateTime.DaysInMonth(iLeaveYear, iChangeDateMonth));
                        // This uses the same clamping, period choice and month search as
                        // ExactAnniversary, but anchored on the change date. Example: change date
                        // 2020-07-15 and leave 2024-03-01 give the period 2023-07-16 to
                        // 2024-07-15, sYear 2023, and sMonth 08, because the eighth window ends
                        // 2024-03-15.
                        if (iChangeDateDay < DateTime.DaysInMonth(iLeaveYear, iChangeDateMonth))
                              dtHiredDate = new DateTime(iLeaveYear, iChangeDateMonth, iChangeDateDay);
                        if (dtHiredDate <= Convert.ToDateTime(sDate))
                        {
                            sFirstDateOfYear = dtHiredDate.ToString("yyyy-MM-dd");
                            sLastDateOfYear = dtHiredDate.AddYears(1).AddDays(-1).ToString("yyyy-MM-dd");
                            sYear = dtHiredDate.Year.ToString();
                        }
                        else
                        {
                            sLastDateOfYear = dtHiredDate.ToString("yyyy-MM-dd");
                            sFirstDateOfYear = dtHiredDate.AddYears(-1).AddDays(1).ToString("yyyy-MM-dd");
                            sYear = dtHiredDate.AddYears(-1).AddDays(1).Year.ToString();
                        }

                    //ini sort check bulan bersadaskan anniversary start & end date
                        DateTime dtStart = sFirstDateOfYear.ToDateTime();
                        DateTime dtEnd = sDate.ToDateTime();

                        for (int i = 1; i <= 12; i++)
                        {
                            if (dtStart <= dtEnd && dtEnd <= dtStart.AddMonths(i).AddDays(-1))
                            {
                                sMonth = (i < 10 ? "0" + i : i.ToTrim());
                                break;
                            }
                        }
                    #endregion
                }
                else if (ELeaveSession.LeaveMethod == "ByHiredDate")
                {
                    #region [ staff - hired date ]
                    int iHiredDateYear = Convert.ToInt32(DateUtil.GetDayMonthYear(objLeaveClass.lblHiredDate, "yy")); //-- hired date - tahun
                    int iHiredDateMonth = Convert.ToInt32(DateUtil.GetDayMonthYear(objLeaveClass.lblHiredDate, "mm")); //-- hired date - bulan (anniversary bermula bulan ini)
                    int iHiredDateDay = Convert.ToInt32(DateUtil.GetDayMonthYear(objLeaveClass.lblHiredDate, "dd")); //-- hired date - hari (anniversary bermula hari ini)

                    int iLeaveYear = Convert.ToInt32(DateUtil.GetDayMonthYear(sDate, "yy")); //-- leave date - tahun
                    int iLeaveMonth = Convert.ToInt32(DateUtil.GetDayMonthYear(sDate, "mm")); //-- leave date - month
                    int iLeaveDay = Convert.ToInt32(DateUtil.GetDayMonthYear(sDate, "dd")); //-- leave date - day

                    // The hire month counts as month 01, and earlier months wrap into the previous
                    // year. Hire month 4 and leave 2024-02 give 2 + 12 - 3 = 11 and sYear 2023;
                    // leave 2024-06 gives 6 - 3 = 3, padded to 03.
                    if (iLeaveMonth < iHiredDateMonth)
                    {
                        sMonth = Convert.ToString(iLeaveMonth + 12 - (iHiredDateMonth - 1));
                        sYear = Convert.ToString(iLeaveYear - 1);
                    }
                    else
                    {
                        sMonth = Convert.ToString(iLeaveMonth - (iHiredDateMonth - 1));
                        sYear = Convert.ToString(iLeaveYear);
                    }
                    if (sMonth.Length < 2) sMonth = "0" + sMonth;

                    // The period runs from the 1st of the hire month in sYear to the last day of
                    // the month before it in the following year, e.g. from 2023-04-01 to day
                    // GetLastDatePeriod(2024, 3) of 2024-03. A January hire month keeps the plain
                    // calendar year.
                    sFirstDateOfYear = sYear + "-" + Str.PendZero(iHiredDateMonth.ToString()) + "-01";
                    if (iHiredDateMonth - 1 == 0)
                        sLastDateOfYear = sYear + "-12-31";
                    else
                    {
                        sLastDateOfYear = Convert.ToString(Convert.ToInt32(sYear) + 1) + "-" + Convert.ToString(iHiredDateMonth - 1) + "-" + DateUtil.GetLastDatePeriod(Convert.ToInt32(sYear) + 1, iHiredDateMonth - 1);
                        // The month before the hire month is given a leading zero here, because
                        // the line above builds it without one.
                        if (Convert.ToString(iHiredDateMonth - 1).Length < 2)
                            sLastDateOfYear = Convert.ToString(Convert.ToInt32(sYear) + 1) + "-0" + Convert.ToString(iHiredDateMonth - 1) + "-" + DateUtil.GetLastDatePeriod(Convert.ToInt32(sYear) + 1, iHiredDateMonth - 1);

                    }
                    #endregion
                }
                else
                {
                    #region [ leave year set ]
                    // This falls back to the leave-set table. Enterprise logins look the set up by
                    // scheme, company, leave code and date through GetDRLeaveSet; other logins
                    // look it up by date alone through OpenTableLeaveSet. With no rows, the
                    // calendar-year defaults stay.
                    DataTable dtLeaveSet = new DataTable();
                    if (LoginSession.Enterprise == "1")
                    {
                        bool bIsStruc = false;
                        if (!GetDRLeaveSet(ref DbConn, ref dtLeaveSet, objLeaveClass.LeaveScheme, objLeaveClass.Company, sLeaveCode, sDate.ToDateTime(), ref bIsStruc)) return false;
                    }
                    else
                    {
                        bool OK = OpenTableLeaveSet(ref DbConn, DateUtil.GetAdsDate(sDate), ref dtLeaveSet, 1);
                        if (!OK) return false;
                    }

                    if (dtLeaveSet.Rows.Count > 0)
                    {
                        DataRow dr = dtLeaveSet.Rows[0];
                        // The first row's PERIOD becomes sYear, and its START_DATE and END_DATE
                        // become the period bounds.
                        sYear = dr["PERIOD"].ToString().Trim();
                        sFirstDateOfYear = Lorrerex.DataUtil.DateUtil.GetAdsDate(dr["START_DATE"].ToString().Trim());
                        sLastDateOfYear = Lorrerex.DataUtil.DateUtil.GetAdsDate(dr["END_DATE"].ToString().Trim());

                        int iYear = Convert.ToInt16(DateUtil.GetDayMonthYear(sDate, "yy"));
                        int iMonth = Convert.ToInt16(DateUtil.GetDayMonthYear(sDate, "mm"));

                        int iStartDateYear = Convert.ToInt16(DateUtil.GetDayMonthYear(dr["START_DATE"].ToString(), "yy"));
                        int iStartDateMonth = Convert.ToInt16(DateUtil.GetDayMonthYear(dr["START_DATE"].ToString(), "mm"));

                        // On the LeaveView page, the start year and month come from
                        // Convert.ToDateTime on START_DATE instead of from
                        // DateUtil.GetDayMonthYear on its string form.
                        if (objLeaveClass.Page == "LeaveView")
                        {
                        iStartDateYear = Convert.ToInt16((Convert.ToDateTime(dr["START_DATE"])).ToString("yyyy"));
                        iStartDateMonth = Convert.ToInt16((Convert.ToDateTime(dr["START_DATE"])).ToString("MM"));
                        }

                        // Months are counted inclusively from the set's start month: start 2023-07
                        // and date 2024-02 give (2024*12+2) - (2023*12+7) + 1 = 8, which
                        // Str.PendZero then formats.
                        sMonth = Convert.ToString(((iYear * 12) + iMonth) - ((iStartDateYear * 12) + iStartDateMonth) + 1);
                        sMonth = Str.PendZero(sMonth);
                    }

                    dtLeaveSet.Clear();
                    dtLeaveSet.Dispose();

                    #endregion
                }
            }


            return true;
        }

        /// <summary>
        /// Counts months from the hire month, which is month 1, and folds the count into the
        /// twelve-month cycle. Example: hire 2015-03 and leave 2024-02 give 24290 - 24183 + 1 =
        /// 108; 108 % 12 is 0, which becomes 12. Single-digit results get a leading zero.
        /// </summary>
        private string GetAnnMonth(int iLeaveYear, int iLeaveMonth, int iHiredDateYear, int iHiredDateMonth)
        {
            int iMonth = (iLeaveYear * 12) + iLeaveMonth;
            iMonth = (iMonth - ((iHiredDateYear * 12) + iHiredDateMonth)) + 1;
            if (iMonth > 12) iMonth %= 12;
            if (iMonth == 0) iMonth = 12;
            return (iMonth > 9) ? iMonth + "" : ("0" + iMonth);
        }

        /// <summary>
        /// Returns the calendar year in which the anniversary year holding the leave month began.
        /// That is the leave year when the dates share a year, when the hire month is January, or
        /// once the hire month is reached; otherwise it is the year before. Example: hire 2015-03
        /// and leave 2024-02 give 2023. Days are not considered.
        /// </summary>
        private string GetAnnYear(int iLeaveYear, int iLeaveMonth, int iHiredDateYear, int iHiredDateMonth)
        {
            if (iHiredDateYear != iLeaveYear)
            {
                if (iHiredDateMonth == 1) return iLeaveYear + "";
                if (iHiredDateMonth > iLeaveMonth)
                    return Convert.ToString(iLeaveYear - 1);
                return iLeaveYear + "";
            }
            else
                return iLeaveYear + "";
        }

        /// <summary>
        /// Finds the earliest run of approved full-day leave in the period that spans at least sMin
        /// counted days. It returns the run's leave code, start date, end date, day count and a
        /// "code:days;code:days" breakdown. An empty sMin, a failed query or no long-enough run
        /// gives five empty strings. sLeaveFilter is a '#'-separated list of leave codes to keep,
        /// or to drop when it starts with '!'.
        /// </summary>
        public Tuple<string,string,string,string,string> GetBlockLeave(ref DbConnect DbConn, string sEmpNo, string sFirstDateOfYear, string sLastDateOfYear, string sMin, string sLeaveFilter, LeaveClass objLeaveClass)
        {
            if (string.IsNullOrEmpty(sMin)) return Tuple.Create("","","","","");
            
            string leaveFilter = string.Empty;
            if (sLeaveFilter.StartsWith("!"))
                leaveFilter = " and LEAVE_CODE not in ('" + sLeaveFilter.TrimStart('!').Replace("'", "''").Replace("#", "','") + "')";
            else if (!string.IsNullOrEmpty(sLeaveFilter))
                leaveFilter = " and LEAVE_CODE in ('" + sLeaveFilter.Replace("'", "''").Replace("#", "','") + "')";
            // The rows are stored in DbConn.dbDataSet under the name LEAV_TRX and read back from
            // there below. Ordering by DATE makes the first qualifying run the earliest one.
            string sSQL = "select [DATE],LEAVE_CODE,DAY from LEAV_TRX where EMPCODE = '" + sEmpNo.Replace("'", "''") + "' and LEAV_TRX.[DATE] >= '" + sFirstDateOfYear.Replace("'", "''") + "' and LEAV_TRX.[DATE] <= '" + sLastDateOfYear.Replace("'", "''") + "' and APPROVED = 'Y'" + leaveFilter + " order by DATE";
            bool OK = DbConn.OpenTable(sSQL, false, "LEAV_TRX");
            if (!OK)
            {
                ErrMsg = DbConn.ErrMsg;
                return Tuple.Create("", "", "", "", "");
            }
            DataTable dtLeav = DbConn.dbDataSet.Tables["LEAV_TRX"];
            string sLeaveCode = string.Empty;
            string sStartDate = string.Empty;
            string sEndDate = string.Empty;
            string sTotalDays = string.Empty;
            string sLeaveCodeWithTotalDay = string.Empty;
            int min = sMin.ToInt();
            foreach (DataRow drLeav in dtLeav.Rows)
            {
                DateTime apDate = DateUtil.GetDate(drLeav["DATE"].ToString().Trim());
                bool goNextOff = true;
                int totalLeave = 1;
                string lastDate = "";
                Dictionary<string, double> leaveCodeWithTotalDay = new Dictionary<string, double>();
                // Only rows whose DAY is exactly "1" can start a run; half days and other values
                // are skipped here, and the same test keeps them from extending a run.
                if (drLeav["DAY"].ToString().Trim() == "1")
                {
                    leaveCodeWithTotalDay[drLeav["LEAVE_CODE"].ToString().Trim()] = drLeav["DAY"].ToDouble();
                }
                else
                {
                    continue;
                }
                // Each pass looks at the next calendar day. A day with a full-day row extends the
                // run; a day that CheckWorkDay rates 0 is skipped without being counted; a working
                // day without full-day leave ends the loop. The continue jumps to the while test,
                // where goNextOff is still true, so the walk goes on.
                do
                {
                    apDate = apDate.AddDays(1);
                    // CheckWorkDay also returns 0 when its query fails and records ErrMsg, so a
                    // failed lookup ends the search with empty results.
                    ErrMsg = "";
                    // A rating of 0.5 counts as a working day here, so a half working day without
                    // full-day leave ends the run.
                    bool hol = CheckWorkDay(ref DbConn, apDate.ToString("dd/MM/yyyy"), sEmpNo, "W", objLeaveClass) == 0;
                    if (hol && !string.IsNullOrEmpty(ErrMsg)) return Tuple.Create("", "", "", "", "");
                    bool bHasFullDayLeave = false;
                    // Every row is scanned for the day, so two full-day rows on one date both add
                    // to the breakdown while totalLeave rises by only one.
                    foreach (DataRow drcheck in dtLeav.Rows)
                    {
                        DateTime checkDate = DateUtil.GetDate(drcheck["DATE"].ToString().Trim());
                        if (checkDate == apDate)
                        {
                            if (drcheck["DAY"].ToString().Trim() == "1")
                            {
                                bHasFullDayLeave = true;
                                string sLeavecode = drcheck["LEAVE_CODE"].ToString().Trim();
                                if (leaveCodeWithTotalDay.ContainsKey(sLeavecode))
                                    leaveCodeWithTotalDay[sLeavecode] += drcheck["DAY"].ToDouble();
                                else
                                    leaveCodeWithTotalDay[sLeavecode] = drcheck["DAY"].ToDouble();
                            }
                        }
                    }
                    if (bHasFullDayLeave)
                    {
                        totalLeave++;
                        lastDate = apDate.ToString("dd/MM/yyyy");
                    }
                    else
                    {
                        if (hol)
                        {
                            continue;
                        }
                        else
                        {
                            goNextOff = false;
                        }
                    }
                }
                while (goNextOff);
                // Example with sMin 3: code P on Thursday and Friday, a weekend rated 0, code Q on
                // Monday and a plain working Tuesday give totalLeave 3, end date Monday and
                // breakdown "P:2;Q:1". A run of one day leaves the end date empty.
                if (totalLeave >= min)
                {
                    sLeaveCode = drLeav["LEAVE_CODE"].ToString().Trim();
                    sStartDate = drLeav["DATE"].ToDateTime().ToString("dd/MM/yyyy");
                    sEndDate = lastDate;
                    sTotalDays = totalLeave.ToString();
                    foreach (KeyValuePair<string,double> pair in leaveCodeWithTotalDay)
                    {
                        if (string.IsNullOrEmpty(sLeaveCodeWithTotalDay))
                            sLeaveCodeWithTotalDay = pair.Key + ":" + pair.Value.ToString();
                        else
                            sLeaveCodeWithTotalDay = sLeaveCodeWithTotalDay + ";" + pair.Key + ":" + pair.Value.ToString();
                    }
                    // Only the first run that meets sMin is reported; later rows are not examined.
                    break;
                }
            }
            return Tuple.Create(sLeaveCode, sStartDate, sEndDate, sTotalDays, sLeaveCodeWithTotalDay);
        }
        #endregion


        #region [ LEAVE CALCULATION / TX_LEAV_LEAVE CALCULATION CLASS ]


        /// <summary>
        /// Rates sDate for the employee as 1 (working), 0.5 (half day) or 0 (not working); sMethod
        /// "C" always rates 1 without any query. Sources are checked in this order, and the first
        /// decisive one wins: shift-worker rosters, the employee calendar, state days, public
        /// holidays, then the OffDayStr list. A failed query sets ErrMsg and returns 0, which
        /// callers can tell apart from a non-working day only by checking ErrMsg.
        /// </summary>
        private double CheckWorkDay(ref DbConnect DbConn, string sDate, string sEmpNo, string sMethod, LeaveClass objLeaveClass)
        {
            if (sMethod == "C") return 1;

            double ReturnValue = 1;

            string sState = "";
            string sSAStat = "";

            //-- cek state 
            string sSQL = "select SHIFT_WORKER,STATE from EMPLOYMT where EMP_NO = '" + sEmpNo.Replace("'", "''") + "'";
            IDataReader dr = null;
            bool OK = DbConn.FillReader(sSQL, false, ref dr);
            if (!OK) { ErrMsg = DbConn.ErrMsg; return 0; }
            // SHIFT_WORKER is column 0 and STATE is column 1. An unknown employee leaves both
            // empty, which means no shift rules apply and only blank-state holiday rows match.
            if (dr.Read())
            {
                sState = dr[1].ToString().ToUpper().Trim();
                sSAStat = dr[0].ToString().Trim();
            }
            dr.Close(); dr.Dispose();

            // For shift workers with SftWorkerCal "2", the rating comes from the EMP_CLD SHIFT
            // column. With a setting other than "1" or "2", it comes from EMP_CLD2 when
            // LinkERoster is "1", and otherwise the day is always rated as working.
            if (sSAStat == "T")
            {
                // Setting "1" falls through to the employee calendar, but skips the state day,
                // public holiday and off-day checks below (see bCheckStateAndHolidayTables).
                if (ELeaveSession.SftWorkerCal == "1")
                {
                    //-- going 2 Public Table first
                }
                else if (ELeaveSession.SftWorkerCal == "2")
                {
                    //-- tgk pada pre roster, table : EMPLOYEE_CALENDAR
                    sSQL = "select SHIFT,DATE from EMP_CLD where EMP_NO = '" + sEmpNo.Replace("'", "''") + "' and DATE = '" + DateUtil.GetAdsDate(sDate) + "'";
                    IDataReader drt = null;
                    OK = DbConn.FillReader(sSQL, false, ref drt);

                    if (!OK) { ErrMsg = DbConn.ErrMsg; return 0; }

                    if (drt.Read())
                    {
                        // SHIFT "O" or "R" rates 0 and any other shift rates 1; when there is no
                        // row for the date, the general checks below decide.
                        if (drt[0].ToString().Trim() == "O" || drt[0].ToString().Trim() == "R")
                        {
                            drt.Close();
                            return 0;
                        }
                        else
                        {
                            drt.Close();
                            return 1;
                        }
                    }
                    drt.Close(); drt.Dispose();
                }
                else
                {
                    //-- tgk pada eROSTER, roster set table
                    if (ELeaveSession.LinkERoster == "1")
                    {
                        sSQL = "select WORKCODE from EMP_CLD2 where EMP_NO = '" + sEmpNo.Replace("'", "''") + "' and DATE = '" + DateUtil.GetAdsDate(sDate) + "'";
                        IDataReader drt = null;
                        OK = DbConn.FillReader(sSQL, false, ref drt);

                        if (!OK) { ErrMsg = DbConn.ErrMsg; return 0; }

                        if (drt.Read())
                        {
                            // WORKCODE "AM" or "PM" rates 0.5, "OFF" rates 0, and anything else or
                            // no row rates 1, so the general checks are never reached on this
                            // path.
                            if (drt[0].ToString().Trim() == "AM" || drt[0].ToString().Trim() == "PM")
                            {
                                drt.Close();
                                return 0.5;
                            }
                            else if (drt[0].ToString().Trim() == "OFF")
                            {
                                drt.Close();
                                return 0;
                            }
                        }
                        drt.Close(); drt.Dispose();
                        return 1;
                    }
                    else
                    {
                        return 1;
                    }
                }

            }

            //-- tgk working dy
            sSQL = "select WORKCODE,DATE from EMP_CLD where EMP_NO = '" + sEmpNo.Replace("'", "''") + "' and DATE = '" + DateUtil.GetAdsDate(sDate) + "'";
            IDataReader drw = null;
            OK = DbConn.FillReader(sSQL, false, ref drw);

            if (!OK) { ErrMsg = DbConn.ErrMsg; return 0; }

            // WORKCODE "H" only sets a provisional result of 0.5 and carries on to the state and
            // holiday checks, which can still return a different value; "O" returns 0 at once.
            if (drw.Read())
            {
                if (drw[0].ToString().Trim() == "H")
                {
                    DateTime dt = Convert.ToDateTime(drw[1].ToString().Trim());
                    ReturnValue = 0.5;
                    drw.Close();

                    // When NSatIsFull is set, a half-day Saturday counts in full once the pending
                    // and approved ANNU rows falling on Saturdays in LoginSession.Year reach
                    // NSatIsFull minus one. Example: with "3", one pending plus one approved
                    // Saturday gives 2 >= 2, so the day rates 1.
                    if (ELeaveSession.NSatIsFull != "")
                    {
                        if (dt.DayOfWeek.ToString() == "Saturday")
                        {
                            double d = GetNoOfDayHourInPendingByCounter(ref DbConn, LoginSession.Year, sEmpNo, "ANNU", objLeaveClass.lblID, "Saturday", objLeaveClass.lblMethod, objLeaveClass);
                            double d2 = GetNoOfDayHourInApprovedByCounter(ref DbConn, LoginSession.Year, sEmpNo, "ANNU", objLeaveClass.lblID, "Saturday", objLeaveClass.lblMethod, objLeaveClass);
                            if ((d + d2) >= Convert.ToInt16(ELeaveSession.NSatIsFull) - 1) ReturnValue = 1;
                        }
                    }

                    // lblSelected "Y" rates the half day as a full day whatever the Saturday
                    // count.
                    if (objLeaveClass.lblSelected == "Y") ReturnValue = 1; //setengah hari pun took auto, tapi kirar screen 'ditolak'
                }
                else if (drw[0].ToString().Trim() == "O")
                {
                    drw.Close();
                    return 0;
                }
            }
            drw.Close(); drw.Dispose();


            bool bCheckStateAndHolidayTables = true;
            if (ELeaveSession.SftWorkerCal == "1" && sSAStat == "T") bCheckStateAndHolidayTables = false;

            // An employee with no state, or state NONE, matches only state-day rows whose state
            // code is blank, null or NONE; other employees match their own state code.
            if (bCheckStateAndHolidayTables)
            {
                //-- tgk dlm State Days
                if (sState == "" || sState == "NONE")
                    sSQL = "select WORKCODE from STDATE where DATE = '" + DateUtil.GetAdsDate(sDate) + "' and (STATE_CODE = '' or STATE_CODE is null or STATE_CODE = 'NONE')";
                else
                    sSQL = "select WORKCODE from STDATE where DATE = '" + DateUtil.GetAdsDate(sDate) + "' and STATE_CODE = '" + sState.Replace("'", "''") + "'";

                IDataReader drs = null;
                OK = DbConn.FillReader(sSQL, false, ref drs);

                if (!OK) { ErrMsg = DbConn.ErrMsg; return 0; }

                if (drs.Read())
                {
                    // A state-day row decides the result outright: O gives 0, H gives 0.5, and
                    // anything else gives 1, overriding any provisional half day.
                    string sHolidayType = drs.GetValue(0).ToString().Trim(); drs.Close();
                    if (sHolidayType == "O") //OFF day
                        return 0;
                    else if (sHolidayType == "H") //HALF WORKING day
                        return 0.5;
                    else if (sHolidayType == "F") //FULL WORKING day
                        return 1;
                    else
                        return 1;
                }
                drs.Close(); drs.Dispose();


                //-- tgk dlm Public Holiday -- PUBLIC TABLE
                if (sState == "" || sState == "NONE")
                    sSQL = "select [DESC] from [PUBLIC] where DATE = '" + DateUtil.GetAdsDate(sDate) + "' and (STATE = '' or STATE is null or STATE = 'NONE')";
                else if (ELeaveSession.PHIncBlank == "1") //include blank var
                    sSQL = "select [DESC] from [PUBLIC] where DATE = '" + DateUtil.GetAdsDate(sDate) + "' and (STATE = '' or STATE is null or STATE = 'NONE' or STATE = '" + sState.Replace("'", "''") + "')";
                else
                    sSQL = "select [DESC] from [PUBLIC] where DATE = '" + DateUtil.GetAdsDate(sDate) + "' and STATE = '" + sState.Replace("'", "''") + "'";

                // Public holidays follow the same blank-state rule; with PHIncBlank "1", an
                // employee with a state also gets the blank-state holidays. A holiday rates 0
                // unless sDate appears in the comma-separated PHWorkDayStr list, in which case it
                // rates 1.
                IDataReader drpub = null;
                OK = DbConn.FillReader(sSQL, false, ref drpub);

                if (!OK) { ErrMsg = DbConn.ErrMsg; return 0; }

                if (drpub.Read())
                {
                    drpub.Close();

                    // The match is plain string equality, so list entries must use the same date
                    // format as sDate, e.g. dd/MM/yyyy as sent by GetBlockLeave.
                    string[] sPHstr = ELeaveSession.PHWorkDayStr.Split(new char[] { ',' });
                    for (int i = 0; i < sPHstr.Length; i++)
                    {
                        if (sPHstr[i].Trim() != "")
                        {
                            if (sPHstr[i] == sDate)
                            {
                                return 1; //PH working day
                            }
                        }
                    }


                    return 0; //PH off day
                }
                drpub.Close(); drpub.Dispose();

                //-- tgk dlm All Off Days
                string[] sOffStr = ELeaveSession.OffDayStr.Split(new char[] { ',' });
                // Dates in OffDayStr rate 0 by the same exact string match. Reaching the end
                // returns the provisional value: 1, or the half-day value from the employee
                // calendar.
                for (int i = 0; i < sOffStr.Length; i++)
                {
                    if (sOffStr[i].Trim() != "")
                    {
                        if (sOffStr[i] == sDate)
                        {
                            return 0; //leave(trx _apply date) is OFF day
                        }
                    }
                }

            }

            return ReturnValue;
        }
 
        /// <summary>
        /// Turns a numeric string into a bare integer literal for SQL, so " 2024 " becomes 2024 and
        /// "+07" becomes 7. Text that is not an integer within the long range makes long.Parse
        /// throw FormatException or OverflowException instead of reaching the query.
        /// </summary>
        private static string SqlInteger(string sValue)
        {
            return long.Parse(sValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sums DAY and HOUR over rows with APPROVED 'c' for the employee and leave code, leaving
        /// out the row with ID sId when one is given. Returns hours for sUnitType "H" and days
        /// otherwise.
        /// </summary>
        private double GetNoOfDayHourInPending(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveCode, string sId, string sUnitType, LeaveClass objLeaveClass)
        {
            string sSQL;

            // The year filter uses the YEAR column, unless objLeaveClass.ddlLeaveCode (not
            // sLeaveCode) is a calendar-year code. In that case the filter becomes a date range
            // over LoginSession.Year, and sYear is still parsed but not used.
            string sYr = " and YEAR = " + SqlInteger(sYear);
            if (Str.Contains(ELeaveSession.CalYearLv, objLeaveClass.ddlLeaveCode, ','))
                sYr = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

            sSQL = "select sum(DAY) as DAY, sum(HOUR) as HOUR from LEAV_TRX where APPROVED = 'c' and EMPCODE = '" + sEmpNo.Replace("'", "''") + "' and LEAVE_CODE = '" + sLeaveCode.Replace("'", "''") + "'" + sYr;
            if (sId != "")
                sSQL = sSQL + " and ID <> " + SqlInteger(sId);

            IDataReader dr = null;
            bool OK = DbConn.FillReader(sSQL, false, ref dr);
            // On query failure the error is recorded and 0 is returned.
            if (!OK) { ErrMsg = DbConn.ErrMsg; return 0; }
            double Day = 0; double Hour = 0;
            if (dr.Read())
            {
                // An empty sum, as when no rows match, leaves both totals at 0; HOUR is read only
                // when DAY has a value.
                if (dr[0].ToString().Trim() != "")
                {
                    Day = Convert.ToDouble(dr[0].ToString().Trim());
                    if (!String.IsNullOrEmpty(dr[1].ToString().Trim()))
                    Hour = Convert.ToDouble(dr[1].ToString().Trim());
                }
            }
            dr.Close();
            if (sUnitType == "H") { return Hour; } else { return Day; }
        }

        /// <summary>
        /// Same totals, filters and unit choice as GetNoOfDayHourInPending, but over rows with
        /// APPROVED 'Y'.
        /// </summary>
        private double GetNoOfDayHourInApproved(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveCode, string sId, string sUnitType, LeaveClass objLeaveClass)
        {
            string sSQL;

            string sYr = " and YEAR = " + SqlInteger(sYear);
            if (Str.Contains(ELeaveSession.CalYearLv, objLeaveClass.ddlLeaveCode, ','))
                sYr = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

            sSQL = "select sum(DAY) as DAY, sum(HOUR) as HOUR from LEAV_TRX where APPROVED = 'Y' and EMPCODE = '" + sEmpNo.Replace("'", "''") + "' and LEAVE_CODE = '" + sLeaveCode.Replace("'", "''") + "'" + sYr;
            if (sId != "")
                sSQL = sSQL + " and ID <> " + SqlInteger(sId);

            IDataReader dr = null;
            bool OK = DbConn.FillReader(sSQL, false, ref dr);
            if (!OK) { ErrMsg = DbConn.ErrMsg; return 0; }
            double Day = 0; double Hour = 0;
            if (dr.Read())
            {
                if (dr[0].ToString().Trim() != "")
                {
                    Day = Convert.ToDouble(dr[0].ToString().Trim());
                    if (!String.IsNullOrEmpty(dr[1].ToString().Trim()))
                    Hour = Convert.ToDouble(dr[1].ToString().Trim());
                }
            }
            dr.Close();

            if (sUnitType == "H") { return Hour; } else { return Day; }
        }

        /// <summary>
        /// Counts rows rather than summing them. Each pending ('c') row whose DATE falls on the
        /// weekday named by sDay, such as "Saturday", adds 1 to the day count when DAY is above 0,
        /// and 1 to the hour count when HOUR is above 0. The weekday is compared by its DayOfWeek
        /// name, so sDay must be the English enum name.
        /// </summary>
        private double GetNoOfDayHourInPendingByCounter(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveCode, string sId, string sDay, string sUnitType, LeaveClass objLeaveClass)
        {
            string sSQL;

            string sYr = " and YEAR = " + SqlInteger(sYear);
            if (Str.Contains(ELeaveSession.CalYearLv, objLeaveClass.ddlLeaveCode, ','))
                sYr = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

            sSQL = "select [DATE],DAY,HOUR from LEAV_TRX where APPROVED = 'c' and EMPCODE = '" + sEmpNo.Replace("'", "''") + "' and LEAVE_CODE = '" + sLeaveCode.Replace("'", "''") + "'" + sYr;
            if (sId != "")
                sSQL = sSQL + " and ID <> " + SqlInteger(sId);

            IDataReader dr = null;
            bool OK = DbConn.FillReader(sSQL, false, ref dr);
            if (!OK) { ErrMsg = DbConn.ErrMsg; return 0; }
            double Day = 0; double Hour = 0;

            while (dr.Read())
            {
                if (Convert.ToDateTime(dr[0].ToString().Trim()).DayOfWeek.ToString() == sDay)
                {
                    // A row with an empty DAY is skipped entirely, including its HOUR.
                    if (dr[1].ToString().Trim() != "")
                    {
                        if (Convert.ToDouble(dr[1].ToString().Trim()) > 0)
                            Day++;

                        if (!String.IsNullOrEmpty(dr[2].ToString().Trim()))
                            if (Convert.ToDouble(dr[2].ToString().Trim()) > 0)
                                Hour++;
                    }
                }
            }
            dr.Close();
            if (sUnitType == "H") { return Hour; } else { return Day; }
        }

        #endregion

    }
}

/*
 * Provides static helpers for counting working days, finding month boundaries, parsing and
 * reformatting day/month/year text, converting clock times and rounding them to a minute step, and
 * working out finance-year and cut-day windows. Every member is static. The only shared state is
 * the public errMsg string, which GetDaysWork and DaysBtwWorkDay write just before returning
 * false, so a caller reads sErrMsg straight after a failed call. Several string parsers read the
 * DateFormat app setting to swap the day and month positions, and CheckFinanceYear reads
 * ClmStartFinanceMonth. Weekday tests compare the first three letters of the DayOfWeek name, and
 * GetDayInInt, IsDateSameWeek and GetDatePeriod build on one another in that order.
 */
using System;
using System.Web;
using System.Configuration;

namespace Lorrerex.DataUtil
{
	/// <summary>
    /// Collection of functions for system
	/// </summary>
    public class DateUtil
    {
        /// <summary>
        /// Holds one value for the whole process, shared by every caller and thread. It is never
        /// cleared on success, so after a successful call it can still hold the message from an
        /// earlier failure.
        /// </summary>
        public static String errMsg = "";     // Temp store any error msg

    #region Security Call

        /// <summary>
        /// Reads and writes the same errMsg field, so the property and the field are two names for
        /// one value.
        /// </summary>
        public static string sErrMsg
        {
            get { return errMsg; }
            set { errMsg = value; }
        }
        
    #endregion

    #region Date Function Call

        public static int GetDaysDiffer(DateTime startDate,DateTime endDate)
        {
            // TimeSpan.Days keeps only whole days and truncates toward zero, so 1 Jan 10:00 to 2
            // Jan 09:00 gives 0. The result is negative when endDate is earlier than startDate.
            return endDate.Subtract(startDate).Days;
        }

        // Get last day of month
        public static int GetMonthLastDay(DateTime date)
        {
            // Moves to the first day of the following month and steps back one day. For example,
            // 15 Feb 2024 becomes 1 Mar 2024 and then 29 Feb, which returns 29. December rolls
            // into January of the next year.
            DateTime tmpdate = new DateTime(date.AddMonths(1).Year, date.AddMonths(1).Month, 1);
            return (tmpdate.AddDays(-1).Day);
        }

        // Get month first date
        public static DateTime GetMonthFirstDate(DateTime date)
        {
            // The time of day is dropped, so the result is midnight on the 1st.
            return new DateTime(date.Year,date.Month, 1);
        }

        // Get month last date
        public static DateTime GetMonthLastDate(DateTime date)
        {
            // Uses the same next-month-minus-one-day approach as GetMonthLastDay but returns the
            // whole date at midnight, so 10 Dec 2023 gives 31 Dec 2023 00:00.
            DateTime tmpdate = new DateTime(date.AddMonths(1).Year, date.AddMonths(1).Month, 1);
            return tmpdate.AddDays(-1);
        }

        /// <summary>
        /// Walks one day at a time from dFrom through dTo inclusive and adds to dNoOfDays according
        /// to dDayWorkRule. A rule of 5 skips Saturday and Sunday, 5.5 counts Saturday as half, 6
        /// skips Sunday and 7 counts every day. For example, Friday to Monday under 5.5 counts 1 +
        /// 0.5 + 0 + 1 = 2.5. If dFrom is later than dTo the loop never runs, so the method returns
        /// true with 0 even when the rule is not recognised.
        /// </summary>
        public static Boolean GetDaysWork(DateTime dFrom,DateTime dTo,double dDayWorkRule,ref double dNoOfDays)
        {
            Boolean bFnRes = false;
            String s_DayName = "";
            try
            {
                // The count is reset before the loop, so an invalid rule detected on the first day
                // returns false with dNoOfDays at 0.
                dNoOfDays = 0;
                while (dTo >= dFrom)
                {
                    // Passes the English enum name, such as "Saturday", to the string overloads,
                    // which look only at the first three letters.
                    s_DayName = dFrom.DayOfWeek.ToString();
                    // Uses exact double equality. The values 5, 5.5, 6 and 7 are all exactly
                    // representable, so a literal 5.5 matches but a computed 5.49999 falls through
                    // to the error branch.
                    if (dDayWorkRule == 5 )
                    {
                        if (!IsSaturday(s_DayName)  && !IsSunday(s_DayName)) { dNoOfDays++; }
                    }
                    else if (dDayWorkRule == 5.5)
                    {
                        if (IsSaturday(s_DayName) ) { dNoOfDays = dNoOfDays + 0.5; }
                        else if (!IsSunday(s_DayName)) { dNoOfDays++; }
                    }
                    else if (dDayWorkRule == 6 )
                    {
                        if (!IsSunday(s_DayName)) { dNoOfDays++; }
                    }
                    else if (dDayWorkRule == 7 ) { dNoOfDays++; }
                    else { sErrMsg = "Invalid Working Day Pattern: " + dDayWorkRule.ToString(); return bFnRes; }
                    // AddDays keeps the time of day, so the loop condition compares full
                    // timestamps. If dTo is 08:00 and dFrom is 09:00 on the same day, that day is
                    // not counted.
                    dFrom = dFrom.AddDays(1);
                }
                bFnRes = true;
            }
            catch (Exception ex)
            {
                // Handles exceptions such as AddDays passing DateTime.MaxValue. The method then
                // returns false, and dNoOfDays keeps whatever had been counted so far.
                sErrMsg = ex.Source + ", " + ex.Message;
            }
            return bFnRes;
        }

        /// <summary>
        /// Uses the same day-by-day counting and the same four patterns as GetDaysWork. It differs
        /// only in the error text and in writing the errMsg field directly, which is the same
        /// storage that sErrMsg exposes.
        /// </summary>
        public static bool DaysBtwWorkDay(DateTime dFrom, DateTime dTo, double dWorkDay, ref double dNoOfDays)
        {
            bool bFnRes = false;
            String s_DayName = "";
            try
            {
                dNoOfDays = 0;
                while (dTo >= dFrom)
                {
                    s_DayName = dFrom.DayOfWeek.ToString();
                    if (dWorkDay == 5)
                    {
                        if (!IsSaturday(s_DayName) && !IsSunday(s_DayName))
                            dNoOfDays++;
                    }
                    else if (dWorkDay == 5.5)
                    {
                        if (IsSaturday(s_DayName))
                            dNoOfDays = dNoOfDays + 0.5;
                        else if (!IsSunday(s_DayName))
                            dNoOfDays++;
                    }
                    else if (dWorkDay == 6)
                    {
                        if (!IsSunday(s_DayName))
                            dNoOfDays++;
                    }
                    else if (dWorkDay == 7)
                        dNoOfDays++;
                    else
                    {
                        // Returning from inside the loop leaves dNoOfDays at whatever had been
                        // counted before the unrecognised pattern was detected, which is 0 on the
                        // first pass.
                        errMsg = "Invalid Employee Working Day : " + dWorkDay.ToString();
                        return bFnRes;
                    }

                    dFrom = dFrom.AddDays(1);
                }

                bFnRes = true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Source + ", " + ex.Message;
            }
            return bFnRes;
        }

        /// <summary>
        /// Matches any text whose first three letters are "fri" in any case, such as "Friday" or
        /// "FRI". Substring(0, 3) throws ArgumentOutOfRangeException for text shorter than three
        /// characters.
        /// </summary>
        public static Boolean IsFriday(String str)
        {
            if (str.Substring(0, 3).ToUpper() == "FRI") return true;
            else return false;
        }
        /// <summary>
        /// DayOfWeek.ToString() returns the English member name regardless of the current culture,
        /// so this prefix test does not depend on the locale.
        /// </summary>
        public static Boolean IsFriday(DateTime dDate)
        {
            if (dDate.DayOfWeek.ToString().Substring(0, 3).ToUpper() == "FRI") return true;
            else return false;
        }

        /// <summary>
        /// Takes the DateTime directly, so the result depends only on the calendar day and not on
        /// the time.
        /// </summary>
        public static Boolean IsSaturday(DateTime  dDate)
        {
            if (dDate.DayOfWeek.ToString().Substring(0, 3).ToUpper() == "SAT")return true;
            else return false;
        }

        /// <summary>
        /// Used with IsSaturday(DateTime) when callers have a date rather than a day-name string.
        /// </summary>
        public static Boolean IsSunday(DateTime dDate)
        {
            if (dDate.DayOfWeek.ToString().Substring(0, 3).ToUpper() == "SUN")return true;
            else return false;
        }
        /// <summary>
        /// Like the other string overloads, this compares only the first three characters in upper
        /// case. GetDayInInt calls it with DayOfWeek names.
        /// </summary>
        public static Boolean IsMonday(string str)
        {
            if (str.Substring(0, 3).ToUpper() == "MON") return true;
            else return false;
        }
        public static Boolean IsTuesday(string str)
        {
            if (str.Substring(0, 3).ToUpper() == "TUE") return true;
            else return false;
        }
        public static Boolean IsWednesday(string str)
        {
            if (str.Substring(0, 3).ToUpper() == "WED") return true;
            else return false;
        }
        public static Boolean IsThursday(string str)
        {
            if (str.Substring(0, 3).ToUpper() == "THU") return true;
            else return false;
        }

        /// <summary>
        /// This string overload is the one GetDaysWork and DaysBtwWorkDay call on each day name.
        /// </summary>
        public static Boolean IsSaturday(string str)
        {
            if (str.Substring(0, 3).ToUpper() == "SAT") return true;
            else return false;
        }
       
        public static Boolean IsSunday(string str)
        {
            if (str.Substring(0, 3).ToUpper() == "SUN") return true;
            else return false;
        }

        /// <summary>
        /// Uses fixed English abbreviations, whatever the current culture. (2024, 3) gives
        /// "Mar/2024", and a month outside 1–12 leaves the name empty, giving "/2024".
        /// </summary>
        public static String ToMMMYYYY(int iYear, int iMonth)
        {
            String sMonth = "";
            switch (iMonth)
            {
                case 1: sMonth = "Jan"; break;
                case 2: sMonth = "Feb"; break;
                case 3: sMonth = "Mar"; break;
                case 4: sMonth = "Apr"; break;
                case 5: sMonth = "May"; break;
                case 6: sMonth = "Jun"; break;
                case 7: sMonth = "Jul"; break;
                case 8: sMonth = "Aug"; break;
                case 9: sMonth = "Sep"; break;
                case 10: sMonth = "Oct"; break;
                case 11: sMonth = "Nov"; break;
                case 12: sMonth = "Dec"; break;
            }
            return sMonth + "/" + iYear.ToString();
        }

        /// <summary>
        /// Counts whole days only, takes years as 365-day blocks and converts the remaining days to
        /// months by dividing by 30 and rounding. For example, 400 days gives 1 year with 35 days
        /// left, and 35/30 = 1.17 rounds to 1, giving "1 Year 1 Month". Math.Round rounds halves to
        /// the even number, so a remainder of 45 days gives 2 months and 75 days also gives 2.
        /// Spans under 15 days, and negative spans, return an empty string.
        /// </summary>
        public static String ToYearMonthInText(TimeSpan ts)
        {
            String sRes = "";
            Int32 i_TotalDays = ts.Days;
            Int32 iYear = i_TotalDays / 365;
            if (iYear == 1)
            {
                sRes = "1 Year ";
                i_TotalDays = i_TotalDays - 365;
            }
            else if (iYear > 1)
            {
                sRes = iYear.ToString() + " Years ";
                i_TotalDays = i_TotalDays - 365 * iYear;
            }
            // The 30d literal forces floating division, so the remainder can be rounded instead of
            // truncated.
            int iMonth = (int)Math.Round(i_TotalDays / 30d, 0);
            if (iMonth == 1) sRes = sRes + "1 Month";
            else if (iMonth > 1) sRes = sRes + iMonth.ToString() + " Months";
            return sRes;
        }

        /// <summary>
        /// Returns 12 digits of local time to the second, so two calls within the same second
        /// return the same ID.
        /// </summary>
        public static String GetTimeStampID()
        {
            return DateTime.Now.ToString("yyMMddHHmmss");
        }
        
        /// <summary>
        /// Formats the 1st of each month of the current year with sMonthFormat and compares the
        /// result case-insensitively with sMonth. Month names follow the current culture, so
        /// ("mar", "MMM") gives 3 on an English culture. When nothing matches the result is 1,
        /// which cannot be told apart from January.
        /// </summary>
        public static Int32 GetMonthInInt(String sMonth, String sMonthFormat)
        {
            DateTime b;
            b = new DateTime(DateTime.Today.Year, 1, 1);
            Int32 iIndx = 1;
            for (int i = 1; i <= 12; i++)
            {
                if (b.ToString(sMonthFormat).ToUpper() == sMonth.ToUpper())
                    return b.Month;
                b = b.AddMonths(1);
            }
            return iIndx;
        }


        /// <summary>
        /// Produces the same output as ToMMMYYYY: fixed English abbreviations, and an empty name
        /// for a month outside 1–12.
        /// </summary>
        public static String ConvertYrMthToText(int iYear, int iMonth)
        {
            String sMonth = "";
            switch (iMonth)
            {
                case 1: sMonth = "Jan"; break;
                case 2: sMonth = "Feb"; break;
                case 3: sMonth = "Mar"; break;
                case 4: sMonth = "Apr"; break;
                case 5: sMonth = "May"; break;
                case 6: sMonth = "Jun"; break;
                case 7: sMonth = "Jul"; break;
                case 8: sMonth = "Aug"; break;
                case 9: sMonth = "Sep"; break;
                case 10: sMonth = "Oct"; break;
                case 11: sMonth = "Nov"; break;
                case 12: sMonth = "Dec"; break;
            }
            return sMonth + "/" + iYear.ToString();
        }

        /// <summary>
        /// Follows the same 365-day-year and rounded 30-day-month rules as ToYearMonthInText, so
        /// both return identical text for the same span.
        /// </summary>
        public static String ConvertTimeSpanToYrMth(TimeSpan ts)
        {
            String sRes = "";
            Int32 i_TotalDays = ts.Days;
            Int32 iYear = i_TotalDays / 365;
            if (iYear == 1)
            {
                sRes = "1 Year ";
                i_TotalDays = i_TotalDays - 365;
            }
            else if (iYear > 1)
            {
                sRes = iYear.ToString() + " Years ";
                i_TotalDays = i_TotalDays - 365 * iYear;
            }
            int iMonth = (int)Math.Round(i_TotalDays / 30d, 0);
            if (iMonth == 1) sRes = sRes + "1 Month";
            else if (iMonth > 1) sRes = sRes + iMonth.ToString() + " Months";
            return sRes;
        }

        /// <summary>
        /// When PathUtil.GetClientName returns exactly "RP", milliseconds are added and the result
        /// has 15 digits. Otherwise it has 12 digits at second resolution, like GetTimeStampID.
        /// </summary>
        public static String GenerateRecID()
        {
            String client = PathUtil.GetClientName();
            if (client == "RP")
                return DateTime.Now.ToString("yyMMddHHmmssfff");
            else
                return DateTime.Now.ToString("yyMMddHHmmss");
        }

        /// <summary>
        /// Does the same month scan as GetMonthInInt, except the comparison is case-sensitive, so
        /// "mar" does not match "Mar". It also returns 1 when nothing matches.
        /// </summary>
        public static Int32 GetMthInInt(String sMth, String sMthFormat)
        {
            DateTime b;
            b = new DateTime(DateTime.Today.Year, 1, 1);
            Int32 iIndx = 1;
            for (int i = 1; i <= 12; i++)
            {
                if (b.ToString(sMthFormat) == sMth)
                    return b.Month;
                b = b.AddMonths(1);
            }
            return iIndx;
        }

        /// <summary>
        /// Get date difference by DateInterval
        /// </summary>
        /// <param name="Interval"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static long DateDiff(DateInterval Interval, DateTime startDate, DateTime endDate)
        {
            long lngDateDiffValue = 0;
            // Works from the raw tick difference, so the time of day counts and the result is
            // negative when endDate is earlier.
            System.TimeSpan TS = new System.TimeSpan(endDate.Ticks - startDate.Ticks);
            switch (Interval)
            {
                case DateInterval.Day:
                    // Days, and the casts of TotalHours, TotalMinutes and TotalSeconds, all
                    // truncate toward zero, so 1.9 hours gives 1.
                    lngDateDiffValue = TS.Days;
                    break;
                case DateInterval.Hour:
                    lngDateDiffValue = (long)TS.TotalHours;
                    break;
                case DateInterval.Minute:
                    lngDateDiffValue = (long)TS.TotalMinutes;
                    break;
                case DateInterval.Month:
                    // Treats a month as 30 days, so 59 days gives 1 month and 60 days gives 2.
                    lngDateDiffValue = (long)(TS.Days / 30);
                    break;
                case DateInterval.Quarter:
                    // Divides the 30-day month count by 3 using integer division, so 89 days gives
                    // 2 months and therefore 0 quarters.
                    lngDateDiffValue = (long)((TS.Days / 30) / 3);
                    break;
                case DateInterval.Second:
                    lngDateDiffValue = (long)TS.TotalSeconds;
                    break;
                case DateInterval.Week:
                    lngDateDiffValue = (long)(TS.Days / 7);
                    break;
                case DateInterval.Year:
                    // Treats a year as 365 days. Any Interval value not handled by a case leaves
                    // the result at 0.
                    lngDateDiffValue = (long)(TS.Days / 365);
                    break;
            }
            return (lngDateDiffValue);
        }

        public static void CheckFinanceYear(int finYear, int loginMonth, ref DateTime beginDate, ref DateTime endDate, DateTime checkDate, int iStartMonth)
        {
            // Check start month is configured in app settings
            if (iStartMonth > 1)
                iStartMonth = ConvertUtil.ConvertObjToInt(ConfigurationManager.AppSettings["ClmStartFinanceMonth"]);
            else
                iStartMonth = 1;

            // Ensure start month is valid month range
            if (iStartMonth < 1 || iStartMonth > 12) iStartMonth = 1;
            
            // The window runs from the 1st of the start month in finYear to the day before the
            // same date a year later. For example, start month 4 and finYear 2023 give 1 Apr 2023
            // to 31 Mar 2024.
            int year = finYear;
            beginDate = new DateTime(year, iStartMonth, 1);
            endDate = new DateTime(year, iStartMonth, 1).AddYears(1).AddDays(-1);

            bool checkIt = false;
            DateTime todayDate = System.DateTime.Today;
            // A non-zero loginMonth takes priority and uses the last day of that month in finYear.
            // Otherwise checkDate is used unless it equals 1 Jan 1900, which stands for "no date
            // given". loginMonth must be 1–12 or the DateTime constructor throws.
            if (loginMonth != 0)
            {
                todayDate = new DateTime(year, loginMonth, 1).AddMonths(1).AddDays(-1);
                checkIt = true;
            }
            else if (checkDate != new DateTime(1900, 1, 1))
            {
                todayDate = checkDate;
                checkIt = true;
            }

            // Shifts the window by at most one year in either direction, so a check date two years
            // outside still gives a window only one year away. For example, start month 4, finYear
            // 2023 and loginMonth 2 give 28 Feb 2023, which is before 1 Apr 2023, so the window
            // becomes 1 Apr 2022 to 31 Mar 2023.
            if (checkIt)
            {
                if (todayDate > endDate)
                {
                    beginDate = beginDate.AddYears(1);
                    endDate = endDate.AddYears(1);
                }
                else if (todayDate < beginDate)
                {
                    beginDate = beginDate.AddYears(-1);
                    endDate = endDate.AddYears(-1);
                }
            }            
        }

        /// <summary>
        /// Returns the Monday-to-Sunday week containing dtmValue. The start is the Monday and the
        /// end is six days later, and both keep dtmValue's time of day.
        /// </summary>
        public static void GetWeeklyRangeDate(DateTime dtmValue, ref DateTime dtmStart, ref DateTime dtmEnd)
        {
            // DayOfWeek numbers Sunday as 0. Sunday is therefore moved back to Saturday with index
            // 6, so it falls into the week that began the previous Monday.
            int iDayOfWeek = Convert.ToInt32(dtmValue.DayOfWeek);
            if (iDayOfWeek == 0)
            {
                dtmValue = dtmValue.AddDays(-1);
                iDayOfWeek = 6;
            }

            // The offset reduces to -(iDayOfWeek - 1). For example, Wednesday (3) steps back 2
            // days to Monday, and Sunday (as Saturday, 6) steps back 5 more days.
            dtmStart = dtmValue.AddDays(-(iDayOfWeek + 6 - 7));
            dtmEnd = dtmStart.AddDays(6);
        }

        /// <summary>
        /// Format dd/mm/yyyy
        /// </summary>
        /// <param name="cdate"></param>
        /// <returns></returns>
        public static DateTime GetDate(string cdate)
        {
            // Uses "-" as the separator if the text contains any dash, and "/" otherwise. The two
            // are never mixed.
            String s_cdate = "/";
            if (cdate.IndexOf("-") >= 0)
                s_cdate = "-";
            string S = cdate;
            // The first and last separators mark the parts. The year is exactly four characters
            // after the last separator, so anything after it, such as a time, is ignored, and a
            // shorter year makes Substring throw. For example, "5-Mar-2024 10:00" gives day "5",
            // month "Mar" and year "2024".
            int i = S.IndexOf(s_cdate);
            int j = S.LastIndexOf(s_cdate);
            string SDayPart = S.Substring(0, i);
            string SMthPart = S.Substring(i + 1, (j - i - 1));
            string SYrPart = S.Substring(j + 1, 4);

            // If the DateFormat setting is "mm/dd/yyyy" in any case, the first part is read as the
            // month. Any other value, or no setting at all, keeps day-first order.
            if (System.Configuration.ConfigurationManager.AppSettings["DateFormat"] != null && System.Configuration.ConfigurationManager.AppSettings["DateFormat"] != "")
            {
                if (System.Configuration.ConfigurationManager.AppSettings["DateFormat"].ToLower() == "mm/dd/yyyy")
                {
                    SMthPart = S.Substring(0, i);
                    SDayPart = S.Substring(i + 1, (j - i -1));
                    SYrPart = S.Substring(j + 1, 4);
                }
            }

            // Turns a three-letter English month name, in any case, into its number. Other
            // three-character text is left as it is, and Convert.ToInt16 then throws
            // FormatException.
            if (SMthPart.Length == 3)
            {
                if (SMthPart.ToUpper() == "JAN")
                    SMthPart = "01";
                else if (SMthPart.ToUpper() == "FEB")
                    SMthPart = "02";
                else if (SMthPart.ToUpper() == "MAR")
                    SMthPart = "03";
                else if (SMthPart.ToUpper() == "APR")
                    SMthPart = "04";
                else if (SMthPart.ToUpper() == "MAY")
                    SMthPart = "05";
                else if (SMthPart.ToUpper() == "JUN")
                    SMthPart = "06";
                else if (SMthPart.ToUpper() == "JUL")
                    SMthPart = "07";
                else if (SMthPart.ToUpper() == "AUG")
                    SMthPart = "08";
                else if (SMthPart.ToUpper() == "SEP")
                    SMthPart = "09";
                else if (SMthPart.ToUpper() == "OCT")
                    SMthPart = "10";
                else if (SMthPart.ToUpper() == "NOV")
                    SMthPart = "11";
                else if (SMthPart.ToUpper() == "DEC")
                    SMthPart = "12";
            }
            else if (SMthPart.Length < 2)
                SMthPart = "0" + SMthPart;

            if (SDayPart.Length < 2)
                SDayPart = "0" + SDayPart;

            // Convert.ToInt16 parses each part. An impossible date such as 31/02 makes the
            // DateTime constructor throw ArgumentOutOfRangeException.
            return new System.DateTime(Convert.ToInt16(SYrPart), Convert.ToInt16(SMthPart), Convert.ToInt16(SDayPart));
        }

        /// <summary>
        /// Format mm/dd/yyyy
        /// </summary>
        /// <param name="cdate"></param>
        /// <param name="Idx"></param>
        /// <returns></returns>
        public static DateTime GetDate(string cdate, int Idx)
        {
            String s_cdate = "/";
            if (cdate.IndexOf("-") >= 0)
                s_cdate = "-";

            string S = cdate;
            int i = S.IndexOf(s_cdate);
            int j = S.LastIndexOf(s_cdate);
            string SMthPart = S.Substring(0, i);
            string SDayPart = S.Substring(i + 1, (j - i - 1));
            string SYrPart = S.Substring(j + 1, 4);

            if (SMthPart.Length == 3)
            {
                if (SMthPart.ToUpper() == "JAN")
                    SMthPart = "01";
                else if (SMthPart.ToUpper() == "FEB")
                    SMthPart = "02";
                else if (SMthPart.ToUpper() == "MAR")
                    SMthPart = "03";
                else if (SMthPart.ToUpper() == "APR")
                    SMthPart = "04";
                else if (SMthPart.ToUpper() == "MAY")
                    SMthPart = "05";
                else if (SMthPart.ToUpper() == "JUN")
                    SMthPart = "06";
                else if (SMthPart.ToUpper() == "JUL")
                    SMthPart = "07";
                else if (SMthPart.ToUpper() == "AUG")
                    SMthPart = "08";
                else if (SMthPart.ToUpper() == "SEP")
                    SMthPart = "09";
                else if (SMthPart.ToUpper() == "OCT")
                    SMthPart = "10";
                else if (SMthPart.ToUpper() == "NOV")
                    SMthPart = "11";
                else if (SMthPart.ToUpper() == "DEC")
                    SMthPart = "12";
            }
            else if (SMthPart.Length < 2)
                SMthPart = "0" + SMthPart;

            if (SDayPart.Length < 2)
                SDayPart = "0" + SDayPart;

            return new System.DateTime(Convert.ToInt16(SYrPart), Convert.ToInt16(SMthPart), Convert.ToInt16(SDayPart));
        }

        /// <summary>
        /// Convert date to yyyy-mm-dd
        /// </summary>
        /// <param name="cdate"></param>
        /// <returns></returns>
        public static string GetAdsDate(string cdate)
        {
            // Returns "&nbsp;", the empty string and "null" in any case unchanged. A null argument
            // throws at ToLower.
            if (cdate == "&nbsp;" || cdate == "" || cdate.ToLower() == "null")
                return cdate;
            else
            {
                String s_cdate = "/";
                if (cdate.IndexOf("-") >= 0)
                    s_cdate = "-";
                // Splits the text on the detected separator and applies the same DateFormat swap
                // and month-name mapping as GetDate. The result is text, so the values are not
                // checked against the calendar.
                string s = cdate;
                int i = s.IndexOf(s_cdate);
                int j = s.LastIndexOf(s_cdate);
                String SDayPart = s.Substring(0, i);
                String SMonPart = s.Substring(i + 1, (j - i - 1));
                String SYrPart = s.Substring(j + 1, 4);

                if (System.Configuration.ConfigurationManager.AppSettings["DateFormat"] != null && System.Configuration.ConfigurationManager.AppSettings["DateFormat"] != "")
                {
                    if (System.Configuration.ConfigurationManager.AppSettings["DateFormat"].ToLower() == "mm/dd/yyyy")
                    {
                        SMonPart = s.Substring(0, i);
                        SDayPart = s.Substring(i + 1, (j - i -1));
                        SYrPart = s.Substring(j + 1, 4);
                    }
                }

                if (SMonPart.Length == 3)
                {
                    if (SMonPart.ToUpper() == "JAN")
                        SMonPart = "01";
                    else if (SMonPart.ToUpper() == "FEB")
                        SMonPart = "02";
                    else if (SMonPart.ToUpper() == "MAR")
                        SMonPart = "03";
                    else if (SMonPart.ToUpper() == "APR")
                        SMonPart = "04";
                    else if (SMonPart.ToUpper() == "MAY")
                        SMonPart = "05";
                    else if (SMonPart.ToUpper() == "JUN")
                        SMonPart = "06";
                    else if (SMonPart.ToUpper() == "JUL")
                        SMonPart = "07";
                    else if (SMonPart.ToUpper() == "AUG")
                        SMonPart = "08";
                    else if (SMonPart.ToUpper() == "SEP")
                        SMonPart = "09";
                    else if (SMonPart.ToUpper() == "OCT")
                        SMonPart = "10";
                    else if (SMonPart.ToUpper() == "NOV")
                        SMonPart = "11";
                    else if (SMonPart.ToUpper() == "DEC")
                        SMonPart = "12";
                }
                else if (SMonPart.Length < 2)
                    SMonPart = "0" + SMonPart;

                if (SDayPart.Length < 2)
                    SDayPart = "0" + SDayPart;

                // Builds yyyy-mm-dd. For example, "7/3/2024" gives "2024-03-07" by default and
                // "2024-07-03" when DateFormat is mm/dd/yyyy, and "07-Mar-2024" gives
                // "2024-03-07".
                return SYrPart + "-" + SMonPart + "-" + SDayPart;
            }
        }

        /// <summary>
        /// Does the same conversion to yyyy-mm-dd as GetAdsDate(string), but always reads the first
        /// part as the month, whatever the DateFormat setting says.
        /// </summary>
        public static string GetAdsDate(string cdate, int ind)
        {
            if (cdate == "&nbsp;" || cdate == "" || cdate.ToLower() == "null")
                return cdate;
            else
            {
                String s_cdate = "/";
                if (cdate.IndexOf("-") >= 0)
                    s_cdate = "-";
                string s = cdate;
                int i = s.IndexOf(s_cdate);
                int j = s.LastIndexOf(s_cdate);

                String SMonPart = s.Substring(0, i);
                String SDayPart = s.Substring(i + 1, (j - i - 1));
                String SYrPart = s.Substring(j + 1, 4);

                if (SMonPart.Length == 3)
                {
                    if (SMonPart.ToUpper() == "JAN")
                        SMonPart = "01";
                    else if (SMonPart.ToUpper() == "FEB")
                        SMonPart = "02";
                    else if (SMonPart.ToUpper() == "MAR")
                        SMonPart = "03";
                    else if (SMonPart.ToUpper() == "APR")
                        SMonPart = "04";
                    else if (SMonPart.ToUpper() == "MAY")
                        SMonPart = "05";
                    else if (SMonPart.ToUpper() == "JUN")
                        SMonPart = "06";
                    else if (SMonPart.ToUpper() == "JUL")
                        SMonPart = "07";
                    else if (SMonPart.ToUpper() == "AUG")
                        SMonPart = "08";
                    else if (SMonPart.ToUpper() == "SEP")
                        SMonPart = "09";
                    else if (SMonPart.ToUpper() == "OCT")
                        SMonPart = "10";
                    else if (SMonPart.ToUpper() == "NOV")
                        SMonPart = "11";
                    else if (SMonPart.ToUpper() == "DEC")
                        SMonPart = "12";
                }
                else if (SMonPart.Length < 2)
                    SMonPart = "0" + SMonPart;

                if (SDayPart.Length < 2)
                    SDayPart = "0" + SDayPart;

                return SYrPart + "-" + SMonPart + "-" + SDayPart;
            }
        }
        
        /// <summary>
        /// Format dd/mm/yyyy
        /// </summary>
        /// <param name="cdate"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string GetDayMonthYear(string cdate, string format)
        {
            // Returns a single part of the date, chosen by format: "dd" gives the day text, "mm"
            // the month number text, "mmm" the full English month name and "yy" the four-character
            // year. Any other format returns "". Placeholder inputs are returned unchanged, as in
            // GetAdsDate.
            if (cdate == "&nbsp;" || cdate == "" || cdate.ToLower() == "null")
                return cdate;
            else
            {
                String s_cdate = "/";
                if (cdate.IndexOf("-") >= 0)
                    s_cdate = "-";
                string s = cdate;
                int i = s.IndexOf(s_cdate);
                int j = s.LastIndexOf(s_cdate);

                // Reads day first by default. The DateFormat check below can swap the order to
                // month first.
                String SMonPart = s.Substring(i + 1, (j - i - 1));
                String SDayPart = s.Substring(0, i);
                String SYrPart = s.Substring(j + 1, 4);

                String r_data = "";
                String r_mon = "";


                if (System.Configuration.ConfigurationManager.AppSettings["DateFormat"] != null && System.Configuration.ConfigurationManager.AppSettings["DateFormat"] != "")
                {
                    if (System.Configuration.ConfigurationManager.AppSettings["DateFormat"].ToLower() == "mm/dd/yyyy")
                    {
                        SMonPart = s.Substring(0, i);
                        SDayPart = s.Substring(i + 1, (j - i-1));
                        SYrPart = s.Substring(j + 1, 4);
                    }
                }

                if (SMonPart.Length == 3)
                {
                    if (SMonPart.ToUpper() == "JAN")
                        SMonPart = "01";
                    else if (SMonPart.ToUpper() == "FEB")
                        SMonPart = "02";
                    else if (SMonPart.ToUpper() == "MAR")
                        SMonPart = "03";
                    else if (SMonPart.ToUpper() == "APR")
                        SMonPart = "04";
                    else if (SMonPart.ToUpper() == "MAY")
                        SMonPart = "05";
                    else if (SMonPart.ToUpper() == "JUN")
                        SMonPart = "06";
                    else if (SMonPart.ToUpper() == "JUL")
                        SMonPart = "07";
                    else if (SMonPart.ToUpper() == "AUG")
                        SMonPart = "08";
                    else if (SMonPart.ToUpper() == "SEP")
                        SMonPart = "09";
                    else if (SMonPart.ToUpper() == "OCT")
                        SMonPart = "10";
                    else if (SMonPart.ToUpper() == "NOV")
                        SMonPart = "11";
                    else if (SMonPart.ToUpper() == "DEC")
                        SMonPart = "12";
                }

                // Parts are not zero-padded in this method, so the full name is found only for
                // months written with two characters. A three-letter name converted above becomes
                // two digits and qualifies, but "3" in "5/3/2024" leaves r_mon empty.
                if (SMonPart.Length == 2)
                {
                    if (SMonPart == "01")
                        r_mon = "January";
                    else if (SMonPart == "02")
                        r_mon = "February";
                    else if (SMonPart == "03")
                        r_mon = "March";
                    else if (SMonPart == "04")
                        r_mon = "April";
                    else if (SMonPart == "05")
                        r_mon = "May";
                    else if (SMonPart == "06")
                        r_mon = "June";
                    else if (SMonPart == "07")
                        r_mon = "July";
                    else if (SMonPart == "08")
                        r_mon = "August";
                    else if (SMonPart == "09")
                        r_mon = "September";
                    else if (SMonPart == "10")
                        r_mon = "October";
                    else if (SMonPart == "11")
                        r_mon = "November";
                    else if (SMonPart == "12")
                        r_mon = "December";
                }

                // The format codes are compared case-sensitively, so "DD" returns "".
                if (format == "dd")
                    r_data = SDayPart;
                else if (format == "mm")
                    r_data = SMonPart;
                else if (format == "mmm")
                    r_data = r_mon;
                else if (format == "yy")
                    r_data = SYrPart;

                return r_data;
            }
        }

        /// <summary>
        /// Format hh:mm
        /// </summary>
        /// <param name="ctime"></param>
        /// <returns></returns>
        public static string GetAdsTime(string ctime)
        {
            // Converts a 12-hour time string to 24-hour "HH:mm". The hour is the one or two
            // characters before the first colon, the minutes run up to the next colon, and the
            // AM/PM marker is the last two characters. For example, "2:05:30 PM" gives "14:05".
            // Only an empty string or "&nbsp;" is returned unchanged.
            if (ctime == "&nbsp;" || ctime == "")
                return ctime;
            else
            {
                string S = ctime;
                int i = S.IndexOf(":");
                int j = S.LastIndexOf(":");
                string SHourPart = "";
                string SMinPart = "";

                // When the first colon is at index 1 the hour has one digit. Otherwise the two
                // characters before the colon are taken, which skips any date text in front of the
                // time.
                if (i == 1)
                    SHourPart = S.Substring(0, 1);
                else
                    SHourPart = S.Substring(i - 2, 2);

                // With a single colon the minutes run to the end of the string. With more than
                // one, they stop at the last colon.
                if (i == j)
                    SMinPart = S.Substring(i + 1, ctime.Length - i - 1);
                else
                    SMinPart = S.Substring(i + 1, (j - i - 1));

                string SAMPM = S.Substring(S.Length - 2, 2);

                SHourPart = SHourPart.Trim();
                // The marker is compared case-sensitively. 1 PM to 11 PM gain 12, 12 PM stays 12
                // and 12 AM becomes "00", so "12:15:00 AM" gives "00:15".
                if (SAMPM == "PM" && Convert.ToInt16(SHourPart) < 12)
                    SHourPart = Convert.ToString(Convert.ToInt16(SHourPart) + 12);
                else if (SAMPM == "AM" && Convert.ToInt16(SHourPart) == 12)
                    SHourPart = "00";

                if (SMinPart.Length < 2)
                    SMinPart = "0" + SMinPart;

                if (SHourPart.Length < 2)
                    SHourPart = "0" + SHourPart;

                return SHourPart + ":" + SMinPart;
            }
        }
        
        /// <summary>
        /// Treats "h:mm" or decimal text as hours and hundredths, rounds to two places and splits
        /// at the dot. For example, "8:5" becomes 8.5 and gives "08:05", while "8.567" rounds to
        /// 8.57 and gives "08:57". Minutes are not limited to 59.
        /// </summary>
        public static string CurrToTime(string ctime)
        {
            decimal rq = Convert.ToDecimal(ctime.Replace(":", "."));
            string SMinPart;
            string SHourPart;
            string Result = decimal.Round(rq, 2).ToString();   // result rounded is needed for .95, .97....
            int i = Result.IndexOf(".");

            // A whole number with no dot after rounding, such as "9", gives "09:00".
            if (i == -1)
            {
                SHourPart = Result;
                SMinPart = "00";
            }
            else
            {
                SHourPart = Result.Substring(0, i);
                SMinPart = Result.Substring(i + 1);
            }

            if (SMinPart.Length < 2)
                SMinPart = "0" + SMinPart;

            if (SHourPart.Length < 2)
                SHourPart = "0" + SHourPart;

            return SHourPart + ":" + SMinPart;
        }

        /// <summary>
        /// Pads only a one-character month. ("2024", "3") gives "202403", ("2024", "11") gives
        /// "202411", and an empty month returns the year alone.
        /// </summary>
        public static string GetPeriod(string year, string month)
        {
            if (month.Length == 1)
                return year + "0" + month;
            else
                return year + month;
        }

        public static string GetDateStr(string cdate)
        {
            // Returns an empty string for null, empty and "&nbsp;" input. Other text must contain
            // a separator, or the Substring calls throw.
            if (cdate == "&nbsp;" || string.IsNullOrEmpty(cdate))
                return string.Empty;
            else
            {
                String s_cdate = "/";
                if (cdate.IndexOf("-") >= 0)
                    s_cdate = "-";
                string S = cdate;
                int i = S.IndexOf(s_cdate);
                int j = S.LastIndexOf(s_cdate);
                // Day-first parts. The four-character year rule works the same way as in GetDate.
                string SDayPart = S.Substring(0, i);
                string SMthPart = S.Substring(i + 1, (j - i - 1));
                string SYrPart = S.Substring(j + 1, 4);

                // In this method it is the first part that is checked for a three-letter month
                // name, so "Mar/5/2024" gives "03/05/2024". The middle part is only zero-padded
                // and never mapped from a name.
                if (SDayPart.Length == 3)
                {
                    if (SDayPart.ToUpper() == "JAN")
                        SDayPart = "01";
                    else if (SDayPart.ToUpper() == "FEB")
                        SDayPart = "02";
                    else if (SDayPart.ToUpper() == "MAR")
                        SDayPart = "03";
                    else if (SDayPart.ToUpper() == "APR")
                        SDayPart = "04";
                    else if (SDayPart.ToUpper() == "MAY")
                        SDayPart = "05";
                    else if (SDayPart.ToUpper() == "JUN")
                        SDayPart = "06";
                    else if (SDayPart.ToUpper() == "JUL")
                        SDayPart = "07";
                    else if (SDayPart.ToUpper() == "AUG")
                        SDayPart = "08";
                    else if (SDayPart.ToUpper() == "SEP")
                        SDayPart = "09";
                    else if (SDayPart.ToUpper() == "OCT")
                        SDayPart = "10";
                    else if (SDayPart.ToUpper() == "NOV")
                        SDayPart = "11";
                    else if (SDayPart.ToUpper() == "DEC")
                        SDayPart = "12";
                }
                else if (SDayPart.Length < 2)
                    SDayPart = "0" + SDayPart;

                if (SMthPart.Length < 2)
                    SMthPart = "0" + SMthPart;

                // Rebuilds the date with the same separator that was detected, so "5-3-2024" gives
                // "05-03-2024".
                return SDayPart + s_cdate + SMthPart + s_cdate + SYrPart;
            }
        }

        public static int GetDayInInt(DateTime dt)
        {
            // Maps Monday to 1 through Sunday to 7, unlike DayOfWeek, where Sunday is 0. Each of
            // the seven English names matches one test.
            String n = dt.DayOfWeek.ToString();
            if (IsMonday(n)) return 1;
            else if (IsTuesday(n)) return 2;
            else if (IsWednesday(n)) return 3;
            else if (IsThursday(n)) return 4;
            else if (IsFriday(n)) return 5;
            else if (IsSaturday(n)) return 6;
            else if (IsSunday(n)) return 7;
            else return 0;
        }

        /// <summary>
        /// Check date is same week of another date,
        /// if two date is same week date return true, else return false.
        /// Week use Monday to Sunday
        /// </summary>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <returns></returns>
        public static bool IsDateSameWeek(DateTime dt1, DateTime dt2)
        {
            bool reVal = false;
            int dayOfWeek = GetDayInInt(dt1);
            // The Monday and Sunday bounds keep dt1's time of day, so the range is inclusive at
            // that time only. With dt1 on a Wednesday at 12:00, a dt2 on the same week's Monday at
            // 08:00 is before the Monday bound and the method returns false.
            DateTime monday = dt1.AddDays(-(dayOfWeek - 1));
            DateTime sunday = dt1.AddDays(7 - dayOfWeek);
            if (dt2.CompareTo(monday) >= 0 && dt2.CompareTo(sunday) <= 0)
                reVal = true;
            return reVal;
        }

        /// <summary>
        /// Get start and end date is depend on input date and cutday.
        /// Start date is moved back to Monday, end date is moved back to the previous Sunday
        /// </summary>
        /// <param name="dtInput"></param>
        /// <param name="cutDay"></param>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        public static void GetDatePeriod(DateTime dtInput, int cutDay, ref DateTime dtStart, ref DateTime dtEnd)
        {
            int iDay = dtInput.Day;
            int iMonth = dtInput.Month;
            int iYear = dtInput.Year;
            // cutDay must exist in dtInput's month. For example, 31 in April makes the constructor
            // throw ArgumentOutOfRangeException. dtTemp is at midnight.
            DateTime dtTemp = new DateTime(dtInput.Year, dtInput.Month, cutDay);
            // A date on or after the cut day, or one in the same Monday-to-Sunday week as the cut
            // date, gets the period from the cut date to the day before the next month's cut date.
            // For example, input Mon 10 Jun 2024 with cutDay 15 shares the week of Sat 15 Jun, so
            // the period is 15 Jun to 14 Jul.
            if (iDay >= cutDay || IsDateSameWeek(dtInput, dtTemp))
            {
                dtStart = dtTemp;
                dtEnd = dtTemp.AddMonths(1);
                dtEnd = dtEnd.AddDays(-1);
            }
            else if (iDay < cutDay)
            {
                // Earlier dates take the previous period, from last month's cut date to the day
                // before this month's.
                dtStart = dtTemp.AddMonths(-1);
                dtEnd = dtTemp.AddDays(-1);
            }
            int iDayOfWeek = GetDayInInt(dtStart);
            // Moves the start back to Monday. Continuing the example, Sat 15 Jun (6) steps back 5
            // days to Mon 10 Jun.
            if (iDayOfWeek != 1)
                dtStart = dtStart.AddDays(-(iDayOfWeek - 1));
            iDayOfWeek = GetDayInInt(dtEnd);
            // Moves the end back to the previous Sunday by subtracting its 1–6 index. Sun 14 Jul
            // 2024 is already day 7 and stays, while a Wednesday would go back 3 days.
            if (iDayOfWeek != 7)
                dtEnd = dtEnd.AddDays(-iDayOfWeek);
            // If the input falls after the adjusted end, the start becomes the Monday after that
            // end and the end is left unchanged. The comparison includes the time of day, so an
            // input at 10:00 on the end Sunday counts as later than the end at midnight.
            if ( dtInput.CompareTo(dtEnd) > 0)
            {
                dtStart = dtEnd.AddDays(1);
            }
        }

        /// <summary>
        /// Get last date of month
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public static string GetLastDatePeriod(int year, int month)
        {
            // Returns the day count as text. Any month value that is not 1–12 and not in the
            // 31-day list returns "30".
            if (month == 1 || month == 3 || month == 5 || month == 7 || month == 8 || month == 10 || month == 12)
                return "31";
            else if (month == 2)
            {
                // Check leap year
                if (year % 4 == 0)
                    return "29";
                else
                    return "28";
            }
            else
                return "30";
        }

        /// <summary>
        /// Gives an approximate difference in years, whichever order the dates come in. It counts
        /// whole calendar years, adds month differences in twelfths, and adds day differences over
        /// 365 only when the months are equal. For example, 15 Mar 2020 to 10 Jun 2022 gives 2 +
        /// 3/12 = 2.25, and the days are ignored.
        /// </summary>
        public static double GetDateDiff(DateTime  date1, DateTime  date2)
        {
            DateTime tmp = DateTime.Now;
            // Swaps the dates so date1 is never later than date2, which is why the result is never
            // negative.
            if (date1 > date2)
            {
                tmp = date1;
                date1 = date2;
                date2 = tmp;
            }

            double day1 = date1.Day;
            double month1 = date1.Month;
            double year1 = date1.Year;

            double day2 = date2.Day;
            double month2 = date2.Month;
            double year2 = date2.Year;

            double dt = 0;
            double proportiondt = 0;
            // Compares full timestamps. Two times on the same day get past this check but still
            // give 0, because the year, month and day are all equal.
            if (date1 == date2)
                return 0;
            else
            {
                if (year2 > year1)
                {
                    dt = year2 - year1;
                    if (month2 < month1)
                    {
                        // The later month is earlier in its year, so one year is given back and
                        // the remaining months are added. For example, October 2020 to February
                        // 2021 gives 1 - 1 + (12 - 8)/12 = 0.333.
                        proportiondt = (12 - (month1 - month2)) / 12;
                        dt = dt - 1 + proportiondt;
                    }
                    else if (month1 < month2)
                    {
                        proportiondt = (month2 - month1) / 12;
                        dt = dt + proportiondt;
                    }
                    else if (month2 == month1)
                    {
                        if (day1 > day2)
                        {
                            // Same month with the later day smaller. For example, 20 Mar 2020 to
                            // 10 Mar 2021 gives 1 - 1 + (365 - 10)/365 = 0.9726.
                            proportiondt = (365 - (day1 - day2)) / 365;
                            dt = dt - 1 + proportiondt;
                        }
                        else if (day1 < day2)
                        {
                            proportiondt = (day2 - day1) / 365;
                            dt = dt + proportiondt;
                        }
                    }
                }
                else if (year1 == year2)
                {
                    if (month2 < month1)
                        dt = (12 - (month1 - month2)) / 12;
                    else if (month1 < month2)
                        dt = (month2 - month1) / 12;
                    else if (month2 == month1)
                    {
                        // Within the same month of the same year only days count, so 5 Jan to 20
                        // Jan gives 15/365 = 0.041.
                        if (day1 > day2)
                            dt = (365 - (day1 - day2)) / 365;
                        else if (day1 < day2)
                            dt = (day2 - day1) / 365;
                    }
                }
                return dt;
            }
        }

        /// <summary>
        /// Describes a span as years, months and days. It adds the TimeSpan to DateTime.MinValue (1
        /// Jan 0001) and subtracts 1 from each calendar part of the result. Plural words are always
        /// used, so one day reads "1 Days". Any exception gives "".
        /// </summary>
        public static String ConvertDaysToMonths(DateTime StartDate, DateTime EndDate)
        {
            String sResult;
            String sDate;
            Int32 TotalDays = 0;
            Int32 iMonth = 0;
            Int32 iYear = 0;
            Int32 iDay = 0;
            Int32 iOffset = 0;
            try
            {
                // Dates on the same calendar day give "0 Day", whatever their times.
                if (StartDate.Year == EndDate.Year &&
                    StartDate.Month == EndDate.Month &&
                    StartDate.Day == EndDate.Day)
                {
                    return "0 Day";
                }
                else
                {
                    DateTime tmp = DateTime.Now;
                    if (StartDate > EndDate)
                    {
                        tmp = StartDate;
                        StartDate = EndDate;
                        EndDate = tmp;
                    }
                    TimeSpan dif = new TimeSpan();
                    Boolean CanConvert;
                    // Round-trips through the short date string to drop StartDate's time, while
                    // EndDate keeps its own. If parsing fails, TryParse leaves StartDate at
                    // DateTime.MinValue and the span is measured from there.
                    CanConvert = DateTime.TryParse(StartDate.ToShortDateString(), out StartDate);
                    dif = EndDate.Subtract(StartDate);
                    // For example, 1 Mar 2023 to 15 May 2024 is 441 days. 1 Jan 0001 plus 441 days
                    // is 18 Mar 0002, giving 1 year, 2 months and 17 days. With the offset of 2
                    // for a March start, the result is "1 Years 2 Months 15 Days".
                    DateTime dt = DateTime.MinValue + dif;
                    iYear = dt.Year - 1;
                    iMonth = dt.Month - 1;
                    iDay = dt.Day - 1;
                    // Up to two days are taken off the day count, never going below zero, unless
                    // StartDate is in January. Spans under a month use the days-only form, which
                    // has no offset.
                    iOffset = 2;

                    if (StartDate.Month == 1)
                        iOffset = 0;
                    if (iOffset > iDay)
                        iOffset = iDay;

                    if (iMonth <= 0 && iYear <= 0)
                        sDate = iDay.ToString() + " Days";
                    else if (iYear <= 0)
                        sDate = iMonth.ToString() + " Months " + (iDay - iOffset).ToString() + " Days";
                    else
                        sDate = iYear.ToString() + " Years " + iMonth.ToString() + " Months " + (iDay - iOffset).ToString() + " Days";

                    return sDate;
                }
            }
            catch
            {
                return "";
            }
        }


        /// <summary>
        /// Uses exactly the same year, month and day arithmetic as GetDateDiff, so it returns the
        /// same result for the same inputs. It does not count days between the dates.
        /// </summary>
        public static double GetDateDiffByDay(DateTime date1, DateTime date2)
        {
            DateTime tmp = DateTime.Now;
            if (date1 > date2)
            {
                tmp = date1;
                date1 = date2;
                date2 = tmp;
            }

            double day1 = date1.Day;
            double month1 = date1.Month;
            double year1 = date1.Year;

            double day2 = date2.Day;
            double month2 = date2.Month;
            double year2 = date2.Year;

            double dt = 0;
            double proportiondt = 0;
            if (date1 == date2)
                return 0;
            else
            {
                if (year2 > year1)
                {
                    dt = year2 - year1;
                    if (month2 < month1)
                    {
                        proportiondt = (12 - (month1 - month2)) / 12;
                        dt = dt - 1 + proportiondt;
                    }
                    else if (month1 < month2)
                    {
                        proportiondt = (month2 - month1) / 12;
                        dt = dt + proportiondt;
                    }
                    else if (month2 == month1)
                    {
                        if (day1 > day2)
                        {
                            proportiondt = (365 - (day1 - day2)) / 365;
                            dt = dt - 1 + proportiondt;
                        }
                        else if (day1 < day2)
                        {
                            proportiondt = (day2 - day1) / 365;
                            dt = dt + proportiondt;
                        }
                    }
                }
                else if (year1 == year2)
                {
                    if (month2 < month1)
                        dt = (12 - (month1 - month2)) / 12;
                    else if (month1 < month2)
                        dt = (month2 - month1) / 12;
                    else if (month2 == month1)
                    {
                        if (day1 > day2)
                            dt = (365 - (day1 - day2)) / 365;
                        else if (day1 < day2)
                            dt = (day2 - day1) / 365;
                    }
                }
                return dt;
            }
        }

        /// <summary>
        /// Get Month by Month Type, MM(02), MMM(Feb) or MMMM(February)
        /// </summary>
        /// <param name="iMonth"></param>
        /// <param name="sMonthType"></param>
        /// <returns></returns>
        public static string GetMonthFromInt(int iMonth, string sMonthType)
        {
            // Any type other than "MM", "MMM" and "MMMM" falls back to the full name. For example,
            // (2, "MM") gives "02" and (2, "x") gives "February" on an English culture.
            if (sMonthType != "MM" && sMonthType != "MMM" && sMonthType != "MMMM")
                sMonthType = "MMMM";

            // Year 1900 is only a carrier for the month, whose name comes from the current
            // culture. A month outside 1–12 throws ArgumentOutOfRangeException.
            DateTime dt = new DateTime(1900, iMonth, 1);

            return dt.ToString(sMonthType);
        }

        /// <summary>
        /// Normalises typed time text in place to "H:mm", with an unpadded hour and two-digit
        /// minutes. It returns false for any character other than digits, "." and ":", for mixed
        /// separators, for an hour above 23 or for minutes above 59. For example, "9.3" becomes
        /// "9:30" and "7" becomes "7:00". An empty string gives "0:00" and returns true.
        /// </summary>
        public static bool FormatTime(ref string sTime)
        {            
            string stemp = string.Empty;
            string[] temp;
            string hh = string.Empty;
            string mm = string.Empty;
            int iIntHour = 0;
            int iIntMinute = 0;

            //* Make sure all keyed in values are number
            for (int j = 0; j <= (sTime.Length - 1); j++)
            {
                // The loop returns false on the first character it does not allow. In that case
                // sTime is left untouched.
                if (sTime.Substring(j, 1) == "0" || sTime.Substring(j, 1) == "1" || sTime.Substring(j, 1) == "2" || sTime.Substring(j, 1) == "3" || sTime.Substring(j, 1) == "4" || 
                    sTime.Substring(j, 1) == "5" || sTime.Substring(j, 1) == "6" || sTime.Substring(j, 1) == "7" || sTime.Substring(j, 1) == "8" || sTime.Substring(j, 1) == "9" ||
                    sTime.Substring(j, 1) == "." || sTime.Substring(j, 1) == ":")
                {
                    stemp = stemp + sTime.Substring(j, 1);
                }
                else
                {
                    return false;
                }
            }
            sTime = stemp;
            if (sTime == ":" || sTime == ".")
                return false;

            char[] strArray = { ' ' };

            if (sTime.IndexOf(":") >= 0 && sTime.IndexOf(".") < 0)
            {
                strArray[0] = ':';
            }
            else if (sTime.IndexOf(".") >= 0 && sTime.IndexOf(":") < 0)
            {
                strArray[0] = '.';
            }
            else if (sTime.IndexOf(":") >= 0 && sTime.IndexOf(".") >= 0)
            {
            return false;
            }
            else
            {
                
              // With no separator the whole text is read as an hour, so "930" is 930 and returns
              // false. The "0" prefix makes empty text parse as 0. A very long digit string makes
              // Convert.ToInt32 throw OverflowException.
              iIntHour = Convert.ToInt32("0" + sTime);

              if (iIntHour > 23)
                 return false;

              sTime = iIntHour.ToString().Trim() + ":00";
              return true;
            }

            // Only the first two pieces are used, so "1:2:3" gives "1:20". An empty hour, as in
            // ":30", becomes 0.
            temp = sTime.Split(strArray);
            iIntHour = Convert.ToInt32("0" + temp[0]);

             if (iIntHour > 23)
                 return false;
  
             hh = iIntHour.ToString().Trim();

             // Pads and then takes two characters, so a single digit is read as tens. "9:5" gives
             // "9:50", "9:456" gives "9:45" and "9:" gives "9:00".
             temp[1] = temp[1] + "00"; 
             temp[1] = temp[1].Substring(0,2);
             iIntMinute = Convert.ToInt32(temp[1]);

             if (iIntMinute > 59)
                 return false;

             mm = iIntMinute.ToString("00").Trim();
                      
             //Assign converted time to sTime
             sTime = hh + ":" + mm;
             return true;
        }

        /// <summary>
        /// Rounds the minute to a step of dblSeparator hours. For example, 0.25 gives 15 minutes; a
        /// positive value rounds up, a negative value rounds down and zero leaves the minute as it
        /// is. Seconds are dropped because the result is rebuilt from the date, hour and minute.
        /// The grace rule is checked before any rounding.
        /// </summary>
        public static DateTime TimeRound(DateTime dtDateTime, double dblSeparator, DateTime dtGrace)
        {
            Int32 H = dtDateTime.Hour;
            Int32 M = dtDateTime.Minute;

            // Convert.ToInt32 rounds the step to whole minutes. A negative separator gives a
            // negative step, but C#'s % takes the sign of the dividend, so for 13:29 and -0.25 the
            // calculation 29 % -15 gives 14, and M becomes 15.
            int iSep = Convert.ToInt32(60.0 * dblSeparator);
            int iMod = 0;

            // Get Modulus Value
            if (dblSeparator != 0)
                iMod = M % iSep;

            int iGracePeriodHour = dtGrace.Hour;
            int iGracePeriodMin = dtGrace.Minute;

            // Src 09:24, Min 0.25, Grace 9:30
            if (H == iGracePeriodHour && M <= iGracePeriodMin)
            {
                // Inside the grace window the result is the grace hour on the hour, not the grace
                // time itself.
                return dtDateTime.Date.AddHours(iGracePeriodHour);
            }


            // e.g. 12:10, 13:29, 20:56
            // e.g. 12:15, 13:30, 8:45
            if (iMod > 0)
            {
                // Decrement Minutes
                // e.g. 12:10 = 12:00, 13:29 = 13:15
                // Negative Separator is Decrement
                if (dblSeparator < 0)
                {
                    M = M - iMod;
                }
                // Positive Separator is Increment
                else if (dblSeparator > 0)
                {
                    // Adds the minutes needed to reach the next step. For example, 20:56 at 0.25
                    // becomes 60 minutes, which AddMinutes carries to 21:00. 23:50 rounds into
                    // 00:00 of the next day.
                    M = M + (iSep - iMod);
                }
                // Does Nothing
                else
                {
                }
            }

            dtDateTime = dtDateTime.Date.AddHours(H).AddMinutes(M);

            return dtDateTime;
        }


        /// <summary>
        /// Works like the three-argument TimeRound, except the grace window is between two full
        /// timestamps, dtBase and dtGrace. Any time inside that window, inclusive, returns dtBase
        /// exactly. For example, with base 09:00 and grace 09:05, a time of 09:03 gives 09:00.
        /// </summary>
        public static DateTime TimeRound(DateTime dtDateTime, double dblSeparator, DateTime dtGrace, DateTime dtBase, int iGraceMin)
        {
            Int32 H = dtDateTime.Hour;
            Int32 M = dtDateTime.Minute;

            int iSep = Convert.ToInt32(60.0 * dblSeparator);
            int iMod = 0;

            // Get Modulus Value
            if (dblSeparator != 0)
                iMod = M % iSep;

            int iGracePeriodHour = dtGrace.Hour;
            int iGracePeriodMin = dtGrace.Minute;

            // Moves dtDateTime's time of day onto dtBase's date before comparing. dtGrace is
            // compared as a full value, so its date must be on or after dtBase's date for the
            // window to contain anything.
            DateTime dtTimeIn = dtBase.Date.Add(dtDateTime.TimeOfDay);
            if (dtTimeIn >= dtBase && dtTimeIn <= dtGrace)
                return dtBase;          // Case 9:00

            // e.g. 12:10, 13:29, 20:56
            // e.g. 12:15, 13:30, 8:45
            if (iMod > 0)
            {
                // Decrement Minutes
                // e.g. 12:10 = 12:00, 13:29 = 13:15
                // Negative Separator is Decrement
                if (dblSeparator < 0)
                {
                    M = M - iMod;
                }
                // Positive Separator is Increment
                else if (dblSeparator > 0)
                {
                    M = M + (iSep - iMod);
                }
                // Does Nothing
                else
                {
                }
            }

            dtDateTime = dtDateTime.Date.AddHours(H).AddMinutes(M);

            return dtDateTime;
        }

        public static DateTime GetFirstDayOfMonth(int iMonth, int iYear)
        {
            // The 1st is built directly, and the next line subtracts zero days. The result is
            // midnight, and a month outside 1–12 throws.
            DateTime dt = new DateTime(iYear, iMonth, 1);
            dt = dt.AddDays(-(dt.Day - 1));
            return dt;
        }

        public static DateTime GetLastDayOfMonth(int iMonth, int iYear)
        {
            DateTime dt = new DateTime(iYear, iMonth, 1);
            dt = dt.AddMonths(1);
            // Subtracting the day number, which is 1 on the first of the month, steps back to the
            // last day of the previous month. For example, (2, 2024) gives 1 Mar 2024 and then 29
            // Feb 2024.
            dt = dt.AddDays(-dt.Day);
            return dt;
        }

        /// <summary>
        /// function to return show date eg. 01 May 2008 from yyyy-MM-dd
        /// </summary>
        /// <param name="sDate"></param>
        /// <returns></returns>
        public static string GetShowDate(string sDate)
        {
            // Null becomes "", so the caller gets an empty string rather than null.
            if (sDate == null)
                sDate = "";
            
            // Only text that Misc.IsDateTime accepts is reformatted, and anything else is returned
            // unchanged. Convert.ToDateTime and the "MMM" abbreviation both follow the current
            // culture.
            if (Misc.IsDateTime(sDate))
            {
                sDate = Convert.ToDateTime(sDate).ToString("dd MMM yyyy");
            }
            return sDate;
        }

    #endregion
    }

}

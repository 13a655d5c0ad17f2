/*
 * Reduces an employee's yearly maximum claim amount in place through the ref parameter dMaxClaim,
 * so it covers only the part of the year the employee is entitled to. The hired and termination
 * dates come from ClmEmployeeAdapter.GetEmpDate. Claim method "C" measures against the calendar
 * year, and the other methods measure against a financial-year range built by Helper. Each method
 * carries an EntKey attribute naming its rule, and none of them reads the class properties.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class EntitlementCal
    {
        public string EmpNo { get; set; }
        public string ClaimMethod { get; set; }
        public double MaxClaim { get; set; }
        public int MedYear { get; set; }
        public int LoginYear { get; set; }

        [EntKey("telratra_prorated")]
        public void TelratraCalendarYearProrate(ref DbConnect dbConn, string sClaimMethod, string sEmpNo, ref double dMaxClaim, int iYear, DateTime dtLogin, int iFinancialYearStartMonth)
        {
            // Cuts the amount only when the first anniversary of hiring falls after 31 December of
            // iYear. It keeps one twelfth of the amount for each month from the anniversary month
            // to December, dropping that month when the day is past the 15th.
            ClmEmployeeAdapter objEmpAdp = new ClmEmployeeAdapter();
            DateTime dtCutOffDate = new DateTime(iYear, 12, 31);
            DateTime dtHiredDate = objEmpAdp.GetEmpDate(ref dbConn, sEmpNo, "HIRED_DATE");
            dtHiredDate = dtHiredDate.AddYears(1);
            if (dtHiredDate > dtCutOffDate)
            {
                // Example: hired 20 March 2023 with iYear 2023 gives an anniversary of 20 March
                // 2024, so 12 - 3 + 1 = 10 months, minus 1 for day 20, leaving 9. A maximum of
                // 1200 becomes 100 * 9 = 900.
                int iDay = dtHiredDate.Day;
                int iMonth = dtHiredDate.Month;
                int iLeftMonth = 12 - iMonth + 1;
                if (iDay > 15)
                {
                    iLeftMonth--;
                }
                double dbPerMonth = dMaxClaim / 12;
                dMaxClaim = dbPerMonth * iLeftMonth;
            }
        }


        [EntKey("telratra_resigned")]
        public void TelratraCalendarYearProrateResigned(ref DbConnect dbConn, string sClaimMethod, string sEmpNo, ref double dMaxClaim, DateTime dtLogin, int iFinancialYearStartMonth)
        {

        }


        [EntKey("standard_prorated")]
        public void StandardCalendarYearProrate(ref DbConnect dbConn, string sClaimMethod, string sEmpNo, ref double dMaxClaim, int iYear, DateTime dtLogin, int iFinancialYearStartMonth)
        {

            ClmEmployeeAdapter objEmpAdp = new ClmEmployeeAdapter();
            DateTime dtClaimYear = new DateTime(iYear, 1, 1);
            // For "F" the start of the range becomes the financial year that holds the login
            // month. Any other method starts at 1 January of iYear.
            if (sClaimMethod.EqualsIgnoreCase("F"))
            {
                dtClaimYear = Helper.ReturnFinancialYearFrom(dtLogin.ToString("yyyyMM"), iFinancialYearStartMonth);
            }
            DateTime dtDateHired = objEmpAdp.GetEmpDate(ref dbConn, sEmpNo, "HIRED_DATE");

            if (sClaimMethod.EqualsIgnoreCase("C"))
            {
                // Calendar method: the amount is cut only for someone hired in the claim year
                // after 1 January. It keeps the days from the hire day to year end, both ends
                // counted, out of 365 or 366.
                if (dtDateHired.Year == dtClaimYear.Year && dtDateHired.DayOfYear > dtClaimYear.DayOfYear)
                {
                    int iYearDays = 365;
                    if (DateTime.IsLeapYear(dtClaimYear.Year)) iYearDays = 366;
                    // Example: in 2024, a leap year, a hire on 1 July is day 183, giving 366 - 183
                    // + 1 = 184 days. A maximum of 1000 becomes 1000 / 366 * 184, about 502.73.
                    int iNewLimit = iYearDays - dtDateHired.DayOfYear + 1;
                    dMaxClaim = (dMaxClaim / iYearDays) * iNewLimit;
                }
            }

            else
            {
                // End date of the financial year that begins at dtClaimYear, as Helper computes
                // it.
                DateTime dtFY_End = Helper.ReturnFinancialYearTo(dtClaimYear);
                // Cuts only when hired after the first day of the financial year, up to its last
                // day. Both ends count: hired
                // 31 days before year end keeps 32/365. The divisor stays 365 even in a leap year.
                if (dtDateHired.Date <= dtFY_End.Date && dtClaimYear.Date < dtDateHired.Date)
                {
                    System.TimeSpan diff = dtFY_End.Date.Subtract(dtDateHired.Date);
                    dMaxClaim = (dMaxClaim / 365) * (diff.TotalDays.ToInt() + 1);
                }
            }

        }


        [EntKey("standard_resigned")]
        public void StandardCalendarYearProrateResigned(ref DbConnect dbConn, string sClaimMethod, string sEmpNo, ref double dMaxClaim, int iYear, DateTime dtLogin, int iFinancialYearStartMonth)
        {
            // A zero or negative maximum is returned as it is, with no date lookups.
            if (dMaxClaim > 0)
            {
                ClmEmployeeAdapter objEmpAdp = new ClmEmployeeAdapter();

                int iTotalDays;
                int iYearDays;
                DateTime dtTerminated = objEmpAdp.GetEmpDate(ref dbConn, sEmpNo, "TERMINATION_DATE");
                DateTime dtHiredDate = objEmpAdp.GetEmpDate(ref dbConn, sEmpNo, "HIRED_DATE");

                if (sClaimMethod.EqualsIgnoreCase("C"))
                {
                    // Hired before the login year: entitlement runs from 1 January through the
                    // termination day.
                    if (dtHiredDate.Year < dtLogin.Year)
                    {
                        iTotalDays = dtTerminated.DayOfYear;
                    }
                    else
                    {
                        // Hired in the login year: the days from hire to termination, both
                        // counted, are used. If the termination day-of-year is earlier than the
                        // hire day, the days from hire to day 365 are used instead. Example: hired
                        // on day 100 and terminated on day 150 gives 51 days.
                        iTotalDays = ((dtTerminated.DayOfYear - dtHiredDate.DayOfYear) < 0
                                                    ? (365 - dtHiredDate.DayOfYear + 1)
                                                    : (dtTerminated.DayOfYear - dtHiredDate.DayOfYear + 1));
                    }

                    iYearDays = 365;
                    // The year length follows the termination year, so a 2024 termination divides
                    // by 366.
                    if (DateTime.IsLeapYear(dtTerminated.Year)) iYearDays++;
                    dMaxClaim = (dMaxClaim / iYearDays) * iTotalDays;
                }
                else
                {
                    DateTime dtFinacialYearStart = Helper.ReturnFinancialYearFrom(dtLogin.ToString("yyyyMM"), iFinancialYearStartMonth);
                    DateTime dtFinacialYearEnd = Helper.ReturnFinancialYearTo(dtFinacialYearStart);
                    TimeSpan diff = TimeSpan.Zero;

                    //TERMINATE > FINANCIAL YEAR
                    if (dtTerminated.Date > dtFinacialYearEnd.Date)
                    {
                        // Termination after the financial year end: diff is the number of days
                        // past the end.
                        diff = dtTerminated.Date.Subtract(dtFinacialYearEnd.Date);
                    }

                    //TERMINATE < FINANCIAL YEAR
                    else if (dtTerminated.Date < dtFinacialYearEnd.Date)
                    {
                        //HIRED > FY START && < FY END
                        if (dtHiredDate.Date > dtFinacialYearStart.Date && dtHiredDate.Date < dtFinacialYearEnd.Date)
                        {
                            // Hired strictly inside the financial year: counts hire through
                            // termination, so a hire and resignation on the same day gives 1 day.
                            diff = dtTerminated.Date.Subtract(dtHiredDate.Date);
                            diff = diff.Add(new TimeSpan(1, 0, 0, 0));// Add addition 1 day for same date resigned and hired
                        }

                        //HIRED < FY START
                        else
                        {
                            // Hire on or before the financial year start, or on or after its end:
                            // days are counted from the start, without adding a day.
                            diff = dtTerminated.Date.Subtract(dtFinacialYearStart.Date);
                        }
                    }

                    //TERMINATE = FINANCIAL YEAR
                    else if (dtTerminated.Date == dtFinacialYearEnd.Date)
                    {
                        diff = dtTerminated.Date.Subtract(dtFinacialYearStart.Date);
                        diff = diff.Add(new TimeSpan(1, 0, 0, 0));// Add addition 1 day to include the last day
                    }

                    // The divisor is always 365. Example: diff of 11 days with a maximum of 1000
                    // gives 1000 / 365 * 11, about 30.14.
                    dMaxClaim = (dMaxClaim / 365) * diff.TotalDays.ToInt();
                }
            }
        }
    }
}

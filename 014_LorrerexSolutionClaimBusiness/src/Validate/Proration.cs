/*
 * Computes prorated claim entitlements: each method takes a yearly maximum and returns the share
 * an employee may claim. The share depends on the hire date and, for resignations, the termination
 * date, both read through EmployeeHandler. prorateMethod "C" prorates by calendar days, and other
 * values use a financial year from AppUtil. The two Telratra methods differ: one prorates by whole
 * months up to the first hire anniversary, and the other returns the cap unchanged.
 */
using System;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Attribute;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Claim.Business.Validate
{
    public class Proration : Lorrerex.Solution.Claim.Business.Handlers.BaseHandler
    {
        public Proration(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }
        public Proration(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        [EntitlementKey("telratra_prorated")]
        public double TelratraCalendarYearProrate(string prorateMethod, string empNo, double maxClaim, int year, DateTime loginDate, int financialYearStartMonth)
        {
            // This is the last day of the given year. A first anniversary falling after it
            // triggers proration by month.
            DateTime financialYearFrom = new DateTime(year, 12 , 31);

            Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler emp = new Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler(base.CredentialToken);
            DateTime anniversaryDate = emp.GetDate(empNo, "HIRED_DATE");
            anniversaryDate = anniversaryDate.AddYears(1);

            if (anniversaryDate > financialYearFrom)
            {
                int day = anniversaryDate.Day;
                int month = anniversaryDate.Month;

                // Counts the months from the anniversary month through December, less one when the
                // anniversary falls after the 15th. An anniversary on the 20th of March gives 10 -
                // 1 = 9, so maxClaim becomes 9/12 of its value.
                int remainMonths = (12 - month) + 1;
                if (day > 15) remainMonths -= 1;
                double monthlyAmount = maxClaim / 12;
                maxClaim = monthlyAmount * remainMonths;
            }

            return maxClaim;
        }

        [EntitlementKey("telratra_resigned")]
        public double TelratraCalendarYearProrateResigned(string prorateMethod, string empNo, double maxClaim, DateTime loginDate, int financialYearStartMonth)
        {
            // Returns the cap unchanged; no proration for resignation applies.
            return maxClaim;
        }

        [EntitlementKey("standard_prorated")]
        public double StandardCalendarYearProrate(string prorateMethod, string empNo, double maxClaim, int year, DateTime loginDate, int financialYearStartMonth)
        {
            DateTime financialYearFrom = new DateTime(year, 1, 1);

            // Only "F" moves the start to the financial year of the login month. Any other method
            // except "C" keeps the 1 January start and still takes the financial-year branch.
            if (prorateMethod.Equals("F"))
                financialYearFrom = AppUtil.ReturnFinancialYearFrom(loginDate.ToString("yyyyMM"), financialYearStartMonth);

            Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler emp = new Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler(base.CredentialToken);
            DateTime hireDate = emp.GetDate(empNo, "HIRED_DATE");

            #region Prorate Day

            if (prorateMethod.Equals("C"))
            {
                if (hireDate.Year == financialYearFrom.Year)
                {
                    // Calendar proration applies only to a hire later in that same year. In a
                    // 365-day year a hire on day 101 keeps 365 - 101 + 1 = 265 days, giving
                    // maxClaim * 265/365.
                    if (hireDate.DayOfYear > financialYearFrom.DayOfYear)
                    {
                        int days = 365;
                        if (DateTime.IsLeapYear(financialYearFrom.Year)) days = 366;

                        int proratedDays = (days - hireDate.DayOfYear) + 1;
                        maxClaim = (maxClaim / days) * proratedDays;
                    }
                }
            }

            #endregion

            #region Prorate Financial Year

            else
            {
                DateTime to = AppUtil.ReturnFinancialYearTo(financialYearFrom);

                // Someone hired on or before the first day, or after the last day, keeps the full
                // amount.
                if (hireDate.Date <= to.Date && financialYearFrom.Date < hireDate.Date)
                {
                    TimeSpan b = to.Date.Subtract(hireDate.Date);

                    // Both day counts include their end days. With a 365-day year and 100 days
                    // from hire to the last day, the result is maxClaim * 100/365.
                    int financialYear = (to.Date.Subtract(financialYearFrom.Date).TotalDays).ToInt() + 1;

                    maxClaim = (maxClaim / financialYear) * (b.TotalDays.ToInt() + 1);
                }
            }

            #endregion

            return maxClaim;
        }

        [EntitlementKey("standard_resigned")]
        public double StandardCalendarYearProrateResigned(string prorateMethod, string empNo, double maxClaim, int year, DateTime loginDate, int financialYearStartMonth)
        {
            // A cap of zero or less is returned as is, without reading employee dates.
            if (maxClaim > 0)
            {
                Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler emp = new Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler(base.CredentialToken);
                DateTime hireDate = emp.GetDate(empNo, "HIRED_DATE");
                DateTime resignDate = emp.GetDate(empNo, "TERMINATION_DATE");

                #region Prorate Day

                if (prorateMethod.Equals("C"))
                {
                    // Counts days from 1 January to resignation when the hire was before the login
                    // year. Otherwise it counts from hire to resignation inclusive, or 365 - hire
                    // day + 1 when the resignation's day of year comes before the hire's.
                    int proratedDays = hireDate.Year < loginDate.Year ? resignDate.DayOfYear : resignDate.DayOfYear - hireDate.DayOfYear < 0 ? (365 - hireDate.DayOfYear) + 1 : resignDate.DayOfYear - hireDate.DayOfYear + 1;

                    int days = 365;
                    // The divisor follows the resignation year and is 366 in a leap year.
                    if (DateTime.IsLeapYear(resignDate.Year)) days++;

                    maxClaim = (maxClaim / days) * proratedDays;
                }

                #endregion

                #region Prorate Financial Year

                else
                {
                    DateTime from = AppUtil.ReturnFinancialYearFrom(loginDate.ToString("yyyyMM"), financialYearStartMonth);
                    DateTime to = AppUtil.ReturnFinancialYearTo(from);

                    TimeSpan b = new TimeSpan();
                    // Resignation after the year end counts the whole year. Resignation before it
                    // counts from the later of the year start and a hire strictly inside the year,
                    // up to resignation. Resignation on the last day counts the whole year and
                    // ignores the hire date. All counts include their end days.
                    if (resignDate.Date > to.Date)
                    {
                        b = to.Date.Subtract(from.Date);
                        b = b.Add(new TimeSpan(1, 0, 0, 0));
                    }

                    else if (resignDate.Date < to.Date)
                    {
                        if (hireDate.Date > from.Date && hireDate.Date < to.Date)
                        {
                            b = resignDate.Date.Subtract(hireDate.Date);
                            b = b.Add(new TimeSpan(1, 0, 0, 0));
                        }
                        else
                        {
                            b = resignDate.Date.Subtract(from.Date);
                            b = b.Add(new TimeSpan(1, 0, 0, 0));
                        }
                    }

                    else if (resignDate.Date == to.Date)
                    {
                        b = resignDate.Date.Subtract(from.Date);
                        b = b.Add(new TimeSpan(1, 0, 0, 0));
                    }

                    int financialYear = (to.Date.Subtract(from.Date).TotalDays).ToInt() + 1;

                    // For example, a 365-day year with a hire before its start and resignation on
                    // its 90th day gives maxClaim * 90/365.
                    maxClaim = (maxClaim / financialYear) * b.TotalDays.ToInt();
                }

                #endregion
            }

            return maxClaim;
        }
    }
}

/*
 * Computes leave entitlement figures, maps stored status and work codes to display text for the
 * eLeave screens, and sends the certificate submission or approval email. The entitlement methods
 * work in place on twelve-slot month arrays. GetYearlyEnt and GetYearlyEntCalMethod split the year
 * into runs of months with the same allocation and pass each run to their matching
 * CalculateCurrentEnt method, which fills the monthly shares. CalculateTotalEnt then turns those
 * shares into running totals. The SetAverage methods replace the allocations of active months with
 * their average, and RoundingTotalEntitlement applies a per-leave-code rounding rule to a total.
 * CertEmail reads the certificate record, builds the recipients, subject and HTML body, sends
 * through the Email class and logs every attempt before it returns.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    namespace Adapter // Area
    {
        #region Class to handle common use activity
        /// <summary>
        /// Each Screen (Web page) typically derive from ELeaveBasePage Class.
        /// This class and all its sub-classes are common shared by all the screens.
        /// </summary>
        public partial class LeaveAdapter : ELeaveBasePage // Screen
        {
            #region Leave Methods

            /// <summary>
            /// Round Up / Round Down Total Entitlement
            /// </summary>
            /// <param name="sCurrLeave">Leave Code</param>
            /// <param name="dTotal">Total</param>
            public double RoundingTotalEntitlement(string sCurrLeave, double dTotal)
            {
                // The rule is chosen by leave code and works on the fraction f = dTotal -
                // Math.Floor(dTotal), which lies in [0, 1). A code that matches no branch returns
                // dTotal unchanged. Code A sends every total to Misc.RoundUp with 0 digits,
                // whatever the fraction.
                if (sCurrLeave == "A")
                {
                    dTotal = Misc.RoundUp(dTotal, 0);
                }
                else if (sCurrLeave == "Q")
                {
                    // Q steps the fraction up to the next quarter. An f above 0.75 goes to
                    // Misc.RoundUp; otherwise the result is floor plus 0.75, 0.50 or 0.25, and an
                    // f of exactly 0 is left alone. For 5.3, f is computed as about 0.2999, which
                    // is above 0.25, so the result is 5.5; an exact 5.25 stays 5.25.
                    if (dTotal - Math.Floor(dTotal) > 0.75)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else if (dTotal - Math.Floor(dTotal) > 0.50)
                        dTotal = Math.Floor(dTotal) + 0.75;
                    else if (dTotal - Math.Floor(dTotal) > 0.25)
                        dTotal = Math.Floor(dTotal) + 0.50;
                    else if (dTotal - Math.Floor(dTotal) > 0)
                        dTotal = Math.Floor(dTotal) + 0.25;
                }
                else if (sCurrLeave == "K")
                {
                    // K snaps to a half. An f below 0.25 goes to Misc.RoundDown and an f above
                    // 0.75 goes to Misc.RoundUp. Every f from 0.25 to 0.75 inclusive becomes floor
                    // plus 0.5, so 4.3 gives 4.5. A whole number takes the RoundDown branch.
                    if (dTotal - Math.Floor(dTotal) > 0.75)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else if (dTotal - Math.Floor(dTotal) < 0.25)
                        dTotal = Misc.RoundDown(dTotal, 0);
                    else
                        dTotal = Math.Floor(dTotal) + 0.5;
                }
                else if ((sCurrLeave == "G") || (sCurrLeave == "R"))
                {
                    // G and R share one rule: a fraction of 0.5 or more goes to Misc.RoundUp with
                    // 0 digits, and anything smaller goes to Misc.RoundDown.
                    if (dTotal - Math.Floor(dTotal) >= 0.5)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else
                        dTotal = Misc.RoundDown(dTotal, 0);
                }
                else if (sCurrLeave == "L")
                {
                    // L has no round-up branch. A fraction of 0.5 or more is cut to floor plus
                    // 0.5, so 3.9 gives 3.5, and anything smaller goes to Misc.RoundDown.
                    if (dTotal - Math.Floor(dTotal) >= 0.5)
                        dTotal = Math.Floor(dTotal) + 0.5;
                    else
                        dTotal = Misc.RoundDown(dTotal, 0);
                }
                else if (sCurrLeave == "X")
                {
                    // X rounds up to a half. An f above 0.5 goes to Misc.RoundUp, an f in (0, 0.5]
                    // becomes floor plus 0.5, and a whole number is kept, so 2.2 gives 2.5.
                    if (dTotal - Math.Floor(dTotal) > 0.5)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else if (dTotal - Math.Floor(dTotal) > 0)
                        dTotal = Math.Floor(dTotal) + 0.5;
                }
                else if (sCurrLeave == "Z")
                {
                    // Z keeps an exact half and otherwise rounds to a whole number. The equality
                    // test holds only when the subtraction yields exactly 0.5, as it does for 6.5,
                    // while 6.49 goes to Misc.RoundDown.
                    if (dTotal - Math.Floor(dTotal) > 0.5)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else if (dTotal - Math.Floor(dTotal) == 0.5)
                        dTotal = Math.Floor(dTotal) + 0.5;
                    else
                        dTotal = Misc.RoundDown(dTotal, 0);
                }
                else if (sCurrLeave == "S")
                {
                    // S sends an f above 0.5 to Misc.RoundUp and an f below 0.25 to
                    // Misc.RoundDown. An f from 0.25 to 0.5 inclusive becomes floor plus 0.5, so
                    // 1.3 gives 1.5.
                    if (dTotal - Math.Floor(dTotal) > 0.5)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else if (dTotal - Math.Floor(dTotal) < 0.25)
                        dTotal = Misc.RoundDown(dTotal, 0);
                    else
                        dTotal = Math.Floor(dTotal) + 0.5;
                }
                else if (sCurrLeave == "W")
                {
                    // W tests the low end first. An f below 0.25 goes to Misc.RoundDown and an f
                    // of 0.75 or more goes to Misc.RoundUp. Anything in between becomes floor plus
                    // 0.75, so 2.3 gives 2.75 rather than a half.
                    if (dTotal - Math.Floor(dTotal) < 0.25)
                        dTotal = Misc.RoundDown(dTotal, 0);
                    else if (dTotal - Math.Floor(dTotal) >= 0.75)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else
                        dTotal = Math.Floor(dTotal) + 0.75;
                }
                else if (sCurrLeave == "H")
                {
                    // H uses the same rule as X: an f above 0.5 goes to Misc.RoundUp, any other
                    // non-zero fraction becomes floor plus 0.5, and whole numbers are kept.
                    if (dTotal - Math.Floor(dTotal) > 0.5)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else if (dTotal - Math.Floor(dTotal) > 0)
                        dTotal = Math.Floor(dTotal) + 0.5;
                }
                else if (sCurrLeave == "C")  // ROUND OFF
                {
                    // C sends every total to Misc.RoundDown with 0 digits, whatever the fraction.
                    dTotal = Misc.RoundDown(dTotal, 0);
                }
                else if (sCurrLeave == "V")
                {
                    // V sends an f above 0.75 to Misc.RoundUp and an f below 0.25 to
                    // Misc.RoundDown. In between, an exact 0.75 is kept and every other value
                    // becomes floor plus 0.5, so 8.75 stays 8.75 while 8.7 gives 8.5.
                    if (dTotal - Math.Floor(dTotal) > 0.75)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else if (dTotal - Math.Floor(dTotal) < 0.25)
                        dTotal = Misc.RoundDown(dTotal, 0);
                    else
                    {
                        if (dTotal - Math.Floor(dTotal) != 0.75)
                            dTotal = Math.Floor(dTotal) + 0.5;
                    }
                }
                else if (sCurrLeave == "Y")
                {
                    // Y differs from K only at the top: 0.75 itself already goes to Misc.RoundUp,
                    // while 0.25 up to just under 0.75 becomes floor plus 0.5.
                    if (dTotal - Math.Floor(dTotal) >= 0.75)
                        dTotal = Misc.RoundUp(dTotal, 0);
                    else if (dTotal - Math.Floor(dTotal) < 0.25)
                        dTotal = Misc.RoundDown(dTotal, 0);
                    else
                        dTotal = Math.Floor(dTotal) + 0.5;
                }
                return dTotal;
            }


            /// <summary>
            /// Set the Monthly Entitlement to Average Monthly
            /// </summary>
            /// <param name="dAllocateEnt">allocated entilement by month - reference</param>
            /// <param name="dPortion">the portion by month - base</param>
            public bool SetAverageEnt(ref double[] dAllocateEnt, double[] dPortion)
            {
                // Both arrays are read at indices 0 to 11, so each needs at least 12 slots. A
                // shorter array throws inside the try, and the method returns false with sErrMsg
                // set.
                try
                {
                    int iCountMonth = 0;
                    double dTotalEnt = 0;
                    for (int iFrom = 0; iFrom < 12; iFrom++)
                    {
                        // Only months with a non-zero portion count toward the average. Months
                        // with a zero portion neither add to it nor get overwritten.
                        if (dPortion[iFrom] != 0)
                        {
                            dTotalEnt += dAllocateEnt[iFrom];
                            iCountMonth++;
                        }
                    }

                    // Takes the average of the active months to two decimals; Math.Round sends
                    // midpoint ties to the even digit. For example, active allocations 10, 10 and
                    // 13 give 33 / 3 = 11.00 for each. With no active month this is 0 / 0, which
                    // yields NaN without throwing, but the loop below then writes nothing and the
                    // method still returns true.
                    dTotalEnt = Math.Round(dTotalEnt / iCountMonth, 2);

                    for (int iTo = 0; iTo < 12; iTo++)
                    {
                        if (dPortion[iTo] != 0)
                            dAllocateEnt[iTo] = dTotalEnt;
                    }

                    return true;
                }
                catch
                {
                    sErrMsg = "There is an error in calculation. (Error#SetAverageEnt)";
                    return false;
                }
            }


            /// <summary>
            /// Calculate Leave Entitlement
            /// </summary>
            /// <param name="dEntDay">Entitlement By Days - reference</param>
            /// <param name="dTotal">Total By Days - reference</param>
            /// <param name="dAllocateEnt">Allocate Entitlement - base</param>
            /// <param name="dPortion">Portion By Month - base</param>
            public bool GetYearlyEnt(ref double[] dEntDay, ref double[] dTotal, double[] dAllocateEnt, double[] dPortion)
            {
                // Splits the year into runs of consecutive active months that share one
                // allocation. Each run goes to CalculateCurrentEnt as the index range iFrom to
                // iMonth, and CalculateTotalEnt then builds the running totals from dEntDay. For
                // example, all portions 1 with allocation 12 for months 0 to 5 and 18 for months 6
                // to 11 gives two calls, (12, 0, 5) and (18, 6, 11).
                try
                {
                    // iFrom marks the first month of the run being built and dCurrEnt holds its
                    // allocation; both carry over from one iteration to the next.
                    int iFrom = 0;
                    double dCurrEnt = 0;

                    for (int iMonth = 0; iMonth < 12; iMonth++)
                    {
                        if (dPortion[iMonth] != 0)
                        {
                            // The allocation is captured only at the start of a run, so later
                            // months of the run are compared with this value rather than with
                            // their neighbour.
                            if (iMonth == iFrom)
                            {
                                dCurrEnt = dAllocateEnt[iMonth];
                            }

                            // Months 0 to 10 can look one month ahead. The run closes here when
                            // the next month's allocation differs or the next month is inactive,
                            // and the next run starts right after.
                            if (iMonth <= 10)
                            {
                                if (dCurrEnt != dAllocateEnt[iMonth + 1] || dPortion[iMonth + 1] == 0)
                                {
                                    if (!CalculateCurrentEnt(ref dEntDay, dPortion, dCurrEnt, iFrom, iMonth))
                                        return false;

                                    iFrom = iMonth + 1;
                                }
                            }
                            else if (iMonth == 11)
                            {
                                // December always closes whatever run is open, since there is no
                                // next month to compare with.
                                if (!CalculateCurrentEnt(ref dEntDay, dPortion, dCurrEnt, iFrom, iMonth))
                                    return false;
                            }
                        }
                        else
                        {
                            // An inactive month gets no entitlement. When it sits where a run
                            // would start, such as the leading zero months, iFrom moves past it so
                            // the next active month opens the run.
                            dEntDay[iMonth] = 0;
                            if (iFrom == iMonth)
                                iFrom++;
                        }
                    }

                    // This runs only after every month has been filled, because each running total
                    // depends on all earlier months.
                    CalculateTotalEnt(ref dTotal, dEntDay);

                    return true;
                }
                catch
                {
                    sErrMsg = "There is an error in calculation. (Error#GetYearlyEnt)";
                    return false;
                }
            }


            /// <summary>
            /// Calculate Leave Current Entitlement
            /// </summary>
            /// <param name="dEntDay">Entitlement By Days - reference</param>
            /// <param name="dPortion">the portion by month - base</param>
            /// <param name="dEnt">Entitlement</param>
            /// <param name="iStartIndex">Start Index of Month</param>
            /// <param name="iEndIndex">End Index of Month</param>
            public bool CalculateCurrentEnt(ref double[] dEntDay, double[] dPortion, double dEnt, int iStartIndex, int iEndIndex)
            {
                // Spreads one yearly entitlement dEnt over the run iStartIndex to iEndIndex at one
                // twelfth per month, then trims whole cents so the run does not exceed its exact
                // share. Only the run's slots of dEntDay are written.
                try
                {
                    // This is the number of months in the run, counting both ends, so 0 to 11
                    // gives 12.
                    int iCount = iEndIndex - iStartIndex + 1;

                    // The monthly share is dEnt / 12 passed to Misc.RoundUp with 2 digits, and the
                    // run's provisional total is that share times the month count.
                    double dDailyEnt = Misc.RoundUp(dEnt / 12, 2);
                    double dEntForPeriod = dDailyEnt * iCount;

                    // This is the exact share of the run, rounded to two decimals. A full 12-month
                    // run uses dEnt itself, so nothing is lost to rounding.
                    double dAverageEnt = dEnt / 12;
                    if (iCount != 12)
                    {
                        dAverageEnt = dAverageEnt * iCount;
                        dAverageEnt = Misc.Round(dAverageEnt, 2);
                    }
                    else
                    {
                        dAverageEnt = dEnt;
                    }

                    // Computes the overshoot in cents: provisional total minus exact share, scaled
                    // by 100 and brought to a whole number. For example, dEnt 14 over 12 months
                    // with the monthly share coming back as 1.17 gives 14.04 - 14 = 0.04, which is
                    // 4 cents.
                    double dExcessBalance = 0;
                    dExcessBalance = Math.Round(dEntForPeriod, 2);
                    dExcessBalance = Math.Round(dExcessBalance - dAverageEnt, 2);
                    dExcessBalance = Math.Round(dExcessBalance * 100, 0);
                    dExcessBalance = Misc.RoundUp(dExcessBalance, 0);

                    // A month whose portion is neither 0 nor 1 gets the share scaled by its
                    // portion through Misc.RoundUp. A full month, or a zero portion if one is
                    // passed in, gets the plain share.
                    for (int iMonth = iStartIndex; iMonth <= iEndIndex; iMonth++)
                    {
                        if ((dPortion[iMonth] != 0) && (dPortion[iMonth] != 1))
                            dEntDay[iMonth] = Misc.RoundUp(dDailyEnt * dPortion[iMonth], 2);
                        else
                            dEntDay[iMonth] = dDailyEnt;

                        // The first dExcessBalance months of the run each lose one cent, at most
                        // one per month. In the example the first four months get 1.16 and the
                        // other eight get 1.17, totalling 14.00. A zero or negative overshoot
                        // removes nothing.
                        if ((iMonth - iStartIndex) < dExcessBalance)
                            dEntDay[iMonth] = dEntDay[iMonth] - 0.01;
                    }
                    return true;
                }
                catch
                {
                    sErrMsg = "There is an error in calculation. (Error#CalculateCurrentEnt)";
                    return false;
                }
            }


            /// <summary>
            /// Set the Monthly Entitlement to Average Monthly
            /// </summary>
            /// <param name="dAllocateEnt">allocated entilement by month - reference</param>
            /// <param name="dPortionDay">the portion by month - base</param>
            public bool SetAverageEntCalMethod(ref double[] dAllocateEnt, double[] dPortionDay, int[] iMonth, int[] iYear)
            {
                // Works like SetAverageEnt, but each active month is weighted by its dPortionDay
                // value instead of counting once.
                try
                {
                    double dTotalEnt = 0;
                    double dTotalPortion = 0;

                    for (int iFrom = 0; iFrom < 12; iFrom++)
                    {
                        if (dPortionDay[iFrom] != 0)
                        {
                            dTotalEnt += dPortionDay[iFrom] * dAllocateEnt[iFrom];
                            dTotalPortion += dPortionDay[iFrom];
                        }
                    }

                    // For example, portions 31 and 28 with allocations 12 and 15 give (372 + 420)
                    // / 59 = 13.4237, stored as 13.42 in both months. An all-zero portion set
                    // divides 0 by 0 and yields NaN, but no month is then written and true is
                    // returned.
                    dTotalEnt = Math.Round(dTotalEnt / dTotalPortion, 2);

                    for (int iTo = 0; iTo < 12; iTo++)
                    {
                        if (dPortionDay[iTo] != 0)
                            dAllocateEnt[iTo] = dTotalEnt;
                    }

                    return true;
                }
                catch
                {
                    sErrMsg = "There is an error in calculation. (Error#SetAverageEntCalMethod)";
                    return false;
                }
            }


            /// <summary>
            /// Calculate Leave Entitlement
            /// </summary>
            /// <param name="dEntDay">Entitlement By Days - reference</param>
            /// <param name="dTotal">Total By Days - reference</param>
            /// <param name="dAllocateEnt">Allocate Entitlement - base</param>
            /// <param name="dCalPortion">Portion By Month - base</param>
            public bool GetYearlyEntCalMethod(ref double[] dEntDay, ref double[] dTotal, double[] dAllocateEnt, double[] dCalPortion, int[] iMonth, int[] iYear)
            {
                // Uses the same run splitting as GetYearlyEnt, with dCalPortion deciding which
                // months are active. Each run goes to CalculateCurrentEntCalMethod together with
                // the month and year arrays, and the cumulative totals are built last.
                try
                {
                    int iFrom = 0;
                    double dCurrEnt = 0;

                    for (int iLoopMonth = 0; iLoopMonth < 12; iLoopMonth++)
                    {
                        if (dCalPortion[iLoopMonth] != 0)
                        {
                            if (iLoopMonth == iFrom)
                            {
                                dCurrEnt = dAllocateEnt[iLoopMonth];
                            }
                            if (iLoopMonth <= 10)
                            {
                                // A run closes when the next month's allocation differs from the
                                // run's allocation or the next month has a zero portion.
                                if (dCurrEnt != dAllocateEnt[iLoopMonth + 1] || dCalPortion[iLoopMonth + 1] == 0)
                                {
                                    if (!CalculateCurrentEntCalMethod(ref dEntDay, dCalPortion, dCurrEnt, iMonth, iYear, iFrom, iLoopMonth))
                                        return false;

                                    iFrom = iLoopMonth + 1;
                                }
                            }
                            else if (iLoopMonth == 11)
                            {
                                if (!CalculateCurrentEntCalMethod(ref dEntDay, dCalPortion, dCurrEnt, iMonth, iYear, iFrom, iLoopMonth))
                                    return false;
                            }
                        }
                        else
                        {
                            // Inactive months are zeroed and skipped over when they would start a
                            // run.
                            dEntDay[iLoopMonth] = 0;
                            if (iFrom == iLoopMonth)
                                iFrom++;
                        }
                    }
                    CalculateTotalEnt(ref dTotal, dEntDay);
                    return true;
                }
                catch
                {
                    sErrMsg = "There is an error in calculation. (Error#GetYearlyEnt)";
                    return false;
                }

            }


            /// <summary>
            /// Calculate Leave Current Entitlement
            /// </summary>
            /// <param name="dEntDay">Entitlement By Days - reference</param>
            /// <param name="dPortion">Portion By Month - base</param>
            /// <param name="dEnt">Entitlement</param>
            /// <param name="iStartIndex">Start Index of Month</param>
            /// <param name="iEndIndex">End Index of Month</param>
            public bool CalculateCurrentEntCalMethod(ref double[] dEntDay, double[] dPortion, double dEnt, int[] iMonth, int[] iYear, int iStartIndex, int iEndIndex)
            {
                // A day-based variant of CalculateCurrentEnt. The portions of the run are summed
                // as a day count, the yearly entitlement is divided by the days in the year, and
                // overshoot cents are taken back round-robin over the run.
                try
                {
                    // The year length becomes 366 when any of the twelve entries, not only those
                    // in the run, has month 2 and a year divisible by 4. The same loop sums the
                    // portions that fall inside the run into dPortionBal.
                    double dmthDays = 365;
                    double dPortionBal = 0;
                    for (int iLoopMonth = 0; iLoopMonth < 12; iLoopMonth++)
                    {
                        if (iMonth[iLoopMonth] == 2 && iYear[iLoopMonth] % 4 == 0)
                        {
                            dmthDays = 366;
                        }
                        if (iLoopMonth >= iStartIndex && iLoopMonth <= iEndIndex)
                            dPortionBal += dPortion[iLoopMonth];
                    }

                    // The per-day share comes from Misc.RoundUp with 2 digits, and the run's
                    // provisional total is that share times the days in the run.
                    double dDailyEnt = Misc.RoundUp(dEnt / dmthDays, 2);
                    double dEntForPeriod = dDailyEnt * dPortionBal;

                    // This is the exact share for the run's days, rounded to two decimals. When
                    // the run's day count equals the year length, dEnt is used as is.
                    double dAverageEnt = dEnt / dmthDays;
                    if (dPortionBal != dmthDays)
                    {
                        dAverageEnt = dAverageEnt * dPortionBal;
                        dAverageEnt = Misc.Round(dAverageEnt, 2);
                    }
                    else
                    {
                        dAverageEnt = dEnt;
                    }

                    // Computes the overshoot in cents, scaled by 100 and passed straight to
                    // Misc.RoundUp. For example, dEnt 14 over a 365-day run with the daily share
                    // coming back as 0.04 gives 0.04 × 365 = 14.60 against 14, which is 60 cents.
                    double dExcessBalance = 0;
                    dExcessBalance = Math.Round(dEntForPeriod, 2);
                    dExcessBalance = Math.Round(dExcessBalance - dAverageEnt, 2);
                    dExcessBalance = dExcessBalance * 100;
                    dExcessBalance = Misc.RoundUp(dExcessBalance, 0);

                    // Every month in the run, including one with a zero portion, gets the daily
                    // share times its portion through Misc.RoundUp with 2 digits; there is no
                    // full-month shortcut here.
                    for (int iIndex = iStartIndex; iIndex <= iEndIndex; iIndex++)
                    {
                        dEntDay[iIndex] = Misc.RoundUp(dDailyEnt * dPortion[iIndex], 2);
                    }

                    //if exceed entitlement, deduct 0.01 from first month, second month, third month
                    int iCnt = 0;
                    // Cents are removed one at a time, starting at the first month of the run and
                    // wrapping back to iStartIndex after iEndIndex, so an overshoot larger than
                    // the run's month count is still fully taken back. In the example, 60 cents
                    // over 12 months takes 0.05 from each month. A zero or negative overshoot
                    // skips the loop.
                    int iY = iStartIndex;
                    while (dExcessBalance > iCnt)
                    {
                        dEntDay[iY] = dEntDay[iY] - 0.01;
                        iCnt++;
                        iY++;
                        if (iY > iEndIndex) iY = iStartIndex;
                    }

                    return true;
                }
                catch
                {
                    sErrMsg = "There is an error in calculation. (Error#CalculateCurrentEnt)";
                    return false;
                }
            }


            /// <summary>
            /// Calculate Leave Total Leave Entitlement
            /// </summary>
            /// <param name="dTotal">Total By Days - reference</param>
            /// <param name="dEntDay">Entitlement By Days - base</param>
            public bool CalculateTotalEnt(ref double[] dTotal, double[] dEntDay)
            {
                // Turns monthly shares into running totals: slot n holds the sum of months 0 to n,
                // and each step after slot 0 is rounded to two decimals. For example, shares 1.16,
                // 1.16 and 1.17 give 1.16, 2.32 and 3.49. Both arrays need 12 slots, and the
                // method always returns true.
                dTotal[0] = dEntDay[0];
                for (int iFrom = 1; iFrom < 12; iFrom++)
                {
                    dTotal[iFrom] = Math.Round(dTotal[iFrom - 1] + dEntDay[iFrom], 2);
                }
                return true;
            }

            /// <summary>
            /// Get the Workcode Description
            /// </summary>
            /// <param name="sWorkCode">Workcode</param>
            public string GetWorkCodeCldDesc(string sWorkCode)
            {
                // Accepts both the letter form and the numeric form of a work code. Any other code
                // is echoed back with " day" appended.
                if ((sWorkCode == "F") || (sWorkCode == "1")) // Work Day
                    return "Full day";
                else if ((sWorkCode == "O") || (sWorkCode == "0")) // OFF Day
                    return "Off day";
                else if ((sWorkCode == "H") || (sWorkCode == "0.5"))
                    return "Half day";
                else if (sWorkCode == "P")
                    return "Public Holiday";
                else
                    return sWorkCode + " day";
            }


            /// <summary>
            /// Get the Workcode Value
            /// </summary>
            /// <param name="sWorkCode">Workcode</param>
            public double GetWorkCodeValue(string sWorkCode)
            {
                // Gives the numeric weight of a day: 1 for a full day, 0.5 for a half day, and 0
                // for everything else, including the off-day and public-holiday codes.
                switch (sWorkCode)
                {
                    case "1": case "F":
                        return 1;
                    case "0.5": case "H":
                        return 0.5;
                    default:
                        return 0;
                }
            }


            /// <summary>
            /// Get the Workcode from Day Value
            /// </summary>
            /// <param name="dDay">Day</param>
            public string GetWorkCodeFromValue(double dDay)
            {
                // Maps a day value back to a letter code, where -1 means a public holiday and any
                // other value, 0 included, falls to "O". GetWorkCodeValue returns 0 for "P", so
                // passing its result back here yields "O", not "P".
                if (dDay == 1) // Work Day
                    return "F"; // Full Day
                else if (dDay == 0.5)
                    return "H"; // Half Day
                else if (dDay == -1)
                    return "P"; // Public Holiday
                else
                    return "O"; // OFF Day
            }


            /// <summary>
            /// Get the Swap Status Description
            /// </summary>
            /// <param name="sStatus">Swap Status</param>
            public string GetSwapStatus(string sStatus)
            {
                // Numeric codes 0 to 3 are the approval stage still pending, shown as the next
                // ordinal, so "0" means waiting for the 1st. "Y" and "N" are final, and any other
                // value, null included, gives an empty string.
                if (sStatus == "0")
                    return "Waiting For 1st Approval";
                else if (sStatus == "1")
                    return "Waiting For 2nd Approval";
                else if (sStatus == "2")
                    return "Waiting For 3rd Approval";
                else if (sStatus == "3")
                    return "Waiting For 4th Approval";
                else if (sStatus == "Y")
                    return "Approved";
                else if (sStatus == "N")
                    return "Rejected";
                else
                    return "";
            }


            /// <summary>
            /// Get the Certificate Status Description
            /// </summary>
            /// <param name="sStatus">Certificate Status</param>
            public string GetCertStatus(string sStatus)
            {
                // Certificates have a single approval stage: "0" is pending, "Y" and "N" are
                // final, and anything else gives an empty string.
                if (sStatus == "0")
                    return "Waiting For Approval";
                else if (sStatus == "Y")
                    return "Approved";
                else if (sStatus == "N")
                    return "Rejected";
                else
                    return "";
            }


            /// <summary>
            /// Get the Leave Status Description
            /// </summary>
            /// <param name="sApproved">Leave Approved Status</param>            
            /// <param name="sHrRecommend">Leave HR Recommended Status</param>
            /// <param name="sCancelFlag">Leave Cancel Flag</param>
            public string GetLeaveStatus(string sApproved, string sHrRecommend, string sCancelFlag)
            {
                // Order matters here. An empty approval flag is read together with HR recommend
                // stages 0 to 3 and mapped to the ELeaveSession texts. An approved leave with any
                // non-empty cancel flag must be tested before plain "Y", and "X" is shown only
                // when the cancel flag is exactly "0". An empty approval with another recommend
                // value, or any unlisted code, gives an empty string.
                if (sApproved == "" && sHrRecommend == "0")
                    return ELeaveSession.PendingText;
                else if (sApproved == "" && sHrRecommend == "1")
                    return ELeaveSession.RecommendText;
                else if (sApproved == "" && sHrRecommend == "2")
                    return ELeaveSession.VerifyText;
                else if (sApproved == "" && sHrRecommend == "3")
                    return ELeaveSession.AcceptText;
                else if (sApproved == "Y" && sCancelFlag != "")
                    return "Pending For Cancellation";
                else if (sApproved == "Y")
                    return "Approved";
                else if (sApproved == "N")
                    return "Rejected";
                else if (sApproved == "Z")
                    return "Cancelled";
                else if (sApproved == "W")
                    return "Imported";
                else if (sApproved == "X" && sCancelFlag == "0")
                    return "Pending For Withdrawal";
                else
                    return "";
            }

            /// <summary>
            /// Check whether it's Past Year.
            /// </summary>
            /// <param name="DbConn">Database Connection</param>
            /// <param name="sDate">Date</param>
            /// <param name="bIsPastYear">Is Past Year true/false</param>
            public bool IsPastYear(ref DbConnect DbConn, string sDate, out bool bIsPastYear)
            {
                // bIsPastYear starts false, and the method returns false only when
                // OpenTableLeaveSet fails. With no matching leave set row, the result is true with
                // bIsPastYear still false.
                bIsPastYear = false;
                DataTable dt = new DataTable();
                if (!OpenTableLeaveSet(ref DbConn, DateUtil.GetAdsDate(sDate), ref dt, 1))
                    return false;
                else
                {
                    // Only the first row is used. The leave set counts as past when its PERIOD is
                    // below the logged-in year, or when today is after both its start and end
                    // dates. A non-numeric PERIOD or LoginSession.Year makes Convert.ToInt16
                    // throw, and nothing here catches it.
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        string sPeriod = dr["PERIOD"].ToString().Trim();
                        DateTime dStartDt = Convert.ToDateTime(dr["START_DATE"].ToString().Trim());
                        DateTime dEndDt = Convert.ToDateTime(dr["END_DATE"].ToString().Trim());
                        if (Convert.ToInt16(sPeriod) < Convert.ToInt16(LoginSession.Year))
                            bIsPastYear = true;
                        if (DateTime.Now.Date > dStartDt && DateTime.Now.Date > dEndDt)
                            bIsPastYear = true;
                    }
                    return true;
                }
            }

            /// <summary>
            /// Send Certificate Email
            /// </summary>
            /// <param name="DbConn">Database Connection</param>
            /// <param name="sId">Id</param>
            /// <param name="sAction">Action (Y/N)</param>
            public bool CertEmail(ref DbConnect DbConn, ref DbConnect CrossDbConn, string sId, string sAction)
            {
                // When email is switched off, the method succeeds at once, before anything is read
                // or logged.
                bool bDisableEmail = false;
                if (ELeaveSession.DisableEmail == "1")
                    bDisableEmail = true;
                if (bDisableEmail)
                    return true;

                string sMailSvr = ""; string sMailSvrLink = ""; string sMailSvrLink2 = "";

                string sEmpNo = ""; string sEmpName = ""; string sLeaveCode = ""; string sLeaveType = ""; string sRemark = "";
                string sApplyDate = ""; string sApprover = ""; string sApproverNm = ""; string sApprovedDate = "";
                // The logged-in employee is the sender, and this value also keeps that employee
                // out of the recipient list below.
                string sLogEmpNo = Lorrerex.WebUtil.LoginSession.EmpNo;
                string sAppStatus = ""; string sReason = ""; string sAttach = ""; string sHrStandIn = "";

                string sTo = "";
                string sCc = "";
                string sEmail = "";
                string sSubject = "";
                string sBody = "";
                string sSendStatus = "";
                // sFrom first holds the company code used in the quick links. It is overwritten
                // with the sender's email address only after the body is finished, so the order of
                // these steps must stay.
                string sFrom = LoginSession.Company;
                string sFromDate = "";
                string sToDate = "";
                string sFileName = "";
                string pwd = "";

                EmpCertification oCert = new EmpCertification();
                EmpCertificationItem oCertItem = new EmpCertificationItem();
                DataTable dtCert = new DataTable();
                oCertItem.ID = sId;
                // Loads the certificate by its ID, and a failed open copies the error and returns
                // false. If no row matches, every field stays empty and the email is still built
                // and sent.
                if (!oCert.Open(ref DbConn, oCertItem, ref dtCert))
                {
                    ErrMsg = oCert.ErrMsg;
                    return false;
                }
                if (dtCert.Rows.Count > 0)
                {
                    DataRow dr = dtCert.Rows[0];
                    sEmpNo = dr["EMP_NO"].ToString().Trim();
                    sLeaveCode = dr["LEAVE_CODE"].ToString().Trim();
                    sRemark = dr["REMARK"].ToString().Trim();
                    sApplyDate = dr["APPLIED_DATE"].ToString().Trim();
                    sApprover = dr["APPROVER"].ToString().Trim();
                    sApprovedDate = DateUtil.GetDateStr(dr["APPROVED_DATE"].ToString().Trim());
                    sAppStatus = dr["STATUS"].ToString().Trim();
                    sAttach = dr["ATTACH1"].ToString().Trim();
                    sFromDate = dr["FROM_DATE"].ToString().Trim();
                    sToDate = dr["TO_DATE"].ToString().Trim();
                    sReason = dr["REASON"].ToString().Trim();
                    // A failed name lookup, or the failed leave description lookup below, aborts
                    // the whole send.
                    if (!GetEmpName(ref DbConn, ref CrossDbConn, sEmpNo, out sEmpName))
                        return false;
                    // The attachment path is the Upload folder under the current request's
                    // physical folder, joined with ATTACH1. It is attached only to a submission
                    // email further down.
                    sFileName = Server.MapPath(".") + "\\Upload\\" + sAttach;

                    // To Get Leave Description
                    if (!GetCodeDescription(ref DbConn, sLeaveCode, "LEA", "", out sLeaveType))
                        return false;
                }

                // Admin sessions send on behalf of the configured HR employee number when one is
                // set.
                if ((sLogEmpNo.ToUpper() == "ADMIN" || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin") && ELeaveSession.HREmpNo != "")
                    sLogEmpNo = ELeaveSession.HREmpNo;

                // Approve (Y) and reject (N) go back to the employee. Any other action is a
                // submission and goes to whoever GetCertApproval returns for the leave code; sTo
                // is later split on commas, so it can hold several employee numbers.
                if (sAction == "Y" || sAction == "N")
                {
                    sTo = sEmpNo;
                }
                else
                {
                    if (!GetCertApproval(ref DbConn, sLeaveCode, ref sTo))
                        return false;
                }

                sCc = "";

                // The subject template carries placeholders: <#EMP_NAME> is always replaced, and
                // <#ACTION> only for Y or N.
                if (sAction == "Y" || sAction == "N")
                {
                    sSubject = "eLeave >> Certificate submission has been <#ACTION>";
                }
                else
                {
                    sSubject = "eLeave >> Certificate submission applied by <#EMP_NAME>";
                }

                sSubject = sSubject.Replace("<#EMP_NAME>", sEmpName);

                if (sAction == "Y")
                    sSubject = sSubject.Replace("<#ACTION>", "Approved");
                else if (sAction == "N")
                    sSubject = sSubject.Replace("<#ACTION>", "Rejected");

                // GetEmpPwd runs on the whole sTo value, and its result becomes the p parameter of
                // every quick link below.
                if (!GetEmpPwd(ref DbConn, ref CrossDbConn, sTo, out pwd))
                    return false;

                // Get Email Link
                if (!GetMailServerDomain(ref DbConn, ref sMailSvr, ref sMailSvrLink, ref sMailSvrLink2))
                    return false;


                // Body
                sBody = "<head><style type=text/css>";
                sBody += "body { font-family:Verdana; font-size:" + ELeaveSession.MailFontSize + "; }";
                sBody += "</style></head>";
                sBody += "<body><center><b>";
                if (sAction == "Y")
                    sBody += "Certificate Approved";
                else if (sAction == "N")
                    sBody += "Certificate Rejected";
                else
                    sBody += "Certificate Submission";
                sBody += "</b></center><br><br>";
                sBody += "<table width='500' cellspacing='1' cellpadding='3'>";
                // Employee-entered text and lookup text pass through HttpUtility.HtmlEncode before
                // going into the HTML table.
                sBody += "<tr><td width='100'>Employee</td><td width='400'> : " + HttpUtility.HtmlEncode(sEmpNo) + " - " + HttpUtility.HtmlEncode(sEmpName) + "</td></tr>";
                sBody += "<tr><td>Leave Code</td><td> : " + HttpUtility.HtmlEncode(sLeaveCode) + " - " + HttpUtility.HtmlEncode(sLeaveType) + "</td></tr>";
                sBody += "<tr><td>Remark</td><td> : " + HttpUtility.HtmlEncode(sRemark) + "</td></tr>";
                // The approver's remark row appears only when REASON is not empty.
                if (sReason != "")
                    sBody += "<tr><td>Remark from Approver</td><td> : " + HttpUtility.HtmlEncode(sReason) + "</td></tr>";
                // Approval outcomes show who acted and when, while submissions get links for the
                // recipient instead.
                if (sAction == "Y" || sAction == "N")
                {
                    if (!GetEmpName(ref DbConn, ref CrossDbConn, sApprover, out sApproverNm))
                        return false;
                    sBody += "<tr><td>Approver</td><td> : " + HttpUtility.HtmlEncode(sApprover) + " - " + HttpUtility.HtmlEncode(sApproverNm) + "</td></tr>";
                    sBody += "<tr><td>Approved Date</td><td> : " + DateUtil.GetShowDate(sApprovedDate) + "</td></tr>";
                }
                else
                {
                    // Quick links take precedence over the plain login link. When MailQLink is
                    // set, each link points at redirect.aspx on the first mail server address,
                    // with sTo, the company code, the GetEmpPwd value and the certificate ID in
                    // the query string. MailAppr and MailRjct add approve and reject variants.
                    if (ELeaveSession.MailQLink != "")
                    {
                        string sUrlQLink = "emp=" + sTo + "&access=Supervisor&company=" + sFrom + "&logcompany=" + sFrom;
                        sUrlQLink += "&p=" + pwd + "&goto=Lv-CheckCert&certid=" + sId;
                        string sRedirect = "";
                        // Old-login sessions add link=1 to every redirect URL built below.
                        if (Lorrerex.WebUtil.LoginSession.OldLogin == "1")
                            sRedirect = "&link=1";
                        sBody += "<tr><td colspan='2' style='padding-top:20px;'><a href=\"" + sMailSvrLink + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave" + sRedirect + "&" + sUrlQLink + "\">" + ELeaveSession.MailQLink + "</a></td></tr>";
                        if (ELeaveSession.MailAppr != "")
                        {
                            sUrlQLink = "emp=" + sTo + "&access=sup&company=" + sFrom + "&logcompany=" + sFrom;
                            sUrlQLink += "&p=" + pwd + "&goto=Lv-CheckCert&certid=" + sId;
                            sBody += "<tr><td colspan='2' style='padding-top:20px;'><a href=\"" + sMailSvrLink + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + sRedirect + "&" + sUrlQLink + "\">" + ELeaveSession.MailAppr + "</a>";
                        }
                        if (ELeaveSession.MailRjct != "")
                        {
                            sUrlQLink = "emp=" + sTo + "&access=sup&company=" + sFrom + "&logcompany=" + sFrom;
                            sUrlQLink += "&p=" + pwd + "&goto=Lv-CheckCert&certid=" + sId;
                            sBody += "<tr><td colspan='2' style='padding-top:20px;'><a href=\"" + sMailSvrLink + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + sRedirect + "&" + sUrlQLink + "\">" + ELeaveSession.MailRjct + "</a>";
                        }

                        // A second set of the same links, pointing at sMailSvrLink2, is added only
                        // when MailQLink2 is configured.
                        if (ELeaveSession.MailQLink2 != "")
                        {
                            sUrlQLink = "emp=" + sTo + "&access=Supervisor&company=" + sFrom + "&logcompany=" + sFrom;
                            sUrlQLink += "&p=" + pwd + "&goto=Lv-CheckCert&certid=" + sId;
                            sBody += "<tr><td colspan='2' style='padding-top:20px;'><a href=\"" + sMailSvrLink2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave" + sRedirect + "&" + sUrlQLink + "\">" + ELeaveSession.MailQLink2 + "</a>";
                            if (ELeaveSession.MailAppr != "")
                            {
                                sUrlQLink = "emp=" + sTo + "&access=sup&company=" + sFrom + "&logcompany=" + sFrom;
                                sUrlQLink += "&p=" + pwd + "&goto=Lv-CheckCert&certid=" + sId;
                                sBody += "<tr><td colspan='2' style='padding-top:20px;'><a href=\"" + sMailSvrLink2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + sRedirect + "&" + sUrlQLink + "\">" + ELeaveSession.MailAppr + "</a>";
                            }
                            if (ELeaveSession.MailRjct != "")
                            {
                                sUrlQLink = "emp=" + sTo + "&access=sup&company=" + sFrom + "&logcompany=" + sFrom;
                                sUrlQLink += "&p=" + pwd + "&goto=Lv-CheckCert&certid=" + sId;
                                sBody += "&nbsp;";
                                sBody += "      <a href=\"" + sMailSvrLink2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + sRedirect + "&" + sUrlQLink + "\">" + ELeaveSession.MailRjct + "</a>";
                            }
                        }

                        sBody += "<tr><td colspan='2' style='padding-top:20px;'>- For security concern, please do not forward this email.</td></tr>";
                    }
                    else if (ELeaveSession.MailALinkText != "")
                    {
                        // This is the fallback when only a plain link text is set. It uses the
                        // login page by default and the AD login page when the ADSignOn app
                        // setting is "1". Old-style sessions get /ehr/index.html, which is checked
                        // last and so wins over both.
                        string sMailLink = "/" + PathUtil.GetSolutionName() + "/Login.aspx";

                        // Check Authentication Type : Active Directory
                        if (ConfigurationManager.AppSettings["ADSignOn"] != null &&
                            ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1")
                        {
                            sMailLink = "/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?company=" + sFrom + "&eapplication=eLeave&goto=SupInbox";
                        }
                        if (LoginSession.Style == "old" || LoginSession.OldLogin == "1")
                            sMailLink = "/ehr/index.html";

                        sBody += "<p><p><a href=\"" + sMailSvrLink + sMailLink + "\">" + ELeaveSession.MailALinkText + "</a>";

                        // A second plain link to the second mail server address follows when
                        // MailALinkText2 is set.
                        if (ELeaveSession.MailALinkText2 != "")
                        {
                            sBody += "<p><p><a href=\"" + sMailSvrLink2 + sMailLink + "\">" + ELeaveSession.MailALinkText2 + "</a>";
                        }
                    }
                }
                sBody += "</body></html>";

                string sToEmail = "";
                sCc = "";
                sFrom = "";
                sEmail = "";

                if (!GetEmpEmail(ref DbConn, ref CrossDbConn, sLogEmpNo, out sFrom))
                    return false;
                // Each employee number in sTo is turned into an address, skipping the sender's own
                // number, and a failed lookup aborts the send. If every recipient is the sender,
                // the To list ends up empty.
                string[] sArrEmpNo = sTo.Split(',');
                for (int j = 0; j < sArrEmpNo.Length; j++)
                {
                    if (sLogEmpNo != sArrEmpNo[j])
                    {
                        sEmail = "";
                        if (!GetEmpEmail(ref DbConn, ref CrossDbConn, sArrEmpNo[j], out sEmail))
                            return false;
                        if (sToEmail == "")
                            sToEmail = sEmail;
                        else
                            sToEmail = sToEmail + "," + sEmail;
                    }
                }

                // CC addresses are gathered the same way from the comma list in sHrStandIn, which
                // is read only when it is not empty.
                if (sHrStandIn != "")
                {
                    string[] sArrHrStandIn = sHrStandIn.Split(',');
                    for (int j = 0; j < sArrHrStandIn.Length; j++)
                    {
                        if (sLogEmpNo != sArrHrStandIn[j])
                        {
                            sEmail = "";
                            if (!GetEmpEmail(ref DbConn, ref CrossDbConn, sArrHrStandIn[j], out sEmail))
                                return false;
                            if (sCc == "")
                                sCc = sEmail;
                            else
                                sCc = sCc + "," + sEmail;
                        }
                    }
                }

                // Filter To Duplicate
                sArrEmpNo = sToEmail.Split(',');
                // The To list is rebuilt from the split addresses, keeping only the entries that
                // CheckNoDuplicateString accepts at their own index.
                sToEmail = "";
                for (int i = 0; i < sArrEmpNo.Length; i++)
                {
                    if (CheckNoDuplicateString(sArrEmpNo, sArrEmpNo[i], i))
                    {
                        if (sToEmail == "")
                            sToEmail = sArrEmpNo[i];
                        else
                            sToEmail = sToEmail + "," + sArrEmpNo[i];
                    }
                }

                // Filter CC Duplicate
                if (sCc != "")
                {
                    // A CC entry is kept only if it differs from the sender's address, passes
                    // CheckNoDuplicateString within the CC list, and passes it again against the
                    // To list with that list's full length as the limit.
                    string[] sArrEmpCC = sCc.Split(',');
                    sCc = "";
                    for (int i = 0; i < sArrEmpCC.Length; i++)
                    {
                        if (sFrom != sArrEmpCC[i])
                        {
                            if (CheckNoDuplicateString(sArrEmpCC, sArrEmpCC[i], i) && CheckNoDuplicateString(sArrEmpNo, sArrEmpCC[i], sArrEmpNo.Length))
                            {
                                if (sCc == "")
                                    sCc = sArrEmpCC[i];
                                else
                                    sCc = sCc + "," + sArrEmpCC[i];
                            }
                        }
                    }
                }

                // GetMailConfig must succeed before sMailServerIP is read into the parameters
                // below.
                bool bRes = GetMailConfig(ref DbConn, false);
                if (!bRes)
                    return false;

                bool bEnableSSL = false;
                if (ELeaveSession.SMTPSSL == "1")
                    bEnableSSL = true;

                Email.Parameter oParam = new Email.Parameter();
                oParam.MailServerIP = sMailServerIP;
                oParam.MailServerPort = ELeaveSession.SMTPPort;
                oParam.EnableSSL = bEnableSSL;
                oParam.From = sFrom;
                oParam.To = sToEmail;
                oParam.CC = sCc;
                oParam.Subject = sSubject;
                oParam.Body = sBody;
                // SMTPAuth values "1" and "2" both turn authentication on, and the login fields
                // are passed either way.
                if (ELeaveSession.SMTPAuth == "1" || ELeaveSession.SMTPAuth == "2")
                    oParam.EnableAuthentication = true;
                else
                    oParam.EnableAuthentication = false;
                oParam.LoginId = ELeaveSession.SMTPAuthID;
                oParam.LoginName = ELeaveSession.SMTPAuthName;
                oParam.LoginPwd = ELeaveSession.SMTPAuthPwd;
                // Only a submission carries the attachment path built earlier; approval and
                // rejection emails go without it.
                if (sAction != "Y" && sAction != "N")
                    oParam.Attachment = sFileName;

                bRes = false;
                Email oEmail = new Email();
                // A send failure keeps the mailer's error in ErrMsg and is recorded as "Failed".
                bRes = oEmail.Send(oParam);
                if (!bRes)
                {
                    ErrMsg = oEmail.ErrMsg;
                    sSendStatus = "Failed";
                }
                else
                {
                    ErrMsg = "The test email has been sent successfully.";
                    sSendStatus = "Success";
                }

                // The attempt is logged under type "Cert" whether or not sending worked. A logging
                // failure returns false even after a successful send, and a send failure returns
                // false only after it has been logged.
                if (!InsertTableMailLog(ref DbConn, "Cert", sSendStatus, sEmpNo, "", DateUtil.GetAdsDate(sApplyDate), sId,
                                   sFrom, sToEmail, sCc, "", sAction, sAppStatus, 5))
                    return false;

                if (sSendStatus == "Failed")
                    return false;
                else
                    return true;
            }

            #endregion

        }
        #endregion
    }
}

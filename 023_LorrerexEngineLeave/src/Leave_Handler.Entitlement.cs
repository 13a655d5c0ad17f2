/*
 * Rounds leave entitlement totals by a one-letter rule, and rebuilds an employee's monthly
 * cumulative leave taken, and where allowed the custom balance, for a leave code and up to two
 * codes chained to it. CalculateEntitlement resolves the chain through the code adapter: a
 * first-level code, a second-level code named in the first code's N1Claim, and a count code named
 * in the second code's N1Claim. It reads each code's entitlement row for the year to decide
 * whether that code's balance may be written. Then, for each month from 1 to 12, it sums approved
 * leave transactions from month 1 up to that month and writes the sums into the employee's monthly
 * transaction rows. Each level's total is built on the level before it, so the first code is
 * handled before the second and the second before the count code. Any adapter failure stops the
 * run, sets ErrMsg to the adapter's message with a numeric suffix, and returns false.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;

using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Data;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;



namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        /// <summary>
        /// Picks a rounding rule by the letter in sCurrLeave and applies it to the fraction of
        /// dTotal, taken as dTotal minus Math.Floor(dTotal), so the fraction is always from 0 up to
        /// but not including 1, negative totals included. A letter that matches no branch returns
        /// dTotal unchanged. A zero fraction under the Q, X and H rules matches no inner test and
        /// also leaves dTotal unchanged. The tests against .5 and .75 compare doubles exactly, so
        /// only a fraction that is exactly that value takes those branches.
        /// </summary>
        public double RoundingTotalEntitlement(string sCurrLeave, double dTotal)
        {
            // Always round up to whole
            if (sCurrLeave == "A")
            {
                #region "code"
                // The A rule has no fraction test, so every value, whole or not, is passed to
                // Misc.RoundUp with zero digits.
                dTotal = Misc.RoundUp(dTotal, 0);
                #endregion
            }

            // Round Up to .25
            else if (sCurrLeave == "Q")
            {
                #region "code"
                // Steps up to the next quarter. For 3.6 the fraction .6 fails the .75 test and
                // passes the .5 test, giving 3.75. For 3.1 the result is 3.25. A fraction of
                // exactly .25 fails the strict .25 test and lands in the last band, so 3.25 stays
                // 3.25.
                if ((dTotal - Math.Floor(dTotal)) > .75)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) > .5)
                    dTotal = Math.Floor(dTotal) + .75;
                else if ((dTotal - Math.Floor(dTotal)) > .25)
                    dTotal = Math.Floor(dTotal) + .5;
                else if ((dTotal - Math.Floor(dTotal)) > 0)
                    dTotal = Math.Floor(dTotal) + .25;
                #endregion
            }

            // Round to nearest half
            else if (sCurrLeave == "K")
            {
                #region "code"
                // Fractions from .25 through .75 inclusive become the half. 2.3 and 2.75 both give
                // 2.5, while 2.8 goes to Misc.RoundUp and 2.2 goes to Misc.RoundDown.
                if ((dTotal - Math.Floor(dTotal)) > .75)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) < .25)
                    dTotal = Misc.RoundDown(dTotal, 0);
                else
                    dTotal = Math.Floor(dTotal) + .5;
                #endregion
            }

            // Round to whole
            else if (sCurrLeave == "G" || sCurrLeave == "R")
            {
                #region "code"
                // G and R share this branch. The test is >=, so a fraction of exactly .5 goes up:
                // 4.5 is passed to Misc.RoundUp and 4.49 to Misc.RoundDown.
                if ((dTotal - Math.Floor(dTotal)) >= .5)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else
                    dTotal = Misc.RoundDown(dTotal, 0);
                #endregion
            }

            // Round Down to half, .5 itself goes down to whole
            else if (sCurrLeave == "L")
            {
                #region "code"
                // Only fractions above .5 keep a half. 1.7 becomes 1.5, while 1.5 and 1.2 both go
                // to Misc.RoundDown.
                if ((dTotal - Math.Floor(dTotal)) > .5)
                    dTotal = Math.Floor(dTotal) + .5;
                else
                    dTotal = Misc.RoundDown(dTotal, 0);
                #endregion
            }

            // Round Up to half
            else if (sCurrLeave == "X")
            {
                #region "code"
                // 1.2 and 1.5 both become 1.5, and 1.6 goes to Misc.RoundUp. A whole value such as
                // 2.0 matches neither test and is returned as it is.
                if ((dTotal - Math.Floor(dTotal)) > .5)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) > 0)
                    dTotal = Math.Floor(dTotal) + .5;
                #endregion
            }

            // Round to 0.5. for 0.75 round up, for .25 round down
            else if (sCurrLeave == "Z")
            {
                #region "code"
                // Only an exact .5 fraction is kept as a half, and rebuilding it as Math.Floor
                // plus .5 gives back the same value. Every other fraction below .5, such as .25 or
                // .4, goes to Misc.RoundDown, and anything above .5 goes to Misc.RoundUp.
                if ((dTotal - Math.Floor(dTotal)) > .5)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) == .5)
                    dTotal = Math.Floor(dTotal) + .5;
                else
                    dTotal = Misc.RoundDown(dTotal, 0);
                #endregion
            }

            // Round to 0.5. above 0.5 round up, below .25 round down
            else if (sCurrLeave == "S")
            {
                #region "code"
                // Fractions from .25 up to and including .5 become the half, so 6.25 and 6.5 both
                // give 6.5. 6.2 goes to Misc.RoundDown and 6.51 goes to Misc.RoundUp.
                if ((dTotal - Math.Floor(dTotal)) > .5)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) < .25)
                    dTotal = Misc.RoundDown(dTotal, 0);
                else
                    dTotal = Math.Floor(dTotal) + .5;
                #endregion
            }

            // Below 0.25 round down, from 0.75 round up, else whole+0.75
            else if (sCurrLeave == "W")
            {
                #region "code"
                // Every fraction from .25 up to just below .75 is raised to .75, so 5.3 becomes
                // 5.75. A fraction of .75 or more goes to Misc.RoundUp, and one below .25 goes to
                // Misc.RoundDown.
                if ((dTotal - Math.Floor(dTotal)) < .25)
                    dTotal = Misc.RoundDown(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) >= .75)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else
                    dTotal = Math.Floor(dTotal) + .75;
                #endregion
            }

            // Round Up to half
            else if (sCurrLeave == "H")
            {
                #region "code"
                // These branches are the same as the X rule, so H and X give identical results for
                // every input.
                if ((dTotal - Math.Floor(dTotal)) > .5)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) > 0)
                    dTotal = Math.Floor(dTotal) + .5;
                #endregion
            }

            // Always round down
            else if (sCurrLeave == "C")
            {
                #region "code"
                dTotal = Misc.RoundDown(dTotal, 0);
                #endregion
            }

            // Above 0.75 round up, below 0.25 round down, 0.75 stays, else half
            else if (sCurrLeave == "V")
            {
                #region "code"
                // The empty block for an exact .75 fraction leaves dTotal untouched, so 7.75 stays
                // 7.75 while 7.7 and 7.3 become 7.5. This test has to come before the final else,
                // which would otherwise turn 7.75 into 7.5.
                if ((dTotal - Math.Floor(dTotal)) > .75)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) < .25)
                    dTotal = Misc.RoundDown(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) == .75)
                    { }
                else
                    dTotal = Math.Floor(dTotal) + .5;
                #endregion
            }

            // Except for 0.75 round up, for 0.25 round down
            else if (sCurrLeave == "Y")
            {
                #region "code"
                // Differs from the K rule only at exactly .75, which goes to Misc.RoundUp here
                // because the test is >=. So 8.75 rounds up where K gives 8.5, and 8.25 and 8.6
                // both become 8.5.
                if ((dTotal - Math.Floor(dTotal)) >= .75)
                    dTotal = Misc.RoundUp(dTotal, 0);
                else if ((dTotal - Math.Floor(dTotal)) < .25)
                    dTotal = Misc.RoundDown(dTotal, 0);
                else
                    dTotal = Math.Floor(dTotal) + .5;
                #endregion
            }
            return dTotal;
        }

        /// <summary>
        /// Rewrites, for year sYear and the given employee, the cumulative take and, where allowed,
        /// the custom balance of up to three linked codes for every month. It returns true after
        /// all twelve months are written. It returns false with ErrMsg set at the first failed read
        /// or update, and rows already written for earlier months or levels are not undone here.
        /// itmCode.Method sets the unit at every level: W or C sums the DAYS column, H sums the
        /// HOUR column, and any other value leaves each sum at 0, which is still written.
        /// </summary>
        public bool CalculateEntitlement(TokenItem itmToken, LvCodeItem itmCode, EmployeeItem itmEmployee, string sYear)
        {
            // bFlag, bFlag1 and bFlag2 decide whether the balance is written for the first code,
            // the second code and the count code. Each starts true, so a code with no entitlement
            // row still gets its balance written.
            bool bFlag = true;
            bool bFlag1 = true;
            bool bFlag2 = true;
            LvCodeItem itmNC1 = null;
            LvCodeItem itmNC2 = null;
            LvCodeItem itmCountCode = null;
            MiscItem itmQuery = null;

            itmNC1 = new LvCodeItem();

            itmQuery = new MiscItem();
            // Asks for codes whose N1Claim is the given code. A match becomes the first-level
            // code; with no match, the given code itself is used.
            itmQuery.N1Claim = itmCode.Code;

            DataTable dtbTemp = new DataTable();

            if (!adpCode.GetEntpQuery(itmQuery, itmToken, itmEmployee, ref dtbTemp))
            {
                // Each failure path appends its own numeric suffix to the adapter's message, which
                // tells the failing call apart in ErrMsg.
                this.ErrMsg = adpCode.ErrMsg + "-03646";
                return false;
            }

            if (dtbTemp.Rows.Count > 0)
            {
                // TableConverter turns the returned table into one LvCodeItem, so only one
                // first-level code is carried forward even if several rows match.
                itmNC1 = TableConverter.ToClass<LvCodeItem>(dtbTemp);
            }
            else
            {
                itmNC1 = itmCode;
            }

            // Each lookup gets a fresh MiscItem and DataTable, so no filter or row from one query
            // carries into the next.
            itmQuery = null;
            dtbTemp.Clear();
            dtbTemp.Dispose();

            // Second level is the code named in the first code's N1Claim. When that field is
            // empty, itmNC2 stays null and every second-level and count-code step below is
            // skipped, both here and inside the month loop.
            if (itmNC1.N1Claim != "")
            {
                itmNC2 = new LvCodeItem();

                itmQuery = new MiscItem();
                itmQuery.LeaveCode = itmNC1.N1Claim;

                dtbTemp = new DataTable();

                if (!adpCode.GetEntpQuery(itmQuery, itmToken, itmEmployee, ref dtbTemp))
                {
                    this.ErrMsg = adpCode.ErrMsg + "-03668";
                    return false;
                }

                // If the lookup returns no rows, itmNC2 is left as the fresh LvCodeItem created
                // above rather than null, and the later Code tests decide whether it is used.
                if (dtbTemp.Rows.Count > 0)
                    itmNC2 = TableConverter.ToClass<LvCodeItem>(dtbTemp);

                itmQuery = null;
                dtbTemp.Clear();
                dtbTemp.Dispose();
            }

            // The first code's entitlement row for this year and employee decides bFlag.
            EmpEntAdapter.Parameter parEmpEnt = new EmpEntAdapter.Parameter();
            parEmpEnt.Query.FinPeriod = sYear;
            parEmpEnt.Query.LeaveCode = itmNC1.Code;
            parEmpEnt.Query.EmpNo = itmEmployee.EmpNo;

            DataTable dtbEmpEnt = new DataTable();

            if (!adpEmpEnt.Open(ref dtbEmpEnt, parEmpEnt))
            {
                this.ErrMsg = adpEmpEnt.ErrMsg + "-03688";
                return false;
            }

            if (dtbEmpEnt.Rows.Count > 0)
            {
                DataRow dr = dtbEmpEnt.Rows[0];
                // bFlag becomes false only when FULL and AVAIL are both blank or "0". A BF value
                // other than blank or "0" then sets it back to true. The tests compare trimmed
                // text, so a stored "0.00" counts as non-zero.
                if (((dr["FULL"].ToString().Trim() == "") || (dr["FULL"].ToString().Trim() == "0")) && ((dr["AVAIL"].ToString().Trim() == "") || (dr["AVAIL"].ToString().Trim() == "0")))
                    bFlag = false;

                if ((dr["BF"].ToString().Trim() != "") && (dr["BF"].ToString().Trim() != "0"))
                    bFlag = true;
            }

            parEmpEnt = null;
            dtbEmpEnt.Clear();
            dtbEmpEnt.Dispose();

            // The second code's entitlement row sets bFlag1 with the same FULL and AVAIL test, but
            // with no BF override.
            if ((itmNC2 != null) && (itmNC2.Code != ""))
            {
                parEmpEnt = new EmpEntAdapter.Parameter();
                parEmpEnt.Query.FinPeriod = sYear;
                parEmpEnt.Query.LeaveCode = itmNC2.Code;
                parEmpEnt.Query.EmpNo = itmEmployee.EmpNo;

                dtbEmpEnt = new DataTable();

                if (!adpEmpEnt.Open(ref dtbEmpEnt, parEmpEnt))
                {
                    this.ErrMsg = adpEmpEnt.ErrMsg + "-03719";
                    return false;
                }

                if (dtbEmpEnt.Rows.Count > 0)
                {
                    DataRow dr = dtbEmpEnt.Rows[0];
                    if (((dr["FULL"].ToString().Trim() == "") || (dr["FULL"].ToString().Trim() == "0")) && ((dr["AVAIL"].ToString().Trim() == "") || (dr["AVAIL"].ToString().Trim() == "0")))
                        bFlag1 = false;
                }

                parEmpEnt = null;
                dtbEmpEnt.Clear();
                dtbEmpEnt.Dispose();

                // Count code is the code named in the second code's N1Claim, looked up the same
                // way as the second level.
                if (itmNC2.N1Claim != "")
                {
                    itmCountCode = new LvCodeItem();

                    itmQuery = new MiscItem();
                    itmQuery.LeaveCode = itmNC2.N1Claim;

                    dtbTemp = new DataTable();

                    if (!adpCode.GetEntpQuery(itmQuery, itmToken, itmEmployee, ref dtbTemp))
                    {
                        this.ErrMsg = adpCode.ErrMsg + "-03744";
                        return false;
                    }

                    if (dtbTemp.Rows.Count > 0)
                        itmCountCode = TableConverter.ToClass<LvCodeItem>(dtbTemp);

                    itmQuery = null;
                    dtbTemp.Clear();
                    dtbTemp.Dispose();

                    // A count code that is the first code again is dropped. Otherwise the
                    // count-code pass would overwrite the first code's monthly row with the larger
                    // chained total.
                    if (itmCountCode.Code == itmNC1.Code)
                        itmCountCode = null;
                }

                if (itmCountCode != null)
                {
                    // A count code item with an empty Code is skipped here and again in the month
                    // loop.
                    if (itmCountCode.Code != "")
                    {
                        parEmpEnt = new EmpEntAdapter.Parameter();
                        parEmpEnt.Query.FinPeriod = sYear;
                        parEmpEnt.Query.LeaveCode = itmCountCode.Code;
                        parEmpEnt.Query.EmpNo = itmEmployee.EmpNo;

                        dtbEmpEnt = new DataTable();

                        if (!adpEmpEnt.Open(ref dtbEmpEnt, parEmpEnt))
                        {
                            this.ErrMsg = adpEmpEnt.ErrMsg + "-03771";
                            return false;
                        }

                        if (dtbEmpEnt.Rows.Count > 0)
                        {
                            DataRow dr = dtbEmpEnt.Rows[0];
                            // bFlag2 follows the same FULL and AVAIL rule as bFlag1.
                            if (((dr["FULL"].ToString().Trim() == "") || (dr["FULL"].ToString().Trim() == "0")) && ((dr["AVAIL"].ToString().Trim() == "") || (dr["AVAIL"].ToString().Trim() == "0")))
                                bFlag2 = false;
                        }

                        parEmpEnt = null;
                        dtbEmpEnt.Clear();
                        dtbEmpEnt.Dispose();
                    }
                }
            }

            // sRlt collects the codes whose N1Claim is the first code, joined by commas. With
            // linked codes P1 and P2 it holds "P1,P2", and their take is added to the first code's
            // total each month.
            string sRlt = "";

            itmQuery = new MiscItem();
            itmQuery.N1Claim = itmNC1.Code;

            dtbTemp = new DataTable();

            if (!adpCode.GetEntpQuery(itmQuery, itmToken, itmEmployee, ref dtbTemp))
            {
                this.ErrMsg = adpCode.ErrMsg + "-03799";
                return false;
            }

            foreach (DataRow dr in dtbTemp.Rows)
            {
                if (sRlt == "") sRlt = dr["CODE"].ToString().Trim();
                else sRlt += "," + dr["CODE"].ToString().Trim();
            }

            itmQuery = null;
            dtbTemp.Clear();
            dtbTemp.Dispose();

            // Each pass handles one month, and every transaction query is bounded by geMonth 1 and
            // leMonth i. The value written for month 3 therefore covers months 1 to 3, not month 3
            // alone.
            for (int i = 1; i <= 12; i++)
            {
                // dRlt keeps the first code's own take apart from dRltNC1, because the
                // second-level total adds only this own take and not the take of codes linked to
                // the first code.
                double dRlt = 0;
                double dRltNC1 = 0;

                LeaveTrxAdapter.Parameter parLeaveTrx = null;

                #region "NC1"

                #region "Query LeaveTrx"
                parLeaveTrx = new LeaveTrxAdapter.Parameter();
                parLeaveTrx.Field = LeaveTrxAdapter.Field.sumDayHour;
                parLeaveTrx.Query.Approved = "Y";
                parLeaveTrx.Query.Year = sYear.ToInt();
                parLeaveTrx.Query.LeaveCode = itmNC1.Code;
                parLeaveTrx.Query.EmpNo = itmEmployee.EmpNo;
                parLeaveTrx.Query.geMonth = 1;
                parLeaveTrx.Query.leMonth = i;

                DataTable dtbLeaveTrx = new DataTable();

                if (!adpLeaveTrx.Open(ref dtbLeaveTrx, parLeaveTrx))
                {
                    this.ErrMsg = adpLeaveTrx.ErrMsg + "-03833";
                    return false;
                }

                // Only the first row of the sumDayHour result is read. A DBNull in the chosen
                // column leaves the value at 0.
                if (dtbLeaveTrx.Rows.Count > 0)
                {
                    if ((itmCode.Method == "W") || (itmCode.Method == "C"))
                    {
                        if (dtbLeaveTrx.Rows[0]["DAYS"] != DBNull.Value)
                            dRlt = Convert.ToDouble(dtbLeaveTrx.Rows[0]["DAYS"]);
                    }
                    else if (itmCode.Method == "H")
                    {
                        if (dtbLeaveTrx.Rows[0]["HOUR"] != DBNull.Value)
                            dRlt = Convert.ToDouble(dtbLeaveTrx.Rows[0]["HOUR"]);
                    }
                    dRltNC1 = dRlt;
                }

                parLeaveTrx = null;
                dtbLeaveTrx.Clear();
                dtbLeaveTrx.Dispose();
                #endregion

                if (sRlt != "")
                {
                    #region "Query GL_Trx"
                    parLeaveTrx = null;

                    parLeaveTrx = new LeaveTrxAdapter.Parameter();
                    parLeaveTrx.Field = LeaveTrxAdapter.Field.sumDayHour;
                    parLeaveTrx.Query.Approved = "Y";
                    parLeaveTrx.Query.Year = sYear.ToInt();
                    // Replace turns "P1,P2" into "P1','P2", so the codes reach the inLeaveCode
                    // filter separated by quote, comma, quote.
                    parLeaveTrx.Query.inLeaveCode = sRlt.Replace(",", "','");
                    parLeaveTrx.Query.EmpNo = itmEmployee.EmpNo;
                    parLeaveTrx.Query.geMonth = 1;
                    parLeaveTrx.Query.leMonth = i;

                    dtbLeaveTrx = new DataTable();

                    if (!adpLeaveTrx.Open(ref dtbLeaveTrx, parLeaveTrx))
                    {
                        this.ErrMsg = adpLeaveTrx.ErrMsg + "-03871";
                        return false;
                    }


                    if (dtbLeaveTrx.Rows.Count > 0)
                    {
                        if ((itmCode.Method == "W") || (itmCode.Method == "C"))
                        {
                            if (dtbLeaveTrx.Rows[0]["DAYS"] != DBNull.Value)
                                dRltNC1 += Convert.ToDouble(dtbLeaveTrx.Rows[0]["DAYS"]);
                        }
                        else if (itmCode.Method == "H")
                        {
                            if (dtbLeaveTrx.Rows[0]["HOUR"] != DBNull.Value)
                                dRltNC1 += Convert.ToDouble(dtbLeaveTrx.Rows[0]["HOUR"]);
                        }
                    }

                    parLeaveTrx = null;
                    dtbLeaveTrx.Clear();
                    dtbLeaveTrx.Dispose();
                    #endregion
                }

                #endregion
                #region "Update LeaveTx for NC1"
                // sMonth is the month number passed through PendZero, and it is used only to find
                // the monthly row.
                string sMonth = i.ToString().Trim().PendZero();
                int iID = 0;

                #region "GetID"
                // Finds the ID of the employee's row for this year, month and code. iID stays 0
                // when no row is found, and the update below is still issued with that ID.
                EmpLvtxAdapter.Parameter parEmpLvtx = new EmpLvtxAdapter.Parameter();
                parEmpLvtx.Field = EmpLvtxAdapter.Field.ID;
                parEmpLvtx.Query.Year = sYear;
                parEmpLvtx.Query.Month = sMonth;
                parEmpLvtx.Query.LeaveCode = itmNC1.Code;
                parEmpLvtx.Query.EmpNo = itmEmployee.EmpNo;

                DataTable dtbEmpLvtx = new DataTable();

                if (!adpEmpLvtx.Open(ref dtbEmpLvtx, parEmpLvtx))
                {
                    this.ErrMsg = adpEmpLvtx.ErrMsg + "-03908";
                    return false;
                }

                if (dtbEmpLvtx.Rows.Count > 0)
                    iID = dtbEmpLvtx.Rows[0]["ID"].ToInt();

                parEmpLvtx = null;
                dtbEmpLvtx.Clear();
                dtbEmpLvtx.Dispose();
                #endregion

                parEmpLvtx = new EmpLvtxAdapter.Parameter();

                // TxTake is always set. TxBalanceCustom is set only when bFlag allows it, and is
                // otherwise left unset on the parameter.
                if (bFlag)
                    parEmpLvtx.Query.TxBalanceCustom = dRltNC1.ToString();

                parEmpLvtx.Query.TxTake = dRltNC1;

                parEmpLvtx.Query.Id = iID;

                if (!adpEmpLvtx.Update(parEmpLvtx))
                {
                    this.ErrMsg = adpEmpLvtx.ErrMsg + "-03929";
                    return false;
                }

                parEmpLvtx = null;
                #endregion

                // The second level runs in the same month pass after the first level, because its
                // total reuses that month's dRlt.
                if (itmNC2 !=null)
                {
                    double dRltNC2 = 0;

                    #region "NC2"
                    #region "Query LeaveTrx"
                    if (itmNC2.Code != "")
                        {
                        parLeaveTrx = null;

                        parLeaveTrx = new LeaveTrxAdapter.Parameter();
                        parLeaveTrx.Field = LeaveTrxAdapter.Field.sumDayHour;
                        parLeaveTrx.Query.Approved = "Y";
                        parLeaveTrx.Query.Year = sYear.ToInt();
                        parLeaveTrx.Query.LeaveCode = itmNC2.Code;
                        parLeaveTrx.Query.EmpNo = itmEmployee.EmpNo;
                        parLeaveTrx.Query.geMonth = 1;
                        parLeaveTrx.Query.leMonth = i;

                        dtbLeaveTrx = new DataTable();

                        if (!adpLeaveTrx.Open(ref dtbLeaveTrx, parLeaveTrx))
                        {
                            this.ErrMsg = adpLeaveTrx.ErrMsg + "-03953";
                            return false;
                        }


                        if (dtbLeaveTrx.Rows.Count > 0)
                        {
                            if ((itmCode.Method == "W") || (itmCode.Method == "C"))
                            {
                                if (dtbLeaveTrx.Rows[0]["DAYS"] != DBNull.Value)
                                    dRltNC2 += Convert.ToDouble(dtbLeaveTrx.Rows[0]["DAYS"]);
                            }
                            else if (itmCode.Method == "H")
                            {
                                if (dtbLeaveTrx.Rows[0]["HOUR"] != DBNull.Value)
                                    dRltNC2 += Convert.ToDouble(dtbLeaveTrx.Rows[0]["HOUR"]);
                            }
                        }

                        // Adds the first code's own take for the same months. With the first code
                        // at 2 days and the second at 3, dRltNC2 is 5 before the linked codes are
                        // added.
                        dRltNC2 += dRlt;

                        parLeaveTrx = null;
                        dtbLeaveTrx.Clear();
                        dtbLeaveTrx.Dispose();
                        #endregion
                    }


                    #region "Query GL_Trx"
                    string sResult = "";

                    // Adds codes linked to NC2, leaving out NC1 itself. NC1's own take is already
                    // counted above.
                    itmQuery = new MiscItem();
                    itmQuery.N1Claim = itmNC2.Code;
                    itmQuery.notLeaveCode = itmNC1.Code;

                    dtbTemp = new DataTable();

                    if (!adpCode.GetEntpQuery(itmQuery, itmToken, itmEmployee, ref dtbTemp))
                    {
                        this.ErrMsg = adpCode.ErrMsg + "-03987";
                        return false;
                    }

                    foreach (DataRow dr in dtbTemp.Rows)
                    {
                        if (sResult == "") sResult = dr["CODE"].ToString().Trim();
                        else sResult += "," + dr["CODE"].ToString().Trim();
                    }

                    itmQuery = null;
                    dtbTemp.Clear();
                    dtbTemp.Dispose();

                    // With no linked codes found, the second-level total stays at its own take
                    // plus the first code's own take.
                    if (sResult != "")
                    {
                        parLeaveTrx = null;

                        parLeaveTrx = new LeaveTrxAdapter.Parameter();
                        parLeaveTrx.Field = LeaveTrxAdapter.Field.sumDayHour;
                        parLeaveTrx.Query.Approved = "Y";
                        parLeaveTrx.Query.Year = sYear.ToInt();
                        parLeaveTrx.Query.inLeaveCode = sResult.Replace(",", "','");
                        parLeaveTrx.Query.EmpNo = itmEmployee.EmpNo;
                        parLeaveTrx.Query.geMonth = 1;
                        parLeaveTrx.Query.leMonth = i;

                        dtbLeaveTrx = new DataTable();

                        if (!adpLeaveTrx.Open(ref dtbLeaveTrx, parLeaveTrx))
                        {
                            this.ErrMsg = adpLeaveTrx.ErrMsg + "-04017";
                            return false;
                        }

                        if (dtbLeaveTrx.Rows.Count > 0)
                        {
                            if ((itmCode.Method == "W") || (itmCode.Method == "C"))
                            {
                                if (dtbLeaveTrx.Rows[0]["DAYS"] != DBNull.Value)
                                    dRltNC2 += Convert.ToDouble(dtbLeaveTrx.Rows[0]["DAYS"]);
                            }
                            else if (itmCode.Method == "H")
                            {
                                if (dtbLeaveTrx.Rows[0]["HOUR"] != DBNull.Value)
                                    dRltNC2 += Convert.ToDouble(dtbLeaveTrx.Rows[0]["HOUR"]);
                            }
                        }

                        parLeaveTrx = null;
                        dtbLeaveTrx.Clear();
                        dtbLeaveTrx.Dispose();
                    }
                    #endregion
                    #endregion

                    #region "Update LeaveTx for NC2"
                    // Only a second code with a non-empty Code gets a monthly row update, and
                    // bFlag1 decides its balance as bFlag does for the first code.
                    if (itmNC2.Code != "")
                    {
                        #region "GetID"
                        iID = 0;

                        parEmpLvtx = new EmpLvtxAdapter.Parameter();
                        parEmpLvtx.Field = EmpLvtxAdapter.Field.ID;
                        parEmpLvtx.Query.Year = sYear;
                        parEmpLvtx.Query.Month = sMonth;
                        parEmpLvtx.Query.LeaveCode = itmNC2.Code;
                        parEmpLvtx.Query.EmpNo = itmEmployee.EmpNo;

                        dtbEmpLvtx = new DataTable();

                        if (!adpEmpLvtx.Open(ref dtbEmpLvtx, parEmpLvtx))
                        {
                            this.ErrMsg = adpEmpLvtx.ErrMsg + "-04054";
                            return false;
                        }

                        if (dtbEmpLvtx.Rows.Count > 0)
                            iID = dtbEmpLvtx.Rows[0]["ID"].ToInt();

                        parEmpLvtx = null;
                        dtbEmpLvtx.Clear();
                        dtbEmpLvtx.Dispose();
                        #endregion

                        parEmpLvtx = new EmpLvtxAdapter.Parameter();

                        if (bFlag1)
                            parEmpLvtx.Query.TxBalanceCustom = dRltNC2.ToString();

                        parEmpLvtx.Query.TxTake = dRltNC2;
                        
                        parEmpLvtx.Query.Id = iID;

                        if (!adpEmpLvtx.Update(parEmpLvtx))
                        {
                            this.ErrMsg = adpEmpLvtx.ErrMsg + "-04075";
                            return false;
                        }

                        parEmpLvtx = null;
                    }
                    #endregion

                    #region "countCode"
                    if (itmCountCode != null)
                    {
                        double dRltCC = 0;

                        #region "Query LeaveTrx"
                        if (itmCountCode.Code != "")
                        {
                            parLeaveTrx = null;

                            parLeaveTrx = new LeaveTrxAdapter.Parameter();
                            parLeaveTrx.Field = LeaveTrxAdapter.Field.sumDayHour;
                            parLeaveTrx.Query.Approved = "Y";
                            parLeaveTrx.Query.Year = sYear.ToInt();
                            parLeaveTrx.Query.LeaveCode = itmCountCode.Code;
                            parLeaveTrx.Query.EmpNo = itmEmployee.EmpNo;
                            parLeaveTrx.Query.geMonth = 1;
                            parLeaveTrx.Query.leMonth = i;

                            dtbLeaveTrx = new DataTable();

                            if (!adpLeaveTrx.Open(ref dtbLeaveTrx, parLeaveTrx))
                            {
                                this.ErrMsg = adpLeaveTrx.ErrMsg + "-04099";
                                return false;
                            }


                            if (dtbLeaveTrx.Rows.Count > 0)
                            {
                                if ((itmCode.Method == "W") || (itmCode.Method == "C"))
                                {
                                    if (dtbLeaveTrx.Rows[0]["DAYS"] != DBNull.Value)
                                        dRltCC += Convert.ToDouble(dtbLeaveTrx.Rows[0]["DAYS"]);
                                }
                                else if (itmCode.Method == "H")
                                {
                                    if (dtbLeaveTrx.Rows[0]["HOUR"] != DBNull.Value)
                                        dRltCC += Convert.ToDouble(dtbLeaveTrx.Rows[0]["HOUR"]);
                                }
                            }

                            // The count-code total builds on the full second-level total. With
                            // dRltNC2 at 5 and a count-code take of 1, dRltCC is 6.
                            dRltCC += dRltNC2;

                            parLeaveTrx = null;
                            dtbLeaveTrx.Clear();
                            dtbLeaveTrx.Dispose();
                        }
                        #endregion

                        #region "Update Balance for countCode"
                        if (itmCountCode.Code != "")
                        {
                            #region "GetID"
                            iID = 0;

                            parEmpLvtx = new EmpLvtxAdapter.Parameter();
                            parEmpLvtx.Field = EmpLvtxAdapter.Field.ID;
                            parEmpLvtx.Query.Year = sYear;
                            parEmpLvtx.Query.Month = sMonth;
                            parEmpLvtx.Query.LeaveCode = itmCountCode.Code;
                            parEmpLvtx.Query.EmpNo = itmEmployee.EmpNo;

                            dtbEmpLvtx = new DataTable();

                            if (!adpEmpLvtx.Open(ref dtbEmpLvtx, parEmpLvtx))
                            {
                                this.ErrMsg = adpEmpLvtx.ErrMsg + "-04134";
                                return false;
                            }

                            if (dtbEmpLvtx.Rows.Count > 0)
                                iID = dtbEmpLvtx.Rows[0]["ID"].ToInt();

                            parEmpLvtx = null;
                            dtbEmpLvtx.Clear();
                            dtbEmpLvtx.Dispose();
                            #endregion

                            parEmpLvtx = new EmpLvtxAdapter.Parameter();

                            // bFlag2 decides whether the count code's balance is written, in the
                            // same way as the other two flags.
                            if (bFlag2)
                                parEmpLvtx.Query.TxBalanceCustom = dRltCC.ToString();

                            parEmpLvtx.Query.TxTake = dRltCC;                        
                            parEmpLvtx.Query.Id = iID;

                            if (!adpEmpLvtx.Update(parEmpLvtx))
                            {
                                this.ErrMsg = adpEmpLvtx.ErrMsg + "-04155";
                                return false;
                            }

                            parEmpLvtx = null;
                        }
                        #endregion
                    }
                    #endregion
                }
            }
            // Reached only after every month has been written for each level present in the chain.
            return true;
        }
    }

}

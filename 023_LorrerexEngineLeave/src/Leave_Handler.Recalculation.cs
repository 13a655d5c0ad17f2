/*
 * Recomputes one employee's monthly leave ledger for a single leave code and financial year, then
 * stores the year's full entitlement. It reads the leave set row and tests eligibility: sex,
 * scheme, marital status, category, and children with their nationalities. It finds a linked code
 * and measures service from hire or a scheme change, then deletes the old monthly rows and resets
 * adjustments before computing any figure. Entitlement comes either from service tiers or from
 * per-month earning shares, which a prorate method and helpers such as GetYearlyEnt and
 * CalculateTotalEnt turn into monthly grants. Approved leave taken is summed month by month,
 * balances are derived, twelve rows are inserted and FULL is updated; every failure sets the
 * shared ErrMsg and returns false.
 */
using System;
using System.Linq;
using System.Data;

using Lorrerex.DataUtil;
using Lorrerex.Engine.Leave.Class;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        /// <summary>
        /// Rebuilds the twelve monthly leave transaction rows of one employee for a leave code and
        /// financial year, and stores the year's full entitlement. It returns false with ErrMsg set
        /// on any lookup or storage failure. A true result may still carry "No entitlement." for
        /// CalcMeth "I" codes.
        /// </summary>
        public bool LeaveRecalculation(TokenItem itmToken,
            LvCodeItem itmCode,
            EmployeeItem itmEmployee,
            String sYear)
        {
            // itmMisc is a scratch parameter object. It is replaced with a fresh MiscItem before
            // each adapter query that takes one. Settings from an earlier lookup, such as Period
            // or N1Claim, therefore never carry into the next query.
            MiscItem itmMisc = new MiscItem();
            // All six dates start at the current time only so that they are assigned. The contract
            // dates come from the setup row, hiredate from the employee, and terminationdate
            // defaults to the contract end. resigndate is read only together with displays, and
            // displays is set only after resigndate has been taken from a valid termination date.
            DateTime contractstartdate = DateTime.Now,
                     contractenddate = DateTime.Now,
                     lvstartdate = DateTime.Now,
                     hiredate = DateTime.Now,
                     terminationdate = DateTime.Now,
                     resigndate = DateTime.Now;

            // tmpdt, tmpdate and cutoffdate first mark the first day, the grace day and the last
            // day of the hire month for the tier windows. tmpdate is later reused as the month-end
            // cursor of the scheme walk. tmpdt is later reused as the month cursor for leave taken
            // and for row labels.
            DateTime tmpdt, tmpdate, cutoffdate;
            // prorate selects the branch that turns full values into monthly grants. method_c_a
            // helps choose between service tiers and proration. setent_curr_method is the rounding
            // method applied to the stored running totals. nationality ends as the last child
            // row's citizenship. Father_Mother ends as the distinct nationalities of eligible
            // children.
            String prorate = "", method_c_a = "", setent_curr_method = "", nationality = "", cutoffmethod = "",
                categorycriteria = "", OtherLvCodes = "", Father_Mother = "";

            // Every twelve-slot array below is indexed by contract month. Slot 0 is the contract
            // start month and slot 11 is eleven months later, whatever the calendar months are.
            // Ent is the amount granted in that month, and a month that grants nothing holds 0.
            double[] Ent = new double[12];
            // Ent2 starts at 0 for every month, so a month becomes earning only once a hire,
            // termination, flat-day or day-count rule sets it. The day-based methods "4", "5",
            // "6", "0", "-" and "+" later store raw day counts here, so a value above 1 is
            // possible.
            double[] Ent2 = new double[12];
            // TotalEnt holds, for each month, the full yearly entitlement that applies then. The
            // averaging branches overwrite it with one averaged full value for every earning month
            // before GetYearlyEnt reads it.
            double[] TotalEnt = new double[12];
            // Ent1 is the running total of entitlement up to each month. Ent1[11] is read as the
            // year's total, both for lump-sum grants and for the FULL value stored at the end.
            double[] Ent1 = new double[12];
            // Taken is the cumulative approved leave from the first contract month, in days or in
            // hours depending on the code's Method.
            double[] Taken = new double[12];
            // TotalPrevBalance keeps the running totals as GetYearlyEnt produced them, before a
            // lump-sum method moves the whole year into one month. Each row stores it as
            // TxEntitle_1.
            double[] TotalPrevBalance = new double[12];
            double[] Prev2YearUnlaveBF = new double[12];
            double[] Prev2YearUnlaveCurr = new double[12];
            // CurYearPerm is the carried part of each month. CurYearBal is running entitlement
            // plus that carry. Input is the balance after leave taken. These three are written as
            // TxBF, TxEntitle and TxBalance.
            double[] CurYearPerm = new double[12];
            double[] CurYearBal = new double[12];
            double[] Input = new double[12];
            // NoDays holds earning days per contract month for the day-based methods. Month and
            // NoMths hold each contract month's calendar month and year and are handed to the
            // day-based helper methods. chkmonth and SummaryDescp hold each row's two-digit month
            // and its text label.
            double[] NoDays = new double[12];
            int[] NoMths = new int[12];
            int[] Month = new int[12];
            String[] chkmonth = new String[12];
            String[] SummaryDescp = new String[12];

            // BF, Cur, Full and Avl come from the employee's entitlement record for the year, and
            // they stay 0 when there is no record. FirstMonthDays carries first-month days into
            // the next month's count. NoCalMth holds the service length from GetDateDiff that is
            // passed to the allocation lookups.
            double BF = 0, Cur = 0, Full = 0, Avl = 0, FirstMonthDays = 0, NoCalMth = 0;
            int iEligibleChildren = 0;
            // boolmigrant marks CalcMeth "I" codes. badsetting forces zero entitlement while still
            // writing rows. pl and sharedpl drive the shared parental adjustment. chkcontract
            // records a hire inside the contract, and displays records that termination falls
            // inside it.
            bool migrantsql = false, boolmigrant = false, badsetting = false,
                pl = false, chkcontract = false,
                displays = false, sharedpl = false;
            // childage is measured with GetDateDiff between the contract start and a child's birth
            // date. The CalcMeth "K" and "J" rules compare it with 7.
            double childage = 0;

            try
            {
                // Period scopes the setup query to the requested financial year. Its first row
                // fixes the contract window, and that window defines all twelve months written
                // later.
                itmMisc = new MiscItem();
                itmMisc.Period = sYear;

                DataTable dt_Entp = new DataTable();
                // The first row of the setup query gives the contract year, the prorate method,
                // the rounding method and the cut-off rule. An empty result throws here and is
                // reported as a setup failure.
                if (!this.adpLeaveSet.GetEntpQuery(itmMisc, itmToken, itmCode, itmEmployee, ref dt_Entp))
                {
                    // Failures up to the hire date check return before the old monthly rows are
                    // deleted, so the stored ledger for the year is left as it was. The adapter's
                    // own message is kept and this method's code is appended to it.
                    this.ErrMsg = this.adpLeaveSet.ErrMsg + "-01214";
                    return false;
                }

                DataRow rowentp = dt_Entp.Rows[0];

                // DateUtil.GetDate parses the setup dates. The contract start is month 1 of every
                // twelve-month loop below, and both dates bound the hire and termination checks.
                contractstartdate = DateUtil.GetDate(rowentp["START_DATE"].ToString().Trim());
                contractenddate = DateUtil.GetDate(rowentp["END_DATE"].ToString().Trim());
                prorate = rowentp["PRORATE_METHOD"].ToString().Trim();
                // In this method the rounding method is applied only at the end, to each stored
                // running total and to TotalPrevBalance. It never touches the intermediate
                // averages.
                setent_curr_method = rowentp["CURRENT_METHOD"].ToString().Trim();
                // Together with the code's type and CalcMeth, method_c_a chooses whether the tier
                // allocation or the prorate methods compute the entitlement.
                method_c_a = rowentp["METHOD_C_A"].ToString().Trim();
                // A set entitlement level other than empty or "0" uses a cut-off query instead of
                // a fixed cut-off date code.
                if (itmToken.SetEntpLvl == "" || itmToken.SetEntpLvl == "0")
                    cutoffmethod = rowentp["CUT_OFF_DATE"].ToString().Trim();
                else
                    cutoffmethod = rowentp["CUT_OFF_QUERY"].ToString().Trim();
                categorycriteria = rowentp["CATEGORY"].ToString().Trim();

                // The table is emptied and released once its values are copied into locals.
                // Nothing below reads dt_Entp again.
                dt_Entp.Clear();
                dt_Entp.Dispose();
            }
            catch (Exception ex)
            {
                // The doubled backslash puts the two characters backslash and n into the message
                // text, not a line break. Every message built in this method uses the same form.
                this.ErrMsg = "error : failed to get the leave set detail settings.\\n"
                                + ex.Message + ".#LeaveHdlr01236";
                return false;
            }

            try
            {
                // A CalcMeth of "I" skips calculation. The stored full entitlement is only reset
                // to 0 at the end.
                if (itmCode.CalcMeth == "I")
                    boolmigrant = true;

                // A code limited to one sex never applies to the other. The run continues, but all
                // entitlement becomes zero.
                if (itmCode.Fil == "M" && itmEmployee.Sex == "F")
                    badsetting = true;

                if (itmCode.Fil == "F" && itmEmployee.Sex == "M")
                    badsetting = true;

                // When N2Claim names a leave scheme, the code applies only to employees on exactly
                // that scheme. Any other scheme, including an empty one, marks a bad setting.
                if (!String.IsNullOrEmpty(itmCode.N2Claim))
                {
                    if (itmCode.N2Claim != itmEmployee.LeaveScheme)
                        badsetting = true;
                }

                if (!String.IsNullOrEmpty(itmCode.MapRel))
                {
                    // MapRel "M" needs a marital status of exactly "M", so an empty status fails
                    // this test, unlike the single-only rule below.
                    if (itmCode.MapRel == "M" && itmEmployee.MaritalStatus != "M")
                        badsetting = true;
                    // Single-only codes also accept an empty marital status.
                    if (itmCode.MapRel == "S" && (itmEmployee.MaritalStatus != "" && itmEmployee.MaritalStatus != "S"))
                        badsetting = true;
                }

                // A category list on the code admits only employees whose category appears in it.
                // Empty entries in the comma-separated list are ignored. Entries are compared
                // untrimmed, so spaces after commas stop a match.
                if (!boolmigrant && itmCode.CategoryCode != "")
                {
                    // badsetting is raised first and cleared only by a match. A list with no
                    // usable entry, such as ",,", therefore rejects every employee.
                    badsetting = true; // assume the description category code is filled.
                    var categorylist = itmCode.CategoryCode.Split(',');
                    for (int w = 0; w < categorylist.Length; w++)
                    {
                        if (!string.IsNullOrEmpty(categorylist[w].Trim()))
                        {
                            // For example, the list "A,,B" skips the empty middle entry and admits
                            // an employee whose category is "B". The list "A, B" would not admit
                            // that employee, because its entry " B" keeps the leading space.
                            if (categorylist[w] == itmEmployee.CategoryCode)
                            {
                                badsetting = false;
                                break;
                            }
                        }
                    }
                }

                // Child-based codes look up the employee's children and decide eligibility per
                // child through CheckChildLv. The age limit and age method it receives come from
                // the code first, then from the token.
                if (!boolmigrant && itmCode.ChildLeave == "1")
                {
                    Lorrerex.Engine.Leave.Adapter.FamilyAdapter.Parameter itmparams = new Lorrerex.Engine.Leave.Adapter.FamilyAdapter.Parameter();
                    int iage = 99;
                    // amethod starts from the code's child age method and falls back to the
                    // token's when the code leaves it empty.
                    String amethod = itmCode.ChildAgeMeth;
                    // The child age limit comes from the code, then from the token, and defaults
                    // to 7. The code named as ChildMaxDayLv uses ChildYear2 and exact-anniversary
                    // ageing instead.
                    if (Misc.IsInteger(itmCode.ChildYear))
                        iage = itmCode.ChildYear;
                    else
                    {
                        // Convert.ToInt32 throws on a token ChildYear that is not a whole number.
                        // The run then ends in the code-settings error below, before anything is
                        // deleted.
                        if (!String.IsNullOrEmpty(itmToken.ChildYear))
                            iage = Convert.ToInt32(itmToken.ChildYear);
                        else
                            iage = 7;
                    }
                    if(String.IsNullOrEmpty(itmCode.ChildAgeMeth))
                        amethod = itmToken.ChildAgeMeth;

                    if (itmCode.Code == itmToken.ChildMaxDayLv)
                    {
                        if (!String.IsNullOrEmpty(itmToken.ChildYear2))
                            iage = Convert.ToInt32(itmToken.ChildYear2);
                        // This method name is passed on, as written, to CheckChildLv through
                        // ChildAgeMeth.
                        amethod = "ExactAnnivesary";
                    }

                    // Only child records with a birth date are read, and only for this employee.
                    itmparams.Query.Relationship = "CHILD";
                    itmparams.Query.BirthDate = "NOTNULL";
                    itmparams.Query.EmpNo = itmEmployee.EmpNo;
                    if (itmToken.ChildKeyField == "IC_PASSPORT_NUM")
                        itmparams.Query.IcPassportNum = "NOTNULL"; // Options NOTNULL = FIELD NOT NULL, field value = checking field not equal empty
                    if (itmCode.LeaveType == "ADOP")
                    {
                        itmparams.Query.Adop = true;
                        // Adoption checks only children adopted by the contract end and born on or
                        // after the fixed date.
                        itmparams.Query.LeAdopDate = contractenddate.ToString("yyyy-MM-dd");
                        itmparams.Query.GeBirthDate = "2013-01-01";
                    }

                    DataTable dtfamily = new DataTable();
                    // An adapter failure keeps the adapter's message with this method's code
                    // appended. Nothing has been deleted at this point.
                    if (!this.adpFamily.Open(ref dtfamily, itmparams))
                    {
                        this.ErrMsg = this.adpFamily.ErrMsg + "-01116";
                        return false;
                    }

                    // Having no child rows at all is handled by the else below as a bad setting.
                    // The run then still writes twelve zero rows instead of failing.
                    if (dtfamily.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtfamily.Rows)
                        {
                            bool eligible = true;
                            String Dob = row["BIRTH_DATE"].ToString().Trim();
                            nationality = row["CITIZENSHIP"].ToString().Trim();
                            // Convert.ToDateTime throws on an unparsable birth date, which stops
                            // the whole run through the code-settings catch.
                            DateTime dob = Convert.ToDateTime(Dob);
                            String reason = "";
                            // childage and nationality keep the values of the last child row read,
                            // not the last eligible one. The CalcMeth rules below use these
                            // values.
                            childage = DateUtil.GetDateDiff(contractstartdate, dob);
                            MiscItem itmMisc1 = new MiscItem();
                            itmMisc1.DOB = Dob;
                            itmMisc1.ChildAgeMeth = amethod;
                            itmMisc1.ChildYear = iage.ToString();
                            // CheckChildLv receives the text "01/01/" followed by the requested
                            // year, together with the age limit, age method and the nationalities
                            // of the code and the child.
                            itmMisc1.Date = "01/01/" + sYear;
                            itmMisc1.ChildNationality = itmCode. ChildNationality;
                            itmMisc1.Nationality = nationality;
                            itmMisc1.Year = sYear; // to cater adoption leave

                            // CheckChildLv reports eligibility through eligible and an explanation
                            // through reason. A false return means the check itself failed: its
                            // ErrMsg is kept and this method's code is appended.
                            if (!this.CheckChildLv(itmToken, itmMisc1, ref eligible, ref reason))
                            {
                                this.ErrMsg += "-01141";
                                return false;
                            }

                            if (eligible)
                            {
                                if (itmCode.LeaveType == "SHAR" || itmCode.LeaveType == "EPAT")
                                {
                                    // Shared parental leave needs at least one eligible child of
                                    // "SING" nationality born on or after 1 Jan 2013.
                                    if (nationality == "SING" && dob >= new DateTime(2013, 1, 1))
                                    {
                                        sharedpl = true;
                                    }
                                }
                                // iEligibleChildren counts eligible children. Father_Mother collects
                                // their distinct nationalities as a comma list.
                                iEligibleChildren++;
                                // For example, eligible children with nationalities X, X and Y
                                // give Father_Mother "X,Y" and iEligibleChildren 3.
                                if (Father_Mother == "")
                                    Father_Mother = nationality;
                                else
                                    if (!Str.Contains(Father_Mother, nationality, ','))
                                    Father_Mother = Father_Mother + "," + nationality;
                            }

                            itmMisc1 = null;
                        }

                        // A child-leave code with no eligible child, or whose required nationality
                        // is missing from the list, is treated as a bad setting.
                        if (iEligibleChildren == 0)
                            badsetting = true;
                        else if (itmCode.ChildNationality != "")
                        {
                            // When no child was eligible, including the case where every child
                            // failed CheckChildLv, the setting is bad. Otherwise Str.Contains
                            // looks up the code's ChildNationality in the comma list. For example,
                            // with "X,Y" a required "Y" passes and a required "Z" marks a bad
                            // setting.
                            if (!Str.Contains(Father_Mother, itmCode.ChildNationality, ','))
                                badsetting = true;
                        }
                    }
                    else
                        badsetting = true;

                    itmparams = null;
                    dtfamily.Clear();
                    dtfamily.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any exception in the eligibility stage, such as a bad birth date or age setting,
                // lands here before the ledger is touched.
                this.ErrMsg = "error : failed to get the code settings.\\n"
                                + ex.Message + ".#LeaveHdlr01173";
                return false;
            }

            // Shared parental leave adds the working week to a male employee's first month, or
            // takes it from a female employee's, but only when a spouse record with a birth date
            // exists.
            if (itmCode.LeaveType == "SHAR" & sharedpl)
            {
                // The spouse lookup opens through the handler's DbConn, passed by reference. It
                // asks for spouse records that have a birth date and sets SharedPL on the query.
                Lorrerex.eSolution.Adapter.Family familyadp = new eSolution.Adapter.Family();
                Lorrerex.eSolution.Class.FamilyItem familyitem = new eSolution.Class.FamilyItem();
                System.Data.DataTable dt_fam = new DataTable();

                familyitem.ViewTable = "BIRTH_DATE";
                familyitem.Relationship = "SPOUSE";
                familyitem.BirthDate = "NOTNULL";
                familyitem.EmpNo = itmEmployee.EmpNo;
                familyitem.SharedPL = true;

                if (!familyadp.Open(ref this.DbConn, familyitem, ref dt_fam))
                {
                    // This failure keeps only the adapter's message, with no code appended.
                    this.ErrMsg = familyadp.ErrMsg;
                    return false;
                }
                // pl is applied only near the end, to the first month's grant, and only when
                // badsetting is false.
                if (dt_fam.Rows.Count > 0)
                    pl = true;

                dt_fam.Clear();
                dt_fam.Dispose();
            }

            // Codes listed in OILLvCode first run CalculateOIL. A failure there stops the
            // recalculation.
            if (Str.Contains(itmToken.OILLvCode, itmCode.Code, ','))
            {
                // CalculateOIL runs before the old rows are deleted, so a failure there leaves the
                // ledger for the year unchanged.
                if (!this.CalculateOIL(itmToken, itmCode, itmEmployee, sYear))
                {
                    this.ErrMsg += "-01184";
                    return false;
                }
            }

            try
            {
                itmMisc = new MiscItem();
                // N1Claim carries this code so that the group lookup can return a code linked to
                // it.
                itmMisc.N1Claim = itmCode.Code;

                DataTable paylvcode = new DataTable();
                if (!this.adpCode.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref paylvcode))
                {
                    this.ErrMsg = this.adpCode.ErrMsg + "-01187";
                    return false;
                }

                // Leave taken under a linked code is later summed together with this code. Only
                // the first linked code is used.
                if (paylvcode.Rows.Count > 0)
                    OtherLvCodes = paylvcode.Rows[0]["CODE"].ToString().Trim();

                itmMisc = null;
                paylvcode.Clear();
                paylvcode.Dispose();
            }
            catch (Exception ex)
            {
                this.ErrMsg = "error : failed to get the leave group settings.\\n"
                                + ex.Message + ".#LeaveHdlr01200";
                return false;
            }

            // A parseable hire date is required. Without one, the run stops before any row is
            // deleted.
            if (DataUtil.Misc.IsDateTime(itmEmployee.HiredDate))
            {
                // From here on, hiredate may hold the scheme change date. Every later step treats
                // it as the service start, including the tier windows, the day counts and the
                // leave-taken query.
                hiredate = Convert.ToDateTime(itmEmployee.HiredDate);
                // ANNU, and the UseEffAnnu settings "1" and "3", count service from the scheme
                // change date. Setting "2" does so only when there is no old scheme. Otherwise
                // service runs from the hire date.
                if ((itmCode.Code == "ANNU" && itmToken.UseEffAnnu != "2" ||
                    itmToken.UseEffAnnu == "1" ||
                    (itmToken.UseEffAnnu == "2" && String.IsNullOrEmpty(itmEmployee.OldLvScheme)) ||
                    itmToken.UseEffAnnu == "3") && (DataUtil.Misc.IsDateTime(itmEmployee.ChangeDate)))
                    hiredate = Convert.ToDateTime(itmEmployee.ChangeDate);

                // Without a usable termination date inside the contract, terminationdate stays at
                // the contract end.
                terminationdate = contractenddate;
                if (DataUtil.Misc.IsDateTime(itmEmployee.TerminationDate))
                {
                    resigndate = Convert.ToDateTime(itmEmployee.TerminationDate);
                    // A termination date only shortens the year when it falls strictly inside the
                    // contract. displays then marks the resignation month as partial for day
                    // counting.
                    if (contractenddate > resigndate && resigndate > contractstartdate)
                    {
                        terminationdate = Convert.ToDateTime(itmEmployee.TerminationDate);
                        displays = true;
                    }
                }

                // NoCalMth here is the service from the service start to the termination date or
                // the contract end.
                NoCalMth = DateUtil.GetDateDiff(hiredate, terminationdate);
            }
            else
            {
                this.ErrMsg = "Please check " + itmEmployee.EmpNo + " hired date.\\n #LeaveHdlr01260";
                return false;
            }

            // The delete is keyed by year, leave code and employee, so other codes and other years
            // keep their rows.
            Lorrerex.Engine.Leave.Adapter.EmpLvtxAdapter.Parameter itmparam = new Lorrerex.Engine.Leave.Adapter.EmpLvtxAdapter.Parameter();
            itmparam.Query.FinPeriod = sYear;
            itmparam.Query.LeaveCode = itmCode.Code;
            itmparam.Query.EmpNo = itmEmployee.EmpNo;
            // Old monthly rows are removed before any calculation. An early return after this
            // point leaves the year without rows.
            this.adpEmpLvtx.Delete(itmparam);
            itmparam = null;

            // Adjustment entitlement is reset before the figures are reread, so this run does not
            // add to an earlier adjustment.
            this.ReSetAdjuEmpEnt(itmCode, itmEmployee, sYear);

            // The adjustment reset just above runs for every code, CalcMeth "I" included. The
            // record read that follows is skipped for those codes.
            Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter itmEmpEntParam = new Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter();
            DataTable dtEmpEnt = new DataTable();

            try
            {
                if (!boolmigrant)
                {
                    try
                    {
                        // Field.All reads the whole record, because BF, CURRENT, FULL and AVAIL
                        // are all needed.
                        itmEmpEntParam.Field = Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Field.All;
                        itmEmpEntParam.Query.EmpNo = itmEmployee.EmpNo;
                        itmEmpEntParam.Query.LeaveCode = itmCode.Code;
                        itmEmpEntParam.Query.FinPeriod = sYear;
                        dtEmpEnt = new DataTable();
                        if (!this.adpEmpEnt.Open(ref dtEmpEnt, itmEmpEntParam))
                        {
                            this.ErrMsg = this.adpEmpEnt.ErrMsg + "-01297";
                            return false;
                        }

                        if (dtEmpEnt.Rows.Count > 0)
                        {
                            // Only the first matching record is used if several exist.
                            DataRow rowEmpEnt = dtEmpEnt.Rows[0];
                            // A non-numeric or empty BF, CURRENT, FULL or AVAIL value counts as 0.
                            // With no record at all, all four stay 0.
                            if (DataUtil.Misc.IsDouble(rowEmpEnt["BF"].ToString().Trim()))
                                BF = Convert.ToDouble(rowEmpEnt["BF"].ToString().Trim());
                            else
                                BF = 0;
                            if (DataUtil.Misc.IsDouble(rowEmpEnt["CURRENT"].ToString().Trim()))
                                Cur = Convert.ToDouble(rowEmpEnt["CURRENT"].ToString().Trim());
                            else
                                Cur = 0;
                            if (DataUtil.Misc.IsDouble(rowEmpEnt["FULL"].ToString().Trim()))
                                Full = Convert.ToDouble(rowEmpEnt["FULL"].ToString().Trim());
                            else
                                Full = 0;
                            // Avl, BF and Cur also go into every row, as TxAdju, TxBF2 and
                            // TxForfeit, and their sum becomes TxBF. Full seeds the per-month full
                            // value of earning months before the scheme lookup replaces it.
                            if (DataUtil.Misc.IsDouble(rowEmpEnt["AVAIL"].ToString().Trim()))
                                Avl = Convert.ToDouble(rowEmpEnt["AVAIL"].ToString().Trim());
                            else
                                Avl = 0;
                        }

                        itmEmpEntParam = null;
                        dtEmpEnt.Clear();
                        dtEmpEnt.Dispose();
                    }
                    catch (Exception ex)
                    {
                        this.ErrMsg = "error : failed to get the empent settings.\\n"
                                    + ex.Message + ".#LeaveHdlr01332";
                        return false;
                    }

                    // Tiered service allocation is used for sick and hospital codes when
                    // method_c_a is "H", for any code when it is "Y", for any code with CalcMeth
                    // set, and for sick codes when it is "S". Every other code uses the prorate
                    // methods below.
                    if (((itmCode.Code == "SICK" || Str.Contains(itmToken.SickLv, itmCode.Code, ',') || itmCode.LeaveType == "SICK" || itmCode.Code == "HOSP" || Str.Contains(itmToken.HospLv, itmCode.Code, ',') || itmCode.LeaveType == "HOSP") && (method_c_a == "H")) || (method_c_a == "Y") ||
                        !String.IsNullOrEmpty(itmCode.CalcMeth) || ((itmCode.Code == "SICK" || Str.Contains(itmToken.SickLv, itmCode.Code, ',') || itmCode.LeaveType == "SICK") && method_c_a == "S"))
                    {

                        // NoMonths[k] holds months of service for tier k, and Enti[k] holds the
                        // cumulative entitlement reached at that tier. Room is made for 30 tiers.
                        int[] NoMonths = new int[30];
                        // Both tier arrays are fixed at 30 slots. An allocation table with more
                        // than 30 non-zero rows therefore throws an index error, which is reported
                        // as the Prorate Allocation failure.
                        int[] Enti = new int[30];

                        // j is the index of the last filled tier. It stays -1 when no tier was
                        // found, which the code later treats as missing setup. defaultindex is the
                        // day of the month used as the grace boundary: 15 normally, and 31 for
                        // CalcMeth codes, so the whole month counts.
                        int j = -1, defaultindex = 15;
                        // A CalcMeth code sets a single fixed tier. NoMonths 2 requires two months
                        // of service and NoMonths 0 none, and a nationality mismatch marks the
                        // setting as bad.
                        if (!String.IsNullOrEmpty(itmCode.CalcMeth))
                        {
                            // With defaultindex 31, tmpdate becomes the last day of the hire
                            // month, directly or through the clamp below, so it equals cutoffdate.
                            // The first half of the grace test then covers every hire day. The
                            // late-hire half can never match, so the tier falls NoMonths after the
                            // hire month with no extra month for hires after the 15th.
                            defaultindex = 31;
                            if (itmCode.CalcMeth == "A")
                            {
                                // For example, under "A" a hire on 20 Jan with a January contract
                                // start grants 2 in March. Month 1 is then 20 Jan, and March is
                                // the first month whose window, 1 Mar to 31 Mar, holds the cursor.
                                // From April on, the past-last-tier test gives 0.
                                NoMonths[0] = 2;
                                Enti[0] = 2;
                                j = 0;
                            }
                            else if (itmCode.CalcMeth == "B") // normal calculation for paternity leave
                            {
                                if (nationality == "SING")
                                {
                                    // "B" grants 3 when the last child read has the "SING" value
                                    // and 2 otherwise, both after two months of service.
                                    Enti[0] = 3;
                                    // To cater same paternity leave calc method for non singaporean
                                }
                                else
                                {
                                    Enti[0] = 2;
                                }

                                NoMonths[0] = 2;
                                j = 0;
                            }
                            else if (itmCode.CalcMeth == "C") // applicable for singaporean
                            {
                                // "C", "D", "K" and "J" accept only that nationality. Any other
                                // marks a bad setting and leaves j at -1, but the tier loop is
                                // skipped for bad settings, so no tier slot is read.
                                if (nationality == "SING")
                                {
                                    Enti[0] = 3;
                                    NoMonths[0] = 2;
                                    j = 0;
                                }
                                else
                                    badsetting = true;
                            }
                            else if (itmCode.CalcMeth == "K") // applicable for Singaporean, having 2 rest day
                            {
                                if (nationality == "SING")
                                {
                                    // The 7-year test uses childage, which is measured from the
                                    // last eligible child read in the family loop.
                                    if (childage >= 7)
                                    {
                                        // "K" gives 2 once childage has reached 7 and 3 below
                                        // that. "J" further down gives 2 and 4 in the same way.
                                        Enti[0] = 2;
                                        NoMonths[0] = 2;
                                        j = 0;
                                    }
                                    else
                                    {
                                        Enti[0] = 3;
                                        NoMonths[0] = 2;
                                        j = 0;
                                    }
                                }
                                else
                                    badsetting = true;
                            }
                            else if (itmCode.CalcMeth == "D") // applicable for singaporean
                            {
                               if(nationality == "SING")
                                {
                                    Enti[0] = 4;
                                    NoMonths[0] = 2;
                                    j = 0;
                                }
                                else
                                    badsetting = true;
                            }
                            else if (itmCode.CalcMeth == "J") // applicable for Singaporean, having 2 rest day
                            {
                                if (nationality == "SING")
                                {
                                    if (childage >= 7)
                                    {
                                        Enti[0] = 2;
                                        NoMonths[0] = 2;
                                        j = 0;
                                    }
                                    else
                                    {
                                        Enti[0] = 4;
                                        NoMonths[0] = 2;
                                        j = 0;
                                    }

                                }
                                else
                                    badsetting = true;
                            }
                            else if (itmCode.CalcMeth == "E")
                            {
                                // The entitlement for "E" is the weekly working days multiplied by
                                // 8, rounded to a whole number.
                                Enti[0] = Convert.ToInt32(itmEmployee.DayWorkPerWeek * 8);
                                // For example, 5.5 working days give 44. A value of 5.3 gives
                                // 42.4, stored as 42, because Convert.ToInt32 rounds to the
                                // nearest whole number, and a midway value goes to the even
                                // neighbour.
                                NoMonths[0] = 2;
                                j = 0;
                            }
                            else if (itmCode.CalcMeth == "F")
                            {
                                // The entitlement for "F" is one Day per eligible child, capped at
                                // 4.
                                Enti[0] = Convert.ToInt32(iEligibleChildren * itmCode.Day);
                                // For example, 3 eligible children with Day 2 give 6, which is
                                // capped to 4. Day 1.5 gives 4.5, which Convert.ToInt32 rounds to
                                // the even neighbour 4.
                                if (Enti[0] > 4)
                                    Enti[0] = 4;
                                // NoMonths 0 places the grant in the hire month itself. When hire
                                // came before the contract start, it falls in the first contract
                                // month through the past-last-tier test.
                                NoMonths[0] = 0;
                                j = 0;
                            }
                            else if (itmCode.CalcMeth == "G")
                            {
                                // "G" gives 6 when any eligible child has the "SING" value and 2
                                // otherwise, with no service requirement.
                                if (Str.Contains(Father_Mother,"SING",','))
                                    Enti[0] = 6;
                                else
                                    Enti[0] = 2;
                                NoMonths[0] = 0;
                                j = 0;
                            }
                            else if (itmCode.CalcMeth == "H")
                            {
                                // "H" starts from the code's Day rounded to a whole number. Under
                                // shared parental leave, a longer working week can replace it.
                                Enti[0] = Convert.ToInt32(itmCode.Day);
                                // Under "H" with shared parental leave, a working week longer than
                                // the code's Day becomes the entitlement.
                                if (itmCode.LeaveType == "EPAT" & sharedpl)
                                {
                                    if(itmEmployee.DayWorkPerWeek > itmCode.Day)
                                        Enti[0] = Convert.ToInt32(itmEmployee.DayWorkPerWeek);
                                }
                                NoMonths[0] = 0;
                                j = 0;
                            }
                        }
                        else
                        {
                            try
                            {
                                // The allocation lookup is keyed by the child nationality found
                                // above, the year and the code. Codes with no child lookup pass
                                // the initial empty nationality.
                                itmMisc = new MiscItem();
                                itmMisc.ChildNationality = nationality;
                                itmMisc.Year = sYear;
                                itmMisc.LeaveCode = itmCode.Code;

                                DataTable paramDt = new DataTable();
                                if (!adpProrateAllocate.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref paramDt))
                                {
                                    ErrMsg = adpProrateAllocate.ErrMsg + "-01461";
                                    return false;
                                }

                                // Rows are taken in the order the adapter returns them, and each
                                // non-zero row fills the next tier slot, so j ends as the count
                                // minus one.
                                foreach (DataRow row in paramDt.Rows)
                                {
                                    // Rows where both months and entitlement are zero are skipped
                                    // so they do not take a tier slot.
                                    if (Convert.ToInt32(row["NO_OF_MONTHS"].ToString().Trim()) != 0 || Convert.ToInt32(row["ENTITLEMENT"].ToString().Trim()) != 0)
                                    {
                                        j = j + 1;
                                        NoMonths[j] = Convert.ToInt32(row["NO_OF_MONTHS"].ToString().Trim());
                                        // Convert.ToInt32 on a text such as "7.5" throws, so tier
                                        // months and entitlements must be whole numbers. A decimal
                                        // ends in the Prorate Allocation error.
                                        Enti[j] = Convert.ToInt32(row["ENTITLEMENT"].ToString().Trim());
                                    }
                                }

                                itmMisc = null;
                                paramDt.Clear();
                                paramDt.Dispose();

                                // When no prorate allocation rows exist, sick and hospital codes
                                // fall back to built-in tiers at 3 to 6 months of service. Any
                                // other code must have rows set up, or the run stops with a
                                // message.
                                if (j == -1)
                                {
                                    // With these built-in sick tiers, a hire on 5 Jan with a
                                    // January contract start grants 5 in April and 3 in each of
                                    // May, June and July, a total of 14. Each later month adds
                                    // only the step to the next tier.
                                    if (itmCode.Code == "SICK" || Str.Contains(itmToken.SickLv, itmCode.Code, ','))
                                    {
                                        NoMonths[0] = 3;
                                        NoMonths[1] = 4;
                                        NoMonths[2] = 5;
                                        NoMonths[3] = 6;
                                        Enti[0] = 5;
                                        Enti[1] = 8;
                                        Enti[2] = 11;
                                        Enti[3] = 14;
                                        j = 3;
                                    }
                                    // A code that is in both the sick and the hospital lists ends
                                    // with the hospital tiers, because this block runs second.
                                    if (itmCode.Code == "HOSP" || Str.Contains(itmToken.HospLv, itmCode.Code, ','))
                                    {
                                        NoMonths[0] = 3;
                                        NoMonths[1] = 4;
                                        NoMonths[2] = 5;
                                        NoMonths[3] = 6;
                                        Enti[0] = 15;
                                        Enti[1] = 30;
                                        Enti[2] = 45;
                                        Enti[3] = 60;
                                        j = 3;
                                    }
                                    if (j == -1)
                                    {
                                        ErrMsg = "Please set prorate allocation for default.\\n #LeaveHdlr01515";
                                        return false;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                this.ErrMsg = "error : failed to get the Prorate Allocation.\\n"
                                                + ex.Message + ".#LeaveHdlr01522";
                                return false;
                            }
                        }

                        // tmpdt, tmpdate and cutoffdate describe the hire month. Shifted by
                        // NoMonths[k] months, they form the window in which tier k is reached.
                        tmpdt = new DateTime(hiredate.Year, hiredate.Month, 1);

                        // A month without day defaultindex (for example, day 31 in April) throws.
                        // The catch clamps the date to the month's last day.
                        try
                        {
                            // Day 15 exists in every month, so the clamp below matters only when
                            // defaultindex is 31.
                            tmpdate = new DateTime(hiredate.Year, hiredate.Month, defaultindex);
                        }
                        catch
                        {
                            tmpdate = new DateTime(hiredate.Year, hiredate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(hiredate.Year, hiredate.Month)));
                        }

                        cutoffdate = new DateTime(hiredate.Year, hiredate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(hiredate.Year, hiredate.Month)));

                        // A hire day that does not exist in the contract start month, such as the
                        // 31st in a 30-day month, falls back to that month's last day. The same
                        // fallback appears wherever lvstartdate is rebuilt.
                        try
                        {
                            // lvstartdate walks the contract months while keeping the hire day, so
                            // each month is tested at the same day offset as the hire.
                            lvstartdate = new DateTime(contractstartdate.Year, contractstartdate.Month, hiredate.Day);
                        }
                        catch
                        {
                            lvstartdate = new DateTime(contractstartdate.Year, contractstartdate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(contractstartdate.Year, contractstartdate.Month)));
                        }

                        // For a bad setting the loop is skipped, and Ent keeps its initial zeros.
                        if (!boolmigrant && !badsetting)
                        {
                            for (int i = 1; i <= 12; i++) // i - annual leave entitlement daily and monthly...
                            {
                                // The first test below catches service that was already past the
                                // last tier before the month. For example, take a hire on 10 Mar
                                // 2015 with the sick defaults and a January 2020 contract: 10 Jan
                                // 2020 is past 1 Oct 2015 with day 10 within the grace, so month 1
                                // gets 14 and every later month gets 0.
                                Ent[i - 1] = 0;
                                // If lvstartdate is greater then first date of the month and less then 15th day of the month or within the next month upto 15th day of the month(allow grace perdiod)
                                // Or if lvstartdate is greater then 15th day of the last month and less then first day of this month (allow grace perdiod)
                                if ((lvstartdate >= tmpdt.AddMonths(NoMonths[j] + 1) && lvstartdate.Day <= defaultindex) ||
                                    (lvstartdate > tmpdate.AddMonths(NoMonths[j] + 2) && lvstartdate.Day > defaultindex))
                                {
                                    if (i == 1) // The first month will get day enitlement when employee get promoted on that month
                                        Ent[i - 1] = Enti[j];
                                }
                                // If hired date is within the grace period from first day of month to 15th of that month
                                //    or within grace period from 15th day to first day of next month then still can enjoy leaves for new employee
                                else if ((lvstartdate <= tmpdate.AddMonths(NoMonths[0]) && lvstartdate >= tmpdt.AddMonths(NoMonths[0])) ||
                                            (lvstartdate > tmpdate.AddMonths(NoMonths[0] + 1) && lvstartdate <= cutoffdate.AddMonths(NoMonths[0] + 1)))
                                {
                                    // A hire after the grace day moves the tier one month later.
                                    // For example, for a hire on 20 Jan with a 3-month tier,
                                    // April's 20 Apr falls outside 1 to 15 Apr. The match comes on
                                    // 20 May, which lies after 15 May and on or before 31 May.
                                    Ent[i - 1] = Enti[0];
                                }
                                else
                                {
                                    // Each later tier k adds only the difference from tier k-1 in
                                    // the month it is reached. This keeps the running total equal
                                    // to Enti[k] rather than counting earlier tiers twice. If the
                                    // first month is already past tier k's cut-off, the first
                                    // month takes the whole Enti[k].
                                    for (int k = 1; k <= j; k++)
                                    {
                                        if ((lvstartdate <= tmpdate.AddMonths(NoMonths[k]) && lvstartdate >= tmpdt.AddMonths(NoMonths[k])) ||
                                            (lvstartdate > tmpdate.AddMonths(NoMonths[k] + 1) && lvstartdate <= cutoffdate.AddMonths(NoMonths[k] + 1)))
                                        {
                                            if (i == 1)
                                                Ent[i - 1] = Enti[k];
                                            else
                                                Ent[i - 1] = Enti[k] - Enti[k - 1];
                                            break;
                                        }
                                        else if (lvstartdate > cutoffdate.AddMonths(NoMonths[k]) && i == 1)
                                        {
                                            // In month 1 the loop keeps going after a tier that is
                                            // already past, so the highest tier already passed
                                            // wins. For example, take a hire on 10 Aug 2019 with
                                            // the sick defaults and a January 2020 contract. Tier
                                            // 1 gives 8, then tier 2's window holds 10 Jan and
                                            // gives 11. February then adds 3, reaching 14.
                                            Ent[i - 1] = Enti[k];
                                        }
                                    }
                                }
                                // AddMonths clamps the day to the month's end. A cursor on the
                                // 31st drops to 28 or 29 in February and keeps that smaller day in
                                // later months.
                                lvstartdate = lvstartdate.AddMonths(1);
                            }
                        }
                    }
                    else
                    {
                        // Codes other than ANNU at the default level get a flat yearly amount. A
                        // zero or negative day count ends the run with success and nothing stored,
                        // because the transaction delete and adjustment reset have already run.
                        if (itmCode.Code != "ANNU" && (itmToken.SetEntpLvl == "" || itmToken.SetEntpLvl == "0"))
                        {
                            if (itmCode.Day <= 0)
                                return true;
                            // Setting prorate to "F" sends this case to the "F" branch with
                            // chkcontract still false. That branch applies Day to every month and
                            // grants the year's total in the first earning month.
                            prorate = "F";
                            for (int i = 0; i < 12; i++)
                            {
                                if (itmCode.Day > 0)
                                {
                                    TotalEnt[i] = itmCode.Day;
                                    // Every month counts as a full earning month here, and no hire
                                    // or termination rule is applied.
                                    Ent2[i] = 1;
                                }
                            }
                        }
                        else
                        {
                            // For these methods, entitlement runs on an anniversary year: from the
                            // 1st of the hire month in the contract start year, for one year less
                            // a day. Termination is reset to that end date. For example, hire in
                            // July with contract year 2020 gives 1 Jul 2020 to 30 Jun 2021.
                            if ((prorate == "A" || prorate == "B" || prorate == "Z" || prorate == "0" || prorate == "-") || prorate == "+")
                            {
                                contractstartdate = new DateTime(contractstartdate.Year, hiredate.Month, 1);
                                contractenddate = contractstartdate.AddYears(1);
                                contractenddate = contractenddate.AddDays(-1);
                                terminationdate = contractenddate;
                            }

                            if (prorate == "M" || prorate == "N" || prorate == "F" || prorate == "Y" || prorate == "J" || prorate == "S"
                                || prorate == "W" || prorate == "1" || prorate == "2" || prorate == "3" || prorate == "7" || prorate == "8" || prorate == "9" || prorate == ":" || prorate == "B" || prorate == "Z" || prorate == "$" || prorate == "A")
                            {
                                try
                                {
                                    // Ent2[i] is the share of the month that earns entitlement: 0
                                    // means none, 1 means full, and fractions are partial. A
                                    // contract ending before hire earns nothing, and a hire before
                                    // the contract start earns every month.
                                    if (contractenddate < hiredate)
                                    {
                                        for (int i = 1; i <= 12; i++)
                                        {
                                            Ent2[i - 1] = 0;
                                        }
                                    }

                                    if (contractstartdate > hiredate)
                                    {
                                        for (int i = 1; i <= 12; i++)
                                        {
                                            Ent2[i - 1] = 1;
                                        }
                                    }

                                    // Only a hire inside the contract period needs month-by-month
                                    // proration. chkcontract records this, and methods "F" and "B"
                                    // later depend on it.
                                    if (contractstartdate <= hiredate && hiredate <= contractenddate)
                                    {
                                        chkcontract = true;
                                        try
                                        {
                                            lvstartdate = new DateTime(contractstartdate.Year, contractstartdate.Month, hiredate.Day);
                                        }
                                        catch
                                        {
                                            lvstartdate = new DateTime(contractstartdate.Year, contractstartdate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(contractstartdate.Year, contractstartdate.Month)));
                                        }

                                        for (int i = 1; i <= 12; i++)
                                        {
                                            Ent2[i - 1] = 1;
                                            // Only the hire month is judged by the cut-off rule.
                                            // Months before the hire month earn nothing, and
                                            // months after it keep 1.
                                            if (lvstartdate.Month == hiredate.Month)
                                            {
                                                // Only the month number is compared with the hire
                                                // month. Within twelve consecutive contract months
                                                // each number occurs once, so this finds the hire
                                                // month.
                                                if (cutoffmethod == "15")
                                                {
                                                    // Under "15", the hire month earns only when at
                                                    // least 15 days remain in it. For example, a hire on
                                                    // 17 Sep leaves 30 + 1 - 17 = 14 days, so the month
                                                    // earns nothing.
                                                    if (Convert.ToInt32(DateUtil.GetLastDatePeriod(hiredate.Year, hiredate.Month)) + 1 - hiredate.Day < 15)
                                                    {
                                                        // The test is strict, so a hire on 16 Sep, which
                                                        // leaves exactly 15 days, still earns the month.
                                                        // Only 14 days or fewer lose it.
                                                        Ent2[i - 1] = 0;
                                                        // For day-based methods, the lost first-month days
                                                        // are kept in FirstMonthDays and hire moves to the
                                                        // 1st of the next month. The days are then added
                                                        // back to that month's day count instead of being
                                                        // lost.
                                                        if (prorate == "D" || prorate == "C" || prorate == "E")
                                                        {
                                                            FirstMonthDays = Convert.ToDouble(Convert.ToInt32(DateUtil.GetLastDatePeriod(hiredate.Year, hiredate.Month)) - hiredate.Day + 1);
                                                            hiredate = hiredate.AddMonths(1);
                                                            hiredate = new DateTime(hiredate.Year, hiredate.Month, 1);
                                                        }
                                                    }
                                                }
                                                else if (cutoffmethod == "50")
                                                {
                                                    // Under "50" the hire day alone decides. A hire on
                                                    // 16 Jan loses the month, although 16 days remain
                                                    // and "15" would still let it earn.
                                                    if (hiredate.Day > 15)
                                                    {
                                                        Ent2[i - 1] = 0;
                                                        if (prorate == "D" || prorate == "C" || prorate == "E")
                                                        {
                                                            FirstMonthDays = Convert.ToDouble(Convert.ToInt32(DateUtil.GetLastDatePeriod(hiredate.Year, hiredate.Month)) - hiredate.Day + 1);
                                                            hiredate = hiredate.AddMonths(1);
                                                            hiredate = new DateTime(hiredate.Year, hiredate.Month, 1);
                                                        }
                                                    }
                                                }
                                                else if (cutoffmethod == "99")
                                                {
                                                    // Under "99", a hire after the 15th earns half the
                                                    // month rather than nothing.
                                                    if (hiredate.Day > 15)
                                                    {
                                                        // Under "99", a hire on or before the 15th keeps the
                                                        // full share of 1.
                                                        Ent2[i - 1] = 0.5;
                                                    }
                                                }
                                                else
                                                { // lvl.CUT_OFF_DATE(Y,N), lvl.CUT_OFF_COUNT, lvl.CUT_OFF_QUERY(expression), lvl.CUT_OFF_LOOP)
                                                    // Any other cut-off value names a rule set in the
                                                    // cut-off table, read in ID order. Field "1" asks
                                                    // for the rules that judge the hire date.
                                                    Lorrerex.Engine.Leave.Adapter.QueryCutOffAdapter.Parameter itmparam1 = new Lorrerex.Engine.Leave.Adapter.QueryCutOffAdapter.Parameter();
                                                    itmparam1.Field = Lorrerex.Engine.Leave.Adapter.QueryCutOffAdapter.Field.All;
                                                    itmparam1.OrderBy = Lorrerex.Engine.Leave.Adapter.QueryCutOffAdapter.OrderBy.ID;
                                                    itmparam1.Query.Desc = cutoffmethod;
                                                    itmparam1.Query.Field = "1"; // using hired date
                                                    DataTable exp = new DataTable();
                                                    if (!this.adpQueryCutOff.Open(ref exp, itmparam1))
                                                    {
                                                        this.ErrMsg = this.adpQueryCutOff.ErrMsg + "-01715";
                                                        return false;
                                                    }
                                                    // Every matching rule writes the share, so when
                                                    // several rules match, the last one in ID order
                                                    // decides.
                                                    foreach (DataRow row in exp.Rows)
                                                    {
                                                        if (row["FIELD"].ToString().Trim() == "1")
                                                        {
                                                            bool rs = false;
                                                            int rst = 0;
                                                            // METHOD "1" counts the days left in the hire month,
                                                            // including the hire day, and "2" uses the hire day
                                                            // itself. For example, a hire on 20 Jun gives 11
                                                            // under "1" and 20 under "2". Any other METHOD
                                                            // leaves 0.
                                                            if (row["METHOD"].ToString().Trim() == "1")
                                                            {
                                                                rst = Convert.ToInt32(DateUtil.GetLastDatePeriod(hiredate.Year, hiredate.Month)) - hiredate.Day + 1;
                                                            }
                                                            else if (row["METHOD"].ToString().Trim() == "2")
                                                            {
                                                                rst = hiredate.Day;
                                                            }
                                                            // An OP other than the five listed never matches. A
                                                            // non-integer VALUE makes Convert.ToInt32 throw,
                                                            // which is reported as the hire date query failure.
                                                            if (row["OP"].ToString().Trim() == "=")
                                                            {
                                                                if (rst == Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            else if (row["OP"].ToString().Trim() == ">")
                                                            {
                                                                if (rst > Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            else if (row["OP"].ToString().Trim() == ">=")
                                                            {
                                                                if (rst >= Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            else if (row["OP"].ToString().Trim() == "<")
                                                            {
                                                                if (rst < Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            else if (row["OP"].ToString().Trim() == "<=")
                                                            {
                                                                if (rst <= Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            if (rs)
                                                            {
                                                                // ENT is the share given to the hire month, for
                                                                // example 0.5 for half a month. A non-numeric ENT
                                                                // throws into the same catch.
                                                                Ent2[i - 1] = Convert.ToDouble(row["ENT"].ToString().Trim());
                                                                // A matching rule that gives 0 for a day-based
                                                                // method also moves hire to the next month. The
                                                                // later day count then starts there.
                                                                if (Ent2[i - 1] == 0 && (prorate == "D" || prorate == "C" || prorate == "E"))
                                                                {
                                                                    hiredate = hiredate.AddMonths(1);
                                                                    hiredate = new DateTime(hiredate.Year, hiredate.Month, 1);
                                                                }
                                                            }
                                                        }
                                                    }

                                                    itmparam1 = null;
                                                    exp.Clear();
                                                    exp.Dispose();
                                                }
                                            }
                                            else if (lvstartdate < hiredate)
                                            {
                                                // lvstartdate carries the hire day, so months before
                                                // the hire month compare as earlier and earn
                                                // nothing, while later months keep 1.
                                                Ent2[i - 1] = 0;
                                            }
                                            lvstartdate = lvstartdate.AddMonths(1);
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    this.ErrMsg = "error : checking Hired Date query failed.\\n"
                                                    + ex.Message + ".#LeaveHdlr01790";
                                    return false;
                                }

                            try
                            {
                                // Termination rules run only for a parseable termination date.
                                // They run after the hire rules and can lower the shares those
                                // rules set.
                                if (DataUtil.Misc.IsDateTime(itmEmployee.TerminationDate))
                                {
                                    // A termination before the contract start clears every month.
                                    if (terminationdate < contractstartdate)
                                    {
                                        for (int i = 1; i <= 12; i++)
                                        {
                                            Ent2[i - 1] = 0;
                                        }
                                    }
                                    // When terminationdate is still the contract end, the last
                                    // contract month is judged with that end date's day.
                                    if (contractstartdate <= terminationdate && terminationdate <= contractenddate)
                                    {
                                        displays = true;
                                        try
                                        {
                                            // lvstartdate now carries the termination day, so each
                                            // contract month is compared with the termination at
                                            // that day.
                                            lvstartdate = new DateTime(contractstartdate.Year, contractstartdate.Month, terminationdate.Day);
                                        }
                                        catch
                                        {
                                            lvstartdate = new DateTime(contractstartdate.Year, contractstartdate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(contractstartdate.Year, contractstartdate.Month)));
                                        }

                                        for (int i = 1; i <= 12; i++)
                                        {
                                            // Shares already set between 0 and 1 by the hire rules
                                            // are kept. This stops a month that earns nothing, or
                                            // only part, from being reset to full before the
                                            // termination rules run.
                                            if (Ent2[i - 1] >= 0 && Ent2[i - 1] <= 1)
                                            {
                                                // if current month - 1 already set in 0 or less then 1 then no necessary to set above 1 again.
                                            }
                                            else
                                                Ent2[i - 1] = 1;
                                            // As for hire, only the month number is compared with
                                            // the termination month.
                                            if (lvstartdate.Month == terminationdate.Month)
                                            {
                                                // For termination, "15" and "50" both need the
                                                // employee to stay until at least the 15th for the
                                                // leaving month to count. Under "99", the month
                                                // counts as a half below that.
                                                if (cutoffmethod == "50" || cutoffmethod == "15")
                                                {
                                                    // For example, leaving on the 14th gives 0 under
                                                    // "15" and "50" and 0.5 under "99". Leaving on the
                                                    // 15th keeps the full month under all three.
                                                    if (terminationdate.Day >= 15)
                                                        Ent2[i - 1] = 1;
                                                    else
                                                        Ent2[i - 1] = 0;
                                                }
                                                else if (cutoffmethod == "99") // 15th day 0.5 entitlement
                                                {
                                                    if (terminationdate.Day >= 15)
                                                        Ent2[i - 1] = 1;
                                                    else
                                                        Ent2[i - 1] = 0.5;
                                                }
                                                else
                                                { // lvl.CUT_OFF_DATE(Y,N), lvl.CUT_OFF_COUNT, lvl.CUT_OFF_QUERY(expression), lvl.CUT_OFF_LOOP)
                                                    Lorrerex.Engine.Leave.Adapter.QueryCutOffAdapter.Parameter itmparam1 = new Lorrerex.Engine.Leave.Adapter.QueryCutOffAdapter.Parameter();
                                                    itmparam1.Field = Lorrerex.Engine.Leave.Adapter.QueryCutOffAdapter.Field.All;
                                                    itmparam1.OrderBy = Lorrerex.Engine.Leave.Adapter.QueryCutOffAdapter.OrderBy.ID;
                                                    itmparam1.Query.Desc = cutoffmethod;
                                                    // Same rule-table logic as for hire, but using rows
                                                    // flagged FIELD "2" and the termination date.
                                                    itmparam1.Query.Field = "2"; // using termination date
                                                    DataTable exp = new DataTable();
                                                    if (!this.adpQueryCutOff.Open(ref exp, itmparam1))
                                                    {
                                                        this.ErrMsg = this.adpQueryCutOff.ErrMsg + "-01853";
                                                        return false;
                                                    }
                                                    foreach (DataRow row in exp.Rows)
                                                    {
                                                        if (row["FIELD"].ToString().Trim() == "2")
                                                        {
                                                            bool rs = false;
                                                            int rst = 0;
                                                            if (row["METHOD"].ToString().Trim() == "1")
                                                            {
                                                                // METHOD "1" here counts the days from the
                                                                // termination day to the month's end, including that
                                                                // day, and "2" uses the termination day itself.
                                                                rst = Convert.ToInt32(DateUtil.GetLastDatePeriod(terminationdate.Year, terminationdate.Month)) - terminationdate.Day + 1;
                                                            }
                                                            else if (row["METHOD"].ToString().Trim() == "2")
                                                            {
                                                                rst = terminationdate.Day;
                                                            }
                                                            if (row["OP"].ToString().Trim() == "=")
                                                            {
                                                                if (rst == Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            else if (row["OP"].ToString().Trim() == ">")
                                                            {
                                                                if (rst > Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            else if (row["OP"].ToString().Trim() == ">=")
                                                            {
                                                                if (rst >= Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            else if (row["OP"].ToString().Trim() == "<")
                                                            {
                                                                if (rst < Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            else if (row["OP"].ToString().Trim() == "<=")
                                                            {
                                                                if (rst <= Convert.ToInt32(row["VALUE"].ToString().Trim()))
                                                                    rs = true;
                                                            }
                                                            if (rs)
                                                            {
                                                                // As for hire, the last matching rule in ID order
                                                                // decides the share, and an unknown operator never
                                                                // matches.
                                                                Ent2[i - 1] = Convert.ToDouble(row["ENT"].ToString().Trim());
                                                            }
                                                        }
                                                    }

                                                    itmparam1 = null;
                                                    exp.Clear();
                                                    exp.Dispose();
                                                }
                                            }
                                            else if (lvstartdate > terminationdate)
                                            {
                                                // Months after the termination date earn nothing.
                                                Ent2[i - 1] = 0;
                                            }
                                            lvstartdate = lvstartdate.AddMonths(1);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                this.ErrMsg = "error : checking Termination Date Query failed.\\n"
                                                + ex.Message + ".#LeaveHdlr01923";
                                return false;
                            }
                        }

                            // Day-based methods count the earning days in each contract month. The
                            // hire month counts from the hire day plus any days carried from the
                            // month before. The resignation month counts up to the resign day, but
                            // only when resignation fell inside the contract. Earlier or later
                            // months count 0, and every other month counts in full.
                            if (prorate == "D" || prorate == "C" || prorate == "E" || prorate == "4" || prorate == "5" || prorate == "6" || prorate == "0" || prorate == "-" || prorate == "+")
                            {
                                for (int i = 1; i <= 12; i++)
                                {
                                    // The hire month is found by both year and month, because the
                                    // contract months can span two calendar years. The resignation
                                    // month counts days up to and including the resign day, so
                                    // leaving on the 20th gives 20. A month of full service counts
                                    // its length from GetLastDatePeriod.
                                    if (contractstartdate.AddMonths(i - 1).Year == hiredate.Year
                                        && contractstartdate.AddMonths(i - 1).Month == hiredate.Month)
                                    {
                                        // For example, a hire on 10 Mar gives 31 - 10 + 1 = 22
                                        // days, plus any carried FirstMonthDays.
                                        NoDays[i - 1] = Convert.ToDouble(Convert.ToInt32(DateUtil.GetLastDatePeriod(contractstartdate.AddMonths(i - 1).Year, contractstartdate.AddMonths(i - 1).Month)) - hiredate.Day + 1) + FirstMonthDays;
                                        // Clearing the carry makes those days count only once.
                                        FirstMonthDays = 0;
                                    }
                                    else if (contractstartdate.AddMonths(i - 1).Year == resigndate.Year && contractstartdate.AddMonths(i - 1).Month == resigndate.Month && displays)
                                        NoDays[i - 1] = resigndate.Day;
                                    else if (contractstartdate.AddMonths(i - 1) < hiredate || (displays && resigndate < contractstartdate.AddMonths(i - 1)))
                                        NoDays[i - 1] = 0;
                                    else
                                        NoDays[i - 1] = Convert.ToDouble(DateUtil.GetLastDatePeriod(contractstartdate.AddMonths(i - 1).Year, contractstartdate.AddMonths(i - 1).Month));

                                    // Month holds the calendar month, and NoMths holds the year of
                                    // each contract month. Despite its name, NoMths holds years
                                    // here.
                                    Month[i - 1] = contractstartdate.AddMonths(i - 1).Month;
                                    NoMths[i - 1] = contractstartdate.AddMonths(i - 1).Year;

                                    // For "D", "C" and "E", any month with days earns a full
                                    // share. For "4", "5", "6", "0", "-" and "+", the share is the
                                    // raw day count, later weighed by the day-based yearly method.
                                    if (prorate == "D" || prorate == "C" || prorate == "E")
                                    {
                                        if (NoDays[i - 1] > 0)
                                            Ent2[i - 1] = 1;
                                    }
                                    else if (prorate == "4" || prorate == "5" || prorate == "6" || prorate == "0" || prorate == "-" || prorate == "+")
                                    {
                                        // Here Ent2 can hold values such as 31, so the later tests
                                        // of Ent2 != 0 still mark earning months.
                                        Ent2[i - 1] = NoDays[i - 1];
                                    }
                                }
                            }

                            // Earning months start with the FULL value read from the employee
                            // entitlement record. The scheme-based lookup below replaces it unless
                            // migrantsql is set.
                            for (int i = 0; i < 12; i++)
                            {
                                if (Ent2[i] != 0)
                                    TotalEnt[i] = Full;
                                else
                                    TotalEnt[i] = 0;
                            }

                            if (!migrantsql)
                            {
                                try
                                {
                                    // tmpdate walks the last day of each contract month. Service
                                    // months are measured to that date, so an anniversary inside a
                                    // month counts for that month.
                                    tmpdate = new DateTime(contractstartdate.Year, contractstartdate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(contractstartdate.Year, contractstartdate.Month)));
                                    // tmpls is the scheme in force as the walk moves through the
                                    // year. tmpls2 is the scheme used for the first-month lookup
                                    // under the promotion method. tmpls3 is the scheme that gave
                                    // minfull. All three start at the employee's current scheme.
                                    string tmpls = itmEmployee.LeaveScheme;
                                    string tmpls2 = itmEmployee.LeaveScheme;
                                    string tmpls3 = itmEmployee.LeaveScheme;
                                    // minfull stays 0 until an old scheme has been priced, and
                                    // that 0 is what selects counting from hiredate below.
                                    // prevfull holds the last full value and is used to detect a
                                    // change within the year.
                                    double minfull = 0, prevfull = 0;
                                    // lvschemeeffectivedate is the start of the scheme in force
                                    // and moves forward at each real change. minfulldate and
                                    // fullfordate record the start dates that go with minfull and
                                    // with the first-month lookup.
                                    DateTime minfulldate = hiredate, fullfordate= hiredate, lvschemeeffectivedate = hiredate;
                                    // LvSchemeChanged is reset for each earning month and set only
                                    // when that month sees a real scheme change. havechk makes the
                                    // first dated history row set the starting schemes once for
                                    // the whole run.
                                    bool LvSchemeChanged = false,havechk = false;

                                    Lorrerex.Engine.Leave.Adapter.LvEmpPromoteAdapter.Parameter parm1 = new Lorrerex.Engine.Leave.Adapter.LvEmpPromoteAdapter.Parameter();
                                    parm1.OrderBy = Lorrerex.Engine.Leave.Adapter.LvEmpPromoteAdapter.OrderBy.EffectiveDate;
                                    // Only promotion rows that carry a leave scheme are read,
                                    // oldest first. The scheme walk depends on that order.
                                    parm1.Query.LeaveScheme = "NULL";
                                    parm1.Query.EmpNo = itmEmployee.EmpNo;
                                    DataTable dt1 = new DataTable();
                                    // The history is read once and walked again in full for every
                                    // earning month.
                                    if (!adpLvEmpPromote.Open(ref dt1, parm1))
                                    {
                                        ErrMsg = adpLvEmpPromote.ErrMsg + "-02002";
                                        return false;
                                    }

                                    for (int i = 0; i < 12; i++)
                                    {
                                        // Months that earn nothing skip the lookup and get zeros,
                                        // but tmpdate still advances.
                                        if (Ent2[i] != 0)
                                        {
                                            DataTable dt2 = new DataTable();
                                            LvSchemeChanged = false;
                                            foreach (DataRow row1 in dt1.Rows)
                                            {

                                                // History rows without a valid effective date are
                                                // ignored.
                                                if (DataUtil.Misc.IsDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()))
                                                {
                                                    // The first dated promotion row sets the starting
                                                    // scheme. The history, not the employee's current
                                                    // scheme, then decides the earliest months.
                                                    if (!havechk)
                                                    {
                                                        tmpls = row1["LEAVE_SCHEME"].ToString().Trim();
                                                        tmpls2 = row1["LEAVE_SCHEME"].ToString().Trim();
                                                        tmpls3 = row1["LEAVE_SCHEME"].ToString().Trim();
                                                        havechk = true;
                                                    }

                                                    // A promotion row applies to this month when its
                                                    // effective date falls in the month ending on
                                                    // tmpdate. In the first month it also applies when
                                                    // the date is in any earlier month, so a scheme
                                                    // change made before the year starts still sets the
                                                    // opening scheme. For example, a change effective in
                                                    // March of the year before counts at i == 0.
                                                    if ((Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Year == tmpdate.Year &&
                                                        Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Month == tmpdate.Month) ||
                                                            (i == 0 && ((Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Year == tmpdate.Year &&
                                                                    Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Month < tmpdate.Month) ||
                                                                    Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Year < tmpdate.Year)))
                                                    {
                                                        // NoCalMth and the entitlement lookup are redone
                                                        // only when the scheme really differs from the one
                                                        // in force. Rows that repeat the current scheme are
                                                        // skipped.
                                                        if(tmpls != row1["LEAVE_SCHEME"].ToString().Trim())
                                                        {
                                                            LvSchemeChanged = true;
                                                            // While minfull is still 0, no earlier scheme change
                                                            // has been priced in this run, so service is counted
                                                            // from hiredate. After that, service is counted from
                                                            // the previous change's effective date. Either way
                                                            // it runs to 31 December of the change's year.
                                                            if(minfull == 0)
                                                                NoCalMth = DateUtil.GetDateDiff(hiredate,new DateTime(Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Year, 12, 31));
                                                            else
                                                                NoCalMth = DateUtil.GetDateDiff(lvschemeeffectivedate,new DateTime(Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Year, 12, 31));

                                                            // The old scheme tmpls is priced with the service up
                                                            // to 31 December of the change's year, and Temp
                                                            // carries that service length.
                                                            itmMisc = new MiscItem();
                                                            itmMisc.LeaveCode = itmCode.Code;
                                                            itmMisc.Temp = NoCalMth;
                                                            itmMisc.LeaveScheme = tmpls;

                                                            // The allocation lookup returns, for a scheme and a
                                                            // service length, a row whose ENTILEMENT column
                                                            // holds the full entitlement.
                                                            if (!adpAllocate.GetEntpQuery(ref dt2, itmMisc, itmToken, itmEmployee))
                                                            {
                                                                ErrMsg = adpAllocate.ErrMsg + "-02052";
                                                                return false;
                                                            }
                                                            // An empty or non-numeric result leaves minfull
                                                            // unchanged.
                                                            if (dt2.Rows.Count > 0)
                                                            {
                                                                if (DataUtil.Misc.IsDouble(dt2.Rows[0]["ENTILEMENT"].ToString().Trim()))
                                                                {
                                                                    // minfull keeps the highest entitlement seen under
                                                                    // any earlier scheme. tmpls3 and minfulldate record
                                                                    // which scheme gave it and from when, so the later
                                                                    // steps can fall back to that scheme if the new one
                                                                    // pays less.
                                                                    if (minfull < Convert.ToDouble(dt2.Rows[0]["ENTILEMENT"].ToString().Trim()))
                                                                    {
                                                                        minfull = Convert.ToDouble(dt2.Rows[0]["ENTILEMENT"].ToString().Trim());
                                                                        tmpls3 = tmpls;
                                                                        // minfulldate takes the start of the old scheme,
                                                                        // before lvschemeeffectivedate moves on to the new
                                                                        // one.
                                                                        minfulldate = lvschemeeffectivedate;
                                                                    }
                                                                }
                                                            }
                                                            itmMisc = null;
                                                            dt2.Clear();
                                                            dt2.Dispose();

                                                            // The current scheme and its effective date move
                                                            // forward only after the old scheme has been priced.
                                                            // Reversing these steps would price the old period
                                                            // under the new scheme.
                                                            tmpls = row1["LEAVE_SCHEME"].ToString().Trim();

                                                            lvschemeeffectivedate = Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim());
                                                            // Under the promotion method tested here, a change
                                                            // dated before the contract year also becomes the
                                                            // first-month basis. tmpls2 and fullfordate then
                                                            // point at the latest such change that differed from
                                                            // the scheme in force.
                                                            if (itmToken.PromoteMeth == "KFC" )
                                                            {
                                                                if (i == 0 && ((Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Year == tmpdate.Year &&
                                                                            Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Month < tmpdate.Month) ||
                                                                            Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim()).Year < tmpdate.Year))
                                                                {
                                                                    tmpls2 = row1["LEAVE_SCHEME"].ToString().Trim();
                                                                    fullfordate = Convert.ToDateTime(row1["EFFECTIVE_DATE"].ToString().Trim());
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // In the "KFC" method, service is counted from the
                                            // latest scheme effective date rather than from hire.
                                            // Without this, a promotion would not restart the
                                            // service count.
                                            if (itmToken.PromoteMeth == "KFC")
                                            {
                                                // Under that method, service restarts at the latest
                                                // scheme start and is measured to the end of the
                                                // current month.
                                                NoCalMth = DateUtil.GetDateDiff(lvschemeeffectivedate, tmpdate);

                                                if (LvSchemeChanged)
                                                {
                                                    // tmpfull is the entitlement to carry over into the
                                                    // new scheme, and calcnomonth records that it came
                                                    // from minfull.
                                                    double tmpfull = 0;
                                                    double tmpday = 0;
                                                    bool calcnomonth = false;

                                                    // In the first month, the previous full entitlement
                                                    // comes from a fresh lookup for the scheme in force
                                                    // before the year. That lookup counts service up to
                                                    // the last day of the month before tmpdate:
                                                    // subtracting tmpdate.Day days from 31 January gives
                                                    // 31 December. In later months, the value comes from
                                                    // the month before.
                                                    if (i == 0)
                                                    {
                                                        tmpday = (-1 * tmpdate.Day);
                                                        NoCalMth = DateUtil.GetDateDiff(fullfordate, tmpdate.AddDays(tmpday));

                                                        itmMisc = new MiscItem();
                                                        itmMisc.LeaveCode = itmCode.Code;
                                                        itmMisc.Temp = NoCalMth;
                                                        itmMisc.LeaveScheme = tmpls2;

                                                        dt2 = new DataTable();
                                                        if (!adpAllocate.GetEntpQuery(ref dt2, itmMisc, itmToken, itmEmployee))
                                                        {
                                                            ErrMsg = adpAllocate.ErrMsg + "-02117";
                                                            return false;
                                                        }
                                                        if (dt2.Rows.Count > 0)
                                                        {
                                                            if (DataUtil.Misc.IsDouble(dt2.Rows[0]["ENTILEMENT"].ToString().Trim()))
                                                            {
                                                                tmpfull = Convert.ToDouble(dt2.Rows[0]["ENTILEMENT"].ToString().Trim());
                                                                // An employee never drops below the best entitlement
                                                                // earned under an earlier scheme. When minfull is at
                                                                // least the new amount, minfull is used instead, and
                                                                // calcnomonth asks for the service start to be
                                                                // shifted back.
                                                                if (minfull >= tmpfull)
                                                                {
                                                                    tmpfull = minfull;
                                                                    calcnomonth = true;
                                                                }
                                                            }
                                                        }
                                                        itmMisc = null;
                                                        dt2.Clear();
                                                        dt2.Dispose();
                                                    }
                                                    else
                                                    {
                                                        // In later months, the carried value is the previous
                                                        // month's full value.
                                                        tmpfull = TotalEnt[i - 1];
                                                        if (minfull >= tmpfull)
                                                        {
                                                            tmpfull = minfull;
                                                            calcnomonth = true;
                                                        }
                                                    }

                                                    itmMisc = new MiscItem();
                                                    itmMisc.LeaveCode = itmCode.Code;
                                                    // This lookup passes Temp2 (an entitlement) rather
                                                    // than Temp (months). The FROM column of the result
                                                    // is then read as years, so the effective date is
                                                    // moved back by that many years, letting the new
                                                    // scheme continue at the tier that gives the kept
                                                    // entitlement. For example, FROM = 3 moves the date
                                                    // back three years.
                                                    itmMisc.Temp2 = tmpfull;
                                                    itmMisc.LeaveScheme = tmpls;

                                                    dt2 = new DataTable();
                                                    if (!adpAllocate.GetEntpQuery(ref dt2, itmMisc, itmToken, itmEmployee))
                                                    {
                                                        ErrMsg = adpAllocate.ErrMsg + "-02157";
                                                        return false;
                                                    }
                                                    if (dt2.Rows.Count > 0)
                                                    {
                                                        NoCalMth = Convert.ToDouble(dt2.Rows[0]["FROM"].ToString().Trim());

                                                        // In the first month, the date moves back only when
                                                        // minfull was kept. In later months, any positive
                                                        // FROM moves it. Convert.ToInt32 rounds a fractional
                                                        // FROM to the nearest whole year before AddYears.
                                                        if (calcnomonth || (i!=0 && NoCalMth > 0))
                                                        {
                                                            calcnomonth = false;
                                                            tmpday = (-1 * NoCalMth);
                                                            lvschemeeffectivedate = lvschemeeffectivedate.AddYears(Convert.ToInt32(tmpday));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // If no tier matches and the kept value came from
                                                        // minfull, the earlier scheme and its date are
                                                        // restored. Service is then counted as if the change
                                                        // had not happened.
                                                        if (tmpfull == minfull)
                                                        {
                                                            lvschemeeffectivedate = minfulldate;
                                                            NoCalMth = DateUtil.GetDateDiff(lvschemeeffectivedate, tmpdate);
                                                            tmpls = tmpls3;
                                                        }
                                                    }
                                                    itmMisc = null;
                                                    dt2.Clear();
                                                    dt2.Dispose();
                                                }
                                            }
                                            else
                                                NoCalMth = DateUtil.GetDateDiff(hiredate, tmpdate);

                                            // This lookup gives the month's full value for the
                                            // scheme in force and the service just measured.
                                            itmMisc = new MiscItem();
                                            itmMisc.LeaveCode = itmCode.Code;
                                            itmMisc.Temp = NoCalMth;
                                            itmMisc.LeaveScheme = tmpls;

                                            dt2 = new DataTable();
                                            if (!adpAllocate.GetEntpQuery(ref dt2, itmMisc, itmToken, itmEmployee))
                                            {
                                                ErrMsg = adpAllocate.ErrMsg + "-02199";
                                                return false;
                                            }
                                            if (dt2.Rows.Count > 0)
                                            {
                                                DataRow rowentp2 = dt2.Rows[0];
                                                // A non-numeric entitlement here, or no row at all,
                                                // marks a bad setting. That setting later zeroes the
                                                // whole year.
                                                if (DataUtil.Misc.IsDouble(rowentp2["ENTILEMENT"].ToString().Trim()))
                                                {
                                                    // TotalEnt[i] is the full yearly entitlement that
                                                    // applies in month i. It is not a monthly share.
                                                    TotalEnt[i] = Convert.ToDouble(rowentp2["ENTILEMENT"].ToString().Trim());
                                                    // to cater for non calendar FY.
                                                    if (i == 0)
                                                        prevfull = TotalEnt[i];
                                                    // A mid-month scheme change with a different full
                                                    // entitlement splits that month. For "D", "C" and
                                                    // "E", the days before the change are added to the
                                                    // previous month's day count and the rest stay with
                                                    // this month. For "4", "5" and "6", the month's
                                                    // value becomes a day-weighted average. For example,
                                                    // with a 31-day month, a change on the 11th,
                                                    // prevfull 14 and new 18: (14*10 + 18*21) / 31 =
                                                    // 16.71.
                                                    if (TotalEnt[i] != prevfull && NoDays[0] > 0)
                                                    {
                                                        // No split happens when the first contract month has
                                                        // no day count. That is always so for methods that
                                                        // do not count days, and for day-based methods when
                                                        // hire comes later in the year. A change on the 1st
                                                        // moves the whole month, so nothing is split either.
                                                        if (lvschemeeffectivedate.Day != 1)
                                                        {
                                                            if (i != 0)
                                                            {
                                                                if (prorate == "D" || prorate == "C" || prorate == "E")
                                                                {
                                                                    // For example, a change on the 11th of a 30-day
                                                                    // month adds 10 days to the previous month and
                                                                    // leaves 20 in this one.
                                                                    NoDays[i - 1] = NoDays[i - 1] + (lvschemeeffectivedate.Day - 1);
                                                                    NoDays[i] = Convert.ToDouble(DateUtil.GetLastDatePeriod(tmpdate.Year, tmpdate.Month)) - (lvschemeeffectivedate.Day - 1);
                                                                }
                                                                else if (prorate == "4" || prorate == "5" || prorate == "6")
                                                                {
                                                                    prevfull = prevfull * (lvschemeeffectivedate.Day - 1);
                                                                    prevfull = prevfull + ((Convert.ToDouble(DateUtil.GetLastDatePeriod(tmpdate.Year, tmpdate.Month)) - (lvschemeeffectivedate.Day - 1)) * TotalEnt[i]);
                                                                    TotalEnt[i] = Math.Round(prevfull / Convert.ToDouble(DateUtil.GetLastDatePeriod(tmpdate.Year, tmpdate.Month)), 2);
                                                                }
                                                            }
                                                        }
                                                        // prevfull tracks the last full value so that a
                                                        // split only happens on a real change. Months with
                                                        // the same value leave it untouched.
                                                        prevfull = TotalEnt[i];
                                                    }
                                                }
                                                else
                                                    badsetting = true;
                                                if (DataUtil.Misc.IsDouble(rowentp2["BF"].ToString().Trim()))
                                                    Prev2YearUnlaveBF[i] = Convert.ToDouble(rowentp2["BF"].ToString().Trim());
                                                else
                                                    Prev2YearUnlaveBF[i] = 0;
                                                if (DataUtil.Misc.IsDouble(rowentp2["CURYR_BF"].ToString().Trim()))
                                                    Prev2YearUnlaveCurr[i] = Convert.ToDouble(rowentp2["CURYR_BF"].ToString().Trim());
                                                else
                                                    Prev2YearUnlaveCurr[i] = 0;

                                            }
                                            else
                                                badsetting = true;

                                            itmMisc = null;
                                            dt2.Clear();
                                            dt2.Dispose();
                                        }
                                        else
                                        {
                                            TotalEnt[i] = 0;
                                            Prev2YearUnlaveBF[i] = 0;
                                            Prev2YearUnlaveCurr[i] = 0;
                                        }

                                        tmpdate = tmpdate.AddMonths(1);
                                        // The date is reset to the new month's last day, because
                                        // AddMonths from 30 Apr gives 30 May rather than 31 May.
                                        tmpdate = new DateTime(tmpdate.Year, tmpdate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(tmpdate.Year, tmpdate.Month)));
                                    }
                                    dt1.Clear();
                                    dt1.Dispose();
                                }
                                catch (Exception ex)
                                {
                                    // Any failure while reading the scheme history stops the
                                    // run and is reported.
                                    this.ErrMsg = "error : failed to get the leave scheme entitlement.\\n"
                                                    + ex.Message;
                                    return false;
                                }
                            }
                        }
                        tmpdt = new DateTime(hiredate.Year, hiredate.Month, 1);
                        tmpdate = new DateTime(hiredate.Year, hiredate.Month, 15);
                        cutoffdate = new DateTime(hiredate.Year, hiredate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(hiredate.Year, hiredate.Month)));
                        try
                        {
                            lvstartdate = new DateTime(contractstartdate.Year, contractstartdate.Month, hiredate.Day);
                        }
                        catch
                        {
                            lvstartdate = new DateTime(contractstartdate.Year, contractstartdate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(contractstartdate.Year, contractstartdate.Month)));
                        }

                        if (!boolmigrant)
                        {
                            if (badsetting)
                            {
                                // A bad setting zeroes monthly and running entitlement for every
                                // month. Ent2 is set to 1 so later steps still treat each month as
                                // present.
                                for (int i = 0; i < 12; i++)
                                {
                                    Ent[i] = 0;
                                    Ent1[i] = 0;
                                    Ent2[i] = 1;
                                    TotalEnt[0] = 0;
                                }
                            }
                            else if (prorate == "M")
                            {
                                // SetAverageEnt receives TotalEnt by reference together with the
                                // shares. A false result stops the run with this branch's code
                                // appended to ErrMsg.
                                if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02315";
                                    return false;
                                }

                                // Methods "M", "N", "F" and "$" average the full value over
                                // earning months, weighted by each month's share. For example, 10
                                // full months and one half month at 14 days give (10.5 * 14) / 11
                                // = 13.36 per earning month.
                                double Ent3 = 0, Ent4 = 0, Ent5 = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    // Ent4 sums the raw shares. Ent3 ends as the last earning
                                    // month's full value. Ent5 counts earning months once each
                                    // share has been set to 1.
                                    Ent4 = Ent4 + Ent2[i];
                                    if (Ent2[i] != 0) 
                                    {
                                        Ent3 = TotalEnt[i];
                                        Ent2[i] = 1;
                                    }
                                    Ent5 = Ent5 + Ent2[i];
                                }
                                // Ent3 holds the last earning month's full value, so a scheme
                                // change within the year is flattened to the final value.
                                Ent4 = Ent4 * Ent3;
                                // With no earning month, both sums are 0 and the division gives
                                // NaN. No month takes that value, because the next loop writes
                                // only earning months.
                                Ent4 = Math.Round(Ent4 / Ent5, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] != 0)
                                    {
                                        TotalEnt[i] = Ent4;
                                    }
                                }

                                // GetYearlyEnt fills Ent and Ent1, both passed by reference, from
                                // TotalEnt and the shares. Ent1[11] is then read as the year's
                                // total.
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02346";
                                    return false;
                                }

                                // TotalPrevBalance takes the running totals before any later
                                // reshaping of Ent1.
                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                            }
                            else if (prorate == "N")
                            {
                                // "N" repeats the "M" averaging and then turns the year into a
                                // single lump sum.
                                bool flag = false;
                                if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02356";
                                    return false;
                                }

                                double Ent3 = 0, Ent4 = 0, Ent5 = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    Ent4 = Ent4 + Ent2[i];
                                    if (Ent2[i] != 0) 
                                    {
                                        Ent3 = TotalEnt[i];
                                        Ent2[i] = 1;
                                    }
                                    Ent5 = Ent5 + Ent2[i];
                                }
                                Ent4 = Ent4 * Ent3;
                                Ent4 = Math.Round(Ent4 / Ent5, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] != 0)
                                    {
                                        TotalEnt[i] = Ent4;
                                    }
                                }

                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02387";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        // For "N" and the other lump-sum methods, the whole year's
                                        // total (Ent1[11]) is given in the first earning month,
                                        // and all other months get 0. CalculateTotalEnt then
                                        // rebuilds the running totals from that.
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                // CalculateTotalEnt rebuilds Ent1 from the reshaped Ent, so the
                                // running totals follow the lump sum.
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "F")
                            {
                                // Only a hire inside the contract averages over earning months.
                                // Otherwise every month takes one full value.
                                if (chkcontract) // Joining within contract period
                                {
                                    if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                    {
                                        this.ErrMsg += "-02410";
                                        return false;
                                    }

                                    double Ent3 = 0, Ent4 = 0, Ent5 = 0;
                                    for (int i = 0; i < 12; i++)
                                    {
                                        Ent4 = Ent4 + Ent2[i];
                                        if (Ent2[i] != 0)
                                        {
                                            Ent3 = TotalEnt[i];
                                            Ent2[i] = 1;
                                        }
                                        Ent5 = Ent5 + Ent2[i];
                                    }
                                    Ent4 = Ent4 * Ent3;
                                    Ent4 = Math.Round(Ent4 / Ent5, 2);
                                    for (int i = 0; i < 12; i++)
                                    {
                                        if (Ent2[i] != 0)
                                        {
                                            TotalEnt[i] = Ent4;
                                        }
                                    }
                                }
                                else // This method is used when joining outside the contract period
                                { // this is only to get last non-zero value from TotalEnt variable
                                    // TotalEnt variable is copy the FULL value to itself
                                    double Ent3 = 0;
                                    // This takes the last positive full value from December back
                                    // to February and applies it to every month. Index 0 is not
                                    // checked, so January alone never supplies the value.
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (TotalEnt[i] > 0)
                                        {
                                            Ent3 = TotalEnt[i];
                                            break;
                                        }
                                    }
                                    for (int i = 0; i < 12; i++)
                                        TotalEnt[i] = Ent3;
                                }

                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02457";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                                bool flag = false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "D")
                            {
                                // "D", "C" and "E" first give SetAverageEntCalMethod the day
                                // counts together with each month's calendar month and year.
                                if (!this.SetAverageEntCalMethod(ref TotalEnt, NoDays, Month, NoMths))
                                {
                                    this.ErrMsg += "-02480";
                                    return false;
                                }

                                // checkday is the year length used to turn earning days into a
                                // share of the year.
                                int checkday = 365;
                                double Ent3 = 0, Ent4 = 0, Ent5 = 0, Ent6 = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    // Ent3 sums earning days, Ent6 ends as the last earning
                                    // month's full value, and Ent4 counts earning months.
                                    Ent3 = Ent3 + NoDays[i];
                                    if (Ent2[i] != 0)
                                    {
                                        Ent6 = TotalEnt[i];
                                        Ent2[i] = 1;
                                    }
                                    Ent4 = Ent4 + Ent2[i];
                                }
                                // The year length is 366 when either contract boundary falls in a
                                // year divisible by four on the side that includes February.
                                if ((contractstartdate.Month <= 2 && contractstartdate.Year % 4 == 0) ||
                                    (contractenddate.Month >= 2 && contractenddate.Year % 4 == 0))
                                    checkday = 366;

                                // The yearly value scales by earning days out of the year, and is
                                // then spread over earning months. For example, 200 days, 14 full
                                // and 12 earning months: 200/365 * 14 = 7.67, then 7.67 * 12 / 12
                                // = 7.67.
                                Ent5 = Ent3 / checkday;
                                Ent5 = Math.Round(Ent5 * Ent6, 2);
                                Ent5 = Ent5 * 12;
                                Ent5 = Math.Round(Ent5 / Ent4, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] != 0)
                                        TotalEnt[i] = Ent5;
                                }

                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02519";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                            }
                            else if (prorate == "C")
                            {
                                // "C" repeats the "D" calculation and then moves the year's total
                                // into the first earning month.
                                if (!this.SetAverageEntCalMethod(ref TotalEnt, NoDays, Month, NoMths))
                                {
                                    this.ErrMsg += "-02527";
                                    return false;
                                }

                                int checkday = 365;
                                double Ent3 = 0, Ent4 = 0, Ent5 = 0, Ent6 = 0;
                                bool flag;
                                for (int i = 0; i < 12; i++)
                                {
                                    Ent3 = Ent3 + NoDays[i];
                                    if (Ent2[i] != 0)
                                    {
                                        Ent6 = TotalEnt[i];
                                        Ent2[i] = 1;
                                    }
                                    Ent4 = Ent4 + Ent2[i];
                                }
                                // This is the same year-length test as in "D". For example,
                                // contracts from Mar 2019 to Feb 2020 and from Jan to Dec 2020
                                // both use 366, while Mar 2020 to Feb 2021 uses 365.
                                if ((contractstartdate.Month <= 2 && contractstartdate.Year % 4 == 0) ||
                                    (contractenddate.Month >= 2 && contractenddate.Year % 4 == 0))
                                    checkday = 366;

                                Ent5 = Ent3 / checkday;
                                Ent5 = Math.Round(Ent5 * Ent6, 2);
                                Ent5 = Ent5 * 12;
                                Ent5 = Math.Round(Ent5 / Ent4, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] != 0)
                                        TotalEnt[i] = Ent5;
                                }

                                flag = false;
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02568";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "E")// Calculate based on rounding all the decimal
                            {
                                // The steps of "E" match those of "C" line for line.
                                if (!this.SetAverageEntCalMethod(ref TotalEnt, NoDays, Month, NoMths))
                                {
                                    this.ErrMsg += "-02589";
                                    return false;
                                }

                                int checkday = 365;
                                double Ent3 = 0, Ent4 = 0, Ent5 = 0, Ent6 = 0; 
                                bool flag;
                                for (int i = 0; i < 12; i++)
                                {
                                    Ent3 = Ent3 + NoDays[i];
                                    if (Ent2[i] != 0)
                                    {
                                        Ent6 = TotalEnt[i];
                                        Ent2[i] = 1;
                                    }
                                    Ent4 = Ent4 + Ent2[i];
                                }

                                if ((contractstartdate.Month <= 2 && contractstartdate.Year % 4 == 0) ||
                                    (contractenddate.Month >= 2 && contractenddate.Year % 4 == 0))
                                    checkday = 366;

                                Ent5 = Ent3 / checkday;
                                Ent5 = Math.Round(Ent5 * Ent6, 2);
                                Ent5 = Ent5 * 12;
                                Ent5 = Math.Round(Ent5 / Ent4, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] != 0)
                                        TotalEnt[i] = Ent5;
                                }

                                flag = false;
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02630";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "Y")
                            {
                                // "Y", "$", "J" and "S" average only when some month earns
                                // nothing. A full year instead takes the latest full value for
                                // every month.
                                bool zero = false;
                                double Ent3 = 0, Ent4 = 0, Ent5 = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] == 0)
                                    {
                                        zero = true;
                                        break;
                                    }
                                }

                                if (zero)
                                {
                                    if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                    {
                                        this.ErrMsg += "-02664";
                                        return false;
                                    }

                                    for (int i = 0; i < 12; i++)
                                    {
                                        Ent4 = Ent4 + Ent2[i];
                                        if (Ent2[i] != 0)
                                        {
                                            Ent3 = TotalEnt[i];
                                            Ent2[i] = 1;
                                        }
                                        Ent5 = Ent5 + Ent2[i];
                                    }
                                    Ent4 = Ent4 * Ent3;
                                    Ent4 = Math.Round(Ent4 / Ent5, 2);
                                    for (int i = 0; i < 12; i++)
                                    {
                                        if (Ent2[i] != 0)
                                        {
                                            TotalEnt[i] = Ent4;
                                        }
                                    }
                                }
                                else
                                {
                                    double Ent6 = 0;
                                    // As in "F", index 0 is not checked.
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (TotalEnt[i] > 0)
                                        {
                                            Ent6 = TotalEnt[i];
                                            break;
                                        }
                                    }

                                    for (int i = 0; i < 12; i++)
                                        TotalEnt[i] = Ent6;
                                }

                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-2711";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                            }
                            else if (prorate == "$")
                            {
                                // "$" averages like "M" when some month earns nothing. It then
                                // grants that single averaged value, not a year's total, as the
                                // lump sum.
                                double Ent3 = 0;
                                bool chkzero = false;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] == 0)
                                    {
                                        chkzero = true;
                                        break;
                                    }
                                }

                                if (chkzero)
                                {
                                    if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                    {
                                        this.ErrMsg += "-02733";
                                        return false;
                                    }

                                    double Ent4 = 0, Ent5 = 0, Ent6 = 0;
                                    for (int i = 0; i < 12; i++)
                                    {
                                        Ent5 = Ent5 + Ent2[i];
                                        if (Ent2[i] != 0)
                                        {
                                            Ent4 = TotalEnt[i];
                                            Ent2[i] = 1;
                                        }
                                        Ent6 = Ent6 + Ent2[i];
                                    }
                                    Ent5 = Ent5 * Ent4;
                                    Ent5 = Math.Round(Ent5 / Ent6, 2);
                                    for (int i = 0; i < 12; i++)
                                    {
                                        // Here only months with a positive full value receive the
                                        // average, and Ent1 is not rebuilt by GetYearlyEnt. The
                                        // lump sum Ent3 goes to the first earning month.
                                        if (TotalEnt[i] > 0)
                                            TotalEnt[i] = Ent5;
                                    }
                                    // Ent3 becomes the averaged full value that is granted in the
                                    // first earning month.
                                    Ent3 = Ent5;

                                }
                                else
                                {
                                    Ent3 = 0;
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (TotalEnt[i] > 0)
                                        {
                                            Ent3 = TotalEnt[i];
                                            break;
                                        }
                                    }
                                    for (int i = 0; i < 12; i++)
                                        TotalEnt[i] = Ent3;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                                bool flag = false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        // For example, an average of 13.36 puts 13.36 in the first
                                        // earning month and 0 elsewhere, and CalculateTotalEnt
                                        // then carries 13.36 through Ent1.
                                        Ent[i] = Ent3;
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "J")
                            {
                                // "J" chooses between SetAverageEnt and the latest full value like
                                // "Y", but it has no extra averaging step and keeps monthly
                                // accrual.
                                bool zero = false;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] == 0)
                                    {
                                        zero = true;
                                        break;
                                    }
                                }

                                if (zero)
                                {
                                    if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                    {
                                        this.ErrMsg += "-02813";
                                        return false;
                                    }
                                }
                                else
                                {
                                    double Ent3 = 0;
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (TotalEnt[i] > 0)
                                        {
                                            Ent3 = TotalEnt[i];
                                            break;
                                        }
                                    }

                                    for (int i = 0; i < 12; i++)
                                        TotalEnt[i] = Ent3;
                                }

                                    if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                    {
                                        this.ErrMsg += "-2835";
                                        return false;
                                    }

                                    for (int i = 0; i <= 11; i++)
                                        TotalPrevBalance[i] = Ent1[i];
                            }
                            else if (prorate == "S")
                            {
                                // "S" follows "J" and then turns the year into a lump sum in the
                                // first earning month.
                                bool zero = false;
                                bool flag;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] == 0)
                                    {
                                        zero = true;
                                        break;
                                    }
                                }

                                if (zero)
                                {
                                    if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                    {
                                        this.ErrMsg += "-02856";
                                        return false;
                                    }
                                }
                                else
                                {
                                    double chkprorate = 0;
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (TotalEnt[i] > 0)
                                        {
                                            chkprorate = TotalEnt[i];
                                            break;
                                        }
                                    }
                                    
                                    for(int i=0;i<12;i++)
                                        TotalEnt[i] = chkprorate;
                                }

                                flag = false;
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02880";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "A")
                            {
                                // "A" calls SetAverageEnt and GetYearlyEnt with no averaging of
                                // its own, then grants the year's total in the first earning
                                // month.
                                if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02901";
                                    return false;
                                }

                                bool flag = false;
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02909";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "B")
                            {
                                if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02930";
                                    return false;
                                }

                                double Ent3 = 0, Ent4 = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] != 0)
                                    {
                                        // "B" and "Z" add each month's full value times its share,
                                        // rounded to 2 places, and then divide by the number of
                                        // earning months. This keeps per-month scheme differences
                                        // that "M" would flatten.
                                        Ent3 = Ent3 + Math.Round(TotalEnt[i] * Ent2[i], 2);
                                        Ent2[i] = 1;
                                    }
                                    Ent4 = Ent4 + Ent2[i];
                                }
                                // For example, if TotalEnt reaches this loop as six months at 14
                                // and six at 18, all full, this gives (84 + 108) / 12 = 16. The
                                // "M" loop over the same values would give 18 from the last value.
                                Ent4 = Math.Round(Ent3 / Ent4, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] != 0)
                                        TotalEnt[i] = Ent4;
                                    else
                                        TotalEnt[i] = 0;
                                }

                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02960";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                                // "B" gives a lump sum only when hire falls outside the contract.
                                // A hire inside the contract keeps monthly accrual.
                                if (!chkcontract)
                                {
                                    bool flag = false;
                                    for (int i = 0; i <= 11; i++)
                                    {
                                        if (!flag && Ent2[i] != 0)
                                        {
                                            Ent[i] = Ent1[11];
                                            flag = true;
                                        }
                                        else
                                            Ent[i] = 0;
                                    }
                                    this.CalculateTotalEnt(ref Ent1, Ent);
                                }
                            }
                            else if (prorate == "Z") // Calculate based on rounding all the decimal
                            {
                                // "Z" averages exactly like "B" but always keeps monthly accrual.
                                if (!this.SetAverageEnt(ref TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-02986";
                                    return false;
                                }

                                double Ent3 = 0, Ent4 = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] != 0)
                                    {
                                        Ent3 = Ent3 + Math.Round(TotalEnt[i] * Ent2[i], 2);
                                        Ent2[i] = 1;
                                    }
                                    Ent4 = Ent4 + Ent2[i];
                                }
                                Ent4 = Math.Round(Ent3 / Ent4, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (Ent2[i] != 0)
                                        TotalEnt[i] = Ent4;
                                    else
                                        TotalEnt[i] = 0;
                                }

                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-03016";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                    TotalPrevBalance[i] = Ent1[i];
                            }
                            else if (prorate == "1")
                            {
                                // Method "1" hands the scheme-based full values and shares
                                // straight to GetYearlyEnt, with no averaging.
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-03028";
                                    return false;
                                }
                            }
                            else if (prorate == "2")
                            {
                                // Methods "2" and "3" run the same steps: GetYearlyEnt, then the
                                // year's total as a lump sum.
                                bool flag = false;
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-03038";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "3")
                            {
                                bool flag = false;
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-03061";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "4")
                            {
                                // Method "4" passes day counts, with their calendar months and
                                // years, to GetYearlyEntCalMethod and keeps monthly accrual.
                                // Methods "5" and "6" add the lump sum.
                                if (!this.GetYearlyEntCalMethod(ref Ent, ref Ent1, TotalEnt, NoDays, Month, NoMths))
                                {
                                    this.ErrMsg += "-03082";
                                    return false;
                                }
                            }
                            else if (prorate == "5")
                            {
                                bool flag = false;
                                if (!this.GetYearlyEntCalMethod(ref Ent, ref Ent1, TotalEnt, NoDays, Month, NoMths))
                                {
                                    this.ErrMsg += "-03092";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "6")
                            {
                                bool flag = false;
                                if (!this.GetYearlyEntCalMethod(ref Ent, ref Ent1, TotalEnt, NoDays, Month, NoMths))
                                {
                                    this.ErrMsg += "-03115";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "7")
                            {
                                // Methods "7", "8" and "9" apply the latest positive full value,
                                // searched from December back to February, to every month. "8" and
                                // "9" then grant a lump sum.
                                double Ent3 = 0;
                                for (int i = 11; i > 0; i--)
                                {
                                    if (TotalEnt[i] > 0)
                                    {
                                        Ent3 = TotalEnt[i];
                                        break;
                                    }
                                }

                                for (int i = 0; i < 12; i++)
                                    TotalEnt[i] = Ent3;

                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-03149";
                                    return false;
                                }
                            }
                            else if (prorate == "8")
                            {
                                double Ent3 = 0;
                                bool flag;
                                for (int i = 11; i > 0; i--)
                                {
                                    if (TotalEnt[i] > 0)
                                    {
                                        Ent3 = TotalEnt[i];
                                        break;
                                    }
                                }

                                for (int i = 0; i < 12; i++)
                                    TotalEnt[i] = Ent3;

                                flag = false;
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-03172";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "9")
                            {
                                double Ent3 = 0;
                                bool flag;
                                for (int i = 11; i > 0; i--)
                                {
                                    if (TotalEnt[i] > 0)
                                    {
                                        Ent3 = TotalEnt[i];
                                        break;
                                    }
                                }

                                for (int i = 0; i < 12; i++)
                                    TotalEnt[i] = Ent3;

                                flag = false;
                                if (!this.GetYearlyEnt(ref Ent, ref Ent1, TotalEnt, Ent2))
                                {
                                    this.ErrMsg += "-03208";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "0")
                            {
                                bool flag = false;
                                // Methods "0" and "-" use the day-based yearly method and a lump
                                // sum, while "+" keeps monthly accrual. All three moved to the
                                // anniversary year above.
                                if (!this.GetYearlyEntCalMethod(ref Ent, ref Ent1, TotalEnt, NoDays, Month, NoMths))
                                {
                                    this.ErrMsg += "-03231";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "-")
                            {
                                bool flag = false;
                                if (!this.GetYearlyEntCalMethod(ref Ent, ref Ent1, TotalEnt, NoDays, Month, NoMths))
                                {
                                    this.ErrMsg += "-03254";
                                    return false;
                                }

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (!flag && Ent2[i] != 0)
                                    {
                                        Ent[i] = Ent1[11];
                                        flag = true;
                                    }
                                    else
                                        Ent[i] = 0;
                                }
                                this.CalculateTotalEnt(ref Ent1, Ent);
                            }
                            else if (prorate == "+")
                            {
                                if (!this.GetYearlyEntCalMethod(ref Ent, ref Ent1, TotalEnt, NoDays, Month, NoMths))
                                {
                                    this.ErrMsg += "-03275";
                                    return false;
                                }
                            }
                            else if (prorate == ":")
                            {

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the calculation stage lands here after the old rows were
                // deleted, so the year is left without rows.
                this.ErrMsg = "error : There is a problem on calculating the entitlement.\\n"
                                + ex.Message + ".#LeaveHdlr03293";
                return false;
            }

            if (boolmigrant)
            {
                // The record is read again here because the earlier read was skipped for these
                // codes.
                itmEmpEntParam = new Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter();

                itmEmpEntParam.Query.EmpNo = itmEmployee.EmpNo;
                itmEmpEntParam.Query.FinPeriod = sYear;
                itmEmpEntParam.Query.LeaveCode = itmCode.Code;
                dtEmpEnt = new DataTable();
                if (!this.adpEmpEnt.Open(ref dtEmpEnt, itmEmpEntParam))
                {
                    this.ErrMsg = this.adpEmpEnt.ErrMsg + "-03310";
                    return false;
                }
                else
                {
                    if (dtEmpEnt.Rows.Count > 0)
                    {
                        itmEmpEntParam = null;
                        itmEmpEntParam = new Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter();
                        // For CalcMeth "I" codes, only the full entitlement is cleared. No monthly
                        // rows are written.
                        itmEmpEntParam.Query.Full = 0;
                        // Only the first record's ID is updated, and its FULL becomes 0.
                        itmEmpEntParam.Query.Id = Lorrerex.eSolution.Class.Extensions.ToInt(dtEmpEnt.Rows[0]["ID"].ToString().Trim());

                        if (!this.adpEmpEnt.Update(itmEmpEntParam))
                        {
                            this.ErrMsg = this.adpEmpEnt.ErrMsg + "-03323";
                            return false;
                        }
                    }

                    itmEmpEntParam = null;
                    dtEmpEnt.Clear();
                    dtEmpEnt.Dispose();

                    // ErrMsg is set on this successful path as well, so a caller reading it after
                    // a true result sees this text.
                    this.ErrMsg = "No entitlement.";
                    return true;
                }
            }
            else
            {
                // chkothernt switches the leave-taken query from a single code to a list that
                // includes the linked code.
                bool chkothernt = false;
                if (OtherLvCodes != "")
                    chkothernt = true;
                // tmpdt walks the twelve contract months from the contract start, which may be the
                // anniversary start set above.
                tmpdt = contractstartdate;
                for (int i = 1; i <= 12; i++)
                {
                    try
                    {
                        Lorrerex.Engine.Leave.Adapter.LeaveTrxAdapter.Parameter itmparams = new Lorrerex.Engine.Leave.Adapter.LeaveTrxAdapter.Parameter();
                        itmparams.Field = Lorrerex.Engine.Leave.Adapter.LeaveTrxAdapter.Field.sumDayHour;
                        // Only approved leave dated on or after hiredate is summed. For codes
                        // counted from a scheme change date, leave taken before that change is
                        // therefore excluded.
                        itmparams.Query.Approved = "Y";
                        itmparams.Query.EmpNo = itmEmployee.EmpNo;
                        itmparams.Query.geDate = hiredate.ToString("yyyy-MM-dd");
                        itmparams.Query.Year = tmpdt.Year;
                        itmparams.Query.Month = tmpdt.Month;
                        // With a linked code, the query filters on an IN list. The
                        // quote-comma-quote joiner forms the list's inner separator.
                        if (chkothernt)
                            itmparams.Query.inLeaveCode = itmCode.Code + "','" + OtherLvCodes;
                        else
                            itmparams.Query.LeaveCode = itmCode.Code;

                        // For example, code "ANNU" with linked code "X" gives inLeaveCode the text
                        // ANNU','X.
                        DataTable dtActual = new DataTable();
                        if (!this.adpLeaveTrx.Open(ref dtActual, itmparams))
                        {
                            this.ErrMsg = this.adpLeaveTrx.ErrMsg + "-03366";
                            return false;
                        }

                        if (dtActual.Rows.Count > 0)
                        {
                            DataRow rowEmpEnt = dtActual.Rows[0];

                            int chkcolumns = 0;
                            // Method "H" reads the hours column, and other methods read days.
                            if (itmCode.Method == "H")
                                chkcolumns = 1;
                            else
                                chkcolumns = 0;

                            // Taken is cumulative from the first contract month. A month without a
                            // row keeps 0 instead of the previous total.
                            if (i == 1)
                            {
                                if (DataUtil.Misc.IsDouble(rowEmpEnt[chkcolumns].ToString().Trim()))
                                    Taken[i - 1] = Convert.ToDouble(rowEmpEnt[chkcolumns].ToString().Trim());
                                else
                                    Taken[i - 1] = 0;
                            }
                            else
                            {
                                // A non-numeric sum carries the previous total. For example,
                                // monthly sums of 2, a non-numeric value and 1.5 give 2, 2 and
                                // 3.5.
                                if (DataUtil.Misc.IsDouble(rowEmpEnt[chkcolumns].ToString().Trim()))
                                    Taken[i - 1] = Taken[i - 2] + Convert.ToDouble(rowEmpEnt[chkcolumns].ToString().Trim());
                                else
                                    Taken[i - 1] = Taken[i - 2];
                            }
                        }

                        itmparams = null;
                        dtActual.Clear();
                        dtActual.Dispose();
                    }
                    catch (Exception ex)
                    {
                        this.ErrMsg = "error : settings failed.\\n"
                                        + ex.Message + ".#LeaveHdlr03402";
                        return false;
                    }
                    tmpdt = tmpdt.AddMonths(1);
                }

                if (pl && !badsetting)
                {
                    // For example, a five-day working week adds 5 to a male employee's first grant
                    // and removes 5 from a female employee's. Any other Sex value leaves the grant
                    // unchanged.
                    if (itmEmployee.Sex == "F")
                        Ent[0] = Ent[0] - itmEmployee.DayWorkPerWeek;
                    else if (itmEmployee.Sex == "M")
                        Ent[0] = Ent[0] + itmEmployee.DayWorkPerWeek;
                }

                tmpdt = contractstartdate;
                // tmpday keeps the running sum before the rounding method is applied. The method
                // is therefore applied to each stored month without compounding.
                double tmpday = 0;
                for (int i = 1; i <= 12; i++)
                {
                    if (i == 1)
                    {
                        // For the first month, Ent1 is kept if GetYearlyEnt already set it. Later
                        // months are a running total of Ent, rounded to 2 places and then by the
                        // configured rounding method.
                        if (Ent1[i - 1] == 0)
                            Ent1[i - 1] = Ent[i - 1];
                        tmpday = Ent[i - 1];
                    }
                    else
                    {
                        // From the second month on, Ent1 is always rebuilt as the running sum of
                        // Ent, whatever GetYearlyEnt or CalculateTotalEnt left there. For example,
                        // grants of 1.17 each month give 1.17, 2.34 and 3.51 for the first three
                        // months.
                        tmpday = (Math.Round(tmpday + Ent[i - 1], 2));
                        Ent1[i - 1] = tmpday;
                    }
                    Ent1[i - 1] = RoundingTotalEntitlement(setent_curr_method, Ent1[i - 1]);
                    // TotalPrevBalance is rounded the same way. For branches that never copy into
                    // it, it stays 0.
                    TotalPrevBalance[i - 1] = RoundingTotalEntitlement(setent_curr_method, TotalPrevBalance[i - 1]);

                    // The carried part is the same in every month: BF, CURRENT and AVAIL added
                    // together. The balance is then running entitlement plus carry, minus leave
                    // taken so far. For example, Ent1 7, carry 3, taken 4 gives 6.
                    CurYearPerm[i - 1] = Math.Round(BF + Cur + Avl, 2);
                    CurYearBal[i - 1] = Math.Round(Ent1[i - 1] + CurYearPerm[i - 1], 2);
                    Input[i - 1] = Math.Round(CurYearBal[i - 1] - Taken[i - 1], 2);
                    chkmonth[i - 1] = i.ToString();
                    // Month numbers are zero-padded to two digits.
                    if (i < 10)
                        chkmonth[i - 1] = "0" + i.ToString();
                    // The label joins the month text that GetMonthFromInt gives for format "MMM",
                    // a slash and the year of that contract month.
                    SummaryDescp[i - 1] = DateUtil.GetMonthFromInt(tmpdt.Month, "MMM") + "/" + tmpdt.Year;
                    tmpdt = tmpdt.AddMonths(1);
                }

                itmparam = new Lorrerex.Engine.Leave.Adapter.EmpLvtxAdapter.Parameter();

                itmparam.Query.EmpNo = itmEmployee.EmpNo;
                itmparam.Query.LeaveCode = itmCode.Code;
                itmparam.Query.FinPeriod = sYear;
                // Rows are deleted again right before insert, so each run leaves exactly twelve
                // rows.
                if (!this.adpEmpLvtx.Delete(itmparam))
                {
                    // A failed second delete returns before any insert, which leaves the year
                    // without rows.
                    this.ErrMsg = this.adpEmpLvtx.ErrMsg + "-03563";
                    return false;
                }

                itmparam.Query.Year = sYear;
                // The carried parts are set once and repeated in all twelve rows.
                itmparam.Query.TxAdju = Avl;
                itmparam.Query.TxBF2 = BF;
                itmparam.Query.TxForfeit = Cur;

                // An insert failure returns at once, so the rows already inserted for earlier
                // months stay.
                for (int i = 1; i <= 12; i++)
                {
                    itmparam.Query.Month = chkmonth[i - 1];
                    itmparam.Query.EntitleDay = Ent[i - 1];
                    itmparam.Query.TxTotal = Ent1[i - 1];
                    itmparam.Query.TxBF = CurYearPerm[i - 1];
                    itmparam.Query.TxEntitle = CurYearBal[i - 1];
                    // TxEntitle_1 keeps the running total from before any lump-sum reshaping,
                    // while TxTotal holds the final one.
                    itmparam.Query.TxEntitle_1 = TotalPrevBalance[i - 1];
                    itmparam.Query.TxTake = Taken[i - 1];
                    itmparam.Query.TxBalance = Input[i - 1];
                    itmparam.Query.Desc = SummaryDescp[i - 1];

                    if (!this.adpEmpLvtx.Insert(itmparam))
                    {
                        this.ErrMsg = this.adpEmpLvtx.ErrMsg + "-03585";
                        return false;
                    }
                }

                itmEmpEntParam = new Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter();
                // Only the ID is read here, to address the update.
                itmEmpEntParam.Field = Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Field.ID;
                itmEmpEntParam.Query.EmpNo = itmEmployee.EmpNo;
                itmEmpEntParam.Query.FinPeriod = sYear;
                itmEmpEntParam.Query.LeaveCode = itmCode.Code;
                dtEmpEnt = new DataTable();
                if (!this.adpEmpEnt.Open(ref dtEmpEnt, itmEmpEntParam))
                {
                    this.ErrMsg = this.adpEmpEnt.ErrMsg + "-03603";
                    return false;
                }
                else
                {
                    if (dtEmpEnt.Rows.Count > 0)
                    {
                        itmEmpEntParam = new Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter();

                        // The stored full entitlement is the December running total. It is written
                        // only if an entitlement record exists.
                        itmEmpEntParam.Query.Full = Ent1[11];
                        itmEmpEntParam.Query.Id = Lorrerex.eSolution.Class.Extensions.ToInt(dtEmpEnt.Rows[0]["ID"]);

                        if (!this.adpEmpEnt.Update(itmEmpEntParam))
                        {
                            this.ErrMsg = this.adpEmpEnt.ErrMsg + "-03615";
                            return false;
                        }
                    }

                    itmEmpEntParam = null;
                    dtEmpEnt.Clear();
                    dtEmpEnt.Dispose();

                    // This success path returns true and does not touch ErrMsg.
                    return true;
                }
            }
        }
    }
}

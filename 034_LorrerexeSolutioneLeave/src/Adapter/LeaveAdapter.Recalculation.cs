/*
 * Recalculates one employee's leave for one code and year, then stores twelve monthly rows and the
 * year-end total. Settings are read first: the employee, the leave set, the leave code, family
 * rows, perpetual history, spouse, OIL and the leave group. They fold into flags, chiefly
 * blnEffectOp, which marks the employee not eligible and zeroes the grant. Entitlement then takes
 * one of two paths: a tier path that steps monthly grants up as service thresholds pass, or a
 * prorate-method path that builds monthly rates and day counts, looks up the entitlement for each
 * month's service, and averages or front-loads it by ProrateMethod. Taken leave and lieu
 * adjustments are then read month by month, balances are derived, the old rows are deleted before
 * twelve new ones go in, and the yearly record is updated through the DbConn passed by ref.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.eLeave.Item;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    using Misc = Lorrerex.DataUtil.Misc;
    using Extensions = Lorrerex.eSolution.Class.Extensions;
    using MiscExtensions = Lorrerex.DataUtil.Misc;

    public partial class LeaveAdapter : ELeaveBasePage
    {
        /// <summary>
        /// Recalculates one employee's monthly entitlement, taken and balance rows for one leave
        /// code and year, then writes the year-end total into the yearly entitlement record.
        /// Returns false and sets ErrMsg when a lookup or write fails. Returns true on success, and
        /// also in two early cases that write no rows: a flat per-month leave whose DAY is not
        /// positive, and the blnNewEP path. TermDate, when it is a date, replaces the employee's
        /// stored termination date for this run only.
        /// </summary>
        public Boolean LeaveRecalculation(ref DbConnect DbConn, string sEmpNo, string sLeaveCode, string sYear, DateTime? TermDate = null)
        {
            // Every date starts at the clock time of the run and is replaced once settings are
            // read. LeaveStart and LeaveEnd come from the leave set or the budget rule, HireDate
            // comes from the employee row, and Terminate is reset to LeaveEnd after the hire-date
            // check. Termination keeps the clock time when no termination date exists. Every later
            // use of it also requires blnTargetDateLive, which stays false in that case.
            DateTime LeaveStart = DateTime.Now;
            DateTime LeaveEnd = DateTime.Now;
            DateTime CheckDate = DateTime.Now;
            DateTime HireDate = DateTime.Now;
            DateTime Terminate = DateTime.Now;
            DateTime Termination = DateTime.Now;
            // PeriodStart, PeriodMid and checkLast mark the first day, the clamped 31st and the
            // last day of the hire month. The tier allocation loop compares CheckDate against
            // these plus a number of months, and each is assigned before that loop reads it.
            DateTime PeriodStart, PeriodMid, checkLast;
            // DOB and SpecifyDate hold 1980-01-01 until the family loop overwrites them with the
            // last child's birth date and the last adoption date seen. Both are handed to
            // ProrateDetail under Calcmeth L, so for codes without child rules that call receives
            // these starting values.
            DateTime DOB = new DateTime(1980, 1, 1);
            DateTime SpecifyDate = new DateTime(1980, 1, 1);
            // ProrateMethod, Method_C_A and Calcmeth together choose the calculation path.
            // CurrentMethod only feeds the rounding of totals at the end. Method picks between the
            // day and hour columns when taken leave and lieu adjustments are read, and is also
            // passed to ReSetAdjuEmpEnt and CalculateOIL.
            string ProrateMethod = "";
            string Method_C_A = "";
            string CurrentMethod = "";
            // EmpLeaveScheme and CompanyCode key every later lookup: the leave set, the leave
            // code, the prorate allocation and the per-month allocation. Promotion rows can switch
            // the scheme used for the monthly allocation through strCompany, but EmpLeaveScheme
            // itself is never reassigned in this method.
            string EmpLeaveScheme = "";
            string CompanyCode = "";
            string CategoryCode = "";
            string MapField = "";
            string PromoteGred = "";
            string Sex = "";
            string MaritalStatus = "";
            string strHired = "";
            string strChanged = "";
            // strCountry is only assigned inside the family loop, so it ends as the citizenship of
            // the last child read. It stays empty for codes without child rules, which makes the
            // SING tests in the Calcmeth forms fail for those codes. Country is the employee's own
            // NATIONAL_CODE.
            string NationalCode = "";
            string strCountry = "";
            string strTerminationDate = "";
            string Method = "";
            string Calcmeth = "";
            string LeaveType = "";
            string LeaveInd = "";
            string strCutOffDate = "";
            string Category = "";
            // dblMaxTake is a string despite its prefix. It holds the leave code found by the
            // group lookup, that is a code whose N1CLAIM names this code, and an empty value means
            // there is no paired code to count taken leave with.
            string dblMaxTake = "";
            string Country = "";
            string OldLvScheme = "";
            // ChildCountries collects the citizenships of eligible children as a comma list
            // without repeats. It is tested against CHILD_NATIONALITY for eligibility and against
            // SING under Calcmeth G.
            string ChildCountries = "";
            string ChildNationality = "";
            string strQuery = string.Empty;
            string varBudget = string.Empty;
            // The monthly arrays are indexed 0 to 11 for the twelve months counted from
            // LeaveStart. dblEntitlement holds each month's own grant. dblTotalEntitlement holds
            // the yearly rate that applies in that month. dblTotalEntitlement2 holds the
            // cumulative grant to date. dblMonthRate holds the share of each month earned, or a
            // raw day count for some methods. dblMonth holds the days or worked days counted in
            // each month.
            double[] dblEntitlement = new double[12];
            double[] dblEntitlement2 = new double[12];
            double[] dblTotalEntitlement2 = new double[12];
            double[] dblAdditional = new double[12];
            double[] dblAvgEnt = new double[12];
            // dblBalance, despite its name, holds cumulative leave taken to date. dblFinalBalance
            // is the real balance. dblAvgEnt is the cumulative entitlement plus the adjustment
            // sums, and dblAdditional is those sums alone.
            double[] dblBalance = new double[12];
            double[] dblFinalBalance = new double[12];
            double[] dblMonth = new double[12];
            double[] dblMonthRate = new double[12];
            double[] dblTotalEntitlement = new double[12];
            double[] dblBF = new double[12];
            double[] dblCurrYrBF = new double[12];
            // iYear and iPeriod hold each month's calendar year and month number. Only the
            // day-count methods fill them, and they go to SetAverageEntCalMethod and
            // GetYearlyEntCalMethod together with dblMonth.
            int[] iYear = new int[12];
            int[] iPeriod = new int[12];
            string[] straPeriod = new string[12];
            string[] straPeriodDesc = new string[12];
            // dblExpired, dblForfeited and dblperpDeducted are cumulative sums of lieu adjustment
            // types 1, 2 and 3 up to each month end. dblperpDeducted also carries the running
            // total of expired lieu balances from month 2 on.
            double[] dblForfeited = new double[12];
            double[] dblperpDeducted = new double[12];
            double[] dblExpired = new double[12];
            // dblFullEnt is the FULL value of this year's employee entitlement row. It seeds every
            // month that has a rate before the allocation lookups replace it, and stays 0 when the
            // row is missing or the value is not numeric.
            double dblFullEnt = 0;
            // daysPromoted is the service length in days passed to GetDRAllocate. It starts as
            // hire date to Terminate and is recomputed for each month in the allocation loop, from
            // the hire date or from the date of the latest scheme change.
            double daysPromoted = 0;
            // dblNewepbf carries the days of a hire month dropped by a cut-off into the day count
            // of the first counted month. It is cleared as soon as it has been added, so it is
            // used at most once.
            double dblNewepbf = 0;
            double dblDay = 0;
            double dblWorkDays = 0;
            // dblChildAge and dblAccChildLvEnt are overwritten for each child read. Only the last
            // child, and the last SING child, decide the age rules of Calcmeth K, J and L.
            double dblChildAge = 0;
            double dblAccChildLvEnt = 0;
            // promotExist becomes true when any promotion row takes effect inside the leave
            // window. That makes E, Y, $, J and S average their rates instead of taking the latest
            // month's rate.
            bool promotExist = false;
            // numChildLve counts every eligible child whatever its birth date. cntChild counts
            // only births inside the leave window that are spaced more than 7 days apart, and
            // later multiplies MATE entitlement.
            int numChildLve = 0;
            int cntChild = 0;
            bool prorateCheck;
            // blnEffectOp true means not eligible: every monthly grant becomes 0, but taken leave,
            // adjustments and balances are still written. blnPromoted means hired inside the
            // window, blnTargetDateLive means terminated inside it, and blnNewEP, set by Calcmeth
            // I, skips the calculation and clears the yearly Full value instead.
            bool blnPromoted = false, blnTargetDateLive = false, blnProToLeave = false, blnNewEP = false, blnEffectOp = false
                , blnSpouse = false, blnShareCovidLeave = false, blnSingChild = false;
            // ye, y and dttable are recreated before each use at the end, where the yearly record
            // for this employee, year and code is read and its Full value is updated.
            YearlyEntitleAdapter ye = new YearlyEntitleAdapter();
            YearlyEntitleItem y = new YearlyEntitleItem();
            DataTable dttable = new DataTable();

            /////////////////////////// Employee Setting - Leave Scheme, Company Code, Category Code, Hired Date & Termination Date ///////////////////////////////////////////////////
            try
            {
                DataTable dt = new DataTable();
                // An employee with no row leaves every setting empty, and the hire-date check
                // later rejects the run.
                prorateCheck = OpenTableEmployee(ref DbConn, sEmpNo, "", ref dt, EmployeeColumnSelection.ALL);
                // A failed employee lookup stops the run; this path does not assign ErrMsg itself.
                if (!prorateCheck)
                    return false;

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // Each setting is trimmed, so padded database values compare equal to the
                    // single-letter codes and scheme names tested later.
                    EmpLeaveScheme = dr["LEAVE_SCHEME"].ToString().Trim();
                    CompanyCode = dr["COMPANY_CODE"].ToString().Trim();
                    CategoryCode = dr["CATEGORY_CODE"].ToString().Trim();
                    PromoteGred = dr["JOB_GRADE_CODE"].ToString().Trim();
                    strHired = dr["HIRED_DATE"].ToString().Trim();
                    // A blank or invalid hire date throws here and is reported as a settings
                    // error.
                    HireDate = Convert.ToDateTime(strHired.Trim());
                    // CHANGE_DATE is kept as text here. It can replace the hire date later under
                    // the UseEffAnnu rules, and only after an IsDateTime test.
                    strChanged = dr["CHANGE_DATE"].ToString().Trim();
                    // TERMINATION_DATE is kept as text. A blank value means no termination,
                    // because every later use first passes an IsDateTime test.
                    strTerminationDate = dr["TERMINATION_DATE"].ToString().Trim();
                    Sex = dr["SEX"].ToString().Trim();
                    NationalCode = dr["NATIONAL_CODE"].ToString().Trim();
                    MaritalStatus = dr["MARITAL_STATUS"].ToString().Trim();
                    // The weekly work-day count feeds E, EPAT and the spouse adjustment. A
                    // non-numeric value fails the settings read.
                    dblWorkDays = Convert.ToDouble(dr["DAY_WORK_PERWEEK"].ToString().Trim());
                    // Country repeats NATIONAL_CODE. It selects the WHOSE_NAT=2 prorate detail
                    // rows and is passed to the prorate allocation lookup beside strCountry.
                    Country = dr["NATIONAL_CODE"].ToString().Trim();
                    // OLD_LVSCHEME matters only when UseEffAnnu is 2: an empty value then lets
                    // CHANGE_DATE replace the hire date for every code.
                    OldLvScheme = dr["OLD_LVSCHEME"].ToString().Trim();
                    // The mapped category field is read only when a column name is configured.
                    // Otherwise MapField stays empty.
                    if (!string.IsNullOrEmpty(ELeaveSession.CatMapField)) MapField = dr[ELeaveSession.CatMapField].ToString().Trim();
                }
            }
            catch
            {
                // Any exception in this block ends here with the settings message. Examples are a
                // missing mapped category column, a hire date that is not a date, or a non-numeric
                // work-day count.
                ErrMsg = "#error : Leave Adapter - get employee settings.";
                return false;
            }

            //////////////////////////// Leave Set Detail Setting - Leave Start date, End date, Method, Method of entitlement, Cutoff details//////////////////////////////////
            try
            {
                DataTable dt = new DataTable();
                // blnDefault starts true and is handed back by GetDRLeaveSet. A false value stops
                // the run with the leave administration message.
                bool blnDefault = true;
                // A leave set that is not the default setting is reported as a configuration
                // error.
                if (!GetDRLeaveSet(ref DbConn, ref dt, EmpLeaveScheme, CompanyCode, sLeaveCode, sYear, ref blnDefault)) { return false; }
                if (!blnDefault)
                {
                    ErrMsg = "Please set leave administration settings for default.";
                    return false;
                }
                // Only the first leave set row is read. If the lookup succeeds with no rows, the
                // index throws and the catch reports a leave set error.
                DataRow dr = dt.Rows[0];
                // LeaveStart and LeaveEnd bound the twelve-month window. Budget C, the anniversary
                // methods and the child age all start from these values, and every monthly loop
                // below starts at LeaveStart.
                LeaveStart = DateUtil.GetDate(dr["START_DATE"].ToString().Trim());
                LeaveEnd = DateUtil.GetDate(dr["END_DATE"].ToString().Trim());
                // PRORATE_METHOD, CURRENT_METHOD and METHOD_C_A are single codes compared as exact
                // strings later. A value that none of the branches names matches none of them, so
                // no method branch runs for it.
                ProrateMethod = dr["PRORATE_METHOD"].ToString().Trim();
                CurrentMethod = dr["CURRENT_METHOD"].ToString().Trim();
                Method_C_A = dr["METHOD_C_A"].ToString().Trim();
                // Without entitlement levels the cut-off is a fixed code. Otherwise it names a
                // cut-off rule set.
                if (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0")
                    strCutOffDate = dr["CUT_OFF_DATE"].ToString().Trim();
                else
                    strCutOffDate = dr["CUT_OFF_QUERY"].ToString().Trim();
                Category = dr["CATEGORY"].ToString().Trim();
            }
            catch
            {
                ErrMsg = "#error : Leave Adapter - get leavesetdetail settings";
                return false;
            }

            ////////////////////////////////////Leave Code Setting - Method, Day, Calculation Method, Entitlement Flag and claiming leave///////////////////////////////////////////
            try
            {
                DataTable dt = new DataTable();
                int rst = 0;
                // The LeaveClass carries the lookup keys for the code row. The same object is
                // reused later to pass each child's details to CheckChildLv.
                LeaveClass l = new LeaveClass();
                l.Company = CompanyCode;
                l.LeaveScheme = EmpLeaveScheme;
                l.LeaveCode = sLeaveCode;
                // The column list must cover every field read from the row below. A column left
                // out throws when it is read and is reported as a code settings error.
                l.Field = " METHOD,[DAY],CALCMETH,ELVFLAG,FIL,N1CLAIM,N2CLAIM,CATEGORY_CODE,CHILD_LEAVE,CHILD_YEAR,CHILD_AGE_METH,CHILD_NATIONALITY,MAP_REL,LEAVE_TYPE,VAR_BUDGET,LEAVE_IND ";
                // A missing leave profile is reported after the lookup, in the else branch.
                if (!GetDRCode(ref DbConn, ref dt, l, ref rst)) return false;
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    Method = dr["METHOD"].ToString().Trim();
                    Calcmeth = dr["CALCMETH"].ToString().Trim();
                    LeaveType = dr["LEAVE_TYPE"].ToString().Trim();
                    LeaveInd = dr["LEAVE_IND"].ToString().Trim();
                    ChildNationality = dr["CHILD_NATIONALITY"].ToString().Trim();
                    // VAR_BUDGET C overrides the leave set window with the calendar year of sYear.
                    varBudget = dr["VAR_BUDGET"].ToString().Trim();
                    // Budget "C" uses the calendar year of sYear in place of the leave set dates.
                    if (varBudget == "C")
                    {
                        // Example: sYear 2024 gives LeaveStart 2024-01-01 and LeaveEnd 2024-12-31
                        // after the one-day step back from 2025-01-01.
                        LeaveStart = new DateTime(Extensions.ToInt(sYear), 1, 1);
                        LeaveEnd = LeaveStart.AddYears(1);
                        LeaveEnd = LeaveEnd.AddDays(-1);
                        // Terminate is set here, but it is reset to LeaveEnd again once the hire
                        // date has been checked.
                        Terminate = LeaveEnd;
                    }

                    if (!string.IsNullOrEmpty(dr["N1CLAIM"].ToString().Trim()))
                    {//Add and Minus Entitlement by Leave Group
                        // The group leave named in N1CLAIM is recalculated first, with the same
                        // year and TermDate. Its return value is not checked, so this run carries
                        // on even when the grouped recalculation fails.
                        this.LeaveRecalculation(ref DbConn, sEmpNo, dr["N1CLAIM"].ToString().Trim(), sYear, TermDate);
                    }

                    // A blank or non-numeric DAY leaves dblDay at 0. On the flat per-month path
                    // that makes the run return true without writing rows.
                    if (Misc.IsDouble(dr["DAY"].ToString().Trim()))
                        dblDay = Convert.ToDouble(dr["DAY"].ToString().Trim());
                    if (Calcmeth == "I")
                        blnNewEP = true;

                    // FIL limits the leave to one sex. N2CLAIM limits it to one leave scheme.
                    if (dr["FIL"].ToString().Trim() == "M" && Sex == "F")
                        blnEffectOp = true;
                    if (dr["FIL"].ToString().Trim() == "F" && Sex == "M")
                        blnEffectOp = true;
                    if (!string.IsNullOrEmpty(dr["N2CLAIM"].ToString().Trim()))
                    {
                        if (dr["N2CLAIM"].ToString().Trim() != EmpLeaveScheme)
                            blnEffectOp = true;
                    }

                    #region "Effective Employee on Termination Date Rule"
                    // A listed CATEGORY_CODE restricts the leave to employees whose mapped
                    // category field matches an entry. An empty list places no restriction.
                    if (!blnNewEP && dr["CATEGORY_CODE"].ToString().Trim() != "")
                    {
                        blnEffectOp = true;
                        // CATEGORY_CODE is a comma list. Each entry is compared exactly as split
                        // against MapField, so a space after a comma stays part of that entry. The
                        // first match clears the flag and ends the scan.
                        string[] sStrCatCode = dr["CATEGORY_CODE"].ToString().Trim().Split(',');
                        for (var i = 0; i < sStrCatCode.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(sStrCatCode[i].Trim()))
                            {
                                if (sStrCatCode[i] == MapField)
                                {
                                    blnEffectOp = false;
                                    break;
                                }
                            }
                        }
                    }
                    // Child rules run only when CHILD_LEAVE is 1. They collect the eligible
                    // children, count births in the window and decide eligibility from the
                    // children's nationality.
                    if (!blnNewEP && dr["CHILD_LEAVE"].ToString().Trim() == "1")
                    {
                        Family f = new Family();
                        FamilyItem fi = new FamilyItem();
                        DataTable dttable2 = new DataTable();
                        // ChildYear starts at 99, but every branch below replaces it before it is
                        // used.
                        int ChildYear = 99;
                        string strChildAgeMeth = dr["CHILD_AGE_METH"].ToString().Trim();
                        // tempAdopDate starts at DateTime.MinValue, so the first birth inside the
                        // window always passes the 7-day spacing test.
                        var tempAdopDate = DateTime.MinValue;

                        // Child age limit: CHILD_YEAR on the code, then the session setting, then
                        // 7.
                        if (Misc.IsInteger(dr["CHILD_YEAR"].ToString().Trim()))
                            ChildYear = Convert.ToInt32(dr["CHILD_YEAR"].ToString().Trim());
                        else
                        {
                            // Convert.ToInt16 throws on a non-numeric session value, which ends
                            // the run as a code settings error.
                            if (ELeaveSession.ChildYear != "") ChildYear = Convert.ToInt16(ELeaveSession.ChildYear);
                            else ChildYear = 7;
                        }
                        // An empty CHILD_AGE_METH on the code falls back to the session default.
                        if (strChildAgeMeth == "") strChildAgeMeth = ELeaveSession.ChildAgeMeth;
                        // The code set as ChildMaxDayLv uses the second child-year setting and
                        // exact-anniversary ageing.
                        if (sLeaveCode == ELeaveSession.ChildMaxDayLv)
                        {
                            // For the ChildMaxDayLv code, an empty ChildYear2 setting keeps the
                            // limit chosen above while still forcing exact-anniversary ageing.
                            if (ELeaveSession.ChildYear2 != "") ChildYear = Convert.ToInt16(ELeaveSession.ChildYear2);
                            strChildAgeMeth = "ExactAnnivesary";
                        }

                        // The family query asks for each child's birth date, citizenship and
                        // adoption date, keeps only children with a birth date, and orders them by
                        // birth date. That order is what lets the 7-day spacing test compare each
                        // birth with the previous counted one.
                        fi.ViewTable = "BIRTH_DATE,CITIZENSHIP,ADOPTION_DATE";
                        fi.OrderBy = " BIRTH_DATE ";
                        fi.Relationship = "CHILD";
                        fi.BirthDate = "NOTNULL";
                        fi.EmpNo = sEmpNo;

                        // When children are keyed by IC_PASSPORT_NUM, the query also asks for a
                        // non-empty value in that field.
                        if (ELeaveSession.ChildKeyField == "IC_PASSPORT_NUM") fi.IcPassportNum = "NOTEMPTY";

                        //START - ADOP RULE
                        if (LeaveType == "ADOP")
                        {
                            // ADOP adds adoption filters to the family query, bounded by LeaveEnd,
                            // and a fixed lower bound on the birth date.
                            fi.Adop = true;
                            fi.leAdopDate = LeaveEnd.ToString("yyyy-MM-dd");
                            fi.geBirthDate = "2013-01-01";
                        }
                        //END - ADOP RULE

                        if (!f.Open(ref DbConn, fi, ref dttable2))
                        {
                            // A failed family read passes the helper's message on and stops the
                            // run.
                            ErrMsg = f.ErrMsg;
                            return false;
                        }
                        // An empty family result goes to the else branch below and marks the
                        // employee not eligible.
                        if (dttable2.Rows.Count > 0)
                        {
                            foreach (DataRow drow in dttable2.Rows)
                            {
                                ///Check children leave eligibilities
                                bool blnEligibleLeave = true;

                                // Each child is checked on its own. A child that fails the
                                // eligibility check is skipped, and the loop goes on to the next
                                // one.
                                var strDOB = drow["BIRTH_DATE"].ToString().Trim();
                                strCountry = drow["CITIZENSHIP"].ToString().Trim();

                                // SpecifyDate only changes when a child has an adoption date, so
                                // it ends as the last adoption date seen, or 1980-01-01 when no
                                // child has one.
                                if (MiscExtensions.IsDateTime(drow["ADOPTION_DATE"])) SpecifyDate = Extensions.ToDateTime(drow["ADOPTION_DATE"]);

                                // Convert.ToDateTime throws on a birth date that is not a date,
                                // which ends the run as a code settings error.
                                DateTime dtDOB = Convert.ToDateTime(strDOB);
                                // Age is measured from the later of hire date and leave start.
                                dblChildAge = DateUtil.GetDateDiff((LeaveStart < HireDate) ? HireDate : LeaveStart, dtDOB);

                                // A SING child sets blnSingChild and keeps its age in
                                // dblAccChildLvEnt. Calcmeth K and J fall back to these when
                                // strCountry, the last child's citizenship, is not SING.
                                if (strCountry == "SING")
                                {
                                    blnSingChild = true;
                                    dblAccChildLvEnt = dblChildAge;
                                }

                                // DOB keeps the last child's birth date for ProrateDetail under
                                // Calcmeth L, whether or not that child turns out eligible.
                                DOB = dtDOB;
                                string chkQuery = "";

                                // The LeaveClass from the code lookup now carries this child's
                                // birth date and nationality, the age method, the age limit, the
                                // required child nationality, the year, and 1 January of the year
                                // as text, into CheckChildLv.
                                l.DOB = strDOB;
                                l.lblChildAgeMeth = strChildAgeMeth;
                                l.lblChildYear = ChildYear.ToString();
                                l.wdcStartDate = "01/01/" + sYear;
                                l.lblChildNationality = dr["CHILD_NATIONALITY"].ToString().Trim();
                                l.Nationality = strCountry;
                                l.Year = sYear;

                                // A failed eligibility check closes the connection before
                                // returning false.
                                if (!CheckChildLv(ref DbConn, l, ref blnEligibleLeave, ref chkQuery))
                                {
                                    CloseDB();
                                    return false;
                                }
                                // Only eligible children count towards numChildLve, cntChild,
                                // ChildCountries and the shared-leave flag.
                                if (blnEligibleLeave)
                                {
                                    // For SHAR and EPAT, an eligible SING child born on or after
                                    // 2013-01-01 sets blnShareCovidLeave. That flag turns on the
                                    // spouse lookup and the work-day rule in Calcmeth H.
                                    if (LeaveType == "SHAR" || LeaveType == "EPAT")
                                    {
                                        if ((strCountry == "SING") && (dtDOB >= new DateTime(2013, 1, 1)))
                                            blnShareCovidLeave = true;
                                    }

                                    // A birth inside the leave window counts as a new child only
                                    // when it falls more than 7 days after the last counted birth.
                                    // Rows come ordered by BIRTH_DATE, so twins born on one day
                                    // count once. Births 10 days apart count twice. cntChild later
                                    // multiplies MATE entitlement.
                                    if (dtDOB >= LeaveStart && dtDOB <= LeaveEnd && tempAdopDate.AddDays(7) < dtDOB)
                                    {
                                        // Each counted birth becomes the new reference point.
                                        // Example: births on 1 Mar, 5 Mar and 12 Mar count the 1st
                                        // and the 12th, since 5 Mar is within 7 days of 1 Mar.
                                        tempAdopDate = dtDOB;
                                        cntChild += 1;
                                    }
                                    // numChildLve counts every eligible child whatever the birth
                                    // date; Calcmeth F multiplies DAY by it.
                                    numChildLve += 1;
                                    if (ChildCountries == "")
                                        ChildCountries = strCountry;
                                    else
                                    {
                                        // ChildCountries keeps each child nationality once.
                                        if (!Str.Contains(ChildCountries, strCountry, ','))
                                            ChildCountries = ChildCountries + "," + strCountry;
                                    }
                                }
                            }
                            // No eligible child, or none of the required CHILD_NATIONALITY, makes
                            // the employee not eligible.
                            if (numChildLve == 0)
                                blnEffectOp = true;
                            else if (ChildNationality != "" && !Str.Contains(ChildCountries, ChildNationality, ','))
                                blnEffectOp = true;
                        }
                        else
                            blnEffectOp = true;
                    }
                    #endregion
                }
                else
                {
                    // The table is disposed before the profile error, the same as on the success
                    // path.
                    dt.Dispose();
                    ErrMsg = "Please set leave profile for default.";
                    return false;
                }
                dt.Dispose();
            }
            catch
            {
                // Any exception while reading the code row, the family rows or the child checks
                // ends here with the code settings message.
                ErrMsg = "#error : Leave Adapter - get code settings.";
                return false;
            }

            // MATE requires at least one birth counted inside the leave window.
            if ((LeaveType == "MATE") && (cntChild == 0))
                blnEffectOp = true;

            #region "Leave on Perpetual Rule"

            // Perpetual leave: any day or hour booked before the leave start shows an existing
            // record, so the employee is not treated as a new hire for this leave.
            if (LeaveInd == "2")
            {
                // The perpetual check asks for the summed DAY and HOUR of this code's earlier
                // transactions in a single row.
                DataTable dt1 = new DataTable();
                if (!OpenTableLeavTrx(ref DbConn, "sum(DAY) as DAY, sum(HOUR) as HOUR"
                    , "'Y','c'", sEmpNo, sLeaveCode, LeaveStart.AddDays(-1).ToString("yyyy-MM-dd"), "", ref dt1, 25))
                {
                    ErrMsg = "Perpetual checking error.";
                    return false;
                }
                if (dt1.Rows.Count > 0)
                {
                    // Either sum counts: a positive day total or a positive hour total marks the
                    // employee. Null sums fail IsDouble and leave the flag unchanged.
                    if ((MiscExtensions.IsDouble(dt1.Rows[0][0]) && Extensions.ToDouble(dt1.Rows[0][0]) > 0) ||
                        (MiscExtensions.IsDouble(dt1.Rows[0][1]) && Extensions.ToDouble(dt1.Rows[0][1]) > 0))
                    {
                        blnEffectOp = true; //if existing record - not a new hired
                    }
                }
            }

            #endregion

            // Spouse lookup only for SHAR with a qualifying child. blnSpouse later shifts month-1
            // entitlement.
            if (LeaveType == "SHAR" & blnShareCovidLeave)
            {
                // The spouse query keeps only spouses with a birth date and sets the SharedPL
                // filter. Any row at all counts as a spouse.
                Family f = new Family();
                FamilyItem fi = new FamilyItem();
                DataTable dttable2 = new DataTable();
                fi.ViewTable = "BIRTH_DATE";
                fi.Relationship = "SPOUSE";
                fi.BirthDate = "NOTNULL";
                fi.EmpNo = sEmpNo;
                fi.SharedPL = true;
                if (!f.Open(ref DbConn, fi, ref dttable2))
                {
                    // A failed spouse read passes the helper's message on and stops the run.
                    ErrMsg = f.ErrMsg;
                    return false;
                }
                if (dttable2.Rows.Count > 0)
                    blnSpouse = true;
                dttable2.Clear();
                dttable2.Dispose();
            }

            #region "Promote to OIL leave start"

            // Codes in the OIL list are also recalculated through CalculateOIL. A failure there
            // stops this run.
            if (Str.Contains(ELeaveSession.OILLvCode, sLeaveCode, ','))
            {
                // CalculateOIL gets the code, the session ROLvCode, Method and the stored
                // termination text. TermDate is applied only further down, so this call never sees
                // the override.
                LeaveClass l = new LeaveClass();
                l.ddlLeaveCode = sLeaveCode;
                l.ROLvCode = ELeaveSession.ROLvCode;
                l.lblMethod = Method;
                l.lblTerminationDate = strTerminationDate;
                if (!CalculateOIL(ref DbConn, sEmpNo, sYear, l))
                {
                    ErrMsg = "#error : Leave Adapter - recalculate oil.";
                    return false;
                }
                l = null;
            }

            #endregion

            #region "Leave Group Set Checking"
            //Get Leave Group Code 
            try
            {
                // The group lookup asks for a code whose N1CLAIM names this code, the reverse of
                // the N1CLAIM recalculation above. Only the CODE column is read.
                DataTable dt = new DataTable();
                int rst = 0;
                LeaveClass l = new LeaveClass();
                l.Company = CompanyCode;
                l.LeaveScheme = EmpLeaveScheme;
                l.N1Claim = sLeaveCode;
                l.Field = " [CODE] ";
                if (!GetDRCode(ref DbConn, ref dt, l, ref rst)) return false;
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // Only the first matching code is kept; its taken leave is later summed
                    // together with this code's taken leave.
                    dblMaxTake = dr["CODE"].ToString().Trim();
                }
                // An empty result leaves dblMaxTake empty, so taken leave is read for this code
                // alone.
                dt.Dispose();
            }
            catch
            {
                ErrMsg = "#error : Leave Adapter - get leave group settings.";
                return false;
            }
            #endregion

            // HIRED_DATE was already parsed above, so a value that is not a date fails there and
            // is reported as a settings error before this check.
            if (Misc.IsDateTime(strHired.Trim()))
            {
                // HireDate is parsed again here because this check sits apart from the settings
                // read; the earlier parse has already proved the text is a date.
                HireDate = Convert.ToDateTime(strHired.Trim());
                // The CHANGE_DATE replaces the hire date for ANNU unless UseEffAnnu is "2". It
                // also replaces it for every code when UseEffAnnu is "1" or "3", and when it is
                // "2" with no old leave scheme.
                if ((sLeaveCode == "ANNU" && ELeaveSession.UseEffAnnu != "2") || ELeaveSession.UseEffAnnu == "1" || (ELeaveSession.UseEffAnnu == "2" && string.IsNullOrEmpty(OldLvScheme)) || ELeaveSession.UseEffAnnu == "3")
                {
                    // A CHANGE_DATE that is not a date leaves the hire date as read, even when the
                    // rule would use it.
                    if (Misc.IsDateTime(strChanged))
                        HireDate = Convert.ToDateTime(strChanged.Trim());
                }
                // Terminate starts at LeaveEnd and only moves earlier for a termination inside the
                // window.
                Terminate = LeaveEnd;
                if (Misc.IsDateTime(TermDate))
                {
                    // TermDate, when it is a date, replaces the stored termination text. It
                    // therefore drives the termination-month rate and day counts below, but not
                    // the earlier OIL call.
                    strTerminationDate = Extensions.ToDateTime(TermDate).ToString("yyyy-MM-dd");
                }
                if (Misc.IsDateTime(strTerminationDate))
                {
                    // Termination keeps the parsed date even when it falls outside the window.
                    // Each later use of it also requires blnTargetDateLive.
                    Termination = Convert.ToDateTime(strTerminationDate);
                    // A termination inside the leave window shortens the year. One outside the
                    // window leaves Terminate at LeaveEnd.
                    if (LeaveEnd >= Termination && Termination >= LeaveStart)
                    {
                        Terminate = Convert.ToDateTime(strTerminationDate);
                        blnTargetDateLive = true;//Targeted Employee's Termination Date <= Leave Set End Date And  Termination Date >= Leave Set Start Date
                    }
                }
                // blnPromoted here means hired strictly inside the leave window.
                if (LeaveEnd > HireDate && HireDate > LeaveStart)
                    blnPromoted = true;
                // daysPromoted starts as the service from HireDate, possibly replaced by
                // CHANGE_DATE, to Terminate. The allocation loop recomputes it for each month.
                daysPromoted = DateUtil.GetDateDiff(HireDate, Terminate);
            }
            else
            {
                ErrMsg = "Please check " + sEmpNo + " hired date.";
                return false;
            }

            // This first delete's result is ignored. The final delete before the inserts is
            // checked.
            if (!DeleteTableEmpLvtx(ref DbConn, sYear, sLeaveCode, sEmpNo, 1)) { }

            // ReSetAdjuEmpEnt receives the hire date after any CHANGE_DATE substitution and the
            // current window. Its result is ignored, like the delete before it.
            if (!ReSetAdjuEmpEnt(ref DbConn, sEmpNo, HireDate, LeaveStart, LeaveEnd, sLeaveCode, sYear, Method)) { }

            ///////////////////// set entitlement ///////////////
            try
            {
                if (!blnNewEP)
                {
                    ////Get current leave full entitlement
                    DataTable dttable1 = new DataTable();
                    try
                    {
                        // The employee's entitlement row for this year supplies FULL, the starting
                        // yearly rate for the prorate-method path.
                        prorateCheck = OpenTableEmpEnt(ref DbConn, sYear, sEmpNo, sLeaveCode, ref dttable1, 3);
                        if (!prorateCheck)
                            return false;

                        if (dttable1.Rows.Count > 0)
                        {
                            DataRow dr = dttable1.Rows[0];
                            // A missing row or a non-numeric FULL leaves dblFullEnt at 0, so
                            // months with a rate start from 0 before the allocation lookup fills
                            // them.
                            if (Misc.IsDouble(dr["FULL"].ToString().Trim()))
                                dblFullEnt = Convert.ToDouble(dr["FULL"].ToString().Trim());
                            else
                                dblFullEnt = 0;
                        }
                        dttable1.Dispose();
                    }
                    catch
                    {
                        ErrMsg = "#error : Leave Adapter - get empent settings";
                        return false;
                    }

                    #region "Leave calculation process"

                    // A code counts as sick or hospital leave by its own code, by membership of
                    // the session lists, or by its LEAVE_TYPE.
                    bool blnSickLeave = sLeaveCode == "SICK" || Str.Contains(ELeaveSession.SickLv, sLeaveCode, ',') || LeaveType == "SICK";
                    bool blnHospLeave = sLeaveCode == "HOSP" || Str.Contains(ELeaveSession.HospLv, sLeaveCode, ',') || LeaveType == "HOSP";

                    // Tier path: sick or hospital leave with METHOD_C_A H, any code with
                    // METHOD_C_A Y, any code with a CALCMETH, or sick leave with METHOD_C_A S.
                    // Everything else goes through the prorate-method path below.
                    if (((blnSickLeave || blnHospLeave) && Method_C_A == "H") || Method_C_A == "Y" || !string.IsNullOrEmpty(Calcmeth)
                        || (blnSickLeave && Method_C_A == "S"))
                    {
                        // Up to 30 tiers are kept. iMonth holds service thresholds in months, and
                        // dblEnt holds the cumulative entitlement reached at each one. iCnt is the
                        // last filled index, with -1 meaning none yet. ChkDay 31 builds PeriodMid,
                        // which the clamp below turns into the hire month's last day.
                        int[] iMonth = new int[30];
                        double[] dblEnt = new double[30];
                        int iCnt = -1;
                        int ChkDay = 31;

                        // A CALCMETH code wins over the allocation table. Each letter sets fixed
                        // tiers, and several are gated on the SING citizenship of the last child
                        // or of any eligible child.
                        if (!string.IsNullOrEmpty(Calcmeth))
                        {
                            if (Calcmeth.Trim() == "A")
                            {
                                // In the fixed Calcmeth forms, a single tier at a 2-month
                                // threshold with a set amount. F, G and H use threshold 0, so they
                                // apply from the start.
                                iMonth[0] = 2;
                                dblEnt[0] = 2;
                                iCnt = 0;
                            }
                            else if (Calcmeth.Trim() == "B")
                            {
                                // strCountry is the last child's citizenship, so B gives 3 only
                                // when that child is SING. Otherwise, including codes without
                                // child rules, it gives 2.
                                if (strCountry == "SING")
                                {
                                    dblEnt[0] = 3;
                                }
                                else
                                {
                                    dblEnt[0] = 2;
                                }
                                iMonth[0] = 2;
                                iCnt = 0;
                            }
                            else if (Calcmeth.Trim() == "C")
                            {
                                // C and D give entitlement only through a last child who is SING.
                                // Any other case marks the employee not eligible and leaves iCnt
                                // at -1.
                                if (strCountry == "SING")
                                {
                                    dblEnt[0] = 3;
                                    iMonth[0] = 2;
                                    iCnt = 0;
                                }
                                else blnEffectOp = true; //if 'blnEffectOp' is TRUE means this employee not eligible to this leave
                            }
                            else if (Calcmeth.Trim() == "K")
                            {
                                // K and J compare the age of the last child, or of the last SING
                                // child, with 7. An age of 7 or more gives 2. A younger child
                                // gives 3 under K and 4 under J.
                                if (strCountry == "SING")
                                {
                                    // dblChildAge is the age of the last child read in the family
                                    // loop.
                                    if (dblChildAge >= 7)
                                    {
                                        dblEnt[0] = 2;
                                        iMonth[0] = 2;
                                        iCnt = 0;
                                    }
                                    else
                                    {
                                        dblEnt[0] = 3;
                                        iMonth[0] = 2;
                                        iCnt = 0;
                                    }
                                }
                                else
                                {
                                    // A non-matching employee nationality still qualifies through
                                    // any child flagged by blnSingChild. dblAccChildLvEnt holds
                                    // the age of the last such child.
                                    if (blnSingChild)
                                    {
                                        if (dblAccChildLvEnt >= 7)
                                        {
                                            dblEnt[0] = 2;
                                            iMonth[0] = 2;
                                            iCnt = 0;
                                        }
                                        else
                                        {
                                            dblEnt[0] = 3;
                                            iMonth[0] = 2;
                                            iCnt = 0;
                                        }
                                    }
                                    else blnEffectOp = true;
                                }
                            }
                            else if (Calcmeth.Trim() == "D")
                            {
                                if (strCountry == "SING")
                                {
                                    dblEnt[0] = 4;
                                    iMonth[0] = 2;
                                    iCnt = 0;
                                }
                                else blnEffectOp = true; //if 'blnEffectOp' is TRUE means this employee not eligible to this leave
                            }
                            else if (Calcmeth.Trim() == "J")
                            {
                                if (strCountry == "SING")
                                {
                                    if (dblChildAge >= 7)
                                    {
                                        dblEnt[0] = 2;
                                        iMonth[0] = 2;
                                        iCnt = 0;
                                    }
                                    else
                                    {
                                        dblEnt[0] = 4;
                                        iMonth[0] = 2;
                                        iCnt = 0;
                                    }
                                }
                                else
                                {
                                    if (blnSingChild)
                                    {
                                        if (dblAccChildLvEnt >= 7)
                                        {
                                            dblEnt[0] = 2;
                                            iMonth[0] = 2;
                                            iCnt = 0;
                                        }
                                        else
                                        {
                                            dblEnt[0] = 4;
                                            iMonth[0] = 2;
                                            iCnt = 0;
                                        }
                                    }
                                    else blnEffectOp = true;
                                }
                            }
                            else if (Calcmeth.Trim() == "E")
                            {
                                // E gives 8 times the weekly work days. Example: 5.5 days gives
                                // 44.
                                dblEnt[0] = 8 * dblWorkDays;
                                // The threshold of 2 months applies here as in the other fixed
                                // forms, so a hire on the 1st does not shift it, because a single
                                // tier is never shifted.
                                iMonth[0] = 2;
                                iCnt = 0;
                            }
                            else if (Calcmeth.Trim() == "F")
                            {
                                // F gives DAY per eligible child, capped at 4. Example: 3 children
                                // at 2 days gives 6, held to 4.
                                dblEnt[0] = numChildLve * dblDay;
                                if (dblEnt[0] > 4)
                                    dblEnt[0] = 4;
                                iMonth[0] = 0;
                                iCnt = 0;
                            }
                            else if (Calcmeth.Trim() == "G")
                            {
                                // G gives 6 when any eligible child is SING and 2 otherwise, from
                                // threshold 0.
                                if (Str.Contains(ChildCountries, "SING", ','))
                                    dblEnt[0] = 6;
                                else dblEnt[0] = 2;

                                iMonth[0] = 0;
                                iCnt = 0;
                            }
                            else if (Calcmeth.Trim() == "H")
                            {
                                // H gives DAY from threshold 0.
                                dblEnt[0] = dblDay;
                                if (LeaveType == "EPAT" & blnShareCovidLeave)
                                {
                                    // For EPAT with qualifying shared leave, the weekly work days
                                    // win when larger than DAY. Example: DAY 5 and 6 work days
                                    // give 6.
                                    if (dblWorkDays > dblDay)
                                        dblEnt[0] = dblWorkDays;
                                }
                                iMonth[0] = 0;
                                iCnt = 0;
                            }
                            else if (Calcmeth.Trim() == "L")
                            {
                                // L reads prorate detail rows for this scheme, company, year and
                                // code. A failed read marks the employee not eligible instead of
                                // stopping the run.
                                DataTable dtProrateDetail = new DataTable();
                                if (GetDrProrateDetail(ref DbConn, ref dtProrateDetail, EmpLeaveScheme, CompanyCode, sYear, sLeaveCode))
                                {
                                    // dtNew stays empty when none of the three filters finds rows,
                                    // which marks the employee not eligible below.
                                    DataTable dtNew = new DataTable();

                                    // Prorate detail is chosen by the first match: a
                                    // child-nationality row (WHOSE_NAT=1) against the last child
                                    // read, then an employee-nationality row (WHOSE_NAT=2), then
                                    // rows with no nationality.
                                    DataRow[] drNew = dtProrateDetail.Select("WHOSE_NAT=1 AND NATIONALITY='" + strCountry + "'");
                                    if (drNew.Length != 0) dtNew = ProrateDetail(drNew.CopyToDataTable(), LeaveType, dblChildAge, DOB, SpecifyDate);
                                    else
                                    {
                                        drNew = dtProrateDetail.Select("WHOSE_NAT=2 AND NATIONALITY='" + Country + "'");
                                        if (drNew.Length != 0) dtNew = ProrateDetail(drNew.CopyToDataTable(), LeaveType, dblChildAge, DOB, SpecifyDate);
                                        else
                                        {
                                            drNew = dtProrateDetail.Select("WHOSE_NAT is null or WHOSE_NAT=0");
                                            if (drNew.Length != 0) dtNew = ProrateDetail(drNew.CopyToDataTable(), LeaveType, dblChildAge, DOB, SpecifyDate);
                                        }
                                    }
                                    // No detail rows from any of the three filters marks the
                                    // employee not eligible.
                                    if (dtNew.Rows.Count == 0) blnEffectOp = true;
                                    if (!blnEffectOp)
                                    {
                                        // iMax and iValue of -1 mean there is no termination cap;
                                        // every non-empty row then becomes a tier.
                                        int iMax = -1;
                                        double iValue = -1;
                                        // With a termination inside the year, the last PRORATE=2
                                        // row whose month count the employee completes before
                                        // Terminate sets a cap. The cap is iMax months and iValue
                                        // entitlement, with UNIT 1 meaning per working day.
                                        // Service is counted from the hire date when hired within
                                        // the year, otherwise from LeaveStart.
                                        if (blnTargetDateLive)
                                        {
                                            iMax = 0;
                                            iValue = 0;
                                            // Only PRORATE=2 rows set the termination cap. Other
                                            // rows are tiers.
                                            drNew = dtNew.Select("PRORATE=2");
                                            // The scan keeps overwriting, so the last PRORATE=2
                                            // row whose month count fits before Terminate sets the
                                            // cap.
                                            if (drNew.Length != 0)
                                            {
                                                foreach (DataRow dr2 in drNew.CopyToDataTable().Rows)
                                                {
                                                    bool blnWithin;
                                                    if (blnPromoted)
                                                        blnWithin = HireDate.AddMonths(Extensions.ToInt(dr2["NO_OF_MONTHS"])).AddDays(-1) <= Terminate;
                                                    else
                                                        blnWithin = LeaveStart.AddMonths(Extensions.ToInt(dr2["NO_OF_MONTHS"])).AddDays(-1) <= Terminate;
                                                    if (blnWithin)
                                                    {
                                                        iMax = Extensions.ToInt(dr2["NO_OF_MONTHS"]);
                                                        iValue = Extensions.ToDouble(dr2["ENTITLEMENT"]);
                                                        // UNIT 1 converts a per-day figure into a
                                                        // weekly-work-days figure.
                                                        if (!string.IsNullOrEmpty(dr2["UNIT"].ToString()))
                                                        {
                                                            if (Extensions.ToInt(dr2["UNIT"]) == 1)
                                                                iValue = iValue * dblWorkDays;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Tier rows come from the PRORATE<>2 rows. Rows with both
                                        // months and entitlement at 0 are skipped.
                                        drNew = dtNew.Select("PRORATE<>2");
                                        if (drNew.Length != 0)
                                        {
                                            foreach (DataRow dr2 in drNew.CopyToDataTable().Rows)
                                            {
                                                if (Extensions.ToInt(dr2["NO_OF_MONTHS"]) != 0 || Extensions.ToDouble(dr2["ENTITLEMENT"]) > 0)
                                                {
                                                    // With no termination cap, every non-empty row
                                                    // becomes a tier. With a cap, only rows within iMax
                                                    // months are kept, and each is limited to iValue.
                                                    if ((iMax == -1 && iValue < 0) || (Extensions.ToInt(dr2["NO_OF_MONTHS"]) <= iMax))
                                                    {
                                                        // Tiers fill in the order the rows come back, and
                                                        // the allocation loop treats index 0 as the lowest
                                                        // threshold and iCnt as the highest.
                                                        iCnt++;
                                                        iMonth[iCnt] = Extensions.ToInt(dr2["NO_OF_MONTHS"]);
                                                        dblEnt[iCnt] = Extensions.ToDouble(dr2["ENTITLEMENT"]);
                                                        if (!string.IsNullOrEmpty(dr2["UNIT"].ToString()))
                                                        {
                                                            if (Extensions.ToInt(dr2["UNIT"]) == 1)
                                                                dblEnt[iCnt] = dblEnt[iCnt] * dblWorkDays;
                                                        }
                                                        // Example: a cap of 10 and a tier of 14 hold that
                                                        // tier to 10. A negative iValue means no cap, so the
                                                        // tier is kept as it is.
                                                        if (iValue >= 0 && dblEnt[iCnt] > iValue)
                                                            dblEnt[iCnt] = iValue;
                                                    }
                                                }
                                            }
                                        }
                                        // When every tier ended up empty, the cap itself becomes
                                        // the single tier.
                                        if (blnTargetDateLive)
                                        {
                                            if (iMonth[0] == 0 && dblEnt[0] == 0 && iMonth[1] == 0 && dblEnt[1] == 0)
                                            {
                                                iCnt++;
                                                // With iCnt still at -1, the increment makes the cap
                                                // tier index 0.
                                                iMonth[0] = iMax;
                                                dblEnt[0] = iValue;
                                            }
                                        }
                                        // Eligible only if at least one tier was set.
                                        blnEffectOp = (iCnt == -1);//if 'blnEffectOp' is TRUE means this employee not eligible to this leave
                                    }
                                }
                                else
                                {
                                    blnEffectOp = true;//if 'blnEffectOp' is TRUE means this employee not eligible to this leave
                                }
                            }
                        }
                        else
                        {
                            #region "Leave Prorate Allocation"
                            try
                            {
                                // Without CALCMETH, tiers come from the prorate allocation table
                                // for this scheme, company, year and code, matched by Country and
                                // strCountry.
                                bool blnDefault = true;
                                DataTable dt = new DataTable();
                                prorateCheck = GetDRProrateAllocate(ref DbConn, ref dt, EmpLeaveScheme, CompanyCode, sYear, sLeaveCode, Country, strCountry, ref blnDefault);
                                if (!prorateCheck)
                                    return false;

                                // The tier loop treats index 0 as the lowest threshold and iCnt as
                                // the highest, so these rows must come back in rising order of
                                // NO_OF_MONTHS.
                                if (dt.Rows.Count > 0)
                                {
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        // Rows with both months and entitlement at zero are not
                                        // tiers and are skipped.
                                        if (Convert.ToInt32(dr["NO_OF_MONTHS"].ToString().Trim()) != 0 || Convert.ToInt32(dr["ENTITLEMENT"].ToString().Trim()) != 0)
                                        {
                                            iCnt++;
                                            iMonth[iCnt] = Convert.ToInt32(dr["NO_OF_MONTHS"].ToString().Trim());
                                            dblEnt[iCnt] = Convert.ToDouble(dr["ENTITLEMENT"].ToString().Trim());
                                        }
                                    }
                                }
                                // No usable rows leave iCnt at -1. The sick and hospital defaults
                                // then apply; any other code stops the run.
                                if (iCnt == -1)
                                {
                                    if ((sLeaveCode == "SICK" || Str.Contains(ELeaveSession.SickLv, sLeaveCode, ',')) || LeaveType == "SICK")
                                    {
                                        // The sick defaults give 5, 8, 11 and 14 at 3, 4, 5 and 6
                                        // months of service.
                                        iMonth[0] = 3; iMonth[1] = 4; iMonth[2] = 5; iMonth[3] = 6;
                                        dblEnt[0] = 5; dblEnt[1] = 8; dblEnt[2] = 11; dblEnt[3] = 14;
                                        iCnt = 3;
                                    }
                                    // Default tiers apply only when no prorate allocation row is
                                    // set. Both the SICK and HOSP checks run, so a code matching
                                    // both ends with the HOSP tiers.
                                    if ((sLeaveCode == "HOSP" || Str.Contains(ELeaveSession.HospLv, sLeaveCode, ',')) || LeaveType == "HOSP")
                                    {
                                        // The hospital defaults give 15, 30, 45 and 60 at the same
                                        // thresholds.
                                        iMonth[0] = 3; iMonth[1] = 4; iMonth[2] = 5; iMonth[3] = 6;
                                        dblEnt[0] = 15; dblEnt[1] = 30; dblEnt[2] = 45; dblEnt[3] = 60;
                                        iCnt = 3;
                                    }
                                    // A non-sick, non-hospital code with no allocation rows is a
                                    // configuration error.
                                    if (iCnt == -1)
                                    {
                                        ErrMsg = "Please set prorate allocation for default.";
                                        return false;
                                    }
                                }
                            }
                            catch
                            {
                                // Any exception while reading or converting allocation rows ends
                                // here.
                                ErrMsg = "#error : Leave Adapter - get Prorate Allocation";
                                return false;
                            }
                            #endregion
                        }

                        // An employee who joins on the 1st reaches each service threshold one
                        // month sooner, so every positive threshold is lowered by 1. Example:
                        // {3,4,5,6} becomes {2,3,4,5}.
                        if (HireDate.Day == 1) //if join on the first of month
                        {
                            // A single tier, with iCnt 0, is not shifted, so the fixed Calcmeth
                            // forms keep their 2-month or 0-month threshold even for a hire on the
                            // 1st.
                            if (iCnt > 0)
                            {
                                // Unused entries hold 0 and are left alone by the positive test,
                                // so all 30 slots can be walked safely.
                                for (int i = 0; i < iMonth.Length; i++)
                                {
                                    if (iMonth[i] > 0)
                                        iMonth[i] -= 1;
                                }

                                // A first threshold below zero is dropped together with its
                                // entitlement, so tier 0 stays the lowest one that applies.
                                if (iMonth[0] < 0)//check for start month
                                {
                                    List<int> itemsM = iMonth.ToList();
                                    itemsM.RemoveAt(0);
                                    iMonth = itemsM.ToArray();
                                    List<double> itemsD = dblEnt.ToList();
                                    itemsD.RemoveAt(0);
                                    dblEnt = itemsD.ToArray();
                                    iCnt = iCnt - 1;
                                }
                            }
                        }

                        // The hire month's first day, clamped 31st and last day anchor the
                        // threshold windows. AddMonths keeps a month-end anchor at the end of a
                        // shorter month, so 30 Nov plus 3 months is 29 Feb in a leap year.
                        PeriodStart = new DateTime(HireDate.Year, HireDate.Month, 1);
                        try
                        {
                            // ChkDay is 31, so building this date throws in shorter months. The
                            // catch falls back to the month's last day, for example 28 for
                            // February in a common year.
                            PeriodMid = new DateTime(HireDate.Year, HireDate.Month, ChkDay);
                        }
                        catch
                        {
                            // The clamp uses the helper's last-day figure for the hire month, for
                            // example 30 for June.
                            PeriodMid = new DateTime(HireDate.Year, HireDate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(HireDate.Year, HireDate.Month)));
                        }
                        checkLast = new DateTime(HireDate.Year, HireDate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(HireDate.Year, HireDate.Month)));
                        try
                        {
                            // The anniversary day moved into the leave start month. A hire day
                            // missing from that month, such as the 31st against February, clamps
                            // to the month's last day.
                            CheckDate = new DateTime(LeaveStart.Year, LeaveStart.Month, HireDate.Day);
                        }
                        catch
                        {
                            CheckDate = new DateTime(LeaveStart.Year, LeaveStart.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(LeaveStart.Year, LeaveStart.Month)));
                        }

                        //BELOW IS THE MAIN CALCULATION PROCESS
                        if (!blnNewEP && !blnEffectOp)
                        {
                            // Tier allocation over the 12 months. Month 1 gets the full amount of
                            // the tier already reached. A later month that crosses a threshold
                            // gets only the step from the previous tier. Example with the SICK
                            // defaults 5/8/11/14: crossing the 4-month threshold in month 3 gives
                            // that month 8 - 5 = 3.
                            for (int i = 1; i <= 12; i++)
                            {
                                // Example with the sick defaults, a hire on 10 Nov 2023 and a year
                                // from 1 Jan 2024: PeriodStart is 1 Nov, and PeriodMid and
                                // checkLast are 30 Nov. Jan 10 falls in no window, so month 1 gets
                                // 0. Feb 10 falls in the 3-month window, 1 to 29 Feb, giving 5.
                                // Mar 10, Apr 10 and May 10 fall in the 4, 5 and 6-month windows,
                                // adding 3 each. From Jun 10 the top test holds and adds nothing,
                                // so the year totals 14.
                                dblEntitlement[i - 1] = 0;
                                if (LeaveType == "CHILD" && HireDate.AddMonths(3) < LeaveStart && !blnPromoted && !blnTargetDateLive)
                                {
                                    // A CHILD leave employee hired more than 3 months before the
                                    // leave start, with no hire or termination inside the year,
                                    // gets the highest tier once, in month 1.
                                    if (i == 1) dblEntitlement[i - 1] = dblEnt.Max();
                                }
                                else if ((CheckDate >= PeriodStart.AddMonths(iMonth[iCnt] + 1) && CheckDate.Day <= ChkDay)
                                    || (CheckDate > PeriodMid.AddMonths(iMonth[iCnt] + 2) && CheckDate.Day > ChkDay))
                                {
                                    // Past the month after the top threshold, the top tier is
                                    // already earned: month 1 takes it whole, and later months add
                                    // nothing because the tier cannot rise further.
                                    if (i == 1) dblEntitlement[i - 1] = dblEnt[iCnt];
                                }
                                else if ((CheckDate <= PeriodMid.AddMonths(iMonth[0]) && CheckDate >= PeriodStart.AddMonths(iMonth[0]))
                                    || (CheckDate > PeriodMid.AddMonths(iMonth[0] + 1) && CheckDate <= checkLast.AddMonths(iMonth[0] + 1)))
                                {
                                    // Inside the first threshold's window the month gains the
                                    // whole first tier, which is the step up from nothing.
                                    dblEntitlement[i - 1] = dblEnt[0];
                                }
                                else
                                {
                                    // Higher tiers add only the step from the tier below. The
                                    // first window that matches ends the search.
                                    for (int j = 1; j <= iCnt; j++)
                                    {
                                        if ((CheckDate <= PeriodMid.AddMonths(iMonth[j]) && CheckDate >= PeriodStart.AddMonths(iMonth[j]))
                                            || (CheckDate > PeriodMid.AddMonths(iMonth[j] + 1) && CheckDate <= checkLast.AddMonths(iMonth[j] + 1)))
                                        {
                                            if (i == 1) dblEntitlement[i - 1] = dblEnt[j];
                                            else dblEntitlement[i - 1] = dblEnt[j] - dblEnt[j - 1];
                                            break;
                                        }
                                        // CheckDate past a tier's month-end in month 1 means that
                                        // tier is already earned, so month 1 starts at that tier's
                                        // amount.
                                        if (CheckDate > checkLast.AddMonths(iMonth[j]) && i == 1)
                                            dblEntitlement[i - 1] = dblEnt[j];
                                        else if (CheckDate > checkLast.AddMonths(iMonth[j - 1]) && i == 1)
                                            dblEntitlement[i - 1] = dblEnt[j - 1];
                                    }
                                }
                                // CheckDate keeps the hire day and steps one month at a time
                                // through the leave year. AddMonths clamps a missing day to a
                                // shorter month's end, and the clamped day then carries on, so 31
                                // Jan becomes 29 Feb and then 29 Mar.
                                CheckDate = CheckDate.AddMonths(1);
                            }
                        }
                    }
                    else
                    {
                        // Non-ANNU codes without entitlement levels get a flat DAY in every month
                        // under the F method. A DAY of zero or less returns true without writing
                        // any rows.
                        if (sLeaveCode != "ANNU" && (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0"))
                        {
                            if (dblDay <= 0)
                                return true;
                            // Forcing F sends this flat amount through the F branch further down,
                            // which turns the monthly DAY into a yearly figure and grants it in
                            // the first month. It also makes the taken query use the
                            // year-and-month form.
                            ProrateMethod = "F";
                            for (int i = 0; i < 12; i++)
                            {
                                if (dblDay > 0)
                                {
                                    dblTotalEntitlement[i] = dblDay;
                                    // A rate of 1 in every month marks the whole year as earned,
                                    // so no hire or termination proration applies here.
                                    dblMonthRate[i] = 1;
                                }
                            }
                        }
                        else
                        {
                            if (ProrateMethod == "A" || ProrateMethod == "B" || ProrateMethod == "Z" || ProrateMethod == "0" || ProrateMethod == "-" || ProrateMethod == "+")
                            {//Instead New Prorate
                                // These methods run the leave year from the hire anniversary.
                                // Example: LeaveStart 2024-01-01 and hire 2019-07-15 give
                                // 2024-07-15 to 2025-07-14. Terminate resets to the new end.
                                LeaveStart = new DateTime(LeaveStart.Year, HireDate.Month, Math.Min(HireDate.Day, DateTime.DaysInMonth(LeaveStart.Year, HireDate.Month)));
                                LeaveEnd = LeaveStart.AddYears(1);
                                LeaveEnd = LeaveEnd.AddDays(-1);
                                Terminate = LeaveEnd;
                            }
                            // The rate methods build dblMonthRate month by month from the hire and
                            // termination dates. The methods left out of this list, D, C, E, 0, 4,
                            // 5, 6, - and +, take their rates from day counts further down.
                            if (ProrateMethod == "M" || ProrateMethod == "N" || ProrateMethod == "F" || ProrateMethod == "Y" || ProrateMethod == "J" || ProrateMethod == "S" || ProrateMethod == "W"
                                || ProrateMethod == "1" || ProrateMethod == "2" || ProrateMethod == "3" || ProrateMethod == "7" || ProrateMethod == "8" || ProrateMethod == "9" ||
                                ProrateMethod == ":" || ProrateMethod == "B" || ProrateMethod == "Z" || ProrateMethod == "$" || ProrateMethod == "A")
                            {
                                try
                                {
                                    // Order matters. A hire date inside the window must be handled
                                    // last, because it overrides the all-0 and all-1 rates.
                                    if (LeaveEnd < HireDate)
                                    {
                                        // Hired after the window ends: no month earns anything.
                                        for (int i = 1; i <= 12; i++)
                                        {
                                            dblMonthRate[i - 1] = 0;
                                        }
                                    }
                                    // Hired before the window starts: every month is fully earned.
                                    // A hire exactly on LeaveStart falls to the next test instead.
                                    if (LeaveStart > HireDate)
                                    {
                                        for (int i = 1; i <= 12; i++)
                                        {
                                            dblMonthRate[i - 1] = 1;
                                        }
                                    }
                                    if (LeaveStart <= HireDate && HireDate <= LeaveEnd)
                                    {
                                        // A hire inside the window is treated as promoted for the
                                        // averaging branches below.
                                        blnPromoted = true;
                                        try
                                        {
                                            // CheckDate walks the window on the hire day of each
                                            // month, clamped to the last day when the first month
                                            // is shorter.
                                            CheckDate = new DateTime(LeaveStart.Year, LeaveStart.Month, HireDate.Day);
                                        }
                                        catch
                                        {
                                            CheckDate = new DateTime(LeaveStart.Year, LeaveStart.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(LeaveStart.Year, LeaveStart.Month)));
                                        }
                                        for (int i = 1; i <= 12; i++)
                                        {
                                            // Every month starts at full rate. The hire month and
                                            // the months before it are then reduced.
                                            dblMonthRate[i - 1] = 1;
                                            // Months are matched by month number only. CheckDate
                                            // visits twelve consecutive months, so each number
                                            // occurs once.
                                            if (CheckDate.Month == HireDate.Month)
                                            {
                                                // The fixed cut-off codes 15, 50 and 99 are handled
                                                // inline; any other value is looked up as a rule
                                                // set.
                                                if (strCutOffDate == "15")
                                                {
                                                    // Cut-off "15": a hire month with fewer than 15 days
                                                    // remaining earns no rate. Example: hired 20 Apr
                                                    // gives 30 + 1 - 20 = 11, so the rate is 0. For
                                                    // D/C/E those 11 days carry into dblNewepbf and the
                                                    // hire moves to 1 May.
                                                    if ((Convert.ToInt32(DateUtil.GetLastDatePeriod(HireDate.Year, HireDate.Month)) + 1 - HireDate.Day) < 15)
                                                    {
                                                        dblMonthRate[i - 1] = 0;
                                                        if (ProrateMethod == "D" || ProrateMethod == "C" || ProrateMethod == "E")
                                                        {
                                                            dblNewepbf = Convert.ToDouble(Convert.ToInt32(DateUtil.GetLastDatePeriod(HireDate.Year, HireDate.Month)) - HireDate.Day + 1);
                                                            HireDate = HireDate.AddMonths(1);
                                                            HireDate = new DateTime(HireDate.Year, HireDate.Month, 1);
                                                        }
                                                    }
                                                }
                                                else if (strCutOffDate == "50")
                                                {
                                                    // Cut-off "50": a hire after the 15th earns no rate
                                                    // for that month.
                                                    if (HireDate.Day > 15)
                                                    {
                                                        dblMonthRate[i - 1] = 0;
                                                        if (ProrateMethod == "D" || ProrateMethod == "C" || ProrateMethod == "E")
                                                        {
                                                            dblNewepbf = Convert.ToDouble(Convert.ToInt32(DateUtil.GetLastDatePeriod(HireDate.Year, HireDate.Month)) - HireDate.Day + 1);
                                                            HireDate = HireDate.AddMonths(1);
                                                            HireDate = new DateTime(HireDate.Year, HireDate.Month, 1);
                                                        }
                                                    }
                                                }
                                                else if (strCutOffDate == "99")
                                                {
                                                    // Hires on or before the 15th keep the full rate of
                                                    // 1 set at the top of the loop.
                                                    if (HireDate.Day > 15)
                                                    {
                                                        // Cut-off "99": a hire after the 15th earns half a
                                                        // month.
                                                        dblMonthRate[i - 1] = 0.5;
                                                    }
                                                }
                                                else
                                                {
                                                    // Any other cut-off value names a rule set. FIELD 1
                                                    // rows test the hire day: METHOD 1 uses days
                                                    // remaining including the hire day, and METHOD 2
                                                    // uses the day of the month. OP compares that figure
                                                    // with VALUE. The loop never breaks, so the last
                                                    // matching row sets ENT.
                                                    DataTable dt = new DataTable();
                                                    // A failed rule-set read stops the run at once.
                                                    prorateCheck = OpenTableQueryCutOff(ref DbConn, strCutOffDate, "1", ref dt, 2);
                                                    if (!prorateCheck)
                                                        return false;

                                                    foreach (DataRow dr in dt.Rows)
                                                    {
                                                        if (dr["FIELD"].ToString().Trim() == "1")
                                                        {
                                                            Boolean blnResult = false;
                                                            int intdate = 0;
                                                            if (dr["METHOD"].ToString().Trim() == "1")
                                                            {
                                                                intdate = Convert.ToInt32(DateUtil.GetLastDatePeriod(HireDate.Year, HireDate.Month)) - HireDate.Day + 1;
                                                            }
                                                            else if (dr["METHOD"].ToString().Trim() == "2")
                                                            {
                                                                intdate = HireDate.Day;
                                                            }
                                                            if (dr["OP"].ToString().Trim() == "=")
                                                            {
                                                                if (intdate == Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                    blnResult = true;
                                                            }
                                                            else if (dr["OP"].ToString().Trim() == ">")
                                                            {
                                                                if (intdate > Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                    blnResult = true;
                                                            }
                                                            else if (dr["OP"].ToString().Trim() == ">=")
                                                            {
                                                                if (intdate >= Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                    blnResult = true;
                                                            }
                                                            else if (dr["OP"].ToString().Trim() == "<")
                                                            {
                                                                if (intdate < Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                    blnResult = true;
                                                            }
                                                            else if (dr["OP"].ToString().Trim() == "<=")
                                                            {
                                                                if (intdate <= Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                    blnResult = true;
                                                            }
                                                            if (blnResult)
                                                            {
                                                                // ENT is taken as it stands, so a rule may set any
                                                                // rate. Rates outside 0 to 1 are reset to 1 only
                                                                // when a termination falls in the window.
                                                                dblMonthRate[i - 1] = Convert.ToDouble(dr["ENT"].ToString().Trim());
                                                                // For D/C/E a zero rate moves the hire date to the
                                                                // 1st of the next month, so the day counts start
                                                                // there.
                                                                if (dblMonthRate[i - 1] == 0 && (ProrateMethod == "D" || ProrateMethod == "C" || ProrateMethod == "E"))
                                                                {
                                                                    HireDate = HireDate.AddMonths(1);
                                                                    HireDate = new DateTime(HireDate.Year, HireDate.Month, 1);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (CheckDate < HireDate)
                                            {
                                                // Months before the hire month earn nothing.
                                                dblMonthRate[i - 1] = 0;
                                            }
                                            // CheckDate advances with the hire day kept, clamped
                                            // in shorter months.
                                            CheckDate = CheckDate.AddMonths(1);
                                        }
                                    }
                                }
                                catch
                                {
                                    // Exceptions in the hire-date rules, such as a non-numeric
                                    // VALUE or ENT in a cut-off row, end here.
                                    ErrMsg = "#error : Leave Adapter - checking Hired Date query";
                                    return false;
                                }
                                try
                                {
                                    // Termination adjustments apply only when a termination date
                                    // falls within the leave window.
                                    if (blnTargetDateLive && Misc.IsDateTime(strTerminationDate))
                                    {
                                        if (Terminate < LeaveStart)
                                        {
                                            for (int i = 1; i <= 12; i++)
                                            {
                                                dblMonthRate[i - 1] = 0;
                                            }
                                        }
                                        // The termination month is found by walking CheckDate on
                                        // the termination day from LeaveStart.
                                        if (LeaveStart <= Terminate && Terminate <= LeaveEnd)
                                        {
                                            try
                                            {
                                                // A termination day missing from the first month,
                                                // such as the 31st against February, is clamped to
                                                // that month's last day.
                                                CheckDate = new DateTime(LeaveStart.Year, LeaveStart.Month, Terminate.Day);
                                            }
                                            catch
                                            {
                                                CheckDate = new DateTime(LeaveStart.Year, LeaveStart.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(LeaveStart.Year, LeaveStart.Month)));
                                            }
                                            for (int i = 1; i <= 12; i++)
                                            {
                                                // Before termination handling, any rate outside 0..1
                                                // is reset to 1.
                                                if (dblMonthRate[i - 1] >= 0 && dblMonthRate[i - 1] <= 1)
                                                {
                                                }
                                                else
                                                    dblMonthRate[i - 1] = 1;
                                                if (CheckDate.Month == Terminate.Month)
                                                {
                                                    if (ProrateMethod == "W")
                                                    {
                                                        // The termination month's calendar is read from its
                                                        // first to its last day, to count worked days on
                                                        // each side of the termination date.
                                                        DateTime firstDate = new DateTime(Terminate.Year, Terminate.Month, 1);
                                                        DateTime lastDate = new DateTime(Terminate.Year, Terminate.Month, DateTime.DaysInMonth(Terminate.Year, Terminate.Month));

                                                        DataTable dtEmpCld2 = new DataTable();
                                                        prorateCheck = OpenTableEmpCld(ref DbConn, sEmpNo, firstDate.ToString("yyyy-MM-dd"), lastDate.ToString("yyyy-MM-dd"), ref dtEmpCld2, 1);
                                                        if (!prorateCheck)
                                                            return false;

                                                        Double F = dtEmpCld2.Select("DATE<='" + Terminate.ToString("yyyy-MM-dd") + "' and WORKCODE='F'").Length;
                                                        F = F + (dtEmpCld2.Select("DATE<='" + Terminate.ToString("yyyy-MM-dd") + "' and WORKCODE='H'").Length * 0.5);
                                                        Double FA = dtEmpCld2.Select("DATE>'" + Terminate.ToString("yyyy-MM-dd") + "' and WORKCODE='F'").Length;
                                                        FA = FA + (dtEmpCld2.Select("DATE>'" + Terminate.ToString("yyyy-MM-dd") + "' and WORKCODE='H'").Length * 0.5);

                                                        // W: the rate in the termination month is the share
                                                        // of worked days up to the termination date. F
                                                        // counts 1 and H counts 0.5. Example: 11 days up to
                                                        // it and 9 after give 11/20 = 0.55.
                                                        dblMonthRate[i - 1] = F / (F + FA);
                                                    }
                                                    else if (strCutOffDate == "50" || strCutOffDate == "15")
                                                    {
                                                        // Cut-offs "50" and "15": termination on or after
                                                        // the 15th keeps the month, earlier drops it.
                                                        if (Terminate.Day >= 15)
                                                            dblMonthRate[i - 1] = 1;
                                                        else dblMonthRate[i - 1] = 0;
                                                    }
                                                    else if (strCutOffDate == "99")
                                                    {
                                                        // Cut-off "99": termination before the 15th keeps
                                                        // half a month.
                                                        if (Terminate.Day >= 15)
                                                            dblMonthRate[i - 1] = 1;
                                                        else dblMonthRate[i - 1] = 0.5;
                                                    }
                                                    else
                                                    {
                                                        // Other cut-off codes read the same rule set as the
                                                        // hire-date rules, this time using its FIELD 2 rows.
                                                        DataTable dt = new DataTable();
                                                        prorateCheck = OpenTableQueryCutOff(ref DbConn, strCutOffDate, "1", ref dt, 2);
                                                        if (!prorateCheck)
                                                            return false;

                                                        foreach (DataRow dr in dt.Rows)
                                                        {
                                                            // FIELD 2 rows test the termination day, using the
                                                            // same METHOD and OP rules as the hire-day rows.
                                                            if (dr["FIELD"].ToString().Trim() == "2")
                                                            {
                                                                Boolean blnResult = false;
                                                                int intdate = 0;
                                                                if (dr["METHOD"].ToString().Trim() == "1")
                                                                {
                                                                    intdate = Convert.ToInt32(DateUtil.GetLastDatePeriod(Terminate.Year, Terminate.Month)) - Terminate.Day + 1;
                                                                }
                                                                else if (dr["METHOD"].ToString().Trim() == "2")
                                                                {
                                                                    intdate = Terminate.Day;
                                                                }
                                                                if (dr["OP"].ToString().Trim() == "=")
                                                                {
                                                                    if (intdate == Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                        blnResult = true;
                                                                }
                                                                else if (dr["OP"].ToString().Trim() == ">")
                                                                {
                                                                    if (intdate > Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                        blnResult = true;
                                                                }
                                                                else if (dr["OP"].ToString().Trim() == ">=")
                                                                {
                                                                    if (intdate >= Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                        blnResult = true;
                                                                }
                                                                else if (dr["OP"].ToString().Trim() == "<")
                                                                {
                                                                    if (intdate < Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                        blnResult = true;
                                                                }
                                                                else if (dr["OP"].ToString().Trim() == "<=")
                                                                {
                                                                    if (intdate <= Convert.ToInt32(dr["VALUE"].ToString().Trim()))
                                                                        blnResult = true;
                                                                }
                                                                if (blnResult)
                                                                {
                                                                    // As with the hire-date rules, every matching row
                                                                    // overwrites the rate, so the last matching row
                                                                    // wins.
                                                                    dblMonthRate[i - 1] = Convert.ToDouble(dr["ENT"].ToString().Trim());
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (CheckDate > Terminate)
                                                {
                                                    // Months after termination earn nothing.
                                                    dblMonthRate[i - 1] = 0;
                                                }
                                                CheckDate = CheckDate.AddMonths(1);
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // Exceptions in the termination rules, including a failed rule
                                    // conversion or calendar read, end here.
                                    ErrMsg = "#error : Leave Adapter - checking Termination Date Query";
                                    return false;
                                }
                            }
                            // Day-count methods give each month its counted days in dblMonth. The
                            // hire month counts from the hire day, and the termination month
                            // counts up to the termination day.
                            if (ProrateMethod == "D" || ProrateMethod == "C" || ProrateMethod == "E" || ProrateMethod == "4" || ProrateMethod == "5" || ProrateMethod == "6" || ProrateMethod == "0" || ProrateMethod == "-" || ProrateMethod == "+")
                            {
                                for (int i = 1; i <= 12; i++)
                                {
                                    DateTime dtMonth = LeaveStart.AddMonths(i - 1);
                                    if (dtMonth.Year == HireDate.Year && dtMonth.Month == HireDate.Month)
                                    {
                                        // Days in the hire month including the hire day, plus days
                                        // carried over from a month skipped by the cut-off.
                                        // Example: hire moved from 20 Apr to 1 May gives 31 + 11 =
                                        // 42 for May.
                                        dblMonth[i - 1] = Convert.ToDouble(Convert.ToInt32(DateUtil.GetLastDatePeriod(dtMonth.Year, dtMonth.Month)) - HireDate.Day + 1) + dblNewepbf;
                                        dblNewepbf = 0;
                                    }
                                    else if (dtMonth.Year == Termination.Year && dtMonth.Month == Termination.Month && blnTargetDateLive)
                                        dblMonth[i - 1] = Termination.Day;
                                    else if (dtMonth < HireDate || (blnTargetDateLive && Termination < dtMonth))
                                        dblMonth[i - 1] = 0;
                                    else
                                        dblMonth[i - 1] = Convert.ToDouble(DateUtil.GetLastDatePeriod(dtMonth.Year, dtMonth.Month));
                                    iPeriod[i - 1] = dtMonth.Month;
                                    // The calendar year and month of each slot are kept for the
                                    // day-count helpers.
                                    iYear[i - 1] = dtMonth.Year;
                                    if (ProrateMethod == "D" || ProrateMethod == "C" || ProrateMethod == "E")
                                    {
                                        // D, C and E earn a full rate in any month with counted
                                        // days, so the proration lives in dblMonth.
                                        if (dblMonth[i - 1] > 0) dblMonthRate[i - 1] = 1;
                                    }
                                    else if (ProrateMethod == "4" || ProrateMethod == "5" || ProrateMethod == "6" || ProrateMethod == "0" || ProrateMethod == "-" || ProrateMethod == "+")
                                    {
                                        // For these methods the rate holds the day count itself,
                                        // not a 0..1 fraction.
                                        dblMonthRate[i - 1] = dblMonth[i - 1];
                                    }
                                }
                            }
                            else if (ProrateMethod == "W")
                            {
                                DataTable dtEmpCld = new DataTable();
                                // W month working days come from the employee calendar over one
                                // year from LeaveStart. F counts 1 and H counts 0.5.
                                prorateCheck = OpenTableEmpCld(ref DbConn, sEmpNo, LeaveStart.ToString("yyyy-MM-dd"), LeaveStart.AddYears(1).AddDays(-1).ToString("yyyy-MM-dd"), ref dtEmpCld, 1);
                                if (!prorateCheck)
                                    return false;

                                for (int i = 1; i <= 12; i++)
                                {
                                    // Each slot covers the whole calendar month containing
                                    // LeaveStart plus i - 1 months, from its 1st to its last day.
                                    DateTime dtWMonth = LeaveStart.AddMonths(i - 1);
                                    string minMonth = new DateTime(dtWMonth.Year, dtWMonth.Month, 1).ToString("yyyy-MM-dd");
                                    string maxMonth = new DateTime(dtWMonth.Year, dtWMonth.Month, DateTime.DaysInMonth(dtWMonth.Year, dtWMonth.Month)).ToString("yyyy-MM-dd");
                                    // These filters use the #...# date literal form of DataTable
                                    // expressions.
                                    Double F = dtEmpCld.Select("DATE>=#" + minMonth + "# and DATE<=#" + maxMonth + "# and WORKCODE='F'").Length;
                                    F = F + (dtEmpCld.Select("DATE>=#" + minMonth + "# and DATE<=#" + maxMonth + "# and WORKCODE='H'").Length * 0.5);
                                    dblMonth[i - 1] = F;
                                }
                            }
                            //Setting entitlement based on employee's prorate method. 
                            for (int i = 0; i < 12; i++)
                            {
                                // Every month with a rate starts at the full entitlement. The
                                // allocation lookups below replace this value.
                                if (dblMonthRate[i] != 0) dblTotalEntitlement[i] = dblFullEnt;
                                else dblTotalEntitlement[i] = 0;
                            }
                            // The allocation lookup below replaces the seeded values with the
                            // entitlement for the service reached in each month.
                            if (!blnProToLeave)
                            {
                                DataTable dtCompanyCat = new DataTable();
                                try
                                {
                                    // CheckDate now sits on the last day of the first month, so
                                    // service is measured to month ends.
                                    CheckDate = new DateTime(LeaveStart.Year, LeaveStart.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(LeaveStart.Year, LeaveStart.Month)));
                                    // strCompany is the scheme used for the allocation.
                                    // ChangeCompany and dayChangeCompany remember the best earlier
                                    // scheme and its date. strNewLeaveScheme and datechangeCat
                                    // hold a change dated before the year.
                                    string strCompany = EmpLeaveScheme;
                                    string strNewLeaveScheme = EmpLeaveScheme;
                                    string ChangeCompany = EmpLeaveScheme;
                                    string CutOff = strCutOffDate;
                                    // dblFull is the running baseline entitlement from month to
                                    // month. checkFullent is the highest entitlement found on an
                                    // outgoing scheme, where 0 means no scheme change yet.
                                    double dblFull = 0;
                                    double checkFullent = 0;
                                    DateTime dayChangeCompany = HireDate;
                                    DateTime datechangeCompany = HireDate;
                                    DateTime datechangeCat = HireDate;
                                    Boolean changeCompany = false;
                                    Boolean promoteLoaded = false;

                                    DataTable dtEmpCld = new DataTable();
                                    // The calendar covers LeaveStart to Terminate and serves the
                                    // working-day split of the hire month under W.
                                    if (!OpenTableEmpCld(ref DbConn, sEmpNo, LeaveStart.ToString("yyyy-MM-dd"), Terminate.ToString("yyyy-MM-dd"), ref dtEmpCld, 1))
                                        return false;
                                    DataTable dtPromote = new DataTable();
                                    // All promotion rows for the employee are read once, before
                                    // the month loop.
                                    if (!OpenTableLvEmpPromote(ref DbConn, sEmpNo, "", ref dtPromote, 3))
                                        return false;
                                    for (int i = 0; i < 12; i++)
                                    {
                                        // Months with no rate skip the lookup and get 0
                                        // entitlement and 0 carried forward.
                                        if (dblMonthRate[i] != 0)
                                        {
                                            Boolean firstTime = true;
                                            changeCompany = false;
                                            // lstChangeComp is rebuilt each month. It lists the
                                            // starting scheme once, in the first month that reads
                                            // promotions, plus the changes met in that month.
                                            List<PromoteEntity> lstChangeComp = new List<PromoteEntity>();
                                            // Promotion rows are used only when the employee has
                                            // more than one. A single row is taken to be the
                                            // employee's starting scheme, so there is no change to
                                            // apply.
                                            var drChk = (from DataRow drow in dtPromote.Rows where dtPromote.Rows.Count > 1 select drow);
                                            foreach (DataRow dr in drChk)
                                            {
                                                // The first promotion row read sets the starting
                                                // scheme and cut-off only once per run.
                                                // promoteLoaded is never reset inside the month
                                                // loop.
                                                if (!promoteLoaded)
                                                {
                                                    strCompany = dr["LEAVE_SCHEME"].ToString().Trim();
                                                    strNewLeaveScheme = dr["LEAVE_SCHEME"].ToString().Trim();
                                                    ChangeCompany = dr["LEAVE_SCHEME"].ToString().Trim();
                                                    DataTable dtCutOffDate = new DataTable();
                                                    bool blnDefault = true;
                                                    // The starting scheme's own leave set supplies its
                                                    // cut-off code; an empty result keeps the employee's
                                                    // cut-off.
                                                    if (!GetDRLeaveSet(ref DbConn, ref dtCutOffDate, strCompany, CompanyCode, sLeaveCode, sYear, ref blnDefault))
                                                        return false;
                                                    if (dtCutOffDate.Rows.Count > 0)
                                                    {
                                                        if (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0")
                                                            CutOff = dtCutOffDate.Rows[0]["CUT_OFF_DATE"].ToString().Trim();
                                                        else
                                                            CutOff = dtCutOffDate.Rows[0]["CUT_OFF_QUERY"].ToString().Trim();
                                                    }

                                                    lstChangeComp.Add(new PromoteEntity { LeaveScheme = strCompany, CutOff = CutOff, Date = Extensions.ToDateTime(dr["EFFECTIVE_DATE"]) });
                                                    promoteLoaded = true;
                                                }
                                                // Any row effective inside the window sets
                                                // promotExist, whichever month is being processed.
                                                if (Extensions.ToDateTime(dr["EFFECTIVE_DATE"]) >= LeaveStart && Extensions.ToDateTime(dr["EFFECTIVE_DATE"]) <= LeaveEnd)
                                                    promotExist = true;
                                                // A non-date EFFECTIVE_DATE throws, and the catch
                                                // below turns that into not eligible.
                                                DateTime dtEffective = Convert.ToDateTime(dr["EFFECTIVE_DATE"].ToString().Trim());
                                                // A promotion row applies in its own month. In the
                                                // first month it also applies when it took effect
                                                // earlier, so a change dated before the leave year
                                                // is still picked up.
                                                if ((dtEffective.Year == CheckDate.Year && dtEffective.Month == CheckDate.Month)
                                                    || (i == 0 && ((dtEffective.Year == CheckDate.Year && dtEffective.Month < CheckDate.Month) || dtEffective.Year < CheckDate.Year)))
                                                {
                                                    // A row that names the scheme already in use is not
                                                    // a change and is ignored.
                                                    if (strCompany != dr["LEAVE_SCHEME"].ToString().Trim())
                                                    {
                                                        changeCompany = true;
                                                        // Service for the outgoing scheme is measured to 31
                                                        // December of the promotion year. It runs from
                                                        // HireDate on the first change, and from the
                                                        // previous change date afterwards. The scheme with
                                                        // the highest entitlement seen so far is kept in
                                                        // ChangeCompany and dayChangeCompany.
                                                        if (checkFullent == 0)
                                                            daysPromoted = DateUtil.GetDateDiff(HireDate, new DateTime(dtEffective.Year, 12, 31));
                                                        else
                                                            daysPromoted = DateUtil.GetDateDiff(datechangeCompany, new DateTime(dtEffective.Year, 12, 31));
                                                        firstTime = true;
                                                        // The outgoing scheme's entitlement at the service
                                                        // it reached is looked up to decide whether it is
                                                        // the best so far.
                                                        if (!GetDRAllocate(ref DbConn, ref dtCompanyCat, strCompany, CompanyCode, sLeaveCode, daysPromoted, ref firstTime))
                                                            return false;
                                                        if (dtCompanyCat.Rows.Count > 0)
                                                        {
                                                            DataRow drCat = dtCompanyCat.Rows[0];
                                                            if (Misc.IsDouble(drCat["ENTILEMENT"].ToString().Trim()))
                                                            {
                                                                // Only a strictly higher value replaces the best, so
                                                                // ties keep the earlier scheme.
                                                                if (checkFullent < Convert.ToDouble(drCat["ENTILEMENT"].ToString().Trim()))
                                                                {
                                                                    checkFullent = Convert.ToDouble(drCat["ENTILEMENT"].ToString().Trim());
                                                                    ChangeCompany = strCompany;
                                                                    dayChangeCompany = datechangeCompany;
                                                                }
                                                            }
                                                        }
                                                        dtCompanyCat.Dispose();

                                                        strCompany = dr["LEAVE_SCHEME"].ToString().Trim();
                                                        // The change's effective date becomes the start of
                                                        // service for the next outgoing scheme.
                                                        datechangeCompany = Convert.ToDateTime(dr["EFFECTIVE_DATE"].ToString().Trim());

                                                        DataTable dtCutOffDate = new DataTable();
                                                        bool blnDefault = true;
                                                        if (!GetDRLeaveSet(ref DbConn, ref dtCutOffDate, strCompany, CompanyCode, sLeaveCode, sYear, ref blnDefault)) return false;
                                                        if (dtCutOffDate.Rows.Count > 0)
                                                        {
                                                            if (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0")
                                                                CutOff = dtCutOffDate.Rows[0]["CUT_OFF_DATE"].ToString().Trim();
                                                            else
                                                                CutOff = dtCutOffDate.Rows[0]["CUT_OFF_QUERY"].ToString().Trim();
                                                        }
                                                        // Each change is listed with its scheme, cut-off and
                                                        // effective date for the cut-off blend further down.
                                                        lstChangeComp.Add(new PromoteEntity { LeaveScheme = strCompany, CutOff = CutOff, Date = datechangeCompany });

                                                        if (ELeaveSession.PromoteMeth == "KFC")
                                                        {
                                                            if (i == 0)
                                                            {
                                                                // A change dated before the leave year is remembered
                                                                // as the starting point for the first month.
                                                                if ((dtEffective.Year == CheckDate.Year && dtEffective.Month < CheckDate.Month) || dtEffective.Year < CheckDate.Year)
                                                                {
                                                                    strNewLeaveScheme = dr["LEAVE_SCHEME"].ToString().Trim();
                                                                    datechangeCat = Convert.ToDateTime(dr["EFFECTIVE_DATE"].ToString().Trim());
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (ELeaveSession.PromoteMeth == "KFC")
                                            {
                                                // For this promotion method, service runs from the
                                                // last scheme change to the month end.
                                                daysPromoted = DateUtil.GetDateDiff(datechangeCompany, CheckDate);
                                                if (changeCompany)
                                                {
                                                    double CurrEnt = 0;
                                                    double BeforeLeaveEnd1 = 0;//start Leave day point to day before the last day of Leave
                                                    Boolean CurrId = false;
                                                    // The first month compares the old best with the new
                                                    // scheme at the service reached before the year.
                                                    if (i == 0)
                                                    {
                                                        // In the first month, service is measured to the
                                                        // last day of the previous month.
                                                        BeforeLeaveEnd1 = -1 * CheckDate.Day;
                                                        daysPromoted = DateUtil.GetDateDiff(datechangeCat, CheckDate.AddDays(BeforeLeaveEnd1));
                                                        firstTime = true;
                                                        if (!GetDRAllocate(ref DbConn, ref dtCompanyCat, strNewLeaveScheme, CompanyCode, sLeaveCode, daysPromoted, ref firstTime))
                                                            return false;
                                                        if (dtCompanyCat.Rows.Count > 0)
                                                        {
                                                            DataRow drCat = dtCompanyCat.Rows[0];
                                                            if (Misc.IsDouble(drCat["ENTILEMENT"].ToString().Trim()))
                                                            {
                                                                CurrEnt = Convert.ToDouble(drCat["ENTILEMENT"].ToString().Trim());
                                                                // The better of the old and new scheme entitlements
                                                                // is kept. CurrId marks that the change date must be
                                                                // moved back to match it.
                                                                if (checkFullent >= CurrEnt)
                                                                {
                                                                    CurrEnt = checkFullent;
                                                                    CurrId = true;
                                                                }
                                                                else
                                                                {
                                                                    DataTable dtCompare = new DataTable();
                                                                    // When the new scheme gives more,
                                                                    // GetAllocateToCompare looks up the new scheme's row
                                                                    // for the old best entitlement; a FROM other than 0
                                                                    // asks for the date to be moved back.
                                                                    if (!GetAllocateToCompare(ref DbConn, ref dtCompare, strNewLeaveScheme, CompanyCode, sLeaveCode, checkFullent))
                                                                        return false;
                                                                    if (dtCompare.Rows.Count > 0)
                                                                        if (Extensions.ToTrim(dtCompare.Rows[0]["FROM"]) != "0")
                                                                            CurrId = true;
                                                                }
                                                            }
                                                        }
                                                        dtCompanyCat.Dispose();
                                                    }
                                                    else
                                                    {
                                                        // Later months compare the previous month's
                                                        // entitlement with the old best.
                                                        CurrEnt = dblTotalEntitlement[i - 1];
                                                        if (checkFullent >= CurrEnt)
                                                        {
                                                            CurrEnt = checkFullent;
                                                            CurrId = true;
                                                        }
                                                    }
                                                    // The allocation row of strCompany that matches
                                                    // CurrEnt supplies FROM, which is read as a number
                                                    // of years.
                                                    if (!GetAllocateToCompare(ref DbConn, ref dtCompanyCat, strCompany, CompanyCode, sLeaveCode, CurrEnt))
                                                        return false;

                                                    if (dtCompanyCat.Rows.Count > 0)
                                                    {
                                                        DataRow drCat = dtCompanyCat.Rows[0];
                                                        daysPromoted = Convert.ToDouble(drCat["FROM"].ToString().Trim());
                                                        // The date moves back when the old best won, or,
                                                        // after the first month, when the matched row has a
                                                        // positive FROM.
                                                        if (CurrId || (i != 0 && daysPromoted > 0))
                                                        {
                                                            CurrId = false;
                                                            BeforeLeaveEnd1 = -1 * daysPromoted;
                                                            // A negative FROM passed to AddYears moves the
                                                            // promotion date back by FROM whole years. Service
                                                            // then counts into the bracket that yields CurrEnt.
                                                            // Example: FROM 3 and effective date 2024-05-01 give
                                                            // 2021-05-01.
                                                            datechangeCompany = datechangeCompany.AddYears(Convert.ToInt32(BeforeLeaveEnd1));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With no bracket matching CurrEnt and the best
                                                        // earlier scheme still the highest, the run reverts
                                                        // to that scheme and its date.
                                                        if (CurrEnt == checkFullent)
                                                        {
                                                            datechangeCompany = dayChangeCompany;
                                                            daysPromoted = DateUtil.GetDateDiff(datechangeCompany, CheckDate);
                                                            strCompany = ChangeCompany;
                                                        }
                                                    }
                                                    dtCompanyCat.Dispose();
                                                }
                                            }
                                            else
                                            {
                                                // For F, Y, $, J and S, service is measured to the
                                                // end of the leave year, so every month uses the
                                                // year-end bracket. Other methods measure to each
                                                // month end, so the bracket can rise mid-year.
                                                if (ProrateMethod == "F" || ProrateMethod == "Y" || ProrateMethod == "$" || ProrateMethod == "J" || ProrateMethod == "S")
                                                    daysPromoted = DateUtil.GetDateDiff(HireDate, LeaveEnd);
                                                else daysPromoted = DateUtil.GetDateDiff(HireDate, CheckDate);
                                            }

                                            // The month's entitlement comes from the current
                                            // scheme's allocation row for the service in
                                            // daysPromoted.
                                            dtCompanyCat = new DataTable();
                                            firstTime = true;
                                            if (!GetDRAllocate(ref DbConn, ref dtCompanyCat, strCompany, CompanyCode, sLeaveCode, daysPromoted, ref firstTime))
                                                return false;
                                            if (dtCompanyCat.Rows.Count > 0)
                                            {
                                                // Only the first allocation row is used.
                                                DataRow drCat = dtCompanyCat.Rows[0];
                                                if (Misc.IsDouble(drCat["ENTILEMENT"].ToString().Trim()))
                                                {
                                                    dblTotalEntitlement[i] = Convert.ToDouble(drCat["ENTILEMENT"].ToString().Trim());
                                                    // dblFull keeps the first month's entitlement as the
                                                    // baseline that later months compare against for
                                                    // promotion splits.
                                                    if (i == 0) dblFull = dblTotalEntitlement[i];
                                                    // A change or hire date on the 1st splits nothing;
                                                    // otherwise the month is divided at that day.
                                                    // datechangeCompany is still the hire date when no
                                                    // scheme change happened.
                                                    if (datechangeCompany.Day != 1)
                                                    {
                                                        if (ProrateMethod == "D" || ProrateMethod == "C" || ProrateMethod == "E")
                                                        {
                                                            // A split applies only after the first month, only
                                                            // when the entitlement differs from the running
                                                            // baseline, and only when month 1 counted any days.
                                                            if (i != 0 && dblTotalEntitlement[i] != dblFull && dblMonth[0] > 0)//no leave entitlement for the first month, thus no reduce needed
                                                            {
                                                                if (dblMonth[i] > datechangeCompany.Day - 1)
                                                                {//atleast one day taken - minus day of promote and deduct from next month
                                                                    // D/C/E split the promotion month at the effective
                                                                    // day. Example: effective on the 10th of a 30-day
                                                                    // month moves 9 days to the previous month and
                                                                    // leaves 21 in this one. When no day remains after
                                                                    // the split, the month is folded into the previous
                                                                    // one and its rate and entitlement are cleared.
                                                                    dblMonth[i - 1] = dblMonth[i - 1] + (datechangeCompany.Day - 1);
                                                                    // dblMonth[i] becomes the month's full length minus
                                                                    // the days moved back, whatever it held before.
                                                                    dblMonth[i] = Convert.ToDouble(DateUtil.GetLastDatePeriod(CheckDate.Year, CheckDate.Month)) - (datechangeCompany.Day - 1);
                                                                }
                                                                else
                                                                {//no day taken - minus month with daysPromoted (include the hire date) + day of prev month
                                                                    dblMonth[i - 1] = dblMonth[i - 1] + dblMonth[i];
                                                                    dblMonth[i] = 0;
                                                                    dblMonthRate[i] = 0;
                                                                    dblTotalEntitlement[i] = 0;
                                                                }
                                                            }
                                                        }
                                                        else if (ProrateMethod == "4" || ProrateMethod == "5" || ProrateMethod == "6")
                                                        {
                                                            if (i != 0 && dblTotalEntitlement[i] != dblFull && dblMonth[0] > 0)//no leave entitlement for the first month, no need to reduce
                                                            {
                                                                // 4/5/6 weight the two entitlements by days before
                                                                // and from the effective day. Example: old 14, new
                                                                // 16, effective on the 11th of a 30-day month gives
                                                                // (14×10 + 16×20) / 30 = 15.33.
                                                                dblFull = dblFull * (datechangeCompany.Day - 1);
                                                                dblFull = dblFull + (Convert.ToDouble(DateUtil.GetLastDatePeriod(CheckDate.Year, CheckDate.Month)) - (datechangeCompany.Day - 1)) * dblTotalEntitlement[i];
                                                                dblTotalEntitlement[i] = Math.Round(dblFull / Convert.ToDouble(DateUtil.GetLastDatePeriod(CheckDate.Year, CheckDate.Month)), 2);
                                                            }
                                                        }
                                                        else if (ProrateMethod == "W" && CheckDate.Month == HireDate.Month)
                                                        {
                                                            // Under W, the hire month is split by working days.
                                                            // Service up to the 1st of the month gives the
                                                            // entitlement for the days before the hire day.
                                                            daysPromoted = DateUtil.GetDateDiff(HireDate, new DateTime(CheckDate.Year, CheckDate.Month, 1));
                                                            firstTime = true;
                                                            DataTable dt = new DataTable();
                                                            if (!GetDRAllocate(ref DbConn, ref dt, strCompany, CompanyCode, sLeaveCode, daysPromoted, ref firstTime))
                                                                return false;
                                                            if (dt.Rows.Count > 0)
                                                            {
                                                                double dblw1Ent = Convert.ToDouble(dt.Rows[0]["ENTILEMENT"].ToString().Trim());

                                                                int intDay2 = 0;
                                                                // The hire day is clamped to the month's length.
                                                                if (HireDate.Day > DateTime.DaysInMonth(CheckDate.Year, CheckDate.Month))
                                                                    intDay2 = DateTime.DaysInMonth(CheckDate.Year, CheckDate.Month);
                                                                else
                                                                    intDay2 = HireDate.Day;

                                                                double w1 = dtEmpCld.Select("DATE>='" + CheckDate.Year + "-" + CheckDate.Month + "-01' and DATE<'" + CheckDate.Year + "-" + CheckDate.Month + "-" + intDay2 + "' and WORKCODE='F'").Length;
                                                                w1 = w1 + (dtEmpCld.Select("DATE>='" + CheckDate.Year + "-" + CheckDate.Month + "-01' and DATE<'" + CheckDate.Year + "-" + CheckDate.Month + "-" + intDay2 + "' and WORKCODE='H'").Length * 0.5);
                                                                double w2 = dtEmpCld.Select("DATE>='" + CheckDate.Year + "-" + CheckDate.Month + "-" + intDay2 + "' and DATE<'" + CheckDate.Year + "-" + CheckDate.Month + "-" + DateTime.DaysInMonth(CheckDate.Year, CheckDate.Month) + "' and WORKCODE='F'").Length;
                                                                w2 = w2 + (dtEmpCld.Select("DATE>='" + CheckDate.Year + "-" + CheckDate.Month + "-" + intDay2 + "' and DATE<'" + CheckDate.Year + "-" + CheckDate.Month + "-" + DateTime.DaysInMonth(CheckDate.Year, CheckDate.Month) + "' and WORKCODE='H'").Length * 0.5);
                                                                // W splits the hire month by working days from the
                                                                // employee calendar. F counts 1 and H counts 0.5.
                                                                // Days before the hire day earn the entitlement at
                                                                // service up to the 1st of the month; the rest earn
                                                                // the month's own figure. Example: w1 = 5 and w2 =
                                                                // 15 gives ent1×0.25 + ent×0.75.
                                                                dblw1Ent = dblw1Ent * (w1 / (w1 + w2));
                                                                dblTotalEntitlement[i] = dblTotalEntitlement[i] * (w2 / (w1 + w2));
                                                                dblTotalEntitlement[i] += dblw1Ent;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // For the other methods, a scheme change in this
                                                            // month is blended through the FIELD 3 cut-off rules
                                                            // of that change's cut-off code.
                                                            if (lstChangeComp.Count > 0)
                                                            {
                                                                // dblPrevEnt is -1 in the first month. After that it
                                                                // is the previous month's entitlement, this month's
                                                                // when the previous one is 0, or 0.
                                                                double dblPrevEnt = i == 0 ?
                                                                    -1 : (dblTotalEntitlement[i - 1] > 0 ? dblTotalEntitlement[i - 1] : (dblTotalEntitlement[i] > 0 ? dblTotalEntitlement[i] : 0));
                                                                PromoteEntity pe = new PromoteEntity();
                                                                foreach (var entity in lstChangeComp)
                                                                {
                                                                    // Only changes dated in this month are applied; a
                                                                    // change from another month is remembered in pe.
                                                                    if (entity.Date.Month == CheckDate.Month && entity.Date.Year == CheckDate.Year)
                                                                    {
                                                                        DataTable dt = new DataTable();
                                                                        if (!OpenTableQueryCutOff(ref DbConn, entity.CutOff, "3", ref dt, 3))
                                                                            return false;

                                                                        foreach (DataRow drCut in dt.Rows)
                                                                        {
                                                                            if (drCut["FIELD"].ToString().Trim() == "3")
                                                                            {
                                                                                Boolean blnResult = false;
                                                                                int intdate = 0;
                                                                                if (drCut["METHOD"].ToString().Trim() == "1")
                                                                                {
                                                                                    intdate = Convert.ToInt32(DateUtil.GetLastDatePeriod(entity.Date.Year, entity.Date.Month)) - entity.Date.Day + 1;
                                                                                }
                                                                                else if (drCut["METHOD"].ToString().Trim() == "2")
                                                                                {
                                                                                    intdate = entity.Date.Day;
                                                                                }
                                                                                if (drCut["OP"].ToString().Trim() == "=")
                                                                                {
                                                                                    if (intdate == Convert.ToInt32(drCut["VALUE"].ToString().Trim()))
                                                                                        blnResult = true;
                                                                                }
                                                                                else if (drCut["OP"].ToString().Trim() == ">")
                                                                                {
                                                                                    if (intdate > Convert.ToInt32(drCut["VALUE"].ToString().Trim()))
                                                                                        blnResult = true;
                                                                                }
                                                                                else if (drCut["OP"].ToString().Trim() == ">=")
                                                                                {
                                                                                    if (intdate >= Convert.ToInt32(drCut["VALUE"].ToString().Trim()))
                                                                                        blnResult = true;
                                                                                }
                                                                                else if (drCut["OP"].ToString().Trim() == "<")
                                                                                {
                                                                                    if (intdate < Convert.ToInt32(drCut["VALUE"].ToString().Trim()))
                                                                                        blnResult = true;
                                                                                }
                                                                                else if (drCut["OP"].ToString().Trim() == "<=")
                                                                                {
                                                                                    if (intdate <= Convert.ToInt32(drCut["VALUE"].ToString().Trim()))
                                                                                        blnResult = true;
                                                                                }
                                                                                if (blnResult)
                                                                                {
                                                                                    // dblPrevEnt of -1 marks the first month with no
                                                                                    // previous value. It is then looked up from the
                                                                                    // scheme of the last change in another month, or
                                                                                    // left at 0 when there is none.
                                                                                    if (dblPrevEnt <= -1)
                                                                                    {
                                                                                        dblPrevEnt = 0;
                                                                                        if (!string.IsNullOrEmpty(pe.LeaveScheme))
                                                                                        {
                                                                                            // Service to this month's end on pe's scheme gives
                                                                                            // the previous entitlement.
                                                                                            daysPromoted = DateUtil.GetDateDiff(HireDate, CheckDate);
                                                                                            firstTime = true;
                                                                                            DataTable dt1 = new DataTable();
                                                                                            if (!GetDRAllocate(ref DbConn, ref dt1, pe.LeaveScheme, CompanyCode, sLeaveCode, daysPromoted, ref firstTime))
                                                                                                return false;
                                                                                            if (dt1.Rows.Count > 0)
                                                                                            {
                                                                                                if (Misc.IsDouble(dt1.Rows[0]["ENTILEMENT"].ToString().Trim()))
                                                                                                    dblPrevEnt = Extensions.ToDouble(dt1.Rows[0]["ENTILEMENT"]);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                    // An ENT of 1 or less is a fraction: the new
                                                                                    // scheme's entitlement at the change date is blended
                                                                                    // with the previous one. Example: ENT 0.4, new 16
                                                                                    // and previous 14 give 16 × 0.4 + 14 × 0.6 = 14.8.
                                                                                    if (Extensions.ToDouble(drCut["ENT"]) <= 1)
                                                                                    {
                                                                                        daysPromoted = DateUtil.GetDateDiff(HireDate, entity.Date);
                                                                                        firstTime = true;
                                                                                        DataTable dt1 = new DataTable();
                                                                                        if (!GetDRAllocate(ref DbConn, ref dt1, entity.LeaveScheme, CompanyCode, sLeaveCode, daysPromoted, ref firstTime))
                                                                                            return false;
                                                                                        if (dt1.Rows.Count > 0)
                                                                                        {
                                                                                            if (Misc.IsDouble(dt1.Rows[0]["ENTILEMENT"].ToString().Trim()))
                                                                                                dblPrevEnt = Extensions.ToDouble(dt1.Rows[0]["ENTILEMENT"]) * Extensions.ToDouble(drCut["ENT"]) + dblPrevEnt * (1 - Extensions.ToDouble(drCut["ENT"]));
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        pe = entity;
                                                                    }
                                                                }
                                                                // The month's entitlement is replaced only when a
                                                                // previous-value figure was found.
                                                                if (dblPrevEnt > -1)
                                                                    dblTotalEntitlement[i] = dblPrevEnt;
                                                            }
                                                        }
                                                    }
                                                    // The month's final figure becomes the baseline for
                                                    // the next month.
                                                    dblFull = dblTotalEntitlement[i];
                                                }
                                                else
                                                {
                                                    // A non-numeric ENTILEMENT marks the employee not
                                                    // eligible; BF and CURYR_BF are still read from the
                                                    // row below.
                                                    blnEffectOp = true;//if 'blnEffectOp' is TRUE means this employee not eligible to this leave
                                                    dtCompanyCat.Dispose();
                                                }
                                                // Carried-forward figures come from the same
                                                // allocation row as the month's entitlement.
                                                if (Misc.IsDouble(drCat["BF"].ToString().Trim()))
                                                    dblBF[i] = Convert.ToDouble(drCat["BF"].ToString().Trim());
                                                else
                                                    dblBF[i] = 0;
                                                if (Misc.IsDouble(drCat["CURYR_BF"].ToString().Trim()))
                                                    dblCurrYrBF[i] = Convert.ToDouble(drCat["CURYR_BF"].ToString().Trim());
                                                else
                                                    dblCurrYrBF[i] = 0;
                                            }
                                            else
                                            {
                                                // No allocation row for the service length means no
                                                // entitlement for this leave.
                                                blnEffectOp = true;//if 'blnEffectOp' is TRUE means this employee not eligible to this leave
                                                dtCompanyCat.Dispose();
                                            }

                                            dtCompanyCat.Dispose();
                                        }
                                        else
                                        {
                                            // Months with no rate carry no entitlement and no
                                            // carried-forward amounts.
                                            dblTotalEntitlement[i] = 0;
                                            dblBF[i] = 0;
                                            dblCurrYrBF[i] = 0;
                                        }
                                        // CheckDate always moves to the next month's last day, so
                                        // monthly service is measured to month end.
                                        CheckDate = CheckDate.AddMonths(1);
                                        CheckDate = new DateTime(CheckDate.Year, CheckDate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(CheckDate.Year, CheckDate.Month)));
                                    }
                                    dtPromote.Dispose();
                                }
                                catch
                                {
                                    // Any exception in the promotion and allocation block marks
                                    // the employee not eligible instead of failing the run. Such
                                    // failures therefore show up as zero entitlement.
                                    blnEffectOp = true;
                                }
                                dtCompanyCat.Dispose();
                            }
                        }

                        PeriodStart = new DateTime(HireDate.Year, HireDate.Month, 1);
                        // Mid-month is fixed at the 15th for the later period checks.
                        PeriodMid = new DateTime(HireDate.Year, HireDate.Month, 15);
                        checkLast = new DateTime(HireDate.Year, HireDate.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(HireDate.Year, HireDate.Month)));
                        // For the non-tier path CheckDate is rebuilt from the possibly moved hire
                        // date, clamping to the month end when the day is missing.
                        try
                        {
                            CheckDate = new DateTime(LeaveStart.Year, LeaveStart.Month, HireDate.Day);
                        }
                        catch
                        {
                            CheckDate = new DateTime(LeaveStart.Year, LeaveStart.Month, Convert.ToInt32(DateUtil.GetLastDatePeriod(LeaveStart.Year, LeaveStart.Month)));
                        }

                        if (!blnNewEP)
                        {
                            //if 'blnEffectOp' is TRUE means this employee not eligible to this leave
                            if (blnEffectOp)
                            {
                                // Not eligible: zero monthly entitlement, with every rate set to
                                // 1.
                                for (int i = 0; i < 12; i++)
                                {
                                    // With every monthly grant at 0, the totals and the yearly
                                    // Full come out as 0, while taken leave and adjustments still
                                    // shape the balances.
                                    dblEntitlement[i] = 0;
                                    dblTotalEntitlement2[i] = 0;
                                    dblMonthRate[i] = 1;
                                    dblTotalEntitlement[0] = 0;
                                }
                            }
                            else if (ProrateMethod == "M")
                            {
                                // SetAverageEnt gets the rates and, taking the array by ref, can
                                // rework dblTotalEntitlement before the averaging below reads it.
                                if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                    return false;
                                double dblPayRate = 0;
                                double dblTot = 0;
                                double dblMem2 = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    // Averaging: the sum of rates times the last eligible month's
                                    // entitlement, spread over the eligible months. Example: rates
                                    // 0, 0, 0.5 and nine 1s with entitlement 14 give 9.5 × 14 / 10
                                    // = 13.3.
                                    dblTot += dblMonthRate[i];
                                    if (dblMonthRate[i] != 0)
                                    {
                                        // dblPayRate ends as the last eligible month's
                                        // entitlement, and resetting the rates to 1 makes dblMem2
                                        // count the eligible months.
                                        dblPayRate = dblTotalEntitlement[i];
                                        dblMonthRate[i] = 1;
                                    }
                                    dblMem2 += dblMonthRate[i];
                                }
                                dblTot = dblTot * dblPayRate;
                                dblTot = Math.Round(dblTot / dblMem2, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] != 0)
                                    {
                                        dblTotalEntitlement[i] = dblTot;
                                    }
                                }
                                // The later steps read dblTotalEntitlement2 as the running totals
                                // and dblEntitlement as the monthly grants after this call.
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                // dblEntitlement2 keeps these running totals as they stand before
                                // any front-loading.
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];
                            }
                            else if (ProrateMethod == "N")
                            {
                                // N averages like M, then grants the whole year in the first
                                // eligible month.
                                Boolean blnEnt = false;
                                if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                    return false;
                                double dblPayRate = 0;
                                double dblTot = 0;
                                double dblMem2 = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    dblTot += dblMonthRate[i];
                                    if (dblMonthRate[i] != 0)
                                    {
                                        dblPayRate = dblTotalEntitlement[i];
                                        dblMonthRate[i] = 1;
                                    }
                                    dblMem2 += dblMonthRate[i];
                                }
                                dblTot = dblTot * dblPayRate;
                                dblTot = Math.Round(dblTot / dblMem2, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] != 0)
                                    {
                                        dblTotalEntitlement[i] = dblTot;
                                    }
                                }
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        // The whole year-end total goes to the first eligible
                                        // month and the other months get 0, so the leave is
                                        // granted up front.
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                // Totals are rebuilt from the front-loaded monthly values.
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "F")//Payrate - Full pay entitlement - AVG Calculation
                            {
                                // F averages only when the hire or the termination falls in the
                                // year; otherwise every month takes the latest month's rate.
                                if (blnPromoted | blnTargetDateLive)
                                {
                                    if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                        return false;
                                    double dblPayRate = 0;
                                    double dblTot = 0;
                                    double dblMem2 = 0;
                                    for (int i = 0; i < 12; i++)
                                    {
                                        dblTot += dblMonthRate[i];
                                        if (dblMonthRate[i] != 0)
                                        {
                                            dblPayRate = dblTotalEntitlement[i];
                                            dblMonthRate[i] = 1;
                                        }
                                        dblMem2 += dblMonthRate[i];
                                    }
                                    dblTot = dblTot * dblPayRate;
                                    dblTot = Math.Round(dblTot / dblMem2, 2);
                                    for (int i = 0; i < 12; i++)
                                    {
                                        if (dblMonthRate[i] != 0)
                                        {
                                            dblTotalEntitlement[i] = dblTot;
                                        }
                                    }
                                }
                                else
                                {
                                    double ent = 0;
                                    // The backward search stops before index 0, so month 1 is
                                    // never the source. A year with entitlement only in month 1
                                    // ends with 0 in every month.
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (dblTotalEntitlement[i] > 0)
                                        {
                                            ent = dblTotalEntitlement[i];
                                            break;
                                        }
                                    }
                                    for (int i = 0; i < 12; i++)
                                        dblTotalEntitlement[i] = ent;
                                }
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];
                                // F then grants the whole year-end total in the first eligible
                                // month.
                                Boolean blnEnt = false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "D")//IR Full Amt - 365 dys - 1st of month - AVG Calculation
                            {
                                // D averages by counted days over a 365 or 366-day year, using the
                                // last eligible month's entitlement.
                                if (!SetAverageEntCalMethod(ref dblTotalEntitlement, dblMonth, iPeriod, iYear))
                                    return false;
                                int days = 365;
                                double checkMonth = 0;
                                double dblMem2 = 0;
                                double dblMem = 0;
                                double dblEnt = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    // checkMonth sums the days counted across the window.
                                    checkMonth += dblMonth[i];
                                    if (dblMonthRate[i] != 0)
                                    {
                                        dblEnt = dblTotalEntitlement[i];
                                        dblMonthRate[i] = 1;
                                    }
                                    // dblMem2 counts the eligible months once their rates are
                                    // reset to 1.
                                    dblMem2 += dblMonthRate[i];
                                }

                                // Leap years are detected by year % 4 on the start or end year.
                                // Either one being such a year makes the divisor 366.
                                if ((LeaveStart.Month <= 2 && LeaveStart.Year % 4 == 0) || (LeaveEnd.Month >= 2 && LeaveEnd.Year % 4 == 0))
                                    days = 366;

                                // Worked example: 200 counted days with entitlement 14 gives
                                // 200/365 × 14 = 7.67. Times 12 gives 92.04, and over 7 eligible
                                // months gives 13.15.
                                dblMem = (checkMonth / days);
                                dblMem = Math.Round(dblMem * dblEnt, 2);
                                dblMem = dblMem * 12;
                                dblMem = Math.Round(dblMem / dblMem2, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] != 0) dblTotalEntitlement[i] = dblMem;
                                }

                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];
                            }
                            else if (ProrateMethod == "C")//IR Full Amt - 365 dys - 15th of month - AVG Calculation
                            {
                                // C computes the same figure as D, then grants the year-end total
                                // in the first eligible month.
                                if (!SetAverageEntCalMethod(ref dblTotalEntitlement, dblMonth, iPeriod, iYear))
                                    return false;
                                int days = 365;
                                double checkMonth = 0;
                                double dblMem2 = 0;
                                double dblMem = 0;
                                double dblEnt = 0;
                                Boolean blnEnt;
                                for (int i = 0; i < 12; i++)
                                {
                                    checkMonth += dblMonth[i];
                                    if (dblMonthRate[i] != 0)
                                    {
                                        dblEnt = dblTotalEntitlement[i];
                                        dblMonthRate[i] = 1;
                                    }
                                    dblMem2 += dblMonthRate[i];
                                }

                                if ((LeaveStart.Month <= 2 && LeaveStart.Year % 4 == 0) || (LeaveEnd.Month >= 2 && LeaveEnd.Year % 4 == 0))
                                    days = 366;

                                dblMem = (checkMonth / days);
                                dblMem = Math.Round(dblMem * dblEnt, 2);
                                dblMem = dblMem * 12;
                                dblMem = Math.Round(dblMem / dblMem2, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] != 0) dblTotalEntitlement[i] = dblMem;
                                }
                                blnEnt = false;
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;

                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "E")//IR Full Amt - Total days
                            {
                                Boolean blnEnt;
                                // E averages only when hire, termination or promotion falls in the
                                // year. Otherwise it uses the latest month's entitlement.
                                if (blnPromoted | blnTargetDateLive | promotExist)
                                {
                                    // The averaging here is the same day-count formula as D and C.
                                    if (!SetAverageEntCalMethod(ref dblTotalEntitlement, dblMonth, iPeriod, iYear))
                                        return false;
                                    int days = 365;
                                    double checkMonth = 0;
                                    double dblMem2 = 0;
                                    double dblMem = 0;
                                    double dblEnt = 0;
                                    for (int i = 0; i < 12; i++)
                                    {
                                        checkMonth += dblMonth[i];
                                        if (dblMonthRate[i] != 0)
                                        {
                                            dblEnt = dblTotalEntitlement[i];
                                            dblMonthRate[i] = 1;
                                        }
                                        dblMem2 += dblMonthRate[i];
                                    }

                                    if ((LeaveStart.Month <= 2 && LeaveStart.Year % 4 == 0) || (LeaveEnd.Month >= 2 && LeaveEnd.Year % 4 == 0))
                                        days = 366;

                                    dblMem = (checkMonth / days);
                                    dblMem = Math.Round(dblMem * dblEnt, 2);
                                    dblMem = dblMem * 12;
                                    dblMem = Math.Round(dblMem / dblMem2, 2);

                                    for (int i = 0; i < 12; i++)
                                    {
                                        if (dblMonthRate[i] != 0) dblTotalEntitlement[i] = dblMem;
                                    }
                                }
                                else
                                {
                                    double dblPayRate = 0;
                                    // Without averaging, E takes the latest positive month,
                                    // searched from month 12 back to month 2.
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (dblTotalEntitlement[i] > 0)
                                        {
                                            dblPayRate = dblTotalEntitlement[i];
                                            break;
                                        }
                                    }
                                    for (int i = 0; i < 12; i++)
                                        dblTotalEntitlement[i] = dblPayRate;
                                }

                                blnEnt = false;
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "Y")//Instead New Prorate - Calculation based on yearly rate
                            {
                                // ent is true when some month earned nothing, as after a hire or
                                // termination inside the year.
                                Boolean ent = false;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] == 0)
                                    {
                                        ent = true;
                                        break;
                                    }
                                }
                                // Y, $, J and S average only when some month earned nothing or a
                                // promotion took effect in the year.
                                if (ent | promotExist)
                                {
                                    if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                        return false;
                                    double dblEnt = 0;
                                    double dblTot = 0;
                                    double dblMem2 = 0;
                                    for (int i = 0; i < 12; i++)
                                    {
                                        dblTot += dblMonthRate[i];
                                        if (dblMonthRate[i] != 0)
                                        {
                                            dblEnt = dblTotalEntitlement[i];
                                            dblMonthRate[i] = 1;
                                        }
                                        dblMem2 += dblMonthRate[i];
                                    }
                                    dblTot = dblTot * dblEnt;
                                    dblTot = Math.Round(dblTot / dblMem2, 2);
                                    for (int i = 0; i < 12; i++)
                                    {
                                        if (dblMonthRate[i] != 0)
                                        {
                                            dblTotalEntitlement[i] = dblTot;
                                        }
                                    }
                                }
                                else
                                {
                                    // Otherwise every month takes the latest positive month's
                                    // rate.
                                    double dblEnt = 0;
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (dblTotalEntitlement[i] > 0)
                                        {
                                            dblEnt = dblTotalEntitlement[i];
                                            break;
                                        }
                                    }
                                    for (int i = 0; i < 12; i++)
                                        dblTotalEntitlement[i] = dblEnt;
                                }
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];
                            }
                            else if (ProrateMethod == "$")//Instead New Prorate - Calculation based on yearly rate
                            {
                                // $ averages like Y but rewrites only months with a positive
                                // entitlement, and front-loads the last eligible month's running
                                // total.
                                double dblEnt = 0;
                                Boolean ent = false;
                                Boolean blnEnt;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] == 0)
                                    {
                                        ent = true;
                                        break;
                                    }
                                }
                                if (ent | promotExist)
                                {
                                    if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                        return false;
                                    double dblTot = 0;
                                    double dblMem2 = 0;
                                    double dblMem = 0;
                                    for (int i = 0; i < 12; i++)
                                    {
                                        // dblMem sums the rates, and dblTot ends as the last
                                        // eligible month's entitlement.
                                        dblMem += dblMonthRate[i];
                                        if (dblMonthRate[i] != 0)
                                        {
                                            dblTot = dblTotalEntitlement[i];
                                            dblMonthRate[i] = 1;
                                        }
                                        dblMem2 += dblMonthRate[i];
                                    }
                                    dblMem = dblMem * dblTot;
                                    dblMem = Math.Round(dblMem / dblMem2, 2);
                                    for (int i = 0; i < 12; i++)
                                    {
                                        // $ replaces only months that already hold a positive
                                        // entitlement.
                                        if (dblTotalEntitlement[i] > 0)
                                        {
                                            dblTotalEntitlement[i] = dblMem;
                                        }
                                    }
                                    dblEnt = dblMem;
                                }
                                else
                                {
                                    dblEnt = 0;
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (dblTotalEntitlement[i] > 0)
                                        {
                                            dblEnt = dblTotalEntitlement[i];
                                            break;
                                        }
                                    }
                                    for (int i = 0; i < 12; i++)
                                        dblTotalEntitlement[i] = dblEnt;
                                }
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];
                                    // $ front-loads the last eligible month's cumulative total.
                                    if (dblMonthRate[i] != 0)
                                        dblEnt = dblTotalEntitlement2[i];
                                }
                                blnEnt = false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblEnt;
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "J")//Instead New Prorate - Do not allow excul. Hired Date
                            {
                                // J averages only through SetAverageEnt when some month earned
                                // nothing or a promotion took effect, and it never front-loads.
                                Boolean ent = false;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] == 0)
                                    {
                                        ent = true;
                                        break;
                                    }
                                }
                                if (ent | promotExist)
                                {
                                    if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                        return false;
                                }
                                else
                                {
                                    double dblEnt = 0;
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (dblTotalEntitlement[i] > 0)
                                        {
                                            dblEnt = dblTotalEntitlement[i];
                                            break;
                                        }
                                    }
                                    for (int i = 0; i < 12; i++)
                                        dblTotalEntitlement[i] = dblEnt;
                                }
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];
                            }
                            else if (ProrateMethod == "S")//Payrate - Full pay entitlement - Calculation same as 'M'
                            {
                                // S follows J's averaging rule and then grants the year-end total
                                // in the first eligible month.
                                Boolean ent = false;
                                Boolean blnEnt;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] == 0)
                                    {
                                        ent = true;
                                        break;
                                    }
                                }
                                if (ent | promotExist)
                                {
                                    if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                        return false;
                                }
                                else
                                {
                                    double ent2 = 0;
                                    for (int i = 11; i > 0; i--)
                                    {
                                        if (dblTotalEntitlement[i] > 0)
                                        {
                                            ent2 = dblTotalEntitlement[i];
                                            break;
                                        }
                                    }
                                    for (int i = 0; i < 12; i++)
                                        dblTotalEntitlement[i] = ent2;
                                }
                                blnEnt = false;
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "A")//Instead New Prorate - Calculation based on month joined with full entitlement
                            {
                                // A works from the anniversary window and its month rates, then
                                // grants the year-end total in the first eligible month.
                                if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                    return false;
                                Boolean blnEnt = false;
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "B")//Instead New Prorate Auto Adj
                            {
                                if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                    return false;
                                double dblEnt = 0;
                                double dblTot = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] != 0)
                                    {
                                        // B and Z weight each month by its rate, then spread the
                                        // sum over the eligible months. Example: 0.5 × 14 + 10 ×
                                        // 14 = 147 over 11 months gives 13.36.
                                        dblEnt += Math.Round(dblTotalEntitlement[i] * dblMonthRate[i], 2);
                                        dblMonthRate[i] = 1;
                                    }
                                    dblTot += dblMonthRate[i];
                                }
                                dblTot = Math.Round(dblEnt / dblTot, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] != 0)
                                        dblTotalEntitlement[i] = dblTot;
                                    else
                                        dblTotalEntitlement[i] = 0;
                                }
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];
                                // B front-loads only when the hire date is not inside the year.
                                if (!blnPromoted)
                                {
                                    Boolean blnEnt = false;
                                    for (int i = 0; i <= 11; i++)
                                    {
                                        if (blnEnt == false && dblMonthRate[i] != 0)
                                        {
                                            dblEntitlement[i] = dblTotalEntitlement2[11];
                                            blnEnt = true;
                                        }
                                        else
                                            dblEntitlement[i] = 0;
                                    }
                                    CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                                }
                            }
                            else if (ProrateMethod == "Z")
                            {
                                // Z averages like B but never front-loads, so each month keeps its
                                // own grant.
                                if (!SetAverageEnt(ref dblTotalEntitlement, dblMonthRate))
                                    return false;
                                double dblEnt = 0;
                                double dblTot = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] != 0)
                                    {
                                        dblEnt += Math.Round(dblTotalEntitlement[i] * dblMonthRate[i], 2);
                                        dblMonthRate[i] = 1;
                                    }
                                    dblTot += dblMonthRate[i];
                                }
                                dblTot = Math.Round(dblEnt / dblTot, 2);
                                for (int i = 0; i < 12; i++)
                                {
                                    if (dblMonthRate[i] != 0)
                                        dblTotalEntitlement[i] = dblTot;
                                    else
                                        dblTotalEntitlement[i] = 0;
                                }
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];
                            }
                            else if (ProrateMethod == "W")
                            {
                                // W reweights by worked days when the rates sum to less than 12,
                                // then grants the year-end total in the first eligible month.
                                Boolean blnEnt = false;
                                // W reweights only when some month has a partial rate. Each month
                                // is scaled by its share of worked days, then annualised over the
                                // eligible months.
                                if (dblMonthRate.ToList().Sum() < 12)
                                {
                                    for (int i = 0; i < 12; i++)
                                    {
                                        if (dblTotalEntitlement[i] > 0)
                                            dblTotalEntitlement[i] = dblMonth[i] / dblMonth.ToList().Sum() * dblTotalEntitlement[i] * dblMonthRate[i];
                                        if (dblMonthRate[i] > 0) dblMonthRate[i] = 1;
                                    }

                                    double dblSum = dblTotalEntitlement.ToList().Sum();

                                    // Example: a weighted sum of 120 over 10 eligible months gives
                                    // 120 / 10 × 12 = 144 for each eligible month.
                                    dblSum = dblSum / dblMonthRate.ToList().Sum() * 12;

                                    for (int i = 0; i < 12; i++)
                                    {
                                        if (dblTotalEntitlement[i] > 0)
                                            dblTotalEntitlement[i] = dblSum;
                                    }
                                }

                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                    dblEntitlement2[i] = dblTotalEntitlement2[i];

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "1")//Instead No Prorate - full payrate entitlement accumulate based on 'Y'
                            {
                                // Method 1 grants month by month from the unaveraged rates.
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                            }
                            else if (ProrateMethod == "2")//Instead No Prorate - full payrate entitlement accumulate based on 'Y'
                            {
                                // Method 2 grants the year-end total in the first eligible month.
                                Boolean blnEnt = false;
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "3")//Instead No Prorate - full payrate entitlement accumulate based on 'Y'
                            {
                                // Method 3 behaves the same as 2 in this method.
                                Boolean blnEnt = false;
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "4")//IR Full Amt - Calculation Started on 1st of the month
                            {
                                // Method 4 builds the grants from day counts through
                                // GetYearlyEntCalMethod, with no front-loading.
                                if (!GetYearlyEntCalMethod(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonth, iPeriod, iYear))
                                    return false;
                            }
                            else if (ProrateMethod == "5")//IR Full Amt - Same as 4, accumulate the last entitlement
                            {
                                // Method 5 uses the day-count grants, then puts the year-end total
                                // in the first eligible month.
                                Boolean blnEnt = false;
                                if (!GetYearlyEntCalMethod(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonth, iPeriod, iYear))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "6")//IR Full Amt - Same as 4, Last entitlement
                            {
                                Boolean blnEnt = false;
                                // Method 6 follows the same steps as 5 here.
                                if (!GetYearlyEntCalMethod(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonth, iPeriod, iYear))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "7")//Previous month
                            {
                                // Method 7 takes the latest positive month's rate for every month
                                // and grants month by month.
                                double dblEnt = 0;
                                for (int i = 11; i > 0; i--)
                                {
                                    if (dblTotalEntitlement[i] > 0)
                                    {
                                        dblEnt = dblTotalEntitlement[i];
                                        break;
                                    }
                                }
                                for (int i = 0; i < 12; i++)
                                    dblTotalEntitlement[i] = dblEnt;

                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                            }
                            else if (ProrateMethod == "8")//Previous month
                            {
                                // Method 8 takes the latest positive rate like 7, then front-loads
                                // the year-end total.
                                double dblEnt = 0;
                                Boolean blnEnt;
                                for (int i = 11; i > 0; i--)
                                {
                                    if (dblTotalEntitlement[i] > 0)
                                    {
                                        dblEnt = dblTotalEntitlement[i];
                                        break;
                                    }
                                }
                                for (int i = 0; i < 12; i++)
                                    dblTotalEntitlement[i] = dblEnt;

                                blnEnt = false;
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;

                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "9")//Previous month
                            {
                                // Method 9 follows the same steps as 8 here.
                                double dblEnt = 0;
                                Boolean blnEnt;
                                for (int i = 11; i > 0; i--)
                                {
                                    if (dblTotalEntitlement[i] > 0)
                                    {
                                        dblEnt = dblTotalEntitlement[i];
                                        break;
                                    }
                                }
                                for (int i = 0; i < 12; i++)
                                    dblTotalEntitlement[i] = dblEnt;

                                blnEnt = false;
                                if (!GetYearlyEnt(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonthRate))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "0")//IP Frequency - Calculation Started on 1st of the month
                            {
                                // Method 0 uses day-count grants on the anniversary window and
                                // front-loads.
                                Boolean blnEnt = false;
                                if (!GetYearlyEntCalMethod(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonth, iPeriod, iYear))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "-")//Payrate - Same as Method 0, but start calculate from 15th
                            {
                                // Method - follows the same steps as 0 here.
                                Boolean blnEnt = false;
                                if (!GetYearlyEntCalMethod(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonth, iPeriod, iYear))
                                    return false;
                                for (int i = 0; i <= 11; i++)
                                {
                                    if (blnEnt == false && dblMonthRate[i] != 0)
                                    {
                                        dblEntitlement[i] = dblTotalEntitlement2[11];
                                        blnEnt = true;
                                    }
                                    else
                                        dblEntitlement[i] = 0;
                                }
                                CalculateTotalEnt(ref dblTotalEntitlement2, dblEntitlement);
                            }
                            else if (ProrateMethod == "+")//Payrate - OIL 
                            {
                                // Method + uses day-count grants on the anniversary window without
                                // front-loading.
                                if (!GetYearlyEntCalMethod(ref dblEntitlement, ref dblTotalEntitlement2, dblTotalEntitlement, dblMonth, iPeriod, iYear))
                                    return false;
                            }
                            else if (ProrateMethod == ":")//Payrate - OIL, on termination
                            {
                            }
                        }
                    }

                    #endregion
                }
            }
            catch (Exception)
            {
                // Any exception left in the calculation ends here with the general message.
                ErrMsg = "#error : There is a problem on Calculate Entitlement.";
                return false;
            }

            #region "Leave Transaction"
            // The blnNewEP path clears the yearly Full value to null. It returns true with the
            // message "No entitlement." and writes no monthly rows.
            if (blnNewEP)
            {
                ye = new YearlyEntitleAdapter();
                y = new YearlyEntitleItem();
                dttable = new DataTable();
                y.EmpNo = sEmpNo;
                y.Year = sYear;
                y.LeaveCode = sLeaveCode;
                if (!ye.Open(ref DbConn, y, ref dttable))
                {
                    ErrMsg = ye.ErrMsg;
                    // The connection is closed on yearly-record failures before returning.
                    CloseDB();
                    return false;
                }
                else
                {
                    if (dttable.Rows.Count > 0)
                    {
                        DataRow dr = dttable.Rows[0];
                        // Only the first yearly row is updated, by its ID.
                        string strID = dr["ID"].ToString().Trim();
                        dr = null;
                        y = new YearlyEntitleItem();
                        y.Full = "null";
                        y.ID = strID;
                        if (!ye.Update(ref DbConn, y))
                        {
                            ErrMsg = ye.ErrMsg;
                            CloseDB();
                            return false;
                        }
                    }
                    // No monthly rows are written or deleted on this path beyond the ignored
                    // delete earlier.
                    dttable.Dispose();
                    // ErrMsg is set even though this path returns true, so callers see the message
                    // alongside success.
                    ErrMsg = "No entitlement.";
                    return true;
                }
            }
            else
            {
                // dblMaxTake holds the code of the leave whose N1CLAIM is this code. When set,
                // that code's taken days are counted together with this one.
                Boolean blnMaxTake = (dblMaxTake != "");
                // CheckDate restarts at LeaveStart, which may have moved to the hire anniversary.
                CheckDate = LeaveStart;

                // Taken leave is read month by month and accumulated into dblBalance.
                for (int i = 1; i <= 12; i++)
                {
                    try
                    {
                        DataTable dt = new DataTable();
                        // Anniversary-year methods read taken amounts from the month date. The
                        // others read by year and month number.
                        if (ProrateMethod == "A" || ProrateMethod == "B" || ProrateMethod == "Z" || ProrateMethod == "0" || ProrateMethod == "-" || ProrateMethod == "+")
                        {
                            // The hire date bounds the taken query, so leave before the hire date
                            // does not reduce the balance.
                            if (blnMaxTake)
                                prorateCheck = OpenTableLeavTrx(ref DbConn, CheckDate.ToString("yyyy-MM-dd"), sEmpNo, sLeaveCode + "','" + dblMaxTake, HireDate.ToString("yyyy-MM-dd"), 0,
                                ref dt, 8);
                            else prorateCheck = OpenTableLeavTrx(ref DbConn, CheckDate.ToString("yyyy-MM-dd"), sEmpNo, sLeaveCode, HireDate.ToString("yyyy-MM-dd"), 0,
                                ref dt, 7);
                        }
                        else
                        {
                            // The other methods read by calendar year and month number of each
                            // month in the window.
                            if (blnMaxTake) prorateCheck = OpenTableLeavTrx(ref DbConn, CheckDate.Year.ToString(), sEmpNo, sLeaveCode + "','" + dblMaxTake, HireDate.ToString("yyyy-MM-dd"), CheckDate.Month,
                                    ref dt, 6);
                            else prorateCheck = OpenTableLeavTrx(ref DbConn, CheckDate.Year.ToString(), sEmpNo, sLeaveCode, HireDate.ToString("yyyy-MM-dd"), CheckDate.Month,
                                    ref dt, 5);
                        }
                        if (!prorateCheck)
                            return false;
                        if (dt.Rows.Count > 0)
                        {
                            // Only the first row is read.
                            DataRow dr = dt.Rows[0];
                            int columnIndex = 0;
                            // Method H reads hours from column 1, otherwise days from column 0.
                            if (Method == "H") columnIndex = 1;
                            else columnIndex = 0;

                            // Month 1 starts the running total from its own taken amount.
                            if (i == 1)
                            {
                                if (Misc.IsDouble(dr[columnIndex].ToString().Trim()))
                                    dblBalance[i - 1] = Convert.ToDouble(dr[columnIndex].ToString().Trim());
                                else
                                    dblBalance[i - 1] = 0;
                            }
                            else
                            {
                                // Taken amounts accumulate, so dblBalance holds year-to-date
                                // taken.
                                if (Misc.IsDouble(dr[columnIndex].ToString().Trim()))
                                    dblBalance[i - 1] = dblBalance[i - 2] + Convert.ToDouble(dr[columnIndex].ToString().Trim());
                                else
                                    dblBalance[i - 1] = dblBalance[i - 2];
                            }
                        }
                    }
                    catch
                    {
                        // Conversion errors in the taken rows end here with the take message.
                        ErrMsg = "#error : Leave Adapter - set Take settings";
                        return false;
                    }
                    // Months with no transaction row keep the previous cumulative value only when
                    // a row existed before; otherwise the value stays at the array default 0.
                    CheckDate = CheckDate.AddMonths(1);
                }
                //Setting up Perpetual and Expiry Balance

                double[] iperpBalance = new double[12];
                // expiryBalance is the running sum of expired lieu balances, kept negative.
                double expiryBalance = 0;
                // The adjustment sums use LVHOUR for hourly leave and LVDAY otherwise.
                string strFld = "LVDAY";
                if (Method == "H") strFld = "LVHOUR";
                CheckDate = LeaveStart;
                // Lieu adjustments for the leave window, from the hire date on, approved, of types
                // 1 to 3. Ordering by LEAVE_DATE, then dated expiries before undated ones, then
                // earliest expiry, sets the order in which the loop below consumes them. Quotes in
                // the employee number and leave code are doubled before they go into the SQL text.
                string strLieuQuery = "SELECT * FROM EMPLIEU WHERE EMP_NO='" + (sEmpNo ?? "").Replace("'", "''") + "' AND LEAVE_CODE='" + (sLeaveCode ?? "").Replace("'", "''") + "'  AND " +
                    "LEAVE_DATE>='" + LeaveStart.ToString("yyyy-MM-dd") + "' AND LEAVE_DATE<='" + LeaveEnd.ToString("yyyy-MM-dd") + "' AND LEAVE_DATE >= '" + HireDate.ToString("yyyy-MM-dd") + "' AND APPROVAL='Y' AND ADJU_TYPE in ('1','2','3') "
                    + " ORDER BY LEAVE_DATE, CASE WHEN EXPIRED_DATE IS NULL THEN 1 ELSE 0 END, EXPIRED_DATE";
                // dtLieu is worked in memory: Compute gives the monthly sums and Select picks the
                // open rows, and nothing in this method writes them back to EMPLIEU.
                DataTable dtLieu = new DataTable();
                prorateCheck = DbConn.OpenTable(strLieuQuery, ref dtLieu);
                foreach (DataRow dr in dtLieu.Rows)
                {
                    // BALANCE is overwritten in memory only, as LVDAY + LVHOUR. It serves as the
                    // consumable amount for the matching loop and for the expiry sums.
                    dr["BALANCE"] = Extensions.ToDouble(dr["LVDAY"]) + Extensions.ToDouble(dr["LVHOUR"]);
                }
                for (int i = 1; i <= 12; i++)
                {
                    //EXPIRY DATE HARDCODE TO END OF MONTH
                    DateTime dtMonthEnd = CheckDate.AddMonths(1).AddDays(-1);

                    // Expired, forfeited and deducted amounts are cumulative up to each month end,
                    // using the hour field when Method is H.
                    dblExpired[i - 1] = Extensions.ToDouble(dtLieu.Compute("Sum(" + strFld + ")", "ADJU_TYPE='1' AND LEAVE_DATE<='"
                                       + dtMonthEnd.ToString("yyyy-MM-dd") + "' "));
                    dblForfeited[i - 1] = Extensions.ToDouble(dtLieu.Compute("Sum(" + strFld + ")", "ADJU_TYPE='2' AND LEAVE_DATE<='"
                                       + dtMonthEnd.ToString("yyyy-MM-dd") + "' "));
                    dblperpDeducted[i - 1] = Extensions.ToDouble(dtLieu.Compute("Sum(" + strFld + ")", "ADJU_TYPE='3' AND LEAVE_DATE<='"
                                       + dtMonthEnd.ToString("yyyy-MM-dd") + "' "));

                    // dblBalance is cumulative, so this month's taken amount is the difference
                    // from the previous month. Example: cumulative 4 in Feb and 7 in Mar gives 3
                    // for Mar.
                    double currentEnt = i == 1 ? dblBalance[i - 1] : dblBalance[i - 1] - dblBalance[i - 2];
                    //go through every adjustment until point of current entitlement taken out
                    foreach (DataRow dr in dtLieu.Select("LEAVE_DATE <= '" + dtMonthEnd.ToString("yyyy-MM-dd") + "' " +
                        "AND (EXPIRED_DATE >= '" + CheckDate.ToString("yyyy-MM-dd") + "' OR EXPIRED_DATE IS NULL) "))
                    {
                        // Each month's taken amount is matched, in query order, against the
                        // adjustment rows that are still open, and those rows' in-memory BALANCE
                        // is consumed. Example: 3 days taken this month against rows with BALANCE
                        // 2 and 5 gives iperpBalance = 2 + 1 = 3; the first row drops to 0 and the
                        // second to 4. The updated BALANCE values feed the expiry sums below.
                        if (Extensions.ToDouble(dr["BALANCE"]) > 0 && (currentEnt - iperpBalance[i - 1]) > 0)
                        {
                            if (Extensions.ToDouble(dr["BALANCE"]) < currentEnt - iperpBalance[i - 1])
                            {
                                iperpBalance[i - 1] += Extensions.ToDouble(dr["BALANCE"]);
                                dr["BALANCE"] = 0;
                            }
                            else
                            {
                                // The row that covers the rest keeps its remainder, and the search
                                // stops because the month is fully matched.
                                dr["BALANCE"] = Extensions.ToDouble(dr["BALANCE"]) - (currentEnt - iperpBalance[i - 1]);
                                iperpBalance[i - 1] = currentEnt;
                                break;
                            }
                        }
                    }
                    // The next month starts one month on from this one, keeping the window's start
                    // day.
                    CheckDate = CheckDate.AddMonths(1);
                }
                CheckDate = LeaveStart;
                expiryBalance = 0;
                //Getting months of expiry
                for (int i = 2; i <= 12; i++)
                {
                    double dblsum = Extensions.ToDouble(dtLieu.Compute("SUM(BALANCE)", "EXPIRED_DATE IS NOT NULL AND EXPIRED_DATE>='"
                        + CheckDate.ToString("yyyy-MM-dd") + "' AND EXPIRED_DATE<='" + CheckDate.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + "' "));
                    if (dblsum > 0)
                    {
                        expiryBalance += dblsum * -1;
                    }
                    CheckDate = CheckDate.AddMonths(1);
                    // The running expiry total is added on top of the type-3 deductions already
                    // summed for the month.
                    dblperpDeducted[i - 1] += expiryBalance;
                }
                dtLieu.Dispose();
                //Start calculate entitlement
                if (blnSpouse && !blnEffectOp)
                {
                    // For shared leave with a spouse, a female employee gives up one week of work
                    // days in month 1 and a male employee gains them.
                    if (Sex == "F") dblEntitlement[0] = dblEntitlement[0] - dblWorkDays;
                    else if (Sex == "M") dblEntitlement[0] = dblEntitlement[0] + dblWorkDays;
                }
                if (LeaveType == "MATE")
                {
                    if (cntChild > 1)
                    {
                        for (int i = 1; i <= 12; i++)
                        {
                            // MATE entitlement is multiplied by the number of births counted in
                            // the window when there is more than one.
                            dblEntitlement[i - 1] = dblEntitlement[i - 1] * cntChild;
                        }
                    }
                }
                CheckDate = LeaveStart;
                // runningTotal rebuilds the cumulative grant from dblEntitlement, so from month 2
                // on it overwrites whatever total a method produced.
                double runningTotal = 0;
                for (int i = 1; i <= 12; i++)
                {
                    if (i == 1)
                    {
                        // Month 1 keeps a total already set by the method, and only takes the
                        // monthly figure when it is still 0.
                        if (dblTotalEntitlement2[i - 1] == 0) dblTotalEntitlement2[i - 1] = dblEntitlement[i - 1];
                        // runningTotal starts from the month-1 grant even when a method already
                        // set a month-1 total.
                        runningTotal = dblEntitlement[i - 1];
                    }
                    else
                    {
                        // Rounding the running total to 2 places each month stops drift. Month 12
                        // is what goes into the yearly Full.
                        runningTotal = Math.Round(runningTotal + dblEntitlement[i - 1], 2);
                        dblTotalEntitlement2[i - 1] = runningTotal;
                    }
                    // The totals and the kept running totals are rounded by CurrentMethod.
                    dblTotalEntitlement2[i - 1] = RoundingTotalEntitlement(CurrentMethod, dblTotalEntitlement2[i - 1]);
                    dblEntitlement2[i - 1] = RoundingTotalEntitlement(CurrentMethod, dblEntitlement2[i - 1]);
                    // Month balance = total entitlement + adjustments - taken to date. Example: 10
                    // + 2 - 4 = 8.
                    dblAdditional[i - 1] = Math.Round(dblForfeited[i - 1] + dblperpDeducted[i - 1] + dblExpired[i - 1], 2);
                    dblAvgEnt[i - 1] = Math.Round(dblTotalEntitlement2[i - 1] + dblAdditional[i - 1], 2);
                    dblFinalBalance[i - 1] = Math.Round(dblAvgEnt[i - 1] - dblBalance[i - 1], 2);
                    straPeriod[i - 1] = i.ToString();
                    // Periods are stored as "01" to "12".
                    if (i < 10) straPeriod[i - 1] = "0" + i.ToString();
                    // The description pairs the short month name with the year of each month in
                    // the window.
                    straPeriodDesc[i - 1] = DateUtil.GetMonthFromInt(CheckDate.Month, "MMM") + "/" + CheckDate.Year.ToString();

                    CheckDate = CheckDate.AddMonths(1);
                }
                // When no method filled dblEntitlement2, it mirrors the cumulative totals.
                if (dblEntitlement2.ToList().Sum() == 0)
                {
                    for (int i = 1; i <= 12; i++)
                    {
                        dblEntitlement2[i - 1] = dblTotalEntitlement2[i - 1];
                    }
                }
                // Old rows are deleted before the 12 new ones are inserted, so a rerun never
                // duplicates periods. Any insert failure returns false.
                if (!DeleteTableEmpLvtx(ref DbConn, sYear, sLeaveCode, sEmpNo, 1)) return false;

                // Periods are inserted in order from 01 to 12; a failed insert returns false at
                // once, leaving later periods uninserted.
                for (int i = 1; i <= 12; i++)
                {
                    // Each row stores the month's grant, total, adjustments, total plus
                    // adjustments, the running totals kept before front-loading, taken to date and
                    // the balance, followed by the three adjustment sums.
                    if (!InsertTableEmpLvtx(ref DbConn, sEmpNo, sLeaveCode, sYear, straPeriod[i - 1], dblEntitlement[i - 1], dblTotalEntitlement2[i - 1],
                        dblAdditional[i - 1], dblAvgEnt[i - 1], dblEntitlement2[i - 1], dblBalance[i - 1], dblFinalBalance[i - 1], straPeriodDesc[i - 1],
                        dblExpired[i - 1], dblForfeited[i - 1], dblperpDeducted[i - 1], 1))
                    {
                        return false;
                    }
                }
                // The yearly record is looked up again to store the year-end total.
                ye = new YearlyEntitleAdapter();
                y = new YearlyEntitleItem();
                dttable = new DataTable();
                y.EmpNo = sEmpNo;
                y.Year = sYear;
                y.LeaveCode = sLeaveCode;
                if (!ye.Open(ref DbConn, y, ref dttable))
                {
                    ErrMsg = ye.ErrMsg;
                    CloseDB();
                    return false;
                }
                else
                {
                    if (dttable.Rows.Count > 0)
                    {
                        DataRow dr = dttable.Rows[0];
                        string strID = dr["ID"].ToString().Trim();
                        dr = null;
                        y = new YearlyEntitleItem();
                        // The yearly record takes the month-12 cumulative total. Nothing is
                        // updated when no yearly row exists.
                        y.Full = dblTotalEntitlement2[11].ToString().Trim();
                        y.ID = strID;
                        if (!ye.Update(ref DbConn, y))
                        {
                            ErrMsg = ye.ErrMsg;
                            CloseDB();
                            return false;
                        }
                    }
                    dttable.Dispose();
                    // Success returns true with ErrMsg left as it was.
                    return true;
                }
            }
            #endregion
        }
    }
}

/*
 * Computes an employee's daily pay rate for a pay period, and builds SQL filter fragments for
 * leave queries from stored report criteria. GetDailayRate splits the period into year and month.
 * It then calls GetParameter, which loads employee, year-code, pay-group, period and
 * salary-history rows through DbConn into shared instance fields. Those fields go to
 * GetEmployeeDailyRate, which picks a formula from the pay type and the formula code. GetParameter
 * must therefore run before the rate is computed, and two calls on one instance overwrite each
 * other's fields. Separately, GetSubQueryForELeave finds a report id by name, and GetSubQuery
 * turns that report's detail rows into a WHERE fragment scoped to the session's login period.
 */
namespace Lorrerex.eSolution.Adapter
{
    #region NameSpaces

    using System;
    using System.Configuration;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Lorrerex.DataUtil;
    using Lorrerex.DbUtil;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.Class;

    #endregion
    /// <summary>
    /// Derives from BaseAdapter, which supplies ErrMsg and sErrMsg; every failing query copies
    /// DbConn.ErrMsg into one of them before returning false.
    /// </summary>
    public class PayrollAdapter : Lorrerex.eSolution.Adapter.BaseAdapter
    {
        #region "Properties and Member"
        /// <summary>
        /// Outcome of the most recent OpenTable in GetParameter. ClearParam resets it to false, and
        /// GetParameter returns whatever the last query left here.
        /// </summary>
        bool bResult = false;
        /// <summary>
        /// Text of the query being built. It is rebuilt for each lookup and emptied by ClearParam.
        /// </summary>
        string sSQL = string.Empty;
        /// <summary>
        /// Created only at the start of GetParameter. ClearParam calls Clear on it, so ClearParam
        /// can run only after GetParameter has created the dictionary; it is null before that.
        /// </summary>
        Dictionary<string, object> param;

        /// <summary>
        /// Two-character formula codes. GetEmployeeDailyRate compares them with the
        /// left-zero-padded formula code, and each selects one Cal formula; for example,
        /// _DAY22_PER_MTH selects the divide-by-22 rule.
        /// </summary>
        private string _WORKINGDAY_PER_MTH = "01";
        private string _WORKINGDAY_PER_WEEK = "02";
        private string _DAY26_PER_MTH = "03";
        private string _DAY22_PER_MTH = "04";
        private string _DAY24_PER_MTH = "00";
        private string _CALENDAR_DAY = "05";
        private string _DAY14_PER_MTH = "07";
        private string _DAY30_PER_MTH = "08";
        private string _DAY16_PER_MTH = "09";
        private string _WORKING_HRS = "06";
        private string _WORKING_YEAR = "10";

        #region Pay Type
        /// <summary>
        /// Filled from EMPLOYEE.IS_CP22A_OLD and used as the CODE filter of the YRCODE lookup.
        /// </summary>
        private string sIsCp22Aold;
        /// <summary>
        /// Pay group from EMPLOYEE, used as the PAY_GROUP filter of both PGRP_TRX lookups; a null
        /// value is bound as an empty string.
        /// </summary>
        private string sPayGorup;
        private string sYear;
        private string sMonth;
        /// <summary>
        /// Whole period string. Its first four characters are the year and the next two the month,
        /// and it is parsed as an integer to find the previous period.
        /// </summary>
        private string sPeriod;
        /// <summary>
        /// VALUE from YRCODE, the divisor of the WORKING_YEAR formula.
        /// </summary>
        private double dWorkDay;
        private double dHrsWorkPerDay;
        private double dDaysWorkPerWeek;
        private double dHoursWorkPerYear;
        /// <summary>
        /// WORK_DAY1 and WORK_DAY2 of the current period; their sum divides the salary under
        /// WORKINGDAY_PER_MTH.
        /// </summary>
        private double dWorkDayFirstMonth;
        private double dWorkDaySecondMonth;
        /// <summary>
        /// WORK_DAY1 and WORK_DAY2 of the previous period, read as integers; their sum becomes
        /// dLastMonthDays.
        /// </summary>
        private int iWorkingFirstHalf;
        private int iWorkingSecondHalf;
        /// <summary>
        /// NEW_SALARY of the newest salary-history row that takes effect on or before the pay
        /// period's month.
        /// </summary>
        private double dBaseSalary;
        /// <summary>
        /// Number of calendar days in the pay period's month, the divisor of the CALENDAR_DAY
        /// formula.
        /// </summary>
        private int iDayInPeriod;
        private string sDayRateFMLRCode;
        private string sNPLRateFmlCode;
        /// <summary>
        /// From FUND_INITIAL; it defaults to 12 when that column reads as zero, and it multiplies
        /// the salary in the WORKING_YEAR formula.
        /// </summary>
        private double dNWKMonth;
        private string sPayType;
        private double dLastMonthDays;
        /// <summary>
        /// Set only inside ResetDateTime from the DateFormat app setting, so DATEFORMAT returns
        /// null until that method has run once.
        /// </summary>
        string _DATEFORMAT;

        /// <summary>
        /// Read-only views of the formula-code constants, so callers can compare a stored code
        /// without duplicating the literals.
        /// </summary>
        public string CALENDAR_DAY
        {
            get
            {
                return _CALENDAR_DAY;
            }
        }

        public string WORKING_YEAR
        {
            get
            {
                return _WORKING_YEAR;
            }
        }

        public string DAY14_PER_MTH
        {
            get
            {
                return _DAY14_PER_MTH;
            }
        }

        public string DAY16_PER_MTH
        {
            get
            {
                return _DAY16_PER_MTH;
            }
        }

        public string DAY22_PER_MTH
        {
            get
            {
                return _DAY22_PER_MTH;
            }
        }

        public string DAY24_PER_MTH
        {
            get
            {
                return _DAY24_PER_MTH;
            }
        }

        public string DAY26_PER_MTH
        {
            get
            {
                return _DAY26_PER_MTH;
            }
        }

        public string DAY30_PER_MTH
        {
            get
            {
                return _DAY30_PER_MTH;
            }
        }

        public string WORKING_HRS
        {
            get
            {
                return _WORKING_HRS;
            }
        }

        public string WORKINGDAY_PER_MTH
        {
            get
            {
                return _WORKINGDAY_PER_MTH;
            }
        }

        public string WORKINGDAY_PER_WEEK
        {
            get
            {
                return _WORKINGDAY_PER_WEEK;
            }
        }

        /// <summary>
        /// Protected wrappers over the pay-type fields. Some code reads the fields directly and
        /// some goes through these properties, but both reach the same storage.
        /// </summary>
        protected string SIsCp22Aold
        {
            get { return this.sIsCp22Aold; }
            set { this.sIsCp22Aold = value; }
        }

        protected string SPayGorup
        {
            get { return this.sPayGorup; }
            set { this.sPayGorup = value; }
        }

        protected string SYear
        {
            get { return this.sYear; }
            set { this.sYear = value; }
        }

        protected string SMonth
        {
            get { return this.sMonth; }
            set { this.sMonth = value; }
        }

        protected string SPeriod
        {
            get { return this.sPeriod; }
            set { this.sPeriod = value; }
        }

        protected double DWorkDay
        {
            get { return this.dWorkDay; }
            set { this.dWorkDay = value; }
        }

        protected double DHrsWorkPerDay
        {
            get { return this.dHrsWorkPerDay; }
            set { this.dHrsWorkPerDay = value; }
        }

        protected double DDaysWorkPerWeek
        {
            get { return this.dDaysWorkPerWeek; }
            set { this.dDaysWorkPerWeek = value; }
        }

        protected double DHoursWorkPerYear
        {
            get { return this.dHoursWorkPerYear; }
            set { this.dHoursWorkPerYear = value; }
        }

        protected double DWorkDayFirstMonth
        {
            get { return this.dWorkDayFirstMonth; }
            set { this.dWorkDayFirstMonth = value; }
        }

        protected double DWorkDaySecondMonth
        {
            get { return this.dWorkDaySecondMonth; }
            set { this.dWorkDaySecondMonth = value; }
        }

        protected int IWorkingFirstHalf
        {
            get { return this.iWorkingFirstHalf; }
            set { this.iWorkingFirstHalf = value; }
        }

        protected int IWorkingSecondHalf
        {
            get { return this.iWorkingSecondHalf; }
            set { this.iWorkingSecondHalf = value; }
        }

        protected double DBaseSalary
        {
            get { return this.dBaseSalary; }
            set { this.dBaseSalary = value; }
        }

        protected int IDayInPeriod
        {
            get { return this.iDayInPeriod; }
            set { this.iDayInPeriod = value; }
        }

        protected string SDayRateFMLRCode
        {
            get { return this.sDayRateFMLRCode; }
            set { this.sDayRateFMLRCode = value; }
        }

        protected string SNPLRateFmlCode
        {
            get { return this.sNPLRateFmlCode; }
            set { this.sNPLRateFmlCode = value; }
        }

        protected double DNWKMonth
        {
            get { return this.dNWKMonth; }
            set { this.dNWKMonth = value; }
        }

        protected string SPayType
        {
            get { return this.sPayType; }
            set { this.sPayType = value; }
        }

        protected double DLastMonthDays
        {
            get { return this.dLastMonthDays; }
            set { this.dLastMonthDays = value; }
        }

        public string DATEFORMAT
        {
            get { return this._DATEFORMAT; }
        }
        #endregion
        #endregion

        /// <summary>
        /// Requires sPeriod to start with a four-digit year followed by a two-digit month; a
        /// shorter string makes Substring throw. On a failed query it returns false with ErrMsg
        /// set, and dDailyRate stays 0.
        /// </summary>
        public bool GetDailayRate(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sPeriod, ref double dDailyRate)
        {
            this.SYear = sPeriod.Substring(0, 4);
            this.SMonth = sPeriod.Substring(4, 2);
            this.SPeriod = sPeriod;
            // Reset first so that every early return leaves the caller with a zero rate rather
            // than a stale one.
            dDailyRate = 0;

            // Fills all the fields read on the next statement; nothing is computed unless every
            // lookup query succeeds.
            this.bResult = this.GetParameter(ref DbConn, sEmpNo);
            if (!this.bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            // Passing "DAILY" makes GetDailyRateFormulaType return the day-rate formula code, not
            // the NPL one. The fields carry whatever GetParameter found, including defaults when
            // rows were missing.
            dDailyRate = this.GetEmployeeDailyRate(this.DBaseSalary, this.dHrsWorkPerDay, this.DWorkDay, this.DNWKMonth,
                this.dWorkDayFirstMonth, this.dWorkDaySecondMonth, this.DLastMonthDays, this.DDaysWorkPerWeek, this.DHoursWorkPerYear,
                this.GetDailyRateFormulaType("DAILY", this.SDayRateFMLRCode, this.SNPLRateFmlCode), this.SPayType, this.SPeriod, this.SDayRateFMLRCode, this.SNPLRateFmlCode, this.IDayInPeriod);

            // On success this is true, the result of the last query in GetParameter.
            return this.bResult;
        }


        /// <summary>
        /// Prepares the shared query state for the next lookup, so that each OpenTable binds only
        /// its own parameters.
        /// </summary>
        protected void ClearParam()
        {
            this.sSQL = string.Empty;
            this.param.Clear();
            this.bResult = false;

        }

        #region GetParameter
        /// <summary>
        /// Runs six lookups in a fixed order, because later filters depend on earlier results:
        /// YRCODE needs SIsCp22Aold and PGRP_TRX needs sPayGorup. The first failing query returns
        /// false immediately. A missing row is not an error; the field keeps its previous value,
        /// which is zero or null on a fresh instance or a prior employee's value on a reused one.
        /// </summary>
        protected bool GetParameter(ref DbConnect DbConn, string empID)
        {
            // A new dictionary on each call discards parameters left over from an earlier run.
            this.param = new Dictionary<string, object>();

            this.param.Add(DbConn.ParamSyntax + "EMP_NO", empID);
            this.sSQL = "SELECT IS_CP22A_OLD,PAY_GROUP,DAYRATE_FMLR_CODE,NPLRATE_FMLR_CODE,FUND_INITIAL,PAY_TYPE FROM EMPLOYEE"
               + " WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            this.bResult = DbConn.OpenTable(this.sSQL, "tempEmpMaster", this.param);
            if (!this.bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            // Reads only the first matching row; an unknown employee leaves pay type, codes and
            // pay group unchanged.
            if (DbConn.dbDataSet.Tables["tempEmpMaster"] != null && DbConn.dbDataSet.Tables["tempEmpMaster"].Rows.Count > 0)
            {
                this.SIsCp22Aold = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["IS_CP22A_OLD"].ToString().Trim();
                this.SPayGorup = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["PAY_GROUP"].ToString().Trim();
                this.SDayRateFMLRCode = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["DAYRATE_FMLR_CODE"].ToString().Trim();
                this.SNPLRateFmlCode = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["NPLRATE_FMLR_CODE"].ToString().Trim();
                this.DNWKMonth = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["FUND_INITIAL"].ToDouble();
                // For example, FUND_INITIAL of 0 or empty becomes 12, so the WORKING_YEAR formula
                // multiplies the salary by 12.
                if (this.DNWKMonth == 0) this.DNWKMonth = 12.0;
                this.SPayType = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["PAY_TYPE"].ToString().Trim();

            }


            // Cleared before each new lookup, so keys added for the previous table are not bound
            // again.
            this.ClearParam();
            this.param.Add(DbConn.ParamSyntax + "YRCODE", this.SYear);
            this.param.Add(DbConn.ParamSyntax + "CODE", this.SIsCp22Aold);
            // Filtered by the pay year and the IS_CP22A_OLD code; only VALUE of the first row is
            // used, and dWorkDay stays unchanged when no row matches.
            this.sSQL = "SELECT * FROM YRCODE"
               + " WHERE YRCODE=" + DbConn.ParamSyntax + "YRCODE"
               + " AND CODE=" + DbConn.ParamSyntax + "CODE";
            this.bResult = DbConn.OpenTable(this.sSQL, "TempYrCode", this.param);
            if (!this.bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            if (DbConn.dbDataSet.Tables["TempYrCode"] != null && DbConn.dbDataSet.Tables["TempYrCode"].Rows.Count > 0)
            {
                this.dWorkDay = DbConn.dbDataSet.Tables["TempYrCode"].Rows[0]["VALUE"].ToDouble();
            }


            this.ClearParam();
            this.param.Add(DbConn.ParamSyntax + "YEAR", this.sYear);
            // Filtered by year only, not by pay group, so the first PAYGROUPMASTER row of the year
            // supplies hours per day, days per week and hours per year.
            this.sSQL = "SELECT WORKINGHOURS,DAYWORKPERWEEK,HOURWORKPERYEAR FROM PAYGROUPMASTER WHERE YEAR=" + DbConn.ParamSyntax + "YEAR";
            this.bResult = DbConn.OpenTable(this.sSQL, "tempPgM", this.param);
            if (!this.bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            if (DbConn.dbDataSet.Tables["tempPgM"] != null && DbConn.dbDataSet.Tables["tempPgM"].Rows.Count > 0)
            {
                this.DHrsWorkPerDay = DbConn.dbDataSet.Tables["tempPgM"].Rows[0]["WORKINGHOURS"].ToDouble();
                this.DDaysWorkPerWeek = DbConn.dbDataSet.Tables["tempPgM"].Rows[0]["DAYWORKPERWEEK"].ToDouble();
                this.DHoursWorkPerYear = DbConn.dbDataSet.Tables["tempPgM"].Rows[0]["HOURWORKPERYEAR"].ToDouble();
            }

            this.ClearParam();
            this.param.Add(DbConn.ParamSyntax + "YEAR", this.sYear);
            this.param.Add(DbConn.ParamSyntax + "PAY_GROUP", this.sPayGorup ?? string.Empty);
            this.param.Add(DbConn.ParamSyntax + "PERIOD", this.sPeriod);
            // Current period's two work-day counts for the employee's pay group; both stay
            // unchanged when no row matches.
            this.sSQL = "SELECT WORK_DAY1,WORK_DAY2 FROM PGRP_TRX WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP AND PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            this.bResult = DbConn.OpenTable(this.sSQL, "tempPGTrax", this.param);
            if (!this.bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            if (DbConn.dbDataSet.Tables["tempPGTrax"] != null && DbConn.dbDataSet.Tables["tempPGTrax"].Rows.Count > 0)
            {
                this.DWorkDayFirstMonth = DbConn.dbDataSet.Tables["tempPGTrax"].Rows[0]["WORK_DAY1"].ToDouble();
                this.DWorkDaySecondMonth = DbConn.dbDataSet.Tables["tempPGTrax"].Rows[0]["WORK_DAY2"].ToDouble();
            }

            this.ClearParam();
            // The whole period is treated as a number, so 123405 gives 123404. Leading zeros are
            // lost, one ending in 01 gives one ending in 00, and a non-numeric period makes
            // int.Parse throw FormatException.
            int iCurrPrd = int.Parse(this.sPeriod) - 1;
            this.param.Add(DbConn.ParamSyntax + "YEAR", this.sYear);
            this.param.Add(DbConn.ParamSyntax + "PAY_GROUP", this.sPayGorup ?? string.Empty);
            this.param.Add(DbConn.ParamSyntax + "PERIOD", iCurrPrd.ToString());
            this.sSQL = "SELECT WORK_DAY1,WORK_DAY2 FROM PGRP_TRX WHERE YEAR=" + DbConn.ParamSyntax + "YEAR AND PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP AND PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            this.bResult = DbConn.OpenTable(this.sSQL, "tempPGTrax2", this.param);
            if (!this.bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            if (DbConn.dbDataSet.Tables["tempPGTrax2"] != null && DbConn.dbDataSet.Tables["tempPGTrax2"].Rows.Count > 0)
            {
                this.IWorkingFirstHalf = DbConn.dbDataSet.Tables["tempPGTrax2"].Rows[0]["WORK_DAY1"].ToInt();
                this.IWorkingSecondHalf = DbConn.dbDataSet.Tables["tempPGTrax2"].Rows[0]["WORK_DAY2"].ToInt();
                // Sum of the previous period's two counts, for example 13 + 13 = 26; GetDailayRate
                // passes it to GetEmployeeDailyRate as NLMTHDAY.
                this.DLastMonthDays = IWorkingFirstHalf + IWorkingSecondHalf;

            }

            this.ClearParam();
            this.param.Add(DbConn.ParamSyntax + "EMP_NO", empID);
            // Salary history sorted newest first, with CAREERID breaking ties between rows on the
            // same effective date.
            this.sSQL = "SELECT PAY_EFFECTIVE_DATE,NEW_SALARY,CAREERID FROM EMP_PROS WHERE EMP_NO=" +
                        DbConn.ParamSyntax + "EMP_NO" + " ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            this.bResult = DbConn.OpenTable(this.sSQL, "tempEmpPros", this.param);
            if (!this.bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            if (DbConn.dbDataSet.Tables["tempEmpPros"] != null && DbConn.dbDataSet.Tables["tempEmpPros"].Rows.Count > 0)
            {
                // Re-applies the same newest-first order in memory, so the loop below walks the
                // rows from latest to earliest.
                DataView tempView = new DataView(DbConn.dbDataSet.Tables["tempEmpPros"]);
                tempView.Sort = "PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
                int iMonth;
                int iYear;
                int iSearchYearMonth;

                for (int i = 0; i < tempView.Count; i++)
                {
                    iMonth = Convert.ToDateTime(tempView[i]["PAY_EFFECTIVE_DATE"]).Month;
                    iYear = Convert.ToDateTime(tempView[i]["PAY_EFFECTIVE_DATE"]).Year;
                    // Builds a year-month integer by appending the zero-padded month to the year;
                    // year 1234 and month 3 give 123403. The day of the effective date is ignored,
                    // so a change in mid-month counts for that whole month.
                    iSearchYearMonth = Convert.ToInt32(iYear + iMonth.ToString().PadLeft(2, '0'));

                    // The first row whose year-month is not after the pay period's year-month
                    // wins; later effective dates are skipped.
                    if (Convert.ToInt32(this.sYear + this.sMonth) >= iSearchYearMonth)
                    {
                        // A NEW_SALARY that does not parse sets the salary to 0 and moves on to
                        // the next older row. The break runs only after a successful parse. If no
                        // row qualifies, DBaseSalary keeps its previous value.
                        try
                        {
                            this.DBaseSalary = Convert.ToDouble(tempView[i]["NEW_SALARY"].ToString().Trim());
                        }
                        catch
                        {
                            this.DBaseSalary = 0;
                            continue;
                        }
                        break;
                    }
                }
            }

            // Number of days in the pay month; for month 02 this is 28 or 29 depending on the
            // year.
            this.IDayInPeriod = System.DateTime.DaysInMonth(this.sYear.ToInt(), this.sMonth.ToInt());
            // True here, because every query in the chain succeeded.
            return this.bResult;
        }
        #endregion
        /// <summary>
        /// The first character of PAY_TYPE picks the branch. "D" means BASESALARY is already the
        /// daily rate, "S" converts a monthly salary by formula code, and "H" multiplies an hourly
        /// rate by hours per day. Any other or empty pay type, or an unmatched formula code,
        /// returns 0. PAY_TYPE must not be null, because .Length is read first.
        /// </summary>
        public double GetEmployeeDailyRate(double BASESALARY, double HRSWORKPERDAY, double WKDAYVALUE, double NWKMONTH,
                                           double WORKDAYFHALF, double WORKDAYSHALF, double NLMTHDAY, double DAYWORKPERWEEK,
                                           double HRSWORKPERYEAR, string IFORMULA, string PAY_TYPE, string PERIOD,
                                            string DAYRATE_FMLR_CODE, string NPLRATE_FMLR_CODE, int DAYINPERIOD)
        {
            double DDailyRate = 0;
            string strFormulaCode;
            double dEffectiveBaseSalary = 0;

            // The match is case-sensitive, so a pay type starting with a lower-case letter falls
            // through every branch and yields 0.
            if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")//Daily
            {
                DDailyRate = BASESALARY;
            }
            else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "S")//Monthly
            {
                dEffectiveBaseSalary = BASESALARY;

                // Pads the code to two characters: "1" becomes "01", which selects
                // WORKINGDAY_PER_MTH. An empty code becomes "00", which matches DAY24_PER_MTH. A
                // code longer than two characters is left as it is and matches nothing.
                strFormulaCode = IFORMULA.ToString().PadLeft(2, '0');

                // CalWorkDayMonthFormula is always called with true, so it divides by the current
                // period's work days, and NLMTHDAY only reaches it unused.
                if (strFormulaCode == this.WORKING_YEAR)
                    DDailyRate = CalWorkDayMonthFormulaYear(dEffectiveBaseSalary, WKDAYVALUE, NWKMONTH);
                else if (strFormulaCode == this.WORKINGDAY_PER_MTH)
                    DDailyRate = CalWorkDayMonthFormula(true, dEffectiveBaseSalary, WORKDAYFHALF, WORKDAYSHALF, NLMTHDAY);
                else if (strFormulaCode == this.WORKINGDAY_PER_WEEK)
                    DDailyRate = CalWorkDayWeekFormula(dEffectiveBaseSalary, DAYWORKPERWEEK);
                else if (strFormulaCode == this.DAY14_PER_MTH)
                    DDailyRate = CalDay14MonthFormula(dEffectiveBaseSalary);
                else if (strFormulaCode == this.DAY24_PER_MTH)
                    DDailyRate = CalDay24MonthFormula(dEffectiveBaseSalary);
                else if (strFormulaCode == this.DAY16_PER_MTH)
                    DDailyRate = CalDay16MonthFormula(dEffectiveBaseSalary);
                else if (strFormulaCode == this.DAY30_PER_MTH)
                    DDailyRate = CalDay30MonthFormula(dEffectiveBaseSalary);
                else if (strFormulaCode == this.DAY26_PER_MTH)
                    DDailyRate = CalDay26MonthFormula(dEffectiveBaseSalary);
                else if (strFormulaCode == this.DAY22_PER_MTH)
                    DDailyRate = CalDay22MonthFormula(dEffectiveBaseSalary);
                else if (strFormulaCode == this.CALENDAR_DAY)
                    DDailyRate = CalendarDayFormula(dEffectiveBaseSalary, DAYINPERIOD);
                else if (strFormulaCode == this.WORKING_HRS)
                    DDailyRate = WorkingHrsYearFormula(dEffectiveBaseSalary, HRSWORKPERYEAR, HRSWORKPERDAY);

            }
            else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")//By Hours
            {
                // For example, a rate of 20 per hour and 8 working hours per day give a daily rate
                // of 160.
                DDailyRate = HRSWORKPERDAY * BASESALARY;
            }
            return DDailyRate;
        }

        private double CalWorkDayMonthFormulaYear(double EFFECTIVEBASESALARY, double WKDAYVALUE, double NWKMONTH)
        {
            // Salary times the month count, divided by the year-code work days: 3000 × 12 / 300 =
            // 120. A zero day value or a non-positive salary returns 0.
            double dDailyRate = 0;

            if (WKDAYVALUE != 0 && EFFECTIVEBASESALARY > 0)
                dDailyRate = (EFFECTIVEBASESALARY * NWKMONTH) / WKDAYVALUE;

            return dDailyRate;
        }

        private string GetDailyRateFormulaType(string CTYPE, string DAYRATE_FMLR_CODE, string NPLRATE_FMLR_CODE)
        {
            // "DAILY" selects the day-rate code and any other type selects the NPL code. A null
            // code makes Trim throw; the empty catch swallows that and returns "", which
            // GetEmployeeDailyRate pads to "00".
            string dCode = "";
            try
            {
                if (CTYPE == "DAILY")
                    dCode = DAYRATE_FMLR_CODE.Trim();
                else
                    dCode = NPLRATE_FMLR_CODE.Trim();
            }
            catch
            {
            }
            return dCode;
        }

        #region CalDailyRate
        //Formula for Monthly to Daily Salary(FORMULA CODE 01)
        private double CalWorkDayMonthFormula(bool CMTH, double EFFECTIVEBASESALARY, double WORKDAYFHALF, double WORKDAYSHALF, double LASTMTHNDAYS)
        {
            // With CMTH true it divides by the current period's WORK_DAY1 + WORK_DAY2, for example
            // 2600 / (13 + 13) = 100. With CMTH false it divides by the previous period's total. A
            // zero divisor or a non-positive salary returns 0.
            double dDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
            {
                if (CMTH)
                {
                    if ((WORKDAYFHALF + WORKDAYSHALF) != 0)
                        dDailyRate = EFFECTIVEBASESALARY / (WORKDAYFHALF + WORKDAYSHALF);
                }
                else
                {
                    // Only a positive previous-period total is used as a divisor; zero or a
                    // negative value leaves the rate at 0.
                    if (LASTMTHNDAYS > 0)
                        dDailyRate = EFFECTIVEBASESALARY / LASTMTHNDAYS;
                }
            }
            else
                dDailyRate = 0;

            return dDailyRate;
        }

        //Formula for Weekly to Daily Salary(FORMULA CODE TYPE 02)
        //accepts weeks in a year as 52
        private double CalWorkDayWeekFormula(double EFFECTIVEBASESALARY, double DAYWORKPERWEEK)
        {
            // Converts to annual pay, then divides by working days per year: 5200 × 12 / (52 × 5)
            // = 62400 / 260 = 240. Zero days per week or a non-positive salary returns 0.
            double dDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0 && DAYWORKPERWEEK > 0)
                dDailyRate = ((EFFECTIVEBASESALARY * 12) / (52 * DAYWORKPERWEEK));
            else
                dDailyRate = 0;

            return dDailyRate;
        }

        //Formula for 14 days month(FORMULA CODE TYPE 07)
        private double CalDay14MonthFormula(double EFFECTIVEBASESALARY)
        {
            // Fixed divisor: 2800 / 14 = 200. A salary of zero or less always yields 0, never a
            // negative rate.
            double dDailyRate = 0;


            if (EFFECTIVEBASESALARY > 0)
                dDailyRate = (EFFECTIVEBASESALARY / 14);
            else
                dDailyRate = 0;
            return dDailyRate;
        }

        //Formula for 24 days month(FORMULA CODE TYPE 00)
        private double CalDay24MonthFormula(double EFFECTIVEBASESALARY)
        {
            // Fixed divisor: 2400 / 24 = 100. This rule is also reached when the formula code is
            // empty, because the code is padded to "00".
            double dDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                dDailyRate = (EFFECTIVEBASESALARY / 24);
            else
                dDailyRate = 0;

            return dDailyRate;
        }

        //Formula for 16 days Month(FORMULA CODE TYPE 09)
        private double CalDay16MonthFormula(double EFFECTIVEBASESALARY)
        {
            // Fixed divisor: 1600 / 16 = 100, with 0 for a non-positive salary.
            double dDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                dDailyRate = (EFFECTIVEBASESALARY / 16);
            else
                dDailyRate = 0;

            return dDailyRate;
        }

        //Formula for 30 days Month(FORMULA CODE TYPE 08)
        private double CalDay30MonthFormula(double EFFECTIVEBASESALARY)
        {
            // Fixed divisor: 3000 / 30 = 100, with 0 for a non-positive salary.
            double dDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                dDailyRate = (EFFECTIVEBASESALARY / 30);
            else
                dDailyRate = 0;

            return dDailyRate;
        }

        //Formula for 26 days Month(FORMULA CODE TYPE 03)
        private double CalDay26MonthFormula(double EFFECTIVEBASESALARY)
        {
            // Fixed divisor: 2600 / 26 = 100, with 0 for a non-positive salary.
            double dDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                dDailyRate = (EFFECTIVEBASESALARY / 26);
            else
                dDailyRate = 0;

            return dDailyRate;
        }

        //Formula for 22 days Month(FORMULA CODE TYPE 04)
        private double CalDay22MonthFormula(double EFFECTIVEBASESALARY)
        {
            // Fixed divisor: 2200 / 22 = 100, with 0 for a non-positive salary.
            double dDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                dDailyRate = (EFFECTIVEBASESALARY / 22);
            else
                dDailyRate = 0;
            return dDailyRate;
        }

        //Formula for Calendar days of that payperiod
        private double CalendarDayFormula(double EFFECTIVEBASESALARY, int DAYINPERIOD)
        {
            // Divides by the days in the pay month, so the rate changes from month to month: 3100
            // in a 31-day month gives 100, but in a 30-day month about 103.33.
            double dDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0 && DAYINPERIOD > 0)
                dDailyRate = EFFECTIVEBASESALARY / DAYINPERIOD;
            else
                dDailyRate = 0;

            return dDailyRate;
        }

        //Formula for HRSWORKPERDAY
        private double WorkingHrsYearFormula(double EFFECTIVEBASESALARY, double HRSWORKPERYEAR, double HRSWORKPERDAY)
        {
            // Example: 3000 × 8 × 12 / 2880 = 100. A zero hours-per-year value returns 0 instead
            // of dividing by zero.
            double dDailyRate = 0;
            //((Salary*12)/HRSWORKPERYEAR) *HRSWORKPERDAY = AvgHrlyRt*HRSWORKPERDAY.
            if (EFFECTIVEBASESALARY > 0 && HRSWORKPERYEAR != 0)
                dDailyRate = (EFFECTIVEBASESALARY * HRSWORKPERDAY * 12) / HRSWORKPERYEAR;
            else
                dDailyRate = 0;

            return dDailyRate;
        }

        protected DateTime ResetDateTime(string sMonth, string sDay, string sYear)
        {
            // Re-read from configuration on every call. A missing DateFormat key makes ToString
            // throw NullReferenceException.
            this._DATEFORMAT = ConfigurationSettings.AppSettings["DateFormat"].ToString();

            // Builds the text in the configured order and parses it with DateTime.Parse under the
            // current culture. Day "01", month "02" gives "01/02/…" for DD/MM/YYYY. An
            // unrecognised format yields the fixed "01/01/1900" parse.
            if (this._DATEFORMAT.ToUpper().Trim() == "DD/MM/YYYY")
                return DateTime.Parse(sDay + "/" + sMonth + "/" + sYear);
            else if (this._DATEFORMAT.ToUpper().Trim() == "MM/DD/YYYY")
                return DateTime.Parse(sMonth + "/" + sDay + "/" + sYear);
            else
                return DateTime.Parse("01/01/1900");
        }
        #endregion

        /// <summary>
        /// Looks up a report by name, then builds its condition fragment into sSubQuery. It returns
        /// false only when the lookup query fails. A missing report, or one without an id, returns
        /// true with an empty sSubQuery. sQueryName must not be null, because Trim runs before the
        /// empty check.
        /// </summary>
        public bool GetSubQueryForELeave(ref DbConnect DbConn, string sQueryName, bool bWithTrans, ref string sSubQuery)
        {
            // Starts with a default item; iQueryID stays at its default unless a REPORTID is read,
            // and only a positive id triggers GetSubQuery.
            SubQueryReportItem itemReportWriter = new SubQueryReportItem();

            sSubQuery = string.Empty;
            this.sErrMsg = string.Empty;

            Dictionary<string, object> paramGetSubQuery = new Dictionary<string, object>();
            paramGetSubQuery.Add("REPORTNAME", sQueryName.Trim());

            this.sSQL = "SELECT * FROM REPORTMAIN";
            // An empty name adds no WHERE, so all REPORTMAIN rows are read and the first row's id
            // is used, while the unused REPORTNAME parameter is still passed.
            if (!string.IsNullOrEmpty(sQueryName))
            {
                this.sSQL += " WHERE REPORTNAME=" + DbConn.GetParamSyntax() + "REPORTNAME";
            }

            // This local bResult hides the class field, so this method leaves the field used by
            // GetParameter untouched.
            bool bResult = DbConn.OpenTable(this.sSQL, bWithTrans, "tempReportID", paramGetSubQuery);
            if (!bResult)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["tempReportID"] != null && DbConn.dbDataSet.Tables["tempReportID"].Rows.Count > 0)
            {
                // Converts REPORTID only when it is not empty, so a blank id leaves iQueryID at
                // its default and the sub-query is skipped.
                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["tempReportID"].Rows[0]["REPORTID"].ToString()))
                {
                    itemReportWriter.iQueryID = Convert.ToInt32(DbConn.dbDataSet.Tables["tempReportID"].Rows[0]["REPORTID"]);
                }
                itemReportWriter.sQuerySelect = "XQUERY";
                itemReportWriter.sQueryType = "Q";
                itemReportWriter.sQueryName = sQueryName;
            }

            if (itemReportWriter != null && itemReportWriter.iQueryID > 0)
            {
                // GetSubQuery returns "" on its own failures, so a query error there still leaves
                // this method returning true.
                sSubQuery = this.GetSubQuery(ref DbConn, itemReportWriter, bWithTrans);
            }
            DbConn.dbDataSet.Tables["tempReportID"].Dispose();
            // Empties the lookup table after use, so a later run against the same DbConn does not
            // read this report's rows.
            DbConn.dbDataSet.Tables["tempReportID"].Clear();

            return bResult;
        }

        /// <summary>
        /// Turns each REPORTDTL row of the report into one condition, in row order. A row's
        /// position decides whether it opens with " AND " and whether its RelType joins it to the
        /// next row. Conditions on EMPSERV become an EMP_NO IN sub-query limited to the current
        /// period. It returns "" when the query fails or finds no rows. It needs a LoginToken in
        /// the current session.
        /// </summary>
        protected string GetSubQuery(ref DbConnect DbConn, SubQueryReportItem itemReportWriter, bool bWithTrans)
        {
            // Uses the session's login period when it is set; otherwise it uses today's year with
            // a zero-padded month, so month 7 gives a period ending in "07".
            string sCurPeriod = !string.IsNullOrEmpty(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            string sCurMonth = sCurPeriod.Substring(4, 2);
            string sCurYear = sCurPeriod.Substring(0, 4);
            // First and last day of the current month, built through ResetDateTime, so the
            // DateFormat setting must exist even though the fragment below only uses sCurPeriod.
            DateTime currFromDate = ResetDateTime(sCurMonth, "01", sCurYear);
            DateTime currToDate = ResetDateTime(sCurMonth, DateTime.DaysInMonth(Convert.ToInt32(sCurYear), Convert.ToInt32(sCurMonth)).ToString(), sCurYear);

            string sSQL = "SELECT * FROM REPORTDTL WHERE REPORTID = " + itemReportWriter.iQueryID;
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "ReportDtlTemp");
            if (!bResult)
            {
                return "";
            }
            if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
            {
                return "";
            }
            string sWriteStatement = string.Empty;
            // The row count classifies each row as the only row, the first of several, a middle
            // row or the last row; each class has its own block below.
            int Count = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[i];

                // All columns are trimmed. Column, type, value and table are upper-cased, but
                // OperateFlag is not, so only the exact text "Like" takes the wildcard branches.
                string sLeftFlag = (dr["LeftFlag"] != null && !string.IsNullOrEmpty(dr["LeftFlag"].ToString())) ? dr["LeftFlag"].ToString().Trim() : "";
                string sColumnName = (dr["ColumnName"] != null && !string.IsNullOrEmpty(dr["ColumnName"].ToString())) ? dr["ColumnName"].ToString().Trim().ToUpper() : "";
                string sOperateFlag = (dr["OperateFlag"] != null && !string.IsNullOrEmpty(dr["OperateFlag"].ToString())) ? dr["OperateFlag"].ToString().Trim() : "";
                string sFieldType = (dr["FieldType"] != null && !string.IsNullOrEmpty(dr["FieldType"].ToString())) ? dr["FieldType"].ToString().Trim().ToUpper() : "";
                string sFieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? dr["FieldValue"].ToString().Trim().ToUpper() : "";

                // DATETIME values are rewritten as MM-dd-yyyy using Convert.ToDateTime under the
                // current culture; a literal NULL stays as it is.
                if (sFieldType == "DATETIME" && sFieldValue != "NULL")
                    sFieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? Convert.ToDateTime(dr["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";

                // Doubles single quotes so the value stays inside its quoted literal: A'B becomes
                // A''B.
                sFieldValue = sFieldValue.Replace("'", "''");
                string sRightFlag = (dr["RightFlag"] != null && !string.IsNullOrEmpty(dr["RightFlag"].ToString())) ? dr["RightFlag"].ToString().Trim() : "";
                string sRelType = (dr["RelType"] != null && !string.IsNullOrEmpty(dr["RelType"].ToString())) ? dr["RelType"].ToString().Trim() : "";
                string sTableName = (dr["TableName"] != null && !string.IsNullOrEmpty(dr["TableName"].ToString())) ? dr["TableName"].ToString().Trim().ToUpper() : "";

                // "---" marks a row with no relation to the next one; it becomes a single space so
                // nothing is joined.
                if (sRelType == "---")
                    sRelType = " ";

                // Only one condition: it opens with " AND " and carries no RelType because nothing
                // follows. String types are quoted, and Like wraps the value in % signs.
                if (i == 0 && Count == 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperateFlag == "Like")
                        {
                            // EMPSERV is filtered through an EMP_NO IN sub-query that also
                            // restricts EMPSERV.PERIOD to sCurPeriod, so only the current period's
                            // service rows match.
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND "
                                    + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' "
                                    + sRightFlag + " AND " + sTableName + ".PERIOD='" + sCurPeriod + "' ) ";
                            else
                                sWriteStatement += " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " "
                                    + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND "
                                    + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '"
                                    + sFieldValue + "' " + sRightFlag + " AND " + sTableName + ".PERIOD='" + sCurPeriod + "' ) ";
                            else
                                sWriteStatement += " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " "
                                    + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                    }
                    else if
                       (sFieldType == "DATETIME")
                    {
                        // Dates are quoted in the MM-dd-yyyy form produced above, for example
                        // '01-31-1234'.
                        if (sTableName.ToUpper().Trim() == "EMPSERV")
                            sWriteStatement += " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND "
                                + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '"
                                + sFieldValue + "' " + sRightFlag + " AND " + sTableName + ".PERIOD='" + sCurPeriod + "' ) ";
                        else
                            sWriteStatement += " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " "
                                + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " ";
                    }
                    else
                    {
                        // Other field types: Like still quotes the value with % signs, but other
                        // operators insert it bare, for example " AND  EMPLOYEE.AGE > 30  ".
                        if (sOperateFlag == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag +
                                    " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag +
                                    " AND " + sTableName + ".PERIOD='" + sCurPeriod + "' ) ";
                            else
                                sWriteStatement += " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " "
                                    + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            // Unlike the string branches, this EMPSERV sub-query adds no PERIOD
                            // filter.
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag
                                    + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " ) ";
                            else
                                sWriteStatement += " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " "
                                    + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " ";
                        }
                    }
                }
                // First of several rows: opens with " AND " and appends RelType, such as AND or
                // OR, so that the next row's condition follows directly. DATETIME is grouped with
                // the quoted string types here.
                if (i == 0 && Count > 1 && i != Count - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperateFlag == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag +
                                    " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag +
                                    " ) " + sRelType + " ";
                            else
                                sWriteStatement += " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue +
                                    "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            // Appends RelType after the closing bracket of the EMPSERV sub-query,
                            // so the next condition is joined at the outer level.
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag + " " +
                                    sTableName + "." + sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag +
                                    " AND " + sTableName + ".PERIOD='" + sCurPeriod + "' ) " + sRelType + " ";
                            else
                                sWriteStatement += " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " +
                                    sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                    else
                    {
                        // Numeric-type Like keeps the % quoting, while other operators below
                        // insert the value bare.
                        if (sOperateFlag == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag + " " +
                                    sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sRelType + " ";
                            else
                                sWriteStatement += " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue +
                                    "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag + " " +
                                    sTableName + "." + sColumnName + " " + sOperateFlag + " " + sFieldValue + " " + sRightFlag + " ) " + sRelType + " ";
                            else
                                sWriteStatement += " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " +
                                    sOperateFlag + " " + sFieldValue + " " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                }
                // Middle rows get no " AND " prefix, because the previous row's RelType already
                // joins them.
                if (i != 0 && i != Count - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperateFlag == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag +
                                    " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag +
                                    " ) " + sRelType + " ";
                            else
                                sWriteStatement += " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag +
                                    " '%" + sFieldValue + "%' " + sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            // Here the PERIOD test comes before sRightFlag, so a closing bracket
                            // in the right flag encloses it too.
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag +
                                    " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '" + sFieldValue +
                                    "' AND " + sTableName + ".PERIOD='" + sCurPeriod + "' " + sRightFlag + " ) " + sRelType + " ";
                            else
                                sWriteStatement += " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " +
                                    sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                    else
                    {
                        if (sOperateFlag == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag +
                                    " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue +
                                    "%' AND " + sTableName + ".PERIOD='" + sCurPeriod + "' " + sRightFlag + " ) " + sRelType + " ";
                            else
                                sWriteStatement += " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " +
                                    sRightFlag + " " + sRelType + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag + " " +
                                    sTableName + "." + sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' AND " +
                                    sTableName + ".PERIOD='" + sCurPeriod + "' " + sRightFlag + " ) " + sRelType + " ";
                            else
                                sWriteStatement += " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " +
                                    sOperateFlag + " " + sFieldValue + " " + sRightFlag + " " + sRelType + " ";
                        }
                    }
                }
                // Last of several rows: no " AND " prefix, and the non-EMPSERV forms add no
                // RelType, so the fragment ends with this condition.
                if (i != 0 && i == Count - 1)
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOperateFlag == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND "
                                    + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " AND " + sTableName + ".PERIOD='" + sCurPeriod + "' ) " + sRelType + " ";
                            else
                                sWriteStatement += " " + sLeftFlag + " " + sTableName + "." + sColumnName +
                                    " " + sOperateFlag + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND "
                                    + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '" +
                                    sFieldValue + "' AND " + sTableName + ".PERIOD='" + sCurPeriod + "' " + sRightFlag + " ) " + sRelType + " ";
                            else
                                sWriteStatement += " " + sLeftFlag + " " + sTableName + "." + sColumnName +
                                    " " + sOperateFlag + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                    }
                    else
                    {
                        if (sOperateFlag == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND "
                                    + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' AND " +
                                    sTableName + ".PERIOD='" + sCurPeriod + "' " + sRightFlag + " ) " + sRelType + " ";
                            else
                                sWriteStatement += " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '%" + sFieldValue +
                                    "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sWriteStatement += " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " + sLeftFlag +
                                    " " + sTableName + "." + sColumnName + " " + sOperateFlag + " '" + sFieldValue + "' AND " +
                                    sTableName + ".PERIOD='" + sCurPeriod + "' " + sRightFlag + " ) " + sRelType + " ";
                            else
                                sWriteStatement += " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperateFlag + " " + sFieldValue +
                                    " " + sRightFlag + " ";
                        }
                    }
                }
            }
            // Removes the first five characters, the " AND " that the first row always opens with.
            // " AND  EMPLOYEE.X = 'A'  " becomes " EMPLOYEE.X = 'A'  ", so the caller can add its
            // own connector.
            return sWriteStatement.Substring(5, sWriteStatement.Length - 5);
        }

        /// <summary>
        /// Does no setup: param stays null and every pay field holds its default until GetParameter
        /// runs.
        /// </summary>
        public PayrollAdapter()
        {
        }
    }
}

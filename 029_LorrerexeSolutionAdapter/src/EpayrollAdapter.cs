/*
 * Computes an employee's daily pay rate for one payroll period, and also builds report filter
 * text, converts date parts to DateTime and updates a user's password-error count. GetDailayRate
 * takes a year-then-month period string and stores the year, month and period in instance fields.
 * GetParameter then runs a fixed chain of queries that fill further instance fields. Those fields
 * are handed to GetEmployeeDailyRate, which chooses a formula by pay type and formula code. The
 * query helpers share the sSQL, param and bResult fields and reset them through ClearParam, so one
 * instance carries state from call to call. GetSubQueryForELeave reads a stored query string for a
 * named report and, when that string is empty, falls back to GetSubQuery, which joins REPORTDETAIL
 * rows into one WHERE fragment.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Adapter
{
    /// <summary>
    /// ErrMsg and sErrMsg are not declared here, so they come from BaseAdapter; every failing query
    /// path copies DbConn.ErrMsg into one of them before returning false.
    /// </summary>
    public class EpayrollAdapter : BaseAdapter
    {
        #region "Properties"

        /// <summary>
        /// bResult, sSQL and param are shared by every query step in GetParameter, so each step
        /// must call ClearParam before it adds its own parameters.
        /// </summary>
        private bool bResult = false;
        private string sSQL = string.Empty;
        private Dictionary<string, object> param;

        #region workno day formula
        /// <summary>
        /// Formula codes are matched against the employee's DAYRATE_FMLR_CODE after it is
        /// left-padded to two characters, so a stored "1" also selects WORKINGDAY_PER_MTH.
        /// </summary>
        private string _WORKINGDAY_PER_MTH = "01";
        private string _WORKINGDAY_PER_WEEK = "02";
        /// <summary>
        /// Period state from here down is written by GetDailayRate and GetParameter and read by
        /// GetEmployeeDailyRate; values that a query does not find keep whatever an earlier call
        /// left in them.
        /// </summary>
        private string sIsCp22Aold = string.Empty;
        private string sPayGorup = string.Empty;
        private string sYear = string.Empty;
        private string sMonth = string.Empty;
        private string sPeriod = string.Empty;
        /// <summary>
        /// dWorkDay holds the YRCODE VALUE for the year and the employee's IS_CP22A_OLD code; it is
        /// the divisor of the WORKING_YEAR formula.
        /// </summary>
        private double dWorkDay = 0;
        private double dHrsWorkPerDay = 0;
        private double dDaysWorkPerWeek = 0;
        private double dHoursWorkPerYear = 0;
        private double dWorkDayFirstMonth = 0;
        private double dWorkDaySecondMonth = 0;
        /// <summary>
        /// IWorkingFirstHalf and IWorkingSecondHalf come from the previous period's PGRP_TRX row;
        /// their sum becomes dLastMonthDays.
        /// </summary>
        private int iWorkingFirstHalf = 0;
        private int iWorkingSecondHalf = 0;
        private double dBaseSalary = 0;
        /// <summary>
        /// iDayInPeriod is the number of calendar days in the period month and is the divisor of
        /// the CALENDAR_DAY formula.
        /// </summary>
        private int iDayInPeriod = 0;
        private string _DAY26_PER_MTH = "03";
        private string _DAY22_PER_MTH = "04";
        /// <summary>
        /// _DAY24_PER_MTH is "00", which is also what an empty formula code becomes after
        /// PadLeft(2, '0'); an employee with no day-rate code therefore gets salary / 24.
        /// </summary>
        private string _DAY24_PER_MTH = "00";
        private string _CALENDAR_DAY = "05";
        private string _DAY14_PER_MTH = "07";
        private string _DAY30_PER_MTH = "08";
        private string _DAY16_PER_MTH = "09";
        private string _WORKING_HRS = "06";
        private string _WORKING_YEAR = "10";
        /// <summary>
        /// This is the only formula code with a setter. GetDailayRate still tests the literal "12",
        /// not this property, when it decides whether to load USER_DAYS.
        /// </summary>
        private string _USER_DEFINED_DAYS = "12";
        /// <summary>
        /// _USER_DAYS is the divisor of UserDefinedDaysFormula; while it stays 0, that formula
        /// returns 0.
        /// </summary>
        private double _USER_DAYS = 0;
        private string sDayRateFMLRCode = string.Empty;
        private string sNPLRateFmlCode = string.Empty;
        /// <summary>
        /// dNWKMonth is read from FUND_INITIAL and becomes 12 when that value is 0; it multiplies
        /// the salary in the WORKING_YEAR formula.
        /// </summary>
        private double dNWKMonth = 0;
        private string sPayType = string.Empty;
        private double dLastMonthDays = 0;
        /// <summary>
        /// _DATEFORMAT is written only by ResetDateTime, so DATEFORMAT returns null until
        /// ResetDateTime has run once.
        /// </summary>
        private string _DATEFORMAT;

        /// <summary>
        /// The public code properties below expose the formula constants that GetEmployeeDailyRate
        /// compares against; all except USER_DEFINED_DAYS are read-only.
        /// </summary>
        public string USER_DEFINED_DAYS
        {
            get { return _USER_DEFINED_DAYS; }
            set { _USER_DEFINED_DAYS = value; }
        }
        public string CALENDAR_DAY
        {
            get { return _CALENDAR_DAY; }
        }
        public string WORKING_YEAR
        {
            get { return _WORKING_YEAR; }
        }
        public string DAY14_PER_MTH
        {
            get { return _DAY14_PER_MTH; }
        }
        public string DAY16_PER_MTH
        {
            get { return _DAY16_PER_MTH; }
        }
        public string DAY22_PER_MTH
        {
            get { return _DAY22_PER_MTH; }
        }
        public string DAY24_PER_MTH
        {
            get { return _DAY24_PER_MTH; }
        }
        public string DAY26_PER_MTH
        {
            get { return _DAY26_PER_MTH; }
        }
        public string DAY30_PER_MTH
        {
            get { return _DAY30_PER_MTH; }
        }
        public string WORKING_HRS
        {
            get { return _WORKING_HRS; }
        }
        public string WORKINGDAY_PER_MTH
        {
            get { return _WORKINGDAY_PER_MTH; }
        }
        public string WORKINGDAY_PER_WEEK
        {
            get { return _WORKINGDAY_PER_WEEK; }
        }
        /// <summary>
        /// These protected wrappers and their backing fields share the same storage; GetParameter
        /// writes some values through the wrappers and others (dWorkDay, sYear) directly, with the
        /// same effect.
        /// </summary>
        protected string SIsCp22Aold
        {
            get { return sIsCp22Aold; }
            set { sIsCp22Aold = value; }
        }
        protected string SPayGorup
        {
            get { return sPayGorup; }
            set { sPayGorup = value; }
        }
        protected string SYear
        {
            get { return sYear; }
            set { sYear = value; }
        }
        protected string SMonth
        {
            get { return sMonth; }
            set { sMonth = value; }
        }
        protected string SPeriod
        {
            get { return sPeriod; }
            set { sPeriod = value; }
        }
        protected double DWorkDay
        {
            get { return dWorkDay; }
            set { dWorkDay = value; }
        }
        protected double DHrsWorkPerDay
        {
            get { return dHrsWorkPerDay; }
            set { dHrsWorkPerDay = value; }
        }
        protected double DDaysWorkPerWeek
        {
            get { return dDaysWorkPerWeek; }
            set { dDaysWorkPerWeek = value; }
        }
        protected double DHoursWorkPerYear
        {
            get { return dHoursWorkPerYear; }
            set { dHoursWorkPerYear = value; }
        }
        protected double DWorkDayFirstMonth
        {
            get { return dWorkDayFirstMonth; }
            set { dWorkDayFirstMonth = value; }
        }
        protected double DWorkDaySecondMonth
        {
            get { return dWorkDaySecondMonth; }
            set { dWorkDaySecondMonth = value; }
        }
        protected int IWorkingFirstHalf
        {
            get { return iWorkingFirstHalf; }
            set { iWorkingFirstHalf = value; }
        }
        protected int IWorkingSecondHalf
        {
            get { return iWorkingSecondHalf; }
            set { iWorkingSecondHalf = value; }
        }
        protected double DBaseSalary
        {
            get { return dBaseSalary; }
            set { dBaseSalary = value; }
        }
        protected int IDayInPeriod
        {
            get { return iDayInPeriod; }
            set { iDayInPeriod = value; }
        }
        /// <summary>
        /// USER_DAYS is set by GetDailayRate only when a formula code is "12"; otherwise it keeps
        /// its previous value, which starts at 0.
        /// </summary>
        public double USER_DAYS
        {
            get { return _USER_DAYS; }
            set { _USER_DAYS = value; }
        }
        protected string SDayRateFMLRCode
        {
            get { return sDayRateFMLRCode; }
            set { sDayRateFMLRCode = value; }
        }
        protected string SNPLRateFmlCode
        {
            get { return sNPLRateFmlCode; }
            set { sNPLRateFmlCode = value; }
        }
        protected double DNWKMonth
        {
            get { return dNWKMonth; }
            set { dNWKMonth = value; }
        }
        protected string SPayType
        {
            get { return sPayType; }
            set { sPayType = value; }
        }
        protected double DLastMonthDays
        {
            get { return dLastMonthDays; }
            set { dLastMonthDays = value; }
        }
        public string DATEFORMAT
        {
            get { return _DATEFORMAT; }
        }
        #endregion
        #endregion

        #region "Methods"

        /// <summary>
        /// sPeriod must be at least six characters, year first and then a two-digit month; shorter
        /// input makes Substring throw. dDailyRate is 0 when GetParameter fails; otherwise it is
        /// the result of GetEmployeeDailyRate. bWithTrans is not used on this path.
        /// </summary>
        public bool GetDailayRate(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sPeriod, ref double dDailyRate)
        {
            SYear = sPeriod.Substring(0, 4);
            SMonth = sPeriod.Substring(4, 2);
            SPeriod = sPeriod;
            // The output is zeroed first, so a failed parameter load returns false with a rate of
            // 0 rather than the caller's old value.
            dDailyRate = 0;

            // GetParameter reads SYear, SMonth and SPeriod, so those must be set before this call.
            bResult = GetParameter(ref DbConn, sEmpNo);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // User-defined days are fetched when either the day-rate or the no-pay-leave code is
            // "12". The country comes from the EPayrollToken held in the current HTTP session, so
            // this branch needs a live session holding that token.
            if (SNPLRateFmlCode == "12" || SDayRateFMLRCode == "12")
            {
                string country = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                USER_DAYS = GetUserDefinedDays(ref DbConn, sEmpNo, country);
            }

            // The formula type is always taken from the DAILY code, so the no-pay-leave code only
            // decides whether USER_DAYS is loaded; it never picks the formula.
            dDailyRate = GetEmployeeDailyRate(
                DBaseSalary,
                dHrsWorkPerDay,
                DWorkDay,
                DNWKMonth,
                dWorkDayFirstMonth,
                dWorkDaySecondMonth,
                DLastMonthDays,
                DDaysWorkPerWeek,
                DHoursWorkPerYear,
                GetDailyRateFormulaType("DAILY", SDayRateFMLRCode, SNPLRateFmlCode),
                SPayType,
                SPeriod,
                SDayRateFMLRCode,
                SNPLRateFmlCode,
                IDayInPeriod,
                USER_DAYS
            );

            // bResult is true at this point, because every failure in GetParameter returns
            // earlier.
            return bResult;

        }

        /// <summary>
        /// Resets the shared query state between steps. param must already exist; GetParameter
        /// creates it before its first ClearParam call.
        /// </summary>
        protected void ClearParam()
        {
            sSQL = string.Empty;
            param.Clear();
            bResult = false;
        }

        /// <summary>
        /// Runs six steps in a fixed order: employee row, year work-day value, pay-group hours,
        /// current period work days, previous period work days, and base salary. After them it sets
        /// the days in the month. The first failing query copies ErrMsg and returns false, so the
        /// later fields keep their old values. A query that returns no rows is not a failure; its
        /// fields also keep their old values.
        /// </summary>
        protected bool GetParameter(ref DbConnect DbConn, string empID)
        {
            #region get employee detail
            // param is created fresh here, which is what makes the later ClearParam calls valid.
            param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empID);
            sSQL = "SELECT IS_CP22A_OLD,PAY_GROUP,DAYRATE_FMLR_CODE,NPLRATE_FMLR_CODE,FUND_INITIAL,PAY_TYPE " +
                        "FROM EMPLOYEE " +
                        "WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            bResult = DbConn.OpenTable(sSQL, "tempEmpMaster", param);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // Only the first row is read. When the employee is not found, the pay group, codes and
            // pay type stay as they were, and the following queries run with those values.
            if (DbConn.dbDataSet.Tables["tempEmpMaster"] != null && DbConn.dbDataSet.Tables["tempEmpMaster"].Rows.Count > 0)
            {
                SIsCp22Aold = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["IS_CP22A_OLD"].ToString().Trim();
                SPayGorup = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["PAY_GROUP"].ToString().Trim();
                SDayRateFMLRCode = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["DAYRATE_FMLR_CODE"].ToString().Trim();
                SNPLRateFmlCode = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["NPLRATE_FMLR_CODE"].ToString().Trim();
                DNWKMonth = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["FUND_INITIAL"].ToDouble();
                // A missing or zero FUND_INITIAL falls back to 12, so the WORKING_YEAR formula
                // becomes salary × 12 / VALUE.
                if (DNWKMonth == 0) DNWKMonth = 12;
                SPayType = DbConn.dbDataSet.Tables["tempEmpMaster"].Rows[0]["PAY_TYPE"].ToString().Trim();
            }
            #endregion

            #region get workday
            // The YRCODE lookup is keyed by the period year and the employee's IS_CP22A_OLD code,
            // so this step depends on the employee query above.
            ClearParam();
            param.Add(DbConn.ParamSyntax + "YRCODE", SYear);
            param.Add(DbConn.ParamSyntax + "CODE", SIsCp22Aold);

            sSQL = "SELECT * FROM YRCODE WHERE YRCODE=" + DbConn.ParamSyntax + "YRCODE AND CODE=" + DbConn.ParamSyntax + "CODE";

            bResult = DbConn.OpenTable(sSQL, "TempYrCode", param);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["TempYrCode"] != null && DbConn.dbDataSet.Tables["TempYrCode"].Rows.Count > 0)
            {
                dWorkDay = DbConn.dbDataSet.Tables["TempYrCode"].Rows[0]["VALUE"].ToDouble();
            }
            #endregion

            #region get paygroup para
            ClearParam();
            // PAYGROUPMASTER is filtered only by year, not by pay group, and the first returned
            // row supplies the hours per day, days per week and hours per year for every employee.
            param.Add(DbConn.ParamSyntax + "YEAR", sYear);
            sSQL = "SELECT WORKINGHOURS,DAYWORKPERWEEK,HOURWORKPERYEAR " +
                        "FROM PAYGROUPMASTER WHERE YEAR=" + DbConn.ParamSyntax + "YEAR";
            bResult = DbConn.OpenTable(sSQL, "tempPgM", param);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["tempPgM"] != null && DbConn.dbDataSet.Tables["tempPgM"].Rows.Count > 0)
            {
                DHrsWorkPerDay = DbConn.dbDataSet.Tables["tempPgM"].Rows[0]["WORKINGHOURS"].ToDouble();
                DDaysWorkPerWeek = DbConn.dbDataSet.Tables["tempPgM"].Rows[0]["DAYWORKPERWEEK"].ToDouble();
                DHoursWorkPerYear = DbConn.dbDataSet.Tables["tempPgM"].Rows[0]["HOURWORKPERYEAR"].ToDouble();
            }
            #endregion

            #region get pay group trx
            // The current period's WORK_DAY1 and WORK_DAY2 are the two halves whose sum divides
            // the salary in the WORKINGDAY_PER_MTH formula.
            ClearParam();
            param.Add(DbConn.ParamSyntax + "YEAR", SYear);
            param.Add(DbConn.ParamSyntax + "PAY_GROUP", SPayGorup);
            param.Add(DbConn.ParamSyntax + "PERIOD", SPeriod);
            sSQL = "SELECT WORK_DAY1,WORK_DAY2 ";
            sSQL += "FROM PGRP_TRX WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP AND PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            bResult = DbConn.OpenTable(sSQL, "tempPGTrax", param);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["tempPGTrax"] != null && DbConn.dbDataSet.Tables["tempPGTrax"].Rows.Count > 0)
            {
                DWorkDayFirstMonth = DbConn.dbDataSet.Tables["tempPGTrax"].Rows[0]["WORK_DAY1"].ToDouble();
                DWorkDaySecondMonth = DbConn.dbDataSet.Tables["tempPGTrax"].Rows[0]["WORK_DAY2"].ToDouble();
            }
            #endregion

            #region get last month
            //select last month work day
            ClearParam();
            // The previous period is found by subtracting 1 from the whole period number. For
            // example, a period ending 05 looks up the one ending 04, and a period ending 01 looks
            // up one ending 00.
            int iTempPeriod = 0;
            iTempPeriod = Int32.Parse(SPeriod) - 1;
            param.Add(DbConn.ParamSyntax + "YEAR", SYear);
            param.Add(DbConn.ParamSyntax + "PAY_GROUP", SPayGorup);
            param.Add(DbConn.ParamSyntax + "PERIOD", iTempPeriod.ToString());
            sSQL = "SELECT WORK_DAY1,WORK_DAY2 ";
            sSQL += "FROM PGRP_TRX WHERE YEAR=" + DbConn.ParamSyntax + "YEAR AND PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP AND PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            bResult = DbConn.OpenTable(sSQL, "tempPGTrax2", param);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["tempPGTrax2"] != null && DbConn.dbDataSet.Tables["tempPGTrax2"].Rows.Count > 0)
            {
                IWorkingFirstHalf = DbConn.dbDataSet.Tables["tempPGTrax2"].Rows[0]["WORK_DAY1"].ToInt();
                IWorkingSecondHalf = DbConn.dbDataSet.Tables["tempPGTrax2"].Rows[0]["WORK_DAY2"].ToInt();
                // DLastMonthDays is passed on to GetEmployeeDailyRate, but CalWorkDayMonthFormula
                // is always called with CMTH true there, so this sum does not change the rate.
                DLastMonthDays = IWorkingFirstHalf + IWorkingSecondHalf;
            }
            #endregion

            #region get base salary

            // Finds the salary in force for the period: the newest salary record whose effective
            // month is not later than the period month.
            ClearParam();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empID);
            sSQL = "SELECT PAY_EFFECTIVE_DATE,NEW_SALARY,CAREERID " +
                        "FROM EMP_PROS " +
                        "WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            bResult = DbConn.OpenTable(sSQL, "tempEmpPros", param);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["tempEmpPros"] != null && DbConn.dbDataSet.Tables["tempEmpPros"].Rows.Count > 0)
            {
                // The DataView re-applies the same order as the SQL ORDER BY, so the loop walks
                // from the newest effective date to the oldest, using CAREERID to order records
                // with the same date.
                DataView view = new DataView(DbConn.dbDataSet.Tables["tempEmpPros"]);
                view.Sort = "PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
                for (int i = 0; i < view.Count; i++)
                {
                    int iMonth = Convert.ToDateTime(view[i]["PAY_EFFECTIVE_DATE"]).Month;
                    int iYear = Convert.ToDateTime(view[i]["PAY_EFFECTIVE_DATE"]).Year;
                    // Effective dates are turned into a year-month integer with the month padded
                    // to two digits, so numeric comparison matches calendar order; month 7 of a
                    // year becomes year×100+7.
                    int iPeriod = Convert.ToInt32(iYear.ToString() + iMonth.ToString().PadLeft(2, '0'));

                    // For example, with records effective in months 7, 4 and 1 of the period's
                    // year and a period month of 5, month 7 is skipped and the month 4 record is
                    // used.
                    if (Convert.ToInt32(SYear + SMonth) >= iPeriod)
                    {
                        // A NEW_SALARY that fails to convert sets the salary to 0 and lets the
                        // loop try the next older record; the first successful conversion ends the
                        // loop. If no record qualifies, DBaseSalary keeps its earlier value.
                        try
                        {
                            DBaseSalary = Convert.ToDouble(view[i]["NEW_SALARY"].ToString().Trim());
                            break;
                        }
                        catch
                        {
                            DBaseSalary = 0;
                        }
                    }
                }


            }
            #endregion

            // The day count of the period month, 28 to 31, is the CALENDAR_DAY divisor; for
            // example, a salary of 3100 in a 31-day month gives 100 a day.
            IDayInPeriod = DateTime.DaysInMonth(SYear.ToInt(), SMonth.ToInt());
            return bResult;
        }

        /// <summary>
        /// Returns CODE16 from the PAYPARA1 profile linked to the employee's company for the given
        /// country. The query runs inside dbconn.dbTrans. An error reported through dbconn.ErrMsg
        /// is turned into an exception, so callers get either a number or a thrown error.
        /// </summary>
        public double GetUserDefinedDays(ref DbConnect dbconn, string EmpNo, string Country)
        {
            double userDay = 0;

            string sqlQuery = "SELECT P.CODE16 FROM PAYPARA1 P,EMPLOYEE E,Companies_Countries C  \r\n WHERE E.COMPANYCODE = C.COMPANYCODE AND P.PROFILECODE = C.PROFILECODE AND EMP_NO=@EMP_NO AND COUNTRY=@COUNTRY";
            // The query is written with "@" placeholders, and every "@" is replaced with the
            // connection's own parameter prefix so that the keys built below match. The text must
            // therefore contain no other "@" characters.
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                {dbconn.ParamSyntax + "COUNTRY", Country}
            };

            try
            {
                dbconn.ExecuteScalar(sqlQuery, dbconn.dbTrans, ref userDay, param);
                // ExecuteScalar reports failure through ErrMsg rather than by throwing, so the
                // message is checked and raised here; ErrMsg must be non-null for Trim to work.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return userDay;
        }

        /// <summary>
        /// Selects the rate by the first letter of PAY_TYPE. "D" means the salary already is the
        /// daily rate, "S" goes through the formula table, "H" multiplies the salary by the hours
        /// per day, and any other letter or an empty pay type gives 0. For example, an "S" employee
        /// with formula DAY26_PER_MTH and a salary of 2600 gets 100.
        /// </summary>
        public double GetEmployeeDailyRate(double BASESALARY, double HRSWORKPERDAY, double WKDAYVALUE, double NWKMONTH, double WORKDAYFHALF,
                                                double WORKDAYSHALF, double NLMTHDAY, double DAYWORKPERWEEK, double HRSWORKPERYEAR, string IFORMULA,
                                                string PAY_TYPE, string PERIOD, string DAYRATE_FMLR_CODE, string NPLRATE_FMLR_CODE,
                                                int DAYINPERIOD, double USER_DAYS)
        {
            double DailyRate = 0;
            string FORMULA;
            double EFFECTIVEBASESALARY = 0;

            // The Length checks keep Substring from throwing on an empty pay type, which is the
            // initial value of sPayType; a null pay type would still throw here.
            if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
            {
                DailyRate = BASESALARY;
            }
            else
            {
                if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "S")
                {
                    EFFECTIVEBASESALARY = BASESALARY;
                    // Padding makes one-digit codes match: "5" becomes "05", which is
                    // CALENDAR_DAY. An empty code becomes "00", which is DAY24_PER_MTH. A code
                    // that matches no branch leaves the rate at 0.
                    FORMULA = IFORMULA.ToString().PadLeft(2, '0');

                    // WORKING_YEAR is tested first. It gives salary × months / yearly work days;
                    // for example, 3000 × 12 / 261 ≈ 137.93.
                    if (FORMULA == WORKING_YEAR)
                        DailyRate = CalWorkDayMonthFormulaYear(EFFECTIVEBASESALARY, WKDAYVALUE, NWKMONTH);
                    else if (FORMULA == WORKINGDAY_PER_MTH)
                        DailyRate = CalWorkDayMonthFormula(true, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, NLMTHDAY);
                    else if (FORMULA == WORKINGDAY_PER_WEEK)
                        DailyRate = CalWorkDayWeekFormula(EFFECTIVEBASESALARY, DAYWORKPERWEEK);
                    else if (FORMULA == DAY14_PER_MTH)
                        DailyRate = CalDay14MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULA == DAY24_PER_MTH)
                        DailyRate = CalDay24MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULA == DAY16_PER_MTH)
                        DailyRate = CalDay16MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULA == DAY30_PER_MTH)
                        DailyRate = CalDay30MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULA == DAY26_PER_MTH)
                        DailyRate = CalDay26MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULA == DAY22_PER_MTH)
                        DailyRate = CalDay22MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULA == CALENDAR_DAY)
                        DailyRate = CalendarDayFormula(EFFECTIVEBASESALARY, DAYINPERIOD);
                    else if (FORMULA == WORKING_HRS)
                        DailyRate = WorkingHrsYearFormula(EFFECTIVEBASESALARY, HRSWORKPERYEAR, HRSWORKPERDAY);
                    else if (FORMULA == USER_DEFINED_DAYS)
                        DailyRate = UserDefinedDaysFormula(EFFECTIVEBASESALARY, USER_DAYS);
                }
                else
                {
                    if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
                        DailyRate = (HRSWORKPERDAY) * BASESALARY;
                }
            }

            return DailyRate;
        }

        /// <summary>
        /// Divides the salary by the user-defined day count; for example, 3000 / 25 = 120. A zero
        /// day count or a non-positive salary gives 0. Only zero is excluded, so a negative day
        /// count still divides.
        /// </summary>
        public double UserDefinedDaysFormula(double EFFECTIVEBASESALARY, double DEFINED_DAYS)
        {
            double resultDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0 && DEFINED_DAYS != 0)
                resultDailyRate = EFFECTIVEBASESALARY / DEFINED_DAYS;
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }
        /// <summary>
        /// Multiplies the salary by NWKMONTH and divides by the yearly work-day value. A zero
        /// divisor or a non-positive salary leaves the rate at 0.
        /// </summary>
        private double CalWorkDayMonthFormulaYear(double EFFECTIVEBASESALARY, double WKDAYVALUE, double NWKMONTH)
        {
            double resultDailyRate = 0;

            if (WKDAYVALUE != 0 && EFFECTIVEBASESALARY > 0)
                resultDailyRate = (EFFECTIVEBASESALARY) * NWKMONTH / WKDAYVALUE;

            return resultDailyRate;
        }
        /// <summary>
        /// Chooses the day-rate code for CTYPE "DAILY" and the no-pay-leave code for anything else,
        /// trimmed. The empty catch turns a null code into an empty string, which
        /// GetEmployeeDailyRate then pads to "00".
        /// </summary>
        private string GetDailyRateFormulaType(string CTYPE, string DAYRATE_FMLR_CODE, string NPLRATE_FMLR_CODE)
        {
            string RateType = "";

            try
            {
                if (CTYPE == "DAILY")
                    RateType = DAYRATE_FMLR_CODE.Trim();
                else
                    RateType = NPLRATE_FMLR_CODE.Trim();
            }
            catch { }

            return RateType;

        }
        /// <summary>
        /// With CMTH true, the salary is divided by the two period halves, for example 2600 / (13 +
        /// 13) = 100. With CMTH false, the previous period's total is the divisor instead. A zero
        /// divisor or a non-positive salary gives 0.
        /// </summary>
        private double CalWorkDayMonthFormula(bool CMTH, double EFFECTIVEBASESALARY, double WORKDAYFHALF, double WORKDAYSHALF, double LASTMTHNDAYS)
        {
            double resultDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
            {
                if (CMTH)
                {
                    if (!((WORKDAYFHALF + WORKDAYSHALF) == 0))
                        resultDailyRate = EFFECTIVEBASESALARY / (WORKDAYFHALF + WORKDAYSHALF);
                }
                else
                {
                    if (LASTMTHNDAYS > 0)
                        resultDailyRate = EFFECTIVEBASESALARY / LASTMTHNDAYS;
                }
            }
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }
        /// <summary>
        /// Turns the monthly salary into a yearly amount and spreads it over 52 weeks; for example,
        /// 5200 × 12 / (52 × 5) = 240 for a five-day week.
        /// </summary>
        private double CalWorkDayWeekFormula(double EFFECTIVEBASESALARY, double DAYWORKPERWEEK)
        {
            double resultDailyRate = 0;
            if (EFFECTIVEBASESALARY > 0 && DAYWORKPERWEEK > 0)
                resultDailyRate = (EFFECTIVEBASESALARY * 12) / (52 * DAYWORKPERWEEK);
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }
        /// <summary>
        /// The fixed-divisor formulas below differ only in the divisor: 14, 24, 16, 30, 26 or 22
        /// days. For example, 2800 / 14 = 200. Each returns 0 for a salary that is zero or
        /// negative.
        /// </summary>
        private double CalDay14MonthFormula(double EFFECTIVEBASESALARY)
        {
            double resultDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                resultDailyRate = EFFECTIVEBASESALARY / 14;
            else
                resultDailyRate = 0;

            return resultDailyRate;

        }
        /// <summary>
        /// The divisor is 24; an empty formula code also lands here through padding, so 2400 gives
        /// 100.
        /// </summary>
        private double CalDay24MonthFormula(double EFFECTIVEBASESALARY)
        {
            double resultDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                resultDailyRate = EFFECTIVEBASESALARY / 24;
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }
        /// <summary>
        /// The divisor is 16; for example, 3200 / 16 = 200.
        /// </summary>
        private double CalDay16MonthFormula(double EFFECTIVEBASESALARY)
        {
            double resultDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                resultDailyRate = EFFECTIVEBASESALARY / 16;
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }
        /// <summary>
        /// The divisor is 30; for example, 3000 / 30 = 100.
        /// </summary>
        private double CalDay30MonthFormula(double EFFECTIVEBASESALARY)
        {
            double resultDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                resultDailyRate = (EFFECTIVEBASESALARY / 30);
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }

        /// <summary>
        /// The divisor is 26; for example, 2600 / 26 = 100.
        /// </summary>
        private double CalDay26MonthFormula(double EFFECTIVEBASESALARY)
        {
            double resultDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                resultDailyRate = EFFECTIVEBASESALARY / 26;
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }

        /// <summary>
        /// The divisor is 22; for example, 2200 / 22 = 100.
        /// </summary>
        private double CalDay22MonthFormula(double EFFECTIVEBASESALARY)
        {
            double resultDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0)
                resultDailyRate = EFFECTIVEBASESALARY / 22;
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }

        /// <summary>
        /// DAYINPERIOD comes from DateTime.DaysInMonth in GetParameter, so the rate changes with
        /// the length of the month; 3000 gives 100 in a 30-day month and about 96.77 in a 31-day
        /// month.
        /// </summary>
        private double CalendarDayFormula(double EFFECTIVEBASESALARY, int DAYINPERIOD)
        {
            double resultDailyRate = 0;

            if (EFFECTIVEBASESALARY > 0 && DAYINPERIOD > 0)
                resultDailyRate = EFFECTIVEBASESALARY / DAYINPERIOD;
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }
        /// <summary>
        /// Multiplies the monthly salary by 12 to get a yearly amount, divides by the yearly hours
        /// and multiplies by the daily hours; for example, 3000 × 8 × 12 / 2080 ≈ 138.46. Only a
        /// zero yearly-hours value is excluded.
        /// </summary>
        private double WorkingHrsYearFormula(double EFFECTIVEBASESALARY, double HRSWORKPERYEAR, double HRSWORKPERDAY)
        {
            double resultDailyRate = 0;
            if (EFFECTIVEBASESALARY > 0 && HRSWORKPERYEAR != 0)
                resultDailyRate = (EFFECTIVEBASESALARY * HRSWORKPERDAY * 12) / HRSWORKPERYEAR;
            else
                resultDailyRate = 0;

            return resultDailyRate;
        }

        /// <summary>
        /// Rebuilds a date from separate parts in the order named by the DateFormat app setting,
        /// which is read again on every call and cached in _DATEFORMAT. DateTime.Parse then reads
        /// the text using the current culture. A format other than the two handled ones returns a
        /// fixed fallback date, and a missing setting throws when ToString is called on null.
        /// </summary>
        protected DateTime ResetDateTime(string sMonth, string sDay, string sYear)
        {
            _DATEFORMAT = ConfigurationSettings.AppSettings["DateFormat"].ToString();
            DateTime dtTemp;
            if (_DATEFORMAT.ToUpper().Trim() == "DD/MM/YYYY")
                dtTemp = DateTime.Parse(sDay + "/" + sMonth + "/" + sYear);
            else if (_DATEFORMAT.ToUpper().Trim() == "MM/DD/YYYY")
                dtTemp = DateTime.Parse(sMonth + "/" + sDay + "/" + sYear);
            else
                dtTemp = DateTime.Parse("01/01/1900");
            return dtTemp;
        }
        /// <summary>
        /// Function Name: GetSubQueryForELeave
        /// Comments     : Get Leave Master Sub Query
        /// </summary>
        /// <param name="sQueryName">This is query name</param>
        /// <param name="bWithTrans">Transaction</param>
        /// <param name="sSubQuery">SubQuery</param>
        /// <returns>Boolean</returns>
        public bool GetSubQueryForELeave(ref DbConnect DbConn, string sQueryName, bool bWithTrans, ref string sSubQuery)
        {
            // Outcomes: a non-empty stored QUERYSTRING is returned directly; otherwise the text is
            // built from REPORTDETAIL rows; and for "ALL" with nothing found, "1=1" is returned so
            // callers can append it unchanged. The return value only reflects whether the
            // REPORTMAIN query succeeded.
            SubQueryReportItem subQueryItem = new SubQueryReportItem();

            sSubQuery = string.Empty;
            sErrMsg = string.Empty;

            Dictionary<string, object> paramSrcParam = new Dictionary<string, object>();
            paramSrcParam.Add("REPORTNAME", sQueryName.Trim());

            sSQL = "SELECT * FROM REPORTMAIN";

            // With an empty report name there is no WHERE clause, so the first REPORTMAIN row
            // returned decides the result.
            if (!string.IsNullOrEmpty(sQueryName))
            {
                sSQL += " WHERE REPORTNAME=" + DbConn.GetParamSyntax() + "REPORTNAME";
            }

            bool bresult = DbConn.OpenTable(sSQL, bWithTrans, "tempReportID", paramSrcParam);
            if (!bresult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            if (DbConn.dbDataSet.Tables["tempReportID"] != null && DbConn.dbDataSet.Tables["tempReportID"].Rows.Count > 0)
            {
                // The report id is kept only when REPORTID is non-empty; without it, iQueryID
                // stays at its default and the detail fallback below is skipped.
                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["tempReportID"].Rows[0]["REPORTID"].ToString()))
                {
                    subQueryItem.iQueryID = Convert.ToInt32(DbConn.dbDataSet.Tables["tempReportID"].Rows[0]["REPORTID"]);

                    if (DbConn.dbDataSet.Tables["tempReportID"].Rows[0]["QUERYSTRING"] != null)
                    {
                        sSubQuery = DbConn.dbDataSet.Tables["tempReportID"].Rows[0]["QUERYSTRING"].ToString().Trim();
                        if (!string.IsNullOrEmpty(sSubQuery))
                        {
                            // The first three characters of the stored string are dropped. The
                            // string must therefore be at least three characters after trimming,
                            // or Substring throws.
                            sSubQuery = sSubQuery.Substring(3, sSubQuery.Length - 3);
                        }
                    }
                }

                subQueryItem.sQuerySelect = "XQUERY";
                subQueryItem.sQueryType = "Q";
                subQueryItem.sQueryName = sQueryName;
            }

            // Dispose and then Clear empty the rows loaded under tempReportID before the result is
            // decided.
            DbConn.dbDataSet.Tables["tempReportID"].Dispose();
            DbConn.dbDataSet.Tables["tempReportID"].Clear();

            if (sSubQuery != string.Empty)
                return bresult;

            // The built query is used only when the stored string was empty and a positive report
            // id was found.
            if (subQueryItem != null && subQueryItem.iQueryID > 0)
                sSubQuery = GetSubQuery(ref DbConn, subQueryItem, bWithTrans);

            // A report named "ALL" with no conditions becomes the always-true "1=1", so the caller
            // never receives an empty filter for it.
            if (sQueryName == "ALL" && sSubQuery.Trim() == "")
                sSubQuery = "1=1";

            return bresult;
        }

        /// <summary>
        /// Builds one WHERE fragment from the REPORTDETAIL rows of a report, in the order the query
        /// returns them. Each row adds LeftFlag, TABLE.COLUMN, the operator, the value and
        /// RightFlag. Its RelType joins it to the next row. Rows whose table is EMPSERV are wrapped
        /// in an EMPLOYEE.EMP_NO IN (SELECT … FROM EMPSERV …) subquery, most of which are limited
        /// to the current period. It returns "" when the detail query fails or finds no rows.
        /// </summary>
        protected string GetSubQuery(ref DbConnect DbConn, SubQueryReportItem itemReportWriter, bool bWithTrans)
        {
            // The period is the one on the session LoginToken when present, otherwise the current
            // year followed by the two-digit current month; it feeds the EMPSERV.PERIOD
            // conditions.
            String period = !String.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period : DateTime.Now.Year + DateTime.Now.Month.ToString().PadLeft(2, '0');
            String tempMonth = period.Substring(4, 2);
            String tempYear = period.Substring(0, 4);
            // These ResetDateTime calls also load _DATEFORMAT from configuration as a side effect.
            DateTime startDateTime = ResetDateTime(tempMonth, "01", tempYear);
            DateTime endDateTime = ResetDateTime(tempMonth, DateTime.DaysInMonth(Convert.ToInt32(tempYear), Convert.ToInt32(tempMonth)).ToString(), tempYear);
            String sSQL = "SELECT * FROM REPORTDETAIL WHERE REPORTID = " + itemReportWriter.iQueryID;
            Boolean bResult = DbConn.OpenTable(sSQL, bWithTrans, "ReportDtlTemp");

            if (!bResult) return "";
            if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0) return "";

            String sQuery = string.Empty;
            Int32 iTemp = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            for (Int32 i = 0; i < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
            {
                DataRow rowReportDtl = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[i];

                // Each detail column is read as trimmed text, and a null or empty value becomes
                // "". Column, type, value and table names are upper-cased, so the type and table
                // tests below compare against upper-case text.
                String sLeftFlag = (rowReportDtl["LeftFlag"] != null && !string.IsNullOrEmpty(rowReportDtl["LeftFlag"].ToString())) ? rowReportDtl["LeftFlag"].ToString().Trim() : "";
                String sField = (rowReportDtl["ColumnName"] != null && !string.IsNullOrEmpty(rowReportDtl["ColumnName"].ToString())) ? rowReportDtl["ColumnName"].ToString().Trim().ToUpper() : "";
                String sOper = (rowReportDtl["OperateFlag"] != null && !string.IsNullOrEmpty(rowReportDtl["OperateFlag"].ToString())) ? rowReportDtl["OperateFlag"].ToString().Trim() : "";
                String sType = (rowReportDtl["FieldType"] != null && !string.IsNullOrEmpty(rowReportDtl["FieldType"].ToString())) ? rowReportDtl["FieldType"].ToString().Trim().ToUpper() : "";
                String sValue = (rowReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(rowReportDtl["FieldValue"].ToString())) ? rowReportDtl["FieldValue"].ToString().Trim().ToUpper() : "";
                // Non-NULL DATETIME values are rewritten in MM-dd-yyyy form before they are placed
                // in the condition text; a literal NULL value is left as the word NULL.
                if (sType == "DATETIME" && sValue != "NULL")
                    sValue = (rowReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(rowReportDtl["FieldValue"].ToString())) ? Convert.ToDateTime(rowReportDtl["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";
                // Single quotes are doubled so that a value such as O'Neil stays inside its SQL
                // string literal.
                sValue = sValue.Replace("'", "''");
                String sRightFlag = (rowReportDtl["RightFlag"] != null && !string.IsNullOrEmpty(rowReportDtl["RightFlag"].ToString())) ? rowReportDtl["RightFlag"].ToString().Trim() : "";
                String sRelType = (rowReportDtl["RelType"] != null && !string.IsNullOrEmpty(rowReportDtl["RelType"].ToString())) ? rowReportDtl["RelType"].ToString().Trim() : "";
                String sTableName = (rowReportDtl["TableName"] != null && !string.IsNullOrEmpty(rowReportDtl["TableName"].ToString())) ? rowReportDtl["TableName"].ToString().Trim().ToUpper() : "";
                // "---" marks a row with no relation to the next row; it becomes a blank so
                // nothing is appended between conditions.
                if (sRelType == "---") sRelType = " ";

                // The four position blocks exclude each other: a lone row, the first of several, a
                // middle row, and the last row. Only the lone and first blocks start with " AND ".
                // Middle and last rows rely on the previous row's RelType to join them.
                if (i == 0 && iTemp == 1)
                {
                    #region single
                    // Character columns are quoted. With "Like", the value is also wrapped in %
                    // signs, so a value of ABC matches any text containing ABC.
                    if (sType == "NVARCHAR" || sType == "VARCHAR" || sType == "CHAR" || sType == "NCHAR")
                    {
                        if (sOper == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " AND EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' " + sRightFlag
                                    + " " + " AND " + sTableName +
                                    ".PERIOD='" + period + "' " +
                                    ") ";
                            else
                                sQuery += " AND "
                                + sLeftFlag
                                 + " " + sTableName + "." + sField
                                 + " " + sOper
                                 + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " AND EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' " + sRightFlag
                                    + " " + " AND " + sTableName +
                                    ".PERIOD='" + period + "' " +
                                    ") ";
                            else
                                sQuery += " AND "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' " + sRightFlag + " ";
                        }
                    }
                    else if (sType == "DATETIME")
                    {
                        if (sTableName.ToUpper().Trim() == "EMPSERV")
                            sQuery += " AND EMPLOYEE.EMP_NO IN (" +
                                "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                sLeftFlag
                                + " " + sTableName + "." + sField
                                + " " + sOper
                                + " '" + sValue + "' " + sRightFlag
                                + " " + " AND " + sTableName +
                                ".PERIOD='" + period + "' " +
                                ") ";
                        else
                            sQuery += " AND "
                                + sLeftFlag
                                + " " + sTableName + "." + sField
                                + " " + sOper
                                + " '" + sValue + "' " + sRightFlag + " ";
                    }
                    else
                    {
                        if (sOper == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " AND EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' " + sRightFlag
                                    + " " + " AND " + sTableName +
                                    ".PERIOD='" + period + "' " +
                                    ") ";
                            else
                                sQuery += " AND "
                                 + sLeftFlag
                                 + " " + sTableName + "." + sField
                                 + " " + sOper
                                 + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " AND EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " " + sValue + " " + sRightFlag
                                    + " ) ";
                            else
                                sQuery += " AND "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " " + sValue + " " + sRightFlag + " ";
                        }
                    }
                    #endregion
                }

                // The first of several rows appends its RelType, such as AND or OR, so the next
                // row can be added without its own connector.
                if (i == 0 && iTemp > 1 && i != (iTemp - 1))//first
                {
                    #region first
                    if (sType == "NVARCHAR" || sType == "VARCHAR" || sType == "DATETIME" || sType == "CHAR" || sType == "NCHAR")
                    {
                        if (sOper == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " AND EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                     + " " + sOper
                                     + " '%" + sValue + "%' " + sRightFlag + " )"
                                     + " " + sRelType + " ";
                            else
                                sQuery += " AND "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' " + sRightFlag + " "
                                    + " " + sRelType + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " AND EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' " + sRightFlag
                                    + " " + " AND " + sTableName +
                                    ".PERIOD='" + period + "' " +
                                    ") "
                                    + " " + sRelType + " ";
                            else
                                sQuery += " AND "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' " + sRightFlag + " "
                                    + " " + sRelType + " ";
                        }

                        
                    }
                    else
                    {
                        if (sOper == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " AND EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' " + sRightFlag + " )"
                                    + " " + sRelType + " ";
                            else
                                sQuery += " AND "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' " + sRightFlag + " "
                                    + " " + sRelType + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " AND EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " " + sValue + " " + sRightFlag + " ) " + sRelType + " ";
                            else
                                sQuery += " AND "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " " + sValue + " " + sRightFlag + " "
                                    + " " + sRelType + " ";
                        }
                    }
                    #endregion
                }
                // Middle rows add no leading AND; they follow the previous row's RelType and end
                // with their own.
                if (i != 0 && i != (iTemp - 1))//middle
                {
                    #region middle
                    if (sType == "NVARCHAR" || sType == "VARCHAR" || sType == "DATETIME" || sType == "CHAR" || sType == "NCHAR")
                    {
                        if (sOper == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                     + " " + sOper
                                     + " '%" + sValue + "%' " + sRightFlag + " "
                                     + ") " + sRelType + " ";
                            else
                                sQuery += " "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' " + sRightFlag + " "
                                    + " " + sRelType + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' "
                                    + "AND " + sTableName +
                                    ".PERIOD='" + period + "' " +
                                    sRightFlag + " ) "
                                    + sRelType + " ";
                            else
                                sQuery += " "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' " + sRightFlag + " "
                                    + " " + sRelType + " ";
                        }
                    }
                    else
                    {
                        if (sOper == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' "
                                    + "AND " + sTableName +
                                    ".PERIOD='" + period + "' " +
                                    sRightFlag + " ) "
                                    + sRelType + " ";
                            else
                                sQuery += " "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' " + sRightFlag + " "
                                    + " " + sRelType + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' "
                                    + "AND " + sTableName +
                                    ".PERIOD='" + period + "' " +
                                    sRightFlag + " ) " + sRelType + " ";
                            else
                                sQuery += " "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " " + sValue + " " + sRightFlag + " "
                                    + " " + sRelType + " ";
                        }
                    }
                    #endregion
                }
                // The last row has no RelType to pass on outside the EMPSERV wrapper, so the
                // fragment ends with its RightFlag.
                if (i != 0 && i == (iTemp - 1))//last
                {
                    #region last
                    if (sType == "NVARCHAR" || sType == "VARCHAR" || sType == "DATETIME" || sType == "CHAR" || sType == "NCHAR")
                    {
                        if (sOper == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                     + " " + sOper
                                     + " '%" + sValue + "%' " + sRightFlag + " "
                                     + "AND " + sTableName +
                                    ".PERIOD='" + period + "' " +
                                    ") " + sRelType + " ";
                            else
                                sQuery += " "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' " + "AND " + sTableName +
                                    ".PERIOD='" + period + "' " + sRightFlag + " ) "
                                    + sRelType + " ";
                            else
                                sQuery += " "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' " + sRightFlag + " ";
                        }
                    }
                    else
                    {
                        if (sOper == "Like")
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' " + "AND " + sTableName +
                                    ".PERIOD='" + period + "' " + sRightFlag + " ) "
                                     + sRelType + " ";
                            else
                                sQuery += " "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sQuery += " EMPLOYEE.EMP_NO IN (" +
                                    "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND " +
                                    sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " '" + sValue + "' " + "AND " + sTableName +
                                    ".PERIOD='" + period + "' " + sRightFlag + " ) "
                                    + sRelType + " ";
                            else
                                sQuery += " "
                                    + sLeftFlag
                                    + " " + sTableName + "." + sField
                                    + " " + sOper
                                    + " " + sValue + " " + sRightFlag + " ";
                        }
                    }
                    #endregion
                }
            }
            // Drops the first five characters, the " AND " that the lone or first row always
            // starts with, so the caller receives a fragment that begins with the condition
            // itself. Every path that reaches this line has added at least one prefixed condition.
            return sQuery.Substring(5, sQuery.Length - 5);
        }

        /// <summary>
        /// The placeholders keep the literal "@" form and are passed to ExecuteNonQuery unchanged,
        /// so the keys in param must be PW_ERR_COUNT, ISLOCK and UserID in the form the connection
        /// expects. The method returns false when the connection reports an error message and true
        /// otherwise; exceptions are thrown on to the caller.
        /// </summary>
        public bool UpdatePWErrbyUserID(Dictionary<String, Object> param, bool bWithTrans, ref DbConnect dbconn)
        {
            String sqlStmt = @"UPDATE
USER_PROFILE 
SET
PW_ERR_COUNT=@PW_ERR_COUNT,ISLOCK=@ISLOCK 
WHERE
USERID = @UserID";

            try
            {
                dbconn.ExecuteNonQuery(sqlStmt, bWithTrans, param);
                // ExecuteNonQuery reports failure through ErrMsg, so the message rather than an
                // exception decides the false result; ErrMsg must be non-null for Trim to work.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return true;
        }
        #endregion
    }
}

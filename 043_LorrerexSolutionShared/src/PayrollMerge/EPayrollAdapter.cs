/*
 * Reads and updates user login and access records in the payroll database: profile lookups,
 * contact fields, password-lockout counters and flags, payroll year and lock checks, and a sweep
 * that locks users of terminated employees. Each method builds its SQL, swaps the {0} marker for
 * DbConnToken.ParamSyntax, binds values by name from a dictionary, and runs the statement through
 * a fresh IDbHelper from DbHelperFactory. The methods share only the connection token from the
 * base adapter, so they can be called in any order. Results come back as raw tables, counts as
 * text, or affected-row results for EPayrollHandler to interpret.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.PayrollMerge
{
    public class EPayrollAdapter : BaseAdapter
    {
        #region Gowhere Handler Properties

        public override string TableName { get; set; }

        public override string EmpNoField { get; set; }
        #endregion

        public EPayrollAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        #region Adapter
        /// <summary>
        /// All joins are inner, so a user missing from USER_ACCESS_PROFILE, GROUP_USER_PROFILE or
        /// GROUP_PROFILE_MASTER yields an empty table rather than a partial row.
        /// </summary>
        public DataTable GetUserProfile(string userId)
        {
            // The value is passed as a bound parameter, so the ID is sent as given, like the
            // other lookups.

            // A user listed in more than one group returns one row per group.
            string strSql = @"select UP.USERID, UP.USER_PW, UP.USER_NAME,GUP.GROUP_ID,
                             GUP.PROFILE_ID,UAP.EMP_NO, UAP.ACCESS_QUERY, UAP.WAGE_QUERY,
                             UAP.IS_RESTRICT_USRE,UAP.LOCK_BASIC,UAP.IS_AUTOPROMT_RPT,
                             UAP.DISABLE_UPDATE_SALARY,UP.ISLOCK,UAP.IS_SHOW_AGAIN,GPM.[DESCRIPTION],
                             UAP.IS_LEAVE_ADMIN,UAP.IS_CLAIM_ADMIN,UAP.MODULE_ADMIN
                             from dbo.USER_PROFILE as UP
                             inner join dbo.GROUP_USER_PROFILE as GUP on UP.USERID = GUP.USERID
                             inner join USER_ACCESS_PROFILE as UAP on UP.USERID = UAP.USERID
                             inner join GROUP_PROFILE_MASTER as GPM on GUP.GROUP_ID = GPM.GROUP_ID
                             where UP.USERID = {0}USERID and GUP.PROFILE_ID IN (SELECT PROFILE_ID FROM GROUP_USER_PROFILE WHERE USERID={0}USERID)";

            // string.Format replaces {0} with the provider's parameter prefix, so {0}USERID
            // becomes the bound name USERID; any other brace in the SQL would be read as a format
            // item and make Format throw.
            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            // Keys must match the names after the prefix in the SQL; this one key serves both
            // USERID markers in the query.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"USERID",userId }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            DataTable dataTable = dbHelper.OpenTable(strSql, "dt", parameters);
            return dataTable;
        }

        /// <summary>
        /// Same columns as GetUserProfile, but only rows for the literal group TEMP, so a user with
        /// no TEMP membership gets an empty table even if other groups exist.
        /// </summary>
        public DataTable GetUserProfileByTempGroup(string userId)
        {
            string strSql = @"select UP.USERID, UP.USER_PW, UP.USER_NAME,GUP.GROUP_ID,
                             GUP.PROFILE_ID,UAP.EMP_NO, UAP.ACCESS_QUERY, UAP.WAGE_QUERY,
                             UAP.IS_RESTRICT_USRE,UAP.LOCK_BASIC,UAP.IS_AUTOPROMT_RPT,
                             UAP.DISABLE_UPDATE_SALARY,UP.ISLOCK,UAP.IS_SHOW_AGAIN,GPM.[DESCRIPTION],
                             UAP.IS_LEAVE_ADMIN,UAP.IS_CLAIM_ADMIN,UAP.MODULE_ADMIN
                             from dbo.USER_PROFILE as UP
                             inner join dbo.GROUP_USER_PROFILE as GUP on UP.USERID = GUP.USERID
                             inner join USER_ACCESS_PROFILE as UAP on UP.USERID = UAP.USERID
                             inner join GROUP_PROFILE_MASTER as GPM on GUP.GROUP_ID = GPM.GROUP_ID
                             where GUP.GROUP_ID = 'TEMP' and UP.USERID = {0}USERID";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"USERID",userId }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            DataTable dataTable = dbHelper.OpenTable(strSql, "dt", parameters);
            return dataTable;
        }

        /// <summary>
        /// Looks users up by the email stored in USER_ACCESS_PROFILE. The extra &lt;&gt; '' and IS
        /// NOT NULL tests mean an empty argument never matches blank stored values, and several
        /// users sharing one address all come back.
        /// </summary>
        public DataTable GetUserProfileByEmail(string email)
        {
            string strSql = @"select UP.USERID, UP.USER_PW, UP.USER_NAME,GUP.GROUP_ID,
                             GUP.PROFILE_ID,UAP.EMP_NO, UAP.ACCESS_QUERY, UAP.WAGE_QUERY,
                             UAP.IS_RESTRICT_USRE,UAP.LOCK_BASIC,UAP.IS_AUTOPROMT_RPT,
                             UAP.DISABLE_UPDATE_SALARY,UP.ISLOCK,UAP.IS_SHOW_AGAIN,GPM.[DESCRIPTION],
                             UAP.IS_LEAVE_ADMIN,UAP.IS_CLAIM_ADMIN,UAP.MODULE_ADMIN
                             from dbo.USER_PROFILE as UP
                             inner join dbo.GROUP_USER_PROFILE as GUP on UP.USERID = GUP.USERID
                             inner join USER_ACCESS_PROFILE as UAP on UP.USERID = UAP.USERID
                             inner join GROUP_PROFILE_MASTER as GPM on GUP.GROUP_ID = GPM.GROUP_ID
                             where (UAP.EMAIL_AC_NO = {0}EMAIL_AC_NO AND UAP.EMAIL_AC_NO <> '' AND UAP.EMAIL_AC_NO IS NOT NULL)
                             and GUP.PROFILE_ID IN (SELECT PROFILE_ID FROM GROUP_USER_PROFILE WHERE USERID=UP.USERID)";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"EMAIL_AC_NO",email }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            DataTable dataTable = dbHelper.OpenTable(strSql, "dt", parameters);
            return dataTable;
        }

        

        /// <summary>
        /// Like the email lookup but keyed on USER_PROFILE.AD_ID, and it also returns AD_ID and
        /// ACCESS_DATE; a blank AD_ID never matches.
        /// </summary>
        public DataTable GetUserProfileByAdId(string AdID)
        {
            string strSql = @"select UP.USERID, UP.AD_ID, UP.USER_PW, UP.USER_NAME, UP.ACCESS_DATE, GUP.GROUP_ID,
                             GUP.PROFILE_ID, UAP.EMP_NO, UAP.ACCESS_QUERY, UAP.WAGE_QUERY,
                             UAP.IS_RESTRICT_USRE,UAP.LOCK_BASIC,UAP.IS_AUTOPROMT_RPT,
                             UAP.DISABLE_UPDATE_SALARY,UP.ISLOCK,UAP.IS_SHOW_AGAIN,GPM.[DESCRIPTION],
                             UAP.IS_LEAVE_ADMIN,UAP.IS_CLAIM_ADMIN,UAP.MODULE_ADMIN
                             from dbo.USER_PROFILE as UP
                             inner join dbo.GROUP_USER_PROFILE as GUP on UP.USERID = GUP.USERID
                             inner join USER_ACCESS_PROFILE as UAP on UP.USERID = UAP.USERID
                             inner join GROUP_PROFILE_MASTER as GPM on GUP.GROUP_ID = GPM.GROUP_ID
                             where (UP.AD_ID = {0}AD_ID AND UP.AD_ID <> '' AND UP.AD_ID IS NOT NULL)
                             and GUP.PROFILE_ID IN (SELECT PROFILE_ID FROM GROUP_USER_PROFILE WHERE USERID=UP.USERID)";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"AD_ID",AdID }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            DataTable dataTable = dbHelper.OpenTable(strSql, "dt", parameters);
            return dataTable;
        }

        /// <summary>
        /// Returns the raw rows; EPayrollHandler.GetModuleAdmin passes the table on unchanged.
        /// </summary>
        public DataTable GetModuleAdmin(string userId)
        {
            string strSql = @"SELECT MODULE_ADMIN FROM USER_ACCESS_PROFILE WHERE USERID = {0}USERID";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"USERID",userId }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            DataTable dataTable = dbHelper.OpenTable(strSql, "dt", parameters);
            return dataTable;
        }

        /// <summary>
        /// EPayrollHandler.GetMobilePhone reads only the first row of this table.
        /// </summary>
        public DataTable GetMobilePhone(string userId)
        {
            string strSql = @"SELECT MOBILE_PHONE FROM USER_ACCESS_PROFILE WHERE USERID = {0}USERID";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"USERID",userId }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            DataTable dataTable = dbHelper.OpenTable(strSql, "dt", parameters);
            return dataTable;
        }

        public DataTable GetEmail(string userId)
        {
            string strSql = @"SELECT EMAIL_AC_NO FROM USER_ACCESS_PROFILE WHERE USERID = {0}USERID";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"USERID",userId }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            DataTable dataTable = dbHelper.OpenTable(strSql, "dt", parameters);
            return dataTable;
        }

        /// <summary>
        /// Both employee number and address type are bound, and the handler keeps only the first
        /// row's PERSONALEMAIL.
        /// </summary>
        public DataTable GetTwoFaEmail(string empNo,string addressType)
        {
            string strSql = @"SELECT PERSONALEMAIL FROM ADDRESSES WHERE EMP_NO = {0}EMP_NO AND ADDRESSTYPE= {0}ADDRESS_TYPE";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"EMP_NO",empNo },
                {"ADDRESS_TYPE",addressType }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            DataTable dataTable = dbHelper.OpenTable(strSql, "dt", parameters);
            return dataTable;
        }

        /// <summary>
        /// Takes no input, so null is passed as the parameter set; HEADCOUNT is returned as stored
        /// and EPayrollHandler.GetLicenseCount decrypts it.
        /// </summary>
        public DataTable GetHeadCount()
        {
            string strSql = @"SELECT HEADCOUNT FROM HEADCOUNT WHERE [TYPE]='U'";

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            DataTable dataTable = dbHelper.OpenTable(strSql, "dt", null);
            return dataTable;
        }

        /// <summary>
        /// Only rows with IS_COMPLEX_PWD = 'T' count, so a profile without that flag gives no value
        /// at all.
        /// </summary>
        public string GetPasswordErrorCount(string ProfileCode)
        {
            string strSql = @"SELECT ERROR_LOCK_COUNT FROM PAYPARA1 WHERE IS_COMPLEX_PWD ='T' AND PROFILECODE = {0}PROFILECODE";

            strSql = string.Format(strSql,DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"PROFILECODE",ProfileCode }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            object count = dbHelper.ExecuteScalar(strSql, parameters);
            // A null scalar reads as "0", so callers always get a string they can parse as a
            // number.
            if (count == null)
                return "0";

            return count.ToString();
        }

        /// <summary>
        /// false clears the lock and also resets PW_ERR_COUNT to 0, giving the unlocked user a
        /// fresh error count; true sets ISLOCK to 'T' and leaves the count as it is. Returns the
        /// helper's ExecuteNonQuery result.
        /// </summary>
        public int UpdateUserLockByUserID(string userId,bool isLock)
        {
            string strSql = "";
            if (!isLock)
                strSql = "UPDATE USER_PROFILE SET ISLOCK='F', PW_ERR_COUNT=0 WHERE USERID = {0}USERID";
            else
                strSql = "UPDATE USER_PROFILE SET ISLOCK='T' WHERE USERID = {0}USERID";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"USERID",userId }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            int result = dbHelper.ExecuteNonQuery(strSql, parameters);
            return result;
        }

        /// <summary>
        /// Writes the given value as is; nothing is incremented here, so the caller supplies the
        /// new total.
        /// </summary>
        public int UpdateUserErrorCount(string userId,int count)
        {
            string strSql = "UPDATE USER_PROFILE SET PW_ERR_COUNT= {0}PW_ERR_COUNT WHERE USERID = {0}USERID";
            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"PW_ERR_COUNT",count },
                {"USERID",userId }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            int result = dbHelper.ExecuteNonQuery(strSql, parameters);
            return result;
        }

        /// <summary>
        /// Stores the caller's DateTime as given, time part included.
        /// </summary>
        public int UpdateUserAccessDate(string userId,DateTime datetime)
        {
            string strSql = "UPDATE USER_PROFILE SET ACCESS_DATE= {0}ACCESS_DATE WHERE USERID = {0}USERID";
            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"ACCESS_DATE",datetime },
                {"USERID",userId }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            int result = dbHelper.ExecuteNonQuery(strSql, parameters);
            return result;
        }

        /// <summary>
        /// Same null-to-"0" rule as GetPasswordErrorCount.
        /// </summary>
        public string GetPwErrorCountByUserID(string userId)
        {
            string strSql = @"SELECT PW_ERR_COUNT FROM USER_PROFILE WHERE USERID = {0}USERID";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"USERID",userId }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            object count = dbHelper.ExecuteScalar(strSql, parameters);
            if (count == null)
                return "0";

            return count.ToString();
        }

        public bool CheckYear(string year)
        {
            string strSql = @"SELECT COUNT(*) AS RECORDCOUNT FROM ALLOWNCE WHERE [YEAR] = {0}YEAR";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"YEAR",year }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            object countRow = dbHelper.ExecuteScalar(strSql, parameters);
            // COUNT(*) is converted with ToInt; 0 gives false, any other count true.
            if (countRow.ToInt() == 0)
                return false;

            return true;
        }

        /// <summary>
        /// period must start with four year digits followed by two month digits; a string shorter
        /// than six characters makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public bool CheckLock(string country, string period)
        {
            string month = period.Substring(4, 2);
            string year = period.Substring(0, 4);

            // firstDate holds the month's day count and is used as the last day: for a February in
            // a non-leap year it is 28, so the bounds end in -02-01 and -02-28.
            string firstDate = DateTime.DaysInMonth(year.ToInt(), month.ToInt()).ToString(System.Globalization.CultureInfo.InvariantCulture);

            // Bounds are sent as yyyy-MM-dd strings; the month keeps the two digits sliced from
            // the period, so 02 stays 02.
            string firstDateOfMonth = string.Format("{0}-{1}-{2}", year.ToString(System.Globalization.CultureInfo.InvariantCulture), month.ToString(System.Globalization.CultureInfo.InvariantCulture), "01");
            string lastDateOfMonth = string.Format("{0}-{1}-{2}", year.ToString(System.Globalization.CultureInfo.InvariantCulture), month.ToString(System.Globalization.CultureInfo.InvariantCulture), firstDate);

            // Reads lock rows for the country and period, limited to companies other than ALL or
            // NONE with at least one employee active in the month: hired by its last day, and paid
            // on or after its first day or with no last payment date, either NULL or the
            // placeholder date in the query.
            string strSql = @"SELECT DISTINCT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COUNTRY = {0}COUNTRY AND COMPANY_CODE IN (SELECT COMPANY_CODE FROM EMPLOYEE WHERE COMPANY_CODE NOT IN ('ALL', 'NONE')" +
                            " AND HIRED_DATE <= {0}LASTDATEOFMONTH" +
                            " AND (LAST_PAYMENT_DATE >= {0}FIRSTDATEOFMONTH OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900'))" +
                            "AND LOCKPERIOD = {0}LOCKPERIOD";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"COUNTRY",country },
                {"LASTDATEOFMONTH",lastDateOfMonth },
                {"FIRSTDATEOFMONTH",firstDateOfMonth },
                {"LOCKPERIOD",period }
            };

            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

            object isLocked = dbHelper.ExecuteScalar(strSql, parameters);

            // No lock row gives false; otherwise ExecuteScalar keeps only the first DISTINCT LOCK
            // value and ToBoolean converts it, so if companies disagree only one of their values
            // decides.
            if (isLocked==null)
                return false;

            return isLocked.ToBoolean();
        }

        /// <summary>
        /// Locks every unlocked user whose linked employee has a termination date after year 1900
        /// and before today and a status other than 'AC'. Returns false if any per-employee update
        /// reports zero, but still processes the remaining rows; a null or empty result returns
        /// true.
        /// </summary>
        public bool ProcessAutoLockedUserID()
        {
            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);
            DataTable dt = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool retVal = true;

            // Round-tripping through ToShortDateString drops the time, so the cut-off is today at
            // midnight and employees whose termination date is today are not locked yet.
            parameters.Add("TERMINATION_DATE", Convert.ToDateTime(DateTime.Now.ToShortDateString()));
            // The parameter marker uses the provider's prefix, like the other queries.
            string strSql = @"SELECT EMPLOYEE.EMP_NO,UP.ISLOCK,EMPLOYEE.TERMINATION_DATE,UP.USERID 
 FROM EMPLOYEE, USER_ACCESS_PROFILE UAP,USER_PROFILE UP   
 WHERE(YEAR(TERMINATION_DATE) > 1900 AND TERMINATION_DATE < {0}TERMINATION_DATE)   
 AND TERMINATION_STATUS <> 'AC'
 AND UAP.EMP_NO = EMPLOYEE.EMP_NO 
 AND UAP.USERID = UP.USERID 
 AND UP.ISLOCK <> 'T'";

            strSql = string.Format(strSql, DbConnToken.ParamSyntax);

            dt = dbHelper.OpenTable(strSql, "dt", parameters);
            if (dt != null)
            {

                if (dt.Rows.Count > 0)
                {
                    // Each row runs its own UPDATE keyed by EMP_NO, which locks every user linked
                    // to that employee, not only the row's USERID.
                    foreach (DataRow r in dt.Rows)
                    {
                        string empNo = r["EMP_NO"].ToString().Trim();

                        strSql = @"UPDATE User_Profile 
SET
ISLOCK= {0}IsLocked 
 WHERE USERID IN ( 
 SELECT USERID FROM USER_ACCESS_PROFILE  
 WHERE EMP_NO = {0}EmpNO) ";

                        strSql = string.Format(strSql, DbConnToken.ParamSyntax);

                        // A fresh dictionary per row, so the select's TERMINATION_DATE parameter
                        // is not sent with the update.
                        parameters = new Dictionary<string, object>();
                        parameters.Add("IsLocked", "T");
                        parameters.Add("EmpNO", empNo);

                        if (dbHelper.ExecuteNonQuery(strSql, parameters) == 0)
                            retVal = false;
                    }
                }
            }

            return retVal;
        }
        #endregion
    }
}

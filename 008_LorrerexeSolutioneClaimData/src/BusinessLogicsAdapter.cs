/*
 * Supplies the database reads used for claim validation: additional settings for an employee's
 * benefit scheme, hire and confirmation dates, counts and sums of existing MEDICAL claims, and
 * attachment file names. GetAllAddSetting first tries settings tied to the employee's exact
 * scheme, through GetAllAddSettingBasedOnEmpScheme. It then falls back to a query that also
 * accepts the scheme ALL; both paths resolve the scheme through ClmEmployeeAdapter for the given
 * date. The claim queries treat a row as live when CLAIM_APPROVED is null or 1, and some also
 * require STATUS, cast to an integer, to be above zero. Most failed reads copy dbConn.ErrMsg into
 * ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.Misc.Utils;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class BusinessLogicsAdapter : BaseAdapter
    {
        /// <summary>
        /// Shared by CheckServiceMonths and IsConfirmedStaff. It is replaced only when an employee
        /// number is given; otherwise the value left from an earlier call is passed on.
        /// </summary>
        private Dictionary<string, object> _dict;

        #region QUERY
        public class Query
        {
        }
        #endregion

        #region PARAMETERS
        public class Parameter
        {
            public Query Query = new Query();
            #region Declarations
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            #endregion

        }
        #endregion

        #region GET DATA
        public DataTable GetAllAddSetting(ref DbConnect dbConn, string sEmpNo, string sClaimCode, DateTime dtMedicalDate)
        {
            DataTable dtAddSettingEmployee = this.GetAllAddSettingBasedOnEmpScheme(ref dbConn, sEmpNo, sClaimCode, dtMedicalDate);
            
            if (dtAddSettingEmployee == null)
                LogUtil.WriteLog("dtAddSetting EmpScheme is null");
                
            // The fallback runs when the exact-scheme lookup returns null or no rows. Its query
            // accepts rows whose scheme is ALL or the employee's own scheme, so when there are no
            // scheme-specific rows, the ALL rows apply.
            if (dtAddSettingEmployee == null || dtAddSettingEmployee.Rows.Count < 1)
            {
                ClmEmployeeAdapter adp = new ClmEmployeeAdapter();
                // The scheme is looked up again here for the same employee and date, not reused
                // from the first attempt.
                string sEmpBScheme = adp.GetEmpBenefitScheme(ref dbConn, sEmpNo, dtMedicalDate);
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("CODE", sClaimCode.Trim());
                dict.Add("BENEFIT_SCHEME", sEmpBScheme);
                LogUtil.WriteLog("CODE:" + sClaimCode.Trim() + "Benefit Scheme:" + sEmpBScheme);
                string sql = @"SELECT * FROM ADDSETTING WHERE (CATEGORY='CLM') AND (CATEGORY_CODE='MED') ";
                sql += @" AND ((BENEFIT_SCHEME ='ALL' OR BENEFIT_SCHEME = " + dbConn.ParamSyntax + @"BENEFIT_SCHEME) AND (CODE=" +
                dbConn.ParamSyntax + @"CODE)) ";
                if (!dbConn.OpenTable(sql, false, "dtAddSetting", dict))
                {
                    this.ErrMsg = dbConn.ErrMsg;
                    LogUtil.WriteLog(this.ErrMsg);
                    LogUtil.WriteLog(sql);
                    return null;
                }
                // Both lookups fill the table named dtAddSetting in the connection's DataSet.
                return dbConn.dbDataSet.Tables["dtAddSetting"];
            }
            else
                return dtAddSettingEmployee;
        }

        /// <summary>
        /// Matches only CLM/MED rows for the claim code whose BENEFIT_SCHEME equals the employee's
        /// scheme at dtDate.
        /// </summary>
        public DataTable GetAllAddSettingBasedOnEmpScheme(ref DbConnect dbConn, string sEmpNo, string sClaimCode, DateTime dtDate)
        {
            ClmEmployeeAdapter adp = new ClmEmployeeAdapter();
            string sEmpBScheme = adp.GetEmpBenefitScheme(ref dbConn, sEmpNo, dtDate);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("CODE", sClaimCode.Trim());
            dict.Add("BENEFIT_SCHEME", sEmpBScheme);
            LogUtil.WriteLog("CODE:" + sClaimCode.Trim() + "Benefit Scheme:" + sEmpBScheme);
            string sql = @"SELECT * FROM ADDSETTING WHERE (CATEGORY='CLM') AND (CATEGORY_CODE='MED') ";
            sql += @" AND (BENEFIT_SCHEME = " +
                dbConn.ParamSyntax + @"BENEFIT_SCHEME AND (CODE=" +
                dbConn.ParamSyntax + @"CODE)) ";
            if (!dbConn.OpenTable(sql, false, "dtAddSetting", dict))
            {
                this.ErrMsg = dbConn.ErrMsg;
                LogUtil.WriteLog(this.ErrMsg);
                LogUtil.WriteLog(sql);
                return null;
            }
            return dbConn.dbDataSet.Tables["dtAddSetting"];
        }

        /// <summary>
        /// Returns HIRED_DATE converted with ToDateTime, or DateTime.MinValue when the scalar read
        /// reports failure. A blank employee number leaves the query without a filter on EMPLOYEE.
        /// </summary>
        public DateTime CheckServiceMonths(ref DbConnect dbConn, string sEmpNo)
        {
            string sHiredDate = string.Empty;

            String sql = "SELECT HIRED_DATE FROM EMPLOYEE ";

            if (!string.IsNullOrEmpty(sEmpNo.Trim()))
            {
                _dict = new Dictionary<string, object>();
                _dict.Add("EMP_NO", sEmpNo.Trim());
                sql += " WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
            }

            return dbConn.ExecuteScalar(sql, false, ref sHiredDate, _dict) ? sHiredDate.ToDateTime() : DateTime.MinValue;

        }

        /// <summary>
        /// Reads CONFIRM_ON_DATE in the same way as CheckServiceMonths, but does not check the
        /// result of ExecuteScalar. Whatever sHiredDate holds afterwards, starting from an empty
        /// string, is converted and returned.
        /// </summary>
        public DateTime IsConfirmedStaff(ref DbConnect dbConn, string sEmpNo)
        {
            string sHiredDate = string.Empty;

            String sql = "SELECT CONFIRM_ON_DATE FROM EMPLOYEE ";

            if (!string.IsNullOrEmpty(sEmpNo.Trim()))
            {
                _dict = new Dictionary<string, object>();
                _dict.Add("EMP_NO", sEmpNo.Trim());
                sql += " WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
            }

            dbConn.ExecuteScalar(sql, false, ref sHiredDate, _dict);

            return sHiredDate.ToDateTime();
        }

        //year validation
        public DataTable GetNoOfClaimPerYear(ref DbConnect dbConn, string sEmpNo, string sClaimCode, string sYear, string sTransNo)
        {
            // Counts claims that are approved or undecided and whose STATUS, cast to an integer
            // with null read as 0, is positive. Each argument that is not blank narrows the count.
            string sql = @"SELECT COUNT(*) AS IntCount FROM MEDICAL WHERE (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1) AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)  ";
            Dictionary<string, object> dict = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(sClaimCode.Trim()))
            {
                dict.Add("MEDICAL_CODE", sClaimCode.Trim());
                sql += @" AND MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE";
            }

            if (!string.IsNullOrEmpty(sEmpNo.Trim()))
            {
                dict.Add("EMPCODE", sEmpNo.Trim());
                sql += @" AND EMPCODE = " + dbConn.ParamSyntax + "EMPCODE";
            }

            if (!string.IsNullOrEmpty(sYear.Trim()))
            {
                dict.Add("YEAR", sYear.Trim());
                sql += @" AND YEAR(MEDICAL_DATE) = " + dbConn.ParamSyntax + "YEAR";
            }

            // A transaction number that is not blank leaves that one claim out, so a claim being
            // saved again is not counted against itself.
            if (!string.IsNullOrEmpty(sTransNo.Trim()))
            {
                dict.Add("TRANS_NO", sTransNo.Trim());
                sql += @" AND TRANS_NO <> " + dbConn.ParamSyntax + "TRANS_NO";
            }

            if (!dbConn.OpenTable(sql, false, "dtYearCount", dict))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return null;
            }
            return dbConn.dbDataSet.Tables["dtYearCount"];
        }
        /// <summary>
        /// The same count as GetNoOfClaimPerYear, but without the STATUS condition or the
        /// transaction exclusion, so claims with STATUS 0 or null are counted.
        /// </summary>
        public DataTable OneRecordClaimOnly(ref DbConnect dbConn, string sEmpNo, string sClaimCode, string sYear)
        {
            string sql = @"SELECT COUNT(*) AS IntCount FROM MEDICAL WHERE (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1) ";
            Dictionary<string, object> dict = new Dictionary<string, object>();


            if (!string.IsNullOrEmpty(sClaimCode.Trim()))
            {
                dict.Add("MEDICAL_CODE", sClaimCode.Trim());
                sql += @" AND MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE";
            }

            if (!string.IsNullOrEmpty(sEmpNo.Trim()))
            {
                dict.Add("EMPCODE", sEmpNo.Trim());
                sql += @" AND EMPCODE = " + dbConn.ParamSyntax + "EMPCODE";
            }

            if (!string.IsNullOrEmpty(sYear.Trim()))
            {
                dict.Add("YEAR", sYear.Trim());
                sql += @" AND YEAR(MEDICAL_DATE) = " + dbConn.ParamSyntax + "YEAR";
            }

            if (!dbConn.OpenTable(sql, false, "dtYearCount", dict))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return null;
            }
            return dbConn.dbDataSet.Tables["dtYearCount"];
        }

        //monthly employer taken validation

        public double GetMonthlyTaken(ref DbConnect dbConn, DataRow dr)
        {
            // Sums EMPLOYER_AMOUNT over the employee's other live claims with the same code in the
            // same calendar month as dr's MEDICAL_DATE, leaving out dr's own TRANS_NO. For a date
            // in month 3, the parameters are that year and 3. Returns 0 when the scalar read
            // fails.
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("EMPCODE", dr["EMPCODE"].ToString().Trim());
            dict.Add("MEDICAL_CODE", dr["MEDICAL_CODE"].ToString().Trim());
            dict.Add("TRANS_NO", dr["TRANS_NO"].ToString().Trim());
            dict.Add("MEDICAL_DATE_YEAR", dr["MEDICAL_DATE"].ToDateTime().Year);
            dict.Add("MEDICAL_DATE_MONTH", dr["MEDICAL_DATE"].ToDateTime().Month);

            string sql = @"SELECT SUM(EMPLOYER_AMOUNT) 
                            FROM MEDICAL 
                            WHERE (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1)  
                            AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)
                            AND EMPCODE =" + dbConn.ParamSyntax + @"EMPCODE
                            AND MEDICAL_CODE =" + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO
                            AND YEAR(MEDICAL_DATE)=" + dbConn.ParamSyntax + @"MEDICAL_DATE_YEAR
                            AND MONTH(MEDICAL_DATE)=" + dbConn.ParamSyntax + "MEDICAL_DATE_MONTH";
            double decAmount = 0;
            return dbConn.ExecuteScalar(sql, false, ref decAmount, dict) ? decAmount : 0;
        }

        /// <summary>
        /// Lists one employee's approved or undecided claim rows for the month and code. There is
        /// no STATUS condition and no transaction exclusion, and the values are bound untrimmed.
        /// </summary>
        public DataTable GetMonthlyRecord(ref DbConnect dbConn, DateTime dtMed, string sClaimCode, string sEmpNo)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("MEDICAL_DATE_YEAR", dtMed.Year);
            dict.Add("MEDICAL_DATE_MONTH", dtMed.Month);
            dict.Add("EMPCODE", sEmpNo);
            dict.Add("MEDICAL_CODE", sClaimCode);
            
            string sql = @"SELECT REC_ID,TRANS_NO,EMPLOYER_AMOUNT,STATUS,CLAIM_APPROVED,MEDICAL_DATE
                            FROM MEDICAL 
                            WHERE YEAR(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"MEDICAL_DATE_YEAR
                            AND MONTH(MEDICAL_DATE) =" + dbConn.ParamSyntax + @"MEDICAL_DATE_MONTH
                            AND EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE
                            AND MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1) ";

            if (!dbConn.OpenTable(sql, false, "dtMonthly", dict))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return null;
            }
            return dbConn.dbDataSet.Tables["dtMonthly"];
        }

        /// <summary>
        /// Finds claims where at least one of FILE1, FILE2 or FILE3 is non-empty and, compared in
        /// upper case, does not end in .ZIP. On failure it returns an empty DataTable rather than
        /// null, with ErrMsg set.
        /// </summary>
        public DataTable GetAttachmentData(ref DbConnect dbConn)
        {
            string sql = @" select DATE_SERIALNUM,EMPCODE,MEDICAL_CODE,FILE1,FILE2,FILE3 from MEDICAL " +
                    @" where(FILE1 is not null and FILE1 <> '' and upper(FILE1) not like '%.ZIP') or " +
                    @" (FILE2 is not null and FILE2 <> '' and upper(FILE2) not like '%.ZIP') or " +
                    @" (FILE3 is not null and FILE3 <> '' and upper(FILE3) not like '%.ZIP')";

            DataTable dtEmpAttachments = new DataTable();
            if (!dbConn.OpenTable(sql, ref dtEmpAttachments))
            {
                this.ErrMsg = dbConn.ErrMsg;
            }
            return dtEmpAttachments;
        }
        public bool UpdateZipAttachFile(ref DbConnect dbConn, string attachment,int id,int fileIndex)
        {
            // fileIndex 1, 2 or 3 selects FILE1, FILE2 or FILE3. Any other value returns false
            // before any SQL runs and leaves ErrMsg unchanged, so only these fixed names reach the
            // SQL text as column names.
            string fieldName = "";
            if (fileIndex == 1)
                fieldName = "FILE1";
            else if (fileIndex == 2)
                fieldName = "FILE2";
            else if (fileIndex == 3)
                fieldName = "FILE3";
            else
                return false;

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("ATTACH", attachment);
            // The attachment value is bound as a parameter. The integer id is written into the
            // statement text and matched against DATE_SERIALNUM.
            string sql = @"UPDATE MEDICAL SET " + fieldName + " = " + dbConn.ParamSyntax + "ATTACH" +
                " " + @" WHERE DATE_SERIALNUM = " + id + ";";

            bool success = dbConn.ExecuteNonQuery(sql, false, dict);
            if (!success)
                this.ErrMsg = dbConn.ErrMsg;

            return success;
        }
        #endregion
    }
}

/*
 * Reads and updates employee data for claim processing: profile and department lookups, active
 * employee lists, salary, date of birth and other dates, overtime-hour totals, time-overlap
 * checks, mileage balances, placements and the benefit scheme that decides which claim codes an
 * employee may use. Every method takes the caller's open DbUtil.DbConnect by ref and builds SQL
 * with named parameters prefixed by dbConn.ParamSyntax. Table results are read back from
 * dbConn.dbDataSet under a fixed table name, so the returned DataTable belongs to the connection's
 * DataSet. Benefit-scheme lookup runs GetEmpPlacement, then GetEmpPlacementActive, then
 * GetEmpPlacementBenefitScheme, and falls back to BenefitSchemeAdapter; GetSupportedClaims builds
 * on that result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Data
{
    public partial class ClmEmployeeAdapter
    {
        public class Query
        {
        }

        /// <summary>
        /// Query options bundle; Query starts as a new instance, so it is not null unless a caller
        /// assigns null.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Each of these enums has only a Default member.
        /// </summary>
        public enum Field
        {
            Default,
        };
        public enum GroupBy { Default }
        public enum OrderBy { Default }

        /// <summary>
        /// Blank sEmpNo or sCompany drops that filter, and both must be non-null because they are
        /// trimmed. The department join is INNER, so an employee whose DEPARTMENT_CODE has no CODE
        /// row in category 'DEP' is not returned; the other code joins are LEFT, so their
        /// descriptions may be null. Returns null when the query fails.
        /// </summary>
        public DataTable GetEmployeeData(ref DbUtil.DbConnect dbConn, string sEmpNo, string sCompany)
        {
            var dicParam = new Dictionary<string, object>();
            var sSql = @"SELECT EMP.EMP_ALIAS,EMP.EMP_NAME,EMP.EMP_NO,EMP.SECTION_CODE,
                            EMP.DIVISION_CODE,DIVCODE.[DESC] AS DIV_DESC,EMP.COST_CENTRE_CODE, CSTCODE.[DESC] AS CST_DESC,
                            EMP.OCCUPATION_CODE,OCODE.[DESC] AS OCC_DESC,EMP.DEPARTMENT_CODE,DCODE.[DESC] AS DEP_DESC,                           
                            EMP.COMPANY_CODE,COCODE.[DESC] AS COM_DESC,EMP.EMAIL_AC_NO AS EMAIL_AC_NO,EMP.LOCATION_CODE,EMP.DOB

                            FROM EMPLOYEE EMP INNER JOIN CODE AS DCODE ON (EMP.DEPARTMENT_CODE = DCODE.CODE  AND DCODE.CATEGORY = 'DEP')
                            LEFT JOIN CODE AS OCODE ON (EMP.OCCUPATION_CODE = OCODE.CODE  AND OCODE.CATEGORY = 'OCU')
                            LEFT JOIN CODE AS COCODE ON (EMP.COMPANY_CODE = COCODE.CODE  AND COCODE.CATEGORY = 'COM') 
                            LEFT JOIN CODE AS DIVCODE ON (EMP.DIVISION_CODE = DIVCODE.CODE  AND DIVCODE.CATEGORY = 'DIV') 
                            LEFT JOIN CODE AS CSTCODE ON (EMP.COST_CENTRE_CODE = CSTCODE.CODE  AND CSTCODE.CATEGORY = 'CST') ";
            if (!string.IsNullOrEmpty(sEmpNo.Trim())) { 
                sSql += " WHERE EMP.EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
                dicParam.Add("EMP_NO", sEmpNo.Trim());
            }

            // The connector depends on whether the employee filter was added: with only a company
            // list the clause starts with WHERE, otherwise with AND.
            if (!string.IsNullOrEmpty(sCompany.Trim()))
                sSql += (dicParam.ContainsKey("EMP_NO") ? " AND " : " WHERE ") + "EMP.COMPANY_CODE IN(" + sCompany.ToReplace() + ")";

            if (!dbConn.OpenTable(sSql,"dtEmployee",dicParam))
            {
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dtEmployee"];
        }

        /// <summary>
        /// Returns true when the employee's latest salary, by PAY_EFFECTIVE_DATE, is below the
        /// limit. Example: a limit of "2500" and a latest NEW_SALARY of 2400 make the CASE yield 1,
        /// so the result is true; a latest salary of 2500 yields 0, so the result is false.
        /// </summary>
        public bool CheckEmpSalary(ref DbUtil.DbConnect dbConn, string sEmpNo, string sLimitOtSalary)
        {
            // A blank limit, or one below 1, falls back to 2000.
            var dSalary = !string.IsNullOrEmpty(sLimitOtSalary) ? sLimitOtSalary.ToDouble() : 0;
            if (dSalary < 1)
                dSalary = 2000;

            var dicParam = new Dictionary<string, object>
            {
                {"NEW_SALARY", dSalary},
                {"EMP_CODE", sEmpNo.Trim()},
            };
            
            var sSql = @"SELECT TOP 1 CASE WHEN NEW_SALARY >= "+ dbConn.ParamSyntax +@"NEW_SALARY THEN 0 ELSE 1 END
                            FROM EMP_PROS 
                            WHERE EMP_CODE = "+ dbConn.ParamSyntax +@"EMP_CODE
                            ORDER BY PAY_EFFECTIVE_DATE DESC";

            // The result starts at 0, so it stays false unless ExecuteScalar writes a positive
            // value into it.
            var iResult = 0.0;
            dbConn.ExecuteScalar(sSql, false, ref iResult, dicParam);

            return iResult > 0;            
        }

        /// <summary>
        /// Returns null when sEmpNo is blank or when the DOB value comes back empty; otherwise the
        /// text is converted with ToDateTime.
        /// </summary>
        public DateTime? GetEmpDob(ref DbUtil.DbConnect dbConn, string sEmpNo)
        {
            if (!string.IsNullOrEmpty(sEmpNo.Trim()))
            {
                var dicParam = new Dictionary<string, object>
                {
                    {"EMP_NO", sEmpNo.Trim()},
                };

                var sResult = string.Empty;
                var sSql = "SELECT DOB FROM EMPLOYEE WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";

                dbConn.ExecuteScalar(sSql, false, ref sResult, dicParam);
                if (!string.IsNullOrEmpty(sResult.Trim()))
                    return sResult.ToDateTime();
            }

            return null;
        }

        /// <summary>
        /// Lists active employees: TERMINATION_DATE is null or falls on or after the login date, so
        /// someone who leaves on the login day is still listed. EMPNAME carries the "name [no]"
        /// display text.
        /// </summary>
        public DataTable GetAllEmployee(ref DbUtil.DbConnect dbConn, string sDepartment, DateTime dtLogin, string sLoginUser = null)
        {
            var dicParam = new Dictionary<string, object>();

            var sSql = @"SELECT LTRIM(RTRIM(EMP_NO)) AS EMP_NO,LTRIM(RTRIM(EMP_NAME)) AS EMP_NAME,EMAIL_AC_NO AS EMAIL,
                            LTRIM(RTRIM(EMP_NAME)) + ' [' + LTRIM(RTRIM(EMP_NO)) + ']' AS EMPNAME,
                            NEW_IC,DOB,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,BENEFIT_SCHEME FROM EMPLOYEE ";
            // The login date is embedded as a yyyy-MM-dd literal rather than passed as a
            // parameter.
            sSql += @" WHERE ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>='" + dtLogin.ToString("yyyy-MM-dd") + @"')) 
                       AND EMP_NO IS NOT NULL ";

            if (!string.IsNullOrEmpty(sDepartment.Trim()))
            {
                dicParam.Add("DEPARTMENT_CODE", sDepartment.Trim());
                sSql += @" AND DEPARTMENT_CODE = " + dbConn.ParamSyntax + "DEPARTMENT_CODE";
            }

            if (!string.IsNullOrEmpty(sLoginUser))
            {
                // GetAdminQuery receives the parameter dictionary by ref, so any parameters its
                // condition needs travel with this query; an empty result adds no restriction.
                var sAdminQuery = Helper.GetAdminQuery(ref dbConn, ref dicParam, sLoginUser);
                if (!string.IsNullOrEmpty(sAdminQuery))
                    sSql += " AND " + sAdminQuery;
            }

            sSql += " ORDER BY EMP_NAME ";

            if (!dbConn.OpenTable(sSql, false, "dtAllEmployee", dicParam))
            {
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dtAllEmployee"];
        }
        /// <summary>
        /// Pairs every active employee with a trimmed department code and description. The INNER
        /// join leaves out employees whose department has no 'DEP' code row.
        /// </summary>
        public DataTable GetAllEmployeeDepartment(ref DbUtil.DbConnect dbConn, DateTime dtLogin)
        {
            var sSql = @"SELECT EMP.EMP_NO AS EMP_NO,LTRIM(RTRIM(DCODE.CODE)) AS DEPARTMENT_CODE,LTRIM(RTRIM(DCODE.[DESC])) AS DEPARTMENT_DESC
                            FROM EMPLOYEE EMP INNER JOIN CODE DCODE ON EMP.DEPARTMENT_CODE = DCODE.CODE AND DCODE.CATEGORY='DEP'
                            WHERE ((EMP.TERMINATION_DATE IS NULL) OR (EMP.TERMINATION_DATE>='" + dtLogin.ToString("yyyy-MM-dd") + "'))";

            if (!dbConn.OpenTable(sSql, "dtAllEmployeeDepartment"))
            {
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dtAllEmployeeDepartment"];
        }

        /// <summary>
        /// dtCutOffField names the date column that sets the cut-off and defaults to
        /// TERMINATION_DATE; the value "NONE" turns the cut-off off and lists every employee. The
        /// optional admin condition comes from GetAdminQuery.
        /// </summary>
        public DataTable GetAllEmployee(ref DbUtil.DbConnect dbConn, DateTime dtLogin, string sLoginUser = null, string dtCutOffField = "TERMINATION_DATE")
        {
            var dicParam = new Dictionary<string, object>();

            var sAdminQuery = !string.IsNullOrEmpty(sLoginUser)
                              ? Helper.GetAdminQuery(ref dbConn, ref dicParam, sLoginUser)
                              : string.Empty;

            // WHERE 1=1 lets both optional fragments, {0} for the cut-off and {1} for the admin
            // condition, begin with AND whether or not the other one is present.
            var sSql = @"SELECT LTRIM(RTRIM(EMP_NO)) AS EMP_NO,LTRIM(RTRIM(EMP_NAME)) + ' [' + LTRIM(RTRIM(EMP_NO)) +'] ' AS EMP_NAME 
                            FROM EMPLOYEE 
                            WHERE 1=1 {0}{1}
                            ORDER BY EMP_NAME";

            var sWhere = "";
            if (dtCutOffField != "NONE")
            {
                // A null cut-off column counts as still active. For the default column this
                // becomes "AND ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>= CURRENT_DATE
                // parameter))".
                sWhere = @"AND ((" + dtCutOffField + " IS NULL) OR (" + dtCutOffField + @">=" + dbConn.ParamSyntax + "CURRENT_DATE))";
                dicParam.Add("CURRENT_DATE", dtLogin.ToString("yyyy-MM-dd"));
            }

            // " and " is added only when an admin condition exists; otherwise {1} is filled with
            // an empty string.
            sSql = !string.IsNullOrEmpty(sAdminQuery)
                       ? string.Format(sSql, sWhere, " and " + sAdminQuery)
                       : string.Format(sSql, sWhere, sAdminQuery);

            if (!dbConn.OpenTable(sSql, false, "dtAllEmployee", dicParam))
            {
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dtAllEmployee"];
        }

        /// <summary>Employees not terminated before dtLogin, EMP_NO and "name [no]", ordered by the EMPLOYEE column order.</summary>
        public DataTable GetAllEmployee(ref DbUtil.DbConnect dbConn, DateTime dtLogin, string order)
        {
            // The login date is passed as a yyyy-MM-dd string parameter, and the order argument is
            // appended as given after ORDER BY.
            var dicParam = new Dictionary<string, object> { { "CURRENT_DATE", dtLogin.ToString("yyyy-MM-dd") } };
            var sSql = @"SELECT LTRIM(RTRIM(EMP_NO)) AS EMP_NO,LTRIM(RTRIM(EMP_NAME)) + ' [' + LTRIM(RTRIM(EMP_NO)) +'] ' AS EMP_NAME FROM EMPLOYEE
                            WHERE (TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>=" + dbConn.ParamSyntax + "CURRENT_DATE) ORDER BY " + order;

            return dbConn.OpenTable(sSql, false, "dtAllEmployee", dicParam) ? dbConn.dbDataSet.Tables["dtAllEmployee"] : null;
        }

        /// <summary>
        /// Returns the EMPLOYEE name, or an empty string when the scalar call reports failure.
        /// </summary>
        public string GetEmpName(ref DbUtil.DbConnect dbConn, string sEmpNo)
        {
            var dicParam = new Dictionary<string, object>
            {
                { "EMP_NO", sEmpNo.Trim() }
            };
            var sSql = @"SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
            var sResult = string.Empty;

            return dbConn.ExecuteScalar(sSql, false, ref sResult, dicParam) ? sResult : string.Empty;
        }

        /// <summary>
        /// Same lookup as GetEmpName, but reads EMPNAME from SETUP, keyed by EMPID.
        /// </summary>
        public string GetEmpNameFromSetup(ref DbUtil.DbConnect dbConn, string sEmpNo)
        {
            var dicParam = new Dictionary<string, object>
            {
                { "EMPID", sEmpNo.Trim() }
            };
            var sSql = @"SELECT EMPNAME FROM SETUP WHERE EMPID = " + dbConn.ParamSyntax + "EMPID";
            var sResult = string.Empty;

            return dbConn.ExecuteScalar(sSql, false, ref sResult, dicParam) ? sResult : string.Empty;
        }

        /// <summary>
        /// sFieldName is placed into the SELECT list, so it must name a date column of EMPLOYEE.
        /// Returns only the date part, or DateTime.MinValue when the value is empty.
        /// </summary>
        public DateTime GetEmpDate(ref DbUtil.DbConnect dbConn, string sEmpNo, string sFieldName)
        {
            var dicParam = new Dictionary<string, object>
            {
                { "EMP_NO", sEmpNo.Trim() }
            };

            var sSql = @"SELECT {0} FROM EMPLOYEE ";
            sSql += @"WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
            sSql = string.Format(sSql, sFieldName);

            var sResult = string.Empty;
            dbConn.ExecuteScalar(sSql, false, ref sResult, dicParam);
            
            if (!string.IsNullOrEmpty(sResult))
                return sResult.ToDateTime().Date;
            else
                return DateTime.MinValue;
        }

        /// <summary>
        /// Returns sFieldName from the employee's earliest MEDICAL record, by MEDICAL_DATE, for the
        /// given claim code. Records with CLAIM_APPROVED = 0 are skipped; null or 1 count. Returns
        /// an empty string when nothing is found.
        /// </summary>
        public string GetEmpMedicalField(ref DbUtil.DbConnect dbConn, string sEmpNo, string sClaimCode, string sFieldName)
        {
            var dicParam = new Dictionary<string, object>
            {
                { "EMPCODE", sEmpNo.Trim() },
                { "MEDICAL_CODE", sClaimCode.Trim() }
            };

            var sSql = @"SELECT TOP 1 {0} FROM MEDICAL 
                            WHERE EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE
                            AND MEDICAL_CODE =" + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1)
                            ORDER BY MEDICAL_DATE";
            sSql = string.Format(sSql, sFieldName);

            var sResult = string.Empty;            
            dbConn.ExecuteScalar(sSql, false, ref sResult, dicParam);            
            
            return sResult;
        }

        /// <summary>
        /// Uses the highest NEW_SALARY ever recorded in EMP_PROS, whereas CheckEmpSalary uses the
        /// most recent one. Returns 0 for a blank employee number or an empty result.
        /// </summary>
        public double GetEmpSalary(ref DbUtil.DbConnect dbConn, string sEmpNo)
        {
            if (!string.IsNullOrEmpty(sEmpNo.Trim()))
            {
                var dicParam = new Dictionary<string, object>
                {
                    { "EMP_CODE", sEmpNo.Trim() }
                };

                var sResult = string.Empty;
                var sSql = "SELECT MAX(NEW_SALARY) as NEWSALARY FROM EMP_PROS WHERE EMP_CODE = " + dbConn.ParamSyntax + "EMP_CODE";

                dbConn.ExecuteScalar(sSql, false, ref sResult, dicParam);
                if (!string.IsNullOrEmpty(sResult.Trim()))
                    return sResult.ToDouble();
            }

            return 0;
        }

        /// <summary>
        /// Counts the employee's other 'OTRDPH' claims, excluding rec_id, whose time span overlaps
        /// the span from..to. A stored span starts at Medical_Date plus String2 as HH:mm and ends
        /// at date1 plus String3. Returns true when the count is above 0.
        /// </summary>
        public bool IsOverlap(ref DbUtil.DbConnect dbConn,string empcode, DateTime from, DateTime to,string rec_id)
        {
            // The four OR branches match a stored span that contains from, contains to, lies
            // inside from..to, or covers it. Example: a stored span of 09:00 to 12:00 and a new
            // span of 11:00 to 14:00 match the first branch, because 09:00 < 11:00 < 12:00.
            string sSql = @"select count(*)
 from medical where (claim_approved is null or claim_approved = true) and  empcode = {0} and medical_code = 'OTRDPH'
and rec_id <> {3} 
and
(
(cast(cast(Medical_Date as SQL_VARCHAR) + ' ' + trim(String2) + ':00' as SQL_TIMESTAMP) < '{1}' and
 cast(cast(date1 as SQL_VARCHAR) + ' ' + trim(String3) + ':00' as SQL_TIMESTAMP) > '{1}') or 
 (cast(cast(Medical_Date as SQL_VARCHAR) + ' ' + trim(String2) + ':00' as SQL_TIMESTAMP) < '{2}' and
 cast(cast(date1 as SQL_VARCHAR) + ' ' + trim(String3) + ':00' as SQL_TIMESTAMP) > '{2}') or 
  (
  cast(cast(Medical_Date as SQL_VARCHAR) + ' ' + trim(String2) + ':00' as SQL_TIMESTAMP) >= '{1}' and
  cast(cast(date1 as SQL_VARCHAR) + ' ' + trim(String3) + ':00' as SQL_TIMESTAMP) <= '{2}'
  ) or 
(
  cast(cast(Medical_Date as SQL_VARCHAR) + ' ' + trim(String2) + ':00' as SQL_TIMESTAMP) <= '{1}' and
  cast(cast(date1 as SQL_VARCHAR) + ' ' + trim(String3) + ':00' as SQL_TIMESTAMP) >= '{2}'
  ) 
)";

            // {0} and {3} become parameter placeholders, while {1} and {2} are timestamp literals
            // with seconds fixed at 00, which matches the ':00' added to the stored times.
            sSql = string.Format(sSql, dbConn.ParamSyntax + "EMPCODE",
                from.ToString("yyyy-MM-dd HH:mm:00"),
                to.ToString("yyyy-MM-dd HH:mm:00"), dbConn.ParamSyntax + "REC_ID");

            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "EMPCODE", empcode },
                { "REC_ID", rec_id }
            };
            var result = 0;
            dbConn.ExecuteScalar(sSql, false, ref result, dicParam);
            if(result > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Adds up CURRENCY2, the overtime hours, for one claim code over the current calendar
        /// month. The month is matched by comparing the first seven characters, the year-month
        /// prefix, of MEDICAL_DATE cast to text with the same prefix of the database's NOW().
        /// Returns 0 for a blank employee number or an empty sum.
        /// </summary>
        public double GetEmpMonthlyOtHours(ref DbUtil.DbConnect dbConn, string sEmpNo, string sSubcode)
        {
            if (!string.IsNullOrEmpty(sEmpNo.Trim()))
            {
                var dicParam = new Dictionary<string, object>
                {
                    { "EMPCODE", sEmpNo.Trim() },
                    { "MEDCODE", sSubcode.Trim() }
                };

                var sResult = string.Empty;
                var sSql = @"select sum(MEDICAL.CURRENCY2) as OTHOURS from MEDICAL 
                    where left(cast(MEDICAL_DATE as SQL_VARCHAR), 7) = (select left(cast(now() as SQL_VARCHAR),7) from System.IOTA) 
                    and EMPCODE = " + dbConn.ParamSyntax + "EMPCODE and MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDCODE";

                dbConn.ExecuteScalar(sSql, false, ref sResult, dicParam);
                if (!string.IsNullOrEmpty(sResult.Trim()))
                    return sResult.ToDouble();
            }

            return 0;
        }

        /// <summary>
        /// Returns the claim codes that the employee's benefit scheme allows on the login date, as
        /// ClaimCodeItem objects sorted by description; returns null if the query fails. Request
        /// forms and request-expense forms are always excluded.
        /// </summary>
        public System.Collections.Generic.IEnumerable<eSolution.eClaim.Core.ClaimCodeItem> GetSupportedClaims
            (ref DbUtil.DbConnect dbConn, string sEmpNo, string sIgnorePrefixCode, bool bEnabledInActiveCode, string sHideClaimCodePrefix, string sCompany, int? iServiceYear, int? iAge, int? iAnniversary, int? iContractMonth)
        {
            // The scheme comes first from GetEmpBenefitScheme, so with RangeEntitlement on, an
            // active placement's scheme takes priority over the employee record.
            var sSchemeCode = GetEmpBenefitScheme(ref dbConn, sEmpNo, LoginSession.LoginDate.ToDateTime().Date);
            System.Collections.Generic.IEnumerable<eSolution.eClaim.Core.ClaimCodeItem> oReturn = null;
            
            var dicParam = new Dictionary<string, object>
            {
                { "EMP_NO", sEmpNo.Trim() },
                { "SCHEME_CODE", sSchemeCode }
            };

            var sSql = "SELECT DISTINCT C.CODE,C.TEMPLATE_FILE,C.[DESC] AS TEMPLATE_DESC ,C.PROCESS_METHOD,C.APPROVAL_FLOW_METHOD ";
            // EMPLOYEE is joined without a join condition and filtered only by EMP_NO, so an
            // unknown employee returns no codes; DISTINCT removes duplicate rows from the cross
            // join.
            sSql += "FROM CODE C,EMPLOYEE E ,MEDSCH M ";
            sSql = sSql + "WHERE M.SCHEME_CODE = " + dbConn.ParamSyntax + "SCHEME_CODE and M.CLAIM_CODE = C.CODE ";
            sSql = sSql + "AND C.CATEGORY = 'MED' AND E.EMP_NO = " + dbConn.ParamSyntax + "EMP_NO ";
            sSql += "AND (C.IS_REQUEST_FORM IS NULL OR C.IS_REQUEST_FORM = 0) AND (C.IS_REQUEST_EXP_FORM IS NULL OR C.IS_REQUEST_EXP_FORM =0) ";

            if (!string.IsNullOrEmpty(sIgnorePrefixCode))
            {
                sSql = sSql + " AND [DESC] NOT LIKE " + dbConn.ParamSyntax + "IGNORE_PREFIX ";
                dicParam.Add("IGNORE_PREFIX", "%" + sIgnorePrefixCode + "%");
            }

            if (!string.IsNullOrEmpty(sHideClaimCodePrefix))
            {
                sSql = sSql + " AND [DESC] NOT LIKE " + dbConn.ParamSyntax + "HIDE_PREFIX ";
                dicParam.Add("HIDE_PREFIX", "%" + sHideClaimCodePrefix + "%");
            }

            if (bEnabledInActiveCode)
            {
                sSql += " AND (C.ISACTIVE = 1 OR C.ISACTIVE IS NULL) ";
            }

            // Company filtering applies only when the session enables it; MCODE must contain the
            // company code as a substring.
            if (EClaimSession.EnableClaimCodeByCompany && !string.IsNullOrEmpty(sCompany.Trim()))
            {
                sSql = sSql + " AND [MCODE] LIKE " + dbConn.ParamSyntax + "COMPANY ";
                dicParam.Add("COMPANY", "%" + sCompany.Trim() + "%");
            }

            // Applies only when all four measures are supplied. Depending on the scheme row's
            // RANGE_TYPE, the employee's age, years of service, anniversary or contract months is
            // matched against a MEDTBL band with BETWEEN [FROM] AND [TO], and the band's MAX_CLAIM
            // must be above 0. Example: age 35 with an 'AGE' band from 30 to 39 and a MAX_CLAIM of
            // 500 keeps the code. When no band matches, the comparison with NULL is not true and
            // the code is dropped; any other RANGE_TYPE falls to ELSE 1 and is kept.
            if (EClaimSession.RangeEntitlement && iAge != null && iServiceYear != null && iAnniversary != null && iContractMonth != null)
            {
                sSql = sSql + "AND 0 < CASE M.RANGE_TYPE WHEN 'AGE' THEN (SELECT MAX_CLAIM FROM MEDTBL WHERE TRNNO=M.TRNNO AND " + iAge + " BETWEEN [FROM] AND [TO]) WHEN 'SERVICE_YEAR' THEN (SELECT MAX_CLAIM FROM MEDTBL WHERE TRNNO=M.TRNNO AND " + iServiceYear + " BETWEEN [FROM] AND [TO]) WHEN 'ANNIVERSARY' THEN (SELECT MAX_CLAIM FROM MEDTBL WHERE TRNNO=M.TRNNO AND " + iAnniversary + " BETWEEN [FROM] AND [TO]) WHEN 'CONTRACT' THEN (SELECT MAX_CLAIM FROM MEDTBL WHERE TRNNO=M.TRNNO AND " + iContractMonth + " BETWEEN [FROM] AND [TO]) ELSE 1 END";
            }


            sSql += " ORDER BY C.[DESC] ";

            if (dbConn.OpenTable(sSql, false, "dtGetClaimFlowInfo", dicParam))
            {
                oReturn = dbConn.dbDataSet.Tables["dtGetClaimFlowInfo"].ToCollection<eSolution.eClaim.Core.ClaimCodeItem>();
            }

            return oReturn;
        }

        /// <summary>
        /// Returns COMPANY_CODE, or an empty string when the scalar call fails.
        /// </summary>
        public string GetEmpCompany(ref DbUtil.DbConnect dbConn, string sEmpNo)
        {
            var dicParam = new Dictionary<string, object>
            {
                { "EMP_NO", sEmpNo.Trim() }
            };
            var sSql = @"SELECT COMPANY_CODE FROM EMPLOYEE WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
            var sResult = string.Empty;

            return dbConn.ExecuteScalar(sSql, false, ref sResult, dicParam) ? sResult : string.Empty;
        }

        /// <summary>
        /// Accepts only TRANS_CODE1, TRANS_CODE2 or OTTYPE. OTTYPE takes the 1.5-rate row with
        /// status 'C' from the latest YEAR; any other name leaves the statement empty.
        /// </summary>
        public string GetOtType(ref DbUtil.DbConnect dbConn, string prmFieldName)
        {
            var sSql = "";

            if (prmFieldName == "TRANS_CODE1" || prmFieldName=="TRANS_CODE2")
            {
                sSql = "SELECT " + prmFieldName + " FROM PAYPARA";
            }
            else if (prmFieldName == "OTTYPE")
            {
                sSql = "SELECT TOP 1 OTTYPE FROM PPARA_OT WHERE OT_STATUS='C' AND OT_RATE=1.5 ORDER BY YEAR DESC";
            }

            var dicParam = new Dictionary<string, object>();

            var sResult = string.Empty;

            return dbConn.ExecuteScalar(sSql, false, ref sResult, dicParam) ? sResult : string.Empty;
        }

        /// <summary>
        /// Adds up this month's OT hours for the employee, from MEDICAL rows whose claim code uses
        /// the given template and whose STRING4 is 'OT'. intType picks the approval state: 1
        /// approved, 0 rejected, -1 pending, 2 approved or pending; any other value applies no
        /// approval filter. A non-empty trans_no limits the sum to that transaction.
        /// </summary>
        public double GetOtHours(ref DbUtil.DbConnect dbConn, string prmEmpNo, int intType = 1, string trans_no = "")
        {
            var dicParam = new Dictionary<string, object>
            {
                { "EMPCODE", prmEmpNo }
            };

            // The tables are read under the quoted names "MEDICAL.ADT" and "CODE.ADT", aliased
            // back to MEDICAL and CODE so the conditions below can use them.
            var sSql = @"SELECT SUM(MEDICAL.CURRENCY2) as OTHOURS FROM ""MEDICAL.ADT"" MEDICAL, ""CODE.ADT"" CODE WHERE MEDICAL.EMPCODE = " + dbConn.ParamSyntax + "EMPCODE";
            sSql += " and MEDICAL.MEDICAL_CODE=CODE.CODE";
            sSql += " and CODE.CATEGORY='MED'";
            sSql += " and UPPER(CODE.TEMPLATE_FILE)='VALROBEX_OT_RD_PH'";
            sSql += " and (STRING4='OT')";
            sSql += " and LEFT(CAST(MEDICAL_DATE AS SQL_VARCHAR),7) = (SELECT LEFT(CAST(NOW() AS SQL_VARCHAR),7) FROM System.IOTA) ";

            if (intType == 1)
                sSql += " and (MEDICAL.claim_approved = 1) ";
            else if (intType == 0)
                sSql += " and MEDICAL.claim_approved = 0 ";
            else if (intType == -1)
                sSql += " and (MEDICAL.claim_approved IS NULL)  ";
            else if (intType == 2)
                sSql += "and (MEDICAL.claim_approved = 1 or MEDICAL.claim_approved IS NULL)";

            if (!string.IsNullOrEmpty(trans_no))
            {
                sSql = sSql + " and (MEDICAL.trans_no = " + dbConn.ParamSyntax + "TRANS_NO)";
                dicParam.Add("TRANS_NO", trans_no);
            }

            var dOthours = 0.0;
            return dbConn.ExecuteScalar(sSql, false, ref dOthours, dicParam) ? dOthours : 0;
        }

        /// <summary>
        /// Adds up this month's approved or pending OT hours for the employee who owns trans_no,
        /// and also counts that transaction itself whatever its approval state. The employee is
        /// found from the transaction's own 'OT' record, so nothing is summed when none exists.
        /// </summary>
        public double GetOtHours(ref DbUtil.DbConnect dbConn, string trans_no)
        {
            var sSql = @"SELECT SUM(MEDICAL.CURRENCY2) as OTHOURS FROM MEDICAL, CODE 
                       WHERE  MEDICAL.MEDICAL_CODE=CODE.CODE and CODE.CATEGORY='MED'
                      and UPPER(CODE.TEMPLATE_FILE)='VALROBEX_OT_RD_PH' and (STRING4='OT') and
                      LEFT(CAST(MEDICAL_DATE AS SQL_VARCHAR),7) = (SELECT LEFT(CAST(NOW() AS SQL_VARCHAR),7)
                      FROM System.IOTA) and (MEDICAL.claim_approved = 1 or MEDICAL.claim_approved IS NULL or medical.trans_no = {0}TRANS_NO)
					  and medical.empcode = (select top 1 empcode from medical where trans_no = {0}TRANS_NO2 AND STRING4 = 'OT')";

            // One format call puts ParamSyntax in front of both placeholder names.
            sSql = string.Format(sSql, dbConn.ParamSyntax);
            
            // The same value is bound twice, once under each placeholder name.
            var dicParam = new Dictionary<string, object>
            {
                { "TRANS_NO", trans_no },
                { "TRANS_NO2", trans_no }
            };

            var dOthours = 0.0;
            return dbConn.ExecuteScalar(sSql, false, ref dOthours, dicParam) ? dOthours : 0;
        }

        /// <summary>
        /// Returns the employee's stored mileage from clm_mileage, or 0 when the scalar call fails.
        /// </summary>
        public double GetMileage(ref DbUtil.DbConnect dbConn, string emp_no)
        {
            string sSql = @"SELECT mileage from clm_mileage WHERE(EMP_no = {0}EMP_NO)";
            sSql = string.Format(sSql, dbConn.ParamSyntax);
            var dicParam = new Dictionary<string, object>
            {
                { "EMP_NO", emp_no }
            };

            var dOthours = 0.0;
            return dbConn.ExecuteScalar(sSql, false, ref dOthours, dicParam) ? dOthours : 0;
        }

        /// <summary>
        /// Despite being a read, this first adds a clm_mileage row with mileage 0 for each employee
        /// who has termination_status 'F' or a termination date after today and has no row yet. The
        /// insert must come first so that the join that follows lists those employees too.
        /// </summary>
        public DataTable GetMileage(ref DbUtil.DbConnect dbConn)
        {
            string sSql = @" insert into clm_mileage				 
                    select emp_no,0 from employee where (termination_status = 'F' or termination_date > CURDATE() ) and emp_no not in (select emp_no from clm_mileage)";
            dbConn.ExecuteNonQuery(sSql, false);

            sSql = "SELECT m.emp_no,emp_name,mileage  FROM employee e, CLM_MILEAGE m  where e.emp_no = m.emp_no ORDER BY EMP_NAME";
            var dt = new DataTable("mileage");

            dbConn.OpenTable(sSql, ref dt);
            return dt;
        }

        /// <summary>
        /// Writes the values straight into the SQL text. Single quotes in emp_no are doubled, so
        /// A'B becomes A''B. A blank mileage becomes 0; otherwise it is converted to a number and
        /// printed with the invariant culture, so "12.5" is written as 12.5 with a dot.
        /// </summary>
        public void UpdateMileage(ref DbUtil.DbConnect dbConn, string emp_no, string mileage)
        {
            string sSql = @"update clm_mileage set mileage = {1} where emp_no = '{0}'";
            sSql = string.Format(sSql, (emp_no ?? string.Empty).Replace("'", "''"),
                (mileage.Trim()==""?"0":mileage.Trim().ToDouble().ToString(CultureInfo.InvariantCulture)));
            dbConn.ExecuteNonQuery(sSql, false);
        }

        public bool IsFinanceUser(ref DbUtil.DbConnect dbConn, string sEmpNo)
        {
            string sSql = "select * from E_SETUP0 where CATEGORY='eClaim' and PARAM=" + dbConn.ParamSyntax + "PARAM";
            var dicParam = new Dictionary<string, object>
            {
                { "PARAM", sEmpNo + "@fin" }
            };
            var dt = dbConn.OpenTable(sSql, false, "dtFinanceUser", dicParam) ? dbConn.dbDataSet.Tables["dtFinanceUser"] : null;
            return dt != null && dt.Rows.Count > 0;
        }

        /// <summary>
        /// Placements come back sorted by START_DATE, then END_DATE; GetEmpPlacementActive relies
        /// on that order. A failed query returns an empty table, not null.
        /// </summary>
        public DataTable GetEmpPlacement(ref DbUtil.DbConnect dbConn, string sEmpNo)
        {
            string sSql = "select * from EMP_PLACEMENT where EMP_NO=" + dbConn.ParamSyntax + "EMP_NO order by START_DATE, END_DATE";
            var dicParam = new Dictionary<string, object>
            {
                { "EMP_NO", sEmpNo }
            };
            return dbConn.OpenTable(sSql, false, "dtEmpPlacement", dicParam) ? dbConn.dbDataSet.Tables["dtEmpPlacement"] : new DataTable();
        }
        /// <summary>
        /// Returns at most one row: the placement whose START_DATE..END_DATE range, both ends
        /// included, contains dtDate, which defaults to today when MinValue is passed. When there
        /// are no placements, the empty table is returned unchanged.
        /// </summary>
        public DataTable GetEmpPlacementActive(ref DbUtil.DbConnect dbConn, string sEmpNo, DateTime dtDate)
        {
            //check emp placement
            var dt = GetEmpPlacement(ref dbConn, sEmpNo);
            if (dt == null || dt.Rows.Count == 0) return dt;

            dtDate = dtDate == DateTime.MinValue ? DateTime.Today : dtDate;

            //find active placement
            dt = new DataView(dt) { RowFilter = "#" + dtDate.ToString("MM/dd/yyyy") + "# >= START_DATE and #" + dtDate.ToString("MM/dd/yyyy") + "# <= END_DATE" }.ToTable();

            //if there are several records - get the last record
            if (dt.Rows.Count > 0)
            {
                // Because the rows are sorted by START_DATE, the last match is the placement that
                // started most recently. Example: ranges of Jan to Dec and Jun to Aug both contain
                // July, and the Jun to Aug row is kept.
                dt = (new DataRow[] { dt.Rows[dt.Rows.Count - 1] }).CopyToDataTable();
            }
            return dt;
        }

        /// <summary>
        /// Returns the trimmed BENEFIT_SCHEME of the active placement, or null when none is active.
        /// </summary>
        public string GetEmpPlacementBenefitScheme(ref DbUtil.DbConnect dbConn, string sEmpNo, DateTime dtDate)
        {
            var dt = GetEmpPlacementActive(ref dbConn, sEmpNo, dtDate);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["BENEFIT_SCHEME"].ToString().Trim();
            }
            return null;
        }
        /// <summary>
        /// Sets dtStart and dtEnd from the active placement; when none is active, both keep the
        /// values the caller passed in.
        /// </summary>
        public void GetEmpPlacementPeriod(ref DbUtil.DbConnect dbConn, string sEmpNo, DateTime dtDate, ref DateTime dtStart, ref DateTime dtEnd)
        {
            var dt = GetEmpPlacementActive(ref dbConn, sEmpNo, dtDate);
            if (dt != null && dt.Rows.Count > 0)
            {
                dtStart = dt.Rows[0]["START_DATE"].ToDateTime();
                dtEnd = dt.Rows[0]["END_DATE"].ToDateTime();
            }
        }

        /// <summary>
        /// A placement's scheme is used only when RangeEntitlement is on; an empty or null result
        /// falls back to BenefitSchemeAdapter's employee-level scheme. The returned value is
        /// trimmed.
        /// </summary>
        public string GetEmpBenefitScheme(ref DbUtil.DbConnect dbConn, string sEmpNo, DateTime dtDate)
        {
            var sResult = string.Empty;
            
            //check placement
            if (EClaimSession.RangeEntitlement)
            {
                sResult = GetEmpPlacementBenefitScheme(ref dbConn,sEmpNo, dtDate);
            }

            //by default get from employee table
            if (string.IsNullOrEmpty(sResult))
            {
                sResult = new BenefitSchemeAdapter().GetEmpBenefitScheme(ref dbConn, sEmpNo);
            }

            return sResult.Trim();
        }
    }
}

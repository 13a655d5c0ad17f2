/*
 * Builds and runs SQL against claim records for general-ledger work. Get(LedgerParam, ...) reads
 * approved claims joined to employee data and code descriptions, narrowed by the caller's role and
 * the parameter's filters. LockPeriod stamps a period and cycle onto approved claims that have
 * none yet, and Get can later filter on those values. The string Get looks up an account code for
 * a company, claim and sub-claim, and the access-date methods read a start~end window from the
 * claim token to decide whether export is allowed today. Both SQL methods wrap database failures
 * in a CustomException marked as a data access failure, store it on the manager and rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Ledgers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;


namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class GlManager : BaseManager
    {
        /// <summary>
        /// SortBy is used only if it is one word of letters, digits or underscores, optionally
        /// followed by whitespace and asc or desc, in any case. For example "EMP_NAME desc"
        /// matches, but "EMP_NAME, X" does not, and Get then adds no order by.
        /// </summary>
        private static readonly Regex SortByPattern = new Regex(@"^[A-Za-z0-9_]+(\s+(asc|desc))?$", RegexOptions.IgnoreCase);

        #region Constructors

        public GlManager(CredentialToken credentialToken) : base(credentialToken) { }

        public GlManager(CredentialToken credentialToken, ClaimToken claimToken) : base(credentialToken, claimToken) { }

        #endregion


        #region Methods

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, so O'Neil
        /// becomes O''Neil. A null value stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public DataTable Get(LedgerParam prm, string tableName = null, string xml = null)
        {
            // When the GL XML file exists, its EMPLOYEE column list decides which employee fields
            // are selected. Otherwise a fixed list of twelve EMP columns is used.
            var columns = GlUtil.IsGlFileExist(xml)
                ? GlUtil.GetGlColumns("EMPLOYEE", xml)
                : new List<string> {
                    "EMP.EMP_NO", "EMP.EMP_NAME", "EMP.EMP_ALIAS", "EMP.COMPANY_CODE",
                    "EMP.COST_CENTRE_CODE", "EMP.JOB_GRADE_CODE", "EMP.DEPARTMENT_CODE", "EMP.LOCATION_CODE",
                    "EMP.SECTION_CODE", "EMP.BRANCH_CODE", "EMP.CATEGORY_CODE", "EMP.OCCUPATION_CODE"
            };
            // The {0} placeholder receives the employee columns. Every later filter is appended as
            // "and ..." after the where clause, so only approved claims are ever read.
            var strQuery = "select MED.*,{0}" +
                                 "CCOM.[DESC] AS COMPANY_CODE_DESC," +
                                 "CCST.[DESC] AS COST_CENTRE_CODE_DESC," +
                                 "CJOB.[DESC] AS JOB_GRADE_CODE_DESC," +
                                 "CDEP.[DESC] AS DEPARTMENT_CODE_DESC," +
                                 "CLOC.[DESC] AS LOCATION_CODE_DESC," +
                                 "CSEC.[DESC] AS SECTION_CODE_DESC, " +
                                 "CBRH.[DESC] AS BRANCH_CODE_DESC," +
                                 "CCAT.[DESC] AS CATEGORY_CODE_DESC," +
                                 "COCU.[DESC] AS OCCUPATION_CODE_DESC" +
                            " from MEDICAL MED" +
                            " inner join EMPLOYEE EMP on (MED.EMPCODE=EMP.EMP_NO)" +
                            " left join CODE CCOM on (EMP.COMPANY_CODE=CCOM.CODE) and (CCOM.CATEGORY='COM')" +
                            " left join CODE CCST on (EMP.COST_CENTRE_CODE=CCST.CODE) and (CCST.CATEGORY='CST')" +
                            " left join CODE CJOB on (EMP.JOB_GRADE_CODE=CJOB.CODE) and (CJOB.CATEGORY='JOB')" +
                            " left join CODE CDEP on (EMP.DEPARTMENT_CODE=CDEP.CODE) and (CDEP.CATEGORY='DEP')" +
                            " left join CODE CLOC on (EMP.LOCATION_CODE=CLOC.CODE) and (CLOC.CATEGORY='LOC')" +
                            " left join CODE CSEC on (EMP.SECTION_CODE=CSEC.CODE) and (CSEC.CATEGORY='SEC')" +
                            " left join CODE CBRH on (EMP.BRANCH_CODE=CBRH.CODE) and (CBRH.CATEGORY='BRH')" +
                            " left join CODE CCAT on (EMP.CATEGORY_CODE=CCAT.CODE) and (CCAT.CATEGORY='CAT')" +
                            " left join CODE COCU on (EMP.OCCUPATION_CODE=COCU.CODE) and (COCU.CATEGORY='OCU')" +
                          " where MED.CLAIM_APPROVED=1 ";
            // A trailing comma is added so the joined list runs into the CCOM description column.
            // For example ["EMP.EMP_NO","EMP.EMP_NAME"] gives "EMP.EMP_NO,EMP.EMP_NAME,". An empty
            // list adds nothing.
            strQuery = string.Format(strQuery, columns.Count > 0 
                ? string.Join(",", columns.ToArray()) + "," 
                : "");
            // Only the grouping entry keyed "COM" is used, and its values become a company IN list
            // further down.
            var companyFilter = prm.MapFieldGrouping.Exists(x => x.Key.Equals("COM"))
                ? prm.MapFieldGrouping.Find(x => x.Key.Equals("COM")).Values
                : null;
            // The role query for the "claim" module is turned into a SQL expression on the EMP
            // alias. When the role has no such code, this restriction is not added.
            var exp = ClaimToken.Role.GetRoleQueryCode(CredentialToken.Role, "claim");

            if (!string.IsNullOrEmpty(exp))
            {
                strQuery += "and (" + new QueryManager(CredentialToken).GetExpression(exp, "EMP") + ") ";
            }

            if (!string.IsNullOrEmpty(prm.EmpNo))
            {
                strQuery += "and MED.EMPCODE='" + EscapeSql(prm.EmpNo) + "' ";
            }

            if (companyFilter != null && companyFilter.Count > 0)
            {
                strQuery += "and EMP.COMPANY_CODE in ('" + string.Join("','", companyFilter.Select(EscapeSql)) + "') ";
            }

            if (!string.IsNullOrEmpty(prm.ClaimCode))
            {
                // A comma-separated claim code becomes an IN list, so "A,B" gives in ('A','B').
                // Each piece is used exactly as split, without trimming.
                if (prm.ClaimCode.Contains(","))
                    strQuery += "and MED.MEDICAL_CODE in ('" + string.Join("','", prm.ClaimCode.Split(',').Select(EscapeSql).ToArray()) + "') ";
                else
                    strQuery += "and MED.MEDICAL_CODE='" + EscapeSql(prm.ClaimCode) + "' ";
            }

            // PERIOD_TO_TRANSFER and CYCLE are the columns LockPeriod writes, so these filters
            // select claims locked into a given period and cycle.
            if (!string.IsNullOrEmpty(prm.Period))
            {
                strQuery += "and PERIOD_TO_TRANSFER='" + EscapeSql(prm.Period) + "' ";
            }

            if (!string.IsNullOrEmpty(prm.Cycle))
            {
                strQuery += "and CYCLE ='" + EscapeSql(prm.Cycle) + "' ";
            }

            // A date range applies only when both ends are given. Approval dates are compared at
            // day precision and both ends are included.
            if (prm.StartDate != null && prm.EndDate!=null)
            {
                strQuery += " and (MED.APPROVED_DATE>='" + Extensions.ToDateTime(prm.StartDate).ToString("yyyy-MM-dd") +
                    "' and MED.APPROVED_DATE<='" + Extensions.ToDateTime(prm.EndDate).ToString("yyyy-MM-dd") + "') ";
            }
            // Submission times are compared to the second, using the full timestamp of each bound.
            if (prm.SubmissionStartDate != null && prm.SubmissionEndDate != null)
            {
                strQuery += " and (MED.SUBMITTED_DATETIME>='" + Extensions.ToDateTime(prm.SubmissionStartDate).ToString("yyyy-MM-dd HH:mm:ss") +
                    "' and MED.SUBMITTED_DATETIME<='" + Extensions.ToDateTime(prm.SubmissionEndDate).ToString("yyyy-MM-dd HH:mm:ss") + "') ";
            }
            if (!string.IsNullOrEmpty(prm.SortBy) && SortByPattern.IsMatch(prm.SortBy))
            {
                // The sort text is always prefixed with EMP., so it must name an employee column.
                strQuery += " order by EMP." + prm.SortBy;
            }

            DataTable dt;
            try
            {
                dt = new BaseHandler(CredentialToken).Open(strQuery, tableName);
            }
            catch (Exception ex)
            {
                CustomException = new Lorrerex.Shared.Items.CustomException { Exception = ex, ExceptionType = Lorrerex.Shared.Items.ExceptionType.DataAccessFailure };
                throw CustomException;
            }

            return dt;
        }

        /// <summary>
        /// Looks up the GL account code for a company, claim code and sub-claim through the GL
        /// mapping query. It returns the first row's trimmed ACCOUNT_CODE, or an empty string when
        /// nothing matches.
        /// </summary>
        public string Get(string company, string claimCode, string subClaim)
        {
              var param = new GlMappingParam();
              param.Query.ClaimCode = claimCode;
              param.Query.SubClaim = subClaim;
              param.Query.Company = company;

              var dt = Get<GlMappingEntity>(param);
              return dt != null && dt.Rows.Count > 0
                  ? Extensions.ToTrim(dt.Rows[0]["ACCOUNT_CODE"])
                  : string.Empty;
        }

        /// <summary>
        /// Expects the claim token's GlAccessDateRange in the form "start~end" and returns those
        /// two dates. It returns null when the setting is empty or has no '~'. Any parts after the
        /// second are ignored.
        /// </summary>
        public List<DateTime> GetGlAccessDateRange()
        {
            if (!string.IsNullOrEmpty(ClaimToken.GlAccessDateRange))
            {
                var dts = new List<DateTime>();
                var tempArr = ClaimToken.GlAccessDateRange.Split('~');
                if (tempArr.Length > 1)
                {
                    dts.Add(Extensions.ToDateTime(tempArr[0]));
                    dts.Add(Extensions.ToDateTime(tempArr[1]));
                    return dts;
                }
            }
            return null;
        }

        public bool IsAllowToExport()
        {
            var dates = GetGlAccessDateRange();
            // Export is allowed only while today's date lies between the two range dates, both
            // ends included. Times of day are ignored.
            return dates != null && dates.Count > 1 && (DateTime.Now.Date >= dates[0].Date && DateTime.Now.Date <= dates[1].Date);
        }

        /// <summary>
        /// Locks approved claims whose approval date falls in the range into a period and cycle,
        /// and returns the number of rows updated.
        /// </summary>
        public int LockPeriod(DateTime startDate, DateTime endDate, string period, string cycle)
        {
            var actionDetails = new Dictionary<string, object>
            {
                {"Approval Status", "Approved"},
                {"Approval Start Date", startDate.ToString("dd/MM/yyyy")}, 
                {"Approval End Date", endDate.ToString("dd/MM/yyyy")}, 
                {"Period", period},
                {"Cycle", cycle}
            };
            // The action log entry is written before the update runs, so it exists even if the
            // update then fails.
            new ActionManager(CredentialToken).Insert("Lock Period Cycle", actionDetails);

            // Only approved claims with a null or empty PERIOD_TO_TRANSFER are changed. Running
            // this again over the same dates leaves already-locked claims with their first period
            // and cycle.
            var strQuery = "update MEDICAL set " +
                "PERIOD_TO_TRANSFER='" + EscapeSql(period) + "', " + 
                "CYCLE='" + EscapeSql(cycle) + "' " +
                          "where " +
                          "CLAIM_APPROVED=1 " +
                          "and (PERIOD_TO_TRANSFER is null or PERIOD_TO_TRANSFER='') " +
                          "and APPROVED_DATE>='" + startDate.ToString("yyyy-MM-dd") + 
                          "' and APPROVED_DATE<='" + endDate.ToString("yyyy-MM-dd") + "' ";
            try
            {
                return new BaseHandler(CredentialToken).ExecuteNonQuery(strQuery);
            }
            catch (Exception ex)
            {
                CustomException = new Lorrerex.Shared.Items.CustomException { Exception = ex, ExceptionType = Lorrerex.Shared.Items.ExceptionType.DataAccessFailure };
                throw CustomException;
            }
        }
        #endregion
    }
}

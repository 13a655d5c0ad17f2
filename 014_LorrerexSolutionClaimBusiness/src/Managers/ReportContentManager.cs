/*
 * Builds and runs SQL report queries over claim or travel-request rows (alias M), joined to
 * employees and code tables. Each public method takes a select list from GetFields, a FROM clause
 * of joins from GetTables and a WHERE clause from GetQueries. It may add its own pieces, fills
 * everything into one "select distinct … from … where … order by …" template and opens it through
 * the inherited Open. Most quoted filter values go through Escape and the date column name goes
 * through EscapeName as the text is built. A failure while opening is wrapped in a CustomException
 * marked as SQL, stored on the inherited CustomException property and rethrown.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Business.Reports;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;

#endregion

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class ReportContentManager : BaseManager
    {
        public ReportContentManager(CredentialToken credentialToken) : base(credentialToken){}

        public ReportContentManager(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        /// <summary>
        /// Returns the claim report as a table named DATA, sorted by employee name and then
        /// transaction number, using the three builders' output with nothing added.
        /// </summary>
        public DataTable GetClaimReport(ReportParam prm)
        {
            string fields = GetFields(prm);

            string table = GetTables(prm);

            string queries = GetQueries(prm);

            // distinct removes rows that come out identical after the joins; {3} takes the
            // order-by list.
            string queryStmt = @"select distinct {0} from {1} where {2} order by {3}";

            queryStmt = string.Format(queryStmt, fields, table, queries, "E.EMP_NAME,M.TRANS_NO ");

            try
            {
                return Open(queryStmt, "DATA");
            }
            catch (Exception ex)
            {
                // The wrapper keeps the caught exception inside it and is left on the
                // CustomException property as well as being thrown.
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.SQL };
                throw CustomException;
            }
        }

        /// <summary>
        /// Extends the claim report with per-claim-code columns from a template, mapping codes, the
        /// GL vendor code and a GL account, and sorts by claim code and sub code before employee
        /// and transaction.
        /// </summary>
        public DataTable GetDataDump(ReportParam prm)
        {
            string fields = GetFields(prm);

            // Template columns are added only when the token names a template; the name read is
            // the token value with "_DD" appended, so "X" becomes "X_DD".
            if (!string.IsNullOrEmpty(ClaimToken.DataDumpReportXml))
            {
                string dataDumpReportXml = ClaimToken.DataDumpReportXml + "_DD";
                // Only the first table of the template set is used, and each of its rows must have
                // CODE, FIELD and NEWFIELD values.
                DataTable tbl = TemplateUtil.GetReportTemplateSet(dataDumpReportXml).Tables[0];
                // Each template row adds one column holding its FIELD value only on rows whose
                // MEDICAL_CODE equals its CODE, and null on others. Every added column starts with
                // a comma, since the fields before it end without one.
                fields = tbl.Rows.Cast<DataRow>().Aggregate(fields, (current, row) => current + ",case M.MEDICAL_CODE when '" + row["CODE"] + "' then M." + row["FIELD"] + " end as " + row["NEWFIELD"]);
            }
            // GetFields and any template columns end without a trailing comma, so this text
            // supplies the comma itself.
            fields += ",MCST.MAPCODE AS TRANS_MAPCODE,ECST.MAPCODE AS EMP_MAPCODE,GLE.VENDOR_CODE";
            // isnull takes the sub-claim mapping (GL1) first and falls back to the claim-code
            // mapping (GL2); both aliases are joined just below.
            fields += ",isnull(GL1.ACCOUNT_CODE, GL2.ACCOUNT_CODE) as GL_ACCOUNT_CODE,isnull(GL1.ACCOUNT_DESC, GL2.ACCOUNT_DESC) as GL_ACCOUNT_DESC";
            string table = GetTables(prm);
            // Each appended join ends in a space so the next piece can follow directly. GetTables
            // ends its own text with a newline, so nothing is needed before this one.
            table += "left join CLM_GL_EMP_MAPPING GLE on (E.EMP_NO=GLE.EMP_NO) ";
            // GL2 matches only rows with no sub code. A row with sub code S and no GL1 entry for S
            // therefore gets null account columns rather than the claim-code mapping.
            table += "left outer join CLM_GL_MAPPING GL1 on GL1.SUB_CLAIM=M.SUBCODE left outer join CLM_GL_MAPPING GL2 on GL2.CLAIM_CODE=M.MEDICAL_CODE and M.SUBCODE is null ";
            string queries = GetQueries(prm);

            string queryStmt = @"select distinct {0} from {1} where {2} order by {3}";

            queryStmt = string.Format(
                queryStmt,
                fields,
                table,
                queries,
                "M.MEDICAL_CODE,M.SUBCODE,E.EMP_NAME,M.TRANS_NO ");

            try
            {
                return Open(queryStmt, "DATA");
            }
            catch (Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.SQL };
                throw CustomException;
            }
        }

        /// <summary>
        /// Returns the shared report under the caller's table name. For travel-request reports it
        /// also joins the detail table and can filter on travel type and destination.
        /// </summary>
        public DataTable GetTravelRequest(ReportParam prm, string tableName)
        {
            string fields = GetFields(prm);

            string table = GetTables(prm);

            if (prm.IsQueryTravelRequestReport)
            {
                // GetQueries uses the DET alias for its sub-claim filter when
                // IsQueryTravelRequestReport is set, so this join has to be present whenever that
                // flag is on.
                table += "left join TRV_TRANS_DTL DET on (M.TRANS_NO=DET.TRANS_NO) ";
            }

            string queries = GetQueries(prm);
            // GetQueries ends its last condition with a newline and puts no "and" at the end, so
            // each extra condition here starts with "and" itself and ends with a space.
            if (prm.IsQueryTravelRequestReport)
            {
                if (!string.IsNullOrEmpty(prm.TravelType))
                {
                    queries += "and (M.TRAVEL_TYPE='" + Escape(prm.TravelType) + "') ";
                }

                if (!string.IsNullOrEmpty(prm.Destination))
                {
                    queries += "and (M.DESTINATION='" + Escape(prm.Destination) + "') ";
                }
            }
            string orderByField = "M.MEDICAL_CODE,E.EMP_NAME,M.TRANS_NO ";
            string queryStmt = @"select distinct {0} from {1} where {2} order by {3}";

            queryStmt = string.Format(queryStmt, fields, table, queries, orderByField);

            try
            {
                return Open(queryStmt, tableName);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.SQL };
                throw CustomException;
            }
        }

        /// <summary>
        /// Builds the select list with no trailing comma, so callers add columns by starting with a
        /// comma. For travel-request reports it leaves out the cost-centre and sub-claim columns,
        /// whose MCST and CSUB joins GetTables also omits.
        /// </summary>
        private string GetFields(ReportParam prm)
        {
            string fields = @"E.EMP_NO,E.EMP_NAME,E.EMP_ALIAS,E.COMPANY_CODE,E.DIVISION_CODE,E.CATEGORY_CODE,E.TERMINATION_DATE,";
            if (!prm.IsQueryTravelRequestReport)
                fields += "M.COST_CENTRE as COST_CENTRE_CODE,MCST.[DESC] as MEDCST_DESCRIPTION,";
            // This DbType test matches the one in GetTables: on "SQL", CCOM is the Companies table
            // with a CompanyName column, otherwise it is the CODE table with a DESC column.
            if (base.CredentialToken.DbType == "SQL")
                fields += "CCOM.[CompanyName] as COMPANY_DESCRIPTION,";
            else
                fields += "CCOM.[DESC] as COMPANY_DESCRIPTION,";
            // NET_AMOUNT is always 0.00 in the result.
            fields += @"M.*,0.00 as NET_AMOUNT,";
            // The branches are tested in order. Approved flag 1 gives "Approved" and 0 gives
            // "Rejected". Otherwise, no STATUS gives "Draft", any STATUS_CODE gives "Withdrawn",
            // and the rest give "Pending [status]". For example, flag null, STATUS " L2 " and no
            // STATUS_CODE give "Pending [L2]".
            fields += "case when M.CLAIM_APPROVED=1 then 'Approved' when M.CLAIM_APPROVED=0 then 'Rejected' when M.STATUS is null then 'Draft' when M.STATUS_CODE is not null then 'Withdrawn'else 'Pending' + ' [' + ltrim(rtrim(M.STATUS)) +']' end as CLAIM_STATUS,";
            fields += "CDEP.CODE as DEPARTMENT_CODE,CDEP.[DESC] as DEP_DESCRIPTION,ECST.CODE as EMP_COST_CENTRE_CODE,ECST.[DESC] as EMPCST_DESCRIPTION,CMED.[DESC] as MED_DESCRIPTION";

            if (!prm.IsQueryTravelRequestReport)
                fields += ",CSUB.[DESC] as SUB_DESCRIPTION";

            return fields;
        }

        /// <summary>
        /// Builds the FROM clause starting from the caller's table as alias M, ending each piece
        /// with a newline. Employee filters are added as extra conditions on the EMPLOYEE inner
        /// join, where they act the same as WHERE conditions.
        /// </summary>
        private string GetTables(ReportParam prm)
        {
            string table = prm.TableName + " M \n";

            // For a supervisor, only rows with an approval record for the current user are kept.
            // LINK_ID is matched to ID when ReportValue is "TravelRequest" and to DATE_SERIALNUM
            // otherwise.
            if (prm.Actor.IsSup)
            {
                table += @"join (select distinct LINK_ID from CLM_APPROVAL where FLOW='{0}' and EMP_NO='" +
                         base.CredentialToken.UserId.ToReplace() + "' ) A on M.[";
                if (prm.ReportValue == "TravelRequest")
                    table += "ID";
                else
                    table += "DATE_SERIALNUM";
                table += "] =A.[LINK_ID] \n";
                // {0} is filled with the approval flow, "travelrequest" or "claim". Formatting
                // happens before anything else is appended, so braces in later text are left
                // alone.
                table = string.Format(table, prm.IsQueryTravelRequestReport ? "travelrequest" : "claim");
            }

            table += "inner join EMPLOYEE E on M.[EMPCODE]=E.[EMP_NO] \n";

            // A comma in EmpNo switches to an IN list, so "A1,B2" becomes in ('A1','B2') and "A1"
            // becomes ='A1'. The pieces are not trimmed, so "A1, B2" keeps the space before B2.
            if (!string.IsNullOrEmpty(prm.EmpNo))
            {
                if (prm.EmpNo.Contains(","))
                    table += "and E.[EMP_NO] in ('" + string.Join("','", prm.EmpNo.Split(',').Select(Escape)) + "') \n";
                else
                    table += "and E.[EMP_NO]='" + Escape(prm.EmpNo) + "' \n";
            }

            // Only these two cutoff fields add a condition: an employee stays if the field is null
            // or on or after the login date. Any other value adds nothing.
            switch (prm.CutOffDateField)
            {
                case "TERMINATION_DATE":
                    {
                        table += "and (E.[TERMINATION_DATE] is null or E.[TERMINATION_DATE]>='" +
                                 prm.LoginDate.ToDateTime().ToString("yyyy-MM-dd") + "') \n";
                        break;
                    }
                case "LAST_PAYMENT_DATE":
                    {
                        table += "and (E.[LAST_PAYMENT_DATE] is null or E.[LAST_PAYMENT_DATE]>='" +
                                 prm.LoginDate.ToDateTime().ToString("yyyy-MM-dd") + "') \n";
                        break;
                    }
            }

            if (!string.IsNullOrEmpty(prm.RoleQueryCode))
            {
                // The role expression is built against alias E and is added, in parentheses, only
                // when QueryManager returns a non-empty one.
                string expression = new QueryManager(CredentialToken).GetExpression(prm.RoleQueryCode, "E");
                if (!string.IsNullOrEmpty(expression))
                    table += "and (" + expression + ") \n";
            }

            // The inner joins on CMED, CCOM and CDEP drop any row whose claim, company or
            // department code has no matching entry.
            table += "inner join CODE CMED on M.[MEDICAL_CODE]=CMED.[CODE] and CMED.[CATEGORY]='MED' \n";
            if (!prm.IsQueryTravelRequestReport)
            {
                table += "left join CODE CSUB on M.[SUBCODE]=CSUB.[CODE] and CSUB.[CATEGORY]='SUB' \n";
                table += "left join CODE MCST on M.[COST_CENTRE]=MCST.[CODE] and MCST.[CATEGORY]='CST' \n";
            }

            if (base.CredentialToken.DbType == "SQL")
                table += "inner join Companies CCOM on E.[COMPANY_CODE]=CCOM.[CompanyCode] \n";
            else
                table += "inner join CODE CCOM on E.[COMPANY_CODE]=CCOM.[CODE] and CCOM.[CATEGORY]='COM' \n";

            table += "inner join CODE CDEP on E.[DEPARTMENT_CODE]=CDEP.[CODE] and CDEP.[CATEGORY]='DEP' \n";
            // The employee cost centre is a left join, so employees without one stay in the
            // result, with null ECST columns.
            table += "left join CODE ECST on E.[COST_CENTRE_CODE]=ECST.[CODE] and (ECST.[CATEGORY]='CST') \n";

            return table;
        }

        /// <summary>
        /// Collects WHERE conditions in a list and joins them with "and ". The first condition
        /// always excludes null or empty claim codes, so the result is never empty. Each condition
        /// ends in a newline or space so the joined text stays separated.
        /// </summary>
        private string GetQueries(ReportParam prm)
        {
            List<string> queries = new List<string>();

            queries.Add(@"M.[MEDICAL_CODE] is not null and M.[MEDICAL_CODE]<>'' 
");
            // A missing key leaves the list null; if a key appears more than once, Find returns
            // the first match.
            List<string> cpys =
                prm.MapFieldGrouping.Exists(x => x.Key.Equals("COM"))
                    ? prm.MapFieldGrouping.Find(x => x.Key.Equals("COM")).Values
                    : null;
            List<string> deps =
                prm.MapFieldGrouping.Exists(x => x.Key.Equals("DEP"))
                    ? prm.MapFieldGrouping.Find(x => x.Key.Equals("DEP")).Values
                    : null;
            List<string> csts =
                prm.MapFieldGrouping.Exists(x => x.Key.Equals("CST"))
                    ? prm.MapFieldGrouping.Find(x => x.Key.Equals("CST")).Values
                    : null;
            List<string> secs =
                prm.MapFieldGrouping.Exists(x => x.Key.Equals("SEC"))
                    ? prm.MapFieldGrouping.Find(x => x.Key.Equals("SEC")).Values
                    : null;
            List<string> divs =
                prm.MapFieldGrouping.Exists(x => x.Key.Equals("DIV"))
                    ? prm.MapFieldGrouping.Find(x => x.Key.Equals("DIV")).Values
                    : null;
            if (divs != null && divs.Count > 0)
                queries.Add(@"E.[DIVISION_CODE] in ('" + string.Join("','", divs.Select(Escape)) + @"') 
");
            if (cpys != null && cpys.Count > 0)
                queries.Add(@"E.[COMPANY_CODE] in ('" + string.Join("','", cpys.Select(Escape)) + @"') 
");
            if (deps != null && deps.Count > 0)
                queries.Add(@"E.[DEPARTMENT_CODE] in ('" + string.Join("','", deps.Select(Escape)) + @"') 
");
            if (csts != null && csts.Count > 0)
            {
                // When the claim token enables it, the cost-centre filter applies to the
                // transaction's own cost centre; otherwise it applies to the employee's.
                if (ClaimToken.EnableReportTransCostCentre)
                    queries.Add(@"M.[COST_CENTRE] in ('" + string.Join("','", csts.Select(Escape)) + @"') 
");
                else
                    queries.Add(@"E.[COST_CENTRE_CODE] in ('" + string.Join("','", csts.Select(Escape)) + @"') 
");
            }
            if (secs != null && secs.Count > 0)
                queries.Add(@"E.[SECTION_CODE] in ('" + string.Join("','", secs.Select(Escape)) + @"') 
");

            if (!string.IsNullOrEmpty(prm.ClaimCodes))
                queries.Add(@"M.[MEDICAL_CODE] in ('" + string.Join("','", prm.ClaimCodes.Split(',').Select(Escape)) + @"') 
");
            // In travel-request mode the sub code is read from the DET detail join. When claim
            // codes are also given, rows with a null sub code also pass, so a selected claim code
            // with no sub code still matches.
            if (!string.IsNullOrEmpty(prm.SubClaims))
            {
                string tbl = prm.IsQueryTravelRequestReport ? "DET" : "M";
                if (!string.IsNullOrEmpty(prm.ClaimCodes))
                    queries.Add("(" + tbl + ".[SUBCODE] is null or " + tbl + ".[SUBCODE] in ('" +
                                string.Join("','", prm.SubClaims.Split(',').Select(Escape)) + "')) \n");
                else
                    queries.Add(tbl + ".[SUBCODE] in ('" + string.Join("','", prm.SubClaims.Split(',').Select(Escape)) + "') \n");
            }

            // Status codes: D draft, P pending, A approved, R rejected, W withdrawn (STATUS_CODE
            // 'W'), ANP approved with no PERIOD_TO_TRANSFER. Any other value, including null, adds
            // no status filter.
            switch (prm.Status)
            {
                case "D":
                    {
                        queries.Add(@"M.[CLAIM_APPROVED] is null and M.[STATUS] is null 
");
                        break;
                    }
                case "P":
                    {
                        queries.Add(@"M.[CLAIM_APPROVED] is null and M.[STATUS] is not null 
");
                        break;
                    }
                case "A":
                    {
                        queries.Add(@"M.[CLAIM_APPROVED]=1 
");
                        break;
                    }
                case "R":
                    {
                        queries.Add(@"M.[CLAIM_APPROVED]=0 
");
                        break;
                    }
                case "W":
                    {
                        queries.Add(@"M.[CLAIM_APPROVED] is null and M.[STATUS_CODE] = 'W' 
");
                        break;
                    }
                case "ANP":
                    {
                        queries.Add(@"M.[CLAIM_APPROVED]=1 and M.[PERIOD_TO_TRANSFER] is null 
");
                        break;
                    }
            }

            // The period literal is the credential's Year followed directly by Period, so Year "Y"
            // and Period "03" give "Y03". A null Cycle becomes an empty-string comparison.
            if (!string.IsNullOrEmpty(prm.Period))
                queries.Add(@"M.[PERIOD_TO_TRANSFER]='" + CredentialToken.Year + Escape(prm.Period) + "' and M.[CYCLE]='" +
                            Escape(prm.Cycle) + @"' 
");

            // The date range applies only when StartDate is set; EndDate is then used as given.
            // Both bounds are written as yyyy-MM-dd with no time part and compared with the column
            // named by DateType.
            if (!prm.StartDate.Equals(DateTime.MinValue))
            {
                queries.Add(@"M.[" + EscapeName(prm.DateType) + "]>='" + prm.StartDate.ToDateTime().ToString("yyyy-MM-dd") + @"' 
");
                queries.Add(@"M.[" + EscapeName(prm.DateType) + "]<='" + prm.EndDate.ToDateTime().ToString("yyyy-MM-dd") + @"' 
");
            }

            // Choosing APPROVED_DATE as the date type also keeps only approved claims, even when
            // no date range is given.
            switch (prm.DateType)
            {
                case "APPROVED_DATE":
                    {
                        queries.Add(@"M.[CLAIM_APPROVED]=1 
");
                        break;
                    }
            }

            return string.Join("and ", queries);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a SQL string literal, so it's becomes
        /// it''s. Null is returned as null.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets so a name can sit inside [ ], so a]b becomes a]]b. Null is
        /// returned as null.
        /// </summary>
        private static string EscapeName(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }
    }
}

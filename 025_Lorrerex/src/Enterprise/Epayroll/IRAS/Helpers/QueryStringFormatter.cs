/*
 * Builds SQL text as FormattableString values whose numbered placeholders are filled from an
 * object array. Filter rows of type QueryParameterDto are gathered in a list: OnPeriod starts the
 * list, and the With extensions and whereActiveEmployee add connectors and conditions. WhereClause
 * writes the WHERE rows as lines and numbers their placeholders from {1}. GetParams lists the
 * values of every row in the same order, so the ON row's period becomes argument {0}.
 * fnGetEmployeeViewByPeriod joins both halves, and the other builders return fixed text with their
 * own arguments.
 */
using System.Data;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using Enterprise.PayrollApp.Common.Extensions;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Helpers
{
    public static class QueryStringFormatter
    {
        /// <summary>
        /// Maps filter column names to the columns of the F row in fnGetEmployeeViewByPeriod; for
        /// example, DEPARTMENT_CODE becomes F.DEPARTMENT. The dictionary uses the default
        /// case-sensitive comparer, so department_code is not mapped.
        /// </summary>
        private static Dictionary<string, string> CreateKeyPairs()
        {
            return new Dictionary<string, string>
	        {
		        { "DEPARTMENT_CODE", "F.DEPARTMENT" },
	            { "COST_CENTRE_CODE", "F.COST_CENTRE" },
	            { "SECTION_CODE", "F.SECTION" },
	            { "CATEGORY_CODE", "F.CATEGORY" },
	            { "OCCUPATION_CODE", "F.OCCUPATION" },
	            { "COMPANY_CODE", "F.COMPANYCODE" },
	            { "JOB_GRADE_CODE", "F.JOBGRADE" },
	            { "DIVISION_CODE", "F.DIVISION" }
	        };
	    }

        #region Query Formmater
        /// <summary>
        /// Its GROUPID is ON, so WhereClause("WHERE") never writes this row, but GetParams counts
        /// it. Placed first in the list, its value becomes {0}, the PGRP_TRX.PERIOD placeholder. A
        /// null period is stored as an empty string.
        /// </summary>
        public static List<QueryParameterDto> OnPeriod(string Period)
        {
            List<QueryParameterDto> Query = new List<QueryParameterDto>
            {
                new QueryParameterDto
                {
                    GROUPID = "ON", PreCondition = "", COLUMNNAME="PERIOD", FIELDVALUE= Period ?? "",OPERATEFLAG="=",ArgIndex=0
                }
            };
            return Query;
        }

        /// <summary>
        /// COLUMNNAME and FIELDVALUE are the text NULL, so WhereClause writes only AND NOT and
        /// GetParams reserves no argument for this row.
        /// </summary>
        public static void WithANDNOT(this List<QueryParameterDto> p)
        {
            QueryParameterDto query = new QueryParameterDto
            {
                GROUPID = "WHERE",
                PreCondition="AND NOT",
                COLUMNNAME = "NULL",
                FIELDVALUE = "NULL",
                OpenParentisis = "",
                ClosedParentisis = ""
            };
            p.Add(query);
        }
        /// <summary>
        /// Only "(" or ")" is kept; any other string adds a row that WhereClause writes as an empty
        /// line.
        /// </summary>
        public static void Withparentheses(this List<QueryParameterDto> p, string parentheses)
        {
            string OpenParentiss = parentheses == "(" ? parentheses : "";
            string CloseParentiss = parentheses == ")" ? parentheses : "";

            QueryParameterDto query = new QueryParameterDto
            {
                GROUPID = "WHERE",
                PreCondition = "",
                COLUMNNAME = "NULL",
                FIELDVALUE = "NULL",
                OpenParentisis = OpenParentiss,
                ClosedParentisis = CloseParentiss
            };
            p.Add(query);
        }
        /// <summary>
        /// Takes no argument and renders as a bare AND.
        /// </summary>
        public static void WithAND(this List<QueryParameterDto> p)
        {
            QueryParameterDto query = new QueryParameterDto
            {
                GROUPID = "WHERE",
                PreCondition = "AND",
                COLUMNNAME = "NULL",
                FIELDVALUE = "NULL"
            };
            p.Add(query);
        }
        /// <summary>
        /// Takes no argument and renders as a bare OR.
        /// </summary>
        public static void WithOR(this List<QueryParameterDto> p)
        {
            QueryParameterDto query = new QueryParameterDto
            {
                GROUPID = "WHERE",
                PreCondition = "OR",
                COLUMNNAME = "NULL",
                FIELDVALUE = "NULL"
            };
            p.Add(query);
        }

        /// <summary>
        /// Returns rows meaning: no last payment date or one on or after LastPaymentDt, and hired
        /// on or before HiredDt. Added after an OnPeriod row, they render as "( LAST_PAYMENT_DATE
        /// is null OR", "LAST_PAYMENT_DATE &gt;= {1} ) AND" and "HIRED_DATE &lt;= {2}". The first
        /// row's FIELDVALUE of NULL means it takes no argument.
        /// </summary>
        public static List<QueryParameterDto> whereActiveEmployee(DateTime LastPaymentDt, DateTime HiredDt)
        {
            List<QueryParameterDto> Query = new List<QueryParameterDto>
            {
                new QueryParameterDto
                {
                    GROUPID = "WHERE", PreCondition = "", OpenParentisis="(", COLUMNNAME="LAST_PAYMENT_DATE", FIELDVALUE="NULL",OPERATEFLAG="=",ArgIndex=0,ClosedParentisis="",FIELDTYPE="DATETIME",RELTYPE="OR"
                },
                new QueryParameterDto
                {
                    GROUPID = "WHERE", PreCondition = "",OpenParentisis="", COLUMNNAME="LAST_PAYMENT_DATE", FIELDTYPE="DATETIME", FIELDVALUE=LastPaymentDt.ToString("yyyy-MM-dd") ?? "",OPERATEFLAG=">=",ArgIndex=0,ClosedParentisis=")",RELTYPE="AND"
                },
                new QueryParameterDto
                {
                    GROUPID = "WHERE", PreCondition = "",OpenParentisis="", COLUMNNAME="HIRED_DATE", FIELDTYPE="DATETIME", FIELDVALUE=HiredDt.ToString("yyyy-MM-dd") ?? "",OPERATEFLAG="<=",ArgIndex=0,RELTYPE="",ClosedParentisis=""
                }
            };
            return Query;
        }

        /// <summary>
        /// Produces the arguments in list order across all GROUPIDs. There is one slot per row
        /// whose FIELDVALUE is anything but the exact text NULL, so empty and null values get slots
        /// too. The size and the loop use the same filter, so i never runs past the array.
        /// </summary>
        public static object[] GetParams(IEnumerable<QueryParameterDto> filterOptions)
        {
            object[] Params = new object[filterOptions.Where(x => x.FIELDVALUE != "NULL").Count()];
            int i = 0;
            foreach (QueryParameterDto item in filterOptions.Where(x => x.FIELDVALUE != "NULL").ToList())
            {
                // DATETIME values must have the yyyy-MM-dd layout: "2023-12-31" gives year 2023,
                // month 12 and day 31. A shorter or non-numeric string throws, and a blank one is
                // passed on as the raw string.
                if (item.FIELDTYPE == "DATETIME" && !string.IsNullOrWhiteSpace(item.FIELDVALUE) && item.FIELDVALUE.Alltrim() != "NULL")
                {
                    int year = Convert.ToInt16(item.FIELDVALUE.Alltrim().Substring(0, 4));

                    int month = Convert.ToInt16(item.FIELDVALUE.Alltrim().Substring(5, 2));

                    int day = Convert.ToInt16(item.FIELDVALUE.Alltrim().Substring(8, 2));

                    Params[i] = new DateTime(year, month, day);
                }
                else
                {
                    Params[i] = item.FIELDVALUE;
                }
                i++;
            }
            return Params;
        }

        /// <summary>
        /// Renders WHERE rows without counting: each row's own ArgIndex becomes its placeholder,
        /// column names go out unmapped, and the operator is dropped when FIELDVALUE is null or
        /// empty. The caller's arguments must sit at the positions those ArgIndex values name.
        /// </summary>
        public static FormattableString FormatWhereClause(IEnumerable<QueryParameterDto> filterOptions, params object[] arguments)
        {
            StringBuilder sb = new StringBuilder();
            foreach (QueryParameterDto item in filterOptions.Where(x => x.GROUPID == "WHERE"))
            {
                // Triple braces give a literal placeholder; for example, ArgIndex 2 yields "{2}".
                string Q = item.ArgIndex != null ? $"{{{item.ArgIndex}}}" : string.Empty;

                string Filterline = string.Join(" ", new[]
                    {
                        item.PreCondition,
                        item.OpenParentisis,
                        item.COLUMNNAME,
                        !string.IsNullOrEmpty(item.FIELDVALUE) ? item.OPERATEFLAG : "",
                        Q,
                        item.RELTYPE,
                        item.ClosedParentisis
                    }.Where(p => !string.IsNullOrWhiteSpace(p)));

                sb.AppendLine(Filterline);

            }
            return FormattableStringFactory.Create(sb.ToString(), arguments.Cast<object>().ToArray());

        }

        /// <summary>
        /// Writes one line per row whose GROUPID equals Filterby and returns text with no
        /// arguments. argIndex is raised before each use, so the first placeholder is {1}, leaving
        /// {0} to the first value GetParams finds. Like rows have their FIELDVALUE rewritten here,
        /// so GetParams must run afterwards.
        /// </summary>
        public static string WhereClause(string Filterby, IEnumerable<QueryParameterDto> filterOptions)
        {
            StringBuilder sb = new StringBuilder();
            string operatorChar = string.Empty;
            int argIndex = 0;
            string whereCondition = string.Empty;
            string colName = string.Empty;
            Dictionary<string, string> keyPairs = CreateKeyPairs();

            foreach (QueryParameterDto item in filterOptions.Where(x => x.GROUPID == Filterby))
            {
                // The upper-cased name only serves the connector check below and is replaced after
                // it.
                colName = item.COLUMNNAME?.ToUpper();

                // Connector rows from WithAND, WithOR, WithANDNOT and Withparentheses write only
                // their text and parentheses and take no argument.
                if (colName == "NULL")
                {
                    string NullFilterline = string.Join(" ", new[]
                    {
                        item.PreCondition,
                        item.OpenParentisis,
                        "",
                        "",
                        "",
                        item.ClosedParentisis,
                        item.RELTYPE
                    }.Where(p => !string.IsNullOrWhiteSpace(p)));

                    sb.AppendLine(NullFilterline);
                    continue;
                }

                // A missing key sets colName to null, and the raw COLUMNNAME is used instead:
                // SECTION_CODE becomes F.SECTION, while LAST_PAYMENT_DATE stays as it is.
                keyPairs.TryGetValue(item.COLUMNNAME.Alltrim(), out colName);
                if (string.IsNullOrEmpty(colName)) { colName = item.COLUMNNAME; }

                switch (item.OPERATEFLAG)
                {
                    case "Like":
                        // Wraps the value in place for a contains match that GetParams later
                        // reads; for example, ABC becomes %ABC%.
                        item.FIELDVALUE = "%" + item.FIELDVALUE + "%";
                        operatorChar = "Like";
                        argIndex++;
                        whereCondition = $"{{{argIndex}}}";
                        break;
                    case "=":
                        if (item.FIELDVALUE?.ToUpper() != "NULL" && !string.IsNullOrEmpty(item.FIELDVALUE))
                        {
                            operatorChar = item.OPERATEFLAG;
                            argIndex++;
                            whereCondition = $"{{{argIndex}}}";
                        }
                        else
                        {
                            // Empty or null values still get a slot from GetParams, which skips
                            // only the exact text NULL, so the counter moves too. Without this
                            // step, every later placeholder would point one argument early.
                            if (item.FIELDVALUE != "NULL") { argIndex++; }
                            if (item.FIELDTYPE?.ToUpper() == "NVARCHAR")
                            {
                                operatorChar = "";
                                whereCondition = "";
                                // Matches both empty and null text: for column X this writes (
                                // COALESCE(X, '') = '' or X is null ).
                                colName = $"( COALESCE({colName}, '') = '' or {colName} is null )";
                            }
                            else if (item.FIELDTYPE?.ToUpper() == "DATETIME")
                            {
                                operatorChar = "";
                                whereCondition = "";
                                colName += " is null";
                            }
                            else if (item.FIELDVALUE != "NULL")
                            {
                                operatorChar = item.OPERATEFLAG;
                                whereCondition = $"{{{argIndex}}}";
                            }
                            else
                            {
                                // The text NULL on other types becomes an is null test with no
                                // argument.
                                operatorChar = "";
                                whereCondition = "";
                                colName += " is null";
                            }
                        }
                        break;
                    case "<>":
                        // Mirrors the = case with negated tests: NULL or an empty value asks for a
                        // filled column, and the counter follows the same slot rule.
                        if (item.FIELDVALUE?.ToUpper() == "NULL" || string.IsNullOrEmpty(item.FIELDVALUE))
                        {
                            if (item.FIELDVALUE != "NULL") { argIndex++; }
                            if (item.FIELDTYPE?.ToUpper() == "NVARCHAR")
                            {
                                operatorChar = "";
                                whereCondition = "";
                                colName = $"( COALESCE({colName}, '') != '' and {colName} is not null )";
                            }
                            else if (item.FIELDTYPE?.ToUpper() == "DATETIME")
                            {
                                operatorChar = "";
                                whereCondition = "";
                                colName += " is not null";
                            }
                            else if (item.FIELDVALUE != "NULL")
                            {
                                operatorChar = item.OPERATEFLAG;
                                whereCondition = $"{{{argIndex}}}";
                            }
                            else
                            {
                                operatorChar = "";
                                whereCondition = "";
                                colName += " is not null";
                            }
                        }
                        else
                        {
                            operatorChar = item.OPERATEFLAG;
                            argIndex++;
                            whereCondition = $"{{{argIndex}}}";
                        }
                        break;
                    default:
                        // Any other operator, such as >= or <=, is written as given with the next
                        // placeholder.
                        operatorChar = item.OPERATEFLAG;
                        argIndex++;
                        whereCondition = $"{{{argIndex}}}";
                        break;

                }

                string Filterline = string.Join(" ", new[]
                    {
                        item.PreCondition,
                        item.OpenParentisis,
                        colName,
                        operatorChar,
                        whereCondition,
                        item.ClosedParentisis,
                        item.RELTYPE != "---" ? $"{item.RELTYPE}" : ""
                    }.Where(p => !string.IsNullOrWhiteSpace(p)));

                sb.AppendLine(Filterline);
            }
            return sb.ToString();
        }


        /// <summary>
        /// Reads ReportDetail rows joined to ReportMain, ordered by FieldID. The arguments must
        /// come as selection, user id and report name to fill {0}, {1} and {2}.
        /// </summary>
        public static FormattableString fnGetQueryBuilder(params object[] arguments)
        {
            StringBuilder SQL = new StringBuilder();
            SQL.Append("SELECT b.Selection,b.ReportName,b.ReportType,a.USERID,a.REPORTID,a.FieldID, a.TableName,a.LEFTFLAG,a.ColumnName,a.OPERATEFLAG,a.FIELDTYPE,a.FIELDVALUE,a.RELTYPE,a.RIGHTFLAG FROM ReportDetail a,ReportMain b ");
            SQL.Append("where a.ReportId=b.ReportId and b.Selection={0} and a.USERID={1} and b.ReportName={2} ");
            SQL.Append("order by a.FieldID ");
            return FormattableStringFactory.Create(SQL.ToString(), arguments.Cast<object>().ToArray());

        }
        #endregion

        /// <summary>
        /// Finds values of fieldName held by more than one employee of the company active in the
        /// year, meaning hired by 31 December and not last paid before 1 January. It then lists
        /// every employee of that company holding such a value. The outer select is not
        /// date-filtered, so employees outside the year who share a value also appear, each with a
        /// label.
        /// </summary>
        public static FormattableString fnGetDuplicateEmployeeForYear(int year, string companyCode,string fieldName)
        {
			var allowedFields = new[] { "NEW_IC", "EMP_PASS_AC_NO", "INCOME_TAX_AC_NO", "PASSPORT_NO" };
			// A column name cannot be a placeholder and is written into the text, so it is checked
			// against a fixed list. It is then swapped for the list's own spelling; for example,
			// new_ic becomes NEW_IC.
			if (!allowedFields.Contains(fieldName, StringComparer.OrdinalIgnoreCase))
				throw new ArgumentException("Invalid field name: " + fieldName, nameof(fieldName));

			fieldName = allowedFields.First(f => f.Equals(fieldName, StringComparison.OrdinalIgnoreCase));

			// Throws if year is outside the range DateTime accepts.
			DateTime yearStart = new DateTime(year, 1, 1);

            DateTime yearEnd = new DateTime(year, 12, 31);

            // Lines with placeholders are plain strings, and only the fieldName lines are
            // interpolated, since inside $"" text {1} would turn into the digit 1. For year 2023,
            // a null last payment date or one after year end gives ACTIVE_2023, one within the
            // year gives TERMINATED_2023, and an earlier one gives INACTIVE_PRE_2023.
            string Query = new StringBuilder()
                .AppendLine("SELECT")
                .AppendLine("    E.EMP_NO,")
                .AppendLine("    E.COMPANY_CODE,")
                .AppendLine("    E.NEW_IC,")
                .AppendLine("    E.EMP_PASS_AC_NO,")
                .AppendLine("    E.INCOME_TAX_AC_NO,")
                .AppendLine("    E.PASSPORT_NO,")
                .AppendLine("    E.HIRED_DATE,")
                .AppendLine("    E.LAST_PAYMENT_DATE,")
                .AppendLine("    CASE")
                .AppendLine("        WHEN E.LAST_PAYMENT_DATE IS NULL")
                .AppendLine("             OR E.LAST_PAYMENT_DATE > {1}")
                .AppendLine("            THEN 'ACTIVE_' + CAST(YEAR({1}) AS varchar(4))")
                .AppendLine("        WHEN E.LAST_PAYMENT_DATE BETWEEN {0} AND {1}")
                .AppendLine("            THEN 'TERMINATED_' + CAST(YEAR({1}) AS varchar(4))")
                .AppendLine("        ELSE 'INACTIVE_PRE_' + CAST(YEAR({1}) AS varchar(4))")
                .AppendLine("    END AS EMPLOYMENT_STATUS")
                .AppendLine("FROM EMPLOYEE E")
                .AppendLine("JOIN (")
                .AppendLine($"    SELECT COMPANY_CODE, {fieldName}")
                .AppendLine("    FROM EMPLOYEE")
                .AppendLine("    WHERE")
                .AppendLine($"        {fieldName} IS NOT NULL")
                .AppendLine($"        AND {fieldName} <> ''")
                .AppendLine("        AND HIRED_DATE <= {1}")
                .AppendLine("        AND (LAST_PAYMENT_DATE is null or LAST_PAYMENT_DATE >= {0} )")
                .AppendLine("        AND COMPANY_CODE = {2}")
                .AppendLine($"    GROUP BY COMPANY_CODE, {fieldName}" )
                .AppendLine("    HAVING COUNT(*) > 1")
                .AppendLine(") DUP")
                .AppendLine("    ON DUP.COMPANY_CODE = E.COMPANY_CODE")
                .AppendLine($"   AND DUP.{fieldName} = E.{fieldName}")
                .AppendLine($"ORDER BY E.COMPANY_CODE, E.{fieldName};")
                .ToString();

            // Fills {0} with the year start, {1} with the year end and {2} with the company code.
            object[] args = new object[] {yearStart
                                            , yearEnd
                                            ,companyCode
                                            };
            return FormattableStringFactory.Create(Query, args);

        }

        /// <summary>
        /// Company, department and similar codes plus NEW_SALARY come from the latest EMP_PROS row
        /// effective on or before the pay group's END_DATE for the period. The INNER JOIN drops
        /// employees whose pay group has no PGRP_TRX row for it, and CROSS APPLY drops employees
        /// with no such EMP_PROS row.
        /// </summary>
        public static FormattableString fnGetEmployeeViewByPeriod(List<QueryParameterDto> queryParameters)
        {

            StringBuilder Query = new StringBuilder();
            Query.AppendLine("SELECT E.EMP_NO,E.EMP_NAME,E.PAY_GROUP,E.HIRED_DATE,SURNAME,MIDDLENAME,DOB,SEX,MARITAL_STATUS,RACE_CODE,NATIONAL_CODE,NEW_IC,");
            Query.AppendLine("E.ADDR1,E.ADDR2,E.ADDR3,E.POSTAL_CODE,E.BANK_AC_NO,E.BATCH_NO,E.BLOOD_TYPE,E.BONUS_FACTOR,E.CITIZEN_CODE,E.CLASSIFICATION_CODE,E.DAY_WORK_PERWEEK,");
            Query.AppendLine("E.DEPENDENT_CHILD,E.EDUCATION_CODE,E.EMP_ALIAS,E.EMP_NATIVE_NAME,TERMINATION_DATE,LAST_PAYMENT_DATE,EMP_PASS_AC_NO,INCOME_TAX_AC_NO,");
            Query.AppendLine("E.FIRSTNAME,E.FUND_LEVY,E.FWL_TO_PR_DATE,E.HRS_WORK_PERYEAR,E.IC_CHECK_NO,E.IC_COLOR,E.IS_CHG_FUND,E.IS_CP22A_OLD,E.IS_MID_DEDUCT_EPF,");
            Query.AppendLine("E.MESSAGE1,E.MESSAGE2,E.MID_MTH_AMT,E.MID_MTH_PERCENT,E.OLD_IC,E.PASSPORT_EXPIRE_DATE,E.PASSPORT_ISSUE_DATE,E.PASSPORT_NO,");
            Query.AppendLine("E.PASSPORT_VALIDITY,E.PAY_TYPE,E.PR_APPROVE_DATE,E.RELIGION_CODE,E.SEX_TITLE,");
            Query.AppendLine("F.COMPANYCODE AS COMPANY_CODE,F.COST_CENTRE AS COST_CENTRE_CODE, F.SECTION AS SECTION_CODE,F.CATEGORY AS CATEGORY_CODE,F.DEPARTMENT AS DEPARTMENT_CODE,");
            Query.AppendLine("F.OCCUPATION AS OCCUPATION_CODE,F.NEW_SALARY,PAY_EFFECTIVE_DATE,PROGRESSION_DATE");
            Query.AppendLine("FROM EMPLOYEE E");
            Query.AppendLine("INNER JOIN PGRP_TRX PGRP_TRX");
            // {0} is the first argument from GetParams, so queryParameters must begin with the
            // OnPeriod row.
            Query.AppendLine("ON PGRP_TRX.PAY_GROUP = E.PAY_GROUP AND PGRP_TRX.PERIOD={0}");
            Query.AppendLine("CROSS APPLY (SELECT TOP (1) COMPANYCODE,COST_CENTRE,OCCUPATION,SECTION,CATEGORY,DEPARTMENT,NEW_SALARY,PAY_EFFECTIVE_DATE,PROGRESSION_DATE");
            Query.AppendLine("FROM EMP_PROS P");
            Query.AppendLine("WHERE P.EMP_NO=E.EMP_NO AND P.PAY_EFFECTIVE_DATE<=PGRP_TRX.END_DATE ");
            Query.AppendLine("ORDER BY P.PAY_EFFECTIVE_DATE DESC) AS F");
            // Must run before GetParams, because it rewrites Like values that GetParams then
            // copies.
            string whereClause = WhereClause("WHERE", queryParameters);
            object[] Params = GetParams(queryParameters);
            // WHERE is always written, so the list needs at least one WHERE row.
            Query.AppendLine("WHERE " + whereClause);
            return FormattableStringFactory.Create(Query.ToString(), Params.Cast<object>().ToArray());
        }
    }
}

/*
 * Turns the stored condition rows for a query code into SQL text that selects employee fields from
 * EMPS_PERSONAL. Each row names a table, field, operator, value, brackets and a joining relation.
 * GetSql builds the select and its joins, one per distinct table the rows use. GetQueries builds
 * the where clause from the same rows, and Get wraps both in parentheses so the text can be
 * embedded in a larger statement. Dated tables are joined to the single latest record on or before
 * the credential token's TerminatedDate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Handlers;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Managers
{
    public class QueriesManager : BaseHandler
    {
        #region Property

        protected BaseToken Token { get; set; }

        #endregion

        #region Constructor

        public QueriesManager(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// Only this constructor sets Token.
        /// </summary>
        public QueriesManager(CredentialToken credentialToken, BaseToken token)
            : base(credentialToken)
        {
            this.Token = token;
        }

        #endregion

        #region Method

        /// <summary>
        /// Loads the company's rows for the code and builds the full bracketed select.
        /// </summary>
        public string Get(string code, List<string> fields = null)
        {
            var ents = this.GetEntities(code);
            return Get(ents, fields);
        }

        public string Get(IEnumerable<QueriesEntity> ents, List<string> fields = null)
        {
            // Without a field list, only PER.EMP_NO is selected, which suits use as an employee id
            // subquery.
            if (fields == null)
            {
                fields= new List<string>();
                fields.Add("PER.EMP_NO");
            }

            // The result has the form "(select ... from EMPS_PERSONAL PER joins where
            // conditions)". The conditions come straight from the rows, in enumeration order.
            var sql = string.Format("({0} where {1})", GetSql(ents, fields), GetQueries(ents));
            return sql;
        }

        public string GetSql(string code, List<string> fields = null)
        {
            var ents = this.GetEntities(code);
            return GetSql(ents, fields);
        }

        /// <summary>
        /// The field list is joined with commas as given, so each field must already carry its
        /// alias. Rows on the same table with the same type produce identical join text and are
        /// joined only once.
        /// </summary>
        public string GetSql(IEnumerable<QueriesEntity> ents, List<string> fields)
        {
            var joinTablesSqls = new List<String>();
            foreach (var ent in ents)
            {
                var joinTableSql = GetJoinTable(ent.TableName, ent.TableType);
                // Tables without a join, such as EMPS_PERSONAL, which is already the base table
                // aliased PER, yield an empty string and are skipped.
                if (!String.IsNullOrEmpty(joinTableSql) && !joinTablesSqls.Contains(joinTableSql)) joinTablesSqls.Add(joinTableSql);
            }

            var sql = string.Format("select {0} from EMPS_PERSONAL PER {1}",
                string.Join(",", fields),
                string.Join(" ", joinTablesSqls)
                );

            return sql;
        }

        /// <summary>
        /// Builds a bracketed alias prefix from the first three characters left after removing
        /// "EMPS_". "EMPS_ADDRESS" gives "[ADD]." and "EMPS_PERSONAL" gives "[PER].", matching the
        /// aliases used in the joins and the base table. A name with fewer than three characters
        /// left makes Substring throw.
        /// </summary>
        public string GetAlias(string tableName)
        {
            return "[" + tableName.Replace("EMPS_", "").Substring(0, 3) + "].";
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Rows are filtered by the credential token's company as well as the code.
        /// </summary>
        private IEnumerable<QueriesEntity> GetEntities(string code)
        {
            var prm = new QueriesParam();
            prm.Query.ComId = this.CredentialToken.Company;
            prm.Query.Code = code;

            var ents = new QueriesHandler(this.CredentialToken).GetEntities(prm);
            return ents;
        }

        /// <summary>
        /// Returns the join clause for a known table name, or an empty string for any other name.
        /// Most dated tables pick the one row with the latest date that is on or before the cut-off
        /// date. The table type is quote-escaped before it is placed into the SQL.
        /// </summary>
        private string GetJoinTable(string tableName, string tableType)
        {
            var sql = "";
            // The cut-off date for every dated join is the credential token's TerminatedDate,
            // written as yyyy-MM-dd inside quoted SQL literals.
            var currDate = this.CredentialToken.TerminatedDate.ToString("yyyy-MM-dd");
            var type = EscapeSql(tableType);

            switch (tableName)
            {
                case "EMPS_ADDRESS":
                    sql = "left join EMPS_ADDRESS [ADD] on [ADD].COM_ID=PER.COM_ID and [ADD].EMP_ID=PER.EMP_ID " +
                          "and [ADD].EFFECTIVE_DATE<='" + currDate + "' and [ADD].TYPE='" + type + "' " +
                          "and [ADD].ID=(select top 1 ADD1.ID from EMPS_ADDRESS ADD1 where ADD1.COM_ID=PER.COM_ID and ADD1.EMP_ID=PER.EMP_ID " +
                          "and ADD1.EFFECTIVE_DATE<='" + currDate + "' and ADD1.TYPE='" + type + "' order by EFFECTIVE_DATE desc)";
                    break;
                case "EMPS_ALLOWANCE":
                    sql = "left join EMPS_ALLOWANCE [ALL] on [ALL].COM_ID=PER.COM_ID and [ALL].EMP_ID=PER.EMP_ID " +
                          "and [ALL].EFFECTIVE_DATE<='" + currDate + "' " +
                          "and [ALL].ID=(select top 1 ALL1.ID from EMPS_ALLOWANCE ALL1 where ALL1.COM_ID=PER.COM_ID and ALL1.EMP_ID=PER.EMP_ID " +
                          "and ALL1.EFFECTIVE_DATE<='" + currDate + "' order by EFFECTIVE_DATE desc)";
                    break;
                case "EMPS_BANK":
                    // Bank rows are filtered only by type, with no date, so an employee with
                    // several rows of one type can appear more than once.
                    sql = "left join EMPS_BANK BAN on BAN.COM_ID=PER.COM_ID and BAN.EMP_ID=PER.EMP_ID and BAN.TYPE='" + type + "'";
                    break;
                case "EMPS_CALENDAR":
                    sql = "left join EMPS_CALENDAR CAL on CAL.COM_ID=PER.COM_ID and CAL.EMP_ID=PER.EMP_ID and CAL.DATE<='" + currDate + "' " +
                          "and CAL.ID=(select top 1 CAL1.ID from EMPS_CALENDAR CAL1 " +
                          "where CAL1.COM_ID=PER.COM_ID and CAL1.EMP_ID=PER.EMP_ID and CAL1.DATE<='" + currDate + "' order by DATE desc)";
                    break;
                case "EMPS_CAREER":
                    sql = "left join EMPS_CAREER CAR on CAR.COM_ID=PER.COM_ID and CAR.EMP_ID=PER.EMP_ID " +
                          "and CAR.EFFECTIVE_DATE<='" + currDate + "' " +
                          "and CAR.ID=(select top 1 CAR1.ID from EMPS_CAREER CAR1 where CAR1.COM_ID=PER.COM_ID and CAR1.EMP_ID=PER.EMP_ID " +
                          "and CAR1.EFFECTIVE_DATE<='" + currDate + "' order by EFFECTIVE_DATE desc)";
                    break;
                case "EMPS_HIRED":
                    // This is the only inner join. Employees with no hire record on or before the
                    // cut-off that is unterminated or terminated on or after it are dropped from
                    // the result.
                    sql = "inner join EMPS_HIRED HIR on HIR.COM_ID=PER.COM_ID and HIR.EMP_ID=PER.EMP_ID " +
                          "and HIR.HIRED_DATE<='" + currDate + "' " +
                          "and HIR.ID=(select top 1 HIR1.ID from EMPS_HIRED HIR1 where HIR1.COM_ID=PER.COM_ID and HIR1.EMP_ID=PER.EMP_ID " +
                          "and HIR1.HIRED_DATE<='" + currDate + "' and (HIR1.TERMINATED_DATE is null or HIR1.TERMINATED_DATE>='" + currDate + "') " +
                          "order by HIRED_DATE desc)";
                    break;
                case "EMPS_PASS":
                    sql = "left join EMPS_PASS PAS on PAS.COM_ID=PER.COM_ID and PAS.EMP_ID=PER.EMP_ID " +
                          "and PAS.ISSUED_DATE<='" + currDate + "' " +
                          "and PAS.ID=(select top 1 PAS1.ID from EMPS_PASS PAS1 where PAS1.COM_ID=PER.COM_ID and PAS1.EMP_ID=PER.EMP_ID " +
                          "and PAS1.ISSUED_DATE<='" + currDate + "' order by ISSUED_DATE desc)";
                    break;
                case "EMPS_PAY":
                    sql = "left join EMPS_PAY PAY on PAY.COM_ID=PER.COM_ID and PAY.EMP_ID=PER.EMP_ID " +
                          "and PAY.EFFECTIVE_DATE<='" + currDate + "' " +
                          "and PAY.ID=(select top 1 PAY1.ID from EMPS_PAY PAY1 where PAY1.COM_ID=PER.COM_ID and PAY1.EMP_ID=PER.EMP_ID " +
                          "and PAY1.EFFECTIVE_DATE<='" + currDate + "' order by EFFECTIVE_DATE desc)";
                    break;
                case "EMPS_SCHEME":
                    sql = "left join EMPS_SCHEME SCH on SCH.COM_ID=PER.COM_ID and SCH.EMP_ID=PER.EMP_ID " +
                          "and SCH.EFFECTIVE_DATE<='" + currDate + "' and SCH.MODULE='" + type + "' " +
                          "and SCH.ID=(select top 1 SCH1.ID from EMPS_SCHEME SCH1 where SCH1.COM_ID=PER.COM_ID and SCH1.EMP_ID=PER.EMP_ID " +
                          "and SCH1.EFFECTIVE_DATE<='" + currDate + "' and SCH1.MODULE='" + type + "' order by EFFECTIVE_DATE desc)";
                    break;
                case "EMPS_STATUTORY":
                    // Statutory rows are joined without any date or type filter.
                    sql = "left join EMPS_STATUTORY STA on STA.COM_ID=PER.COM_ID and STA.EMP_ID=PER.EMP_ID";
                    break;
                case "EMPS_WAGE":
                    sql = "left join EMPS_WAGE WAG on WAG.COM_ID=PER.COM_ID and WAG.EMP_ID=PER.EMP_ID " +
                          "and WAG.EFFECTIVE_DATE<='" + currDate + "' " +
                          "and WAG.ID=(select top 1 WAG1.ID from EMPS_WAGE WAG1 where WAG1.COM_ID=PER.COM_ID and WAG1.EMP_ID=PER.EMP_ID " +
                          "and WAG1.EFFECTIVE_DATE<='" + currDate + "' order by EFFECTIVE_DATE desc)";
                    break;
            }

            return sql;
        }

        /// <summary>
        /// Each row contributes "Bracket1 equation Bracket2 Relation", and the pieces are joined
        /// with spaces. The rows' brackets and relations must together form a valid boolean
        /// expression, with no dangling relation on the last row. For example, a row with Bracket1
        /// "(", relation "and" and the condition [PAY].[AMOUNT]&gt;='100' produces
        /// "([PAY].[AMOUNT]&gt;='100' and".
        /// </summary>
        private string GetQueries(IEnumerable<QueriesEntity> ents)
        {
            var results = new List<string>();
            foreach (var ent in ents)
            {
                var alias = GetAlias(ent.TableName);

                var queries = string.Format("{0}{1}{2} {3}", ent.Bracket1, GetEquation(ent, alias), ent.Bracket2, ent.Relation);
                results.Add(queries);
            }
            return String.Join(" ", results);
        }

        /// <summary>
        /// "in" and "not in" wrap a list of values in parentheses. "like" and "not like" need
        /// spaces around the keyword. Any other operator, such as "=" or "&gt;=", is placed between
        /// field and value without spaces.
        /// </summary>
        private string GetEquation(QueriesEntity ent, string alias)
        {
            switch (ent.Op)
            {
                case "in":
                case "not in":
                    return string.Format("{0}[{1}] {2} ({3})", alias, ent.FieldName, ent.Op, GetValue(ent, true));
                case "like":
                case "not like":
                    return string.Format("{0}[{1}] {2} {3}", alias, ent.FieldName, ent.Op, GetValue(ent));
                default:
                    return string.Format("{0}[{1}]{2}{3}", alias, ent.FieldName, ent.Op, GetValue(ent));
            }
        }

        /// <summary>
        /// Every value is emitted as a quoted SQL string, whatever its field type. Type "A" and
        /// unknown types give the same output.
        /// </summary>
        private string GetValue(QueriesEntity ent, bool isOpIn = false)
        {
            switch (ent.FieldType)
            {
                case "A":
                    // For list operators the escaped value is split on commas and each part is
                    // quoted, so "a,b" becomes 'a','b'. Spaces around the commas are kept inside
                    // the quotes.
                    if (isOpIn) return string.Format("'{0}'", string.Join("','", EscapeSql(ent.Value).Split(',')));
                    return string.Format("'{0}'", EscapeSql(ent.Value));
                case "D":
                    // A single date value is parsed and reformatted as yyyy-MM-dd. A date list is
                    // quoted as given, without parsing.
                    if (isOpIn) return string.Format("'{0}'", string.Join("','", EscapeSql(ent.Value).Split(',')));
                    else return string.Format("'{0}'", ent.Value.ToDateTime().ToString("yyyy-MM-dd"));
            }
            if (isOpIn) return string.Format("'{0}'", string.Join("','", EscapeSql(ent.Value).Split(',')));
            return string.Format("'{0}'", EscapeSql(ent.Value));
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted literal, and passes null
        /// through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}

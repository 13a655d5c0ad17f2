/*
 * Queries the [PUBLIC] table of dated entries, each with a financial period, description and
 * state. GetField chooses the columns and, on a non-English connection, swaps the description for
 * its language-specific column when that column has text. GetQuery adds clauses for id, for exact,
 * ranged or listed dates, for exact, ranged or listed periods, and for a state that can also
 * select blank values. GetOrderBy maps the order choice to column text. Some clauses use the {0}
 * placeholder, while others insert DbConnToken.ParamSyntax directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.Shared;
using System.Data.OleDb;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PhAdapter : BaseAdapter
    {
        public PhAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName
        {
            get
            {
                // PUBLIC is a reserved word in T-SQL, hence the brackets.
                return "[PUBLIC]";
            }
        }

        public override string GetField(IParam iparam)
        {

            PhParam param = (PhParam)iparam;

            string ret = "*";
            switch (param.Field)
            {
                case PhParam.Fields.Basic:
                    ret = "ID, FINPERIOD, DATE, [DESC], STATE \n";
                    break;
                case PhParam.Fields.Year:
                    // The Year choice lists each FINPERIOD value once.
                    ret = "DISTINCT(FINPERIOD) \n";
                    break;
            }
            // Only the Basic list contains "[DESC],", so "*" and the Year list pass through
            // unchanged.
            if (!DbConnToken.IsEnglish)
            {
                // For example, Language "CN" turns [DESC] into "case when rtrim(DESC_CN) = '' or
                // DESC_CN is null then [DESC] else DESC_CN end AS [DESC]". Callers still read a
                // column named DESC, which falls back to the default text when the language column
                // is blank.
                ret = ret.Replace("[DESC],", "case when rtrim(DESC_" + DbConnToken.Language + ") = '' or DESC_" + DbConnToken.Language + " is null then [DESC] else DESC_" + DbConnToken.Language + " end AS [DESC],");
            }
            return ret;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {

            PhParam param = (PhParam)iparam;

            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (param.Query.Date != null)
            {
                conditions.Add("DATE", param.Query.Date);
                queries.Add("DATE = {0}DATE \n");
            }
            if (param.Query.GreaterEqualDate != null)
            {
                // Value is read after the null check, so the stored condition is the date itself.
                conditions.Add("START_DATE", param.Query.GreaterEqualDate.Value);
                queries.Add("DATE>={0}START_DATE \n");
            }
            if (param.Query.LesserEqualDate != null)
            {
                conditions.Add("END_DATE", param.Query.LesserEqualDate.Value);
                queries.Add("DATE<={0}END_DATE \n");
            }
            // For example, two dates give "DATE  in ({0}DATE_0, {0}DATE_1)"; the DATE_n keys
            // cannot clash with the DATE key used by the exact-date filter.
            if (param.Query.InDate != null && param.Query.InDate.Count > 0)
            {
                string inDates = "";
                for (int i = 0; i < param.Query.InDate.Count; i++)
                {
                    if (inDates == "")
                        inDates = "{0}DATE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        inDates = inDates + ", {0}DATE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    conditions.Add("DATE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InDate[i]);
                }
                queries.Add("DATE  in (" + inDates + ") \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Year))
            {
                conditions.Add("YEAR", param.Query.Year);
                queries.Add("[FINPERIOD]=" + DbConnToken.ParamSyntax + "YEAR ");
            }
            // Period values are trimmed. InYear can combine with Year, StartYear and EndYear,
            // since each uses its own keys.
            if (param.Query.InYear != null && param.Query.InYear.Count > 0)
            {
                string inYears = "";
                for (int i = 0; i < param.Query.InYear.Count; i++)
                {
                    if (inYears == "")
                        inYears = DbConnToken.ParamSyntax + "FINPERIOD_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        inYears = inYears + "," + DbConnToken.ParamSyntax + "FINPERIOD_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    conditions.Add("FINPERIOD_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InYear[i].Trim());
                }
                queries.Add("FINPERIOD in (" + inYears + ")  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.StartYear))
            {
                conditions.Add("STARTYEAR", param.Query.StartYear);
                queries.Add("[FINPERIOD]>=" + DbConnToken.ParamSyntax + "STARTYEAR ");
            }
            if (!string.IsNullOrEmpty(param.Query.EndYear))
            {
                conditions.Add("ENDYEAR", param.Query.EndYear);
                queries.Add("[FINPERIOD]<=" + DbConnToken.ParamSyntax + "ENDYEAR ");
            }
            // "_Blank" matches an empty or null STATE, and "_BlankNone" also matches 'NONE';
            // neither adds a parameter. Any other value is matched exactly.
            if (!string.IsNullOrEmpty(param.Query.State))
            {
                if (param.Query.State == "_Blank")
                    queries.Add("(STATE = '' or STATE is null) \n");
                else if (param.Query.State == "_BlankNone")
                    queries.Add("(STATE = '' or STATE is null or STATE = 'NONE') \n");
                else if (!string.IsNullOrEmpty(param.Query.State))
                {
                    conditions.Add("STATE", param.Query.State);
                    queries.Add("[STATE]=" + DbConnToken.ParamSyntax + "STATE ");
                }
            }
        }

        public override string GetOrderBy(IParam iparam)
        {

            PhParam param = (PhParam)iparam;

            // Date orders by date, then description; Year lists the latest period first; an
            // unlisted value gives an empty string.
            switch (param.OrderBy)
            {
                case PhParam.OrderBys.Date:
                    return "[DATE],[DESC] ";
                case PhParam.OrderBys.Year:
                    return "FINPERIOD Desc";
                case PhParam.OrderBys.ASC_NAME:
                    return "[DESC]";
            }
            return "";
        }
    }
}

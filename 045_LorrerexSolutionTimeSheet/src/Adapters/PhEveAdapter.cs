/*
 * Builds the column list, WHERE fragments and sort order for the [PUBLIC_EVE] table from a
 * PhEveParam. When DbConnToken is not English, the description column is swapped for a
 * language-specific one.
 */
using System.Collections.Generic;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using System;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class PhEveAdapter : BaseAdapter
    {
        public PhEveAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "[PUBLIC_EVE]"; }
        }

        public override string GetField(IParam iparam)
        {
            var prm = (PhEveParam)iparam;
            var fields = "*";
            if (prm.Field == PhEveParam.Fields.Basic)
            {
                fields = "ID, FINPERIOD, DATE, [DESC], STATE \n";
            }

            // Only the Basic list contains [DESC], so with "*" this Replace changes nothing. For a
            // Language of "FR" it produces DESC_FR AS [DESC], which keeps the result column name
            // unchanged.
            if (!DbConnToken.IsEnglish)
            { fields = fields.Replace("[DESC]", "DESC_" + DbConnToken.Language + " AS [DESC]"); }

            return fields;
        }


        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var prm = (PhEveParam)iparam;

            if (prm.Query.Id.HasValue)
            {
                conditions.Add("ID", prm.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (prm.Query.Date.HasValue)
            {
                conditions.Add("DATE", prm.Query.Date);
                queries.Add("DATE = {0}DATE \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.Year))
            {
                conditions.Add("YEAR", prm.Query.Year);
                queries.Add("[FINPERIOD]=" + DbConnToken.ParamSyntax + "YEAR ");
            }

            // "_Blank" is checked before the general state filter. It becomes an empty-or-NULL
            // test with no parameter instead of being bound as literal text, and the return skips
            // the general state filter.
            if (prm.Query.State == "_Blank")
            {
                queries.Add("(STATE = '' or STATE is null) \n");
                return;
            }

            if (!string.IsNullOrEmpty(prm.Query.State))
            {
                conditions.Add("STATE", prm.Query.State);
                queries.Add("[STATE]=" + DbConnToken.ParamSyntax + "STATE ");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var prm = (PhEveParam)iparam;
            var orderBy = string.Empty;

            if (prm.OrderBy == PhEveParam.OrderBys.Date)
            {
                // Sorts by date, then by the description alias.
                orderBy = "[DATE],[DESC] ";
            }

            return orderBy;
        }
    }
}

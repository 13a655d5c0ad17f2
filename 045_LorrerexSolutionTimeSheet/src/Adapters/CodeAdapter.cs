/*
 * Adapts the shared code adapter for time sheet codes. It chooses select lists with an optional
 * localised description and adds claim and map-code filters after the shared ones. GetResult runs
 * a SQL string the caller supplies and returns the resulting table.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class CodeAdapter : Shared.Adapters.CodeAdapter
    {
        public CodeAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string GetField(IParam iparam)
        {
            var param = (CodeParam) iparam;
            var fields = "*";
            switch (param.Field)
            {
                case CodeParam.Fields.Id_Code_Desc_Category_Mapcode_Ch_N1claim:
                    fields = "ID, CODE, [DESC], CATEGORY, MAPCODE, CH, N1CLAIM \n";
                    break;
                case CodeParam.Fields.Count:
                    fields = "count(ID) \n";
                    break;
                case CodeParam.Fields.Id_Code_Desc_Category_End:
                    fields = "ID, CODE, [DESC] as NAME, CATEGORY \n";
                    break;
            }

            // Only the exact text "[DESC]," is replaced. It becomes DESC_ followed by the
            // language, falling back to [DESC] when that column is null or blank. The NAME list
            // and * are left as they are.
            if (!DbConnToken.IsEnglish)
            {
                fields = fields.Replace("[DESC],",
                    "case when rtrim(DESC_" + DbConnToken.Language + ") = '' or DESC_" + DbConnToken.Language + " is null then [DESC] else DESC_" + DbConnToken.Language + " end AS [DESC],");
            }
            return fields;
        }


        public override void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            // The shared filters are added first, so N1CLAIM and MAPCODE must not already be in
            // conditions.
            base.GetQuery<T>(iparam, queries, conditions);
            var param = (CodeParam) iparam;
            if (!string.IsNullOrEmpty(param.Query.Filter))
            {
                conditions.Add("N1CLAIM", param.Query.Filter);
                queries.Add("N1CLAIM={0}N1CLAIM \n");
            }
            if (!string.IsNullOrEmpty(param.Query.JobNo))
            {
                conditions.Add("MAPCODE", param.Query.JobNo);
                queries.Add("MAPCODE={0}MAPCODE \n");
            }
        }

        public System.Data.DataTable GetResult(string sql)
        {
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }
    }
}

/*
 * Turns a PayGroupParam into SQL fragments for the PAY_GROUP table: the select list, WHERE clauses
 * with their parameter values, and the ordering. GetQuery fills the caller's queries and
 * conditions lists side by side. Its one multi-value filter writes the parameter marker itself
 * from DbConnToken.ParamSyntax instead of using the {0} form the single-value clauses carry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared2.Params;
using System.Globalization;

namespace Lorrerex.Solution.Shared2.Adapters
{
    public class PayGroupAdapter : Adapters.BaseAdapter
    {
        public override string TableName { get; set; } = "PAY_GROUP";

        public PayGroupAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }

        public override string GetField(IParam iparam)
        {
            var param = (PayGroupParam)iparam;

            var result = "*";
            switch (param.Field)
            {
                case PayGroupParam.Fields.Basic:
                    result = "ID \n";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Single-value filters are added only when set: non-null Id, and non-empty ComId, Year and
        /// PayGroup. The PayGroup filter is stored under the column name CODE. Whitespace-only
        /// strings are not skipped.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (PayGroupParam)iparam;


            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ComId))
            {
                conditions.Add("COM_ID", param.Query.ComId);
                queries.Add("COM_ID={0}COM_ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Year))
            {
                conditions.Add("YEAR", param.Query.Year);
                queries.Add("YEAR={0}YEAR \n");
            }
            if (!string.IsNullOrEmpty(param.Query.PayGroup))
            {
                conditions.Add("CODE", param.Query.PayGroup);
                queries.Add("CODE={0}CODE \n");
            }
            // Builds one numbered parameter per entry. With two entries, the list reads
            // ParamSyntax+"CODE_0,"+ParamSyntax+"CODE_1" and conditions gains CODE_0 and CODE_1.
            // The keys differ from CODE, so this clause can sit alongside the PayGroup equality
            // filter. An empty or null list adds no clause.
            if (param.Query.InPayGroup != null && param.Query.InPayGroup.Count > 0)
            {
                string payGroups = "";
                for (int i = 0; i < param.Query.InPayGroup.Count; i++)
                {
                    if (payGroups == "")
                        payGroups = this.DbConnToken.ParamSyntax + "CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        payGroups = payGroups + "," + this.DbConnToken.ParamSyntax + "CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    // Each value is trimmed before binding, so " A " matches CODE "A". A null
                    // entry would throw here.
                    conditions.Add("CODE_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InPayGroup[i].Trim());
                }

                queries.Add("CODE in (" + payGroups + ")  \n");
            }
        }

        public override string GetGroupBy(IParam iparam)
        {
            var param = (PayGroupParam)iparam;
            var result = string.Empty;
            switch (param.GroupBy)
            {
            }

            return result;
        }

        /// <summary>
        /// Only Code produces an ORDER BY column; every other value returns an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (PayGroupParam)iparam;
            var result = string.Empty;
            switch (param.OrderBy)
            {
                case PayGroupParam.OrderBys.Code:
                    result = "CODE \n";
                    break;
            }

            return result;
        }
        
    }
}

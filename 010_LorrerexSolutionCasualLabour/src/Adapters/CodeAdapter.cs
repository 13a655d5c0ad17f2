/*
 * Builds the SQL pieces for reading the CODE table: a column list chosen by the param's field set,
 * WHERE fragments with matching named parameter values, and an ORDER BY column. Each method casts
 * the incoming IParam to CodeParam, so any other param type throws InvalidCastException. GetQuery
 * extends the base conditions rather than replacing them.
 */
#region Using Directives
using System.Collections.Generic;

using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;

using Lorrerex.Solution.CasualLabour.Params;
#endregion

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public sealed class CodeAdapter : Shared.Adapters.CodeAdapter
    {
        // sbtable
        public override string TableName { get; set; } = "CODE";

        #region Constructors
        public CodeAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        // query string
        public override string GetField(IParam iparam)
        {
            var param = (CodeParam)iparam;
            // Field sets without a case below keep this default and select every column.
            var fields = "*";

            switch (param.Field)
            {
                case CodeParam.Fields.Basic:
                    fields = "ID,CODE,[DESC],CATEGORY,LONG_DESC \n";
                    break;

                case CodeParam.Fields.CostCentre:
                    fields = "ID,CODE,[DESC],CATEGORY,MCODE,PCARD,RATETABLE,CLOCKS,SUP1,SUP2,SUP3 \n";
                    break;

                case CodeParam.Fields.EventShift:
                    fields = "ID,CODE,[DESC],CATEGORY,CLOCKS \n";
                    break;

                // Both enum spellings share one column list; the same pairing is used for the
                // ORDER BY values below.
                case CodeParam.Fields.CODE_DESC:
                case CodeParam.Fields.Code:
                    fields = "ID,CODE,[DESC],CATEGORY \n";
                    break;

                case CodeParam.Fields.Rate:
                    fields = "ID,CODE,CATEGORY,RATETABLE \n";
                    break;
            }

            return fields;
        }

        // condition
        public override void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            // Base conditions go in first and this method only appends; Dictionary.Add throws if
            // an MCODE key is already present.
            base.GetQuery<T>(iparam, queries, conditions);

            var param = (CodeParam)iparam;

            if (!string.IsNullOrEmpty(param.Query.Mcode))
            {
                conditions.Add("MCODE", param.Query.Mcode);
                // The {0} placeholder comes before the parameter name, and that name must match
                // the conditions key added just above.
                queries.Add("MCODE={0}MCODE \n");
            }
        }

        // "ORDER BY"
        public override string GetOrderBy(IParam iparam)
        {
            var param = (CodeParam)iparam;
            // An unmatched OrderBy leaves this empty rather than falling back to a default column.
            var orderBy = string.Empty;

            switch (param.OrderBy)
            {
                case CodeParam.OrderBys.CODE:
                case CodeParam.OrderBys.Code:
                    orderBy = "CODE \n";
                    break;
                case CodeParam.OrderBys.DESC:
                case CodeParam.OrderBys.Desc:
                    // DESC is bracketed because it is an SQL keyword.
                    orderBy = "[DESC] \n";
                    break;
            }

            return orderBy;
        }
    }
}

/*
 * Reads the parameter table E_SETUP0, always selecting PARAM, VALUE, MEMO and CATEGORY whatever
 * the param holds. Two optional filters, category and parameter name, each add one named condition
 * and one fragment.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// The parameter table E_SETUP0: PARAM, its VALUE and MEMO (the key first, its value next).
    /// </summary>
    public class ParameterAdapter : BaseAdapter
    {
        public ParameterAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName => "E_SETUP0";

        public override string GetField(IParam iparam)
        {
            // VALUE and CATEGORY are bracketed as column names, while PARAM and MEMO are not.
            return "PARAM, [VALUE], MEMO, [CATEGORY]";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (ParameterParam)iparam;
            // A null or empty category adds no filter, so it cannot be used to match rows whose
            // category is empty.
            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                conditions.Add("CATEGORY", param.Query.Category);
                queries.Add("[CATEGORY] = {0}CATEGORY \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Param))
            {
                conditions.Add("PARAM", param.Query.Param);
                // PARAM keys the value and its fragment alike; with both filters set, two
                // fragments are added, category first.
                queries.Add("PARAM = {0}PARAM \n");
            }
        }
    }
}

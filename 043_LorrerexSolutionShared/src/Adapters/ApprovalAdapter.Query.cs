/*
 * Turns an ApprovalParam into the select list and the WHERE pieces for CFG_APPROVAL. GetQuery
 * appends one text condition for each set filter to queries and puts the matching value into
 * conditions under the key written after the {0} marker. Both collections belong to the caller.
 * Since conditions is a dictionary, each key can be added only once per call.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// The approval flows (CFG_APPROVAL): per employee, module, flow and category, the supervisor
    /// of each level (STANDIN_LEVEL marks a stand-in), optionally for an amount range.
    /// </summary>
    public partial class ApprovalAdapter
    {
        public ApprovalAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = "CFG_APPROVAL";

        /// <summary>
        /// DistinctEmpNo lists each employee once, Custom uses the caller's own column text, and
        /// any other choice selects all columns.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (ApprovalParam)iparam;
            switch (param.Field)
            {
                case ApprovalParam.Fields.DistinctEmpNo:
                    return "DISTINCT EMP_NO ";
                case ApprovalParam.Fields.Custom:
                    return param.Column.CustomField;
            }
            return "*";
        }

        /// <summary>
        /// "_Blank" asks for an empty employee, supervisor, code, flow or category and "_NotBlank"
        /// for a set one. A
        /// range value picks the rows whose range holds it; without any range filter IsNormal
        /// keeps the rows that have no range.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var query = ((ApprovalParam)iparam).Query;
            if (query.Id.HasValue) { conditions.Add("ID", query.Id); queries.Add("[ID] = {0}ID \n"); }
            AddMarked("EMP_NO", query.EmpNo, queries, conditions);
            AddMarked("SUP_NO", query.SupNo, queries, conditions);
            // The text is wrapped in %, so "12" matches any supervisor number that contains it,
            // such as "A123".
            if (!string.IsNullOrEmpty(query.LikeSup)) { conditions.Add("LIKE_SUP", "%" + query.LikeSup + "%"); queries.Add("[SUP_NO] like {0}LIKE_SUP \n"); }
            if (!string.IsNullOrEmpty(query.Module)) { conditions.Add("MODULE", query.Module); queries.Add("[MODULE] = {0}MODULE \n"); }
            AddMarked("CODE", query.Code, queries, conditions);
            AddMarked("FLOW", query.Flow, queries, conditions);
            AddMarked("CATEGORY", query.Category, queries, conditions);
            if (query.InEmpNo != null && query.InEmpNo.Count > 0) ConCatStringListCondition("[EMP_NO] in", "EMP_NO_", query.InEmpNo, ref queries, ref conditions);
            if (query.InSupNo != null && query.InSupNo.Count > 0) ConCatStringListCondition("[SUP_NO] in", "SUP_NO_", query.InSupNo, ref queries, ref conditions);
            if (query.InModule != null && query.InModule.Count > 0) ConCatStringListCondition("[MODULE] in", "MODULE_", query.InModule, ref queries, ref conditions);
            // Level and StandIn follow the same code: a value above zero filters on that exact
            // level, -1 asks for rows without one, and 0 or other negative values add nothing.
            if (query.Level > 0) { conditions.Add("LEVEL", query.Level); queries.Add("[LEVEL] = {0}LEVEL \n"); }
            else if (query.Level == -1) queries.Add("[LEVEL] is null \n");
            if (query.StandIn > 0) { conditions.Add("STANDIN_LEVEL", query.StandIn); queries.Add("[STANDIN_LEVEL] = {0}STANDIN_LEVEL \n"); }
            else if (query.StandIn == -1) queries.Add("[STANDIN_LEVEL] is null \n");
            // This filter is independent of StandIn, so the two can be combined.
            if (query.GreaterEqualStandIn.HasValue) { conditions.Add("GE_STANDIN_LEVEL", query.GreaterEqualStandIn); queries.Add("[STANDIN_LEVEL] >= {0}GE_STANDIN_LEVEL \n"); }
            // Only one range filter is used, with RangeValue first, then RangeFrom/RangeTo, then
            // IsNormal. For example, a value of 3000 matches a row with a range of 1000 to 5000
            // but not one with 5001 to 9000.
            if (query.RangeValue.HasValue)
            {
                conditions.Add("RANGE_VALUE", query.RangeValue);
                queries.Add("[RANGE_FROM] <= {0}RANGE_VALUE and [RANGE_TO] >= {0}RANGE_VALUE \n");
            }
            else if (query.RangeFrom.HasValue || query.RangeTo.HasValue)
            {
                // These compare the bounds for equality, so they pick a row set up with exactly
                // that bound.
                if (query.RangeFrom.HasValue) { conditions.Add("RANGE_FROM", query.RangeFrom); queries.Add("[RANGE_FROM] = {0}RANGE_FROM \n"); }
                if (query.RangeTo.HasValue) { conditions.Add("RANGE_TO", query.RangeTo); queries.Add("[RANGE_TO] = {0}RANGE_TO \n"); }
            }
            else if (query.IsNormal)
                queries.Add("[RANGE_FROM] is null and [RANGE_TO] is null \n");
        }

        /// <summary>
        /// The marker values add SQL text only, with no condition value. Any other value is matched
        /// exactly, with the column name itself (for example CODE) as its key.
        /// </summary>
        private static void AddMarked(string column, string value, List<string> queries, Dictionary<string, object> conditions)
        {
            if (string.IsNullOrEmpty(value)) return;
            if (value == "_Blank") queries.Add($"([{column}] is null or [{column}] = '') \n");
            else if (value == "_NotBlank") queries.Add($"not ([{column}] is null or [{column}] = '') \n");
            else { conditions.Add(column, value); queries.Add($"[{column}] = {{0}}{column} \n"); }
        }
    }
}

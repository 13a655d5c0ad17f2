/*
 * Maps an AdhocParam onto the EMPS_ADHOC table: all columns are selected, no grouping or ordering
 * is produced, and rows are filtered on ID, company and user where each is supplied. Every filter
 * writes a value into conditions and a fragment into queries under the same key, so the two
 * collections always grow together.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Shared.Items;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Adapters
{    
    public sealed class AdhocAdapter : BaseAdapter
    {        
        public override string TableName { get; set; } = "EMPS_ADHOC";
        public AdhocAdapter(DbPointer dbPointer) : base(dbPointer) { }
        
        public override string GetField(IParam iparam)
        {
            var param = (AdhocParam)iparam;
            // The switch below has no cases, so every call returns the star.
            string field = "*";
            switch (param.Field)
            {
            }

            return field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (AdhocParam)iparam;
            // Id is tested only for null, unlike the string filters below, so any non-null value
            // is used as given.
            if (param.Query.Id != null)
            {
                // Dictionary.Add throws if ID is already in conditions.
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ComId))
            {
                conditions.Add("COM_ID", param.Query.ComId);
                queries.Add("COM_ID={0}COM_ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.UserId))
            {
                conditions.Add("USER_ID", param.Query.UserId);
                queries.Add("USER_ID={0}USER_ID \n");
            }
        }

        public override string GetGroupBy(IParam iparam)
        {
            var param = (AdhocParam)iparam;
            string field = string.Empty;
            switch (param.GroupBy)
            {
            }

            return field;
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (AdhocParam)iparam;
            string field = string.Empty;
            switch (param.OrderBy)
            {
            }

            return field;
        }
    }
}

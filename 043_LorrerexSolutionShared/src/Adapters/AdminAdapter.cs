/*
 * Maps AdminParam filters on id, user id and window id into WHERE fragments and named values for
 * CFG_ADMIN. Unlike the action adapters, string values match exactly with no case folding.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;
using System.Data.SqlClient;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class AdminAdapter : BaseAdapter
    {
        private string _tableName = "CFG_ADMIN";
        public AdminAdapter(DbPointer dbPointer) : base(dbPointer) { }
        public override string TableName { get => _tableName; set => _tableName = value; }

        /// <summary>
        /// Unset or empty filters add nothing; keys must be new to the dictionary, since Add throws
        /// on duplicates.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (AdminParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID = {0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.UserId))
            {
                conditions.Add("USER_ID", param.Query.UserId);
                queries.Add("USER_ID={0}USER_ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.WinId))
            {
                conditions.Add("WIN_ID", param.Query.WinId);
                queries.Add("WIN_ID={0}WIN_ID \n");
            }
        }
        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (AdminParam)iparam;
            var order = String.Empty;

            return order;
        }
    }
}

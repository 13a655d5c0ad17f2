/*
 * Builds filters and sort order for the SYS_MESSAGE table from a MessageParam, appending each set
 * filter's clause to queries and its values to conditions. GetField always selects every column.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class MessageAdapter : BaseAdapter
    {
        public MessageAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "SYS_MESSAGE"; }
        }

        public override string GetField(IParam iparam)
        {
            string fields = " * ";
            return fields;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MessageParam iParam = (MessageParam)iparam;

            // EmpNo matches a message that is either sent to that number or stored under it in
            // EMP_NO. The keys end in 1 and the To filter's keys end in 2, so both filters can
            // apply together without a duplicate key in conditions.
            if (!string.IsNullOrEmpty(iParam.Query.EmpNo))
            {
                conditions.Add("EMP_NO1", iParam.Query.EmpNo);
                conditions.Add("TO1", iParam.Query.EmpNo);
                queries.Add("(EMP_NO={0}EMP_NO1 or [TO]={0}TO1) \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.From))
            {
                conditions.Add("FROM", iParam.Query.From);
                queries.Add("[FROM]={0}FROM \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.To))
            {
                conditions.Add("EMP_NO2", iParam.Query.To);
                conditions.Add("TO2", iParam.Query.To);
                queries.Add("([TO] = {0}TO2 or EMP_NO={0}EMP_NO2 )\n");
            }
            // Read false also matches rows where READ is null, so an unset flag counts as unread;
            // true matches only READ = true.
            if (iParam.Query.Read.HasValue)
            {
                if (iParam.Query.Read == false)
                {
                    conditions.Add("READ", iParam.Query.Read);
                    queries.Add("([READ] is null or [READ] = {0}READ) \n");
                }
                else
                {
                    conditions.Add("READ", iParam.Query.Read);
                    queries.Add("[READ] = {0}READ \n");
                }
            }

            // Any non-empty NotEqualFromEmpNo adds the same column comparison; its value is never
            // used and no parameter is added.
            if (!string.IsNullOrEmpty(iParam.Query.NotEqualFromEmpNo)) 
            {
                queries.Add("[FROM] <> [EMP_NO]  \n");
            }

            // BODY must equal the text exactly, with no LIKE.
            if (!string.IsNullOrEmpty(iParam.Query.Body))
            {
                conditions.Add("BODY", iParam.Query.Body);
                queries.Add("[BODY] = {0}BODY  \n");
            }
            // LesserId keeps only rows whose ID is strictly below the given one.
            if (iParam.Query.LesserId != null)
            {
                conditions.Add("GID", iParam.Query.LesserId);
                queries.Add("[ID] < {0}GID  \n");
            }
        }

        /// <summary>
        /// The default is ascending date then time, and TimeDesc gives descending date then time.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            MessageParam iParam = (MessageParam)iparam;
            string orderBy = "[DATE], [TIME]";
            switch (iParam.OrderBy)
            {
                case MessageParam.OrderBys.TimeDesc:
                    orderBy = "[DATE] DESC, [TIME] DESC";
                    break;
            }
            return orderBy;
        }

    }
}

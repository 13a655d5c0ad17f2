/*
 * Supplies the select pieces for SYS_ANNOUNCE_DTL rows: every column, optional filters on LINK_ID
 * and CODE, and ordering by CODE.
 */
using System.Collections.Generic;


using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;

using Lorrerex.Solution.Language;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class AnnounceDetailAdapter : BaseAdapter
    {

        public AnnounceDetailAdapter(DbPointer dbPointer)
            : base(dbPointer)
    	{
        }

        public override string TableName
        {
            get
            {
                return "SYS_ANNOUNCE_DTL";
			}
        }


        public override string GetField(IParam iparam)
        {
            AnnounceDetailParam eparam = (AnnounceDetailParam)iparam;

            string query = " * ";
            return query;
        }


        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            AnnounceDetailParam eparam = (AnnounceDetailParam)iparam;

            // An absent LinkId or an empty Code leaves that filter out; with neither set, this
            // method adds nothing to the where list or the conditions.
            if (eparam.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", eparam.Query.LinkId.ToInt());
                queries.Add("[LINK_ID] = {0}LINK_ID  \n");
            }

            if (!string.IsNullOrEmpty(eparam.Query.Code))
            {
                conditions.Add("CODE", eparam.Query.Code);
                queries.Add("[CODE]={0}CODE \n");
            }
        }


        public override string GetOrderBy(IParam iparam)
        {
            AnnounceDetailParam eparam = (AnnounceDetailParam)iparam;

            // Ordering is by CODE whatever the param's OrderBy holds.
            string query = "[CODE]";

            return query;
        }
    }
}
